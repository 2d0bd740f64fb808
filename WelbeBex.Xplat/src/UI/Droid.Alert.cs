/*
 * Android-side helpers for alerts: a spoken name for each alert mode, and compatibility wrappers
 * that map the old show and hide calls onto Alert.
 */
using System;
using System.Linq;
using Android.App;

namespace WelbeBex.Xplat.UI
{
    public static class AlertModeExtentions
    {
        public static string GetVoiceOverString(this AlertMode mode)
        {
            switch (mode)
            {
                case AlertMode.Info: return "Information";
				case AlertMode.Progress: return "Progress";
                case AlertMode.Success: return "Successful";
                case AlertMode.Failure: return "Failed";

                // Any other mode value is spoken as "Default".
                default: return "Default";
            }
        }
    }

    public static class CompatibilityExtensions
	{
		[Obsolete("This is here for backwards compatibility with the old AlertView. New code should use the 'new Alert().Show()' or 'new Alert().ShowAsync()' alternatives.")]
		public static void ShowAlert(this Activity presenter, string title, string message = null, AlertMode mode = AlertMode.Info, string primaryButtonTitle = null, string[] otherButtonTitles = null, bool cancellable = false, Alert.CloseHandler completion = null)
		{
			// Strings become buttons by implicit conversion. A null primary title gives no primary
			// button, and a null otherButtonTitles array gives no secondary buttons through the
			// SecondaryButtons setter. Buttons made this way have no handler, so the result
			// arrives only through completion.
			new Alert { Title = title, Message = message, Mode = mode, PrimaryButton = primaryButtonTitle, SecondaryButtons = otherButtonTitles?.Select(label => (Alert.Button)label)?.ToArray(), Cancellable = cancellable, Closed = completion }
				.Open(presenter);
		}

		public static void HideAlert(this IViewController viewController)
		{
			viewController.HideAlert(TimeSpan.Zero);
		}

		public static void HideAlert(this IViewController viewController, double afterDelay)
		{
			viewController.HideAlert(TimeSpan.FromSeconds(afterDelay));
		}

		public static void HideAlert(this IViewController viewController, TimeSpan afterDelay)
		{
			// The view controller is not consulted; the shared alert is closed whoever opened it.
			// The parameterless HideAlert uses zero delay, unlike Alert.Close().
			Alert.Close(afterDelay);
		}
	}
}
