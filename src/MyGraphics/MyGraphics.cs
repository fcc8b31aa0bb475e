/*
 * Paints a value-space graph into a bitmap. DrawGraph maps value coordinates linearly onto pixels
 * with y flipped, so maxY is the top edge; callers queue curves and point sets with AddCurve and
 * AddPoints, call Draw to paint the grid, zero axes, curves and 5-pixel dots, then clear the
 * queues. Draw ends by raising RefleshImage so the form can refresh. NewDraw rebuilds the queues
 * from the public point lists first. MyHandle.SaveManager writes a bitmap out as PNG through a
 * save dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using MyMath;

namespace MyGraphics
{
	class MyHandle
	{
		double ratio;

		/// <summary>
		/// Returns OK after saving, Abort with a message when there is no image, and Cancel for a
		/// cancelled or any other dialog result.
		/// </summary>
		public static DialogResult SaveManager(Bitmap image, string text)
		{
			if (image != null)
			{
				var op = new SaveFileDialog ();
				op.Filter = "PNG形式(*.png)|*.png";
				var res = op.ShowDialog ();
				if (res == DialogResult.OK)
				{
					image.Save (op.FileName, System.Drawing.Imaging.ImageFormat.Png);
					return DialogResult.OK;
				} else if (res == DialogResult.Cancel)
				{
					return DialogResult.Cancel;
				}
			} else
			{
				MessageBox.Show (text + "は出力されていません。");
				return DialogResult.Abort;
			}
			return DialogResult.Cancel;
		}
			
	}

	public class DrawGraph
	{
		//呼び出し用イベント(グラフを更新したときに呼びだす）
		public event EventHandler RefleshImage;

		//描画の際に利用するビットマップとそれのグラフィクスオブジェクト。
		Bitmap bitmap;
		//Graphicsのreferenceを使うため、Bitmapをとっておく。
		Graphics gHandle;

		//以下、すべてキャンバスの右下基準とする。どうやら変更できそう。右上基準ではない。
		//キャンパスの右下のx座標
		double maxX;
		//キャンパスの右下のy座標
		double maxY;
		//格子状の線を引く間隔。単位は値。
		double intervalX;
		//格子状の線を引く間隔。単位は値。
		double intervalY;

		//キャンバスの左上のx座標
		double minX;
		//キャンバスの左上のy座標
		double minY;

		//1ピクセルのx座標の幅
		double xValuePerPixel;
		//1ピクセルのy座標の幅
		double yValuePerPixel;

		/// <summary>
		/// Canvas size in pixels, fixed from the bitmap at construction.
		/// </summary>
		int displayWidth;
		int displayHeight;

		bool drawPoint;
		bool drawCurve;
		bool drawZero;

		struct TupleDouble
		{
			double a;
			double b;
			public TupleDouble(double a, double b)
			{
				this.a = a;
				this.b = b;
			}
		}

		/// <summary>
		/// Only c is read when drawing; it pairs with the curve at the same index.
		/// </summary>
		struct TupleColor
		{
			double a;
			public Color c;
			public TupleColor(double a, Color c)
			{
				this.a = a;
				this.c = c;
			}
		}
		struct TupleBrush
		{
			double a;
			public Brush b;
			public TupleBrush(double a, Brush b)
			{
				this.a = a;
				this.b = b;
			}
		}

		//グラフに追加する曲線。マルチスレッドになるかもしれないのでListを使う。
		List<TupleColor> color;
		//グラフに追加する点。formの最初に設定したペン。
		List<TupleBrush> brush;
		//描画する点
		List<PointF[]> point;
		//描画する曲線
		List<PointF[]> curve;

		/// <summary>
		/// 変数の初期化、Bitmapの割り当て(変更するかも)
		/// </summary>
		public DrawGraph(Bitmap coreBitmap){

			// The Graphics comes from the given bitmap, so Draw paints straight into the caller's
			// bitmap until GetImage swaps the target.
			this.bitmap = coreBitmap;
			this.gHandle = Graphics.FromImage(bitmap);
			this.displayWidth = bitmap.Width;
			this.displayHeight = bitmap.Height;
			this.minX = 0;
			this.minY = 0;
			// Starting scale, so that the first Draw() ends: X from 0 to 160 with a line every
			// 10, Y from 0 to 1000 with a line every 100.
			this.maxX = 160;
			this.maxY = 1000;
			this.intervalX = 10;
			this.intervalY = 100;
			// E.g. 160 values over a 320-pixel-wide bitmap gives 0.5 per pixel.
			this.xValuePerPixel = (maxX-minX)/displayWidth;
			this.yValuePerPixel = (maxY-minY)/displayHeight;
			this.drawPoint = false;
			this.drawCurve = false;
			this.drawZero = true;
			color = new List<TupleColor>();
			brush = new List<TupleBrush>();
			point = new List<PointF[]>();
			curve = new List<PointF[]>();
			CurveSetPointsX = new List<List<double>>();
			CurveSetPointsY = new List<List<double>>();
			CurvePens = new List<Pen>();
			CursorPointsX = new List<double>();
			CursorPointsY = new List<double>();
			// An empty delegate lets Draw raise the event when nobody has subscribed.
			RefleshImage = delegate { };
		}

		/// <summary>
		/// 右下x座標
		/// </summary>
		public double MaxX{
			get{ return maxX; }
			// MaxX and MinX keep XValuePerPixel in step; setting XValuePerPixel directly changes
			// only RateX and what callers read, since the pixel mapping uses maxX and minX.
			set{ maxX = value; XValuePerPixel = (maxX-minX)/displayWidth;}
		}

		/// <summary>
		/// 右下y座標
		/// </summary>
		public double MaxY{
			get{ return maxY; }
			set{ maxY = value; YValuePerPixcel = (maxY-minY)/displayHeight; }
		}

		/// <summary>
		/// x方向の格子状の線の間隔(値)
		/// </summary>
		public double IntervalX
		{
			get{ return intervalX; }
			set{ intervalX = value; }
		}

		/// <summary>
		/// y方向の格子状の線の間隔(値)
		/// </summary>
		public double IntervalY
		{
			get{ return intervalY; }
			set{ intervalY = value; }
		}

		public double MinX
		{
			get{ return minX; }
			set{ minX = value; XValuePerPixel = (maxX-minX)/displayWidth; }
		}

		public double MinY
		{
			get{ return minY; }
			set{ minY = value; YValuePerPixcel = (maxY-minY)/displayHeight; }
		}

		public double XValuePerPixel{
			get{ return xValuePerPixel; }
			set{ xValuePerPixel = value; }
		}

		public double YValuePerPixcel{
			get{ return yValuePerPixel; }
			set{ yValuePerPixel = value; }
		}

		/// <summary>
		/// x方向の1値あたりのピクセル数
		/// </summary>
		public double RateX{
			// A zero value per pixel gives infinity, since this is double division.
			get{ return 1 / xValuePerPixel; }
		}

		/// <summary>
		/// y方向の1値あたりのピクセル数
		/// </summary>
		public double RateY{
			get{ return 1 / yValuePerPixel; }
		}

		/// <summary>
		/// NewDrawで描く曲線群(値の座標)。最後の曲線が選択中のノッチで、最後に描かれる。
		/// </summary>
		public List<List<double>> CurveSetPointsX { get; set; }
		public List<List<double>> CurveSetPointsY { get; set; }

		/// <summary>
		/// 曲線群の各曲線を描くペン
		/// </summary>
		public List<Pen> CurvePens { get; set; }

		/// <summary>
		/// NewDrawで点として描く、選択中のノッチの測定点(値の座標)
		/// </summary>
		public List<double> CursorPointsX { get; set; }
		public List<double> CursorPointsY { get; set; }

		public bool DrawZero{
			get{ return drawZero; }
			set{ drawZero = value; }
		}

		/// <summary>
		/// bitmapからグラフィックオブジェクトを取る。
		/// </summary>
		public void GetImage(Graphics g){
			// Later Draw calls paint on g instead of the bitmap.
			gHandle = g;
		}

		/// <summary>
		/// 曲線をグラフに追加する。
		/// </summary>
		public void AddCurve(Color c, double[] X,  double[] Y){

			color.Add (new TupleColor (0, c));
			var tempCurve = new PointF[X.Length];
			drawCurve = true;
			for(var i = 0; i < X.Length; i++)
			{
				// E.g. with 320 by 200 pixels, x from 0 to 160 and y from 0 to 800, the point (80,
				// 200) maps to (160, 150). Y needs at least as many entries as X.
				var tempX = (float)(((X [i] - minX) / (maxX - minX)) * (displayWidth));
				var tempY = (float)(((Y [i] - maxY) / (minY - maxY)) * (displayHeight));
				tempCurve [i] = new PointF (tempX, tempY);
			}

			curve.Add (tempCurve);
		}

		/// <summary>
		/// The points are taken as pixel coordinates, with no value mapping.
		/// </summary>
		public void AddCurve(Color c, List<PointF> p)
		{
			color.Add (new TupleColor (0, c));
			curve.Add (p.ToArray ());
			drawCurve = true;
		}

		/// <summary>
		/// 曲線を空にする。
		/// </summary>
		public void ClearCurve(){
			drawCurve = false;
			color.Clear ();
			curve.Clear ();
		}

		/// <summary>
		/// グラフに点を描画する。
		/// カラーを設定。
		/// </summary>
		/// <param name="B">Brush属性。</param>
		public void AddPoints(Brush B){
			
			drawPoint = true;

			brush.Add(new TupleBrush(0, B));
		}

		public void AddPoints(Pen P, double[] X, double[] Y)
		{
			// Only the pen's brush is kept; dots are filled, not outlined.
			brush.Add (new TupleBrush (0, P.Brush));
			var tempPoint = new PointF[X.Length];
			drawPoint = true;
			for (var i = 0; i < X.Length; i++)
			{
				var tempX = (float)(((X [i] - minX) / (maxX - minX)) * (displayWidth));
				var tempY = (float)(((Y [i] - maxY) / (minY - maxY)) * (displayHeight));
				tempPoint [i] = new PointF (tempX, tempY);
			}

			point.Add (tempPoint);
		}

		public void AddPoints(Pen P, IReadOnlyList<PointF> p)
		{
			brush.Add (new TupleBrush (0, P.Brush));
			point.Add (p.ToArray ());
			drawPoint = true;
		}

		/// <summary>
		/// 点をすべて消す。
		/// </summary>
		public void ClearPoints(){
			brush.Clear ();
			point.Clear ();
			drawPoint = false;
			// New lists, since the old ones may be the caller's own point sets.
			CursorPointsX = new List<double>();
			CursorPointsY = new List<double>();
		}

		/// <summary>
		/// 曲線群と点群をグラフに描き直す。
		/// </summary>
		public void NewDraw()
		{
			// Curves are rebuilt in list order, so the last set is drawn on top; CurvePens needs
			// an entry for every curve set.
			ClearCurve ();
			for (var i = 0; i < CurveSetPointsX.Count; i++)
			{
				AddCurve (CurvePens [i].Color, CurveSetPointsX [i].ToArray (), CurveSetPointsY [i].ToArray ());
			}
			brush.Clear ();
			point.Clear ();
			// Cursor points are drawn white.
			AddPoints (Pens.White, CursorPointsX.ToArray (), CursorPointsY.ToArray ());
			Draw ();
		}


		/// <summary>
		/// 実際のグラフ描画プロセス。
		/// </summary>
		public void Draw()
		{
			//BitmapからGraphicsオブジェクトを削除。
			gHandle.Clear(Color.Black);

			//描画用のペンを生成。
			var pen = new Pen(Color.FromArgb(Color.White.ToArgb()));

			//水平方向の線の表示
			var valueTemp = minX;
			// One line of constant x at minX and at every intervalX after it up to maxX, e.g. 17
			// lines for 0 to 160 by 10; intervalX must be positive or the loop never ends.
			while(valueTemp <= maxX){
				var x = (float)((displayWidth*((valueTemp - minX) / (maxX - minX))));
				var pointA = new PointF(x, 0);
				var pointB = new PointF(x, displayHeight);

				gHandle.DrawLine(pen, pointA, pointB);
				valueTemp += intervalX;
			}

			//垂直方向の線の表示
			valueTemp = minY;
			while(valueTemp <= maxY)
			{
				// Same mapping as the data, so minY lands on the bottom edge.
				var y = (float)((displayHeight*((valueTemp - maxY) / (minY - maxY))));
				var pointA = new PointF(0, y);
				var pointB = new PointF(displayWidth, y);
				gHandle.DrawLine(pen, pointA, pointB);
				valueTemp += intervalY;
			}

			//軸の表示
			pen.Dispose();
			pen = new Pen(Color.FromArgb(128, 128, 128));
			// The axes sit where 0 maps, which falls outside the canvas when 0 is out of range.
			if(drawZero == true)
			{
				var x = (float)((displayWidth * ((0 - minX) / (maxX - minX))));
				var pointA = new PointF(x, 0);
				var pointB = new PointF(x, displayHeight);
				gHandle.DrawLine(pen, pointA, pointB);
				var y = (float)((displayHeight * ((0 - maxY) / (minY - maxY))));
				pointA = new PointF(0, y);
				pointB = new PointF(displayWidth, y);
				gHandle.DrawLine(pen, pointA, pointB);
			}

			//曲線の表示
			if(drawCurve == true)
			{
				for (var i = 0; i < curve.Count; i++)
				{
					pen.Dispose ();
					// color[i] and curve[i] were added together, so each curve keeps its own
					// colour.
					pen = new Pen (color [i].c);
					gHandle.DrawLines (pen, curve [i]);
				}
			}
			pen.Dispose ();

			//点の表示
			if(drawPoint == true)
			{
				for (var i = 0; i < point.Count; i++)
				{
					// brush and point are appended in pairs, so each set is painted with its own brush.
					foreach (var p in point [i])
					{
						// Each dot is a 5-pixel circle centred on its point.
						gHandle.FillEllipse (brush [i].b, p.X - 2.5f, p.Y - 2.5f, 5, 5);
					}
				}
			}
			//Formへの再描画イベントを呼びだす
			RefleshImage(gHandle, new EventArgs());
		}
	}
}
