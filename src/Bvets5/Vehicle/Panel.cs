/*
 * Groups two nested classes of private fields, both private to Panel. One is for the panel itself:
 * resolution, four edge coordinates, daytime and nighttime image names, a center and an origin.
 * The other is for a pilot lamp: subject, location, the two images and a layer.
 */
namespace Bvets5.Vehicle
{
    static class Panel
    {
        class This
        {
            private int resolution;
            private int left;
            private int top;
            private int right;
            private int bottom;
            private string daytimeImage;
            private string nighttimeImage;
            private int centerX;
            private int centerY;
            private int originX;
            private int originY;
        }

        class PilotLamp
        {
            private string subject;
            private int locationX;
            private int locationY;
            private string daytimeImage;
            private string nighttimeImage;
            private int layer;
        }
    }
}
