// SKELETON: signatures only, to be replaced by the real stand-in.
using System;
namespace Un4seen.Bass
{
    public enum BASSInit { BASS_DEVICE_DEFAULT = 0, BASS_DEVICE_LATENCY = 256 }
    [Flags] public enum BASSStream { BASS_DEFAULT = 0, BASS_SAMPLE_FLOAT = 256, BASS_STREAM_AUTOFREE = 0x40000, BASS_STREAM_DECODE = 0x200000 }
    public enum BASSData { BASS_DATA_FFT256 = unchecked((int)0x80000000), BASS_DATA_FFT512 = unchecked((int)0x80000001) }
    public enum BASSActive { BASS_ACTIVE_STOPPED = 0, BASS_ACTIVE_PLAYING = 1, BASS_ACTIVE_STALLED = 2, BASS_ACTIVE_PAUSED = 3 }
    public enum BASSErrorCode { BASS_OK = 0 }
    public delegate void DSPPROC(int handle, int channel, IntPtr buffer, int length, int user);
    public delegate bool RECORDPROC(int handle, IntPtr buffer, int length, int user);
    public class BASS_INFO { public int latency; }
    public static class Bass
    {
        public static bool BASS_Init(int device, int freq, BASSInit flags, int win, object clsid) { return true; }
        public static bool BASS_GetInfo(BASS_INFO info) { return true; }
        public static int BASS_ErrorGetCode() { return 0; }
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSStream flags) { return 0; }
        public static bool BASS_ChannelPlay(int handle, bool restart) { return true; }
        public static bool BASS_ChannelPause(int handle) { return true; }
        public static bool BASS_ChannelStop(int handle) { return true; }
        public static BASSActive BASS_ChannelIsActive(int handle) { return BASSActive.BASS_ACTIVE_STOPPED; }
        public static long BASS_ChannelGetLength(int handle) { return 0; }
        public static long BASS_ChannelGetPosition(int handle) { return 0; }
        public static double BASS_ChannelBytes2Seconds(int handle, long pos) { return 0; }
        public static long BASS_ChannelSeconds2Bytes(int handle, double pos) { return 0; }
        public static int BASS_ChannelGetData(int handle, ref float buffer, int length) { return 0; }
        public static int BASS_ChannelGetData(int handle, ref byte buffer, int length) { return 0; }
        public static bool BASS_ChannelGetAttributes(int handle, ref int freq, ref int volume, ref int pan) { return true; }
        public static bool BASS_ChannelSetAttributes(int handle, int freq, int volume, int pan) { return true; }
        public static int BASS_ChannelSetDSP(int handle, DSPPROC proc, int user, int priority) { return 0; }
        public static bool BASS_RecordInit(int device) { return true; }
        public static int BASS_RecordStart(int freq, int chans, int flags, RECORDPROC proc, int user) { return 0; }
        public static bool BASS_RecordFree() { return true; }
    }
}
