/*
 * Shows the launch background with a small centred spinner while the app data loads and the map
 * view initialises in parallel. The data load has a 10-second cancellation budget. On success the
 * main app UI is presented; on failure an error alert offers a Retry that runs the whole load
 * again. OnViewLoadedShared creates the spinner and starts the load, and OnViewLoadedNative places
 * the spinner's native view, so the spinner must already exist by then.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorroLin.CultureWalks.App.Services;
using Microsoft.Extensions.Logging;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using static Android.Views.ViewGroup;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal class LaunchController : ViewController
    {
        private ISpinner loadingSpinner;

        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            View.AsNative(v => v.SetBackgroundResource(Resource.Drawable.launch_background));

            // The spinner is a 24 dp square, centred and pushed 100 dp down from the middle.
            loadingSpinner.AsNative(view =>
            {
                ((Android.Widget.FrameLayout)View).AddView(view, 24.dp(), 24.dp(), layout =>
                {
                    layout.Gravity = Android.Views.GravityFlags.Center;
                    layout.TopMargin = 100.dp();
                });
            });
        }

        public override bool NavigationBarIsTranslucent => false;

        public override bool NavigationBarHasLightContent => true;

        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            loadingSpinner = CreateView<ISpinner>(view =>
            {
                view.Colour = Theme.TextDarkColour.WithAlpha(0.75);
            });

            InitialiseAsync();
        }

        private async Task InitialiseAsync()
        {
            var timeout = TimeSpan.FromSeconds(10);

            // Only the app data request receives this token; the map initialisation is not
            // cancelled by it.
            var cts = new CancellationTokenSource(timeout);

            try
            {
                loadingSpinner.Start();

                Log.Info($"Loading app data & initialising map, max time {timeout.TotalSeconds} seconds...");

                var appDataTask = Data.GetAppDataAsync(cts.Token);
                var mapTask = Application.InitialiseMapViewAsync();

                // Waits for both tasks, so a failure in either one lands in the catch blocks
                // below.
                await Task.WhenAll(appDataTask, mapTask);

                Log.Info("Got the app data & initialised map. Presenting main app UI.");

                Application.PresentMainAppUI();
            }
            catch (TaskCanceledException ex)
            {
                // TaskCanceledException derives from OperationCanceledException, so this block
                // takes those first. The next block catches other cancellations or any error
                // raised after the 10 seconds passed.
                Log.Error("Failed to load the app data due to a timeout.");
                HandleError(appDataError: true, ex);
            }
            // A time-out that the data provider's fallback could not cover arrives as its own
            // error, so the token tells that it was a time-out.
            catch (Exception ex) when (ex is OperationCanceledException || cts.IsCancellationRequested)
            {
                Log.Error("Failed to load the app data due to a timeout.");
                HandleError(appDataError: true, ex);
            }
            catch (Exception ex)
            {
                // Any other failure, from either task, gets the generic message.
                Log.Error($"Failed to load due to exception: '{ex.Message}'", ex);
                HandleError(appDataError: false, ex);
            }
            finally
            {
                // Stops the spinner on every outcome; a retry starts it again.
                loadingSpinner.Stop();
            }
        }

        /// <summary>
        /// Data errors put the exception message into the formatted alert text, while other errors
        /// show a fixed message. Retry starts a fresh load with a new 10-second token.
        /// </summary>
        private void HandleError(bool appDataError, Exception ex)
        {
            var message = (appDataError ? string.Format(Strings.AppDataLoadErrorAlertMessage, ex.Message) : Strings.UnknownErrorAlertMessage);

            new Alert()
            {
                Mode = AlertMode.Progress,
                Title = Strings.AlertTitleError,
                Message = message,
                PrimaryButton = new Alert.Button()
                {
                    Label = Strings.AlertButtonRetry,
                    Handler = () =>
                    {
                        InitialiseAsync();
                    }
                }
            }.Open(this);
        }
    }
}
