using System;
using System.Windows.Forms;

namespace ProtoTypeGant1
{
	// Summary description for ColumnHeaderClickGrid.
  public class ColumnHeaderClickGrid : System.Windows.Forms.DataGrid
	{
		#region Fields

		public event System.Windows.Forms.MouseEventHandler CellMouseDown;
		#endregion



    #region Constructor
    public ColumnHeaderClickGrid()
		{
			// By setting the vertical scrollbar width to zero it will not be displayed
			// But it's click event will still be fired, this allows me to handle the events
			// in a manner similar to ressigning the vertical scroll bar
			// The reason this has to be done is two fold, 1. the vertical scrollbar on the 
			// underlying datagrid cannot be give any style, 2. the datagrids resizing mechanism
			// will mess up when one tries to bind the vertical scroll bar on the underline datagrid
			// to the one on a new style.
			base.VertScrollBar.Width = 0;
		}
		#endregion

		#region Function
		public void OnVerticalScroll( object sender, System.Windows.Forms.ScrollEventArgs e )
		{
			this.GridVScrolled(sender, e);
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			System.Windows.Forms.DataGrid.HitTestInfo HitTestDetails = base.HitTest(e.X, e.Y);
			//
			//Check Which component was clicked, if it was a cell, then raise the event
			//else allow the base class 'datagrid' to handle this event
			//
			if (HitTestDetails.Type == HitTestType.Cell)
			{
				//
				//The event has been handled, do not pass it on to the base class
				//
        if (this.CellMouseDown != null)
          this.CellMouseDown(this, e);
      }
			else
				base.OnMouseDown(e);
		}

    #endregion
    #region Properties
    //
		//Return the Verticle Scrollbar so that the user can use it
		//
		public System.Windows.Forms.ScrollBar VerticalScrollBar
		{
			get
			{
				return base.VertScrollBar;
			}
		}
		#endregion

	}
}
