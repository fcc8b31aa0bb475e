/*
 * Value struct holding five powering acceleration parameters; the two power limits clamp negative
 * values to 0 when set through their properties, and MaxAcceleration returns the larger of the two
 * acceleration values.
 */
using Microsoft.Win32;

namespace BveTool.TrainDat
{
	public struct Acceleration
	{
		double constAccelerationStart;
		double constAccelerationEnd;
		double constPowerStart;
		double constPowerEnd;
		double characteristicCurveDegree;

		//力行加速度のデータをまとめるための構造体です。
		public Acceleration(
			double cas, double cae
			, double cps, double cpe
			, double ccd)
		{
			// The constructor writes the fields directly, so negative power limits passed here are
			// kept unclamped.
			constAccelerationStart = cas;
			constAccelerationEnd = cae;
			constPowerStart = cps;
			constPowerEnd = cpe;
			characteristicCurveDegree = ccd;
		}

		//以下変数の内容

		//定速時加速度初期値
		public double ConstAccelerationStart
		{
			get{ return constAccelerationStart; }
			set{ constAccelerationStart = value; }
		}

		//定速時加速度終加値
		public double ConstAccelerationEnd
		{
			get{ return constAccelerationEnd; }
			set{ constAccelerationEnd = value; }
		}

		//定速時限度初期値
		public double ConstPowerStart
		{
			get{ return constPowerStart; }
			set
			{
				// E.g. -5 is stored as 0.
				if (value < 0)
				{
					constPowerStart = 0;
				} else
				{
					constPowerStart = value;
				}
			}
		}

		//定速時限度終加値
		public double ConstPowerEnd
		{
			get{ return constPowerEnd; }
			set
			{
				if (value < 0)
				{
					constPowerEnd = 0;
				} else
				{
					constPowerEnd = value;
				}
			}
		}

		//特性曲線指数
		public double CharacteristicCurveDegree
		{
			get{ return characteristicCurveDegree; }
			set{ characteristicCurveDegree = value; }
		}

		public double MaxAcceleration
		{
			get
			{
				// Equal values return the end value, which is the same number.
				if (constAccelerationStart > constAccelerationEnd)
				{
					return constAccelerationStart;
				} else
				{
					return constAccelerationEnd;
				}
			}
		}
	}
}
