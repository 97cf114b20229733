namespace Poly2Tri
{
    /// <summary>
    /// Collinear covers three points on one line, which neither turn direction fits.
    /// </summary>
    public enum Orientation { CW, CCW, Collinear }

    public enum TriangulationAlgorithm 
    { 
        DTSweep
    }

    public enum TriangulationMode
    {
        /** Not only convex hull boundary is generated, but also interior triangles */
        Unconstrained,
        /** Loop over every edge of the triangles */
        Constrained,
        /** Sort points along sweep-line. Can generate serpentine like edges */
        Polygon
    }
}
