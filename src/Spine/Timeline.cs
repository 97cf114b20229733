/*
 * Applies animation between two times to a skeleton, collecting events, weighted by alpha.
 */
namespace Spine
{
	public interface Timeline
	{
		void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
