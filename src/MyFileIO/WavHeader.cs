/*
 * Groups the fields of a WAV header: the RIFF ID and size, the WAVE ID, the fmt chunk's size,
 * format, channels, sample rate, bytes per second, block size and bits, and the data chunk's ID
 * and size.
 */
namespace MyFileIO
{
    /// <summary>
    /// WAVファイルのヘッダ (RIFF、fmt、dataチャンクの先頭)
    /// </summary>
    class WavHeader
    {
        public byte[] riffID;
        public uint size;
        public byte[] wavID;
        public byte[] fmtID;
        public uint fmtSize;
        public ushort format;
        public ushort channels;
        public uint sampleRate;
        public uint bytePerSec;
        public ushort blockSize;
        public ushort bit;
        public byte[] dataID;
        public uint dataSize;
    }
}
