using System.Drawing.Printing;
using System.Windows.Forms;

namespace ProtoTypeGant1
{
	/// <summary>
	/// Display Print Preview Dialog boxe with toolBar control.
    /// </summary>
    public class PrintPreviewForm2 : PrintPreviewDialog
    {
        private ToolBar toolBar;
        private ToolBarButton printButton;
        
        /// <summary>
        /// Initialization of new instance of <see cref="PrintPreviewForm2"/> class
        /// </summary>
        public PrintPreviewForm2()
        {
            // Relies on the toolbar being the second control of the base dialog; a different
            // layout breaks the cast.
            toolBar = (ToolBar)base.Controls[1];
            // The print button is taken as the toolbar's first button.
            printButton = toolBar.Buttons[0];
        }
    
        /// <summary>
        /// Gets or sets the visible state of the toolbar's print button.
        /// </summary>
        public bool PrintButtonVisible
        {
            get { return printButton.Visible; }
            set { printButton.Visible = value; }
        }
    }
}
