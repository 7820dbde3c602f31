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

    /// <summary>
    /// Despite the name, this handler carries column event data.
    /// </summary>
    public delegate void NodeEventHandler(object sender, ColumnEventArgs e);
    public delegate void TaskEventHandler(object sender, TaskEventArgs e);

    #endregion
}
