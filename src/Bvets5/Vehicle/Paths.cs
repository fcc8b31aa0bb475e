/*
 * Holds five private path strings, one for each named vehicle section, with no accessors.
 */
namespace Bvets5.Vehicle
{
    public class Paths
    {
        private string performanceCurve;
        private string parameters;
        private string panel;
        private string sound;
        private string motornoise;
    }
}
