namespace ProtoTypeGant1
{
	/// <summary>
	/// Handler signature for cell-level Gantt events. The arguments travel in CellEventArgs.
	/// </summary>
	public delegate void GanttEventHandler(object sender, CellEventArgs e);

	/// <summary>
	/// The grid cell an event happened in.
	/// </summary>
	public class CellEventArgs : System.EventArgs
	{
		private int row;
		private int column;

		public CellEventArgs(int row, int column)
		{
			this.row = row;
			this.column = column;
		}

		public int Row { get { return row; } }
		public int Column { get { return column; } }
	}
}
