/*
 * Plays a WAV or MP3 file through NAudio, keeping one output device and one file reader at a time
 * in fields. PlaySound first calls StopWavOut to release any earlier device and reader. It then
 * uses IsWaveFormat to choose WaveFileReader for PCM WAV files and Mp3FileReader for anything
 * else. The format checks compare fixed byte positions in a file's first 44 bytes with header
 * markers, and log any exception and return false.
 */
using System;
using System.Text;
using System.Diagnostics;


using NAudio.Wave;

namespace CommonModuleLib
{
    public class SoundConverter
    {
        public IWavePlayer waveOut;
        /// <summary>
        /// A PlaySound call sets only one of these two readers; StopWavOut disposes whichever
        /// exists and clears it.
        /// </summary>
        WaveFileReader waveFileReader = null;
        Mp3FileReader mp3FileReader = null;

        private bool CheckIsWavHeaderData(string soundFilePath)
        {
            // The check is chosen by the text after the last dot; a path with no dot compares the
            // whole path and returns false.
            string[] strArr = soundFilePath.Split('.');
            if (strArr[strArr.Length - 1] == "wav")
                return IsWaveFormat(soundFilePath);
            else if (strArr[strArr.Length - 1] == "mp3")
                return IsMP3Format(soundFilePath);
            else
                return false;
        }

        private bool IsWaveFormat(string soundFilePath)
        {
            try
            {
                int checkFormatCount = 0;
                //RIFF
                byte[] RIFF_head = { 0x52, 0x49, 0x46, 0x46 }; //Hex 0x52 0x49 0x46 0x46 //ASCII RIFF Byte 0x52 0x49 0x46 0x46
                //WAVE
                byte[] WAVE_head = { 0x57, 0x41, 0x56, 0x45 }; //Hex 0x57 0x41 0x56 0x45 //ASCII WAVE Byte 0x57 0x41 0x56 0x45
                //fmt_  
                byte[] fmt_head = { 0x66, 0x6d, 0x74, 0x20 }; //Hex 0x66 0x6d 0x74 0x20 //ASCII fmt_ Byte 0x66 0x6d 0x74 0x20

                byte[] buffer = new byte[44];
                System.IO.FileStream stream = new System.IO.FileStream(soundFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader br = new System.IO.BinaryReader(stream);
                // A short file gives fewer than 44 bytes; one under 16 bytes then throws on
                // indexing, and the catch turns that into false.
                buffer = br.ReadBytes(44);
                // Marker positions are bytes 0-3, 8-11 and 12-15; bytes 4-7, the RIFF size field,
                // are not checked.
                if (buffer[0] == RIFF_head[0] && buffer[1] == RIFF_head[1] && buffer[2] == RIFF_head[2] && buffer[3] == RIFF_head[3])
                    checkFormatCount++;

                if (buffer[8] == WAVE_head[0] && buffer[9] == WAVE_head[1] && buffer[10] == WAVE_head[2] && buffer[11] == WAVE_head[3])
                    checkFormatCount++;

                if (buffer[12] == fmt_head[0] && buffer[13] == fmt_head[1] && buffer[14] == fmt_head[2] && buffer[15] == fmt_head[3])
                    checkFormatCount++;
                br.Close();
                stream.Close();
                // All three markers must match, and then NAudio parses the header; only PCM
                // encoding counts, so a RIFF WAVE file with a compressed format returns false.
                if (checkFormatCount == 3)
                {
                    using (var waveFile = new WaveFileReader(soundFilePath))
                    {
                        if (waveFile.WaveFormat.Encoding == WaveFormatEncoding.Pcm)
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            return false;
        }
        private bool IsMP3Format(string soundFilePath)
        {
            try
            {
                int checkFormatCount = 0;

                //ID3
                byte[] ID3_head = { 0x49, 0x44, 0x33 }; //Hex 0x49 0x44 0x33 //ASCII ID3 Byte 0x49 0x44 0x33

                byte[] buffer = new byte[44];
                System.IO.FileStream stream = new System.IO.FileStream(soundFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader br = new System.IO.BinaryReader(stream);
                buffer = br.ReadBytes(44);

                // Only a leading ID3 tag is looked for, so MP3 data that does not begin with a tag
                // returns false.
                if (buffer[0] == ID3_head[0] && buffer[1] == ID3_head[1] && buffer[2] == ID3_head[2])
                    checkFormatCount++;
                br.Close();
                stream.Close();
                if (checkFormatCount == 1)
                    return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            return false;
        }

        public void PlaySound(string soundPath)
        {
            try
            {
                // Releasing the earlier device and reader first allows only one playback at a time
                // and frees the fields for reuse.
                StopWavOut();
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(soundPath);
                if (soundPath == "" || fileInfo.Exists == false)
                {
                    Trace.WriteLine("해당사운드파일없음");
                    return;
                }

                
                waveOut = new WaveOut();
                
                // Every file that fails the PCM WAV check goes to Mp3FileReader; if that throws,
                // the empty catch below ends the call and nothing plays.
                if (IsWaveFormat(soundPath))
                {
                    waveFileReader = new WaveFileReader(soundPath);
                    waveOut.Init(waveFileReader);
                }
                else
                {
                    mp3FileReader = new Mp3FileReader(soundPath);
                    waveOut.Init(mp3FileReader);
                }

                // Play starts output and returns at once; the reader stays in its field so
                // StopWavOut can dispose it later.
                waveOut.Play();
            }
            catch (Exception)
            {

            }
        }

        private void waveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            StopWavOut();
        }
        public void StopWavOut()
        {
            if (waveOut != null)
            {
                // The device is stopped before the readers are disposed, because it pulls audio
                // from the reader it was initialised with.
                waveOut.Stop();
                waveOut.Dispose();
                waveOut = null;
            }
            if (waveFileReader != null)
            {
                waveFileReader.Dispose();
                waveFileReader = null;
            }
            if (mp3FileReader != null)
            {
                mp3FileReader.Dispose();
                mp3FileReader = null;
            }

        }
    }
}
