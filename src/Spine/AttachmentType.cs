/*
 * Kinds of skeleton attachment, from region images to paths.
 */
namespace Spine
{
	public enum AttachmentType
	{
		Region, Boundingbox, Mesh, Linkedmesh, Path
	}
}
