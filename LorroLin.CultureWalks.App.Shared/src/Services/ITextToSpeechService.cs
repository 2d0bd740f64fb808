/*
 * Contract for text-to-speech playback of a given text, with speak and pause controls, a speaking
 * flag and a completion event.
 */
using System;
using System.Threading.Tasks;

namespace LorroLin.CultureWalks.App.Services
{
    public interface ITextToSpeechService
    {
        Task InitAsync(string text);

        void Speak();

        void PauseSpeaking();

        bool IsSpeaking { get; }

        string CurrentText { get; }

        event EventHandler? SpeakingCompleted;
    }
}
