/*
 * Previews and prints a Gantt chart by drawing its grid section and chart section onto
 * PrintDocument pages. Both the preview control and pd.Print raise pd_PrintPage, which hands off
 * to DrawPage; firstSelected tells DrawPage whether to render the single page at pageColumn and
 * pageRow for preview or to walk every page across then down for the printer. DrawPage either
 * derives page counts from a fixed scale or the scale from fixed page counts, storing both in
 * pgSettings. The options dialog and zoom list change settings and then invalidate the preview so
 * DrawPage runs again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ProtoTypeGant1
{
	/// <summary>
	/// Summary description for PrintPreviewForm.
	/// </summary>
	public partial class PrintPreviewForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PrintPreviewControl printPreviewControl1;
		private System.Windows.Forms.Button nextpage;
		private System.Windows.Forms.Button prevpage;
		private System.Windows.Forms.Button priorpage;
		private System.Windows.Forms.Button btnNextPage;
		private System.Drawing.Printing.PrintDocument pd;
		private Evverio.Evverio parent;
		private GantControl chart;
		private IGanttGridRenderer renderer;
		private GanttChartControl grid;
		private GanttGridBase model;
	
		/// <summary>
		/// Public so PrintOptionsForm can reuse it for its own page setup button.
		/// </summary>
		public System.Windows.Forms.PageSetupDialog pageSetupDialog;

		public System.Windows.Forms.PrintDialog printDialog;
		private System.Drawing.RectangleF printArea;
		private GanttLayout pgSettings;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnSetup;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnCancel;
		[DllImport("gdi32.dll")] private static extern int GetDeviceCaps(IntPtr hdc, DeviceCapability index);
		/// <summary>
		/// Zero-based position of the page DrawPage draws next; the preview keeps it between
		/// redraws, while printing advances it page by page.
		/// </summary>
		private int pageColumn = 0;
		private int pageRow = 0;
		/// <summary>
		/// True while the preview renders and false only for the duration of pd.Print in
		/// btnPrint_Click; it selects margins, the license check and page advancing in DrawPage.
		/// </summary>
		private bool firstSelected=true;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrintPreviewForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public PrintPreviewForm(Evverio.Evverio parent, GantControl chart,  IGanttGridRenderer renderer, GanttChartControl grid, GanttGridBase model):
			this()
		{
			this.chart = chart;
			this.renderer = renderer;
			this.grid = grid;
			this.model = model;
			this.parent = parent;

			// The same layout object is handed to the grid through its Layout property, so the two
			// share one set of page counts and scales.
			pgSettings = new GanttLayout( chart.DayBarHeight, chart.CaptionHeight, chart.RowHeight, 0 );
			grid.Layout = pgSettings;
			printPreviewControl1.Zoom = 1;
			comboBox1.SelectedItem = "100";
			btnPrint.Enabled = parent.License.Level > 0;
			pd.PrintController = new System.Drawing.Printing.StandardPrintController();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.printPreviewControl1 = new System.Windows.Forms.PrintPreviewControl();
			this.nextpage = new System.Windows.Forms.Button();
			this.prevpage = new System.Windows.Forms.Button();
			this.priorpage = new System.Windows.Forms.Button();
			this.btnNextPage = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnSetup = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pd = new System.Drawing.Printing.PrintDocument();
			this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.SuspendLayout();
			// 
			// printPreviewControl1
			// 
			this.printPreviewControl1.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.printPreviewControl1.AutoZoom = false;
			this.printPreviewControl1.Columns = 1;
			this.printPreviewControl1.Document = this.pd;
			this.printPreviewControl1.Location = new System.Drawing.Point(0, 48);
			this.printPreviewControl1.Name = "printPreviewControl1";
			this.printPreviewControl1.Rows = 1;
			this.printPreviewControl1.StartPage = 0;
			this.printPreviewControl1.Size = new System.Drawing.Size(904, 560);
			this.printPreviewControl1.TabIndex = 0;
			this.printPreviewControl1.Zoom = 1.06;
			// 
			// nextpage
			// 
			this.nextpage.Location = new System.Drawing.Point(408, 608);
			this.nextpage.Name = "nextpage";
			this.nextpage.TabIndex = 2;
			this.nextpage.Text = "Next Page";
			this.nextpage.Visible = false;
			this.nextpage.Click += new System.EventHandler(this.nextpage_Click);
			// 
			// prevpage
			// 
			this.prevpage.Location = new System.Drawing.Point(480, 608);
			this.prevpage.Name = "prevpage";
			this.prevpage.TabIndex = 3;
			this.prevpage.Text = "Next Task";
			this.prevpage.Visible = false;
			this.prevpage.Click += new System.EventHandler(this.prevpage_Click);
			// 
			// priorpage
			// 
			this.priorpage.Location = new System.Drawing.Point(360, 608);
			this.priorpage.Name = "priorpage";
			this.priorpage.TabIndex = 4;
			this.priorpage.Text = "Prior Page";
			this.priorpage.Visible = false;
			this.priorpage.Click += new System.EventHandler(this.priorpage_Click);
			// 
			// btnNextPage
			// 
			this.btnNextPage.Location = new System.Drawing.Point(256, 608);
			this.btnNextPage.Name = "btnNextPage";
			this.btnNextPage.TabIndex = 5;
			this.btnNextPage.Text = "Next Task";
			this.btnNextPage.Visible = false;
			this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
			// 
			// label3
			// 
			this.label3.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.label3.Location = new System.Drawing.Point(352, 616);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(32, 23);
			this.label3.TabIndex = 39;
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// comboBox1
			// 
			this.comboBox1.Items.AddRange(new object[] {
            "180",
            "175",
            "170",
            "165",
            "160",
            "155",
            "150",
            "145",
            "140",
            "135",
            "130",
            "125",
            "120",
            "115",
            "110",
            "105",
            "100",
            "95",
            "90",
            "85",
            "80",
            "75",
            "70",
            "65",
            "60",
            "55",
            "50",
            "45",
            "40",
            "35",
            "30",
            "25",
            "20",
            "15",
            "10"});
			this.comboBox1.Location = new System.Drawing.Point(8, 20);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(72, 21);
			this.comboBox1.TabIndex = 40;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(88, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(24, 16);
			this.label1.TabIndex = 41;
			this.label1.Text = "%";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 24);
			this.label2.TabIndex = 42;
			this.label2.Text = "Zoom";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnSetup
			// 
			this.btnSetup.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btnSetup.Location = new System.Drawing.Point(432, 16);
			this.btnSetup.Name = "btnSetup";
			this.btnSetup.Size = new System.Drawing.Size(80, 24);
			this.btnSetup.TabIndex = 44;
			this.btnSetup.Text = "Page Setup...";
			this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btnPrint.Location = new System.Drawing.Point(520, 16);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.TabIndex = 45;
			this.btnPrint.Text = "Print...";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btnCancel.Location = new System.Drawing.Point(612, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 46;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// pd
			// 
			this.pd.OriginAtMargins = true;
			this.pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);
			this.pd.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.pd_EndPrint);
			this.pd.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.pd_BeginPrint);
			// 
			// printDialog
			// 
			this.printDialog.AllowSelection = true;
			this.printDialog.AllowSomePages = true;
			this.printDialog.Document = this.pd;
			// 
			// PrintPreview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(904, 608);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnSetup);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btnNextPage);
			this.Controls.Add(this.priorpage);
			this.Controls.Add(this.prevpage);
			this.Controls.Add(this.nextpage);
			this.Controls.Add(this.printPreviewControl1);
			this.Name = "PrintPreview";
			this.ShowInTaskbar = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion

	

		private void nextpage_Click(object sender, System.EventArgs e)
		{
			// Moves one page to the left, stopping at column 0; a clamped move returns without
			// redrawing the preview.
			pageColumn = pageColumn - 1;
			if( pageColumn < 0 )
			{
				pageColumn = 0;
				return;
			}
			printPreviewControl1.InvalidatePreview();
		}
		
		private void prevpage_Click(object sender, System.EventArgs e)
		{
			// Moves one page right, limited to PagesAcross - 1 as last computed by DrawPage.
			pageColumn = pageColumn + 1;
			if( pageColumn > pgSettings.PagesAcross-1 )
			{
				pageColumn = pgSettings.PagesAcross-1;
				return;
			}
			printPreviewControl1.InvalidatePreview();
		}

		private void priorpage_Click(object sender, System.EventArgs e)
		{
			pageRow = pageRow - 1;
			if( pageRow < 0 )
			{
				pageRow = 0;
				return;
			}
			printPreviewControl1.InvalidatePreview();
		}

		
		private void btnNextPage_Click(object sender, System.EventArgs e)
		{
			pageRow = pageRow + 1;
			if( pageRow > pgSettings.PagesDown-1 )
			{
				pageRow = pgSettings.PagesDown-1;
				return;
			}
			printPreviewControl1.InvalidatePreview();
		}

		private void UpdateButtons()
		{	
			// Called only when previewing, after DrawPage has recomputed the page counts, so the
			// limits match the page just shown.
			priorpage.Enabled = pageRow > 0;
			btnNextPage.Enabled = pageRow < pgSettings.PagesDown - 1;
			nextpage.Enabled = pageColumn > 0;
			prevpage.Enabled = pageColumn < pgSettings.PagesAcross - 1;
		}

		private void pd_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// The preview draws one page per render and keeps its current position, so page
			// positioning happens only for a real print.
			if(!firstSelected)
			{
				if( pd.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages )
				{
					if( pd.PrinterSettings.ToPage > pgSettings.PagesDown * pgSettings.PagesAcross )
						pd.PrinterSettings.ToPage = pgSettings.PagesDown * pgSettings.PagesAcross;
					// FromPage is one-based and pages run across first: with 3 across, FromPage 5
					// is index 4, column 4 % 3 = 1, row 4 / 3 = 1. A start past the last row falls
					// through to the first page.
					pageColumn = (pd.PrinterSettings.FromPage - 1) % pgSettings.PagesAcross;
					pageRow = (pd.PrinterSettings.FromPage - 1) / pgSettings.PagesAcross;
					if( pageRow < pgSettings.PagesDown )
						return;
				}
				pageColumn = 0;
				pageRow = 0;
			}
		}

		private void pd_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Resets the position after a real print so the preview starts again from the first
			// page.
			if(!firstSelected)
			{
				pageColumn = 0;
				pageRow = 0;
			}
		}

		private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			DrawPage( e, firstSelected, parent.License.Level );
		}
		
		/// <summary>
		/// Page order runs across first: page number = pageColumn + pageRow * PagesAcross + 1.
		/// For example, 3 across by 2 down gives 6 pages, and column 1, row 1 is page 5.
		/// </summary>
		public void DrawPage( System.Drawing.Printing.PrintPageEventArgs ev, bool firstsel, int license)
		{	
			Graphics grph = ev.Graphics;
			grph.PageUnit = GraphicsUnit.Pixel;
			if( !firstsel && license < 1 )
			{
				MessageBox.Show("The current license doesn't allow printing.", "License Issue");
				ev.HasMorePages = false;
				return;
			}
			// Preview uses the margin bounds as given; printing shifts them by the printer's
			// physical offset, and the result then passes through GanttView.ClipArea before
			// becoming printArea.
			System.Drawing.RectangleF rect = GetMargins(ev, firstsel);
			rect = GanttView.ClipArea(grph, System.Drawing.Rectangle.Truncate(rect));
			printArea = rect;
			pgSettings.GridSectionWidth = grid.ComputeTotalWidth();
			if( pgSettings.Mode == GanttViewMode.Compact )
			{
				float width = (float)pgSettings.GridSectionWidth + (float)chart.GetTotalWidth();
				width = width * pgSettings.ScaleX;
				// Compact (overview) mode derives the page counts from the fixed scale. For example,
				// a scaled width of 2500 on a 1000-wide area gives Ceiling(2.5) = 3 pages across.
				if( width > printArea.Width )
				{
					double pt = System.Math.Ceiling((double)(width / printArea.Width));
					pgSettings.PagesAcross = int.Parse(pt.ToString());
				}
				else
				{
					pgSettings.PagesAcross = 1;
				}
				float gheight = pgSettings.CaptionHeight + pgSettings.DayBarHeight + model.VisibleList.Count * pgSettings.DataRowHeight;
				gheight = gheight * pgSettings.ScaleY;
				if( gheight > printArea.Height )
				{
					double pt = System.Math.Ceiling((double)(gheight / printArea.Height));
					pgSettings.PagesDown = int.Parse(pt.ToString());
				}
				else
				{
					pgSettings.PagesDown = 1;
				}
			}
			else
			{
				// Detailed mode fixes the page counts and derives the scale: 2 pages across a
				// 1000-wide area for a 4000-wide chart gives ScaleX = 2 * 1000 / 4000 = 0.5.
				float totalWidth = (float)pgSettings.GridSectionWidth + (float)chart.GetTotalWidth();
				float scale = pgSettings.PagesAcross * printArea.Width / totalWidth;
				pgSettings.ScaleX = scale;
				// When set ("Fit To Page"), ScaleY equals ScaleX so the aspect ratio is kept;
				// otherwise the height is stretched to fill PagesDown pages.
				if( pgSettings.FitToPage )
				{
					pgSettings.ScaleY = scale;
				}
				else
				{
					float totalHeight = pgSettings.CaptionHeight + pgSettings.DayBarHeight + model.VisibleList.Count * pgSettings.DataRowHeight;
					pgSettings.ScaleY = pgSettings.PagesDown * printArea.Height / totalHeight;
				}
			}

			grph.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height); 
			// Mono's libgdiplus shifts a clip by the transform in force when a graphics container
			// begins, which would cut the page's top and left away; there the page goes unclipped.
			if( Type.GetType("Mono.Runtime") == null )
				grph.SetClip(rect);
			grph.TranslateTransform(rect.X, rect.Y);
			System.Drawing.Rectangle bounds = new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
			label3.Text = string.Format("{0} by {1}", pgSettings.PagesAcross, pgSettings.PagesDown);
			if( firstsel )
			{
				this.Text = string.Format("Print Preview - Page {0} of {1}", pageColumn + pageRow * pgSettings.PagesAcross + 1, pgSettings.PagesAcross * pgSettings.PagesDown);
				UpdateButtons();
			}
			// The container keeps the scale and the grid-width shift local to this page;
			// EndContainer restores the plain page transform.
			System.Drawing.Drawing2D.GraphicsContainer container = grph.BeginContainer();
			grph.ScaleTransform(pgSettings.ScaleX, pgSettings.ScaleY);
			grid.PaintPage(ref grph, pageColumn, pageRow, bounds, chart.StartDate, chart.EndDate);
			// This shift comes after ScaleTransform, so the chart starts at the grid's width
			// measured in unscaled layout units.
			grph.TranslateTransform(pgSettings.GridSectionWidth, 0);
			renderer.PrintDrawGant(chart, pgSettings, ref grph, bounds, pgSettings.DataRowHeight, pgSettings.DayBarHeight, pgSettings.CaptionHeight, pageColumn, pageRow, chart.StartDate, chart.EndDate, chart.DayWidth);
			grph.EndContainer(container);

			if( firstsel )
			{
				ev.HasMorePages = false;
				return;
			}
			// Printing advances across first, then wraps to the next row; past the last row the
			// job ends.
			pageColumn = pageColumn + 1;
			if( pageColumn >= pgSettings.PagesAcross )
			{
				pageColumn = 0;
				pageRow = pageRow + 1;
			}
			if( pageRow >= pgSettings.PagesDown )
			{
				ev.HasMorePages = false;
				return;
			}
			// The next page's zero-based index is compared with the one-based ToPage: with ToPage
			// 4, after page 4 is drawn the index is 4 and printing stops.
			if( pd.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages
				&& pageColumn + pgSettings.PagesAcross * pageRow >= pd.PrinterSettings.ToPage )
			{
				ev.HasMorePages = false;
				return;
			}
			ev.HasMorePages = true;
		}
		
		/// <summary>
		/// Returns the page bounds when isFull is set; otherwise maps the visible clip size from
		/// page to device units, then to hundredths of an inch by multiplying by 100 and dividing
		/// by the resolution.
		/// </summary>
		private static System.Drawing.Rectangle GetScaledGfxBounds(System.Drawing.Printing.PrintPageEventArgs ev, bool isFull)
		{
			if(isFull)
				return ev.PageBounds;
			else
			{
				System.Drawing.Graphics grph = ev.Graphics;
				System.Drawing.RectangleF r = grph.VisibleClipBounds;
				System.Drawing.PointF[] pts = new PointF[] {new PointF(r.Size.Width,r.Size.Height)};
				ev.Graphics.TransformPoints( System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.Page, pts);

				int horz = 0;
				int vert = 0;
				foreach(PointF pf in pts)
				{
					horz = (int)(pf.X*100/ev.Graphics.DpiX);
					vert = (int)(pf.Y*100/ev.Graphics.DpiY);
				}
				return new System.Drawing.Rectangle(0,0,horz,vert);
			}	
		}
		
		private static System.Drawing.Rectangle GetMargins(System.Drawing.Printing.PrintPageEventArgs ev, bool isFull)
		{
			if(isFull)
			{
				return ev.MarginBounds;
			}
			else
			{
				int offsetX = 0;
				int offsetY = 0;
				// GetHdc locks the Graphics, so the handle is released in finally before the
				// Graphics is used again.
				IntPtr hdc = ev.Graphics.GetHdc();
				try
				{
					offsetX = GetDeviceCaps(hdc, DeviceCapability.PhysicalOffsetX);
					offsetY = GetDeviceCaps(hdc, DeviceCapability.PhysicalOffsetY);
				}
				finally
				{
					ev.Graphics.ReleaseHdc(hdc);
				}
				System.Drawing.Rectangle marginBounds = ev.MarginBounds;
				int Xdpi = (int)ev.Graphics.DpiX;
				int Ydpi = (int)ev.Graphics.DpiY;
				// GetDeviceCaps gives the offsets in device pixels; they are turned into
				// hundredths of an inch to match MarginBounds, e.g. 50 pixels at 600 dpi gives 50
				// * 100 / 600 = 8 with integer division.
				marginBounds.Offset(-offsetX*100/Xdpi, -offsetY*100/Ydpi);
				return marginBounds;
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Items are whole percentages, so "100" gives a zoom of 1.0 and "25" gives 0.25.
			double z = double.Parse(comboBox1.SelectedItem.ToString());
			z=z/100;
			printPreviewControl1.Zoom = z;
			printPreviewControl1.InvalidatePreview();
		}

		private void btnSetup_Click(object sender, System.EventArgs e)
		{
			PrintOptionsForm psd = new PrintOptionsForm(this, pd);
			psd.Mode = pgSettings.Mode;
			if( pgSettings.Mode == GanttViewMode.Compact )
			{
				// ScaleX is stored as a fraction and shown as a truncated percentage: 0.755
				// becomes 75.
				psd.ScalePercent = (int)(pgSettings.ScaleX * 100);
			}
			else
			{
				psd.Columns = pgSettings.PagesAcross;
				psd.Rows = pgSettings.PagesDown;
			}
			psd.FitToPage = pgSettings.FitToPage;
			if( psd.ShowDialog() != DialogResult.Cancel)
			{
				// The dialog's percentage is copied to both scales and divided by 100 below, so 75
				// becomes 0.75. In Detailed mode DrawPage recomputes both scales; in Compact mode
				// it recomputes the page counts instead.
				pgSettings.ScaleX = psd.ScalePercent;
				pgSettings.ScaleY = psd.ScalePercent;
				pgSettings.Mode = psd.Mode;
				pgSettings.PagesAcross = psd.Columns;
				pgSettings.PagesDown = psd.Rows;
				pgSettings.FitToPage = psd.FitToPage;
				pgSettings.ScaleY = pgSettings.ScaleY/100;
				pgSettings.ScaleX = pgSettings.ScaleX/100;
				pageColumn = 0;
				pageRow = 0;
				pgSettings.FitToPage = psd.FitToPage;

				printPreviewControl1.InvalidatePreview();
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			psd.Dispose();
		}

		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			if( parent.License.Level > 0 )
			{
				pd.DocumentName = System.IO.Path.GetFileName(parent.FileName);
				// The range 1 to PagesAcross * PagesDown lets the print dialog offer page
				// selection; the counts are those from the last DrawPage.
				pd.PrinterSettings.MinimumPage = 1;
				pd.PrinterSettings.FromPage = pd.PrinterSettings.MinimumPage;
				pd.PrinterSettings.MaximumPage = pgSettings.PagesAcross * pgSettings.PagesDown;
				pd.PrinterSettings.ToPage = pd.PrinterSettings.MaximumPage;
				if( printDialog.ShowDialog() == DialogResult.OK)
				{ 
					// Print runs synchronously, so firstSelected is false for every PrintPage of
					// this job and true again for later preview redraws.
					firstSelected = false;
					pd.Print(); 
					firstSelected = true;
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		public System.Drawing.Printing.PrintDocument Document
		{
			set
			{
				pd = value;
			}
		}

		public IGanttGridRenderer Renderer
		{
			set
			{
				renderer = value;
			}
		}

		/// <summary>
		/// Indices for GDI's GetDeviceCaps that return the distance, in device pixels, from the
		/// paper edge to the printable area.
		/// </summary>
		private enum DeviceCapability : int
		{
			PhysicalOffsetX = 112,
			PhysicalOffsetY = 113,
		}
	}

	
}
