/*
 * Adapts one Android MediaPlayer to IAudioPlayer, playing a remote URL and listening for its own
 * completion and errors. LoadUrlAsync must run before Play, and completion clears CurrentUrl and
 * raises PlaybackCompleted.
 */
using Android.Media;
using Microsoft.Extensions.Logging;

namespace LorroLin.CultureWalks.App.Services
{
	public class AndroidAudioPlayer : Java.Lang.Object, IAudioPlayer, MediaPlayer.IOnCompletionListener, MediaPlayer.IOnErrorListener
	{
		public AndroidAudioPlayer(ILogger<AndroidAudioPlayer> logger)
		{
			Log = logger;

			mediaPlayer = new MediaPlayer();
			mediaPlayer.SetOnCompletionListener(this);
			mediaPlayer.SetOnErrorListener(this);
			mediaPlayer.SetAudioStreamType(Android.Media.Stream.Music);
		}
		
		private ILogger Log { get; }

		private MediaPlayer mediaPlayer;

		public async Task LoadUrlAsync(Uri url)
		{
			if (IsPlaying)
				Pause();
			
			// A player takes a new source only when idle, and plays only once prepared; callers
			// load off the UI thread, so preparing here doesn't block it.
			mediaPlayer.Reset();
			await mediaPlayer.SetDataSourceAsync(url.ToString());
			mediaPlayer.Prepare();
			
			// Set only after Prepare returns, so a load that throws leaves CurrentUrl at its
			// earlier value.
			CurrentUrl = url;
		}
		
		public void Play()
		{
			mediaPlayer.Start();
		}

		public void Pause()
		{
			mediaPlayer.Pause();
		}

		public Uri? CurrentUrl { get; private set; }

		public bool IsPlaying => mediaPlayer.IsPlaying;

		public event EventHandler? PlaybackCompleted;
		
		public void OnCompletion(MediaPlayer? mp)
		{
			CurrentUrl = null;

			PlaybackCompleted?.Invoke(this, EventArgs.Empty);
		}

		public bool OnError(MediaPlayer? mp, [Android.Runtime.GeneratedEnum] MediaError what, int extra)
		{
			Log.Error($"MediaPlayer failed with error '{what}'.");

			// Returning false leaves the error unhandled, so MediaPlayer goes on to call
			// OnCompletion, which clears CurrentUrl and raises PlaybackCompleted.
			return false;
		}
	}
}
