// Stand-in for Xamarin.Essentials Launcher, Browser, PhoneDialer and Email: written from this app's
// callers (ViewModels/AboutViewModel.cs, PagesViewModels.cs, DataAdvoViewModel.cs,
// SoporteViewModel.cs, SoporteViewSelectPatientViewModel.cs). Each prints on the console what the
// phone would open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    // Same values as the served package's: the app's compiled calls hold them.
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            // This stub prints the address instead of opening it. Xamarin.Essentials hands the URI
            // to the platform, which opens it in the app that handles it.
            Console.WriteLine("[phone] open " + uri.OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            // launchMode is ignored by this stub, which only prints the address.
            Console.WriteLine("[phone] browser " + new Uri(uri).OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Console.WriteLine("[phone] dial " + number);
        }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            string to = message.To == null ? "" : string.Join(",", message.To);
            Console.WriteLine("[phone] email to=" + to + " subject=" + OneLine(message.Subject) + " body=" + OneLine(message.Body));
            return Task.CompletedTask;
        }

        static string OneLine(string text) => (text ?? "").Replace("\r", "\\r").Replace("\n", "\\n");
    }
}
