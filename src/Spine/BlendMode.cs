namespace Spine
{
	/// <summary>
	/// Ways attachments can be blended when drawn: normal, additive, multiply, screen.
	/// </summary>
	public enum BlendMode
	{
		normal, additive, multiply, screen
	} 
}
