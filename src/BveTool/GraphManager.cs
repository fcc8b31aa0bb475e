/*
 * Draws the curves of one notch set onto a shared DrawGraph. The constructor hooks the redraw
 * handler and paints an empty grid; RefleshGraph then sets the axis scale for the curve type,
 * samples the first curve function of every notch at one-pixel steps and draws them dimmed. It
 * then draws the selected notch again in full colour on top, adds the measured points of the
 * chosen curve in white, and paints, leaving no curves or points queued.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MyGraphics;

namespace BveTool
{
	/// <summary>
	/// 性能曲線のグラフ描画を管理します。
	/// </summary>
	public class GraphManager
	{
		/// <summary>
		/// データコンテナ。
		/// </summary>
		DataContainer data;

		/// <summary>
		/// グラフ描画オブジェクト。
		/// </summary>
		DrawGraph dg;

		/// <summary>
		/// グラフ描画オブジェクトを作成し、初回の描画を行います。
		/// </summary>
		/// <param name="data">データコンテナ。</param>
		/// <param name="bitmap">表示するグラフ。</param>
		/// <param name="handler">グラフを再描画させるハンドラ。</param>
		public GraphManager(DataContainer data, Bitmap bitmap, EventHandler handler)
		{
			this.data = data;
			dg = new DrawGraph (bitmap);
			// Subscribed before the first Draw, which raises RefleshImage, so the initial grid
			// reaches the form too.
			dg.RefleshImage += handler;
			dg.Draw ();
		}

		/// <summary>
		/// 指定のノッチ群を描画し直します。
		/// </summary>
		/// <param name="notchType">曲線群のタグ。</param>
		/// <param name="notchIndex">選択中のノッチのタグ。</param>
		/// <param name="curveIndex">曲線のタグ。</param>
		/// <param name="type">曲線の種類。</param>
		public void RefleshGraph(int notchType, int notchIndex, int curveIndex, CurveSetType type)
		{
			double maxX, maxY, intervalX, intervalY;

			switch (type.Type)
			{
				case Type.CurrentForce :
					maxX = 800;
					maxY = 80000;
					intervalX = 100;
					intervalY = 10000;
					break;
				case Type.SpeedCurrent :
					maxX = 160;
					maxY = 800;
					intervalX = 10;
					intervalY = 100;
					break;
				case Type.SpeedForce :
					maxX = 160;
					maxY = 80000;
					intervalX = 10;
					intervalY = 10000;
					break;
				default :
					maxX = 100;
					maxY = 100;
					intervalX = 10;
					intervalY = 10;
					break;
			}

			// Setting MaxX also resets XValuePerPixel, the sampling step below; e.g. 160 over a
			// 320-pixel-wide bitmap gives 0.5.
			dg.MaxX = maxX;
			dg.MaxY = maxY;
			dg.IntervalX = intervalX;
			dg.IntervalY = intervalY;

			try
			{
				var count = 0;
				var selectedX = new List<double> ();
				var selectedY = new List<double> ();

				foreach (var notch in data.Data [notchType])
				{
					var notchFunc = notch [0].Func;
					var curveX = new List<double> ();
					var curveY = new List<double> ();
					var value = 0.0;

					while (value <= maxX)
					{
						curveX.Add (value);
						curveY.Add (notchFunc (value));
						value += dg.XValuePerPixel;
					}

					if (count == notchIndex)
					{
						selectedX = curveX;
						selectedY = curveY;
					}

					var baseColor = BveColor.Default [count % BveColor.Default.Length];
					var darkColor = Color.FromArgb (baseColor.R / 2, baseColor.G / 2, baseColor.B / 2);
					dg.AddCurve (darkColor, curveX.ToArray (), curveY.ToArray ());
					count++;
				}

				// The selected notch is drawn last, in its undimmed palette colour, so it sits on
				// top of its dimmed copy.
				dg.AddCurve (BveColor.Default [notchIndex % BveColor.Default.Length], selectedX.ToArray (), selectedY.ToArray ());
			}
			catch
			{
				dg.ClearCurve ();
			}

			try
			{
				// With notchIndex -1 or past the end the list indexer throws, and the catch clears
				// the points instead.
				var pointX = data.Data [notchType] [notchIndex] [curveIndex].X.ToArray ();
				var pointY = data.Data [notchType] [notchIndex] [curveIndex].Y.ToArray ();
				dg.AddPoints (new Pen (Brushes.White), pointX, pointY);
			}
			catch
			{
				dg.ClearPoints ();
			}

			// The queues are emptied after painting, so each call starts with no curves or points.
			dg.Draw ();
			dg.ClearCurve ();
			dg.ClearPoints ();
		}
	}
}
