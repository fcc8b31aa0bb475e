/*
 * Holds six private path strings, one per performance-curve table plus parameters; a separate
 * class from Bvets5.Vehicle.Paths.
 */
namespace Bvets5.Vehicle.PerformanceCurve
{
    class Paths
    {
        private string force;
        private string maxForce;
        private string current;
        private string maxCurrent;
        private string noLoadCurrent;
        private string parameters;
    }
}
