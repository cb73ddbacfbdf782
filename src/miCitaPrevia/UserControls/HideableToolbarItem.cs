/*
 * Extends a toolbar item with a bindable IsVisible flag. Hiding saves the current text, command
 * and icon and then blanks them. Showing puts the saved values back.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace miCitaPrevia.UserControls
{
    public class HideableToolbarItem : ToolbarItem
    {
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Defaults to true, so an item starts shown, and nothing is saved until it is first
        /// hidden.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HideableToolbarItem), true,
                propertyChanged: OnIsVisibleChanged);
                
        private string oldText = "";
        private ICommand oldCommand;
        private ImageSource oldIcon;

        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var menuItem = bindable as HideableToolbarItem;
            bool isVisible = (bool)newValue;
            bool old = (bool)oldValue;

            // Only a shown-to-hidden change saves state, so the blank values are never stored over
            // the real ones.
            if (!isVisible && old)
            {
                menuItem.oldText = menuItem.Text;
                menuItem.oldCommand = menuItem.Command;
                menuItem.oldIcon = menuItem.IconImageSource;

                menuItem.Text = "";
                menuItem.Command = null;
                menuItem.IconImageSource = null;
            }
            if (isVisible && !old)
            {
                // Restoring writes back the saved values, so any text, command or icon set while
                // hidden is replaced.
                menuItem.Text = menuItem.oldText;
                menuItem.Command = menuItem.oldCommand;
                menuItem.IconImageSource = menuItem.oldIcon;
            }
        }
    }
}
