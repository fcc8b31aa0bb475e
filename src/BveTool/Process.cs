/*
 * Abstract source of a default approximation type; both motor subclasses shown return the
 * fractional fit.
 */
namespace BveTool
{
	abstract class Process
	{
		public abstract CurveType GetDefaultParameter (); 
	}

	class ACMotor : Process
	{
		public override CurveType GetDefaultParameter ()
		{
			return CurveType.FractionalRegression;
		}
	}

	class DCMotor : Process
	{
		public override CurveType GetDefaultParameter ()
		{
			return CurveType.FractionalRegression;
		}
	}
}
