namespace ProtoTypeGant1
{
	/// <summary>
	/// Handler signature for cell-level Gantt events. The arguments travel in CellEventArgs.
	/// </summary>
	public delegate void GanttEventHandler(object sender, CellEventArgs e);
}
