/*
 * Modes for how a path constraint positions, spaces and rotates bones.
 */
namespace Spine
{
	public enum PositionMode
	{
		Fixed, Percent
	}

	public enum SpacingMode
	{
		Length, Fixed, Percent
	}

	public enum RotateMode
	{
		Tangent, Chain, ChainScale
	}
}
