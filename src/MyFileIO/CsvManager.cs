/*
 * Loads a comma-separated file into a rectangular table of strings, and also offers a static
 * parser that turns such a file straight into numeric series. The constructors run loadCsv, which
 * reads fields with TextFieldParser and drops rows whose first field starts with "#". It pads each
 * kept row with "" up to the widest row and sets StringList, MaxRow and MaxColumn. ReadString and
 * ReadInt then fetch cells, returning "" or 0 instead of throwing. Missing, empty or unreadable
 * files show a modal warning box; loadCsv then leaves an empty table, and CsvFileParser returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;

namespace MyFileIO
{
    class CsvManager
    {
        private List<List<string>> stringList;
        private int maxColumn;
        private int maxRow;

        public List<List<string>> StringList
        {
            get { return stringList; }
        }

        public int MaxColumn
        {
            get { return maxColumn; }
            set { maxColumn = value; }
        }

        public int MaxRow
        {
            get { return maxRow; }
            set { maxRow = value; }
        }

        /// <summary>
        /// CSVファイルをクローンとして操作する
        /// </summary>
        /// <param name="filepath">csvファイルへのパス</param>
        public CsvManager(string filepath)
        {
            // The encoding name goes to Encoding.GetEncoding, so an unknown name throws inside
            // loadCsv's try and ends in the read-failed warning.
            loadCsv(filepath, "UTF-8");
        }

        /// <summary>
        /// CSVファイルをクローンとして操作する
        /// </summary>
        /// <param name="filepath">csvファイルへのパス</param>
        /// <param name="encoding">文字コード</param>
        public CsvManager(string filepath, string encoding)
        {
            loadCsv(filepath, encoding);
        }

        /// <summary>
        /// ファイルを読み込んでクローンを操作できる状態へチューチンする
        /// </summary>
        /// <param name="filepath">csvファイルへのパス</param>
        /// <param name="encoding">文字コード</param>
        private void loadCsv(string filepath, string encoding)
        {
            // Created before any check, so a missing, empty or unreadable file leaves StringList
            // empty rather than null.
            stringList = new List<List<string>>();

            var values = new List<string[]>();

            // maxRow is set only after a complete read; on an early return it keeps its default 0.
            maxColumn = 0;

            try
            {
                if (!File.Exists(filepath))
                {
                    notExistDialog(filepath);
                    return;
                }

                var info = new FileInfo(filepath);

                if (info.Length == 0)
                {
                    emptyOpenedDialog();
                    return;
                }

                //filepathと文字コードを渡しTextFieldParserを作る
                using (var fs = new TextFieldParser(filepath, Encoding.GetEncoding(encoding)))
                {
                    fs.TextFieldType = FieldType.Delimited;
                    fs.SetDelimiters(",");

                    while (!fs.EndOfData)
                    {
                        var line = fs.ReadFields();

                        //もしコメントならリストに追加しない
                        if (!line[0].StartsWith("#"))
                        {
                            //個数が列数より多ければ、
                            if (maxColumn < line.Length)
                            {
                                //maxColumnを更新
                                maxColumn = line.Length;
                            }
                            // maxColumn counts only kept rows, so a wide comment row does not
                            // widen the table.
                            values.Add(line);
                        }
                    }

                    // If any read throws, control skips the padding loop below, so StringList
                    // stays empty even for rows already read.
                    maxRow = values.Count;
                }
            }
            catch
            {
                readFailedDialog();
                return;
            }
            // Pads short rows so every row has maxColumn cells: rows ["0","1","2"] and ["10","3"]
            // become ["0","1","2"] and ["10","3",""].
            foreach (var v in values)
            {
                var buf = new List<string>();

                for (int i = 0; i < maxColumn; i++)
                {
                    try
                    {
                        // v is a string[], so reading past its end throws
                        // IndexOutOfRangeException, which the first catch turns into an empty
                        // cell.
                        buf.Add(v[i]);
                    }
                    catch (IndexOutOfRangeException e)
                    {
                        buf.Add("");
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        buf.Add("");
                    }
                }

                //変更後のリストにリストを追加
                stringList.Add(buf);
            }
        }

        /// <summary>
        /// 該当箇所の要素をstringにして返す
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public string ReadString(int row, int col)
        {
            try
            {
                // Negative or too-large indexes land in the catch and give "".
                return stringList[row][col];
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 該当箇所の要素をintにしてパースして返す 失敗したとき0を入れる
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public int ReadInt(int row, int col)
        {
            int num;

            try
            {
                // The TryParse result is ignored and a failed parse sets num to 0, so "12" gives
                // 12 while "1.5", "" or an out-of-range cell all give 0.
                Int32.TryParse(stringList[row][col], out num);
            }
            catch
            {
                return 0;
            }

            return num;
        }
        
        public void ReplaceTable()
        {
        }

        /// <summary>
        /// クローン配列からコメント行があれば削除する
        /// </summary>
        /// <returns></returns>
        public bool DeleteCommentRows()
        {
            // Removes rows whose first cell is exactly "#" and recounts maxRow; maxColumn is left
            // as it was, and the result is always true.
            stringList.RemoveAll(checkLine);
            maxRow = stringList.Count;
            return true;
        }

        private static bool checkLine(List<string> s)
        {
            // Rows built by loadCsv have maxColumn cells, at least one, so s[0] exists for them.
            if (s[0] == "#") return true;
            return false;
        }

        /// <summary>
        /// 正しいCSVならdouble二次元配列を返し、おかしければnullを返す
        /// </summary>
        /// <param name="filepath">ファイルのパス</param>
        /// <returns>csvの値</returns>
        public static double[][,] CsvFileParser(string filepath)
        {
            var value = new List<string[]>();
            double[][,] array;
            
            //最大列数
            int maxColumn = 0;

            try
            {
                //対象のファイルのインフォメーションを読み込んで、バイト数が0ならダイアログを出してnullを返す
                var info = new FileInfo(filepath);
                // FileInfo.Length throws FileNotFoundException for a missing file, and the outer
                // catch reports it as a read failure.
                if (info.Length == 0)
                {
                    emptyOpenedDialog();
                    return null;
                }
                

                //指定したパスのファイルを読む、自動特定されたエンコーディングでTextFieldParserを作る
                using (var fs = new TextFieldParser(filepath))
                {
                    fs.TextFieldType = FieldType.Delimited;
                    fs.SetDelimiters(",");

                    while (!fs.EndOfData)
                    {
                        var line = fs.ReadFields();
                        //もしコメントならリストに追加しない
                        if (!line[0].StartsWith("#"))
                        {
                            //個数が列数より多ければ、
                            if (maxColumn < line.Length)
                            {
                                //maxColumnを更新
                                maxColumn = line.Length;
                            }
                            value.Add(line);
                        }
                    }
                }

                //csv列数ー１の長さの[行数, 2]の2次元配列を作る
                array = new double[maxColumn-1][,];
                // One [rows, 2] array per value column, since column 0 holds the speed. An empty
                // or comment-only file gives maxColumn 0, so the length -1 array above throws
                // OverflowException, and the outer catch turns that into null.
                for (int col = 0; col < maxColumn-1; col++)
                {
                    //行数の長さの[行数, 2]の2次元配列を作る
                    array[col] = new double[value.Count, 2];

                    // Cells that do not parse are stored as 0 because the TryParse results are
                    // ignored. Example: rows ["0","1","2"] and ["10","3"] fill array[0] with
                    // {0,1},{10,3}, but array[1] needs a third cell in the second row.
                    for(int row = 0; row < value.Count; row++)
                    {
                        //速度値
                        double x;
                        //速度の列のセルを参照しパースして取る
                        double.TryParse(value[row][0], out x);
                        //その値をx, colの部分に入れる
                        array[col][row, 0] = x;
                        // A row shorter than col + 2 cells throws here, so one short row makes the
                        // whole parse return null. The speed cell was already read by the comment
                        // check, so it exists.
                        try
                        {
                            //数値のパース
                            double y;
                            //トルクの列のセルを参照しパースして取る
                            double.TryParse(value[row][col+1], out y);
                            //その値をx, colの部分に入れる
                            array[col][row, 1] = y;
                        }
                        //何か例外を食らったら、読み込みに失敗したと教えてnullを返す
                        catch
                        {
                            readFailedDialog();
                            return null;
                        }
                    }
                }
            }
            //何か例外を食らったら、読み込みに失敗したと教えてnullを返す
            catch
            {
                readFailedDialog();
                return null;
            }

            //二次元配列を返す
            return array;
        }

        /// <summary>
        /// ファイルが空だったことを表すダイアログ
        /// </summary>
        private static void emptyOpenedDialog()
        {
            // MessageBox.Show is modal and blocks the calling thread until the user closes it, so
            // loading pauses at each warning.
            MessageBox.Show("ファイルが空です。", "警告", MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// ファイルが見つからなかったことを表すダイアログ
        /// </summary>
        /// <param name="path">存在を確認したファイルのパス</param>
        private static void notExistDialog(string path)
        {
            MessageBox.Show(path + "が見つかりません。", "警告", MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 読み込みに失敗したことを表すダイアログ
        /// </summary>
        private static void readFailedDialog()
        {
            //読み込みに失敗したことを教える
            MessageBox.Show("ファイルの読み込みに失敗しました。", "警告", MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// ファイル形式が間違えていることを表すダイアログ
        /// </summary>
        /// <param name="filepath">渡されたファイルへのパス</param>
        /// <param name="filetype">正しいファイルの種類を表す文字列</param>
        private static void invalidFiletypeDialog(string filepath, string filetype)
        {
            MessageBox.Show(filepath + "は有効な" + filetype +"ではありません。", "警告", MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
    }
}
