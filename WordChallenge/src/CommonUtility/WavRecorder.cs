/*
 * Records from a sound input device into a WAV file through NAudio. StartRecording opens the
 * device and the file writer, each DataAvailable buffer is appended to the file, and stopping, by
 * StopRecording or the RecordingStopped event, disposes both and sets the fields to null so
 * another recording can start.
 */
using System;
using System.Windows.Forms;
using NAudio.Wave;


namespace WordChallenge.CommonUtility
{
    class WavRecorder
    {
        WaveIn waveIn;
        WaveFileWriter writer;

        public void StartRecording(string filePath)
        {
            // A call while a recording is running does nothing.
            if (this.waveIn == null)
            {
                this.waveIn = new WaveIn();
                // Device -1 selects the default input mapper. At 16000 samples per second, 16-bit
                // mono, a 20 ms buffer holds 16000 × 2 × 0.02 = 640 bytes, with two buffers in
                // rotation.
                this.waveIn.DeviceNumber = -1;
                this.waveIn.BufferMilliseconds = 20;
                this.waveIn.NumberOfBuffers = 2;
                this.waveIn.WaveFormat = new WaveFormat(16000, 16, 1);
                this.waveIn.DataAvailable += this.OnDataAvailable;
                this.waveIn.RecordingStopped += this.OnRecordingStopped;
                this.writer = new WaveFileWriter(filePath, this.waveIn.WaveFormat);
                this.waveIn.StartRecording();
            }
        }

        void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            this.writer.Write(e.Buffer, 0, e.BytesRecorded);
            // Flushing after each buffer keeps the file on disk current with the recording so far.
            this.writer.Flush();
        }

        void OnRecordingStopped(object sender, EventArgs e)
        {
            this.Cleanup();
        }

        public void Cleanup()
        {
            if (this.waveIn != null)
            {
                this.waveIn.Dispose();
                this.waveIn = null;
            }
            if (this.writer != null)
            {
                this.writer.Close();
                this.writer.Dispose();
                this.writer = null;
            }
        }

        public void StopRecording()
        {
            if (this.waveIn != null)
            {
                this.waveIn.StopRecording();
                this.waveIn.Dispose();
                this.waveIn = null;
            }
            if (this.writer != null)
            {
                this.writer.Close();
                this.writer.Dispose();
                this.writer = null;
            }
        }
    }
}
