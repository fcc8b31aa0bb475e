/*
 * Reads and writes comma-separated performance tables, with WinForms warning dialogs for failures.
 * CsvFileParser rejects empty files and files whose first field lacks the expected header, skips
 * rows starting with "#", and turns each data column after the first into its own two-column table
 * of (first column, that column) pairs; every failure shows a dialog and returns null. CreateCsv
 * and SaveText are the write side: one builds the text, the other writes it as UTF-8 after an
 * overwrite check.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace BveTool
{
	class OpenFile
	{
		public static double[][,] CsvFileParser(string filepath)
		{
            var temp = new List<string[]>();
            var num = 0;

            try
            {
                var fileSize = new FileInfo(filepath);
                //空のファイルを開くとエラーが起きる。
                if (fileSize.Length == 0)
                {
                    emptyOpenedDialog();
                    return null;
                }
                using (var parser = new TextFieldParser(filepath))
                {
                    string[] readParser;

                    // delimiterをコンマに。各行はFields属性というString配列に格納されます。
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(",");

                    var tempStr = "";
                    //ヘッダが正しいか検査
                    readParser = parser.ReadFields();
                    // Lower-casing makes the header check case-insensitive, and the text may sit
                    // anywhere in the first field.
                    tempStr = readParser[0].ToLower();
                    if (!tempStr.Contains("bvets vehicle performance table"))
                    {
                        invalidFiletypeDialog(filepath, "性能曲線データ");
                        return null;
                    }

                    while (!parser.EndOfData)
                    {
                        readParser = parser.ReadFields();
                        if (!readParser[0].StartsWith("#"))
                        {
                            // num becomes the field count of the widest row, which fixes how many
                            // tables are produced.
                            if (num < readParser.Length)
                            {
                                num = readParser.Length;
                            }
                            temp.Add(readParser);
                        }
                    }
                }

                //吐き出す用

                double[][,] data = new double[num - 1][,];
                // Rows of four fields give three tables, each temp.Count rows by 2. If only the
                // header was read, num is 0, the negative array size throws, and the outer catch
                // reports a read failure.
                for (var j = 0; j < num - 1; j++)
                {
                    data[j] = new double[temp.Count, 2];

                    for (var i = 0; i < temp.Count; i++)
                    {
                        double val;
                        // A cell that does not parse leaves val at 0, so it is stored as 0 with no
                        // message.
                        double.TryParse(temp[i][0], out val);
                        data[j][i, 0] = val;
                        try
                        {
                            // A row shorter than the widest one throws here, which aborts the
                            // whole read.
                            double.TryParse(temp[i][j + 1], out val);
                            data[j][i, 1] = val;
                        }
                        catch
                        {
                            readFailedDialog();
                            return null;
                        }
                    }
                }
                return data;
            }
            catch
            {
                readFailedDialog();
                return null;
            }
        }

		static void emptyOpenedDialog()
		{
			MessageBox.Show("ファイルが空です。", "警告"
				, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		static void readFailedDialog()
		{
			MessageBox.Show ("ファイルの読み込みに失敗しました。", "警告"
				, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		static void invalidFiletypeDialog(string filepath, string filetype)
		{
			MessageBox.Show (filepath+"は有効な"+filetype+"ではありません。", "警告"
				, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}

	class SaveFile
	{
		public static string CreateCsv(string header, double[,] table)
		{
			var text = header;

			int n = table.GetLength (0), m = table.GetLength (1);
			// One output line per column of the table, each value truncated to int and followed by
			// a comma; a 3×2 table gives the header plus two lines of three fields, and 2.9 is
			// written as 2.
			for (var j = 0; j < m; j++)
			{
				text += "\r\n";
				for (var i = 0; i < n; i++)
				{
					text += ((int)table [i, j]).ToString ();
					text += ",";
				}
			}

			return text;
		}

		public static bool SaveText(string text, string filepath)
		{
			StreamWriter swriter = null;
			try
			{
				// Only Cancel or denied access return false; choosing No writes nothing and still
				// returns true.
				if (File.Exists (filepath))
				{
					var dialogResult = MessageBox.Show
						( filepath+"は既に存在します。上書きしますか？"
							, "ファイルの上書き確認"
							,MessageBoxButtons.YesNoCancel
							, MessageBoxIcon.Warning
							, MessageBoxDefaultButton.Button2);
					if (dialogResult == DialogResult.Yes)
					{
						swriter = new StreamWriter (filepath, false, System.Text.Encoding.UTF8);
						swriter.Write (text);
					} else if (dialogResult == DialogResult.Cancel)
					{
						return false;
					}
				} else
				{
					swriter = new StreamWriter (filepath, false, System.Text.Encoding.UTF8);
					swriter.Write (text);
				}
			} 
			catch (UnauthorizedAccessException)
			{
				MessageBox.Show (filepath + "へのアクセス許可がありません。", "警告"
				                 , MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			finally
			{
				// The writer is closed whether writing succeeded or threw.
				if (swriter != null)
				{
					swriter.Close ();
				}
			}
			return true;
		}
	}
}
