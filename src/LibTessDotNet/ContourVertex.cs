/*
 * A contour point: its position plus any caller data carried along.
 */
namespace LibTessDotNet
{
    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;
    }
}
