using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ProtoTypeGant1 
	{
	/// <summary>
	/// Read-only column whose cell value is a string array: nesting level, loosened flag, visible
	/// flag, then task name. The image drawn depends on the loosened flag and on whether this row
	/// is currently pressed.
	/// </summary>
	public class GanttBarColumn : DataGridColumnStyle 
		{
		public event GanttEventHandler BarClicked;
		/// <summary>
		/// -1 means no press is in progress; MouseDown sets it to a row and MouseUp resets it.
		/// </summary>
		private int loosenBoxClicked_currentRow = -1;
		private int loosenBoxClicked_tableColumn = -1;

		public GanttBarColumn()
		{
		}

		public override bool ReadOnly {
			get {
				return true;
			}
		}
		private DataGrid dataGrid_;
		private string bannerName_;
		private string secondaryBannerName_;
		private string headerName_;
		
		private string taskName_;
		private System.Drawing.Bitmap bannerImage_;
		private System.Drawing.Bitmap secondaryBannerImage_;
		private System.Drawing.Bitmap headerImage_;
		private System.Drawing.Bitmap taskImage_;
		private int height_;
		
		/// <summary>manifest resource name of the start image [state vector example: 5,True,True,name]</summary>
		public string StartImageResource {
			get {return bannerName_;}
			set
				{
				bannerName_ = value;
				// The resource is looked up in the assembly of the runtime type, so a subclass in
				// another assembly must embed the image there. The cell height then follows this
				// image alone.
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				bannerImage_ = new Bitmap(imageStream);
				height_ = bannerImage_.Height;
				}
		}
		
		/// <summary>manifest resource name of the end image</summary>
		public string EndImageResource {
			get {return secondaryBannerName_;}
			set
				{
				secondaryBannerName_ = value;
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				secondaryBannerImage_ = new Bitmap(imageStream);
				height_ = secondaryBannerImage_.Height;
				}
		}
		
		/// <summary>manifest resource name of the middle image</summary>
		public string MiddleImageResource {
			get {return taskName_;}
			set
				{
				taskName_ = value;
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				taskImage_ = new Bitmap(imageStream);
				// The overlay and middle images are both drawn for loosened rows, so the cell
				// height covers whichever of them is taller.
				if (headerImage_ != null)
					height_ = System.Math.Max(taskImage_.Height, headerImage_.Height);
				else
					height_ = taskImage_.Height;
				}
		}
		
		/// <summary>manifest resource name of the overlay image</summary>
		public string OverlayImageResource {
			get {return headerName_;}
			set
				{
				headerName_ = value;
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				headerImage_ = new Bitmap(imageStream);
				if (taskImage_ != null)
					height_ = System.Math.Max(taskImage_.Height, headerImage_.Height);
				else
					height_ = headerImage_.Height;
				}
		}
		
		/// <summary>returns the minimum height of the cell depending on the images involved</summary>
		protected override int GetMinimumHeight()
			{
			// One pixel more than the tracked image height, e.g. a 16-pixel image gives 17.
			return height_ + 1;
			}
		protected override int GetPreferredHeight(Graphics g, object value)
			{
			return 0;
			}
		protected override Size GetPreferredSize(Graphics g, object value)
			{
			return new Size(0, 0);
			}
		
		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum)
			{
			Paint(g, bounds, source, rowNum, false);
			}
		/// <summary>
		/// Mono's grid paints cells through this overload, whose base draws nothing; .NET's base
		/// hands on to the overload below, as this does.
		/// </summary>
		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
			{
			Paint(g, bounds, source, rowNum, alignToRight);
			}
		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, bool alignToRight)
			{
			// Throws if the vector has fewer than four entries or the first three do not parse.
			// A row that Mono's grid paints after the list has shrunk has no vector and is skipped.
			string[] stateVector = GetColumnValueAtRow(source, rowNum) as string[];
			if (stateVector == null)
				return;
			int nestingLevel = int.Parse(stateVector[0]);
			bool loosened = bool.Parse(stateVector[1]);
			bool visible = bool.Parse(stateVector[2]);
			string taskName = stateVector[3];
			Brush backBrush = new SolidBrush(DataGridTableStyle.BackColor);
			Brush foreBrush = new SolidBrush(DataGridTableStyle.ForeColor);
			g.FillRectangle(backBrush, bounds);
			StringFormat format = new StringFormat();
			format.FormatFlags = StringFormatFlags.NoWrap;
			Rectangle textBounds = bounds;
			// Each nesting level shifts by 20 pixels, and the text sits 20 pixels right of the
			// image. For example, level 2 puts the image at X+40 and the text at X+60.
			textBounds.X = bounds.X + 20 + 20 * nestingLevel;
			textBounds.Y = textBounds.Y + 2;
			Rectangle imageBounds = bounds;
			imageBounds.X = bounds.X + 20 * nestingLevel;
			imageBounds.Y = imageBounds.Y + 2;
			// The name is drawn even for rows that are not visible; only the image is skipped.
			g.DrawString(taskName, DataGridTableStyle.DataGrid.Font, foreBrush, textBounds, format);
			backBrush.Dispose();
			foreBrush.Dispose();
			format.Dispose();
			if (!visible)
				{
				return;
				}
			if (loosened)
				{
				// While the button is held on this row's box, the overlay image replaces the
				// middle one. For rows that are not loosened, the end image replaces the start
				// one.
				if (loosenBoxClicked_currentRow == rowNum)
					{
					if (headerImage_ != null)
						g.DrawImage(headerImage_, imageBounds.Left, imageBounds.Y);
					}
				else if (taskImage_ != null)
					{
					g.DrawImage(taskImage_, imageBounds.Left, imageBounds.Y);
					}
				}
			else
				{
				if (loosenBoxClicked_currentRow == rowNum)
					{
					if (secondaryBannerImage_ != null)
						g.DrawImage(secondaryBannerImage_, imageBounds.Left, imageBounds.Y);
					}
				else if (bannerImage_ != null)
					{
					g.DrawImage(bannerImage_, imageBounds.Left, imageBounds.Y);
					}
				}
			}
		
		protected override void Abort(int rowNum)
			{
			}
		protected override bool Commit(CurrencyManager dataSource, int rowNum)
			{
			return false;
			}

		protected override void Edit(System.Windows.Forms.CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			return; 
		}

		protected override void SetDataGrid(DataGrid value)
		{
			this.dataGrid_ = value;
		}
		
		protected override void SetDataGridInColumn(DataGrid grid)
		{
			// Handlers are unhooked from the previous grid before hooking the new one, so events
			// are never delivered twice. The grid must be a ColumnHeaderClickGrid, or the cast
			// throws.
			if (grid != dataGrid_ && dataGrid_ != null)
			{
				ColumnHeaderClickGrid oldGrid = (ColumnHeaderClickGrid) dataGrid_;
				oldGrid.ColumnHeaderMouseDown -= new MouseEventHandler(this.dataGridx_MouseDown);
				oldGrid.MouseUp -= new MouseEventHandler(this.dataGridx_MouseUp);
				dataGrid_ = null;
			}

			if (grid != dataGrid_ && grid != null)
			{
				ColumnHeaderClickGrid newGrid = (ColumnHeaderClickGrid) grid;
				newGrid.ColumnHeaderMouseDown += new MouseEventHandler(this.dataGridx_MouseDown);
				newGrid.MouseUp += new MouseEventHandler(this.dataGridx_MouseUp);
			}

			dataGrid_ = grid;
			}

		private void dataGridx_MouseDown(object sender, MouseEventArgs e)
		{
			System.Windows.Forms.DataGrid grid = this.dataGrid_;
			System.Windows.Forms.DataGrid.HitTestInfo hitInfo = grid.HitTest(new System.Drawing.Point(e.X, e.Y));
			// Presses in any other column are ignored.
			loosenBoxClicked_tableColumn = DataGridTableStyle.GridColumnStyles.IndexOf(this);
			if (hitInfo.Column != loosenBoxClicked_tableColumn)
			{
				return;
			}
			// A row of -1 means the press was not on a data row.
			if (hitInfo.Row == -1)
			{
				return;
			}
			System.Windows.Forms.CurrencyManager source = (System.Windows.Forms.CurrencyManager)dataGrid_.BindingContext[dataGrid_.DataSource, dataGrid_.DataMember];
			string[] stateVector = (string[])GetColumnValueAtRow(source, hitInfo.Row);
			int nestingLevel = int.Parse(stateVector[0]);
			bool visible = bool.Parse(stateVector[2]);
			if (!visible)
			{
				return;
			}
			System.Drawing.Rectangle cellBounds = this.dataGrid_.GetCellBounds(hitInfo.Row, hitInfo.Column);
			// The box runs from the cell's left edge to the start image's right edge plus the
			// indentation. A 16-pixel image at level 2 gives cellLeft+56. The start image must be
			// set, or this throws.
			int boxRight = cellBounds.Left + bannerImage_.Width + nestingLevel * 20;
			if (e.X > boxRight)
			{
				return;
			}
			loosenBoxClicked_currentRow = hitInfo.Row;
			dataGrid_.Invalidate(cellBounds);
			// Capture keeps MouseUp coming to the grid even if the button is released outside it.
			dataGrid_.Capture = true;
			}
		private void dataGridx_MouseUp(object sender, MouseEventArgs e)
		{
			if (loosenBoxClicked_currentRow == -1)
			{
				return;
			}
			dataGrid_.Capture = false;
			System.Drawing.Rectangle cellBounds = dataGrid_.GetCellBounds(loosenBoxClicked_currentRow, loosenBoxClicked_tableColumn);
			System.Windows.Forms.CurrencyManager source = (System.Windows.Forms.CurrencyManager) dataGrid_.BindingContext[ dataGrid_.DataSource, dataGrid_.DataMember ];
			string[] stateVector = (string[])GetColumnValueAtRow(source, loosenBoxClicked_currentRow);
			int nestingLevel = int.Parse(stateVector[0]);
			int boxRight = nestingLevel * 20 + cellBounds.Left + bannerImage_.Width;
			System.Windows.Forms.DataGrid.HitTestInfo hitInfo = dataGrid_.HitTest(new System.Drawing.Point(e.X, e.Y));
			// BarClicked fires only if the release lands in the same cell and inside the same box
			// as the press.
			if (hitInfo.Column == loosenBoxClicked_tableColumn && hitInfo.Row == loosenBoxClicked_currentRow && e.X <= boxRight && BarClicked != null)
			{
				BarClicked(this, new CellEventArgs(loosenBoxClicked_currentRow, loosenBoxClicked_tableColumn));
			}
			loosenBoxClicked_currentRow = -1;
			dataGrid_.Invalidate(cellBounds);
		}
		}
	}
