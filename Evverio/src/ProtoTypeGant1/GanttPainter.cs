/*
 * Draws a Gantt chart in which each day is split into four six-hour blocks, each gridWidth pixels
 * wide, for both screen and print output. On screen, DrawCaption and DrawGrid walk day by day from
 * a start day and place each day at its offset from startRange. UpdateView turns every visible row
 * into a bar rectangle stored in the item's Bounds. GetPagesAcross and GetPagesDown each compute
 * one page count and multiply it by the other's current value, so totalPages is complete only
 * after both have run. PrintDrawGant then draws one page using the Bounds that UpdateView
 * assigned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ProtoTypeGant1
{
	/// <summary>
	/// Renders the gantt chart with each day split into four six hour blocks.
	/// </summary>
	public class GanttPainter : IGanttGridRenderer
	{
		/// <summary>
		/// Every day width in this class is gridWidth * _gridDivisions, so a gridWidth of 30 gives
		/// 120 px per day.
		/// </summary>
		int _gridDivisions = 4; //number of blocks per day
		public GanttPainter() { }
		public void SetGridDivisions() {}
		public float GetGridDivisions()
		{
			return _gridDivisions;
		}
		/// <summary>
		/// Draws one day's caption, filled with a vertical gradient and labelled "ddd dd MMM", with
		/// a row of hour blocks beneath it; the block row is dayBarHeight tall.
		/// </summary>
		public void DrawCaptionItem(System.Drawing.Graphics g,int xoffset,System.DateTime currentDay,Pen gridPen,int gridWidth,
				int captionHeight,int dayBarHeight,Color captionBackColor,Color captionBackColor2,SolidBrush textBrush)
		{
			try
			{
				float capXOffset = 0; 
				float capYOffset = 0;

				// The device origin is converted to logical coordinates and its Y becomes the
				// caption top, so the caption is placed wherever that origin maps to under the
				// current transform.
				PointF captionOffset = TranslateScreenToLogical(g,new PointF(capXOffset,capYOffset));
				int y = (int)captionOffset.Y;

				LinearGradientBrush captionBrush = new LinearGradientBrush(new Rectangle(0,y,gridWidth * _gridDivisions,captionHeight),                    
					captionBackColor,captionBackColor2,90.0f,true);
				g.FillRectangle(captionBrush,xoffset,y ,gridWidth * _gridDivisions,captionHeight);
				captionBrush.Dispose();

				g.DrawRectangle(gridPen,xoffset,y ,gridWidth * _gridDivisions,captionHeight);
				StringFormat centerFormat = new StringFormat(StringFormatFlags.NoWrap);
				centerFormat.Alignment = StringAlignment.Center;
				centerFormat.LineAlignment = StringAlignment.Center;
				Font captionFont = new Font("Tahoma", 8, FontStyle.Bold);
				SolidBrush backBrush = new SolidBrush(captionBackColor);
				g.DrawString(currentDay.ToString("ddd dd MMM"),
					captionFont,
					textBrush,new RectangleF(xoffset,y,gridWidth * _gridDivisions,captionHeight),centerFormat);

				int startPos = 0;
				// Labels and positions are written out for four six-hour blocks only; any other
				// index leaves drawText empty and startPos at the previous block's value.
				for(int i = 0; i < _gridDivisions; i++)
				{
					string drawText = "";
					switch(i)
					{
						case 0 :
							drawText = "0";
							startPos = 0;
							break;
						case 1 :
							drawText = "6";
							startPos = gridWidth;
							break;
						case 2 :
							drawText = "12";
							startPos = gridWidth*2;
							break;
						case 3 :
							drawText = "18";
							startPos = gridWidth*3;
							break;
						default :
							break;
					}
					g.FillRectangle(backBrush,xoffset + startPos,y + captionHeight,gridWidth,dayBarHeight);
					g.DrawRectangle(gridPen,xoffset + startPos,y + captionHeight,gridWidth,dayBarHeight);
				
					g.DrawString(drawText,captionFont, textBrush,new RectangleF(xoffset + startPos,y + captionHeight,
						gridWidth,dayBarHeight),centerFormat);
				}
				captionFont.Dispose();
				backBrush.Dispose();
				centerFormat.Dispose();
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Draws captions from currentDay through endDay inclusive, advancing one full day width
		/// per step.
		/// </summary>
		public void DrawCaption(System.Drawing.Graphics g,Rectangle clipRect,DateTime currentDay,DateTime endDay, DateTime startRange, DateTime endRange,
					int gridWidth,Pen weekGridPen,Pen gridPen,int captionHeight,int dayBarHeight,
					Color captionBackColor,Color captionBackColor2,SolidBrush textBrush)
		{
		
		int xoffset;
		TimeSpan ts = (currentDay.Subtract(startRange));
		double daysPassed = ts.TotalDays;
		// The cast applies to daysPassed alone, so fractional days are dropped before scaling: 3.5
		// days at gridWidth 30 gives 3 * 30 * 4 = 360 px.
		xoffset=(int)daysPassed * gridWidth * _gridDivisions;
		while(currentDay <= endDay)
		{
			DrawCaptionItem(g,xoffset,currentDay,gridPen,gridWidth,captionHeight,dayBarHeight,captionBackColor,
				captionBackColor2,textBrush);
			xoffset += gridWidth * _gridDivisions;
			currentDay = currentDay.AddDays(1);
		}
				
		}



		/// <summary>
		/// Shades a whole weekend day from just below the day bar when renderWeekEnds is set, then
		/// draws the day's left boundary line down through the grid height.
		/// </summary>
		public void DrawGridItem(Graphics g,int xoffset,DateTime currentDay,DateTime endOfGantt,int rowCount,
					int gridHeight,bool renderWeekEnds,Color gantWeekEndColor,int captionHeight,int dayBarHeight,
					int gridWidth, Color verticalLine,Pen weekGridPen)
		{
		
			for (int i = 0; i < _gridDivisions; i++)
			{
				if (renderWeekEnds && (currentDay.DayOfWeek == DayOfWeek.Sunday || currentDay.DayOfWeek == DayOfWeek.Saturday))
				{
					using (SolidBrush weekEndBrush = new SolidBrush(gantWeekEndColor))
						g.FillRectangle(weekEndBrush,xoffset, captionHeight + dayBarHeight + 1, gridWidth * _gridDivisions, gridHeight);
				}
			}
			//end of day
			using (Pen dayPen = new Pen(verticalLine))
				g.DrawLine(dayPen,xoffset, captionHeight+dayBarHeight ,xoffset,captionHeight + dayBarHeight +gridHeight);
		}

		/// <summary>
		/// Paints alternating row bands and horizontal lines, then each day's weekend shading and
		/// boundary line, then the horizontal lines again.
		/// </summary>
		public void DrawGrid(Graphics g,Rectangle clipRect, int gridHeight,DateTime currentDay,DateTime endDay,
			int rowCount,DateTime startRange, int gridWidth,Color rowColor,
			int captionHeight,int dayBarHeight,Color altRowColor,int dataRowHeight, int clientWidth,
			bool renderHorizLines, Color horizontalLine,bool renderWeekEnds, Color gantWeekEndColor,
			Color verticalLine,Pen weekGridPen)
		
		{
		
			int xoffset;
			TimeSpan ts = (currentDay.Subtract(startRange));
			double daysPassed = ts.TotalDays;
			int passed = (int)daysPassed * gridWidth; 
			xoffset=passed * _gridDivisions;

			// Rows start at the logical X of the device origin, so the bands cover clientWidth
			// from wherever that origin maps to.
			PointF gridOffset = TranslateScreenToLogical(g,new PointF(0,0));
			int x = (int)gridOffset.X;
			SolidBrush rowBrush = new SolidBrush(rowColor);
			SolidBrush altRowBrush = new SolidBrush(altRowColor);
			Pen linePen = new Pen(horizontalLine);

			for (int i = 0; i < rowCount; i++)
			{
				// Row 0 uses rowColor and row 1 uses altRowColor, and the two alternate from
				// there.
				if (i%2 == 0) //even row use rowcolor
				{
					 g.FillRectangle(rowBrush,x,captionHeight + dayBarHeight + dataRowHeight *i,
						clientWidth,dataRowHeight);
				}
				else //odd row use alt
				{
					g.FillRectangle(altRowBrush,x,captionHeight + 
						dayBarHeight + dataRowHeight *i,clientWidth,dataRowHeight);
				}
			
				if (renderHorizLines)
					g.DrawLine(linePen,x,captionHeight + dayBarHeight + dataRowHeight * i, clientWidth + x , captionHeight + dayBarHeight + dataRowHeight * i);

			}//end for
			
			while(currentDay <= endDay)
			{
				DrawGridItem(g,xoffset,currentDay,endDay,rowCount,gridHeight,renderWeekEnds,gantWeekEndColor,
					captionHeight,dayBarHeight,gridWidth,verticalLine,weekGridPen);
				xoffset += gridWidth * _gridDivisions;
		
				currentDay = currentDay.AddDays(1);
			}//end while

			// The lines are drawn a second time because the weekend fills painted by DrawGridItem
			// cover the first set.
			for(int i = 0 ; i < rowCount; i++)
			{
				if (renderHorizLines)
					g.DrawLine(linePen,x,captionHeight + dayBarHeight + dataRowHeight * i, clientWidth + x , captionHeight + dayBarHeight + dataRowHeight * i);
			}

			// Bottom edge of the grid, offset by 1 like the weekend fill, which also starts one
			// pixel below the day bar.
			g.DrawLine( linePen,x,captionHeight + dayBarHeight + 1 + gridHeight,clientWidth + x,captionHeight + dayBarHeight + 1 + gridHeight);		
			rowBrush.Dispose();
			altRowBrush.Dispose();
			linePen.Dispose();

		}
		/// <summary>
		/// Fills renderList with every visible item that has a task and sets each item's Bounds
		/// from its start, finish and kind.
		/// </summary>
		public void UpdateView(GanttDataSource myModel,ItemCollection renderList,DateTime startRange,
			DateTime endRange,int dataRowHeight,int gridWidth,int captionHeight,
			int dayBarHeight)
		{
			// j counts every visible row, including rows without a task, so each bar stays on its
			// own row.
			int j = 0;
			foreach(ItemPlacement item in myModel.VisibleList)
			{
				if (item.Task != null)
				{
					// This whole-day width is only the milestone's starting value; header and task
					// bars replace it with a minute-based width below.
					int daySpan = item.Task.Finish.Subtract(item.Task.Start).Days + 1;
					TimeSpan sinceStart = item.Task.Start.Subtract(startRange);
					int daysFromStart = sinceStart.Days;

					Rectangle drawRect;
					int barHeight;
					int barTop;
					float pixelsPerMinute;
					TimeSpan duration;

					if (item.Task.Type == RowKind.MileStone)
					{
						// With dataRowHeight 20 a milestone is a 16 px square with barTop 2;
						// headers get 6 px with top 7 and tasks 12 px with top 4.
						barHeight = (dataRowHeight*80)/100;
						barTop = (dataRowHeight - barHeight)/2;
						drawRect = new Rectangle(daysFromStart * gridWidth * _gridDivisions,
							captionHeight + dayBarHeight + j * dataRowHeight + barTop,barHeight,barHeight);
						// One block of gridWidth covers 6 hours, which is 360 minutes. With
						// gridWidth 30 that gives 30/360 ≈ 0.083 px per minute, so a 09:30 start
						// (570 min) moves the bar 47 px into its day.
						pixelsPerMinute = (float)gridWidth/6/60;
						// Only hours and minutes move the bar within its day; whole days already
						// came from daysFromStart, which counts complete days only.
						drawRect.X += (int)((item.Task.Start.Hour * 60 + item.Task.Start.Minute) * pixelsPerMinute);
					}
					else if (item.Task.Type == RowKind.Header)
					{
						barHeight = (dataRowHeight*30)/100;
						barTop = (dataRowHeight - barHeight)/2;
						drawRect = new Rectangle(daysFromStart * gridWidth * _gridDivisions,
							captionHeight + dayBarHeight + j * dataRowHeight + barTop,
							daySpan * gridWidth * _gridDivisions,barHeight);
						pixelsPerMinute = (float)gridWidth/6/60;
						drawRect.X += (int)((item.Task.Start.Hour * 60 + item.Task.Start.Minute) * pixelsPerMinute);
						duration = item.Task.Finish.Subtract(item.Task.Start);
						// Width follows the exact duration: 1 day 12 hours is 2160 minutes, and at
						// 30/360 px per minute that gives 180 px.
						drawRect.Width = (int)((duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes) * pixelsPerMinute);
					}
					else
					{
						barHeight = (dataRowHeight*60)/100;
						barTop = (dataRowHeight - barHeight)/2;
						drawRect = new Rectangle(daysFromStart * gridWidth * _gridDivisions,
							captionHeight + dayBarHeight + j * dataRowHeight + barTop,
							daySpan * gridWidth * _gridDivisions,barHeight);
						pixelsPerMinute = (float)gridWidth/6/60;
						drawRect.X += (int)((item.Task.Start.Hour * 60 + item.Task.Start.Minute) * pixelsPerMinute);
						duration = item.Task.Finish.Subtract(item.Task.Start);
						drawRect.Width = (int)((duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes) * pixelsPerMinute);

						// A task whose duration rounds to zero pixels still gets a 1 px bar.
						if(drawRect.Width == 0)
							drawRect.Width = 1;
					}

					item.Bounds = drawRect;
					renderList.Add(item);
				}
				j++;
			}//end foreach
		}//end UpdateView

		/// <summary>
		/// Integer division truncates at each step: a scroll of 250 with gridWidth 30 gives 250/30
		/// = 8, then 8/4 = 2, so the result is startRange plus 2 days.
		/// </summary>
		public DateTime GetClipDate(int hScrollValue,int gridWidth,DateTime startRange)
		{
			int dayScroll = hScrollValue/gridWidth/_gridDivisions;
			DateTime clipDate = startRange.AddDays(dayScroll);
			return clipDate;
		}
		public DateTime GetClipEndDate(DateTime clipDate,int clientWidth ,int gridWidth)
		{
			// With clientWidth 800 and gridWidth 30 this gives 26/4 = 6 whole visible days; a
			// partly visible day is not counted.
			int visibleDays = (clientWidth/gridWidth) /_gridDivisions ;
			return clipDate.AddDays(visibleDays);
		}

		public System.Drawing.PointF TranslateScreenToLogical(System.Drawing.Graphics g, System.Drawing.PointF pt)
		{
			// DeviceToWorld is passed a one-element array, and the converted point is read back
			// from it.
			System.Drawing.PointF[] points = new System.Drawing.PointF[1];
			points[0] = pt;
			GanttView.DeviceToWorld(g, points);
			return points[0];
		}

		public int GetPagesAcross(System.Drawing.Rectangle clipRect,int gridWidth,int gridSectionWidth,
			System.DateTime startRange,System.DateTime endRange,ref int totalPages,
			ref int totalPagesX, ref int totalPagesY)
		{
			// work out how many days are in the view section
			DateTime endDateVis = endRange;

			//Make sure enddate is set to a monday
			while(endDateVis.DayOfWeek != DayOfWeek.Monday)
			{
				// An endRange that falls on a Wednesday moves forward 5 days; one already on a
				// Monday stays where it is.
				endDateVis = endDateVis.AddDays(1);
			}

			TimeSpan span= endDateVis.Subtract(startRange);
			int chartWidth= (span.Days * gridWidth * _gridDivisions);

			// The row-name section and the chart are laid out end to end: 14 days at gridWidth 30
			// is 1680 px, plus 200 px is 1880, and 1880/800 = 2.35 rounds up to 3 pages.
			float totalPageWidth = (float)(gridSectionWidth + chartWidth)/clipRect.Width;
			double ceilingx = Math.Ceiling(totalPageWidth);

			totalPagesX = (int)ceilingx;
			// totalPagesY is the value left by GetPagesDown, so totalPages is only correct once
			// both methods have been called.
			totalPages = totalPagesX * totalPagesY;
			return totalPagesX;	
		}

		public int GetPagesDown(System.Drawing.Rectangle clipRect,ItemCollection renderList,int dataRowHeight,
			int captionHeight,int dayBarHeight,ref int totalPages,
			ref int totalPagesX, ref int totalPagesY)
		{
			// work out how many rows to view and how many pages their going to
			// take on the page height of the optimum print area
			int rows = renderList.Count;
			int totalHeight = rows * dataRowHeight;
			// Every page repeats the caption and day bar, so only the remaining height holds rows:
			// 50 rows of 20 px over 760 px gives 1.32, which rounds up to 2 pages.
			float totalPageHeight = (float)totalHeight / (float)(clipRect.Height - (captionHeight + dayBarHeight));
			double ceilingy = System.Math.Ceiling(totalPageHeight);

			totalPagesY = (int)ceilingy;
			totalPages = totalPagesX * totalPagesY;
			return totalPagesY;	
		}

		/// <summary>
		/// Draws one page in two steps: grid, tasks and constraints shifted both across and down,
		/// then captions shifted only across, so the header repeats at the top of every page.
		/// </summary>
		public void PrintDrawGant(GantControl parent,GanttLayout layout,ref System.Drawing.Graphics g,System.Drawing.Rectangle clipRect,
			int dataRowHeight,int dayBarHeight,int captionHeight,int pageX, int pageY,
			System.DateTime startRange,System.DateTime endRange,int gridWidth)
		{
			// The page unit is read before the container opens and set again inside it, so both
			// containers draw in the caller's unit.
			GraphicsUnit pageUnit = g.PageUnit;
			GraphicsContainer container = g.BeginContainer();

			g.PageUnit = pageUnit;

			//Shift drawing area to the current page
			g.TranslateTransform(-1 * pageX * clipRect.Width,-1 * (clipRect.Height - dayBarHeight - captionHeight) * pageY,	
				System.Drawing.Drawing2D.MatrixOrder.Prepend);

			// First of all render the grid lines
			int xoffsetx = 0;
			// Grid days run from startRange up to but not including endRange; weekends are always
			// shaded, and the grid height covers RowCount + 1 rows.
			for (DateTime day = startRange; day < endRange; day = day.AddDays(1))
			{
				DrawGridItem(g,xoffsetx,day,endRange,parent.ProjectData.RowCount, (parent.ProjectData.RowCount + 1) * dataRowHeight,
					true,Color.WhiteSmoke,captionHeight,dayBarHeight,gridWidth,Color.Silver,
					Pens.WhiteSmoke);
				xoffsetx = xoffsetx + gridWidth * _gridDivisions;
			}

			DrawPrintTasks(parent,ref g,clipRect,captionHeight,dayBarHeight,dataRowHeight,startRange,endRange,gridWidth);
			parent.DrawConstraints(g,clipRect);
			// Closing the container restores the caller's transform, which prevents the vertical
			// page shift from also applying to the caption.
			g.EndContainer(container);                

			container = g.BeginContainer();
			g.PageUnit = pageUnit;

			g.TranslateTransform((float)(-1 * pageX * clipRect.Width) ,0,System.Drawing.Drawing2D.MatrixOrder.Prepend);
				
			//Draw the caption area
			DrawPrintCaption(ref g,clipRect,startRange,endRange,gridWidth,captionHeight,dayBarHeight);
			g.EndContainer(container);                

		}

		/// <summary>
		/// Prints each day's header and four hour blocks in fixed beige and black, starting at the
		/// top of the page.
		/// </summary>
		private void DrawPrintCaption(ref Graphics g,Rectangle clipRect,DateTime startDay,DateTime endDay,
			int gridWidth,int captionHeight,int dayBarHeight)
		{
			int yOffset = 0;

			using (Font captionFont = new Font("Arial",8))
			{
				using (SolidBrush textBrush = new SolidBrush(Color.Black))
				{
					int dayOffset = 0;
					DateTime day = startDay;
					while(day < endDay)
					{
						// Render the day header
						Rectangle r = new Rectangle(dayOffset,yOffset,_gridDivisions * gridWidth,captionHeight);
						g.FillRectangle(Brushes.Beige,r);
						g.DrawRectangle(Pens.Black,r);
						StringFormat drawFormat = new StringFormat(StringFormatFlags.NoWrap);
						drawFormat.Trimming = StringTrimming.Character;
						drawFormat.Alignment = StringAlignment.Center;
						drawFormat.LineAlignment = StringAlignment.Center;
						g.DrawString(day.ToString("ddd dd MMM"),captionFont,textBrush,r,drawFormat);

						// Render the hour blocks of the day bar
						for (int i = 0;i < _gridDivisions;i++)
						{
							string hourText = "";
							switch(i)
							{	case 0:
									hourText = "0";
									break;
								case 1:
									hourText = "6";
									break;
								case 2:
									hourText = "12";
									break;
								case 3:
									hourText = "18";
									break;
								default:
									break;
							}
							// Each block begins at i * gridWidth inside the day and sits below the
							// day header.
							Rectangle hourRect = new Rectangle(dayOffset + (i*gridWidth),yOffset + captionHeight,gridWidth,dayBarHeight);
							g.FillRectangle(Brushes.Beige,hourRect);
							g.DrawRectangle(Pens.Black,hourRect);
							g.DrawString(hourText,captionFont,textBrush,hourRect,drawFormat);
						}
						drawFormat.Dispose();

						// advance date and offset
						dayOffset = dayOffset + (gridWidth * _gridDivisions);
						day = day.AddDays(1);
					}
				}
			}
		}

		/// <summary>
		/// Draws each visible item that overlaps the date range, using the drawing method for its
		/// kind; rows of any other kind are skipped.
		/// </summary>
		private void DrawPrintTasks(GantControl parent,ref Graphics g,Rectangle clipRect,int captionHeight,
			int dayBarHeight,int dataRowHeight,DateTime startRange,DateTime endRange,int gridWidth)
		{
			foreach(ItemPlacement item in parent.ProjectData.VisibleList)
			{
				if (item.Task.Start > endRange)
					continue;
				if (item.Task.Finish < startRange)
					continue;

				switch(item.Task.Type)
				{
					case RowKind.MileStone:
						// The milestone is drawn from the Bounds set by UpdateView, so UpdateView
						// must have run with the current sizes and range.
						parent.DrawMilestone(g,item.Bounds,false);
						break;
					case RowKind.Header:
						parent.DrawSummaryBar(g,item,false);
						break;
					case RowKind.Task:
						parent.DrawTask(g,item,false);
						break;
					default:
						break;
				}
			}
		}
	}
}
