using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App;
using Java.Interop;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

namespace LorroLin.CultureWalks.App.Services
{
    /// <summary>
    /// Android-specific service for sharing things via the standard Android share sheet.
    /// </summary>
    public class AndroidShareService : IShareService
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="AndroidShareService"/> class.
        /// </summary>
        /// <param name="log">Used for logging.</param>
        /// <param name="dataProvider">A data provider.</param>
        public AndroidShareService(
            Microsoft.Extensions.Logging.ILogger<AndroidShareService> log,
            DataProvider dataProvider)
        {
            this.Log = log;
            this.Data = dataProvider;
        }


        /// <summary>
        /// Used for logging.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger Log { get; }


        /// <summary>
        /// Provides data from model objects.
        /// </summary>
        public DataProvider Data { get; }


        /// <inheritdoc />
        public async Task ShareTourAsync(
            Tour tour,
            IViewController fromController)
        {
            // The method does no asynchronous work; this await only satisfies the async signature.
            await Task.CompletedTask;
            string shareUrl = this.Data.GetTourShareUrl(tour);

            var sendIntent = new Intent();
            sendIntent.SetAction(Intent.ActionSend);
            sendIntent.SetType("text/plain");
            sendIntent.PutExtra(Intent.ExtraText, shareUrl);
            // Subject is only used by targets that accept one, such as email; the link itself
            // travels as plain text.
            sendIntent.PutExtra(Intent.ExtraSubject, tour.Name);

            // The controller must be an XViewController, since its activity is needed to launch
            // the chooser; other types throw on the cast.
            var activity = ((XViewController)fromController).Activity;
            // The chooser makes the system show the share sheet every time, even if the user has
            // set a default target for plain text.
            activity.StartActivity(Intent.CreateChooser(sendIntent, Strings.ShareTourPrompt));
        }
    }
}
