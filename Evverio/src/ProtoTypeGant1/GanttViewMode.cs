/*
 * Two Gantt display modes; starting at 1 leaves default 0 unnamed.
 */
namespace ProtoTypeGant1
{
	public enum GanttViewMode : int
	{
		Compact		= 1,
		Detailed	= 2
	}
}
