/*
 * Optional fill that can be added to the terrain, used for the Surface and
 * TerrainGroup components.
 */
public enum Ferr2DT_FillMode
{
	/* Terrain will be closed via an added edge.  The edge will become solid. */
	Closed,
	/* Terrain will have a 'skirt' facing 'down' (from left-side normal), and the edge of the terrain will be solid. */
	Skirt,
	/* No terrain will be generated */
	None,
	/* Terrain will be closed via an added edge.  The edge will become non-solid. */
	InvertedClosed,
	/* Terrain will be closed via an added edge, and non-editable. */
	FillOnlyClosed,
	/* Terrain will have a 'skirt' and trigger */
	FillOnlySkirt
}

/*
 * Used to determine the direction for the terrain grab and stamp operations
 */
public enum Ferr2DT_TerrainDirection
{
	Top,
	Left,
	Right,
	Bottom,
	/// <summary>
	/// None sits at 100, apart from the four sides at 0 to 3, so adding a side later does not shift
	/// its value.
	/// </summary>
	None = 100
}
