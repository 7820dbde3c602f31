using System.Drawing;
using System.Windows.Forms;

namespace ProtoTypeGant1 {
    public partial class GanttChartControl {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.grid = new ColumnHeaderClickGrid();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.CaptionVisible = false;
            this.grid.DataMember = "";
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.Size = new System.Drawing.Size(176, 488);
            this.grid.TabIndex = 0;
            this.grid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.grid_MouseMove);
            this.grid.Click += new System.EventHandler(this.OnGridClick);
            // 
            // GanttChartControl
            // 
            this.Controls.Add(this.grid);
            this.Name = "GanttChartControl";
            this.Size = new System.Drawing.Size(176, 488);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        private void grid_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            mousePosition = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Makes the grid as wide as its shown columns and as high as this control, so this
        /// control scrolls it sideways while the chart scrolls its rows.
        /// </summary>
        private void RefreshColumnLayout() {
            int width = grid.RowHeaderWidth;
            foreach (DataGridColumnStyle column in grid.TableStyles[0].GridColumnStyles)
                width += column.Width;
            // Room for the grid's border and its hidden vertical scroll bar.
            width += 4 + SystemInformation.VerticalScrollBarWidth;
            // Leaves room for this control's horizontal scroll bar when the columns overflow.
            int height = Height;
            if (width > Width)
                height -= SystemInformation.HorizontalScrollBarHeight;
            grid.Size = new Size(width, height);
        }
    }
}
