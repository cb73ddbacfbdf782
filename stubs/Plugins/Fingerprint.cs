// Stand-in for Plugin.Fingerprint: written from this app's callers
// (ViewModels/FavoritesViewModel.cs, ViewModels/AppMenuViewModel.cs).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }

    /// <summary>What the sensor's dialog shows.</summary>
    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        /// <summary>
        /// The phone's fingerprint sensor, set by the phone stand-in: it shows the dialog (title
        /// and reason) and completes with true when the finger is accepted, false when it is
        /// rejected or the dialog is cancelled. While it is unset the phone has no sensor.
        /// </summary>
        public static Func<AuthenticationRequestConfiguration, Task<bool>> Prompt { get; set; }

        public static IFingerprint Current { get; } = new PhoneFingerprint();

        sealed class PhoneFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(Prompt != null);
            }

            public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
            {
                var prompt = Prompt;
                bool accepted = prompt != null && !cancellationToken.IsCancellationRequested && await prompt(authRequestConfig);
                return new FingerprintAuthenticationResult { Authenticated = accepted };
            }
        }
    }
}
