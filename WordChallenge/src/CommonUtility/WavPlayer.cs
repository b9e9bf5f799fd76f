/*
 * Plays one WAV file at a time through NAudio. StartPlayback opens the file, converts it to PCM
 * and starts a WaveOut; when playback ends, the PlaybackStopped handler runs Cleanup, which
 * disposes output and reader and sets both fields to null, and that null WaveOut is what lets the
 * next StartPlayback begin anew.
 */
using System;
using System.Windows.Forms;
using System.IO;
using NAudio.Wave;


namespace WordChallenge.CommonUtility
{
    class WavPlayer
    {
        WaveOut waveOut;
        WaveFileReader reader;

        public void StartPlayback(string filePath)
        {
            // Detaching the handler first keeps this stop from also running Cleanup through the
            // event; StopPlayback then clears both fields so the new file starts below.
            if (this.waveOut != null && this.waveOut.PlaybackState == PlaybackState.Playing)
            {
                this.waveOut.PlaybackStopped -= OnPlaybackStopped;
                this.StopPlayback();
            }

            // If a WaveOut exists but is not in the Playing state, this call starts nothing.
            if (this.waveOut == null)
            {
                this.waveOut = new WaveOut(WaveCallbackInfo.FunctionCallback());

                // The reader opens the file itself, so it closes it again on Dispose or when the
                // header does not read.
                this.reader = new WaveFileReader(filePath);
                WaveStream pcmStream = WaveFormatConversionStream.CreatePcmStream(this.reader);
                var blockAlignedStream = new BlockAlignReductionStream(pcmStream);

                this.waveOut.Init(blockAlignedStream);
                this.waveOut.PlaybackStopped += OnPlaybackStopped;
                this.waveOut.Play();
            }
        }

        void OnPlaybackStopped(object sender, EventArgs e)
        {
            this.Cleanup();
        }

        public void Cleanup()
        {
            if (this.waveOut != null)
            {
                this.waveOut.Dispose();
                this.waveOut = null;
            }
            if (this.reader != null)
            {
                this.reader.Close();
                this.reader.Dispose();
                this.reader = null;
            }
        }

        public void StopPlayback()
        {
            if (this.waveOut != null)
            {
                this.waveOut.Stop();
                this.waveOut.Dispose();
                this.waveOut = null;
            }
            if (this.reader != null)
            {
                this.reader.Close();
                this.reader.Dispose();
                this.reader = null;
            }
        }
    }
}
