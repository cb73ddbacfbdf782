// Phone stand-in: dialogs and other prompts the phone shows over the page (alerts, action sheets,
// the fingerprint sensor), answered by the next command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
    abstract class Prompt
    {
        /// <summary>The lines printed for this prompt, choices numbered from 1.</summary>
        public abstract string Show();

        public virtual IReadOnlyList<string> Choices => Array.Empty<string>();

        /// <summary>Answers with the choice at index (0-based).</summary>
        public abstract void Choose(int index);

        /// <summary>The hardware back key while the prompt is open.</summary>
        public abstract void Dismiss();

        protected static string Numbered(string header, IEnumerable<string> lines, IReadOnlyList<string> choices)
        {
            var sb = new StringBuilder();
            sb.AppendLine(header);
            foreach (var line in lines)
                if (!string.IsNullOrEmpty(line))
                    sb.AppendLine("  " + line);
            for (var i = 0; i < choices.Count; i++)
                sb.AppendLine("  " + (i + 1) + ") " + choices[i]);
            return sb.ToString();
        }
    }

    sealed class AlertPrompt : Prompt
    {
        readonly AlertArguments _args;
        readonly List<string> _choices = new List<string>();

        public AlertPrompt(AlertArguments args)
        {
            _args = args;
            if (args.Accept != null)
                _choices.Add(args.Accept);
            _choices.Add(args.Cancel ?? "OK");
        }

        public override IReadOnlyList<string> Choices => _choices;

        public override string Show() =>
            Numbered("[alert] " + (ScreenReader.Clean(_args.Title) ?? ""), new[] { _args.Message?.Replace("\r", "") }, _choices);

        public override void Choose(int index) => _args.SetResult(_args.Accept != null && index == 0);

        public override void Dismiss() => _args.SetResult(false);
    }

    sealed class ActionSheetPrompt : Prompt
    {
        readonly ActionSheetArguments _args;
        readonly List<string> _choices = new List<string>();

        public ActionSheetPrompt(ActionSheetArguments args)
        {
            _args = args;
            if (args.Destruction != null)
                _choices.Add(args.Destruction);
            if (args.Buttons != null)
                _choices.AddRange(args.Buttons.Where(b => b != null));
            if (args.Cancel != null)
                _choices.Add(args.Cancel);
        }

        public override IReadOnlyList<string> Choices => _choices;

        public override string Show() =>
            Numbered("[action sheet] " + (ScreenReader.Clean(_args.Title) ?? ""), Array.Empty<string>(), _choices);

        public override void Choose(int index) => _args.SetResult(_choices[index]);

        public override void Dismiss() => _args.SetResult(null);
    }

    /// <summary>A prompt made from a header, lines and choices, answered through callbacks.</summary>
    sealed class ChoicePrompt : Prompt
    {
        readonly string _header;
        readonly string[] _lines;
        readonly string[] _choices;
        readonly Action<int> _choose;
        readonly Action _dismiss;

        public ChoicePrompt(string header, string[] lines, string[] choices, Action<int> choose, Action dismiss)
        {
            _header = header;
            _lines = lines ?? Array.Empty<string>();
            _choices = choices ?? Array.Empty<string>();
            _choose = choose;
            _dismiss = dismiss;
        }

        public override IReadOnlyList<string> Choices => _choices;

        public override string Show() => Numbered(_header, _lines, _choices);

        public override void Choose(int index) => _choose(index);

        public override void Dismiss() => _dismiss();
    }
}
