/*
 * Holds the ordered curves of one notch and builds a combined notch function from them, while
 * DataContainer only carries the nested curve and function lists between owners. UpdateNotchFunc
 * must be called to replace the zero default function.
 */
using System;
using System.Collections.Generic;

namespace BveTool
{
	/// <summary>
	/// 単一のノッチに対してデータを与えます。
	/// </summary>
	public class SingleNotchData
	{
		private List<SingleCurveData> data;
		private Func<double, double> notchFunc = x => 0.0;
		private string Label = "";
		private string forceIndex = "";

		/// <summary>
		/// データリストを初期化します。
		/// </summary>
		public SingleNotchData()
		{
			data = new List<SingleCurveData> ();
		}

		/// <summary>
		/// 公開メンバ変数*label*を表します。
		/// </summary>
		public string label
		{
			get{ return Label; }
			set{ Label = value; }
		}

		/// <summary>
		/// 公開メンバ変数*ForceIndex*を表します。
		/// </summary>
		public string ForceIndex
		{
			get{ return forceIndex; }
			set{ forceIndex = value; }
		}

		/// <summary>
		/// notchFuncを返します。
		/// </summary>
		public Func<double, double> NotchFunc
		{
			get{ return notchFunc; }
			set{ notchFunc = value; }
		}

		/// <summary>
		/// dataを返します。
		/// </summary>
		public List<SingleCurveData> Data
		{
			get{ return data; }
			set{ data = value; }
		}

		/// <summary>
		/// dataに値を追加します。
		/// </summary>
		/// <param name="item">dataに追加する値。</param>
		public void Add(SingleCurveData item)
		{
			data.Add (item);
		}

		/// <summary>
		/// dataから指定の値を削除します。
		/// </summary>
		/// <param name="index">dataから削除する値のタグ。</param>
		public bool RemoveAt(int index)
		{
			// Bad indexes return false instead of throwing; Replace below does the same.
			try
			{
				data.RemoveAt (index);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 指定の値をdataから取り出し、同じ位置に挿入し直します。
		/// </summary>
		/// <param name="index">値のタグ。</param>
		public bool Replace(int index)
		{
			try
			{
				var temp = data [index];
				data.RemoveAt (index);
				data.Insert (index, temp);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Funcを最新の状態へ更新します。
		/// </summary>
		public void UpdateNotchFunc()
		{
			if (data.Count == 0)
			{
				notchFunc = x => 0.0;
				return;
			}

			// The lambda reads the data field when called, so later list changes show up without
			// another update, but a list emptied afterwards makes data[0] throw.
			notchFunc = z => {
				var temp = data [0].Func (z);

				for (var i = 0; i < data.Count - 1; i++)
				{
					var tempNext = data [i + 1].Func (z);
					// Curve i's CrossLower decides how the running value meets curve i+1: true
					// keeps the lower, false the higher. Values 5, 3, 4 with flags true, false
					// give min(5,3)=3, then max(3,4)=4; the last curve's flag is never read.
					if (data [i].Param.CrossLower)
					{
						if (temp > tempNext)
						{
							temp = tempNext;
						}
					} else
					{
						if (temp < tempNext)
						{
							temp = tempNext;
						}
					}
				}
				return temp;
			};
		}
	}

	/// <summary>
	/// 性能曲線を保存するためのデータコンテナです。
	/// </summary>
	public class DataContainer
	{
		List<List<List<SingleCurveData>>> data;
		List<List<Func<double,double>>> func;

		public List<List<List<SingleCurveData>>> Data
		{
			get{ return data; }
			set{ data = value; }
		}

		public List<List<Func<double,double>>> Func
		{
			get{ return func; }
			set{ func = value; }
		}

	}
}
