using System;

namespace ProtoTypeGant1
{
    #region Common

    public interface ITaskRelation
    {
        int Task1UniqueID { get; }
        int Task2UniqueID { get; }
        /// <summary>
        /// Kind of the relation between the two tasks.
        /// </summary>
        ItemType Type { get; }
    }

    public enum ItemType { Standard, Summary, Blank, Inline }
    public enum RowKind { MileStone, Header, Task }

    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
    public delegate void TaskEventHandler(object sender, TaskEventArgs e);

    /// <summary>
    /// A double-clicked image in a grid cell: its row, column and image id.
    /// </summary>
    public class ColumnEventArgs : CellEventArgs
    {
        private int icon;

        public ColumnEventArgs(int row, int column, int icon) : base(row, column)
        {
            this.icon = icon;
        }

        public int Icon { get { return icon; } }
    }

    /// <summary>
    /// A hovered image in a grid cell: its row, column and image id.
    /// </summary>
    public class TaskEventArgs : ColumnEventArgs
    {
        public TaskEventArgs(int row, int column, int icon) : base(row, column, icon)
        {
        }
    }

    #endregion
}
