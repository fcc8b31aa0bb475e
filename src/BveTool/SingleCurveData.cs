using System;
using System.Collections.Generic;
using System.Linq;

namespace BveTool
{
	/// <summary>
	/// 単一の性能曲線のパラメータを扱います。
	/// </summary>
	public class SingleCurveParam
	{
		/// <summary>
		/// Fit kind used whenever the curve function is rebuilt from X and Y; Param's setter and
		/// RefleshFunc read it, assigning it directly does not refit.
		/// </summary>
		public CurveType Approx;
		public string Label;
		public int ForceIndex;
		public bool CrossLower;

		/// <summary>
		/// 各パラメータを初期化します。
		/// </summary>
		public SingleCurveParam ()
		{
			Label = "";
			// -1 means no force index has been chosen yet.
			ForceIndex = -1;
			CrossLower = true;
			Approx = CurveType.Constant;
		}

		/// <summary>
		/// SingleCurveParam クラスのインスタンスを複製します。
		/// </summary>
		/// <returns>複製したインスタンス。</returns>
		public SingleCurveParam Clone ()
		{
			return (SingleCurveParam)MemberwiseClone ();
		}
	}

	/// <summary>
	/// 単一の性能曲線に対してデータを与えます。
	/// </summary>
	public class SingleCurveData
	{
		private SingleCurveParam param;
		private Func<double, double> func;
		private Func<double, double> unitConvert;
		private List<double> x;
		private List<double> y;

		/// <summary>
		/// パラメータとデータを初期化します。
		/// </summary>
		public SingleCurveData()
		{
			param = new SingleCurveParam ();
			x = new List<double> ();
			y = new List<double> ();
			// Until points are given, the curve evaluates to zero at every x.
			func = z => 0.0;
			unitConvert = z => z;
		}

		/// <summary>
		/// インスタンスのパラメータを設定します。
		/// </summary>
		/// <param name="param">パラメータ。</param>
		/// <param name="x">x入力。</param>
		/// <param name="y">y入力。</param>
		/// <param name="convert">単位変換の関数。</param>
		public SingleCurveData(SingleCurveParam param, List<double> x, List<double> y, Func<double, double> convert)
		{
			// The lists are stored by reference, so later edits by the caller change the data this
			// curve refits from.
			this.x = x;
			this.y = y;
			unitConvert = convert;
			Param = param;
		}

		/// <summary>
		/// インスタンスのパラメータを設定します。
		/// </summary>
		/// <param name="param">パラメータ。</param>
		/// <param name="x">x入力。</param>
		/// <param name="y">y入力。</param>
		public SingleCurveData(SingleCurveParam param, List<double> x, List<double> y)
		{
			// Without a conversion the fitted values are used as they are.
			this.x = x;
			this.y = y;
			unitConvert = z => z;
			Param = param;
		}

		/// <summary>
		/// パラメータの曲線近似の種類を変更します。
		/// </summary>
		/// <param name="ct">設定する近似の種類。</param>
		public void ChangeApproxType(CurveType ct)
		{
			param.Approx = ct;
			// Unlike RefleshFunc, a failure here throws; Param's setter refits and keeps the unit
			// conversion.
			Param = param;
		}

		/// <summary>
		/// 入力をパラメータの近似の種類に従う関数に変換します。
		/// </summary>
		public void RefleshFunc()
		{
			try {
				// Any fitting failure leaves a curve that is zero everywhere, so drawing and
				// export keep working.
				func = MyMath.FuncManager.Compose (MyMath.FuncManager.Create (x.ToArray (), y.ToArray (), param.Approx), unitConvert);
			} catch {
				// The lambda parameter shadows the field name x; it does not refer to the data
				// list.
				func = x => 0.0;
			}
		}

		/// <summary>
		/// 与えられた関数において、データファイルのx入力がない場合、
		/// または入力の変換に失敗した場合はパラメータの近似の種類に従う関数に変換します。
		/// </summary>
		/// <param name="f">関数。</param>
		public void RefleshFunc(Func<double,double> f)
		{
			try
			{
				// With no points the supplied function is used as is, since a fit over empty
				// arrays is not attempted.
				if (x.Count != 0 && y.Count != 0)
				{
					func = MyMath.FuncManager.Compose(MyMath.FuncManager.Create(x.ToArray(), y.ToArray(), param.Approx), unitConvert);
				}
				else 
				{
					func = f;
				}
			}
			catch
			{
				func = f;
			}
		}

		/// <summary>
		/// 公開メンバ変数*Param*を表します。
		/// </summary>
		public SingleCurveParam Param
		{
			get{ return param; }
			set
			{
				param = value;
				// The fit must be rebuilt before composing, because Compose wraps whatever func
				// holds at that moment.
				func = MyMath.FuncManager.Create (x.ToArray (), y.ToArray (), param.Approx);
				// Conversion applies to the fitted output, e.g. 3.2 from the fit becomes 3200 with
				// a times-1000 conversion.
				func = MyMath.FuncManager.Compose(func, unitConvert);
			}
		}

		/// <summary>
		/// 公開メンバ変数*Func*を表します。
		/// </summary>
		public Func<double, double> Func
		{
			get{ return func; }
			// Replacing Func bypasses both the fit and the unit conversion.
			set{ func = value; }
		}

		/// <summary>
		/// 公開メンバ変数*X*を表します。
		/// </summary>
		public List<double> X
		{
			get{ return x; }
			set{ x = value; }
		}

		/// <summary>
		/// 公開メンバ変数*Y*を表します。
		/// </summary>
		public List<double> Y
		{
			get{ return y; }
			set{ y = value; }
		}
	}
}
