/*
 * Static helpers for Windows Forms file drag and drop and for extension checks. FileListDragEnter
 * accepts a drag only when it carries a file list in which every path is an existing file, and
 * then sets the Copy effect. FileListDragDrop hands the same paths back on drop. The
 * CheckExtension overloads compare each path's lower-cased extension, dot included, with the given
 * text, so ext must be lower case with its dot, such as ".csv".
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyFileIO
{
    /// <summary>
    /// ファイルパスの操作を集約させたclass
    /// </summary>
    class FilePathManager
    {
        /// <summary>
        /// バス、エキスプローラーからファイルパスの列をドラッグアンドドロップされたときの条件
        /// </summary>
        /// <param name="e">なんの引数なのん</param>
        /// <returns>存在しないファイルが含まれていればfalse</returns>
        public static bool FileListDragEnter(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                foreach (string s in files)
                {
                    // A folder path fails File.Exists, so dropping a folder rejects the whole
                    // drag; returning here leaves e.Effect as it was.
                    if (!File.Exists(s))
                    {
                        return false;
                    }
                }
                // Set only when every path exists, so the copy cursor appears only for acceptable
                // lists.
                e.Effect = DragDropEffects.Copy;

                return true;
            }

            return false;
        }

        /// <summary>
        /// バス、エキスプローラーからファイルパスの列をドラッグアンドドロップされたときの処理
        /// </summary>
        /// <param name="e">ドラッグ情報したっけ</param>
        /// <returns>ファイルパスの配列</returns>
        public static string[] FileListDragDrop(DragEventArgs e)
        {
            // GetData returns null when the drag holds no file list, so callers get null in that
            // case.
            return (string[])e.Data.GetData(DataFormats.FileDrop);
        }

        /// <summary>
        /// ファイルリストが謎の拡張子を含んでいないかチェック
        /// </summary>
        /// <param name="files">ファイルパス文字列の配列</param>
        /// <param name="ext">入れたいエクステンション文字列</param>
        /// <returns></returns>
        public static bool CheckExtension(string[] files, string ext)
        {
            foreach (string s in files)
            {
                // True as soon as one path matches, not when all do; an empty array gives false.
                // Example: "Data.CSV" gives ".csv" and matches ext ".csv".
                if (Path.GetExtension(s).ToLower() == ext) return true;
            }

            return false;
        }

        /// <summary>
        /// ファイルリストが謎の拡張子を含んでいないかチェック
        /// </summary>
        /// <param name="files">ファイルパス文字列の配列</param>
        /// <param name="ext">入れたいエクステンション文字列</param>
        /// <returns></returns>
        public static bool CheckExtension(string[] files, string[] ext)
        {
            foreach (string s in files)
            {
                foreach (var e in ext)
                {
                    if (Path.GetExtension(s).ToLower() == e) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ファイルリストが謎の拡張子を含んでいないかチェック
        /// </summary>
        /// <param name="file">ファイルパス文字列</param>
        /// <param name="ext">入れたいエクステンション文字列</param>
        /// <returns></returns>
        public static bool CheckExtension(string file, string ext)
        {
            if (Path.GetExtension(file).ToLower() == ext) return true;

            return false;
        }

    }
}
