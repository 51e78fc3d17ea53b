// A stand-in for the Bass audio library, which no package registry serves. It has only the members
// AudioData and AudioDataLive call. Streams decode mp3 files for real (NLayer) as float samples.
// The sound card and the microphone are devices and are not rebuilt: a playing stream makes no
// sound, but moves through its samples in real time and hands them to its DSP callback; a
// recording "hears" the mp3 named by the environment variable JUKEBOX_RECORD_MP3 in real time, or
// silence when it is unset.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using NLayer;

namespace Un4seen.Bass
{
    public enum BASSInit { BASS_DEVICE_DEFAULT = 0, BASS_DEVICE_LATENCY = 256 }
    [Flags] public enum BASSStream { BASS_DEFAULT = 0, BASS_SAMPLE_FLOAT = 256, BASS_STREAM_AUTOFREE = 0x40000, BASS_STREAM_DECODE = 0x200000 }
    public enum BASSData { BASS_DATA_FFT256 = unchecked((int)0x80000000), BASS_DATA_FFT512 = unchecked((int)0x80000001), BASS_DATA_FFT_INDIVIDUAL = 0x10 }
    public enum BASSActive { BASS_ACTIVE_STOPPED = 0, BASS_ACTIVE_PLAYING = 1, BASS_ACTIVE_STALLED = 2, BASS_ACTIVE_PAUSED = 3 }
    public enum BASSErrorCode { BASS_OK = 0, BASS_ERROR_FILEOPEN = 2, BASS_ERROR_HANDLE = 5 }
    public delegate void DSPPROC(int handle, int channel, IntPtr buffer, int length, int user);
    public delegate bool RECORDPROC(int handle, IntPtr buffer, int length, int user);
    public class BASS_INFO { public int latency; }

    public static class Bass
    {
        private class Channel
        {
            public int Handle, Rate, Freq, Chans, Volume = 100, Pan;
            public string File;      // null: the microphone records silence
            public MpegFile Mp3;
            public bool Decode, Record, AutoFree;
            public BASSActive State = BASSActive.BASS_ACTIVE_STOPPED;
            public long Frames;      // frames read (decode), played or recorded so far
            public double Due, Last; // frames due by the clock, and the clock's time at the last tick
            public float[] Tail;     // the last 512 frames played or recorded
            public DSPPROC Dsp;
            public int DspHandle, DspUser;
        }

        private static readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static Timer timer;
        private static int lastHandle, error;

        /// <summary>
        /// Ignores its arguments and always returns true, so a second call also succeeds, unlike
        /// BASS, which opens the output device and fails a repeated call with an
        /// already-initialized error.
        /// </summary>
        public static bool BASS_Init(int device, int freq, BASSInit flags, int win, object clsid) { return true; }

        public static bool BASS_GetInfo(BASS_INFO info)
        {
            info.latency = 0; // blocks reach the DSP callback when they "play"
            return true;
        }

        /// <summary>
        /// The code stays at the last failure because no successful call here resets it, unlike
        /// BASS, where every call sets the current thread's code, BASS_OK on success.
        /// </summary>
        public static int BASS_ErrorGetCode() { return error; }

        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            lock (channels)
                return Add(new Channel { File = file, Decode = (flags & BASSStream.BASS_STREAM_DECODE) != 0, AutoFree = (flags & BASSStream.BASS_STREAM_AUTOFREE) != 0 });
        }

        public static bool BASS_RecordInit(int device) { return true; }

        public static int BASS_RecordStart(int freq, int chans, int flags, RECORDPROC proc, int user)
        {
            string file = Environment.GetEnvironmentVariable("JUKEBOX_RECORD_MP3");
            lock (channels)
            {
                // The proc and user are never called or kept, and with an mp3 set the channel
                // takes the file's rate and channel count instead of freq and chans, unlike BASS,
                // which records in the requested format and hands each block to the RECORDPROC.
                Channel ch = new Channel { File = string.IsNullOrEmpty(file) ? null : file, Record = true, Rate = freq, Chans = chans };
                int handle = Add(ch);
                if (handle != 0)
                    Start(ch);
                return handle;
            }
        }

        public static bool BASS_RecordFree()
        {
            lock (channels)
                foreach (Channel ch in new List<Channel>(channels.Values))
                    if (ch.Record)
                        Free(ch);
            return true;
        }

        public static bool BASS_ChannelPlay(int handle, bool restart)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return false;
                if (restart)
                {
                    if (ch.Mp3 != null)
                        ch.Mp3.Position = 0;
                    ch.Frames = 0;
                    Array.Clear(ch.Tail);
                }
                // A decode stream is started here too, unlike BASS, which refuses to play a
                // channel created with BASS_STREAM_DECODE.
                Start(ch);
                return true;
            }
        }

        public static bool BASS_ChannelPause(int handle)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null || ch.State != BASSActive.BASS_ACTIVE_PLAYING)
                    return false;
                ch.State = BASSActive.BASS_ACTIVE_PAUSED;
                return true;
            }
        }

        public static bool BASS_ChannelStop(int handle)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return false;
                ch.State = BASSActive.BASS_ACTIVE_STOPPED;
                if (ch.AutoFree)
                    Free(ch);
                return true;
            }
        }

        public static bool BASS_StreamFree(int handle)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return false;
                Free(ch);
                return true;
            }
        }

        public static BASSActive BASS_ChannelIsActive(int handle)
        {
            lock (channels)
                return Find(handle)?.State ?? BASSActive.BASS_ACTIVE_STOPPED;
        }

        public static long BASS_ChannelGetLength(int handle)
        {
            lock (channels)
                return Find(handle)?.Mp3?.Length ?? -1;
        }

        public static long BASS_ChannelGetPosition(int handle)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                // Counts 4 bytes per sample whether or not BASS_SAMPLE_FLOAT was given, unlike
                // BASS, whose streams without that flag hold 16-bit samples of 2 bytes each.
                return ch == null ? -1 : ch.Frames * ch.Chans * 4;
            }
        }

        public static double BASS_ChannelBytes2Seconds(int handle, long pos)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                return ch == null ? -1 : (double)pos / (ch.Rate * ch.Chans * 4);
            }
        }

        public static long BASS_ChannelSeconds2Bytes(int handle, double pos)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                return ch == null ? -1 : (long)(pos * ch.Rate) * ch.Chans * 4;
            }
        }

        // FFT512 / FFT256: the magnitudes of 512 / 256 frames, n/2 bins of the channels mixed, or
        // with FFT_INDIVIDUAL n/2 bins for each channel, interleaved. A decode stream reads the
        // frames at its position and moves on; a playing or recording one takes the frames it
        // played last.
        public static int BASS_ChannelGetData(int handle, ref float buffer, int length)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return -1;
                int individual = length & (int)BASSData.BASS_DATA_FFT_INDIVIDUAL;
                int n = (length ^ individual) == (int)BASSData.BASS_DATA_FFT512 ? 512 : 256;
                float[] frames = new float[n * ch.Chans];
                int got = n;
                if (ch.Decode)
                    ch.Frames += got = Read(ch, frames);
                else
                    Array.Copy(ch.Tail, ch.Tail.Length - frames.Length, frames, 0, frames.Length);
                int chans = individual != 0 ? ch.Chans : 1;
                if (chans == 1) // mixes the channels into frames[0..n)
                    for (int i = 0; i < n; i++)
                    {
                        float sum = 0;
                        for (int c = 0; c < ch.Chans; c++)
                            sum += frames[i * ch.Chans + c];
                        frames[i] = sum / ch.Chans;
                    }
                Span<float> output = MemoryMarshal.CreateSpan(ref buffer, n / 2 * chans);
                double[] re = new double[n], im = new double[n];
                for (int c = 0; c < chans; c++)
                {
                    for (int i = 0; i < n; i++)
                    {
                        re[i] = frames[i * chans + c] * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / n)); // Hann window
                        im[i] = 0;
                    }
                    Fft(re, im);
                    for (int k = 0; k < n / 2; k++)
                        output[chans * k + c] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * 2 / n);
                }
                return got * ch.Chans * 4;
            }
        }

        // A byte count: reads that many bytes of the decode stream and skips them.
        public static int BASS_ChannelGetData(int handle, ref byte buffer, int length)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return -1;
                int n = length / (ch.Chans * 4);
                // The bytes read are dropped and buffer is left unchanged, unlike BASS, which
                // writes the sample data into it.
                int got = Read(ch, new float[n * ch.Chans]);
                ch.Frames += got;
                return got * ch.Chans * 4;
            }
        }

        public static bool BASS_ChannelGetAttributes(int handle, ref int freq, ref int volume, ref int pan)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return false;
                freq = ch.Freq;
                volume = ch.Volume;
                pan = ch.Pan;
                return true;
            }
        }

        public static bool BASS_ChannelSetAttributes(int handle, int freq, int volume, int pan)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return false;
                if (freq != -1)
                    ch.Freq = freq;
                if (volume != -1)
                    ch.Volume = volume;
                if (pan != -101)
                    ch.Pan = pan;
                return true;
            }
        }

        public static int BASS_ChannelSetDSP(int handle, DSPPROC proc, int user, int priority)
        {
            lock (channels)
            {
                Channel ch = Find(handle);
                if (ch == null)
                    return 0;
                ch.Dsp = proc;
                ch.DspUser = user;
                return ch.DspHandle = ++lastHandle;
            }
        }

        private static int Add(Channel ch)
        {
            if (ch.File != null)
            {
                try
                {
                    ch.Mp3 = new MpegFile(ch.File);
                }
                catch (Exception)
                {
                    error = (int)BASSErrorCode.BASS_ERROR_FILEOPEN;
                    return 0;
                }
                ch.Rate = ch.Mp3.SampleRate;
                ch.Chans = ch.Mp3.Channels;
            }
            ch.Freq = ch.Rate;
            ch.Handle = ++lastHandle;
            ch.Tail = new float[512 * ch.Chans];
            channels[ch.Handle] = ch;
            return ch.Handle;
        }

        private static void Free(Channel ch)
        {
            ch.Mp3?.Dispose();
            channels.Remove(ch.Handle);
        }

        private static Channel Find(int handle)
        {
            Channel ch;
            if (!channels.TryGetValue(handle, out ch))
            {
                error = (int)BASSErrorCode.BASS_ERROR_HANDLE;
                return null;
            }
            Tick(ch);
            return ch;
        }

        private static void Start(Channel ch)
        {
            ch.Due = ch.Frames;
            ch.Last = clock.Elapsed.TotalSeconds;
            ch.State = BASSActive.BASS_ACTIVE_PLAYING;
            timer ??= new Timer(_ => { lock (channels) foreach (Channel c in channels.Values) Tick(c); }, null, 10, 10);
        }

        // Plays (or records) the frames that the clock has made due since the last tick.
        private static void Tick(Channel ch)
        {
            if (ch.State != BASSActive.BASS_ACTIVE_PLAYING)
                return;
            double now = clock.Elapsed.TotalSeconds;
            ch.Due += (now - ch.Last) * ch.Freq;
            ch.Last = now;
            int n = (int)((long)ch.Due - ch.Frames);
            if (n <= 0)
                return;
            float[] block = new float[n * ch.Chans];
            int got = Read(ch, block);
            if (ch.Record)
                got = n; // the microphone goes on hearing silence
            else if (got < n)
                ch.State = BASSActive.BASS_ACTIVE_STOPPED;
            ch.Frames += got;
            int count = got * ch.Chans;
            if (ch.Dsp != null && count > 0)
            {
                IntPtr mem = Marshal.AllocHGlobal(count * 4);
                Marshal.Copy(block, 0, mem, count);
                ch.Dsp(ch.DspHandle, ch.Handle, mem, count * 4, ch.DspUser);
                Marshal.Copy(mem, block, 0, count);
                Marshal.FreeHGlobal(mem);
            }
            int keep = Math.Min(count, ch.Tail.Length);
            Array.Copy(ch.Tail, keep, ch.Tail, 0, ch.Tail.Length - keep);
            Array.Copy(block, count - keep, ch.Tail, ch.Tail.Length - keep, keep);
        }

        // Fills frames with the next frames of the file (zeros past its end or with no file) and
        // returns how many it read.
        private static int Read(Channel ch, float[] frames)
        {
            int got = 0, step;
            while (ch.Mp3 != null && got < frames.Length && (step = ch.Mp3.ReadSamples(frames, got, frames.Length - got)) > 0)
                got += step;
            return got / ch.Chans;
        }

        private static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j |= bit;
                if (i < j)
                {
                    (re[i], re[j]) = (re[j], re[i]);
                    (im[i], im[j]) = (im[j], im[i]);
                }
            }
            for (int len = 2; len <= n; len <<= 1)
                for (int i = 0; i < n; i += len)
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(-2 * Math.PI * k / len), wi = Math.Sin(-2 * Math.PI * k / len);
                        int p = i + k, q = i + k + len / 2;
                        double xr = re[q] * wr - im[q] * wi, xi = re[q] * wi + im[q] * wr;
                        re[q] = re[p] - xr;
                        im[q] = im[p] - xi;
                        re[p] += xr;
                        im[p] += xi;
                    }
        }
    }
}
