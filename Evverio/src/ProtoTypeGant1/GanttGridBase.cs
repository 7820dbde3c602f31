/*
 * Declares an abstract grid contract exposing a row count, visible items and task links, plus a
 * row-changed notification that callers fire through RaiseRowChanged to call each subscribed
 * handler.
 */
using System;
namespace ProtoTypeGant1
{
    public abstract class GanttGridBase
    {
        public abstract int RowCount { get; }
        public abstract ItemCollection VisibleList { get; }
        public abstract ITaskRelation[] Links { get; }
        /// <summary>
        /// Multicast backing delegate; stays null until the first handler subscribes.
        /// </summary>
        private GanttGridBase.RowChangedHandler rowChangedHandlers;
        public event GanttGridBase.RowChangedHandler RowChanged
        {
            // Synchronized locks the instance, so concurrent subscribe and unsubscribe calls do
            // not overwrite each other's delegate combination.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.rowChangedHandlers += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.rowChangedHandlers -= value;
            }
        }
        protected GanttGridBase()
        {
        }
        public void RaiseRowChanged()
        {
            // With no subscribers nothing is allocated or called.
            if (this.rowChangedHandlers != null)
            {
                // Handlers receive only the sender, with no detail about which row changed.
                System.EventArgs e = new System.EventArgs();
                this.rowChangedHandlers(this, e);
            }
        }
        public delegate void RowChangedHandler(object sender, System.EventArgs e);
    }
}
