/*
 * Reads a RIFF WAVE file into separate left and right sample lists. Load reads the header fields
 * in file order into a WavHeader, skips any extra fmt bytes and walks chunk headers until it
 * reaches "data". When the file is 16-bit stereo, it reads each frame as a left then a right
 * sample. Each call replaces the header and both lists, so state reflects only the last file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;

namespace MyFileIO
{
    class WavIO
    {
        private WavHeader Header;
        private string fileName;
        private MemoryStream listenStream;
        private SoundPlayer player;
        private List<short> rBuffer;
        private List<short> lBuffer;

        public void Load(string file)
        {
            fileName = file;

            Header = new WavHeader();
            rBuffer = new List<short>();
            lBuffer = new List<short>();
            List<Int16>[] outputBuffer = new List<short>[2];
            outputBuffer[0] = new List<short>();
            outputBuffer[1] = new List<short>();

            outputBuffer[0].Add(1);
            outputBuffer[0].Add(2);
            outputBuffer[0].Add(4);
            outputBuffer[0].Add(5);
            outputBuffer[0].Add(6);

            outputBuffer[1].Add(5);
            outputBuffer[1].Add(6);

            // There is no catch: a missing file, or a read past the end of a short file, leaves
            // Load as an exception.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                try 
                {
                    // Assumes fmt directly after RIFF; the rest of a longer fmt and any chunk before
                    // data are skipped.
                    Header.riffID = br.ReadBytes(4);	// 4
                    Header.size = br.ReadUInt32();	// 8
                    Header.wavID = br.ReadBytes(4);	// 12
                    Header.fmtID = br.ReadBytes(4);	// 16
                    Header.fmtSize = br.ReadUInt32();	// 20

                    Header.format = br.ReadUInt16();	// 22
                    Header.channels = br.ReadUInt16();	// 24
                    Header.sampleRate = br.ReadUInt32();	// 28
                    Header.bytePerSec = br.ReadUInt32();	// 32

                    Header.blockSize = br.ReadUInt16();	// 34
                    Header.bit = br.ReadUInt16();		// 36
                    // The fixed fields above take 16 bytes of fmt, so a 16-byte fmt skips nothing
                    // and an 18-byte one skips 2. A size below 16 gives a negative count, which
                    // ReadBytes rejects.
                    br.ReadBytes((int)Header.fmtSize - 16);

                    Header.dataID = br.ReadBytes(4);	// 40
                    Header.dataSize = br.ReadUInt32();	// 44
                    // Each non-data chunk is skipped with its pad byte; a LIST chunk of size 25
                    // skips 26 bytes before the next header.
                    while (System.Text.Encoding.ASCII.GetString(Header.dataID) != "data")
                    {
                        // チャンクは偶数バイトに揃えられている
                        br.ReadBytes((int)(Header.dataSize + Header.dataSize % 2));
                        Header.dataID = br.ReadBytes(4);
                        Header.dataSize = br.ReadUInt32();
                    }

                    // Only bit depth and channel count are checked; for other files the warning
                    // shows and both lists stay empty.
                    if (Header.bit != 16 || Header.channels != 2) 
                    {
                        System.Windows.Forms.MessageBox.Show("読み込めるフォーマットは16bit, ステレオのみです。",
                            "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }

                    // Frames = dataSize / blockSize; for 16-bit stereo blockSize is normally 4, so
                    // 400000 data bytes give 100000 frames.
                    for (int i = 0; i < Header.dataSize / Header.blockSize; i++) 
                    {
                        // The cast reinterprets the unsigned bits as signed in the default
                        // unchecked context, so 0xFFFF becomes -1.
                        lBuffer.Add((Int16)br.ReadUInt16());
                        rBuffer.Add((Int16)br.ReadUInt16());
                    }
                }
                finally 
                {
                    if (br != null) br.Close();
                    if(fs != null) fs.Close();
                }
            }
        }

        public bool ReplaceBuffer(List<Int16> l, List<Int16> r)
        {
            List<Int16> lBuffer = new List<Int16>();
            List<Int16> rBuffer = new List<Int16>();



            return true;
        }

        public bool SoundPlay()
        {
            return true;
        }

        public bool SoundStop()
        {
            return true;
        }

        private bool createOutputBuffer()
        {
            return true;
        }
    }
}
