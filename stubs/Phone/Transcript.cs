// Phone stand-in: the phone's console. Everything printed (the screen, the app's Console output)
// goes to the output and is kept until the next command collects it.
using System.IO;
using System.Text;

namespace PhoneStandIn
{
    sealed class Transcript : TextWriter
    {
        readonly TextWriter _output;
        readonly StringBuilder _kept = new StringBuilder();
        readonly object _gate = new object();

        public Transcript(TextWriter output) => _output = output;

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            lock (_gate)
            {
                _output.Write(value);
                _kept.Append(value);
            }
        }

        public override void Write(string value)
        {
            lock (_gate)
            {
                _output.Write(value);
                _kept.Append(value);
            }
        }

        public override void WriteLine(string value) => Write((value ?? "") + "\n");

        public override void Flush()
        {
            lock (_gate)
                _output.Flush();
        }

        /// <summary>What was printed since the last call.</summary>
        public string Take()
        {
            lock (_gate)
            {
                _output.Flush();
                var text = _kept.ToString();
                _kept.Clear();
                return text;
            }
        }
    }
}
