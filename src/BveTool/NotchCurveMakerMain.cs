/*
 * Keeps the notch curves of one curve set type and turns imported points into fitted curves. The
 * nested lists have twelve slots picked by the set's Index, and the same list objects are handed
 * to a DataContainer, so the GraphManager made by CreateGraphManager sees every change without
 * copying; CreateGraphManager must run before DrawGraph. CsvImport adds a notch and selects it
 * through NotchIndex, which keeps current in step, and ExportCsv samples each notch function at
 * whole numbers from 0 to 160.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using MyGraphics;
using MyFileIO;

namespace BveTool
{
	/// <summary>
	/// 性能曲線の整備を行います。
	/// </summary>
	class NotchCurveMakerMain
	{
		/// <summary>
		/// 各曲線のタグ。
		/// SingleDataが一つのみなので、Index対策にあらかじめ決めている。
		/// </summary>
		const int curveIndex = 0;

		/// <summary>
		/// データ。
		/// </summary>
		List<List<List<SingleCurveData>>> data;

		/// <summary>
		/// データコンテナから呼び出す、関数。
		/// </summary>
		List<List<Func<double,double>>> func;

		/// <summary>
		/// 現在参照しているデータ。
		/// </summary>
		SingleCurveData current;

		/// <summary>
		/// データコンテナ。
		/// </summary>
		DataContainer container;

		/// <summary>
		/// グラフマネージャー。
		/// </summary>
		GraphManager gm;

		/// <summary>
		/// 曲線のタイプ。
		/// </summary>
		CurveSetType curveSetType;

		/// <summary>
		/// -1 means no notch is selected; the per-notch setters below index with it and throw while
		/// it is -1.
		/// </summary>
		int notchIndex;

		CurveType curveType;

		/// <summary>
		/// データを返します。
		/// </summary>
		public List<List<List<SingleCurveData>>> Data
		{
			get{ return data; }
		}

		/// <summary>
		/// *currentData*を表します。
		/// </summary>
		public SingleCurveData CurrentData
		{
			get{ return current; }
			set{ current = value; }
		}

		/// <summary>
		/// 曲線のタイプを表します。
		/// </summary>
		public CurveType CurveType
		{
			get{ return curveType; }
			set{ curveType = value; }
		}

		/// <summary>
		/// これまでのデータを削除し、新たにデータ設定を行います。
		/// </summary>
		/// <param name="cst">曲線の種類。</param>
		public NotchCurveMakerMain(CurveSetType cst)
		{
			data = new List<List<List<SingleCurveData>>> ();
			func = new List<List<Func<double, double>>> ();
			curveSetType = cst;
			container = new DataContainer ();
			container.Data = data;
			container.Func = func;
			notchIndex = -1;

			// Twelve slots, so curveSetType.Index must lie between 0 and 11.
			for (var i = 0; i < 12; i++)
			{
				data.Add (new List<List<SingleCurveData>> ());
				func.Add (new List<Func<double, double>> ());
			}
		}

		/// <summary>
		/// グラフマネージャを作成します。
		/// </summary>
		/// <param name="bitmap">表示するグラフ。</param>
		/// <param name="handler">グラフを再描画させるハンドラ。</param>
		public void CreateGraphManager(Bitmap bitmap, EventHandler handler)
		{
			gm = new GraphManager (container, bitmap, handler);
		}

		/// <summary>
		/// グラフを描画します。
		/// </summary>
		public void DrawGraph()
		{
			gm.RefleshGraph (curveSetType.Index, notchIndex, curveIndex, curveSetType);
		}

		/// <summary>
		/// 現在選択されているデータを表示します。
		/// </summary>
		public void ShowSingleCurveData()
		{
			MessageBox.Show(String.Format(
				"{0}, {1}, {2}, {3}",
				curveSetType.Type.ToString(),
				curveSetType.State.ToString(),
				curveSetType.Passenger.ToString(),
				curveSetType.Index.ToString()
			));
		}

		/// <summary>
		/// csvファイルを開き、Dataに読み込みます。
		/// </summary>
		/// <param name="path">入力するファイルのパス。</param>
		public bool CsvImport(string path)
		{
			// Speed–force sets refuse imports, so they never gain notches this way.
			if (curveSetType.Type == Type.SpeedForce)
			{
				MessageBox.Show ("ノッチ曲線の登録はできません。");
				return false;
			}

			var csv = new CsvManager (path);

			if (!FilePathManager.CheckExtension (new []{path}, ".csv"))
			{
				return false;
			}

			var csvManager = new CsvManager (path);
			var graphData = new GraphcelDataHolder (csvManager.StringList);

			var x = new List<double> ();
			var y = new List<double> ();

			for (var i = 0; i < graphData.Buffer.Count; i++)
			{
				x.Add (graphData.Buffer [i].X);
				y.Add (graphData.Buffer [i].Y);
			}

			var sCurveParam = new SingleCurveParam ();
			// Current–force sets use a quadratic fit, other brake sets linear interpolation, and
			// the rest the fractional fit.
			if (curveSetType.Type == Type.CurrentForce)
			{
				sCurveParam.Approx = BveTool.CurveType.QuadraticRegression;
			} else if (curveSetType.State == State.Brake)
			{
				sCurveParam.Approx = BveTool.CurveType.LinearInterpolation;
			} else
			{
				sCurveParam.Approx = BveTool.CurveType.FractionalRegression;
			}
			// The notch label is the file name, e.g. a file notch3.csv gives notch3.
			sCurveParam.Label = Path.GetFileNameWithoutExtension(path);

			Func<double,double> convert = value => value;

			// Current–force values go through a conversion that multiplies by 1000, e.g. 12.5
			// gives 12500; other types keep the identity.
			if (curveSetType.Type == Type.CurrentForce)
			{
				convert = value => value * 1000;
			}

			var tempList = new List<SingleCurveData>();
			tempList.Add (new SingleCurveData (sCurveParam, x, y, convert));
			data [curveSetType.Index].Add(tempList);
			// The curve just added is the last one; going through the property also updates current.
			NotchIndex = data [curveSetType.Index].Count - 1;
			// The func list stays parallel to data by index. It stores the delegate as it is now,
			// so a later refit inside the curve replaces the curve's Func but not this entry.
			func [curveSetType.Index].Add (data [curveSetType.Index] [notchIndex] [0].Func);
			return true;
		}

		/// <summary>
		/// グラフを追加します。
		/// </summary>
		public void AddNotchCurve()
		{
		}

		/// <summary>
		/// 指定のグラフを削除します。
		/// </summary>
		/// <param name="index">削除するグラフのタグ。</param>
		public void RemoveNotchCurve(int index)
		{
			try
			{
				// Out-of-range indexes are ignored. The selection stays at its place, or moves to the
				// last curve when it was past the end (-1 when none is left).
				data [curveSetType.Index].RemoveAt (index);
				// Removed at the same index so func stays parallel to data.
				func [curveSetType.Index].RemoveAt (index);
				NotchIndex = Math.Min (notchIndex, data [curveSetType.Index].Count - 1);
			} catch
			{
			}
		}

		/// <summary>
		/// 指定のグラフを前面に移動します。
		/// </summary>
		/// <param name="index">移動するグラフのタグ。</param>
		public void SwapNotchCurve(int index)
		{
			
		}

		/// <summary>
		/// dataから関数を呼び出します。
		/// </summary>
		public void SetCompositeFunc()
		{
			
		}

		/// <summary>
		/// 現在のdataをCSVファイルに書き出します。
		/// </summary>
		/// <param name="path">出力するファイルのパス。</param>
		public void ExportCsv(string path)
		{
			// Rows are the header, a "#" row of notch numbers, a "#" row of labels and 161 sample
			// rows; every field is followed by a comma and each row ends with CRLF.
			var helper = new List<List<string>> ();
			var temp = new List<string> ();

			var notchCount = data [curveSetType.Index].Count;

			temp.Add ("BveTs Vehicle Performance Table 2.00");
			helper.Add (temp);
			temp = new List<string> ();

			temp.Add ("#");
			for (var i = 0; i < notchCount; i++)
			{
				temp.Add (i.ToString ());
			}
			helper.Add (temp);
			temp = new List<string> ();

			temp.Add ("#");
			for (var i = 0; i < notchCount; i++)
			{
				temp.Add (data [curveSetType.Index] [i] [0].Param.Label);
			}
			helper.Add (temp);
			temp = new List<string> ();

			for (var i = 0; i <= 160; i++)
			{
				temp.Add (i.ToString ());
				for (var j = 0; j < notchCount; j++)
				{
					// Values are truncated to int; with two notches the row for 5 reads
					// "5,f0(5),f1(5)," where f0 and f1 are the notch functions.
					var val = (int)data [curveSetType.Index] [j] [0].Func(i);
					temp.Add (val.ToString ());
				}
				helper.Add (temp);
				temp = new List<string> ();
			}
		
			var contents = new System.Text.StringBuilder ();

			foreach (var writeLine in helper)
			{
				foreach (var writeField in writeLine)
				{
					contents.Append (writeField);
					contents.Append (",");
				}
				contents.Append ("\r\n");
			}
			// The file is overwritten without a prompt, and write errors are not caught here.
			using (var writer = new StreamWriter (path, false, System.Text.Encoding.UTF8))
			{
				writer.Write (contents.ToString ());  // CSV書き出し 
			}
		}

		/// <summary>
		/// 出力用のファイル名を作成します。
		/// </summary>
		/// <returns>作成に成功したとき<c>true</c>を返し、失敗したとき<c>false</c>を返す。</returns>
		public bool CreateOutputPath()
		{
			// The name is built as state, backslash, Current or Force, then Max for loaded sets,
			// then .csv; e.g. a loaded speed–current brake set gives Brake\CurrentMax.csv.
			// Current–force sets return false at once.
			var fileName = curveSetType.State.ToString()+"\\";

			switch (curveSetType.Type)
			{
				case Type.CurrentForce :
					return false;
				case Type.SpeedCurrent :
					fileName += "Current";
					break;
				case Type.SpeedForce :
					fileName += "Force";
					break;
			}

			if (curveSetType.Passenger == Passenger.Loaded)
			{
				fileName += "Max";
			}

			fileName += ".csv";

			return true;
		}

		/// <summary>
		/// 表示のラベルを設定します。
		/// </summary>
		/// <param name="label">ラベルのテキスト。</param>
		public void SetLabelText(string label)
		{
			data [curveSetType.Index] [notchIndex] [0].Param.Label = label;
		}

		/// <summary>
		/// 表示の力行加速度のインデックスを設定します。
		/// </summary>
		/// <param name="index">力行加速度のインデックス。</param>
		public void SetForceIndex(int index)
		{
			data [curveSetType.Index] [notchIndex] [0].Param.ForceIndex = index;
		}

		/// <summary>
		/// 散布データの近似種類を設定します。
		/// </summary>
		/// <param name="ct">曲線近似のタイプ。</param>
		public void SetApproxType(CurveType ct)
		{
			// Unlike the CurveApprox setter, this refits the curve; the matching func entry keeps
			// the old delegate.
			data [curveSetType.Index] [notchIndex] [0].ChangeApproxType (ct);
		}

		/// <summary>
		/// 近似種類を選択します。
		/// </summary>
		public void SetCurrentSingleCurve()
		{
			
		}

		/// <summary>
		/// 参照中のタグを表します。
		/// </summary>
		public int NotchIndex
		{
			set
			{
				// The value is stored before the lookup, so an index past the end throws after
				// notchIndex has already changed, while current keeps the old curve.
				notchIndex = value;
				if (notchIndex != -1)
				{
					current = data [curveSetType.Index] [notchIndex] [0];
				} else
				{
					current = null;
				}
			}

			get
			{
				return notchIndex;
			}
		}

		/// <summary>
		/// データの名前を表します。
		/// </summary>
		public string Label
		{
			set{ data [curveSetType.Index] [notchIndex] [0].Param.Label = value; }
		}

		/// <summary>
		/// 表示するデータの力行加速度idxを表します。
		/// </summary>
		public int ForceIndex
		{
			set{ data [curveSetType.Index] [notchIndex] [0].Param.ForceIndex = value; }
		}

		/// <summary>
		/// 散布データの近似法を表します。
		/// </summary>
		public CurveType CurveApprox
		{
			// Changes only the stored approximation type; the curve's function is not refitted.
			set{ data [curveSetType.Index] [notchIndex] [0].Param.Approx = value; }
		}
	}
}
