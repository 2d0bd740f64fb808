/*
 * Speaks a block of text through the Android text-to-speech engine by splitting it into
 * sentence-like utterances and queuing each one with its list index as the utterance id. InitAsync
 * creates the engine on the first call and polls until OnInit reports success. On every call it
 * stops any speech and rebuilds the utterance list. Speak queues utterances starting from
 * currentUtteranceIndex. The nested ProgressListener parses those ids back to keep
 * currentUtteranceIndex current, so PauseSpeaking followed by Speak resumes at the utterance that
 * last started. When the last index finishes, the index resets, IsSpeaking clears and
 * SpeakingCompleted is raised.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Speech.Tts;
using Java.Util;
using Microsoft.Extensions.Logging;

namespace LorroLin.CultureWalks.App.Services
{
    /// <summary>
    /// Android implementation of <see cref="ITextToSpeechService"/>.
    /// </summary>
    public class AndroidTextToSpeechService : Java.Lang.Object, ITextToSpeechService, TextToSpeech.IOnInitListener
    {
        /// <summary>
        /// Used to wait while initialising.
        /// </summary>
        private const long FailInitAfter = 1000;


        /// <summary>
        /// Whether initialisation has occurred.
        /// </summary>
        private bool initialised;


        /// <summary>
        /// The system-provided text-to-speech engine.
        /// </summary>
        private TextToSpeech textToSpeech;


        /// <summary>
        /// The index of the current utterance being spoken.
        /// </summary>
        private int currentUtteranceIndex;


        /// <summary>
        /// All remaining utterances to be spoken.
        /// </summary>
        private List<string> utterances = new List<string>();


        /// <summary>
        /// Initialises a new instance of the <see cref="AndroidTextToSpeechService"/> class.
        /// </summary>
        public AndroidTextToSpeechService(ILogger<AndroidTextToSpeechService> logger)
        {
            this.Log = logger;
        }


        /// <summary>
        /// Used for logging.
        /// </summary>
        private ILogger Log { get; }


        /// <inheritdoc />
        public async Task InitAsync(string text)
        {
            // The engine is created only once; later calls reuse it and only replace the text.
            if (!this.initialised)
            {
                // Passing this as the init listener means OnInit runs later and sets initialised
                // only on success.
                this.textToSpeech = new TextToSpeech(Android.App.Application.Context, this);
                this.textToSpeech.SetOnUtteranceProgressListener(new ProgressListener(this));

                // Wait for initialisation to complete.
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                // Polls every 10 ms and throws once more than FailInitAfter (1000 ms) has passed
                // without OnInit reporting success, including when it reported failure.
                while (!this.initialised)
                {
                    await Task.Delay(10);
                    if (stopWatch.ElapsedMilliseconds > FailInitAfter)
                    {
                        throw new Exception("Failed to initialise text-to-speech engine.");
                    }
                }
            }

            // Stops utterances still queued from the previous text, whose ids would otherwise be
            // read as indexes into the new list.
            this.textToSpeech.Stop();
            this.CurrentText = text;
            this.currentUtteranceIndex = 0;
            // Splitting on '.' and '\n' and dropping empty and whitespace-only pieces turns "A.
            // \nB." into "A", " " and "B", then into ["A", "B"] after filtering and trimming.
            this.utterances = text.Split(new [] { '.', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(i => string.IsNullOrWhiteSpace(i) == false)
                .Select(i => i.Trim())
                .ToList();
        }


        /// <inheritdoc />
        public void Speak()
        {
            // Returns without speaking if InitAsync has never created the engine.
            if (this.textToSpeech == null)
            {
                return;
            }

            this.IsSpeaking = true;
            for (int index = this.currentUtteranceIndex; index < this.utterances.Count; index++)
            {
                // QueueMode.Add appends each utterance, and the index string passed as the id is
                // what ProgressListener parses back into an index.
                this.textToSpeech.Speak(this.utterances[index], QueueMode.Add, null, index.ToString());
            }
        }


        /// <inheritdoc />
        public void PauseSpeaking()
        {
            if (this.textToSpeech == null)
            {
                return;
            }

            // Stop discards the queue but leaves currentUtteranceIndex at the last started
            // utterance, so the next Speak repeats that utterance from its start.
            this.textToSpeech.Stop();
            this.IsSpeaking = false;
        }


        /// <inheritdoc />
        public bool IsSpeaking { get; private set; }


        /// <inheritdoc />
        public string CurrentText { get; private set; }


        /// <inheritdoc />
        public event EventHandler SpeakingCompleted;


        /// <inheritdoc />
        public void OnInit(OperationResult status)
        {
            if (status == OperationResult.Success)
            {
                // Tries Australian English first, and a missing or blank display name falls back
                // to Locale.English, or to Locale.Default if that is null.
                var locale = Locale.ForLanguageTag("en-AU");

                if (string.IsNullOrWhiteSpace(locale?.DisplayName))
                {
                    locale = Locale.English ?? Locale.Default;
                }

                this.textToSpeech.SetLanguage(locale);

                this.Log.Info($"Initialised successfully & language set to {locale.DisplayName}.");
                this.initialised = true;
                return;
            }

            // initialised stays false here, so the wait loop in InitAsync times out and throws.
            this.Log.Info("Failed to initialise.");
        }


        /// <summary>
        /// Reports progress of speaking text.
        /// </summary>
        private class ProgressListener : UtteranceProgressListener
        {
            /// <summary>
            /// The service that reports to us.
            /// </summary>
            [Weak]
            private AndroidTextToSpeechService service;


            /// <summary>
            /// Initialises a new instance of the <see cref="ProgressListener"/> class.
            /// </summary>
            /// <param name="service">The service that will report to us.</param>
            public ProgressListener(AndroidTextToSpeechService service)
            {
                this.service = service;
            }


            /// <inheritdoc />
            public override void OnStart(string utteranceId)
            {
                // Records the utterance that just started as the point where Speak resumes after a
                // pause.
                int utteranceIndex = int.Parse(utteranceId);
                this.service.Log.Info($"Speaking utterance '{this.service.utterances[utteranceIndex]}'.");
                this.service.currentUtteranceIndex = int.Parse(utteranceId);
            }


            /// <inheritdoc />
            public override void OnDone(string utteranceId)
            {
                int utteranceIndex = int.Parse(utteranceId);
                // Only completion of the final utterance finishes speaking. With three utterances,
                // only id "2" resets the index to 0 and raises SpeakingCompleted.
                if (utteranceIndex == this.service.utterances.Count - 1)
                {
                    this.service.currentUtteranceIndex = 0;
                    this.service.IsSpeaking = false;
                    this.service.SpeakingCompleted?.Invoke(this, EventArgs.Empty);
                    this.service.Log.Info("Speaking completed.");
                }
            }


            /// <inheritdoc />
            [Obsolete("deprecated")]
            public override void OnError(string utteranceId)
            {
                this.service.Log.Error("Speaking failed.");
            }
        }
    }
}
