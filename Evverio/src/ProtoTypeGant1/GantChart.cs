using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.IO;
using System.Text;

namespace ProtoTypeGant1 
{
	/// <summary>
	/// Renders the rows of a project as a gantt chart.
	/// </summary>
	public partial class GantChart : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ScrollEventHandler scrollHandler;
		public event System.Windows.Forms.ScrollEventHandler ContentScrolled 
		{
			add { scrollHandler += value; }
			remove { scrollHandler -= value; }
		}

		/// Width of a weekend fill in day units.
		int weekendFillWidth;

		/// Determines the caption height
		int captionHeight;

		/// Determines the height of the day bar
		int dayBarHeight;

		/// determines the height of a single data row.
		int dataRowHeight;

		/// The color of the text of a gant/task.
		Color taskTextColor;

		/// The background color of the top caption.
		Color captionBackColor;

		/// The background color2 of the top caption.
		Color captionGradientColor;

		/// The color of the text that appears in the caption.
		Color captionTextColor;

		/// The color of the grid lines.
		Color gridColor;

		/// Indicates the Color of the lines that seperate each day.
		Color daySeparatorColor;

		/// Indicates the Color of the lines that seperate each week.
		Color weekSeparatorColor;

		/// Indicates the Color of the controls background.
		Color controlBackColor;

		/// Indicates the Color of the background of the chart rows.
		Color chartBackColor;

		/// Indicates the alternate Color of the background of the chart rows.
		Color alternateBackColor;

		/// Indicates the Color of the background of a gant/task.
		Color taskBackColor;

		/// Indicates the Color2 of the background of a gant/task.
		Color taskGradientColor;

		/// Indicates the Color of the label of a gant/task.
		Color taskLabelColor;

		/// Indicates the Color of the border of a gant/task.
		Color taskBorderColor;

		/// The color of the weekend cells.
		Color weekendColor;

		/// The color of the vertical grid lines.
		Color verticalLineColor;

		/// The color of the lines between rows.
		Color rowLineColor;

		/// Indicates the start date for the control.
		DateTime startDate;

		/// Indicates the end date for the control.
		DateTime endDate;

		/// Indicates how wide to render a quarter of a day.
		int dayWidth;

		int yOffset;

		int xOffset;

		/// track the mouse x as it moves.
		int mouseX;

		/// track the mouse y as it moves.
		int mouseY;

		bool fillWeekends;

		bool showVerticalLines;

		bool showRowLines;

		int renderedDays;

		GanttGridBase projectData;

		ItemCollection tasks;

		ItemCollection clippedTasks;

		/// hold the first date rendered.
		DateTime visibleStart;

		/// hold the last date rendered.
		DateTime visibleEnd;

		DateTime dataStart;

		DateTime dataEnd;

		int rowIndex;

		int renderedWeeks;

		/// Required designer variable.
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.VScrollBar vScrollBar1;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.Button button1;

		Bitmap watermark;

		Pen captionPen;

		SolidBrush textBrush;

		Pen linePen;

		Pen borderPen;

		static readonly Font tooltipFont = new Font("Tahoma",8,FontStyle.Regular);

		public GantChart()
		{
			InitializeComponent();

			tasks = new ItemCollection();
			clippedTasks = new ItemCollection();

			captionHeight = 20;
			dayBarHeight = 19;
			dataRowHeight = 20;
			dayWidth = 30;
			weekendFillWidth = 1;
			fillWeekends = true;
			captionBackColor = Color.RoyalBlue;
			captionGradientColor = Color.MidnightBlue;
			captionTextColor = Color.White;
			gridColor = Color.Black;
			controlBackColor = Color.Silver;
			chartBackColor = Color.White;
			alternateBackColor = Color.WhiteSmoke;
			taskBackColor = Color.RoyalBlue;
			taskGradientColor = Color.DodgerBlue;
			taskBorderColor = Color.Black;
			weekendColor = Color.WhiteSmoke;
			verticalLineColor = Color.Gainsboro;
			rowLineColor = Color.Silver;

			captionPen = new Pen(gridColor);
			textBrush = new SolidBrush(captionTextColor);
			linePen = new Pen(gridColor);
			borderPen = new Pen(taskBorderColor);
		}

		/// <summary>
		/// Draws the chart scrolled by the horizontal scroll bar, in the order GantControl draws:
		/// background, grid, bars, links, captions, then the tooltip.
		/// </summary>
		public void DrawChart(Graphics g, Rectangle rectangle)
		{
			visibleStart = GetVisibleStart();
			visibleEnd = GetVisibleEnd(visibleStart);
			int rows = 0;
			if(projectData != null)
				rows = projectData.RowCount + 1;

			GraphicsContainer container = g.BeginContainer();
			g.TranslateTransform(-hScrollBar1.Value, 0);
			ClearBackground(g, rectangle);
			DrawDayGrid(g, rectangle, rows * dataRowHeight, visibleStart, visibleEnd, rows);
			DrawGantts(g, rectangle);
			DrawLinks(g, rectangle);
			DrawDayCaptions(g, rectangle, visibleStart, visibleEnd);
			g.EndContainer(container);
			DrawToolTip(g, rectangle);
		}

		/// <summary>
		/// Sizes both scroll bars from the current date range, day width and row count. Call it
		/// again whenever any of these change.
		/// </summary>
		void UpdateScrollBars()
		{
			hScrollBar1.LargeChange = base.Width;
			hScrollBar1.Minimum = 0;
			TimeSpan span = endDate.Subtract(startDate);
			// The horizontal range is in pixels: one day is four columns of dayWidth. For example,
			// 28 days at dayWidth 30 gives 28 * 30 * 4 = 3360.
			hScrollBar1.Maximum = span.Days * dayWidth * 4;

			vScrollBar1.Minimum = 0;
			// Without bound data the vertical range keeps its previous values. The chart draws
			// RowCount + 1 rows, so the range runs from 0 to RowCount.
			if(projectData != null)
			{
				vScrollBar1.Maximum = projectData.RowCount;
				vScrollBar1.LargeChange = projectData.RowCount;
			}
		}

		/// <summary>
		/// Recomputes the visible dates and the date range that covers all tasks.
		/// </summary>
		public void RecalculateDates()
		{
			// Clears the task list and row counter first, because LayoutTaskBars appends to tasks
			// and advances rowIndex from wherever they stand.
			tasks.Clear();
			rowIndex = 0;

			visibleStart = GetVisibleStart();
			visibleEnd = GetVisibleEnd(visibleStart);

			// Both ends start at the current time, so the computed range always includes today,
			// even with no tasks or only tasks elsewhere in time.
			dataStart = DateTime.Now;
			dataEnd = DateTime.Now;

			// LayoutTaskBars widens dataStart and dataEnd to cover every task, so it has to run
			// before the Monday snapping below.
			if(projectData != null && projectData.VisibleList.Count > 0)
				LayoutTaskBars();

			// Start on the Monday predating the first task.
			while(dataStart.DayOfWeek != DayOfWeek.Monday)
				dataStart = dataStart.AddDays(-1);

			// End on the next Monday after the last task.
			while(dataEnd.DayOfWeek != DayOfWeek.Monday)
				dataEnd = dataEnd.AddDays(1);

			// Adds one spare week before and after the data. The range therefore always begins and
			// ends on a Monday and is at least two weeks long.
			startDate = dataStart.AddDays(-7);
			endDate = dataEnd.AddDays(7);

			// The bars were measured from the old startDate, so they are laid out again from the
			// new one; their range is already covered, so dataStart and dataEnd stay as they are.
			tasks.Clear();
			rowIndex = 0;
			if(projectData != null && projectData.VisibleList.Count > 0)
				LayoutTaskBars();
		}

		/// <summary>
		/// Computes the bar rectangle of every visible row and collects them in the task list.
		/// </summary>
		public void LayoutTaskBars()
		{
			// Each entry takes the next row slot, counted by rowIndex, even when it has no task.
			// This keeps the bars aligned with the rows of the grid.
			foreach(ItemPlacement placement in projectData.VisibleList)
			{
				if(placement.Task != null)
				{
					if(dataStart > placement.Task.Start)
						dataStart = placement.Task.Start;

					if(dataEnd < placement.Task.Finish)
						dataEnd = placement.Task.Finish;

					TimeSpan duration = placement.Task.Finish.Subtract(placement.Task.Start);
					int days = duration.Days + 1;
					// Offsets are measured from startDate as it stands when this runs, so
					// RecalculateDates lays the bars out again once it has set a new startDate.
					int startDay = placement.Task.Start.Subtract(StartDate).Days;
					Rectangle bounds = new Rectangle();
					int barHeight = 0;
					int margin = 0;
					// Gives pixels per minute: a day spans 4 * dayWidth pixels over 1440 minutes,
					// which reduces to dayWidth / 360. For example, at dayWidth 30 this is 1/12,
					// so a 06:00 start adds 360 / 12 = 30 px, exactly one quarter column.
					float scale = dayWidth / 6f / 60f;
					// Only the hour and minute of the start move the bar within its day. Seconds
					// are dropped.
					int minutes = placement.Task.Start.Hour * 60 + placement.Task.Start.Minute;

					if(placement.Task.Type == RowKind.MileStone)
					{
						// A milestone gets a square box 80% of the row height, with no width from
						// its duration. At dataRowHeight 20 the box is 16 x 16 with a 2 px margin.
						barHeight = dataRowHeight * 80 / 100;
						margin = (dataRowHeight - barHeight) / 2;
						bounds = new Rectangle(startDay * dayWidth * 4, captionHeight + dayBarHeight + rowIndex * dataRowHeight + margin, barHeight, barHeight);
						bounds.X = bounds.X + (int)(minutes * scale);
					}
					else if(placement.Task.Type == RowKind.Header)
					{
						// A summary bar is a thin strip 30% of the row height. At dataRowHeight 20
						// it is 6 px tall with a 7 px margin.
						barHeight = dataRowHeight * 30 / 100;
						margin = (dataRowHeight - barHeight) / 2;
						bounds = new Rectangle(startDay * dayWidth * 4, captionHeight + dayBarHeight + rowIndex * dataRowHeight + margin, days * dayWidth * 4, barHeight);
						bounds.X = bounds.X + (int)(minutes * scale);
						// This overwrites the whole-day width set just above with the exact
						// duration in minutes. A start and finish at the same moment gives width
						// 0.
						bounds.Width = (int)((duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes) * scale);
					}
					else
					{
						// An ordinary task bar is 60% of the row height. At dataRowHeight 20 it is
						// 12 px tall, 4 px from the row top.
						barHeight = dataRowHeight * 60 / 100;
						margin = (dataRowHeight - barHeight) / 2;
						bounds = new Rectangle(startDay * dayWidth * 4, captionHeight + dayBarHeight + rowIndex * dataRowHeight + margin, days * dayWidth * 4, barHeight);
						bounds.X = bounds.X + (int)(minutes * scale);
						bounds.Width = (int)((duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes) * scale);
						// Forces a width of at least 1 px, so a zero-length task still has a hit
						// area for the tooltip and an anchor for links.
						if(bounds.Width == 0)
							bounds.Width = 1;
					}

					// The stored bounds are what painting, link routing and tooltip hit testing
					// all use. They stay stale until the next layout.
					placement.Bounds = bounds;
					tasks.Add(placement);
				}

				// Counts rows with no task too, so the next bar keeps its row position.
				rowIndex = rowIndex + 1;
			}
		}

		private DateTime GetVisibleStart()
		{
			// Converts the scroll position in pixels to whole days, using integer division. For
			// example, Value 250 at dayWidth 30 gives 250 / 30 / 4 = 2 days.
			int days = hScrollBar1.Value / dayWidth / 4;
			return startDate.AddDays(days);
		}

		private DateTime GetVisibleEnd(DateTime start)
		{
			// The number of whole days that fit in the control width. Any partial day at the right
			// edge is not counted.
			int days = base.Width / dayWidth / 4;
			return start.AddDays(days);
		}

		/// <summary>
		/// Draws a tooltip for the task under the mouse.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void DrawToolTip(Graphics g, Rectangle rectangle) 
		{
			// Shows at most one tooltip: the first task in list order whose bounds contain the
			// mouse point.
			foreach(ItemPlacement placement in tasks)
			{
				Rectangle bounds = placement.Bounds;

				if(!bounds.Contains(new Point(mouseX,mouseY))) 
					continue;

				StringBuilder sb = new StringBuilder();

				if(placement.Task.Type == RowKind.MileStone) 
					sb.Append("Milestone\r\n");
				else if(placement.Task.Type == RowKind.Header) 
					sb.Append("Summary\r\n");
				else 
					sb.Append("Task\r\n");

				sb.Append(string.Format("Task: {0}\r\n",placement.Task.TaskName));
			
				sb.Append(string.Format("Start: {0}\r\n",placement.Task.Start.ToString("ddd")+" "+placement.Task.Start.ToShortDateString()));

				sb.Append(string.Format("Finish: {0}\r\n", placement.Task.Finish.ToString("ddd")+" "+placement.Task.Finish.ToShortDateString()));

				// Measures the text so the box can be placed where it fits inside the client area.
				int width = (int)g.MeasureString(sb.ToString(), tooltipFont).Width;
				int height = (int)g.MeasureString(sb.ToString(), tooltipFont).Height;

				// Prefer the lower right of the mouse, else the upper left
				Rectangle frame = base.ClientRectangle;
				// First tries 20 px below and to the right of the pointer. The test uses the box
				// before it is inflated by 2 px.
				if(frame.Contains(new Rectangle(mouseX+20,mouseY+20,width,height))) 
				{
					Rectangle box = new Rectangle(mouseX+20,mouseY+20,width,height);
					box.Inflate(2,2);
					g.FillRectangle(Brushes.Cornsilk,box);
					g.DrawRectangle(Pens.Black,box);
					g.DrawString(sb.ToString(), tooltipFont, Brushes.Black, new Point(mouseX+20,mouseY+20));
					break;
				}

				frame = base.ClientRectangle;
				// Falls back to 20 px above and to the left of the pointer. If neither position
				// fits, no tooltip is drawn.
				if(frame.Contains(new Rectangle(mouseX-width-20,mouseY-height-20,width,height))) 
				{
					Rectangle box = new Rectangle(mouseX-width-20,mouseY-height-20,width,height);
					box.Inflate(2,2);
					g.FillRectangle(Brushes.Cornsilk,box);
					g.DrawRectangle(Pens.Black,box);
					g.DrawString(sb.ToString(), tooltipFont, Brushes.Black, new Point(mouseX-width-20,mouseY-height-20));
				}
				// Stops after the first hit, whether or not a tooltip was drawn.
				break;
			}
		}

		public override void Refresh() 
		{
			base.Refresh();
		}

		/// <summary>
		/// Primary Update routine. This is invoked by Control.Invalidate.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
		{
			Graphics g = e.Graphics;
			// All layout values in this class are pixel counts.
			g.PageUnit = GraphicsUnit.Pixel;

			Rectangle rectangle = base.ClientRectangle;
			// Narrows the drawing rectangle by 30 px on each side.
			rectangle.Inflate(-30, 0);

			DrawChart(g, rectangle);
		}

		/// <summary>
		/// Draws the task bars, summary brackets, milestones and resource labels.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void DrawGantts(Graphics g, Rectangle rectangle) 
		{
			// Milestones, summaries and tasks each have their own shape. A resource label, when
			// present, is drawn 20 px to the right of any of them.
			foreach(ItemPlacement placement in tasks) 
			{
				if(placement.Task.Type == RowKind.MileStone) 
				{
					DrawMilestone(g, placement.Bounds, Color.Black);
				}
				else if(placement.Task.Type == RowKind.Header) 
				{
					g.FillRectangle(new SolidBrush(Color.Black), placement.Bounds);

					// Recovers the margin used at layout time. The bracket size capSize depends
					// on dayBarHeight, not on the bar itself.
					int margin = (dataRowHeight - placement.Bounds.Height) / 2;
					int capSize = dayBarHeight - margin - 5;

					Rectangle rect = placement.Bounds;

					// Bracket end on the left
					Point leftBottom = new Point(rect.X, rect.Bottom);
					// The triangle is 2 * capSize wide and points capSize px down from the bar's
					// bottom edge. The rectangle above it joins the triangle to the bar.
					Point p1 = new Point(leftBottom.X - capSize, rect.Bottom);
					Point p2 = new Point(leftBottom.X + capSize, rect.Bottom);
					Point p3 = new Point(leftBottom.X, rect.Bottom + capSize);
					g.FillPolygon(new SolidBrush(Color.Black), new Point[] { p1, p2, p3 });
					g.FillRectangle(new SolidBrush(Color.Black), p1.X, rect.Y, p2.X - p1.X, rect.Height);

					// Bracket end on the right
					Point rightBottom = new Point(rect.Right, rect.Bottom);
					Point p4 = new Point(rightBottom.X - capSize, rect.Bottom);
					Point p5 = new Point(rightBottom.X + capSize, rect.Bottom);
					Point p6 = new Point(rightBottom.X, rect.Bottom + capSize);
					g.FillPolygon(new SolidBrush(Color.Black), new Point[] { p4, p5, p6 });
					g.FillRectangle(new SolidBrush(Color.Black), p4.X, rect.Y, p5.X - p4.X, rect.Height);
				}
				else 
				{
					LinearGradientBrush b = new LinearGradientBrush(placement.Bounds, taskBackColor, taskGradientColor, 270f, true);
					g.FillRectangle(b, placement.Bounds);
					g.DrawRectangle(new Pen(taskBorderColor,1f), placement.Bounds);

					// The progress strip covers PercentComplete percent of the bar width. For
					// example, a 120 px bar at 50% gives a 60 px strip.
					float percentWidth = placement.Bounds.Width/100f*placement.Task.PercentComplete;
					// The strip sits in the middle third of the bar height.
					float third = placement.Bounds.Height/3f;

					Rectangle newRect = placement.Bounds;
					newRect.Height = (int)third;
					newRect.Width = (int)percentWidth;
					newRect.Y = newRect.Y + (int)third;
					g.FillRectangle(new SolidBrush(Color.Black), newRect);
				}

				// Resource must not be null here; an empty string means no label is drawn.
				if(placement.Task.Resource.Length>0)
				{
					Rectangle label = placement.Bounds;
					label.X = placement.Bounds.Right + 20;
					using(Font font = new Font("Tahoma",8,FontStyle.Bold))
						g.DrawString(placement.Task.Resource, font, Brushes.Black, label.X, label.Y);
				}
			}
		}

		/// <summary>
		/// Draws the task bars, summary brackets, milestones and resource labels.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void DrawTaskBars(Graphics g, Rectangle rectangle) 
		{
			// Draws the same shapes as DrawGantts.
			foreach(ItemPlacement placement in tasks) 
			{
				if(placement.Task.Type == RowKind.MileStone) 
				{
					DrawMilestone(g, placement.Bounds, Color.Black);
				}
				else if(placement.Task.Type == RowKind.Header) 
				{
					g.FillRectangle(new SolidBrush(Color.Black), placement.Bounds);

					int margin = (dataRowHeight - placement.Bounds.Height) / 2;
					int capSize = dayBarHeight - margin - 5;

					Rectangle rect = placement.Bounds;

					Point leftBottom = new Point(rect.X, rect.Bottom);
					Point p1 = new Point(leftBottom.X - capSize, rect.Bottom);
					Point p2 = new Point(leftBottom.X + capSize, rect.Bottom);
					Point p3 = new Point(leftBottom.X, rect.Bottom + capSize);
					g.FillPolygon(new SolidBrush(Color.Black), new Point[] { p1, p2, p3 });
					g.FillRectangle(new SolidBrush(Color.Black), p1.X, rect.Y, p2.X - p1.X, rect.Height);

					Point rightBottom = new Point(rect.Right, rect.Bottom);
					Point p4 = new Point(rightBottom.X - capSize, rect.Bottom);
					Point p5 = new Point(rightBottom.X + capSize, rect.Bottom);
					Point p6 = new Point(rightBottom.X, rect.Bottom + capSize);
					g.FillPolygon(new SolidBrush(Color.Black), new Point[] { p4, p5, p6 });
					g.FillRectangle(new SolidBrush(Color.Black), p4.X, rect.Y, p5.X - p4.X, rect.Height);
				}
				else 
				{
					LinearGradientBrush b = new LinearGradientBrush(placement.Bounds, taskBackColor, taskGradientColor, 270f, true);
					g.FillRectangle(b, placement.Bounds);
					g.DrawRectangle(new Pen(taskBorderColor,1f), placement.Bounds);

					float percentWidth = placement.Bounds.Width/100f*placement.Task.PercentComplete;
					float third = placement.Bounds.Height/3f;

					Rectangle newRect = placement.Bounds;
					newRect.Height = (int)third;
					newRect.Width = (int)percentWidth;
					newRect.Y = newRect.Y + (int)third;
					g.FillRectangle(new SolidBrush(Color.Black), newRect);
				}

				if(placement.Task.Resource.Length>0)
				{
					Rectangle label = placement.Bounds;
					label.X = placement.Bounds.Right + 20;
					g.DrawString(placement.Task.Resource, new Font("Tahoma",8,FontStyle.Bold), new SolidBrush(Color.Black), label.X, label.Y);
				}
			}
		}

		/// <summary>
		/// Draws one day of the caption with its date and the six hour marks.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="dt"></param>
		void DrawDayCaption(Graphics g, int x, DateTime dt) 
		{
			// Maps the device origin to world space, so the caption stays at the top when the
			// graphics are translated.
			PointF p = TransformPoint(g, new PointF(0,0));
			int y = (int)p.Y;
			// Each day is split into four columns of dayWidth, for hours 0, 6, 12 and 18.
			int quarters = 4;

			g.FillRectangle(new LinearGradientBrush(new Rectangle(0, y, dayWidth*quarters, captionHeight), captionBackColor, captionGradientColor, 90f, true), x, y, dayWidth*quarters, captionHeight);
			g.DrawRectangle(captionPen, x, y, dayWidth*quarters, captionHeight);

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			g.DrawString(dt.ToString("ddd dd MMM"), new Font("Tahoma",8,FontStyle.Bold), textBrush, new RectangleF(x, y, dayWidth*quarters, captionHeight), sf);

			int offset = 0;
			for(int i = 0; i < quarters; i++)
			{
				string hourText = "";
				switch(i)
				{
					case 0:
						hourText = "0";
						offset = 0;
						break;
					case 1:
						hourText = "6";
						offset = dayWidth;
						break;
					case 2:
						hourText = "12";
						offset = dayWidth*2;
						break;
					case 3:
						hourText = "18";
						offset = dayWidth*3;
						break;
				}

				g.FillRectangle(new SolidBrush(captionBackColor), x+offset, y+captionHeight, dayWidth, dayBarHeight);
				g.DrawRectangle(captionPen, x+offset, y+captionHeight, dayWidth, dayBarHeight);
				// The hour marks are drawn in wheat; the shared textBrush keeps the caption text color.
				g.DrawString(hourText, new Font("Tahoma",8,FontStyle.Bold), Brushes.Wheat, new RectangleF(x+offset, y+captionHeight, dayWidth, dayBarHeight), sf);
			}
		}

		/// <summary>
		/// Draws the day captions from dt up to dtMax.
		/// </summary>
		void DrawDayCaptions(Graphics g, Rectangle rectangle, DateTime dt, DateTime dtMax) 
		{
			renderedWeeks = 0;
			TimeSpan span = dt.Subtract(startDate);
			// The x position comes from whole days since startDate, at 4 * dayWidth px per day.
			int x = (int)span.TotalDays * dayWidth * 4;
			linePen = Pens.Black;

			// The range is inclusive, so dtMax itself gets a caption.
			while(dt <= dtMax) 
			{
				renderedDays = renderedDays + 1;
				DrawDayCaption(g, x, dt);
				x += dayWidth * 4;
				dt = dt.AddDays(1);
			}
		}

		/// <summary>
		/// Shades a weekend day and draws the line that starts the day.
		/// </summary>
		void DrawDayColumn(Graphics g, int x, DateTime dt, int rows, int height) 
		{
			for(int i = 0; i < 4; i++)
			{
				// Weekend shading covers dayWidth * weekendFillWidth px from the day's left edge.
				if(fillWeekends && (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday))
					g.FillRectangle(new SolidBrush(weekendColor), x, captionHeight+dayBarHeight+2, dayWidth*weekendFillWidth, height);
			}

			linePen = Pens.Black;
			g.DrawLine(linePen, x, captionHeight+dayBarHeight+1, x, captionHeight+dayBarHeight+1+height);
		}

		/// <summary>
		/// Draws the row backgrounds and day columns from dt up to dtMax.
		/// </summary>
		void DrawDayGrid(Graphics g, Rectangle rectangle, int chartHeight, DateTime dt, DateTime dtMax, int rows) 
		{
			TimeSpan span = dt.Subtract(startDate);
			int x = (int)span.TotalDays * dayWidth * 4;
			// The row fills start at the device-space origin, so they cover the visible width when
			// the graphics are translated.
			int left = (int)TransformPoint(g, new PointF(0,0)).X;

			for(int i = 0; i < rows; i++)
			{
				if(i % 2 == 0)
					g.FillRectangle(new SolidBrush(chartBackColor), left, captionHeight+dayBarHeight+1+dataRowHeight*i, base.Width, dataRowHeight);
				else
					g.FillRectangle(new SolidBrush(alternateBackColor), left, captionHeight+dayBarHeight+1+dataRowHeight*i, base.Width, dataRowHeight);

				if(showRowLines)
					g.DrawLine(new Pen(rowLineColor), left, captionHeight+dayBarHeight+1+dataRowHeight*i, left+base.Width, captionHeight+dayBarHeight+1+dataRowHeight*i);
			}

			// The range is inclusive of dtMax, matching DrawDayCaptions so the columns line up
			// with the captions.
			while(dt <= dtMax) 
			{
				DrawDayColumn(g, x, dt, rows, chartHeight);
				x += dayWidth * 4;
				dt = dt.AddDays(1);
			}

			for(int i = 0; i < rows; i++)
			{
				if(showRowLines)
					g.DrawLine(linePen, left, captionHeight+dayBarHeight+1+dataRowHeight*i, left+base.Width, captionHeight+dayBarHeight+1+dataRowHeight*i);
			}

			// Closes the grid below the last row.
			g.DrawLine(linePen, left, captionHeight+dayBarHeight+1+chartHeight, left+base.Width, captionHeight+dayBarHeight+1+chartHeight);
		}

		void DrawLinks(Graphics g, Rectangle rectangle) 
		{
			// Returns without drawing when there is no bound data or no link list.
			if(projectData == null || projectData.Links == null) 
				return;
			
			foreach(ITaskRelation link in projectData.Links) 
			{
				int gap = 5;
				Pen pen = Pens.Blue;

				ItemPlacement fromItem;
				// Skips a link unless both ends were laid out in this pass.
				if((fromItem=tasks.FindByKey(link.Task1UniqueID))==null)
					continue;

				ItemPlacement toItem;
				if((toItem=tasks.FindByKey(link.Task2UniqueID))==null)
					continue;

				// The link type picks how the connector is routed. Inline links are drawn with
				// a 10 px offset instead of 5.
				switch(link.Type)
				{
					case ItemType.Standard:
						DrawFinishToFinishLink(g, pen, fromItem, toItem, gap);
						break;
					case ItemType.Summary:
						DrawFinishToStartLink(g, pen, fromItem, toItem, gap);
						break;
					case ItemType.Blank:
						DrawStartToFinishLink(g, pen, fromItem, toItem, gap);
						break;
					case ItemType.Inline:
						DrawStartToStartLink(g, pen, fromItem, toItem, gap+5);
						break;
				}
			}
		}

		void DrawStartToFinishLink(Graphics g, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap) 
		{
			// The line leaves the source bar from its left edge, 2 * gap px out.
			int offset = 2*gap;
			int rightOffset = 0;
			int yGap = 5;
			// The return leg runs at least 2 * gap px to the right of the target's right edge.
			// For example, at gap 5 with target.Right - source.Right = 30, rightOffset = 40.
			if(toItem.Bounds.Right - fromItem.Bounds.Right < 2*gap)
				rightOffset = 2*gap;
			else
				rightOffset = toItem.Bounds.Right - fromItem.Bounds.Right + 2*gap;

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Left,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Left-offset,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Left-offset,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Left-offset,toItem.Bounds.Top-yGap));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Left-offset,toItem.Bounds.Top-yGap),
				new Point(toItem.Bounds.Right+rightOffset,toItem.Bounds.Top-yGap));

			g.DrawLine(pen,
				new Point(toItem.Bounds.Right+rightOffset,toItem.Bounds.Top-yGap),
				new Point(toItem.Bounds.Right+rightOffset,toItem.Bounds.Bottom-toItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(toItem.Bounds.Right+rightOffset,toItem.Bounds.Bottom-toItem.Bounds.Height/2),
				new Point(toItem.Bounds.Right,toItem.Bounds.Bottom-toItem.Bounds.Height/2));

			DrawArrowLeft(g, new Point(toItem.Bounds.Right,toItem.Bounds.Bottom-toItem.Bounds.Height/2), pen.Color);
		}

		void DrawFinishToFinishLink(Graphics g, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap) 
		{
			int rightOffset = 0;
			// The vertical leg stays at least 2 * gap px to the right of the source's right
			// edge, so it does not run along the bar's end. It is then widened by how far the
			// target extends further right.
			if(toItem.Bounds.Right - fromItem.Bounds.Right < 2*gap)
				rightOffset = 2*gap;
			else
				rightOffset = toItem.Bounds.Right - fromItem.Bounds.Right + 2*gap;

			// Goes right from the source's middle, down or up to the target's middle, then back
			// left to the target's right edge.
			g.DrawLine(pen,
				new Point(fromItem.Bounds.Right,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Right+rightOffset,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Right+rightOffset,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Right+rightOffset,toItem.Bounds.Bottom-toItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Right+rightOffset,toItem.Bounds.Bottom-toItem.Bounds.Height/2),
				new Point(toItem.Bounds.Right,toItem.Bounds.Bottom-toItem.Bounds.Height/2));

			DrawArrowLeft(g, new Point(toItem.Bounds.Right,toItem.Bounds.Bottom-toItem.Bounds.Height/2), pen.Color);
		}

		/// <summary>
		/// Draws a line from the end of one task down to the top of the next one.
		/// </summary>
		void DrawFinishToStartLink(Graphics g, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap) 
		{
			int rightOffset = 0;
			// The drop is at least gap px right of the source's end. When the target starts
			// further right than that, the drop lands at the target's left edge.
			if(toItem.Bounds.Left - fromItem.Bounds.Right < gap)
				rightOffset = gap;
			else
				rightOffset = toItem.Bounds.Left - fromItem.Bounds.Right;

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Right,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Right+rightOffset,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Right+rightOffset,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Right+rightOffset,toItem.Bounds.Top));

			DrawArrowDown(g, new Point(fromItem.Bounds.Right+rightOffset,toItem.Bounds.Top), pen.Color);
		}

		/// <summary>
		/// Draws a line from the start of one item to the start of another.
		/// </summary>
		void DrawStartToStartLink(Graphics g, Pen pen, ItemPlacement fromItem, ItemPlacement toItem, int gap) 
		{
			// Goes left from the source's start by gap px, across to the target's row, then
			// right into the target's start.
			g.DrawLine(pen,
				new Point(fromItem.Bounds.Left,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Left-gap,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Left-gap,fromItem.Bounds.Bottom-fromItem.Bounds.Height/2),
				new Point(fromItem.Bounds.Left-gap,toItem.Bounds.Bottom-toItem.Bounds.Height/2));

			g.DrawLine(pen,
				new Point(fromItem.Bounds.Left-gap,toItem.Bounds.Bottom-toItem.Bounds.Height/2),
				new Point(toItem.Bounds.Left,toItem.Bounds.Bottom-toItem.Bounds.Height/2));

			DrawArrowRight(g, new Point(toItem.Bounds.Left,toItem.Bounds.Bottom-toItem.Bounds.Height/2), pen.Color);
		}

		void DrawArrowDown(Graphics g, Point tip, Color color) 
		{
			// Every arrowhead is a 12 px wide triangle, 6 px deep, with its tip on the given
			// point.
			int halfWidth = 6;
			int length = 6;

			Point[] pts=
			{
				new Point(tip.X, tip.Y),
				new Point(tip.X-halfWidth, tip.Y-length),
				new Point(tip.X+halfWidth, tip.Y-length)
			};
			g.FillPolygon(new SolidBrush(color),pts);
		}

		void DrawArrowRight(Graphics g, Point tip, Color color) 
		{
			int halfWidth = 6;
			int length = 6;

			Point[] pts=
			{
				new Point(tip.X, tip.Y),
				new Point(tip.X-length, tip.Y-halfWidth),
				new Point(tip.X-length, tip.Y+length)
			};
			g.FillPolygon(new SolidBrush(color),pts);
		}

		void DrawArrowLeft(Graphics g, Point tip, Color color) 
		{
			int halfWidth = 6;
			int length = 6;

			Point[] pts=
			{
				new Point(tip.X, tip.Y),
				new Point(tip.X+length, tip.Y-halfWidth),
				new Point(tip.X+length, tip.Y+length)
			};
			g.FillPolygon(new SolidBrush(color),pts);
		}

		/// <summary>
		/// Draws a milestone as a diamond centered in the given rectangle.
		/// </summary>
		void DrawMilestone(Graphics g, Rectangle rect, Color color) 
		{
			int centerX = rect.Left + rect.Width/2;
			int centerY = rect.Top + rect.Height/2;
			// The diamond has a fixed half-diagonal of 8 px, whatever the size of rect.
			int size = 8;

			Point[] pts=
			{
				new Point(centerX, centerY-size),
				new Point(centerX+size, centerY),
				new Point(centerX, centerY+size),
				new Point(centerX-size, centerY)
			};
			g.FillPolygon(new SolidBrush(color),pts);
		}

		/// <summary>
		/// Fills the whole control with the control background color.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void ClearBackground(Graphics g, Rectangle rectangle) 
		{
			PointF p = TransformPoint(g, new PointF(0,0));
			g.FillRectangle(new SolidBrush(controlBackColor), p.X, p.Y , base.Width, base.Height);
		}

		/// <summary>
		///This routine draws in the watermark for the control. The watermark is a graphic	 
		///that appears in the client window. 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void DrawWatermark(Graphics g, Rectangle rectangle) 
		{
			// if we do not have a valid watermark, load one in
			if(watermark==null) 
			{
				const string strImageResource="Evverio.Gant.watermark.png";

				Assembly assembly = this.GetType().Assembly;

				using (Stream stream=assembly.GetManifestResourceStream(strImageResource))
				{
					watermark= new Bitmap(stream);
					stream.Close();
				}
			}

			// Puts the image in the bottom right corner, mapped through the current transform.
			PointF p = TransformPoint(g, new PointF((base.Width-watermark.Width),base.Height-watermark.Height));

			g.DrawImage(watermark,p.X,p.Y,watermark.Width,watermark.Height);
		}

		/// <summary>
		/// This is the top caption drawing routine, one cell per visible week.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void DrawTopCaption(Graphics g, Rectangle rectangle) 
		{ 
			renderedWeeks = 0;
			DateTime week = visibleStart;
			// Week cells are 7 * dayWidth wide, so one day here is a single dayWidth, not the four
			// columns of the day captions.
			int x = xOffset;

			// Steps a week at a time from visibleStart. A partial last week before visibleEnd
			// still gets a full cell.
			while(week < visibleEnd) 
			{
				renderedWeeks++;

				using(LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, dayWidth*7, captionHeight), captionBackColor, captionGradientColor, 90f, true))
					g.FillRectangle(brush, x, 0, dayWidth*7, captionHeight);
				g.DrawRectangle(captionPen, x, 0, dayWidth*7, captionHeight);

				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				Font font = new Font("Tahoma",8,FontStyle.Bold);
				g.DrawString(week.ToString("dd-MMM-yyyy"), font, textBrush, new RectangleF(x, 0f, dayWidth*7, captionHeight), sf);

				int offset = 0;
				for(int i = 0; i < 7; i++)
				{
					string dayLetter = "";
					switch(i)
					{
						case 0:
							dayLetter = "M";
							offset = 0;
							break;
						case 1:
							dayLetter = "T";
							offset = dayWidth;
							break;
						case 2:
							dayLetter = "W";
							offset = dayWidth*2;
							break;
						case 3:
							dayLetter = "T";
							offset = dayWidth*3;
							break;
						case 4:
							dayLetter = "F";
							offset = dayWidth*4;
							break;
						case 5:
							dayLetter = "S";
							offset = dayWidth*5;
							break;
						case 6:
							dayLetter = "S";
							offset = dayWidth*6;
							break;
					}

					g.FillRectangle(new SolidBrush(captionBackColor), x+offset, captionHeight, dayWidth, dayBarHeight);
					g.DrawRectangle(captionPen, x+offset, captionHeight, dayWidth, dayBarHeight);
					g.DrawString(dayLetter, font, textBrush, new RectangleF(x+offset, captionHeight, dayWidth, dayBarHeight), sf);
				}
				font.Dispose();
				sf.Dispose();

				x = x + dayWidth*7;
				week = week.AddDays(7);
			}
		}

		/// <summary>
		/// This routine draws the row backgrounds and the grid, clipped to the given rectangle.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rectangle"></param>
		void DrawWeekGrid(Graphics g, Rectangle rectangle) 
		{
			// Clip to the window
			g.SetClip(rectangle);

			int x = 0;

			int rowCount;
			try 
			{
				// Reading RowCount with no bound data falls back to zero rows.
				rowCount = projectData.RowCount;
			} 
			catch 
			{
				rowCount = 0;
			}

			// The total height of all rows, whether or not they fit in the control.
			int chartHeight = rowCount * dataRowHeight;
			DateTime day = visibleStart;

			// Fill the rows in alternating colors
			for(int i = 0; i < rowCount; i++)
			{
				if(i % 2 == 0)
					g.FillRectangle(new SolidBrush(chartBackColor), 0, captionHeight+dayBarHeight+1+dataRowHeight*i, base.Width, dataRowHeight);
				else
					g.FillRectangle(new SolidBrush(alternateBackColor), 0, captionHeight+dayBarHeight+1+dataRowHeight*i, base.Width, dataRowHeight);

				if(showRowLines)
					g.DrawLine(new Pen(rowLineColor), 0, captionHeight+dayBarHeight+1+dataRowHeight*i, base.Width, captionHeight+dayBarHeight+1+dataRowHeight*i);
			}

			// Draw the week seperators, weekend cells and day lines
			while(day < visibleEnd)
			{
				// Each week starts at x with a line, then days 1 to 6 follow at dayWidth spacing.
				g.DrawLine(linePen, x, captionHeight+dayBarHeight+1, x, captionHeight+dayBarHeight+1+chartHeight);

				for(int d = 1; d < 7; d++)
				{
					// Days 5 and 6 of each week, Saturday and Sunday when the week starts on a
					// Monday, are shaded.
					if(fillWeekends && d >= 5)
						g.FillRectangle(new SolidBrush(weekendColor), x+dayWidth*d, captionHeight+dayBarHeight+2-yOffset, dayWidth, chartHeight);

					// The line before Sunday is drawn even when vertical lines are turned off.
					if(d == 6)
						g.DrawLine(new Pen(verticalLineColor), x+dayWidth*d, captionHeight+dayBarHeight+1-yOffset, x+dayWidth*d, captionHeight+dayBarHeight+1+chartHeight-yOffset);

					if(showVerticalLines && d < 6)
						g.DrawLine(new Pen(verticalLineColor), x+dayWidth*d, captionHeight+dayBarHeight+1-yOffset, x+dayWidth*d, captionHeight+dayBarHeight+1+chartHeight-yOffset);
				}

				x = x + dayWidth*7;
				day = day.AddDays(7);
			}

			// Draw my horizontal lines
			for(int i = 0; i < rowCount; i++)
			{
				if(showRowLines)
					g.DrawLine(linePen, 0, captionHeight+dayBarHeight+1+dataRowHeight*i, base.Width, captionHeight+dayBarHeight+1+dataRowHeight*i);
			}

			g.DrawLine(linePen, 0, captionHeight+dayBarHeight+1+chartHeight, base.Width, captionHeight+dayBarHeight+1+chartHeight);
			// Removes the clip so later drawing is not restricted to this rectangle.
			g.ResetClip();
		}

		void WriteDebugInfo(Graphics g, Rectangle rectangle) 
		{
			StringBuilder metricsText = new StringBuilder();
			SolidBrush brush = new SolidBrush(Color.Black);

			metricsText.Append(string.Concat("Metrics\r\nClient Window :  ", base.Width.ToString(), ",", base.Height.ToString(), "\r\n"));
			metricsText.Append(string.Concat("              Horiz. Scoll Pos. = ", this.hScrollBar1.Value, "\r\n"));
			metricsText.Append(string.Concat("              Clipped Start Date  = ", this.visibleStart.ToString("dd-MMM-yyyy"), "\r\n"));
			metricsText.Append(string.Concat("              Clipped End Date  = ", this.visibleEnd.ToString("dd-MMM-yyyy"), "\r\n"));
			metricsText.Append(string.Concat("            Weeks Rendered  = ", this.renderedDays.ToString(), "\r\n"));
			metricsText.Append(string.Concat("              Y-OffSet = ", yOffset.ToString(), "\r\n"));
			metricsText.Append(string.Concat("              Mouse (x,y) = ", mouseX.ToString(), ",", mouseY.ToString(), "\r\n"));
			metricsText.Append(string.Concat("              this (height,width) = ", base.Height.ToString(), ",", base.Width.ToString(), "\r\n"));
			metricsText.Append("               VScroll H,max,val,lch,smch = "+this.vScrollBar1.Height.ToString()+","+this.vScrollBar1.Maximum.ToString()+","+this.vScrollBar1.Value.ToString()+","+this.vScrollBar1.LargeChange.ToString()+","+this.vScrollBar1.SmallChange.ToString()+"\r\n");
			// Needs bound data; projectData is read here without a null check.
			metricsText.Append(string.Concat("               Visible/Rendered = ", projectData.VisibleList.Count, "/", tasks.Count, "\r\n"));

			PointF p = TransformPoint(g, new PointF(100,100));
			g.DrawString(metricsText.ToString(),new Font("Tahoma",8,FontStyle.Bold),brush,p); 
		}

		public PointF TransformPoint(Graphics g, PointF point) 
		{
			PointF[] points = {point};
			// Converts device coordinates to world coordinates through the current transform.
			GanttView.DeviceToWorld(g, points);
			return points[0];
		}

		private void InitializeComponent()
		{
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.hScrollBar1.Location = new System.Drawing.Point(0, 320);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(472, 16);
			this.hScrollBar1.TabIndex = 0;
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.vScrollBar1.LargeChange = 20;
			this.vScrollBar1.Location = new System.Drawing.Point(472, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(17, 320);
			this.vScrollBar1.SmallChange = 20;
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(120, 0);
			this.button1.Name = "button1";
			this.button1.TabIndex = 2;
			this.button1.Text = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// Gant
			// 
			this.Controls.Add(this.button1);
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.hScrollBar1);
			this.ForeColor = System.Drawing.SystemColors.Window;
			this.Name = "Gant";
			this.Size = new System.Drawing.Size(488, 336);
			this.Resize += new System.EventHandler(this.GantChart_Resize);
			this.Load += new System.EventHandler(this.GantChart_Load);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GantChart_MouseMove);
			this.ResumeLayout(false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void GantChart_Load(object sender, System.EventArgs e)
		{
		}

		private void GantChart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseX = e.X;
			mouseY = e.Y;
			// Repaints on every mouse move so the tooltip follows the pointer.
			base.Invalidate();
		}

		public void HandleDataChanged(object sender, System.EventArgs e) 
		{
			// Layout must finish first, because the scroll range is sized from the recalculated
			// dates.
			RecalculateDates();
			UpdateScrollBars();
			base.Invalidate();
		}

		private void GantChart_Resize(object sender, System.EventArgs e)
		{
			UpdateScrollBars();
		}

		void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			// Forces a full repaint after horizontal scrolling.
			clippedTasks.Clear();
			base.Invalidate();
		}

		void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			// Passes vertical scrolls on to ContentScrolled subscribers, so a linked view can stay
			// in step.
			if(scrollHandler != null)
				scrollHandler(sender, e);
			base.Invalidate();
		}

		public void ZoomIn()
		{
			// Four times the day width: the bars are laid out again and the scroll range grows
			// fourfold, so the horizontal scroll position, multiplied by 4, stays in range.
			dayWidth = dayWidth * 4;
			RecalculateDates();
			UpdateScrollBars();
			hScrollBar1.Value = hScrollBar1.Value * 4;
			base.Invalidate();
		}

		public void ZoomOut()
		{
			// A quarter of the day width, but at least one pixel. The scroll position keeps the
			// first visible day, so it stays in the narrower range.
			int days = hScrollBar1.Value / dayWidth / 4;
			dayWidth = Math.Max(1, dayWidth / 4);
			RecalculateDates();
			UpdateScrollBars();
			hScrollBar1.Value = days * dayWidth * 4;
			base.Invalidate();
		}

		public ItemCollection Tasks 
		{
			get { return tasks; }
		}

		public void BindProjectData(ref GanttGridBase gridData) 
		{
			if(this.projectData!=null) 
			{
				// Detaches from the previous data first, so its row changes no longer trigger a
				// recalculation here.
				this.projectData.RowChanged -= new GanttGridBase.RowChangedHandler(HandleDataChanged);
			}

			this.projectData=gridData;
			// gridData must not be null. Binding alone does not lay out the chart; that happens on
			// the first RowChanged.
			this.projectData.RowChanged += new GanttGridBase.RowChangedHandler(HandleDataChanged);
		}

		/// <summary>
		/// Times one hundred renderings of the chart and shows the elapsed time.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			DateTime started = DateTime.Now;
			// Changes the weekend fill width for every later paint as well.
			weekendFillWidth = 4;
			Graphics g = base.CreateGraphics();
			g.PageUnit = GraphicsUnit.Pixel;

			// Draws 100 times into a small area to time rendering.
			for(int i = 0; i < 100; i++)
				DrawChart(g, new Rectangle(0, 0, 100, 100));
			g.Dispose();

			DateTime finished = DateTime.Now;
			MessageBox.Show(finished.Subtract(started).ToString());
		}

		[System.ComponentModel.DescriptionAttribute("What pen to draw the vertical grid lines with."), System.ComponentModel.CategoryAttribute("Colors")]
		public Color VerticalLineColor 
		{
			get { return verticalLineColor; }
			set { verticalLineColor = value; }
		}

		[System.ComponentModel.DescriptionAttribute("What pen to draw the vertical grid lines with."), System.ComponentModel.CategoryAttribute("Colors")]
		public Color RowLineColor 
		{
			get { return rowLineColor; }
			set { rowLineColor = value; }
		}

		[System.ComponentModel.DescriptionAttribute("Indicates the color that weekends are rendered in."), System.ComponentModel.CategoryAttribute("Colors")]      
		public Color WeekendColor 
		{             
			get { return weekendColor; }             
			set { weekendColor = value; }         
		} 

		[System.ComponentModel.DescriptionAttribute("Fill in weekends with color."), System.ComponentModel.CategoryAttribute("Colors")]
		public bool FillWeekends 
		{             
			get { return fillWeekends; }
			set { fillWeekends = value; }         
		} 		

		[System.ComponentModel.DescriptionAttribute("Fill in vertical grid lines with color."), System.ComponentModel.CategoryAttribute("Colors")]
		public bool ShowVerticalLines 
		{             
			get { return showVerticalLines; }             
			set { showVerticalLines = value; }         
		} 

		[System.ComponentModel.DescriptionAttribute("Fill in vertical grid lines with color."), System.ComponentModel.CategoryAttribute("Colors")]
		public bool ShowRowLines 
		{             
			get { return showRowLines; }             
			set { showRowLines = value; }         
		} 

		[System.ComponentModel.DescriptionAttribute("Indicates the color of the text that appears in the top caption."),	System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color CaptionTextColor
		{             
			get { return captionTextColor; }
			set { captionTextColor= value; textBrush.Color = value; }         
		}     
        
		/// <summary>
		/// Indicates the background color of the top caption.
		/// </summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the background color of the top caption."),	System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color CaptionBackColor		
		{             
			get { return captionBackColor; }
			set { captionBackColor = value; }         
		}

		/// <summary>
		/// Indicates the background color2 of the top caption.
		/// </summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the background color2 of the top caption."),	System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color CaptionGradientColor 
		{             
			get { return captionGradientColor; }
			set { captionGradientColor = value; }         
		}

		/// <summary>
		/// Indicates the color of the grid lines.
		/// </summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the color of the grid lines."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color GridColor
		{             
			get { return gridColor; }             
			set { gridColor = value; }         
		}		

		/// <summary>
		/// Indicates the caption height.
		/// </summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the caption height."), System.ComponentModel.CategoryAttribute("Layout")]                 
		public int CaptionHeight 
		{
			get { return captionHeight; }
			set { captionHeight = value; }         
		}

		/// <summary>
		/// Indicates the height of the day bar.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the height of the day bar."), System.ComponentModel.CategoryAttribute("Layout")]                 
		public int DayBarHeight 
		{
			get { return dayBarHeight; }
			set { dayBarHeight = value; }         
		}

		/// <summary>
		///Indicates the height of the data row.
		///</summary>  
		[System.ComponentModel.DescriptionAttribute("Indicates the height of the data row."), System.ComponentModel.CategoryAttribute("Layout")]                 
		public int DataRowHeight 
		{             
			get { return dataRowHeight; }   
			set { dataRowHeight = value; }         
		}

		/// <summary>
		///Indicates the start date for the control.
		///</summary>  
		[System.ComponentModel.DescriptionAttribute("Indicates the start date for the control."), System.ComponentModel.CategoryAttribute("Data")]                 
		public System.DateTime StartDate 
		{
			get{ return startDate; }   
			set
			{ 
				DateTime tempDate = value;
				
				// Move back to the Monday on or before the given date
				for(; tempDate.DayOfWeek !=System.DayOfWeek.Monday; tempDate = tempDate.AddDays(-1));
				
				startDate = tempDate;
				UpdateScrollBars();
			}
		}

		/// <summary>
		///Indicates the end date for the control.
		///</summary>  
		[System.ComponentModel.DescriptionAttribute("Indicates the end date for the control."), System.ComponentModel.CategoryAttribute("Data")]                 
		public DateTime EndDate 
		{
			get { return endDate; }         
			set
			{ 
				DateTime tempDate = value;
				
				// Move forward to the Monday on or after the given date
				for(;tempDate.DayOfWeek !=DayOfWeek.Monday;tempDate = tempDate.AddDays(1));
				
				endDate = tempDate;
				UpdateScrollBars();
			}
		}

		/// <summary>
		///Indicates the width of each day.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the width of each day."), System.ComponentModel.CategoryAttribute("Layout")]                 
		public int DayWidth 
		{
			get { return dayWidth; }  
			set 
			{ 
				dayWidth = value; 
				// Day width scales the scroll range, so the scroll bars are resized here.
				UpdateScrollBars(); 
			}         
		}

		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the lines that seperate each day."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color DaySeparatorColor 
		{
			get { return daySeparatorColor; }         
			set 
			{ 
				daySeparatorColor=value; 
				UpdateScrollBars();
			}         
		}

		/// <summary>
		///Indicates the Color of the lines that seperate each week.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the lines that seperate each week."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color WeekSeparatorColor 
		{
			get { return weekSeparatorColor; }         
			set 
			{ 
				weekSeparatorColor=value; 
				UpdateScrollBars(); 
			}         
		}

		/// <summary>
		///Indicates the Color of the controls background.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the controls background."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color ControlBackColor
		{
			get { return controlBackColor; }         
			set 
			{ 
				controlBackColor = value; 
				UpdateScrollBars(); 
			}         
		}

		/// <summary>
		///Indicates the Color of the background of the gant.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the background of the gant."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color ChartBackColor 
		{
			get { return chartBackColor; }         
			set 
			{ 
				chartBackColor = value; 
				UpdateScrollBars(); 
			}         
		}

		/// <summary>
		///Indicates the AlternatedColor of the background of the gant.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Alternate Color of the background of the gant."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color AlternateBackColor 
		{
			get { return alternateBackColor; }         
			set 
			{ 
				alternateBackColor = value; 
				UpdateScrollBars();
			}         
		}

		/// <summary>
		///Indicates the Color of the background of a gant/task
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the background of a gant/task."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color TaskBackColor 
		{
			get { return taskBackColor; }         
			set 
			{ 
				taskBackColor = value; 
				UpdateScrollBars(); 
			}         
		}

		/// <summary>
		///Indicates the Color2 of the background of a gant/task.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color2 of the background of a gant/task."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color TaskGradientColor 
		{
			get { return taskGradientColor; }         
			set 
			{ 
				taskGradientColor = value; 
				UpdateScrollBars();
			}         
		}

		/// <summary>
		///Indicates the Color of the border of a gant/task.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the border of a gant/task."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color TaskBorderColor 
		{
			get { return taskBorderColor; }         
			set 
			{ 
				taskBorderColor = value; 
				UpdateScrollBars(); 
			}         
		}

		/// <summary>
		///Indicates the Color of the text in a gant/task.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the text in a gant/task."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color TaskTextColor 
		{
			get { return taskTextColor; }         
			set 
			{ 
				taskTextColor = value;
				UpdateScrollBars();
			}         
		}

		/// <summary>
		///Indicates the Color of the text in a gant/task.
		///</summary>         
		[System.ComponentModel.DescriptionAttribute("Indicates the Color of the text in a gant/task."), System.ComponentModel.CategoryAttribute("Colors")]                 
		public Color TaskLabelColor 
		{
			get { return taskLabelColor; }         
			set 
			{ 
				taskLabelColor = value;
				UpdateScrollBars();
			}         
		}
	}
}
