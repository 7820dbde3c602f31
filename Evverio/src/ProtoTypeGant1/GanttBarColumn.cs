using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ProtoTypeGant1 
	{
	/// <summary>
	/// Read-only column whose cell value is a string array: nesting level, expanded flag, header
	/// flag, then task name. The image drawn depends on the expanded flag and on whether this row
	/// is currently pressed.
	/// </summary>
	public class GanttBarColumn : DataGridColumnStyle 
		{
		public event GanttEventHandler ToggleClicked;
		/// <summary>
		/// -1 means no press is in progress; MouseDown sets it to a row and MouseUp resets it.
		/// </summary>
		private int pressedRow_ = -1;
		private int pressedColumn_ = -1;

		public GanttBarColumn()
		{
		}

		public override bool ReadOnly {
			get {
				return true;
			}
		}
		private DataGrid dataGrid_;
		private string expandImageName_;
		private string expandPressedImageName_;
		private string contractPressedImageName_;
		
		private string contractImageName_;
		private System.Drawing.Bitmap expandImage_;
		private System.Drawing.Bitmap expandPressedImage_;
		private System.Drawing.Bitmap contractPressedImage_;
		private System.Drawing.Bitmap contractImage_;
		private int height_;
		
		/// <summary>manifest resource name of the expand image [state vector example: 5,True,True,name]</summary>
		public string ExpandImageResource {
			get {return expandImageName_;}
			set
				{
				expandImageName_ = value;
				// The resource is looked up in the assembly of the runtime type, so a subclass in
				// another assembly must embed the image there. The cell height then follows this
				// image alone.
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				expandImage_ = new Bitmap(imageStream);
				height_ = expandImage_.Height;
				}
		}
		
		/// <summary>manifest resource name of the pressed expand image</summary>
		public string ExpandPressedImageResource {
			get {return expandPressedImageName_;}
			set
				{
				expandPressedImageName_ = value;
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				expandPressedImage_ = new Bitmap(imageStream);
				height_ = expandPressedImage_.Height;
				}
		}
		
		/// <summary>manifest resource name of the contract image</summary>
		public string ContractImageResource {
			get {return contractImageName_;}
			set
				{
				contractImageName_ = value;
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				contractImage_ = new Bitmap(imageStream);
				// The contract images, pressed or not, are drawn for expanded rows, so the cell
				// height covers whichever of them is taller.
				if (contractPressedImage_ != null)
					height_ = System.Math.Max(contractImage_.Height, contractPressedImage_.Height);
				else
					height_ = contractImage_.Height;
				}
		}
		
		/// <summary>manifest resource name of the pressed contract image</summary>
		public string ContractPressedImageResource {
			get {return contractPressedImageName_;}
			set
				{
				contractPressedImageName_ = value;
				System.IO.Stream imageStream = base.GetType().Assembly.GetManifestResourceStream(value);
				contractPressedImage_ = new Bitmap(imageStream);
				if (contractImage_ != null)
					height_ = System.Math.Max(contractImage_.Height, contractPressedImage_.Height);
				else
					height_ = contractPressedImage_.Height;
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
			bool expanded = bool.Parse(stateVector[1]);
			bool isHeader = bool.Parse(stateVector[2]);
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
			// The name is drawn even for rows that are not headers; only the image is skipped.
			g.DrawString(taskName, DataGridTableStyle.DataGrid.Font, foreBrush, textBounds, format);
			backBrush.Dispose();
			foreBrush.Dispose();
			format.Dispose();
			if (!isHeader)
				{
				return;
				}
			if (expanded)
				{
				// While the button is held on this row's box, the pressed contract image replaces
				// the contract one. For rows that are not expanded, the pressed expand image replaces
				// the expand one.
				if (pressedRow_ == rowNum)
					{
					if (contractPressedImage_ != null)
						g.DrawImage(contractPressedImage_, imageBounds.Left, imageBounds.Y);
					}
				else if (contractImage_ != null)
					{
					g.DrawImage(contractImage_, imageBounds.Left, imageBounds.Y);
					}
				}
			else
				{
				if (pressedRow_ == rowNum)
					{
					if (expandPressedImage_ != null)
						g.DrawImage(expandPressedImage_, imageBounds.Left, imageBounds.Y);
					}
				else if (expandImage_ != null)
					{
					g.DrawImage(expandImage_, imageBounds.Left, imageBounds.Y);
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
				oldGrid.CellMouseDown -= new MouseEventHandler(this.dataGrid_MouseDown);
				oldGrid.MouseUp -= new MouseEventHandler(this.dataGrid_MouseUp);
				dataGrid_ = null;
			}

			if (grid != dataGrid_ && grid != null)
			{
				ColumnHeaderClickGrid newGrid = (ColumnHeaderClickGrid) grid;
				newGrid.CellMouseDown += new MouseEventHandler(this.dataGrid_MouseDown);
				newGrid.MouseUp += new MouseEventHandler(this.dataGrid_MouseUp);
			}

			dataGrid_ = grid;
			}

		private void dataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			System.Windows.Forms.DataGrid grid = this.dataGrid_;
			System.Windows.Forms.DataGrid.HitTestInfo hitInfo = grid.HitTest(new System.Drawing.Point(e.X, e.Y));
			// Presses in any other column are ignored.
			pressedColumn_ = DataGridTableStyle.GridColumnStyles.IndexOf(this);
			if (hitInfo.Column != pressedColumn_)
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
			bool isHeader = bool.Parse(stateVector[2]);
			if (!isHeader)
			{
				return;
			}
			System.Drawing.Rectangle cellBounds = this.dataGrid_.GetCellBounds(hitInfo.Row, hitInfo.Column);
			// The box runs from the cell's left edge to the expand image's right edge plus the
			// indentation. A 16-pixel image at level 2 gives cellLeft+56. The expand image must be
			// set, or this throws.
			int boxRight = cellBounds.Left + expandImage_.Width + nestingLevel * 20;
			if (e.X > boxRight)
			{
				return;
			}
			pressedRow_ = hitInfo.Row;
			dataGrid_.Invalidate(cellBounds);
			// Capture keeps MouseUp coming to the grid even if the button is released outside it.
			dataGrid_.Capture = true;
			}
		private void dataGrid_MouseUp(object sender, MouseEventArgs e)
		{
			if (pressedRow_ == -1)
			{
				return;
			}
			dataGrid_.Capture = false;
			System.Drawing.Rectangle cellBounds = dataGrid_.GetCellBounds(pressedRow_, pressedColumn_);
			System.Windows.Forms.CurrencyManager source = (System.Windows.Forms.CurrencyManager) dataGrid_.BindingContext[ dataGrid_.DataSource, dataGrid_.DataMember ];
			string[] stateVector = (string[])GetColumnValueAtRow(source, pressedRow_);
			int nestingLevel = int.Parse(stateVector[0]);
			int boxRight = nestingLevel * 20 + cellBounds.Left + expandImage_.Width;
			System.Windows.Forms.DataGrid.HitTestInfo hitInfo = dataGrid_.HitTest(new System.Drawing.Point(e.X, e.Y));
			// ToggleClicked fires only if the release lands in the same cell and inside the same box
			// as the press.
			if (hitInfo.Column == pressedColumn_ && hitInfo.Row == pressedRow_ && e.X <= boxRight && ToggleClicked != null)
			{
				ToggleClicked(this, new CellEventArgs(pressedRow_, pressedColumn_));
			}
			pressedRow_ = -1;
			dataGrid_.Invalidate(cellBounds);
		}
		}
	}
