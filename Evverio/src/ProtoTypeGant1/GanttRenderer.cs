using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace ProtoTypeGant1 {
	public class GanttRenderer : IGanttGridRenderer {
// =====================================================================
// Variables
// =====================================================================
		private int pageWidth = 4; 


// =====================================================================
// Constructor
// =====================================================================
		public GanttRenderer() {
		}

// =====================================================================
// Grid divisions
// =====================================================================
		public void SetGridDivisions() {
		}


		public float GetGridDivisions() {
			// Divides Scroller page width by 7 days for each grid line
			return 1f / 7f;
		}

// =====================================================================
// Render methods
//		Performs drawing to screen, printer or metafile
// =====================================================================
		public void DrawCaption(
			Graphics g, 
			Rectangle clipRect, 
			DateTime currentDay,
			DateTime endDay, 
			DateTime startRange,
			DateTime endRange,
			int gridWidth,
			Pen weekGridPen, 
			Pen gridPen,
			int captionHeight, 
			int dayBarHeight,
			Color captionBackColor,
			Color captionBackColor2,
			SolidBrush textBrush) {

			// ========================================================
			// Draw Months Row
			// ========================================================
			currentDay = startRange;

			// Find start of the week Monday
			for (; currentDay.DayOfWeek != DayOfWeek.Monday; currentDay = currentDay.AddDays(-1)) {
			}
			// firstMonday keeps the Monday at or before startRange, so week captions and month
			// captions start at the same x of 0.
			DateTime firstMonday = currentDay;

			float startX = 0;
			float monthWidth;
			int datesInMonth;

			// Months run one past endDay so the caption row reaches the right edge of the grid.
			while (currentDay <= endDay.AddMonths(1)) {
				datesInMonth = 0;

				// Determine number of dates starting with Monday that have been skipped to this point
				if (startX == 0) {
					// Grab any starting dates
					int daysInMonth = System.DateTime.DaysInMonth(currentDay.Year, currentDay.Month);
					// On the first caption only the rest of the month from the Monday onward is
					// counted, the Monday itself included, so the first month caption is narrower
					// and a Monday falling on the month's last day gives 1.
					datesInMonth = daysInMonth - currentDay.Day + 1;

					if (datesInMonth == 0) {
						datesInMonth = 1;
					}
				} else {
					datesInMonth = System.DateTime.DaysInMonth(currentDay.Year, currentDay.Month);
				}

				// Days are scaled to pixels with gridWidth per 7 days. Example: 31 days at
				// gridWidth 70 is 310 pixels.
				monthWidth = (float)datesInMonth * (float)gridWidth;

				// Calcualte new month caption width;
				monthWidth = monthWidth / 7.0f;

				// Draw month caption
				DrawCaptionItem(g, (int)startX, currentDay, gridPen, (int)monthWidth, captionHeight, dayBarHeight, captionBackColor, captionBackColor2,  textBrush);
				// Set starting point for next month caption
				startX += monthWidth;

				// Advance to next month
				currentDay = currentDay.AddMonths(1);
			}

			// ========================================================
			// Draw Dates Row
			// ========================================================
			int top = (int)TranslateScreenToLogical(g, new PointF(0, 0)).Y;

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			startX = 0;
			SolidBrush backBrush = new SolidBrush(captionBackColor);
			Font dateFont = new System.Drawing.Font("Tahoma", 8.0F, FontStyle.Bold);

			// One caption for each week
			for (DateTime ddate = firstMonday; ddate <= endDay; ddate = ddate.AddDays(7.0)) {
				// Draw Background Shade of Dates Row
				g.FillRectangle(backBrush, startX, top + captionHeight, gridWidth, dayBarHeight);

				// Draw Dates Row Grid
				g.DrawRectangle(gridPen, (int)startX, top + captionHeight, gridWidth, dayBarHeight);

				// Create RectangleF for Date Caption
				RectangleF rect = new RectangleF(startX, top + captionHeight, gridWidth, dayBarHeight);
				// Print Date
				g.DrawString(ddate.ToString("dd"), dateFont, textBrush, rect, format);

				// Set starting point for next week caption
				startX += gridWidth;
			}
			backBrush.Dispose();
			dateFont.Dispose();
			format.Dispose();
		}


		public void DrawCaptionItem(
			Graphics g, 
			int xoffset, 
			DateTime currentDay,
			Pen gridPen, 
			int captionWidth,
			int captionHeight, 
			int dayBarHeight,
			Color captionBackColor,
			Color captionBackColor2,
			SolidBrush textBrush) {
			
			int top = (int)TranslateScreenToLogical(g, new PointF(0, 0)).Y;

			// Draw background shading
			using (LinearGradientBrush brush = new LinearGradientBrush (new Rectangle(0, top, captionWidth, captionHeight), captionBackColor, captionBackColor2, 90, true))
				g.FillRectangle(brush, xoffset, top, captionWidth, captionHeight);

			// Draw Box
			g.DrawRectangle(gridPen, xoffset, top, captionWidth, captionHeight);

			// Create string formatting for alignment
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			// Create Rectangle for month caption
			RectangleF rect = new RectangleF(xoffset, top, captionWidth, captionHeight);
			// Print Month
			using (Font monthFont = new System.Drawing.Font("Tahoma", 8.0F, FontStyle.Bold))
				g.DrawString(currentDay.ToString("MMM yyyy"), monthFont, textBrush, rect, format);
			format.Dispose();
		}


		public void DrawGrid(
			Graphics g,
			Rectangle clipRect, 
			int gridHeight,
			DateTime currentDay,
			DateTime endDay, 
			int rowCount,
			DateTime startRange,
			int gridWidth,
			Color rowColor,
			int captionHeight,
			int dayBarHeight,
			Color altRowColor,
			int dataRowHeight,
			int clientWidth,
			bool renderHorizLines,
			Color horizontalLine,
			bool renderWeekEnds,
			Color gantWeekEndColor,
			Color verticalLine,
			Pen weekGridPen) {
				
			int clientLeft =(int) TranslateScreenToLogical(g, new PointF(0, 0)).X;

			// Calculate starting position
			float tabOffset = 0;
			SolidBrush rowBrush = new SolidBrush(rowColor);
			SolidBrush altRowBrush = new SolidBrush(altRowColor);
			Pen linePen = new Pen(horizontalLine);

			// Draw data row number and shading
			for (int i = 0; i < rowCount; i++) {

				// Even rows take rowColor and odd rows altRowColor, starting below the caption and
				// date rows.
				if (i % 2 == 0) {
					g.FillRectangle(rowBrush, clientLeft, (captionHeight + dayBarHeight) + (dataRowHeight * i), clientWidth, dataRowHeight);
				}else {
					g.FillRectangle(altRowBrush, clientLeft, (captionHeight + dayBarHeight) + (dataRowHeight * i), clientWidth, dataRowHeight);
				}

				if (renderHorizLines == true)
					g.DrawLine(linePen, clientLeft, (captionHeight + dayBarHeight) + (dataRowHeight * i), clientLeft + clientWidth, (captionHeight + dayBarHeight) + (dataRowHeight * i));
			}

			// Draw Grid from the first Monday of the starting month
			for (currentDay = new DateTime(startRange.Year, startRange.Month, 1); currentDay.DayOfWeek != DayOfWeek.Monday; currentDay = currentDay.AddDays(1))
			{
			}

			while (currentDay <= endDay) {
				// Each month's width is its day count times gridWidth / 7, in float to keep
				// fractions; only the drawn offset is cut to int.
				float monthWidth = (float)DateTime.DaysInMonth(currentDay.Year, currentDay.Month) * (float)gridWidth / 7f;

				DrawGridItem(g, (int)tabOffset, currentDay, endDay, rowCount, gridHeight, renderWeekEnds, gantWeekEndColor, captionHeight, dayBarHeight, gridWidth, verticalLine, weekGridPen);

				tabOffset += monthWidth;

				// Advance to next month
				currentDay = currentDay.AddMonths(1);
			}

			// Draw closing line below the grid
			g.DrawLine(linePen, clientLeft, (captionHeight + dayBarHeight + 1) + gridHeight, clientLeft + clientWidth, (captionHeight + dayBarHeight + 1) + gridHeight);
			rowBrush.Dispose();
			altRowBrush.Dispose();
			linePen.Dispose();
		}

		public void DrawGridItem(
			Graphics g, 
			int xoffset, 
			DateTime currentDay,
			DateTime endOfGantt,
			int rowCount, 
			int gridHeight,
			bool renderWeekEnds,
			Color gantWeekEndColor,
			int captionHeight, 
			int dayBarHeight,
			int gridWidth,
			Color verticalLine,
			Pen weekGridPen) {
				
			// Draw item line
			using (Pen linePen = new Pen(verticalLine))
				g.DrawLine(linePen, xoffset, (captionHeight + dayBarHeight), xoffset, (captionHeight + dayBarHeight) + gridHeight);
			}

		public void PaintBackground(GantControl control, Graphics g, ItemCollection tasks, Rectangle clipRect) {
		}

// =====================================================================
// Layout of the chart items
// =====================================================================
		public void UpdateView(GanttDataSource myModel, ItemCollection renderList, DateTime startRange, DateTime endRange, int dataRowHeight, int gridWidth, int captionHeight, int dayBarHeight) {
			
			int row = 0;

			foreach (ItemPlacement item in myModel.VisibleList) {
				// The row index advances even for items skipped below, so every visible item keeps
				// its own row slot and bars stay aligned with the grid shading.
				int currentRow = row++;

				if (item.Task == null) continue;

				// Length of the item in days, including the last day
				int dayCount = item.Task.Finish.Subtract(item.Task.Start).Days + 1;
				// Days from the start of the view
				int leadIn = item.Task.Start.Subtract(myModel.WeekStart).Days;

				Rectangle newRect = new Rectangle();
				int barHeight = 0;
				int barTop = 0;
				int rowTop = captionHeight + dayBarHeight + currentRow * dataRowHeight;

				// Value of 1 grid pixel to ratio of 1 minute
				float minuteWidth;
				TimeSpan duration;

				if (item.Task.Type == RowKind.MileStone) {
					// Milestones are square: the same value is used for width and height, 80% of
					// the row height.
					barHeight = dataRowHeight * 80 / 100;
					barTop = (dataRowHeight - barHeight) / 2;

					// leadIn * gridWidth / 7 is integer arithmetic, so the product is taken before
					// dividing. Example: leadIn 10 and gridWidth 70 gives 100 pixels; the minute
					// offset below adds the part-day remainder.
					newRect = new Rectangle(leadIn * gridWidth / 7, rowTop + barTop, barHeight, barHeight);

					// Adjust based on the time of day of the start
					minuteWidth = gridWidth / 7f / 24f / 60f;
					// Start time of day moves the marker right within its day. Example: gridWidth
					// 70 makes minuteWidth 70/10080, so a 12:00 start adds (int)(720 * 0.00694),
					// which is 5 pixels, half of a 10 pixel day.
					newRect.X += (int)((item.Task.Start.Hour * 60 + item.Task.Start.Minute) * minuteWidth);
				} else if (item.Task.Type == RowKind.Header) {
					barHeight = dataRowHeight * 30 / 100;
					barTop = (dataRowHeight - barHeight) / 2;

					newRect = new Rectangle(leadIn * gridWidth / 7, rowTop + barTop, dayCount * gridWidth, barHeight);

					// Adjust based on the time of day of the start
					minuteWidth = gridWidth / 7f / 24f / 60f;
					newRect.X += (int)((item.Task.Start.Hour * 60 + item.Task.Start.Minute) * minuteWidth);

					// Width by the number of minutes between start and finish
					duration = item.Task.Finish.Subtract(item.Task.Start);
					// Width counts only whole days, hours and minutes of the span, so seconds are
					// dropped. Example: gridWidth 70 gives 10 pixels a day, and a 2 day 12 hour
					// span gives 3600 minutes * 70/10080, which is 25 pixels.
					newRect.Width = (int)((duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes) * minuteWidth);
				} else {
					// Task Bars are shorter, so fit evenly within each row
					barHeight = dataRowHeight * 60 / 100;
					barTop = (dataRowHeight - barHeight) / 2;

					// The width starts as dayCount * gridWidth * pageWidth, but it is always
					// replaced two steps below by the minute-based width, so only X, Y and Height
					// from this constructor reach Bounds.
					newRect = new Rectangle(leadIn * gridWidth / 7, rowTop + barTop, dayCount * gridWidth * pageWidth, barHeight);

					// Adjust based on the time of day of the start
					minuteWidth = gridWidth / 7f / 24f / 60f;
					newRect.X += (int)((item.Task.Start.Hour * 60 + item.Task.Start.Minute) * minuteWidth);

					// Width by the number of minutes between start and finish
					duration = item.Task.Finish.Subtract(item.Task.Start);
					newRect.Width = (int)((duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes) * minuteWidth);

					// A task whose start and finish are less than one minute apart would get zero
					// width, so it is kept one pixel wide and stays visible.
					if (newRect.Width == 0)
						newRect.Width = 1;
				}

				item.Bounds = newRect;
				renderList.Add(item);
			}
		}


		public DateTime GetClipDate(int hScrollValue, int gridWidth, DateTime startRange) {

			// A week is gridWidth pixels wide, so a pixel is 7 / gridWidth days. Example: scroll
			// 350 with gridWidth 70 is 35 days, and scroll 100 with gridWidth 20 is 35 days.
			int days = hScrollValue * 7 / gridWidth;

			DateTime currentDay = startRange.AddDays(days);

			// Start from the first Monday of that month
			currentDay = new DateTime(currentDay.Year, currentDay.Month, 1);

			while (currentDay.DayOfWeek != DayOfWeek.Monday) {
				currentDay = currentDay.AddDays(1);
			}

			return currentDay;
		}


		public DateTime GetClipEndDate(DateTime clipDate, int clientWidth, int gridWidth) {
			// add 30 on to end of width calculation to make sure there's no gaps on the far right

			int chartWidth = clientWidth / gridWidth * 7;

			// add a month for right inclusion
			chartWidth += 30;

			return clipDate.AddDays(chartWidth);
		}

		public PointF TranslateScreenToLogical(Graphics g, PointF pt) {
			PointF[] points = new PointF[1];
			points[0] = pt;

			// Converts a device point to world coordinates, so with a scroll transform on g the
			// screen origin maps to the visible logical top-left.
			GanttView.DeviceToWorld(g, points);

			return points[0];
		}

		public int GetPagesAcross(
			Rectangle clipRect,
			int gridWidth,
			int gridSectionWidth,
			DateTime startRange,
			DateTime endRange,
			ref int totalPages,
			ref int totalPagesX,
			ref int totalPagesY) {

			TimeSpan diff;
			int chartWidth = 0;

			DateTime paddedEnd = endRange;

			// endRange is rounded forward to a Monday so the last partial week counts as a full
			// grid column on the printout.
			for (; paddedEnd.DayOfWeek != DayOfWeek.Monday; paddedEnd = paddedEnd.AddDays(1))
			{
			}

			diff = paddedEnd.Subtract(startRange);

			// Example: 56 days at gridWidth 70 gives 560 pixels; with gridSectionWidth 200 and a
			// 500 wide page, 760/500 rounds up to 2 pages across.
			chartWidth = diff.Days * gridWidth / 7;

			float totalHoriz = gridSectionWidth + chartWidth;

			float exactPagesX = totalHoriz / (float)clipRect.Width;

			totalPagesX = (int)Math.Ceiling(exactPagesX);

			// totalPages uses the totalPagesY passed in, so GetPagesDown must also run for the
			// total to be right; the same holds in reverse.
			totalPages = totalPagesX * totalPagesY;

			return totalPagesX;
		}

		public int GetPagesDown(
			Rectangle clipRect,
			ItemCollection renderList,
			int dataRowHeight,
			int captionHeight,
			int dayBarHeight,
			ref int totalPages,
			ref int totalPagesX,
			ref int totalPagesY) {

			int totalpixels = renderList.Count * dataRowHeight;
			float totalVertic = totalpixels;
			// Each page loses captionHeight + dayBarHeight to the repeated caption; if that equals
			// the page height this divides by zero, and the ceiling of infinity cannot be used as
			// a page count.
			float exactPagesY = totalVertic / (clipRect.Height - (captionHeight + dayBarHeight));

			totalPagesY = (int)Math.Ceiling(exactPagesY);

			totalPages = totalPagesX * totalPagesY;

			return totalPagesY;
		}

		#region Printing Routines
		public void PrintDrawGant(GantControl parent, GanttLayout layout, ref Graphics g, Rectangle clipRect, int dataRowHeight, int dayBarHeight, int captionHeight, int pageX, int pageY, DateTime startRange, DateTime endRange, int gridWidth) {

			GraphicsUnit currentUnit = g.PageUnit;

			// Start custom chart
			GraphicsContainer containerForGantt = g.BeginContainer();

			// Restore to right page size for drawing gantt
			g.PageUnit = currentUnit;

			// if second row page - shift up
			g.TranslateTransform(-1 * pageX * clipRect.Width, -1 * (clipRect.Height - dayBarHeight - captionHeight) * pageY);

			DrawPrintChart(parent, ref g, clipRect, captionHeight, dayBarHeight, dataRowHeight, startRange, endRange, gridWidth);

			// Draw Constraints						
			parent.DrawConstraints(g, clipRect);

			g.EndContainer(containerForGantt);

			// Now ready for the caption - move to new subsection
			GraphicsContainer containerForCaption = g.BeginContainer();

			g.PageUnit = currentUnit;

			// if on second page - move to second chart, otherwise skip clip width;
			g.TranslateTransform(-1 * (pageX * clipRect.Width), 0);

			DrawPrintCaption(ref g, clipRect, startRange, endRange, gridWidth, captionHeight, dayBarHeight);

			g.EndContainer(containerForCaption);

		}

		// Draw Caption
		private void DrawPrintCaption(ref Graphics g, Rectangle clipRect, DateTime startRange, DateTime endRange, int gridWidth, int captionHeight, int dayBarHeight) {
			DateTime currentDay;

			// ========================================================
			// Draw Months Row
			// ========================================================
			currentDay = startRange;

			// Find start of the week Monday
			for (; currentDay.DayOfWeek != DayOfWeek.Monday; currentDay = currentDay.AddDays(-1))
			{
			}
			DateTime firstMonday = currentDay;

			float startX = 0;
			float monthWidth;
			int datesInMonth;

			// Increment through month, handle all days/weeks of month below.
			while (currentDay <= endRange.AddMonths(1))
			{
				datesInMonth = 0;

				// Determine number of dates starting with Monday that have been skipped to this point
				if (startX == 0) {
					// Grab any starting dates
					int daysInMonth = System.DateTime.DaysInMonth(currentDay.Year, currentDay.Month);
					datesInMonth = daysInMonth - currentDay.Day + 1;
				} else {
					datesInMonth = System.DateTime.DaysInMonth(currentDay.Year, currentDay.Month);
				}

				if (datesInMonth == 0) {
					datesInMonth = 1;
				}

				monthWidth = (float)datesInMonth * (float)gridWidth;

				// Calcualte new month caption width;
				monthWidth = monthWidth / 7.0f;

				// Draw month caption
				using (SolidBrush textBrush = new SolidBrush(System.Drawing.Color.Black))
					DrawMonthCaption(g, (int)startX, currentDay, System.Drawing.Pens.Black, (int)monthWidth, captionHeight, dayBarHeight, System.Drawing.Color.Beige, System.Drawing.Color.Beige, textBrush);

				// Set starting point for next month caption
				startX += monthWidth;

				// Advance to next month
				currentDay = currentDay.AddMonths(1);
			}

			// ========================================================
			// Draw Dates Row
			// ========================================================
			int top = 0;

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			startX = 0;

			// Last day of the final month
			DateTime lastDay = new DateTime(endRange.Year, endRange.Month, 1).AddMonths(1).AddDays(-1);

			// One caption for each week
			Font dateFont = new System.Drawing.Font("Tahoma", 8.0F);
			for (DateTime ddate = firstMonday; ddate <= lastDay; ddate = ddate.AddDays(7))
			{
				// Draw Background Shade of Dates Row
				g.FillRectangle(Brushes.Beige, startX, top + captionHeight, gridWidth, dayBarHeight);

				// Draw Dates Row Grid
				g.DrawRectangle(System.Drawing.Pens.Black, (int)startX, top + captionHeight, gridWidth, dayBarHeight);

				// Create RectangleF for Date Caption
				RectangleF rect = new RectangleF(startX, top + captionHeight, gridWidth, dayBarHeight);
				// Print Date
				g.DrawString(ddate.ToString("dd"), dateFont, Brushes.Black, rect, format);

				// Set starting point for next week caption
				startX += gridWidth;
			}
			dateFont.Dispose();
			format.Dispose();
		}

		// Draw Caption of a month
		public void DrawMonthCaption(
			Graphics g, 
			int xoffset, 
			DateTime currentDay,
			Pen gridPen, 
			int captionWidth,
			int captionHeight, 
			int dayBarHeight,
			Color captionBackColor,
			Color captionBackColor2,
			SolidBrush textBrush) {
			
			int top = 0;

			// Draw background shading
			using (LinearGradientBrush brush = new LinearGradientBrush (new Rectangle(0, top, captionWidth, captionHeight), captionBackColor, captionBackColor2, 90, true))
				g.FillRectangle(brush, xoffset, top, captionWidth, captionHeight);

			// Draw Box
			g.DrawRectangle(gridPen, xoffset, top, captionWidth, captionHeight);

			// Create string formatting for alignment
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			// Create Rectangle for month caption
			RectangleF rect = new RectangleF(xoffset, top, captionWidth, captionHeight);
			// Print Month
			using (Font monthFont = new System.Drawing.Font("Tahoma", 8.0F))
				g.DrawString(currentDay.ToString("MMM yyyy"), monthFont, textBrush, rect, format);
			format.Dispose();
		}

		#endregion
		private void DrawPrintChart(GantControl parent, ref Graphics g, Rectangle clipRect, int captionHeight, int dayBarHeight, int dataRowHeight, DateTime startRange, DateTime endRange, int gridWidth) {
			// Find chart items from Model
			foreach (ItemPlacement currentItem in parent.ProjectData.VisibleList) {
				// Items with a null Task are not skipped here as they are in UpdateView, so every
				// visible item needs a Task.
				DateTime baseStart = currentItem.Task.Start;

				// See if item should be on current page
				if (baseStart > endRange || currentItem.Task.Finish < startRange)
					continue;

				// Draw Item
				switch (currentItem.Task.Type) {
					case RowKind.MileStone:
						parent.DrawMilestone(g, currentItem.Bounds, false);
						break;

					case RowKind.Header:
						parent.DrawSummaryBar(g, currentItem, false);
						break;

					case RowKind.Task:
						parent.DrawTask(g, currentItem, false);
						break;
				}
			}
		}
	} // end class

} // end Namespace
