namespace Spine
{
	/// <summary>A deform (FFD) attachment.</summary>
	public interface IFfdAttachment
	{
		/// <summary>
		/// Returns whether this deform applies to the given source attachment.
		/// </summary>
		bool ApplyFFD(Attachment sourceAttachment);
	}
}
