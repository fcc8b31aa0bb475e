/*
 * Numeric helpers: an HSV-to-RGB converter with hue in turns, Lanczos sinc, kernel and resampling
 * functions, and InterpolationSet. InterpolationSet fits every regression and interpolation the
 * point count allows once in its constructor, through MathNet.Numerics, so that Value can then
 * evaluate the chosen CurveType and return 0 for any type that could not be fitted.
 */
using System;
using System.Linq;
using System.Drawing;
using BveTool;

namespace MyMath
{
	class ColorManager
	{
		public static Color HSVToRGB (double h, double s, double v)
		{
			if (h < 0)
			{
				// Negative hue wraps around the circle, e.g. -0.25 becomes 0.75.
				h = h % 1 + 1;
			}

			// A hue of exactly 1 stays 1, gives i = 6 below and falls to the default case, which
			// matches hue 0.
			if (h > 1)
			{
				h %= 1;
			}

			if (s < 0)
			{
				s = 0;
			}

			if (s > 1)
			{
				s = 1;
			}

			if (v < 0)
			{
				v = 0;
			}

			if (v > 1)
			{
				v = 1;
			}

			var r = v;
			var g = v;
			var b = v;

			// Six 60-degree sectors with f the position inside one; h 0.5 with s and v at 1 gives
			// sector 3, f 0 and the colour (0, 255, 255).
			h *= 6.0;
			var i = (int)h;
			var f = h - i;
			switch(i){
				case 0:
				default:
					g *= 1 - s * (1 - f);
					b *= 1 - s;
					break;
				case 1:
					r *= 1 - s * f;
					b *= 1 - s;
					break;
				case 2:
					r *= 1 - s;
					b *= 1 - s * (1 - f);
					break;
				case 3:
					r *= 1 - s;
					g *= 1 - s * f;
					break;
				case 4:
					r *= 1 - s * (1 - f);
					g *= 1 - s;
					break;
				case 5:
					g *= 1 - s;
					b *= 1 - s * f;
					break;
			}
			// Rounded to the nearest channel value, e.g. 1.0 gives 255.
			return Color.FromArgb ((int)(r * 255 + 0.5), (int)(g * 255 + 0.5), (int)(b * 255 + 0.5));
		}
			
	}

	public static class Lanczos
	{
		public static double NormalizedSinc(double x)
		{
			if(x == 0)
				return 1;
			else
				return Math.Sin(x * Math.PI) / (x*Math.PI);
		}

		/// <summary>
		/// Computes a·sin(πx)·sin(πx/a)/(πx)², taking 1 at 0.
		/// </summary>
		public static double LanczosKernel(double x, int a)
		{
			if(x == 0)
				return 1;
			else
				return  a*Math.Sin(x*Math.PI)*Math.Sin(x*Math.PI/a)/Math.Pow(x*Math.PI, 2);
		}

		public static double Resample(double x, double[] s, int a)
		{
			var p = x%1;
			var result = 0.0;
			// Sums 2a samples around the integer part of x; for a 2 and x 3.25 it uses indices 2
			// to 5 at distances 1.25, 0.25, -0.75 and -1.75. Out-of-range indices throw and are
			// skipped, so edges sum fewer terms.
			for(var i=0; i<a*2;i++)
			{
				try
				{
					result += s[(int)x-a+1+i]*LanczosKernel(p-(-a+1+i), a);
				}
				catch
				{
				}
			}
			return result;
		}
	}

    /// <summary>
    /// 回帰および補間による関数のセットを保持します。
    /// </summary>
    public class InterpolationSet
    {
        double[] x;
        double[] y;
        double[] yInv;

        Func<double, double> constant;
        Func<double, double> line;
        Func<double, double> quadratic;
        Func<double, double> rational;

        MathNet.Numerics.Interpolation.IInterpolation linear;
        MathNet.Numerics.Interpolation.IInterpolation spline;
        MathNet.Numerics.Interpolation.IInterpolation akima;

        public InterpolationSet(double[] xInput, double[] yInput)
        {
            int num;
            if (xInput == null || yInput == null)
            {
                x = new double[1];
                y = new double[1];
                yInv = new double[1];
                // The fitting below then starts from the single point (0, 0).
                xInput = x;
                yInput = y;
            }

            // Extra entries of the longer array are dropped, e.g. five x values and three y values
            // keep three points.
            num = Math.Min(xInput.Length, yInput.Length);

            x = new double[num];
            y = new double[num];
            yInv = new double[num];
            for (var i = 0; i < num; i++)
            {
                x[i] = xInput[i];
                y[i] = yInput[i];
                yInv[i] = 1D/yInput[i];
            }

            //定数回帰
            if (x.Length > 0)
            {
                // Each fit needs enough points: constant 1, lines and linear interpolation 2,
                // quadratic and fractional 3, both splines 5; a fit left null makes Value return
                // 0.
                constant = MathNet.Numerics.Fit.PolynomialFunc(x, y, 0);
            }
            //一次回帰
            if (x.Length > 1)
            {
                line = MathNet.Numerics.Fit.PolynomialFunc(x, y, 1);
            }
            //二次回帰
            if (x.Length > 2)
            {
                quadratic = MathNet.Numerics.Fit.PolynomialFunc(x, y, 2);
            }
            //分数回帰
            if (x.Length > 2)
            {
                // Fits a quadratic to 1/y, so the fractional curve is 1 over that quadratic; a y
                // of 0 gives an infinite reciprocal.
                rational = MathNet.Numerics.Fit.PolynomialFunc(x, yInv, 2);
            }
            if (x.Length > 1)
            {
                linear = MathNet.Numerics.Interpolate.Linear(x, y);
            }
            if (x.Length > 4)
            {
                spline = MathNet.Numerics.Interpolate.CubicSpline(x, y);
            }
            if (x.Length > 4)
            {
                akima = MathNet.Numerics.Interpolate.CubicSplineRobust(x, y);
            }
        }

        /// <summary>
        /// インターポレーションセットから、補間または近似された関数を呼び出します。
        /// </summary>
        public double Value(double xInput, CurveType type)
        {
            // A type with no matching case, or whose fit is null, returns 0.
            switch (type)
            {
                case CurveType.Constant:
                    if (constant != null)
                    {
                        return constant(xInput);
                    }
                    break;
                case CurveType.LinearRegression:
                    if (line != null)
                    {
                        return line(xInput);
                    }
                    break;
                case CurveType.QuadraticRegression:
                    if (quadratic != null)
                    {
                        return quadratic(xInput);
                    }
                    break;
                case CurveType.FractionalRegression:
                    if (rational != null)
                    {
                        // Where the fitted quadratic is 0, this division gives infinity.
                        return 1D / rational(xInput);
                    }
                    break;
                case CurveType.LinearInterpolation:
                    if (linear != null)
                    {
                        return linear.Interpolate(xInput);
                    }
                    break;
                case CurveType.SplineInterpolation:
                    if (spline != null)
                    {
                        return spline.Interpolate(xInput);
                    }
                    break;
                case CurveType.AkimaInterpolation:
                    if (akima != null)
                    {
                        return akima.Interpolate(xInput);
                    }
                    break;
            }
            return 0;
        }
    }

}
