// Stand-in for android.media.MediaPlayer: there is no sound device, so playing takes the
// source's length (read from a WAV header; other formats play for no time) and then calls the
// completion listener on the main looper. A source that can't be read fails as on a device, and
// the player keeps a device's states: a source is set only when idle (after a reset), and a start
// before Prepare is an error, heard by the error listener and then, unhandled, as a completion.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.OS;

namespace Android.Media
{
    public enum Stream
    {
        Music = 3,
    }

    public enum MediaError
    {
        Unknown = 1,
        Io = -1004,
    }

    public class MediaPlayer : Java.Lang.Object
    {
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
        IOnCompletionListener completionListener;
        IOnErrorListener errorListener;
        long durationMs, positionMs, startedAt;
        int playToken;
        bool hasSource, prepared;

        public interface IOnCompletionListener
        {
            void OnCompletion(MediaPlayer mp);
        }

        public interface IOnErrorListener
        {
            bool OnError(MediaPlayer mp, MediaError what, int extra);
        }

        public bool IsPlaying { get; private set; }

        public void SetOnCompletionListener(IOnCompletionListener listener) => completionListener = listener;

        public void SetOnErrorListener(IOnErrorListener listener) => errorListener = listener;

        public void SetAudioStreamType(Stream streamType)
        {
        }

        public async Task SetDataSourceAsync(string path)
        {
            if (hasSource)
                throw new Java.Lang.IllegalStateException("setDataSource called in a state other than idle");
            byte[] data;
            try
            {
                data = path.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? await http.GetByteArrayAsync(path) : await File.ReadAllBytesAsync(path);
            }
            catch (Exception e)
            {
                throw new Java.IO.IOException($"setDataSource failed: {e.Message}");
            }

            durationMs = WavDurationMs(data);
            hasSource = true;
        }

        public void Prepare()
        {
            if (!hasSource)
                throw new Java.Lang.IllegalStateException("prepare called with no data source");
            prepared = true;
        }

        static long WavDurationMs(byte[] data)
        {
            if (data.Length < 44 || System.Text.Encoding.ASCII.GetString(data, 0, 4) != "RIFF") return 0;
            var byteRate = BitConverter.ToInt32(data, 28);
            return byteRate > 0 ? (data.Length - 44) * 1000L / byteRate : 0;
        }

        public void Start()
        {
            if (IsPlaying) return;
            if (!prepared)
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    if (errorListener?.OnError(this, MediaError.Unknown, -38) != true)
                        completionListener?.OnCompletion(this);
                });
                return;
            }
            IsPlaying = true;
            startedAt = SystemClock.UptimeMillis();
            var token = ++playToken;
            new Handler(Looper.MainLooper).PostDelayed(() =>
            {
                if (token != playToken) return;
                IsPlaying = false;
                positionMs = 0;
                completionListener?.OnCompletion(this);
            }, Math.Max(0, durationMs - positionMs));
        }

        public void Pause()
        {
            if (!IsPlaying) return;
            playToken++;
            IsPlaying = false;
            positionMs += SystemClock.UptimeMillis() - startedAt;
        }

        public void Reset()
        {
            playToken++;
            IsPlaying = false;
            positionMs = durationMs = 0;
            hasSource = prepared = false;
        }
    }
}
