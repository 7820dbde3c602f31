/*
 * Draws each cell's value, a comma-separated list of integer ids, as a row of bitmaps looked up in
 * a table filled by AddBitmap, left to right from the cell's edge. Once SetDataGridInColumn
 * attaches a grid, which must be a ColumnHeaderClickGrid or the cast throws, the column listens to
 * the grid's mouse move, hover and double-click. The move handler stores the pointer and hit test;
 * the other two pass them through GetImageIdAtPoint to learn which image lies under the pointer
 * and raise CellHovered or CellDoubleClicked with its id.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ProtoTypeGant1 
	{
	public partial class ImageSequenceColumn : DataGridColumnStyle 
		{
		
		private ColumnEventHandler cellDoubleClicked;

		private TaskEventHandler cellHovered;

		/// <summary>
		/// Keyed by boxed int id; an id with no stored bitmap reads back as null, which painting
		/// and hit-finding both skip.
		/// </summary>
		private Hashtable images;

		public event ColumnEventHandler CellDoubleClicked {
			add {
				cellDoubleClicked += value;
				}
			remove {
				cellDoubleClicked -= value;
				}
			}

		public event TaskEventHandler CellHovered {
			add {
				cellHovered += value;
				}
			remove {
				cellHovered -= value;
				}
			}
        private DataGrid dataGrid;
        /// <summary>
        /// Null when the pointer last moved anywhere but one of this column's cells, which makes
        /// the hover and double-click handlers do nothing.
        /// </summary>
        private DataGrid.HitTestInfo hitTestInfo;
        private Point point;

		public ImageSequenceColumn()
		{
			this.images = new Hashtable();
		}

		/// <summary>
		/// Adds image widths from the cell's left edge and returns the first id whose right edge
		/// lies past the pointer. With ids "3,7" of widths 16 and 20 in a cell at X=100, id 3 spans
		/// up to 116 and id 7 up to 136, so X=120 gives 7 and X=140 gives -1.
		/// </summary>
		private int GetImageIdAtPoint()
		{
			BindingContext bindingContext = this.dataGrid.BindingContext;
			object dataSource = this.dataGrid.DataSource;
			CurrencyManager source;
			source = (CurrencyManager) bindingContext[dataSource, this.dataGrid.DataMember];
			string cellValue = (string) this.GetColumnValueAtRow(source, this.hitTestInfo.Row);
			string[] imageIds = cellValue.Split(new char[1] {','});
			// Splitting an empty string gives one empty entry, so an empty cell holds no images;
			// any other non-numeric entry makes int.Parse throw.
			if (imageIds[0] != "")
			{
				System.Drawing.Rectangle cellBounds = this.dataGrid.GetCellBounds(new System.Windows.Forms.DataGridCell(this.hitTestInfo.Row, this.hitTestInfo.Column));
				int right = cellBounds.X;
				for (int index = 0; index < imageIds.Length; index++)
				{
					int imageId = int.Parse(imageIds[index]);
					System.Drawing.Bitmap image = (System.Drawing.Bitmap)this.images[imageId];
					if (image == null)
					{
						continue;
					}
					right = right + image.Width;
					if (this.point.X < right)
					{
						return imageId;
					}
				}
			}
			return -1;
		}

		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			// The background is filled before the value is read, so blank and empty cells are
			// cleared as well.
			using (Region region = new Region(bounds))
				g.FillRegion(backBrush, region);
			// Mono's grid can paint a row the list no longer holds while it catches up with a
			// shorter list; that row has no value and stays blank.
			string cellValue = this.GetColumnValueAtRow(source, rowNum) as string;
			if (cellValue == null)
				return;
			string[] imageIds = cellValue.Split(new char[1] {','});
			if (imageIds[0] != "")
			{
				int x = bounds.X;
				for (int index = 0; index < imageIds.Length; index++)
				{
					System.Drawing.Bitmap image = (System.Drawing.Bitmap) this.images[int.Parse(imageIds[index])];
					if (image != null)
					{
						// Each bitmap is drawn at its own size, and x moves on by its width so the
						// next one follows without a gap.
						g.DrawImage(image, x + 1, bounds.Y + 1, image.Width, image.Height);
						x = x + image.Width;
					}
				}
			}
		}
		
		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, bool alignToRight)
		{
			// Routes to the brush overload with a white background.
			Paint(g, bounds, source, rowNum, Brushes.White, Brushes.Black, alignToRight);
		}
		
		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum)
		{
			Paint(g, bounds, source, rowNum, Brushes.White, Brushes.Black, false);
		}

		protected override void Abort(int rowNum)
		{
		}
		protected override bool Commit(
			System.Windows.Forms.CurrencyManager dataSource,
			int rowNum)
		{
			return true;
		}

		protected override void Edit(
			System.Windows.Forms.CurrencyManager source,
			int rowNum,
			System.Drawing.Rectangle bounds,
			bool readOnly,
			string instantText,
			bool cellIsVisible)
		{}
		protected override void Edit(
			System.Windows.Forms.CurrencyManager source,
			int rowNum,
			System.Drawing.Rectangle bounds,
			bool readOnly)
		{}
		protected override void Edit(
			System.Windows.Forms.CurrencyManager source,
			int rowNum,
			System.Drawing.Rectangle bounds,
			bool readOnly,
			string instantText)
		{}
		protected override int GetMinimumHeight()
			{
				// Fixed at 20 pixels whatever the bitmaps' heights.
				return 20;
			}
		protected override int GetPreferredHeight(Graphics g, object value)
			{
				return 20;
			}
		protected override Size GetPreferredSize(Graphics g, object value)
			{
				return new Size(100, 20);
			}

		protected override void SetDataGridInColumn(DataGrid grid)
		{
			// Handlers leave the old grid before joining the new one; passing the same grid again
			// skips both blocks, so handlers are never added twice.
			if (grid != this.dataGrid && this.dataGrid != null)
			{
				ColumnHeaderClickGrid oldGrid = (ColumnHeaderClickGrid)this.dataGrid;
				oldGrid.MouseMove -= new MouseEventHandler(this.dataGrid_MouseMove);
				oldGrid.MouseHover -= new EventHandler(this.dataGrid_MouseHover);
				oldGrid.DoubleClick -= new EventHandler(this.dataGrid_DoubleClick);
				this.dataGrid = null;
			}
			if (grid != this.dataGrid && grid != null)
			{
				ColumnHeaderClickGrid newGrid = (ColumnHeaderClickGrid)grid;
				newGrid.MouseMove += new MouseEventHandler(this.dataGrid_MouseMove);
				newGrid.MouseHover += new EventHandler(this.dataGrid_MouseHover);
				newGrid.DoubleClick += new EventHandler(this.dataGrid_DoubleClick);
			}

			this.dataGrid = grid;
           
		}

		/// <summary>
		/// Keeps the pointer and, while it is over one of this column's cells, the grid's hit test
		/// for the hover and double-click handlers; elsewhere the hit test is dropped.
		/// </summary>
		private void dataGrid_MouseMove(object sender, MouseEventArgs e)
		{
			this.point = new Point(e.X, e.Y);
			DataGrid.HitTestInfo hit = this.dataGrid.HitTest(this.point);
			// The column's index is its position in the table style's column list.
			if (hit.Type == DataGrid.HitTestType.Cell && hit.Column == DataGridTableStyle.GridColumnStyles.IndexOf(this))
				this.hitTestInfo = hit;
			else
				this.hitTestInfo = null;
		}

		private void dataGrid_MouseHover(object sender, EventArgs e)
		{
			if (hitTestInfo == null)
			{
				return;
			}
			if(cellHovered==null)
			{
				return;
			}

			// The event is raised only when the pointer lies over an id that has a stored bitmap.
			int imageId = GetImageIdAtPoint();
			if (imageId == -1)
			{
				return;
			}

			cellHovered(this, new TaskEventArgs(hitTestInfo.Row, hitTestInfo.Column, imageId));
		}

		private void dataGrid_DoubleClick(object sender, EventArgs e)
		{
			if (hitTestInfo == null)
			{
				return;
			}
			if (this.cellDoubleClicked!=null)
			{
				int imageId = GetImageIdAtPoint();
				if (imageId!=-1)
				{
					cellDoubleClicked(this, new ColumnEventArgs(hitTestInfo.Row, hitTestInfo.Column, imageId));
				}
			}
			}

		public void AddBitmap(int id, System.Drawing.Bitmap image)
		{
			// A second call with the same id replaces the stored bitmap.
			images[id]=image;
		}
		}
	}
