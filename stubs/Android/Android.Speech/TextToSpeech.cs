// Stand-in for android.speech.tts.TextToSpeech: there is no speech engine, so each queued
// utterance "speaks" for a time set by its length, and the progress listener hears its start
// and end from the engine's own thread, as on a device. The engine reports ready on the main
// looper.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Error = -1,
        Success = 0,
    }

    public enum QueueMode
    {
        Flush = 0,
        Add = 1,
    }

    public abstract class UtteranceProgressListener : Java.Lang.Object
    {
        public abstract void OnStart(string utteranceId);
        public abstract void OnDone(string utteranceId);
        public abstract void OnError(string utteranceId);
    }

    public class TextToSpeech : Java.Lang.Object
    {
        const int MillisecondsPerCharacter = 20;
        readonly Queue<(string Text, string Id)> queue = new Queue<(string, string)>();
        readonly object gate = new object();
        UtteranceProgressListener progressListener;
        CancellationTokenSource speaking = new CancellationTokenSource();
        bool running;

        public interface IOnInitListener
        {
            void OnInit(OperationResult status);
        }

        public TextToSpeech(Context context, IOnInitListener listener)
        {
            // Reports Success every time, with no engine to bind; on Android the listener can hear
            // Error.
            new Handler(Looper.MainLooper).Post(() => listener?.OnInit(OperationResult.Success));
        }

        public Java.Util.Locale Language { get; private set; }

        public int SetLanguage(Java.Util.Locale locale)
        {
            // Every locale is accepted and 0 returned; Android returns a negative code for a
            // locale with missing data or no support.
            Language = locale;
            return 0;
        }

        public int SetOnUtteranceProgressListener(UtteranceProgressListener listener)
        {
            progressListener = listener;
            return 0;
        }

        public OperationResult Speak(string text, QueueMode queueMode, Bundle @params, string utteranceId)
        {
            lock (gate)
            {
                if (queueMode == QueueMode.Flush) queue.Clear();
                queue.Enqueue((text, utteranceId));
                if (!running)
                {
                    running = true;
                    var token = speaking.Token;
                    Task.Run(() => Run(token));
                }
            }

            return OperationResult.Success;
        }

        async Task Run(CancellationToken token)
        {
            while (true)
            {
                (string Text, string Id) next;
                lock (gate)
                {
                    if (token.IsCancellationRequested) return;
                    if (queue.Count == 0)
                    {
                        running = false;
                        return;
                    }

                    next = queue.Dequeue();
                }

                progressListener?.OnStart(next.Id);
                try
                {
                    await Task.Delay(next.Text.Length * MillisecondsPerCharacter, token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }

                progressListener?.OnDone(next.Id);
            }
        }

        public OperationResult Stop()
        {
            lock (gate)
            {
                queue.Clear();
                // Cancelling ends the current utterance with neither OnDone nor any stop callback,
                // and OnError is never raised.
                speaking.Cancel();
                speaking = new CancellationTokenSource();
                running = false;
            }

            return OperationResult.Success;
        }
    }
}
