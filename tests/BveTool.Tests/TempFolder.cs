/*
 * Gives each test its own directory under the system temp path, named by a new GUID so tests don't
 * collide. The constructor creates it, Write puts text lines in files there, and Dispose removes
 * it. Near checks drawn bitmaps.
 */
using System;
using System.Drawing;
using System.IO;

namespace BveTool.Tests
{
    /// <summary>
    /// テストごとの一時フォルダ。CSVを書き出し、終わったら消す。
    /// </summary>
    sealed class TempFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public TempFolder()
        {
            Directory.CreateDirectory(Folder);
        }

        public string Write(string name, params string[] lines)
        {
            var path = Path.Combine(Folder, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        public void Dispose()
        {
            // Recursive, so files from Write go with it.
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// (x, y)の周り2ピクセル以内に色cの画素があるか
        /// </summary>
        public static bool Near(Bitmap bitmap, int x, int y, Color c)
        {
            // Scans a 5×5 square, so x and y must lie at least 2 pixels inside the bitmap or
            // GetPixel throws.
            for (var i = x - 2; i <= x + 2; i++)
                for (var j = y - 2; j <= y + 2; j++)
                    if (bitmap.GetPixel(i, j).ToArgb() == c.ToArgb()) return true;
            return false;
        }
    }
}
