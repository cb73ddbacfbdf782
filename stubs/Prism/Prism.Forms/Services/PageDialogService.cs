// Stand-in for Prism (Prism.Forms): IPageDialogService, written from this app's callers.
// Alerts and action sheets are shown with Xamarin.Forms' own Page.DisplayAlert and
// Page.DisplayActionSheet on the page on top of the screen (whoever shows the app answers them).
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);

        /// <summary>Shows the buttons' texts and runs the action of the button pressed.</summary>
        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    public interface IActionSheetButton
    {
        string Text { get; }
        bool IsCancel { get; }
        bool IsDestroy { get; }
        void PressButton();
    }

    public class ActionSheetButton : IActionSheetButton
    {
        private readonly Action _action;

        private ActionSheetButton(string text, Action action, bool isCancel)
        {
            Text = text;
            _action = action;
            IsCancel = isCancel;
        }

        public string Text { get; }
        public bool IsCancel { get; }
        /// <summary>
        /// In this stub IsDestroy is always false and there is no destroy factory, so no button
        /// ever fills the destroy slot. Prism's ActionSheetButton sets it for buttons made with
        /// CreateDestroyButton.
        /// </summary>
        public bool IsDestroy => false;

        public void PressButton() => _action?.Invoke();

        public static IActionSheetButton CreateButton<T>(string text, Action<T> action, T parameter)
        {
            return new ActionSheetButton(text, () => action(parameter), false);
        }

        public static IActionSheetButton CreateCancelButton<T>(string text, Action<T> action, T parameter)
        {
            return new ActionSheetButton(text, () => action(parameter), true);
        }
    }

    public class PageDialogService : IPageDialogService
    {
        private static Page CurrentPage
        {
            get
            {
                return PageNavigationService.DisplayedPage(PageNavigationService.TopPage())
                    ?? throw new InvalidOperationException("There is no page to show a dialog on.");
            }
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return CurrentPage.DisplayAlert(title, message, acceptButton, cancelButton);
        }

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return CurrentPage.DisplayAlert(title, message, cancelButton);
        }

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            return CurrentPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
        }

        public async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            var shown = buttons.Where(b => b != null).ToList();
            var cancel = shown.FirstOrDefault(b => b.IsCancel);
            var destroy = shown.FirstOrDefault(b => b.IsDestroy);
            var others = shown.Where(b => !b.IsCancel && !b.IsDestroy).Select(b => b.Text).ToArray();
            var pressed = await DisplayActionSheetAsync(title, cancel?.Text, destroy?.Text, others);
            shown.FirstOrDefault(b => b.Text == pressed)?.PressButton();
        }
    }
}
