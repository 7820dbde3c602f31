/*
 * Draws a scrollable Gantt chart inside a Windows Forms control and lays it out on pages for
 * printing. A data source is attached with SetProjectData, and its RowChanged notification drives
 * the refresh. Each refresh aligns the view range to Mondays, hands the cleared Tasks list to the
 * current renderer's UpdateView, resizes the scroll bars and repaints. Each paint shifts the
 * graphics by the scroll offsets, then draws the background, the renderer's grid, the task shapes,
 * the dependency links, the renderer's caption and a hover tooltip, in that order. Mouse moves
 * fill VisibleTasks with the items under the pointer, which both the tooltip and the selected
 * highlighting read. For printing, the page-count methods hand pagesAcross to the renderer by ref,
 * and PrintPage then draws one page per call, advancing across and then down.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text;

namespace ProtoTypeGant1
{
    /// <summary>
    /// The drawing steps DrawGraphics, DrawCells, DrawConstraints, DrawToolTip, UpdateView and
    /// UpdateScrollBars are virtual and read the protected fields below, so a subclass can replace
    /// a single layer and keep the rest.
    /// </summary>
    public class GantControl : UserControl
    {
        #region variables
        /// <summary>
        /// Shared by every instance. DrawToolTip both measures and draws its text with this font,
        /// so the box it sizes matches the text it draws.
        /// </summary>
        private static readonly Font TooltipFont = new Font("Tahoma", 8, FontStyle.Regular);
        // 290 = size of printable are in landscape mode
        private const int LandscapePrintableWidth = 290;
        /// <summary>
        /// The horizontal value is a pixel offset, while the vertical value counts rows. Wherever
        /// the vertical value becomes pixels (OnPaint, DrawToolTip, OnGanttMouseMove) it is
        /// multiplied by RowBandHeight, so value 4 with 15-pixel rows is 60 pixels.
        /// </summary>
        protected VScrollBar VerticalScrollBar;
        protected HScrollBar HorizontalScrollBar;

        /// <summary>
        /// Backs the Scroll event declared below. Only VerticalScrollBar_Scroll invokes it, and
        /// OnGanttMouseWheel reaches that method, so horizontal scrolling never raises it.
        /// </summary>
        private ScrollEventHandler scrollHandler;

        /// <summary>
        /// Together with DayBandHeight this sets the header height: the print header cells and the
        /// first printed row sit at their sum, 45 pixels with the defaults.
        /// </summary>
        protected int CaptionBandHeight = 30;
        protected int DayBandHeight = 15;

        /// <summary>
        /// Pixels per chart row. It converts vertical scroll values to pixels, sets the grid height
        /// in DrawGraphics, and divides Height to give the vertical LargeChange.
        /// </summary>
        protected int RowBandHeight = 15;
        protected int PendingOffset = 200;

        protected Color CellTextBaseColor = Color.Gray;
        protected Color CaptionFillColor = Color.White;
        protected Color CaptionGradientColor = Color.Gainsboro;

        protected Color CaptionForeColor = Color.White;
        protected Color GridBaseColor = Color.Silver;
        protected Color DayLineBaseColor = Color.WhiteSmoke;
        protected Color WeekLineBaseColor = Color.Gainsboro;
        protected Color ControlBackColor = Color.Silver;
        protected Color GanttFillColor = Color.White;
        protected Color AlternateFillColor = Color.WhiteSmoke;
        /// <summary>
        /// DrawTask blends these two in a vertical gradient for a task that is not under the
        /// pointer.
        /// </summary>
        protected Color TaskFillColor = Color.Gray;
        protected Color TaskGradientColor = Color.White;
        /// <summary>
        /// Although named for text, this is the solid fill DrawTask, DrawSummaryBar and
        /// DrawMilestone use for an item under the pointer.
        /// </summary>
        protected Color TaskTextBaseColor = Color.Black;
        /// <summary>
        /// Draws task outlines and the progress strip, and fills summary bars that are not under
        /// the pointer.
        /// </summary>
        protected Color TaskBorderBaseColor = Color.Black;
        protected Color WeekendFillColor = Color.Gainsboro;
        protected Color MilestoneFillColor = Color.Black;
        protected Color VerticalLineBaseColor = Color.Black;
        protected Color WeekendLineBaseColor = Color.Black;

        /// <summary>
        /// ReceiveNotification and the StartDate/EndDate setters keep both dates on Mondays, moving
        /// the start back and the end forward. The day count between them sizes the horizontal
        /// scroll range.
        /// </summary>
        protected DateTime ViewStartDate;
        protected DateTime ViewEndDate;

        /// <summary>
        /// Pixels per day per grid division. For example, 28 days at width 15 with one division
        /// give a horizontal maximum of 420.
        /// </summary>
        protected int DayBandWidth = 15;
        /// <summary>
        /// Last pointer position in client coordinates, before scroll offsets are added. The
        /// tooltip fit test uses these raw values.
        /// </summary>
        protected int MouseX = 0;
        protected int MouseY = 0;

        /// <summary>
        /// FillWeekendsEnabled and FillGridLinesEnabled are passed to the renderer's DrawGrid on
        /// every paint.
        /// </summary>
        protected bool FillWeekendsEnabled = false;
        protected bool FillVerticalLinesEnabled = false;
        protected bool FillGridLinesEnabled = true;

        /// <summary>
        /// Null until SetProjectData runs. DrawGraphics and UpdateScrollBars catch the exception
        /// its absence causes, and DrawConstraints checks for null before reading links.
        /// </summary>
        protected GanttDataSource ProjectSource;
        /// <summary>
        /// Placements, each pairing a task with its Bounds in chart coordinates.
        /// ReceiveNotification clears the list and passes it to the renderer. Cell drawing, link
        /// lookup, hit testing and the printed task table all walk it.
        /// </summary>
        protected ItemCollection Tasks;
        /// <summary>
        /// Items whose Bounds held the pointer at the last mouse move. Membership marks an item as
        /// selected for drawing, and the first member feeds the tooltip.
        /// </summary>
        protected ItemCollection VisibleTasks = new ItemCollection();

        /// <summary>
        /// Recomputed from the horizontal scroll value at the start of every DrawGraphics.
        /// DrawCells skips tasks that fall outside this range.
        /// </summary>
        protected DateTime ClipStartDate;
        protected DateTime ClipEndDate;
        protected DateTime PrintStartDate;
        protected DateTime PrintEndDate;


        protected int PageIndex;
        /// <summary>
        /// Both are reset to 0 at each paint. WeeksRendered appears in the test metrics.
        /// </summary>
        protected int ColumnCount = 0;
        protected int WeeksRendered = 0;

        /// <summary>
        /// Loaded on first use by DrawWatermark and kept for later paints.
        /// </summary>
        protected Bitmap WatermarkImage;

        protected Pen GridPen;
        protected SolidBrush CaptionTextBrush;
        protected Pen WeekLinePen;
        protected Pen DayLinePen;
        protected SolidBrush MetricsBrush;
        /// <summary>
        /// DrawTestMetrics draws the text built on its previous call before rebuilding it, so the
        /// first draw each call shows the earlier values.
        /// </summary>
        private System.Text.StringBuilder metricsText;

        // For Printing
        // current x offset from where every thing is
        private int printOffsetX = 0;
        // Number of pages to print, pages across times pages down; GetPagesAcross and
        // GetPagesDown set it.
        public int TotalPages = 0;
        // The page that PrintPage prints next: its column (counted across) and its row (counted
        // down), both from 0; reset to 0 before the first page.
        public int CurrentPageColumn = 0;
        public int CurrentPageRow = 0;


        // Number of pages across, set by GetPagesAcross.
        private int pagesAcross=0;
        // Number of pages down, set by GetPagesDown.
        private int pagesDown = 0;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Fills the 17-pixel square where the two scroll bars meet in the bottom-right corner.
        /// </summary>
        protected Button ActionButton;
        /// <summary>
        /// Starts as GanttChart in the constructor. UseStandardRenderer, UseAlternateRenderer and
        /// UseCompactRenderer swap it, and every grid, caption, layout and page call goes through
        /// it.
        /// </summary>
        private IGanttGridRenderer renderer;
        #endregion

        #region Events
       /// <summary>
       /// Hides UserControl.Scroll with its own handler list, so subscribers hear only the vertical
       /// bar and the mouse wheel, not the base control's scrolling.
       /// </summary>
       public new event ScrollEventHandler Scroll
        {
            add
            {
                scrollHandler += value;
            }
            remove
            {
                scrollHandler -= value;
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because it creates the scroll bars. It attaches the
        /// Resize handler only after setting Size, so UpdateScrollBars does not run there before
        /// renderer is assigned.
        /// </summary>
        public GantControl()
        {
            InitializeComponent();
            InitializePens();
            renderer = new GanttChart();
            Tasks = new ItemCollection();
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.VerticalScrollBar = new System.Windows.Forms.VScrollBar();
            this.HorizontalScrollBar = new System.Windows.Forms.HScrollBar();
            this.ActionButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.Size = new System.Drawing.Size(512, 488);
            // 
            // VerticalScrollBar
            // 
            this.VerticalScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.VerticalScrollBar.Location = new System.Drawing.Point(495, 0);
            this.VerticalScrollBar.Name = "VerticalScrollBar";
            this.VerticalScrollBar.Size = new System.Drawing.Size(17, 471);
            this.VerticalScrollBar.TabIndex = 0;
            this.VerticalScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.VerticalScrollBar_Scroll);
            // 
            // HorizontalScrollBar
            // 
            this.HorizontalScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.HorizontalScrollBar.Location = new System.Drawing.Point(0, 471);
            this.HorizontalScrollBar.Name = "HorizontalScrollBar";
            this.HorizontalScrollBar.Size = new System.Drawing.Size(495, 17);
            this.HorizontalScrollBar.TabIndex = 1;
            this.HorizontalScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HorizontalScrollBar_Scroll);
            // 
            // ActionButton
            // 
            this.ActionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ActionButton.Location = new System.Drawing.Point(495, 471);
            this.ActionButton.Name = "ActionButton";
            this.ActionButton.Size = new System.Drawing.Size(17, 17);
            this.ActionButton.TabIndex = 2;
            // 
            // GantControl
            // 
            this.Controls.Add(this.ActionButton);
            this.Controls.Add(this.HorizontalScrollBar);
            this.Controls.Add(this.VerticalScrollBar);
            this.Name = "GantControl";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnGanttMouseMove);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnGanttMouseWheel);
            this.Resize += new System.EventHandler(this.GantControl_Resize);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A new Width or Height changes both LargeChange values, so the scroll ranges are
        /// recalculated on every resize.
        /// </summary>
        private void GantControl_Resize(object sender, EventArgs e)
        {
            UpdateScrollBars();
        }

        /// <summary>
        /// Scrolls the drawing by the scroll bars, across in pixels and down in whole rows, the
        /// offsets the tooltip and the mouse hit test use.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole control is drawn; without this Mono's libgdiplus drops what is drawn in a
            // container, such as the tooltip, once the graphics are both clipped and scrolled.
            e.Graphics.ResetClip();
            // Everything after this draws in chart coordinates. With a horizontal value of 300 and
            // a vertical value of 4 at 15-pixel rows, the chart shifts by (-300, -60).
            e.Graphics.TranslateTransform(-HorizontalScrollBar.Value, -VerticalScrollBar.Value * RowBandHeight);
            // e.ClipRectangle is still in client coordinates; the translation above does not
            // change it.
            DrawGraphics(e.Graphics, e.ClipRectangle);
            base.OnPaint(e);
        }

        #region Paint
        /// <summary>
        /// The pens and brush are built from the color fields once, at construction.
        /// </summary>
        private void InitializePens()
        {
            GridPen = new Pen(new SolidBrush(GridBaseColor), 1);
            WeekLinePen = new Pen(new SolidBrush(WeekLineBaseColor), 1);
            CaptionTextBrush = new SolidBrush(CaptionForeColor);
            DayLinePen = new Pen(new SolidBrush(DayLineBaseColor), 1);
        }

        /// <summary>
        /// The horizontal maximum is the view's days times DayBandWidth times the renderer's grid
        /// divisions. For example, two Monday-aligned weeks give 14 × 15 × 1 = 210.
        /// </summary>
        public virtual void UpdateScrollBars()
        {
            // First Calculat Horizonatal Settings for Gantt
            HorizontalScrollBar.Maximum = (int)(ViewEndDate.Subtract(ViewStartDate).Days * DayBandWidth * renderer.GetGridDivisions());

            // One page click moves by the control's full width in pixels.
            HorizontalScrollBar.LargeChange = Width;
            HorizontalScrollBar.Minimum = 0;

            // Second Calclate Vertical Settings for Gantt

            VerticalScrollBar.Minimum = 0;
            // When ProjectSource is null, or RowHeight is 0, the exception is swallowed and the
            // vertical bar keeps its earlier Maximum and LargeChange.
            try
            {
                // Two rows beyond the visible list leave room at the bottom, for example 40 rows
                // give a maximum of 42.
                VerticalScrollBar.Maximum = ProjectSource.VisibleList.Count + 2;
                VerticalScrollBar.SmallChange = 1;
                // The number of whole rows that fit in the control. For example, 488 / 15 = 32.
                VerticalScrollBar.LargeChange = Height / RowHeight;

            }
            catch
            { }
        }
        /// <summary>
        /// Passes the current data, the view range and the band sizes to the renderer, together
        /// with the Tasks list it lays out. SetProjectData and ReceiveNotification call it.
        /// </summary>
        protected virtual void UpdateView()
        {
            renderer.UpdateView(ProjectSource, Tasks, ViewStartDate, ViewEndDate, RowBandHeight, DayBandWidth, CaptionBandHeight, DayBandHeight);

        }
        /// <summary>
        /// Painting order matters, because each later layer covers the earlier ones. Links lie over
        /// bars, the caption covers anything scrolled beneath it, and the tooltip is drawn last so
        /// it stays on top.
        /// </summary>
        public virtual void DrawGraphics(Graphics g, Rectangle clipRect)
        {
            // define what is visible
            ClipStartDate = renderer.GetClipDate(HorizontalScrollBar.Value, DayBandWidth, ViewStartDate);
            ClipEndDate = renderer.GetClipEndDate(ClipStartDate, Width, DayBandWidth);
            // cal the global vars      
            WeeksRendered = 0;
            ColumnCount = 0;

            // visible rows
            int rowCount;
            try
            {
                // With no data source attached, the grid is drawn with zero data rows.
                rowCount = ProjectSource.RowCount;
            }
            catch
            {

                rowCount = 0;
            }
            // The extra row is row 0. For example, 10 data rows become 11, and at 15 pixels the
            // grid is 165 tall.
            rowCount++;  // this is for row 0 

            int gridHeight = rowCount * RowBandHeight;

            // clear background
            ClearBackground(g, clipRect);

            // draw Graph
            renderer.DrawGrid(g, clipRect, gridHeight, ClipStartDate, ClipEndDate, rowCount, ViewStartDate, DayBandWidth, GanttFillColor, CaptionBandHeight, DayBandHeight, AlternateFillColor, RowBandHeight, Width, FillGridLinesEnabled, WeekendLineBaseColor, FillWeekendsEnabled, WeekendFillColor, VerticalLineBaseColor, WeekLinePen);

            // draw cells
            DrawCells(g, clipRect);

            DrawConstraints(g, clipRect);
            renderer.DrawCaption(g, clipRect, ClipStartDate, ClipEndDate, ViewStartDate, ViewEndDate, DayBandWidth, WeekLinePen, GridPen, CaptionHeight, DayBandHeight, CaptionFillColor, CaptionGradientColor, CaptionTextBrush);
            DrawToolTip(g, clipRect);
        }

        /// <summary>
        /// Draws only placements that can touch the visible date range, choosing the shape by task
        /// type and highlighting the items under the pointer.
        /// </summary>
        protected virtual void DrawCells(Graphics g, Rectangle clipRect)
        {
            bool selected;
            foreach (ItemPlacement item in Tasks)
            {
                // Allows a week of slack past the right edge. With ClipEndDate on 10 March, a task
                // starting 16 March is still drawn, but one starting 18 March is skipped.
                if (item.Task.Start > ClipEndDate.AddDays(7)) continue;

                if (item.Task.Finish < ClipStartDate) continue;
                // A task counts as selected when it is one of the items under the pointer.
                selected = ContainsTask(item);

                switch (item.Task.Type)
                {
                    case RowKind.MileStone:
                        DrawMilestone(g, item.Bounds, selected);
                        break;
                    case RowKind.Header:
                        DrawSummaryBar(g, item, selected);
                        break;
                    default:
                        DrawTask(g, item, selected);
                        break;          
                }
            }
            
        }
        /// <summary>
        /// Called in the main paint loop.
        /// </summary>
        public virtual void DrawConstraints(Graphics g, Rectangle clipRect)
        {
            if (ProjectSource == null || ProjectSource.Links == null)
                return;

            // A link is drawn only when both of its tasks have a placement in Tasks, and link
            // types other than the four below draw nothing.
            foreach (ITaskRelation link in ProjectSource.Links)
            {
                // Horizontal clearance, in pixels, between a bar and the connector's turn.
                const int gap = 5;
                Pen linkPen = Pens.Blue;

                ItemPlacement fromItem = Tasks.FindByKey(link.Task1UniqueID);
                if (fromItem == null) continue;
                ItemPlacement toItem = Tasks.FindByKey(link.Task2UniqueID);
                if (toItem == null) continue;

                switch (link.Type)
                {
                    case ItemType.Standard:
                        DrawFinishToFinishLink(g, linkPen, fromItem, toItem, gap);
                        break;
                    case ItemType.Summary:
                        DrawFinishToStartLink(g, linkPen, fromItem, toItem, gap);
                        break;
                    case ItemType.Blank:
                        DrawStartToFinishLink(g, linkPen, fromItem, toItem, gap);
                        break;
                    case ItemType.Inline:
                        // Start-to-start connectors use 10 pixels of clearance instead of 5.
                        DrawStartToStartLink(g, linkPen, fromItem, toItem, gap+5);
                        break;

                }
            }
        }

        /// <summary>
        /// Draws a boxed description of the first item under the pointer next to the cursor,
        /// below-right if it fits and otherwise above-left.
        /// </summary>
        protected virtual void DrawToolTip(Graphics g, Rectangle logClip)
        {
            ItemPlacement item = null;

            foreach (ItemPlacement firstItem in VisibleTasks)
            {
                item = firstItem;
                break;//Take 1st 
            }

            // The loop above leaves item null when nothing is under the pointer, so the method
            // returns here before any use of it.
            if (VisibleTasks.Count <= 0)
                return;

            // define other vars
            // first the box
            int x, y;

            const int offset = 20;

                // The graphics are already shifted by the scroll offsets, so the cursor position
                // has those offsets added back to land under the pointer.
                x = MouseX + HorizontalScrollBar.Value;
                y = MouseY + VerticalScrollBar.Value * RowBandHeight;

                GraphicsContainer container = g.BeginContainer();
                
                
                StringBuilder sb = new StringBuilder();
                Brush b = Brushes.Black;


                switch (item.Task.Type)
                {
                    case RowKind.MileStone:
                        sb.Append("Milestone\r\n");
                        break;
                    case RowKind.Header:
                        sb.Append("Summary\r\n");
                        break;
                    default:
                        sb.Append("Task\r\n");
                        break;

                }

                sb.Append(string.Format("Task: {0}\r\n", item.Task.TaskName));
                // The "ddd" format gives the abbreviated day name in the current culture, followed
                // by the short date.
                sb.Append(string.Format("Start: {0}\r\n", item.Task.Start.ToString("ddd") + " " + item.Task.Start.ToShortDateString()));
                sb.Append(string.Format("Finish: {0}\r\n", item.Task.Finish.ToString("ddd") + " " + item.Task.Finish.ToShortDateString()));



                SizeF measure = g.MeasureString(sb.ToString(), TooltipFont);
                
                
                
                int width = (int)measure.Width;
                int height = (int)measure.Height;


                // The fit test uses client coordinates (MouseX, MouseY), while drawing uses the
                // scrolled x and y. For example, with a 512-wide control, a 150-wide box and the
                // mouse at x 400, 420 + 150 passes the edge, so the above-left placement at x 230
                // is tried.
                if (ClientRectangle.Contains(new Rectangle(MouseX + offset, MouseY + offset, width, height)))
                {                    
                    Rectangle rect = new Rectangle(x + offset, y + offset, width, height);
                    // Adds 2 pixels of padding on each side around the text, which is still drawn
                    // at the unpadded corner.
                    rect.Inflate(2, 2);
                    g.FillRectangle(Brushes.Cornsilk, rect);
                    g.DrawRectangle(Pens.Black, rect);
                    g.DrawString(sb.ToString(), TooltipFont, b, new Point(x + offset, y + offset));
                }
                else
                {
                    // If neither placement fits inside the client rectangle, no tooltip is drawn.
                    if (ClientRectangle.Contains(new Rectangle(MouseX - width - offset, MouseY - height - offset, width, height)))
                    {
                        Rectangle rect = new Rectangle(x - width - offset, y - height - offset, width, height);
                        rect.Inflate(2, 2);
                        g.FillRectangle(Brushes.Cornsilk, rect);
                        g.DrawRectangle(Pens.Black, rect);
                        g.DrawString(sb.ToString(), TooltipFont, b, new Point(x - width - offset, y - height - offset));
                    }
                }

                g.EndContainer(container);
        }

        /// <summary>
        /// Route: out 10 pixels left of the predecessor's start, then vertically to 5 pixels above
        /// the successor, then right past the successor's finish, then down to its middle, ending
        /// in a left-pointing arrow at its right edge.
        /// </summary>
        private void DrawStartToFinishLink(Graphics c, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap)
        {
            int leftOffset = 2 * gap;
            int rightOffset = 0;
            int rise = 5;

            // The return leg clears the later of the two right edges. For example, with from.Right
            // 100 and to.Right 160 the offset is 70, so the turn sits at x 230. When to.Right is
            // less than 10 beyond from.Right, the offset is a flat 10.
            if (toItem.Bounds.Right - fromItem.Bounds.Right >= 2 * gap)
                rightOffset = toItem.Bounds.Right - fromItem.Bounds.Right + 2 * gap;
            else
                rightOffset = 2 * gap;

            // Vertical middle of each bar. For example, Top 30 and Height 11 give Bottom 41 and a
            // middle of 36.
            int fromMiddle = fromItem.Bounds.Bottom - fromItem.Bounds.Height / 2;
            int toMiddle = toItem.Bounds.Bottom - toItem.Bounds.Height / 2;

            c.DrawLine(pen, new Point(fromItem.Bounds.Left, fromMiddle), new Point(fromItem.Bounds.Left - leftOffset, fromMiddle));
            c.DrawLine(pen, new Point(fromItem.Bounds.Left - leftOffset, fromMiddle), new Point(fromItem.Bounds.Left - leftOffset, toItem.Bounds.Top - rise));
            c.DrawLine(pen, new Point(fromItem.Bounds.Left - leftOffset, toItem.Bounds.Top - rise), new Point(toItem.Bounds.Right + rightOffset, toItem.Bounds.Top - rise));
            c.DrawLine(pen, new Point(toItem.Bounds.Right + rightOffset, toItem.Bounds.Top - rise), new Point(toItem.Bounds.Right + rightOffset, toMiddle));
            c.DrawLine(pen, new Point(toItem.Bounds.Right + rightOffset, toMiddle), new Point(toItem.Bounds.Right, toMiddle));

            DrawLeftArrow(c, new Point(toItem.Bounds.Right, toMiddle), pen.Color);
        }

        /// <summary>
        /// Route: right from the predecessor's finish, vertically to the successor's middle, then
        /// back left to its finish, with a left arrow.
        /// </summary>
        private void DrawFinishToFinishLink(Graphics c, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap)
        {
            int rightOffset = 0;

            // For example, with from.Right 100 and to.Right 104 the difference of 4 is under 10,
            // so the vertical sits at 110. With to.Right 160 the offset is 70, so the vertical
            // sits at 170, 10 past the successor.
            if (toItem.Bounds.Right - fromItem.Bounds.Right < 2 * gap)
                rightOffset = 2 * gap;
            else
                rightOffset = toItem.Bounds.Right - fromItem.Bounds.Right + 2 * gap;

            int fromMiddle = fromItem.Bounds.Bottom - fromItem.Bounds.Height / 2;
            int toMiddle = toItem.Bounds.Bottom - toItem.Bounds.Height / 2;

            c.DrawLine(pen, new Point(fromItem.Bounds.Right, fromMiddle), new Point(fromItem.Bounds.Right + rightOffset, fromMiddle));
            c.DrawLine(pen, new Point(fromItem.Bounds.Right + rightOffset, fromMiddle), new Point(fromItem.Bounds.Right + rightOffset, toMiddle));
            c.DrawLine(pen, new Point(fromItem.Bounds.Right + rightOffset, toMiddle), new Point(toItem.Bounds.Right, toMiddle));

            DrawLeftArrow(c, new Point(toItem.Bounds.Right, toMiddle), pen.Color);
        }

        /// <summary>
        /// Route: right from the predecessor's finish, then vertically to the successor's top edge,
        /// ending in a down arrow.
        /// </summary>
        private void DrawFinishToStartLink(Graphics c, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap)
        {
            int rightOffset = 0;

            // The vertical lands on the successor's start when there is room. With from.Right 100
            // and to.Left 130, it drops at 130. With to.Left 102 the gap is under 5, so it drops
            // at 105.
            if (toItem.Bounds.Left - fromItem.Bounds.Right >= gap)
                rightOffset = toItem.Bounds.Left - fromItem.Bounds.Right;
            else
                rightOffset = gap;

            int fromMiddle = fromItem.Bounds.Bottom - fromItem.Bounds.Height / 2;

            c.DrawLine(pen, new Point(fromItem.Bounds.Right, fromMiddle), new Point(fromItem.Bounds.Right + rightOffset, fromMiddle));
            c.DrawLine(pen, new Point(fromItem.Bounds.Right + rightOffset, fromMiddle), new Point(fromItem.Bounds.Right + rightOffset, toItem.Bounds.Top));

            DrawDownArrow(c, new Point(fromItem.Bounds.Right + rightOffset, toItem.Bounds.Top), pen.Color);
        }

        /// <summary>
        /// Route: left of the predecessor's start by gap (10 from DrawConstraints), vertically to
        /// the successor's middle, then right into its start, with a right arrow.
        /// </summary>
        private void DrawStartToStartLink(Graphics c, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap)
        {
            int fromMiddle = fromItem.Bounds.Bottom - fromItem.Bounds.Height / 2;
            int toMiddle = toItem.Bounds.Bottom - toItem.Bounds.Height / 2;

            c.DrawLine(pen, new Point(fromItem.Bounds.Left, fromMiddle), new Point(fromItem.Bounds.Left - gap, fromMiddle));
            c.DrawLine(pen, new Point(fromItem.Bounds.Left - gap, fromMiddle), new Point(fromItem.Bounds.Left - gap, toMiddle));
            c.DrawLine(pen, new Point(fromItem.Bounds.Left - gap, toMiddle), new Point(toItem.Bounds.Left, toMiddle));

            DrawRightArrow(c, new Point(toItem.Bounds.Left, toMiddle), pen.Color);
        }

        /// <summary>
        /// The tip sits on the point, and the base lies 6 pixels above it and spans 12 pixels. A
        /// new brush is made for each arrow.
        /// </summary>
        private void DrawDownArrow(Graphics c, Point tip, Color color)
        {
            int halfWidth = 6;
            int length = 6;
            Point[] points = {
                new Point(tip.X, tip.Y),
                new Point(tip.X - halfWidth, tip.Y - length),
                new Point(tip.X + halfWidth, tip.Y - length) };
            c.FillPolygon(new SolidBrush(color), points);
        }

        /// <summary>
        /// The tip sits on the point, and the base lies 6 pixels to its left.
        /// </summary>
        private void DrawRightArrow(Graphics c, Point tip, Color color)
        {
            int halfWidth = 6;
            int length = 6;
            Point[] points = {
                new Point(tip.X, tip.Y),
                new Point(tip.X - length, tip.Y - halfWidth),
                new Point(tip.X - length, tip.Y + length) };
            c.FillPolygon(new SolidBrush(color), points);
        }

        /// <summary>
        /// The tip sits on the point, and the base lies 6 pixels to its right, so the arrow points
        /// left into a bar's finish edge.
        /// </summary>
        private void DrawLeftArrow(Graphics c, Point tip, Color color)
        {
            int halfWidth = 6;
            int length = 6;
            Point[] points = {
                new Point(tip.X, tip.Y),
                new Point(tip.X + length, tip.Y - halfWidth),
                new Point(tip.X + length, tip.Y + length) };
            c.FillPolygon(new SolidBrush(color), points);
        }

        /// <summary>
        /// The diamond is centered in bounds with a fixed half-diagonal of 8, giving 16 by 16
        /// pixels whatever the bounds' size. A selected milestone is filled solid with no outline.
        /// </summary>
        public void DrawMilestone(Graphics c, Rectangle bounds, bool selected)
        {
            int centerX = bounds.Left + bounds.Width / 2;
            int centerY = bounds.Top + bounds.Height / 2;
            int size = 8;

            Point[] points = {
                new Point(centerX, centerY - size),
                new Point(centerX + size, centerY),
                new Point(centerX, centerY + size),
                new Point(centerX - size, centerY) };

            if (selected)
            {
                c.FillPolygon(new SolidBrush(TaskTextBaseColor), points);
                return;
            }

            c.FillPolygon(new SolidBrush(MilestoneFillColor), points);
            c.DrawPolygon(new Pen(TaskBorderBaseColor), points);
        }

        public void DrawSummaryBar(Graphics c, ItemPlacement item, bool selected)
        {
            SolidBrush brush;
            if (selected)
                brush = new SolidBrush(TaskTextBaseColor);
            else
                brush = new SolidBrush(TaskBorderBaseColor);

            c.FillRectangle(brush, item.Bounds);

            // margin is the space above and below the bar within its row, and the caps are sized
            // from DayBandHeight minus that margin. For example, row 15 and bar height 5 give
            // margin 5, and day band 15 gives capSize 5.
            int margin = (RowBandHeight - item.Bounds.Height) / 2;
            int capSize = DayBandHeight - margin - 5;

            // left cap
            Point leftCorner = new Point(item.Bounds.X, item.Bounds.Y + item.Bounds.Height);
            // Each cap is a downward triangle 2·capSize wide and capSize deep under a bar end,
            // plus a block of the same width covering the bar's full height.
            Point leftStart = new Point(leftCorner.X - capSize, item.Bounds.Y + item.Bounds.Height);
            Point leftEnd = new Point(leftCorner.X + capSize, item.Bounds.Y + item.Bounds.Height);
            Point leftTip = new Point(leftCorner.X, item.Bounds.Y + item.Bounds.Height + capSize);
            c.FillPolygon(brush, new Point[] { leftStart, leftEnd, leftTip });
            c.FillRectangle(brush, leftStart.X, item.Bounds.Y, leftEnd.X - leftStart.X, item.Bounds.Height);

            // right cap
            Point rightCorner = new Point(item.Bounds.X + item.Bounds.Width, item.Bounds.Y + item.Bounds.Height);
            Point rightStart = new Point(rightCorner.X - capSize, item.Bounds.Y + item.Bounds.Height);
            Point rightEnd = new Point(rightCorner.X + capSize, item.Bounds.Y + item.Bounds.Height);
            Point rightTip = new Point(rightCorner.X, item.Bounds.Y + item.Bounds.Height + capSize);
            c.FillPolygon(brush, new Point[] { rightStart, rightEnd, rightTip });
            c.FillRectangle(brush, rightStart.X, item.Bounds.Y, rightEnd.X - rightStart.X, item.Bounds.Height);
        }

        /// <summary>
        /// Unselected tasks get a vertical gradient, and selected ones a solid fill. Both get a
        /// 1-pixel border, a progress strip, and the resource name to the right when one is set.
        /// </summary>
        public void DrawTask(Graphics c, ItemPlacement item, bool selected)
        {
            if (selected)
                c.FillRectangle(new SolidBrush(TaskTextBaseColor), item.Bounds);
            else
                c.FillRectangle(new LinearGradientBrush(item.Bounds, TaskFillColor, TaskGradientColor, 270f, true), item.Bounds);

            c.DrawRectangle(new Pen(TaskBorderBaseColor, 1f), item.Bounds);

            // progress bar through the middle third
            float progressWidth = item.Bounds.Width / 100f * item.Task.PercentComplete;
            // The strip runs through the middle third. For example, a 12-pixel bar gives a strip 4
            // tall, starting 4 below the top.
            float third = item.Bounds.Height / 3f;

            Rectangle progress = item.Bounds;
            progress.Height = (int)third;
            progress.Width = (int)progressWidth;
            progress.Y += (int)third;
            c.FillRectangle(new SolidBrush(TaskBorderBaseColor), progress);

            if (item.Task.Resource.Length > 0)
            {
                Rectangle label = item.Bounds;
                // The label starts 20 pixels past the bar's right end, level with its top.
                label.X = item.Bounds.Right + 20;
                using (Font font = new Font("Tahoma", 8f, FontStyle.Bold))
                    c.DrawString(item.Task.Resource, font, Brushes.Black, (float)label.X, (float)label.Y);
            }
        }

        /// <summary>
        /// Given a date range and orientation we define the clip
        /// area to draw inside. This in essence sets what is visible
        /// and what is not.
        /// </summary>
        /// <param name="g"></param>
        private void ClearBackground(Graphics g,Rectangle clipRect)
        {
            // The graphics are already shifted by the scroll offsets, so the fill starts from the
            // point TransformPoint returns for device (0,0) rather than from world (0,0), and
            // spans Width by Height.
            PointF origin = TransformPoint(g, new PointF(0, 0));
            g.FillRectangle(new SolidBrush(ControlBackColor), origin.X, origin.Y, Width, Height);
        }
        /// <summary>
        /// Draws the watermark image in the lower right corner.
        /// </summary>
        /// <param name="g"></param>
        private void DrawWatermark(Graphics g,Rectangle clipRect)
        {

            if (WatermarkImage == null)
            {
                // Read once from an embedded resource in this assembly and then cached in
                // WatermarkImage.
                Stream imageStream =GetType().Assembly.GetManifestResourceStream("Evverio.Gant.watermark.png");
                WatermarkImage = new Bitmap(imageStream);
                imageStream.Close();
            }


            // invert location of y since x,y are on the lower left
            PointF watermarkPoint = TransformPoint(g, new PointF(Width - WatermarkImage.Width, Height - WatermarkImage.Height));
            // Width minus image width and Height minus image height place the image flush with the
            // control's bottom-right corner, before conversion to world coordinates.
            g.DrawImage(WatermarkImage, watermarkPoint.X, watermarkPoint.Y, WatermarkImage.Width, WatermarkImage.Height);

        }

        /// <summary>
        /// Controls what the metrics text box shows
        /// when you toggle it on. Its better to have this
        /// to test regular features of the system.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="logiClip"></param>
        protected virtual void DrawTestMetrics(Graphics g, Rectangle logiClip)
        {
            //Print Metrics on components to help find errors
            try
            {
                // Fixed at device (100,100), converted so the text stays put while the chart
                // scrolls.
                PointF metricsPoint = TransformPoint(g, new PointF(100, 100));

                // Draws the text from the previous call in white, then rebuilds it and draws it
                // again with MetricsBrush. Any exception, such as from a missing data source,
                // leaves the rest undrawn.
                g.DrawString(metricsText.ToString(), new Font("Tahoma", 8, FontStyle.Bold), new SolidBrush(Color.White), metricsPoint);
                metricsText = new StringBuilder();

                metricsText.Append("Metrics\r\nClient Window :  " + Width + "," + Height + "\r\n");
                metricsText.Append("     Start Date  = " + ProjectSource.WeekStart.ToString("dd-MMM-yyyy") + "\r\n");
                metricsText.Append("     End Date  = " + ProjectSource.ProjectFinish.ToString("dd-MMM-yyyy") + "\r\n");
                metricsText.Append("     Clipped Start Date  = " + ClipStartDate.ToString("dd-MMM-yyyy") + "\r\n");
                metricsText.Append("     Clipped End Date  = " + ClipEndDate.ToString("dd-MMM-yyyy") + "\r\n");
                metricsText.Append("     Weeks Rendered  = " + WeeksRendered + "\r\n");
                metricsText.Append("     Mouse (x,y) = " + MouseX + "," + MouseY + "\r\n");
                metricsText.Append("     this (height,width) = " + Height + "," + Width + "\r\n");

                metricsText.Append("     HScroll Width,max,val,lch,smch = "
                    + HorizontalScrollBar.Width + ","
                    + HorizontalScrollBar.Maximum + ","
                    + HorizontalScrollBar.Value + ","
                    + HorizontalScrollBar.LargeChange + ","
                    + HorizontalScrollBar.SmallChange
                    + "\r\n");

                metricsText.Append("     VScroll Heigh,max,val,lch,smch = "
                    + VerticalScrollBar.Height + ","
                    + VerticalScrollBar.Maximum + ","
                    + VerticalScrollBar.Value + ","
                    + VerticalScrollBar.LargeChange + ","
                    + VerticalScrollBar.SmallChange
                    + "\r\n");

                metricsText.Append("     Visible/Rendered = "
                    + ProjectSource.VisibleList.Count + "/" +
                    Tasks.Count
                    + "\r\n");

                // Rows that fit below the header. For example, (488 − 30 − 15) / 15 = 29.
                int rowsVisible = (Height - CaptionHeight - DayBarHeight) / RowHeight;

                metricsText.Append("     Total Visible Rows = " + rowsVisible + "\r\n");

                metricsText.Append("     Total Rows = " + ProjectSource.VisibleList.Count + "\r\n");


                g.DrawString(metricsText.ToString(), new Font("Tahoma", 8, FontStyle.Bold), MetricsBrush, metricsPoint);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Draws one printed page: the task table and its header on the left, then the renderer's
        /// chart to their right for the current page column and row.
        /// </summary>
        public void PrintPage(Graphics c, GanttLayout layout, Rectangle logiClip, int rowHgt)
        {
            // 1st define a clip with the header and task list
            DrawPageFrame(c, CurrentPageColumn, CurrentPageRow, logiClip);

            // move past the task list
            c.TranslateTransform(printOffsetX, 0);

            renderer.PrintDrawGant(this, layout, ref c, logiClip, RowBandHeight, DayBandHeight, CaptionBandHeight, CurrentPageColumn, CurrentPageRow, ViewStartDate, ViewEndDate, DayBandWidth);

            // Pages advance across first; after pagesAcross pages the column index wraps to 0 and
            // the next page down begins.
            CurrentPageColumn++;

            // we print as many pages across as needed, then
            // move on to the next page down
            if (CurrentPageColumn >= pagesAcross)
            {
                CurrentPageColumn = 0;
                CurrentPageRow++;
            }
        }
        /// <summary>
        /// Draws the table in two containers so each gets its own transform. The data rows shift by
        /// page column and page row, while the header shifts only by column and stays at the top of
        /// every page.
        /// </summary>
        private void DrawPageFrame(Graphics c, int pageAcross, int pageDown, Rectangle logiClip)
        {
            // 1st page 1,1 , 2nd page 1,2

            GraphicsUnit pageUnit = c.PageUnit;

            GraphicsContainer dataContainer = c.BeginContainer();
            // The caller's unit is read before the container opens and set again inside it, so the
            // table is drawn in the same unit as the chart.
            c.PageUnit = pageUnit;
            // Each page down advances by the clip height less the header. For example, with a 1000
            // × 700 clip and a 45-pixel header, page column 1, row 2 translates by (−1000, −1310).
            c.TranslateTransform((-1) * pageAcross * logiClip.Width, (-1) * (logiClip.Height - DayBandHeight - CaptionBandHeight) * pageDown);
            DrawLogicalData(c, logiClip);
            c.EndContainer(dataContainer);

            GraphicsContainer headerContainer = c.BeginContainer();
            c.PageUnit = pageUnit;
            c.TranslateTransform((-1) * pageAcross * logiClip.Width, 0);
            DrawPageHeader(c, logiClip);
            c.EndContainer(headerContainer);
        }
        /// <summary>
        /// Lays out four header cells (ID 20, Name 70, Start 100, End 100) across the full header
        /// height, and records their total width in printOffsetX for the chart offset.
        /// </summary>
        private void DrawPageHeader(Graphics g, Rectangle logiClip )
        {
            int top = 0;
            Font font = new Font("Arial", 8);


            SolidBrush brush = new SolidBrush(Color.Black);
            printOffsetX = 0;
            int x = 0;

            Rectangle rc = new Rectangle(x, top, 20, CaptionBandHeight + DayBandHeight);
            g.FillRectangle(Brushes.Beige, rc);
            g.DrawRectangle(Pens.Black, rc);
            g.DrawString("ID", font, brush, rc);

            x = 20;
            rc = new Rectangle(x, top, 70, CaptionBandHeight + DayBandHeight);
            g.FillRectangle(Brushes.Beige, rc);
            g.DrawRectangle(Pens.Black, rc);

            g.DrawString("Name", font, brush, rc);

            x += 70;
            rc = new Rectangle(x, top, 100, CaptionBandHeight + DayBandHeight);
            g.FillRectangle(Brushes.Beige, rc);
            g.DrawRectangle(Pens.Black, rc);
            g.DrawString("Start", font, brush, rc);

            x += 100;
            rc = new Rectangle(x, top, 100, CaptionBandHeight + DayBandHeight);
            g.FillRectangle(Brushes.Beige, rc);
            g.DrawRectangle(Pens.Black, rc);
            g.DrawString("End", font, brush, rc);

            printOffsetX = x + 100;

            brush.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Draws one table row per Tasks entry, starting below the header, with rows alternating
        /// white and beige. Every row is drawn, and the DrawPageFrame translation decides which
        /// ones land on the page. The column x positions must match DrawPageHeader.
        /// </summary>
        private void DrawLogicalData(Graphics g, Rectangle logiClip)
        {
            Font font = new Font("Arial", 8);
            SolidBrush brush = new SolidBrush(Color.Black);

            int top = DayBandHeight + CaptionBandHeight;
            int x = 0;

            int row = 0;

            foreach (ItemPlacement item in Tasks)
            {

                x = 0;
                Rectangle rc = new Rectangle(x, top, 20, RowBandHeight);

                if (row % 2 == 0)
                    g.FillRectangle(Brushes.White, rc);
                else
                    g.FillRectangle(Brushes.Beige, rc);

                g.DrawRectangle(Pens.Black, rc);

                //id
                g.DrawString(item.Task.UniqueID.ToString(), font, brush, rc);

                x = 20;

                rc = new Rectangle(x, top, 70, RowBandHeight);

                if (row % 2 == 0)
                    g.FillRectangle(Brushes.White, rc);
                else
                    g.FillRectangle(Brushes.Beige, rc);
                g.DrawRectangle(Pens.Black, rc);

                //name
                g.DrawString(item.Task.TaskName, font, brush, rc);

               
                x = 20 + 70;
                rc = new Rectangle(x, top, 100, RowBandHeight);

                if (row % 2 == 0)
                    g.FillRectangle(Brushes.White, rc);
                else
                    g.FillRectangle(Brushes.Beige, rc);
                g.DrawRectangle(Pens.Black, rc);


                g.DrawString(item.Task.Start.ToString("dd-MMM-yyyy HH:mm:ss"), font, brush, rc);
                

                x = 20 + 70 + 100;

                rc = new Rectangle(x, top, 100, RowBandHeight);

                if (row % 2 == 0)
                    g.FillRectangle(Brushes.White, rc);
                else
                    g.FillRectangle(Brushes.Beige, rc);
                g.DrawRectangle(Pens.Black, rc);

                g.DrawString(item.Task.Finish.ToString("dd-MMM-yyyy HH:mm:ss"), font, brush, rc);
                top += RowBandHeight;
                row++;

            }
            font.Dispose();
            brush.Dispose();

        }
        private Point GetWorldOrigin(Graphics c)
        {
            Point[] points = {new Point( 0, 0 )} ;
            //  Translate the point from device to world coordinates.
            //
            c.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);
            return points[0];

        }

        /// <summary>
        /// Converts a single point from device to world space through the graphics' current
        /// transform.
        /// </summary>
        private Point ToWorldPoint(Graphics c,Point point)
        {
            Point[] points = {point} ;
            //  Translate the point from device to world coordinates.
            //
            c.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, points);
            return points[0];

        }

        #endregion

        #region Events
        /// <summary>
        /// Aligns the range to whole weeks. For example, a Wednesday start moves back 2 days to
        /// Monday and a Friday finish moves forward 3 days, while a Monday stays put. Tasks is
        /// cleared so the renderer's UpdateView starts from an empty list, and the scroll bars then
        /// take the new range.
        /// </summary>
        public virtual void ReceiveNotification(object sender, EventArgs e)
        {
            // define the date range we will need to show
            ViewStartDate = ProjectSource.WeekStart;
            while (ViewStartDate.DayOfWeek != DayOfWeek.Monday) ViewStartDate = ViewStartDate.AddDays(-1);

            ViewEndDate = ProjectSource.ProjectFinish;
            while (ViewEndDate.DayOfWeek != DayOfWeek.Monday) ViewEndDate = ViewEndDate.AddDays(1);

            Tasks.Clear();


            UpdateView();
            UpdateScrollBars();
            Invalidate();

        }

        /// <summary>
        /// Only repaints. Horizontal moves do not raise the Scroll event.
        /// </summary>
        private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {

            Invalidate();

        }

        /// <summary>
        /// Subscribers are told first, then the chart repaints at the new row.
        /// </summary>
        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (scrollHandler != null)
                scrollHandler(sender, e);
            Invalidate();
        }

        /// <summary>
        /// Wraps the point in an array for GanttView.DeviceToWorld and returns the converted copy.
        /// The background, watermark, metrics and hit test all use it.
        /// </summary>
        public PointF TransformPoint(Graphics c, PointF point)
        {
            PointF[] points = { point };
            //  Translate the point from device to world coordinates.
            //
            GanttView.DeviceToWorld(c, points);
            return points[0];

        }
        #endregion

        #region Public accessor methods
        /// <summary>
        /// Unhooks the previous source first, so its RowChanged no longer refreshes this control,
        /// then hooks the new one. A null argument fails when the handler is attached. The view
        /// dates and scroll bars are computed later, by ReceiveNotification.
        /// </summary>
        public void SetProjectData(ref GanttDataSource projectSource)
        {
            if (this.ProjectSource != null)
                this.ProjectSource.RowChanged -= new GanttGridBase.RowChangedHandler(ReceiveNotification);

            this.ProjectSource = projectSource;
            this.ProjectSource.RowChanged += new GanttGridBase.RowChangedHandler(ReceiveNotification);

            UpdateView();
        }

        public GanttDataSource ProjectData
        {
            get { return ProjectSource; }
        }
        #endregion

        #region Public UI Accessors

        /// <summary>
        /// What pen to draw the vertical grid lines with.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("What pen to draw the vertical grid lines with.")]
        public Color VerticalLineColor
        {
            get { return VerticalLineBaseColor; }
            set {  VerticalLineBaseColor = value; Invalidate(); }
        }

        [CategoryAttribute("Colors"),
        DescriptionAttribute("What pen to draw the vertical grid lines with.")]
        public Color WeekendLineColor
        {
            get { return WeekendLineBaseColor; }
            set {  WeekendLineBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the color that weekends are rendered in.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the color that weekends are rendered in.")]
        public Color WeekendColor
        {
            get { return WeekendFillColor; }
            set { WeekendFillColor = value; Invalidate(); }
        }

        /// <summary>
        /// Fill in weekends with color.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Fill in weekends with color.")]
        public bool FillWeekends
        {
            get { return FillWeekendsEnabled; }
            set { FillWeekendsEnabled = value; Invalidate(); }
        }


        /// <summary>
        /// Fill in vertical grid lines with color.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Fill in vertical grid lines with color.")]
        public bool FillVerticalLines
        {
            get { return FillVerticalLinesEnabled; }
            set { FillVerticalLinesEnabled = value; Invalidate(); }
        }

        /// <summary>
        /// Fill in vertical grid lines with color.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Fill in vertical grid lines with color.")]
        public bool FillGridLines
        {
            get { return FillGridLinesEnabled; }
            set { FillGridLinesEnabled = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the color of the text that appears in the top caption.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the color of the text that appears in the top caption.")]
        public Color CaptionTextColor
        {
            get { return CaptionForeColor; }
            set { CaptionForeColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the background color of the top caption.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the background color of the top caption.")]
        public Color CaptionBackColor
        {
            get { return CaptionFillColor; }
            set { CaptionFillColor = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the background color2 of the top caption.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the background color2 of the top caption.")]
        public Color CaptionFillColor2
        {
            get { return CaptionGradientColor; }
            set { CaptionGradientColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the color of the grid lines.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the color of the grid lines.")]
        public Color GridLineColor
        {
            get { return GridBaseColor; }
            set { GridBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the caption height.
        /// </summary>
        [CategoryAttribute("Layout"),
        DescriptionAttribute("Indicates the caption height.")]
        public int CaptionHeight
        {
            get { return CaptionBandHeight; }
            set { CaptionBandHeight = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the height of the day bar.
        /// </summary>
        [CategoryAttribute("Layout"),
        DescriptionAttribute("Indicates the height of the day bar.")]
        public int DayBarHeight
        {
            get { return DayBandHeight; }
            set { DayBandHeight = value; Invalidate(); }
        }


        /// <summary>
        /// Indicates the height of the data row.
        /// </summary>
        [CategoryAttribute("Layout"),
        DescriptionAttribute("Indicates the height of the data row.")]
        public int RowHeight
        {
            get { return RowBandHeight; }
            set { RowBandHeight = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the start date for the control.
        /// </summary>
        [CategoryAttribute("Data"),
        DescriptionAttribute("Indicates the start date for the control.")]
        public DateTime StartDate
        {
            get { return ViewStartDate; }
            // Any weekday moves back to its Monday. For example, a Thursday value stores the
            // Monday three days earlier. Only a repaint follows, so the horizontal scroll range is
            // recalculated the next time UpdateScrollBars runs.
            set
            {
                // need mon date to work with, the date we
                // put in may not be the date we need so
                // find nearest date
                DateTime d = value;
                while (d.DayOfWeek != DayOfWeek.Monday)
                    d = d.AddDays(-1);
                ViewStartDate = d;
                Invalidate();
            }
        }

        /// <summary>
        /// Indicates the end date for the control.
        /// </summary>
        [CategoryAttribute("Data"),
        DescriptionAttribute("Indicates the end date for the control.")]
        public DateTime EndDate
        {
            get { return ViewEndDate; }
            // Moves forward to the next Monday, or keeps a Monday as is. For example, a Saturday
            // value stores the following Monday.
            set
            {
                DateTime d = value;
                while (d.DayOfWeek != DayOfWeek.Monday)
                    d = d.AddDays(1);
                ViewEndDate = d;
                Invalidate();
            }
        }
        /// <summary>
        /// Indicates the width of each day.
        /// </summary>
        [CategoryAttribute("Layout"),
        DescriptionAttribute("Indicates the width of each day.")]
        public int DayWidth
        {
            get { return DayBandWidth; }
            set { DayBandWidth = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the Color of the lines that seperate each day.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the lines that seperate each day.")]
        public Color DayLineColor
        {
            get { return DayLineBaseColor; }
            set { DayLineBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the Color of the lines that seperate each week.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the lines that seperate each week.")]
        public Color WeekLineColor
        {
            get { return WeekLineBaseColor; }
            set { WeekLineBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the Color of the controls background.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the controls background.")]
        public Color BackgroundColor
        {
            get { return ControlBackColor; }
            set { ControlBackColor = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the Color of the background of the gant.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the background of the gant.")]
        public Color GanttBackColor
        {
            get { return GanttFillColor; }
            set { GanttFillColor = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the Alternate Color of the background of the gant.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Alternate Color of the background of the gant.")]
        public Color AlternateBackColor
        {
            get { return AlternateFillColor; }
            set { AlternateFillColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the Color of the background of a gant/task.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the background of a gant/task.")]
        public Color TaskBackColor
        {
            get { return TaskFillColor; }
            set { TaskFillColor = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the Color2 of the background of a gant/task.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color2 of the background of a gant/task.")]
        public Color TaskBackColor2
        {
            get { return TaskGradientColor; }
            set { TaskGradientColor = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the Color of the border of a gant/task.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the border of a gant/task.")]
        public Color TaskBorderColor
        {
            get { return TaskBorderBaseColor; }
            set { TaskBorderBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the Color of the text in a gant/task.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the text in a gant/task.")]
        public Color CellTextColor
        {
            get { return CellTextBaseColor; }
            set { CellTextBaseColor = value; Invalidate(); }
        }
        /// <summary>
        /// Indicates the Color of the text in a gant/task.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color of the text in a gant/task.")]
        public Color TaskTextColor
        {
            get { return TaskTextBaseColor; }
            set { TaskTextBaseColor = value; Invalidate(); }
        }

        /// <summary>
        /// Indicates the Color a milestone shold be filled in with.
        /// </summary>
        [CategoryAttribute("Colors"),
        DescriptionAttribute("Indicates the Color a milestone shold be filled in with.")]
        public Color MilestoneColor
        {
            get { return this.MilestoneFillColor; }
            // Unlike the other setters, this one does not repaint, so the new color shows on the
            // next paint.
            set { this.MilestoneFillColor = value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Records the pointer, turns it into chart coordinates, rebuilds VisibleTasks from every
        /// placement whose Bounds contain that point, and repaints so the highlight and tooltip
        /// follow.
        /// </summary>
        private void OnGanttMouseMove(object sender, MouseEventArgs e)
        {
            // Horizontal

            MouseX = e.X;
            MouseY = e.Y;

            Graphics g = CreateGraphics();

            // The same scroll offsets OnPaint applies, with rows turned into pixels, so the point
            // matches the drawn bars.
            int x = MouseX + HorizontalScrollBar.Value;
            int y = MouseY + VerticalScrollBar.Value * RowBandHeight;

            PointF chartPoint = new PointF(float.Parse(x.ToString()), float.Parse(y.ToString()));            
            PointF worldPoint = TransformPoint(g, chartPoint);

            int previousVisible = VisibleTasks.Count;

            VisibleTasks.Clear();

            foreach (ItemPlacement item in Tasks)
            {
                if (item.Bounds.Contains(int.Parse(worldPoint.X.ToString()), int.Parse(worldPoint.Y.ToString())))
                {
                    VisibleTasks.Add(item);
                }
            }


            int thisVisible = VisibleTasks.Count;

            // Repaints unless nothing is under the pointer now and nothing was before. Moving
            // within one bar (1 to 1) still repaints, so the tooltip follows the cursor.
            if ((thisVisible <= 0) && (thisVisible == previousVisible))
            { }
            else
                Invalidate();
            // Disposed here because CreateGraphics hands ownership to the caller.
            g.Dispose();
        }

        #region Helpers
        /// <summary>
        /// A fast way to see if we are supposed to be drawn or not.
        /// right now its a linear search so could be slow on large
        /// workplans.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool ContainsTask(ItemPlacement item)
        {
            foreach (ItemPlacement visibleItem in VisibleTasks)
            {
                // Compares by reference, so only the placement instance itself counts as selected.
                if (visibleItem == item)
                    return true;
            }
            return false;

        }


        #endregion



        /// <summary>
        /// Each swap reruns the new renderer's UpdateView with the existing Tasks list, without
        /// clearing it first as ReceiveNotification does. The scroll bars are then recalculated,
        /// because the horizontal maximum depends on the renderer's grid divisions.
        /// </summary>
        public void UseStandardRenderer()
        {
            renderer = new GanttChart();

            renderer.UpdateView(ProjectSource, Tasks, ViewStartDate, ViewEndDate, RowBandHeight, DayBandWidth, CaptionBandHeight, DayBandHeight);
            UpdateScrollBars();
            Invalidate();
        }
        public void UseAlternateRenderer()
        {
            renderer = new GanttRenderer();
            renderer.UpdateView(ProjectSource, Tasks, ViewStartDate, ViewEndDate, RowBandHeight, DayBandWidth, CaptionBandHeight, DayBandHeight);
            UpdateScrollBars();
            Invalidate();
        }
        public void UseCompactRenderer()
        {
            renderer = new GanttPainter();
            renderer.UpdateView(ProjectSource, Tasks, ViewStartDate, ViewEndDate, RowBandHeight, DayBandWidth, CaptionBandHeight, DayBandHeight);
            UpdateScrollBars();
            Invalidate();
        }

        public IGanttGridRenderer Renderer
        {
            get{ return renderer; }
        }

        /// <summary>
        /// simple logic to figure out how many pages 
        /// we need to render across, we do this by getting
        /// the width of the print area and dividing it by 
        /// the number of pixles so far
        /// 
        /// now watch out for roundoff here if you see the last
        /// day of a gant or timeline on its own page
        /// </summary>
        /// <param name="printArea"></param>
        /// <returns></returns>
        public int GetPagesAcross(Rectangle printArea)
        {
            // The renderer writes the page counts back through the ref arguments into TotalPages,
            // pagesAcross and pagesDown. printOffsetX is 0 until DrawPageHeader first runs, and
            // 290 after that.
            return renderer.GetPagesAcross(printArea, DayBandWidth, printOffsetX, ViewStartDate, ViewEndDate,ref TotalPages, ref pagesAcross, ref pagesDown);

        }

        /// <summary>
        /// simple logic to figure out how many pages 
        /// we need to render down.
        /// </summary>
        /// <param name="printArea"></param>
        /// <returns></returns>
        public int GetPagesDown(Rectangle printArea)
        {
            // Shares TotalPages, pagesAcross and pagesDown by ref with the across count, so the
            // renderer reads and updates the same page counts.
            return renderer.GetPagesDown(printArea, Tasks, RowBandHeight, CaptionBandHeight, DayBandHeight, ref TotalPages, ref pagesAcross, ref pagesDown);

        }

        /// <summary>
        /// Total chart width in pixels: days from StartDate to a Monday-aligned end, times grid
        /// divisions, times DayWidth. For example, 21 days × 1 × 15 = 315.
        /// </summary>
        public int GetTotalWidth()
        {
            // clean to a week 
            DateTime end = EndDate;
            for (; end.DayOfWeek != DayOfWeek.Monday; end = end.AddDays(1))
            {
            }


            TimeSpan ts = end.Subtract(StartDate);

            float total = ts.Days * renderer.GetGridDivisions();


            return (Int32)(total * DayWidth);
        }


        /// <summary>
        /// Scrolls the chart so the grid's current row becomes the top row. It skips RowNumber −1,
        /// and swallows any failure, such as a parent that is not a GanttView or a row outside the
        /// scroll range.
        /// </summary>
        private void OnGridCurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                DataGridCell c = ((GanttView)Parent).Grid.GetCurrentCell();
                if (c.RowNumber != -1)
                {
                    TopRow = c.RowNumber;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For the sync of row. This one is hit when
        /// the user clicks on sometheing in the grid
        /// and then switches to the graph.
        /// </summary>
        public int TopRow
        {
            set
            {
                // A value outside the bar's Minimum..Maximum throws ArgumentOutOfRangeException.
                // The setter itself does not repaint.
                VerticalScrollBar.Value = value;
                UpdateScrollBars();
            }
        }
        public int ScrollLeft
        {
            set
            {
                // Sets the pixel offset directly, and like TopRow it does not repaint on its own.
                HorizontalScrollBar.Value = value;
                UpdateScrollBars();
            }
        }
        /// <summary>
        /// For the mouse wheel on the gant .
        /// </summary>
        /// <param name="rows"></param>
        public void ScrollRows(int rows)
        {
            // Positive rows scroll toward the top, because the value decreases.
            int requested = VerticalScrollBar.Value - rows;

            int clamped;
            if (requested < VerticalScrollBar.Minimum)
                clamped = VerticalScrollBar.Minimum;
            else
                clamped = Math.Min(requested, VerticalScrollBar.Maximum - VerticalScrollBar.LargeChange + 1);

            TopRow = clamped;
            Invalidate();
        }

        private void OnGanttMouseWheel(object sender, MouseEventArgs e)
        {
            // A standard notch is 120 delta. With 3 scroll lines, one notch up (+120) gives 3 rows
            // and two notches down (−240) give −6 rows.
            int rows = e.Delta * SystemInformation.MouseWheelScrollLines / 120; 

            ScrollRows(rows);
            
            // Reports the wheel move as a thumb-track scroll, so Scroll subscribers see it just
            // like a scroll bar drag, and the chart repaints again.
            VerticalScrollBar_Scroll(VerticalScrollBar, new ScrollEventArgs(ScrollEventType.ThumbTrack, VerticalScrollBar.Value));
        }

    }//end class 
}//end namespace
