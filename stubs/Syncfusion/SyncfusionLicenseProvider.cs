// Stand-in for Syncfusion.Licensing (SyncfusionLicenseProvider): written from this app's callers
// (App.xaml.cs).
using System;
using System.Threading;

namespace Syncfusion.Licensing
{
    /// <summary>
    /// The licence check stays in force: the stand-in holds no valid key, so every key given
    /// (the placeholder one included) fails. It says so once on the console, and the app goes on.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        static int warned;

        public static void RegisterLicense(string licenseKey)
        {
            if (Interlocked.Exchange(ref warned, 1) == 0)
                Console.WriteLine("[syncfusion] The licence key is not valid: Syncfusion controls run unlicensed.");
        }
    }
}
