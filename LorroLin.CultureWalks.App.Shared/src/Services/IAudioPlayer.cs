/*
 * Contract for a player that loads audio from a URL, plays or pauses it, and signals when playback
 * finishes.
 */
using System;
using System.Threading.Tasks;

namespace LorroLin.CultureWalks.App.Services
{
    public interface IAudioPlayer
    {
        Task LoadUrlAsync(Uri url);

        void Play();

        void Pause();

        Uri? CurrentUrl { get; }

        bool IsPlaying { get; }

        event EventHandler? PlaybackCompleted;
    }
}
