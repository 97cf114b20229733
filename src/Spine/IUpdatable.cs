namespace Spine
{
	/// <summary>
	/// Any constraint or Timeline that requires an update at a specific time before other constraints and timelines are updated.
	/// </summary>
	public interface IUpdatable
	{
		/// <summary>
		/// Takes no arguments, so anything it needs must be held by the implementer.
		/// </summary>
		void Update();
	}
}
