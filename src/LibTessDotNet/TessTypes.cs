/*
 * Tessellation options: a callback that merges weighted vertex data into one value at a new
 * position, contour orientation, output element type, and the winding rule that decides what
 * counts as inside.
 */
namespace LibTessDotNet
{
    public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);

    public enum ContourOrientation
    {
        Original,
        Clockwise,
        CounterClockwise
    }

    public enum ElementType
    {
        Polygons,
        ConnectedPolygons,
        BoundaryContours
    }

    public enum WindingRule
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative,
        AbsGeqTwo
    }
}
