/*
 * Draws a week-based Gantt chart with GDI+ and turns task dates into pixel rectangles. Each grid
 * column is one day of gridWidth pixels, and drawing moves through time seven days at a time. The
 * caption has two tiers: a week band showing the week's start date, and a day bar with one-letter
 * weekday names from Monday to Sunday. UpdateView is where each visible item gets its Bounds and
 * joins the render list; the print path draws milestones from those bounds. GetPagesAcross and
 * GetPagesDown each fill one page count and multiply it by the other, so totalPages is only
 * complete after both have run.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace ProtoTypeGant1
{
    /// <summary>
    /// Apart from the fixed week length below, the class keeps no state, so every drawing call
    /// works only from its arguments.
    /// </summary>
    public class GanttChart : IGanttGridRenderer
    { 
        #region Class constructor

        public GanttChart()
        {
         
        }
        #endregion
     


        #region Class methods
        /// <summary>
        /// Every horizontal step, caption block width and separator position is a multiple of this.
        /// The day-letter switches in both caption methods still list seven cases by position.
        /// </summary>
        private int daysInWeek = 7;

        /// <summary>
        /// Stores nothing; the division count returned below does not depend on it.
        /// </summary>
        public void SetGridDivisions()
        {
        }

        /// <summary>
        /// Returns a constant 1 whatever SetGridDivisions was called with.
        /// </summary>
        public float GetGridDivisions()
        {
            return 1;
        }

        /// <summary>
        /// Draws one caption block per week, starting at currentDay and placed by its whole-day
        /// distance from startRange. For example, a currentDay eight days after startRange with
        /// gridWidth 20 starts at x 160. clipRect, endRange and weekGridPen are not read.
        /// </summary>
        public void DrawCaption(Graphics g, Rectangle clipRect, DateTime currentDay, 
            DateTime endDay, DateTime startRange, DateTime endRange, int gridWidth,                     
            Pen weekGridPen, Pen gridPen, int captionHeight, int dayBarHeight, 
            Color captionBackColor, Color captionBackColor2, SolidBrush textBrush)
        {
                //how many days
            TimeSpan dayDiff = currentDay.Subtract(startRange);
                double dayCount = dayDiff.TotalDays;
                int xoffset =0;

                 
                    // The cast truncates fractional days before the multiply, so a time of day on
                    // currentDay does not push the block off the day columns.
                    xoffset = (int)dayCount * gridWidth;

               
                // The comparison is inclusive and extended by one week, so drawing continues one
                // block past endDay; a currentDay equal to endDay still gets its block.
                while (currentDay <= endDay.AddDays(daysInWeek))
                {
                    DrawCaptionItem(g, xoffset, currentDay, gridPen, gridWidth, 
                                    captionHeight, dayBarHeight, captionBackColor, 
                                    captionBackColor2, textBrush);

                    xoffset += gridWidth * daysInWeek;
                    currentDay = currentDay.AddDays(daysInWeek);
                }
        }

        /// <summary>
        /// Draws one week at xoffset: a gradient band captionHeight tall holding the date, then
        /// seven day cells dayBarHeight tall below it. The y comes from the logical position of the
        /// screen's top edge, so the caption sits at the top of the visible area after vertical
        /// scrolling.
        /// </summary>
        public void DrawCaptionItem(Graphics g, int xoffset, DateTime currentDay, Pen gridPen, 
                       int gridWidth, int captionHeight, int dayBarHeight, 
                       Color captionBackColor, Color captionBackColor2, 
                       SolidBrush textBrush)
        {
            PointF mapPoint;
            // Screen point (0,0) is mapped into drawing coordinates; only its Y is used for the
            // caption's top.
            mapPoint = TranslateScreenToLogical(g, new PointF(0,0));

            //fill colour
            LinearGradientBrush captionBrush =
          new LinearGradientBrush(new Rectangle(0, (int)mapPoint.Y, gridWidth * daysInWeek, 
          captionHeight), captionBackColor, captionBackColor2, 90, true);
            // The brush's rectangle starts at x 0 while the fill is at xoffset. At a 90 degree
            // angle the colour changes only from top to bottom, so the horizontal offset does not
            // alter the band.
            g.FillRectangle(captionBrush, 
          xoffset, (int)mapPoint.Y, gridWidth * daysInWeek, captionHeight);            

            //draw outline
            g.DrawRectangle(gridPen, xoffset, (int)mapPoint.Y, 
                             gridWidth * daysInWeek, captionHeight);

            // This one centred, non-wrapping format is used for the date and for each day letter.
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            Font captionFont = new Font("Tahoma", 8, FontStyle.Bold);
            // The day cells are filled flat with the first caption colour, beneath the gradient
            // band.
            SolidBrush dayBrush = new SolidBrush(captionBackColor);
            g.DrawString(currentDay.ToString("dd MMM yyyy"), 
                         captionFont, textBrush,
                         new RectangleF(xoffset, (int)mapPoint.Y, gridWidth * daysInWeek, 
                         captionHeight), sf);

            // Cells run Monday first. For i 0 to 5 the code reads AbbreviatedDayNames 1 to 6, and
            // i 6 wraps to index 0, because that array starts at Sunday. The labels come from
            // position alone, not from currentDay, so every block reads Monday to Sunday.
            for (int i=0; i<daysInWeek; i++)
            {
                string day;
                int x;

                switch (i)
                {
                    case 0:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[1];
                        // Only the first character of the culture's abbreviation is shown, to fit
                        // a cell one gridWidth wide.
                        day = day.Substring(0, 1);
                        x = 0;
                        break;
                    case 1:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[2];
                        day = day.Substring(0, 1);
                        x = gridWidth;
                        break;
                    case 2:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[3];
                        day = day.Substring(0, 1);
                        x = gridWidth * 2;
                        break;
                    case 3:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[4];
                        day = day.Substring(0, 1);
                        x = gridWidth * 3;
                        break;
                    case 4:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[5];
                        day = day.Substring(0, 1);
                        x = gridWidth * 4;
                        break;
                    case 5:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[6];
                        day = day.Substring(0, 1);
                        x = gridWidth * 5;
                        break;
                    case 6:
                        day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[0];
                        day = day.Substring(0, 1);
                        x = gridWidth * 6;
                        break;
                    // Not reached while the loop stops at seven; it leaves an empty label at the
                    // block's left.
                    default:
                        day = "";
                        x = 0;
                        break;                        
                }

                //draw filled rect
                g.FillRectangle(dayBrush, 
                                (xoffset + x), (int)mapPoint.Y + captionHeight, 
                                 gridWidth, dayBarHeight);

                //draw grid rect
                g.DrawRectangle(gridPen, 
                xoffset + x, (int)mapPoint.Y + captionHeight, 
                gridWidth, dayBarHeight);

                //draw the day letter in the day bar
                g.DrawString(day, 
                        captionFont,textBrush, 
                             new RectangleF(xoffset + x, (int)mapPoint.Y + captionHeight, 
                             gridWidth, 
                             dayBarHeight), sf);
            }
            // The brushes and the font are created on each call, so they are released once the
            // week block is done.
            captionBrush.Dispose();
            captionFont.Dispose();
            dayBrush.Dispose();
        }

        /// <summary>
        /// Paints the data area in a fixed order. First come the striped rows across the client
        /// width from the visible left edge. Then the week blocks, with weekend shading and
        /// separators, run from currentDay up to endDay. Then the row lines are drawn again, and
        /// finally a line goes under gridHeight.
        /// </summary>
        public void DrawGrid(Graphics g, Rectangle clipRect, int gridHeight,            
            DateTime currentDay, DateTime endDay, int rowCount, DateTime startRange, 
            int gridWidth, Color rowColor, int captionHeight, int dayBarHeight,
            Color altRowColor, int dataRowHeight, int clientWidth, bool renderHorizLines, 
            Color horizontalLine, bool renderWeekEnds, Color gantWeekEndColor,
            Color verticalLine, Pen weekGridPen)
        {
            TimeSpan dayDiff = currentDay.Subtract(startRange);

            // endDay moves forward to the next Monday, or stays put if it already is one, so the
            // week loop ends on a whole-week boundary. For example, a Wednesday moves five days
            // later.
            while (endDay.DayOfWeek != DayOfWeek.Monday)
            {
                endDay = endDay.AddDays(1);
            }            
            
            // As in DrawCaption, whole days since startRange times gridWidth give the first
            // block's x.
            int xoffset = (int)dayDiff.TotalDays * gridWidth;
            // xstart is the logical x of the screen's left edge, so the row fills begin at the
            // visible left whatever the horizontal scroll.
            int xstart = (int)TranslateScreenToLogical(g, new PointF(0, 0)).X;
            SolidBrush rowBrush = new SolidBrush(rowColor);
            SolidBrush altRowBrush = new SolidBrush(altRowColor);
            Pen horizontalPen = new Pen(horizontalLine);

            //draw normal rows
            for (int i = 0; i < rowCount; i++)
            {
                // Even rows use rowColor and odd rows use altRowColor. Row i's top is
                // captionHeight + dayBarHeight + i times dataRowHeight; with 20, 15 and 18, row 2
                // starts at 71.
                if (i % 2 == 0)
                {
                    g.FillRectangle(rowBrush, 
                        xstart, captionHeight + dayBarHeight + 
                        (dataRowHeight * i), clientWidth, dataRowHeight);
                }
                else
                {
                    g.FillRectangle(altRowBrush, 
                        xstart, captionHeight + dayBarHeight + 
                        (dataRowHeight * i), clientWidth, dataRowHeight);
                }

                // Each line sits on the top edge of its row.
                if (renderHorizLines == true)
                {
                    g.DrawLine(horizontalPen, xstart, 
                               captionHeight + dayBarHeight + (dataRowHeight * i),
                               xstart + clientWidth,
                               captionHeight + dayBarHeight + (dataRowHeight * i));                    
                }
            }

             //draw vertical grid            
            while (currentDay < endDay)
            {
                // The loop stops before endDay, so with endDay on a Monday the last block drawn is
                // the week that ends the day before.
                DrawGridItem(g, xoffset, currentDay, endDay, rowCount, gridHeight,
                             renderWeekEnds, gantWeekEndColor, captionHeight,
                             dayBarHeight, gridWidth, verticalLine, weekGridPen);

                xoffset += gridWidth * daysInWeek;
                currentDay = currentDay.AddDays(daysInWeek);
            }
                    
            // The row lines are drawn again because the weekend fills in the week blocks were
            // painted over the rows and cover the first set.
            for (int i = 0; i < rowCount; i++)
            {
                if (renderHorizLines == true)
                {
                    g.DrawLine(horizontalPen, xstart, 
                               captionHeight + dayBarHeight + (dataRowHeight * i),
                               xstart + clientWidth,
                               captionHeight + dayBarHeight + (dataRowHeight * i));
                }
            }
 
            //bottom line
            g.DrawLine(horizontalPen, 
                       xstart, 
                       captionHeight + dayBarHeight + 1 + gridHeight, 
                       xstart + clientWidth, captionHeight + 
                       dayBarHeight + 1 + gridHeight);
            // The bottom line drawn just above sits one pixel below gridHeight, matching the
            // weekend fills that start one pixel under the day bar.
            rowBrush.Dispose();
            altRowBrush.Dispose();
            horizontalPen.Dispose();
        }

        /// <summary>
        /// Shades the Saturday and Sunday columns of one week when renderWeekEnds is set, then
        /// draws a vertical separator at the block's right edge. The fills start one pixel below
        /// the day bar and are gridHeight tall. endOfGantt, rowCount and weekGridPen are not read.
        /// </summary>
        public void DrawGridItem(Graphics g, int xoffset, DateTime currentDay, 
                         DateTime endOfGantt, int rowCount, int gridHeight, 
                         bool renderWeekEnds, Color gantWeekEndColor, 
                         int captionHeight, int dayBarHeight, int gridWidth, 
                         Color verticalLine, Pen weekGridPen)
        {
            DateTime d = currentDay;

            //if rendering weekends
            int width = 0;
            SolidBrush weekEndBrush = new SolidBrush(gantWeekEndColor);

            for (int i = 0; i < daysInWeek; i++)
            {
                // Shading follows the real weekday of each date from currentDay on, not a fixed
                // column. If currentDay is a Monday, the shaded columns are 5 and 6.
                if (d.DayOfWeek == DayOfWeek.Saturday && renderWeekEnds == true)
                {
                    g.FillRectangle(weekEndBrush, 
                                    xoffset + width, 
                                    captionHeight + dayBarHeight + 1, 
                                    gridWidth,
                                    gridHeight);
                }
                else if (d.DayOfWeek == DayOfWeek.Sunday && renderWeekEnds == true)
                {
                    g.FillRectangle(weekEndBrush, 
                                    xoffset + width, 
                                    captionHeight + dayBarHeight + 1,
                                    gridWidth,
                                    gridHeight);
                }

                // width is the x of the next day column within this block.
                width = width + gridWidth;
                d = d.AddDays(1);
            }

            weekEndBrush.Dispose();

            // The pen is made from verticalLine and freed by the using block. The line runs from
            // the bottom of the day bar down gridHeight pixels.
            using (Pen weekPen = new Pen(verticalLine))
                g.DrawLine(weekPen, 
                       xoffset + gridWidth * daysInWeek, 
                       captionHeight + dayBarHeight, 
                       xoffset + gridWidth * daysInWeek, 
                       captionHeight + dayBarHeight + gridHeight);
        }

        /// <summary>
        /// Turns each visible item's task dates into a bar rectangle, stores it in Bounds and
        /// appends the item to renderList. rowCount goes up for every visible item, including ones
        /// without a task, so such an item still takes a row and later bars are not shifted up.
        /// endRange is not read.
        /// </summary>
        public void UpdateView(GanttDataSource myModel, ItemCollection renderList, DateTime startRange, 
                               DateTime endRange, int dataRowHeight, int gridWidth, 
                               int captionHeight, int dayBarHeight)
        {
            //work out the renderList to find the rect            
               
            int rowCount=0;
            foreach (ItemPlacement ganttItem  in myModel.VisibleList)
            {
                if (ganttItem.Task != null)
                {
                    // dayCount is inclusive: a task that starts and finishes on the same day
                    // counts as 1.
                    TimeSpan taskSpan = ganttItem.Task.Finish.Subtract(ganttItem.Task.Start);
                    int dayCount = taskSpan.Days + 1;

                    // Days truncates, so a start 2.5 days after startRange gives 2; the hours are
                    // added back as pixels below.
                    TimeSpan daysSinceStart = ganttItem.Task.Start.Subtract(startRange);
                    int daysFromStart = daysSinceStart.Days;

                    Rectangle barRect;
                    int barHeight;
                    int barMargin;

                    if (ganttItem.Task.Type == RowKind.MileStone)
                    {
                        // Milestones are square: 80 percent of the row height on both sides, centred
                        // vertically by barMargin; e.g. row 20 gives 16 with a 2 pixel margin.
                        barHeight = (dataRowHeight * 80) / 100;
                        barMargin = (dataRowHeight - barHeight) / 2;

                        barRect = new Rectangle(daysFromStart * gridWidth,
                                                captionHeight + dayBarHeight + rowCount * dataRowHeight + barMargin,
                                                barHeight,
                                                barHeight);

                        // Start's hours and minutes move the bar within its day column. With
                        // gridWidth 24 that is 1/60 pixel per minute, so a 12:30 start adds 750/60
                        // = 12.5, truncated to 12.
                        float pixelsPerMinute = gridWidth / 24f / 60f;

                        barRect.X = barRect.X + (int)((ganttItem.Task.Start.Hour * 60 + ganttItem.Task.Start.Minute) * pixelsPerMinute);
                    }
                    else if (ganttItem.Task.Type == RowKind.Header)
                    {
                        // Summary rows get a thin bar at 30 percent of the row height; a row of 20
                        // gives 6 pixels, placed 7 pixels below the row top.
                        barHeight = (dataRowHeight * 30) / 100;
                        barMargin = (dataRowHeight - barHeight) / 2;

                        barRect = new Rectangle(daysFromStart * gridWidth,
                                                captionHeight + dayBarHeight + rowCount * dataRowHeight + barMargin,
                                                dayCount * gridWidth,
                                                barHeight);

                        float pixelsPerMinute = gridWidth / 24f / 60f;

                        barRect.X = barRect.X + (int)((ganttItem.Task.Start.Hour * 60 + ganttItem.Task.Start.Minute) * pixelsPerMinute);

                        // The width is recomputed from the exact duration in minutes, replacing
                        // the dayCount width, and seconds are dropped. For example, 2 days 6 hours
                        // at gridWidth 24 is 3240 minutes, or 54 pixels.
                        TimeSpan duration = ganttItem.Task.Finish.Subtract(ganttItem.Task.Start);
                        int minutes = duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes;

                        barRect.Width = (int)(minutes * pixelsPerMinute);
                    }
                    else
                    {
                        //task height
                        barHeight = (dataRowHeight * 60) / 100;
                        barMargin = (dataRowHeight - barHeight) / 2;

                        int yPos = captionHeight + dayBarHeight + (rowCount * dataRowHeight) + barMargin;

                        // The width given when the rectangle is built is replaced below by the
                        // minute-based width.
                        barRect = new Rectangle(daysFromStart * gridWidth,
                                                yPos,
                                                dayCount * gridWidth * daysInWeek,
                                                barHeight);

                        float pixelsPerMinute = gridWidth / 24f / 60f;

                        barRect.X = barRect.X + (int)((ganttItem.Task.Start.Hour * 60 + ganttItem.Task.Start.Minute) * pixelsPerMinute);

                        TimeSpan duration = ganttItem.Task.Finish.Subtract(ganttItem.Task.Start);
                        int minutes = duration.Days * 24 * 60 + duration.Hours * 60 + duration.Minutes;

                        // Same calculation as for summary rows: the duration in minutes times
                        // pixelsPerMinute, truncated.
                        barRect.Width = (int)(minutes * pixelsPerMinute);

                        // Short tasks truncate to 0 pixels; at gridWidth 24 that is any task under
                        // an hour. They are widened to 1 so the bar keeps a non-empty rectangle.
                        if (barRect.Width == 0)
                        { 
                            barRect.Width = 1; 
                        }
                    }

                    // Bounds are in drawing coordinates counted from startRange, with the caption
                    // and day bar above the first row.
                    ganttItem.Bounds = barRect;
                    renderList.Add(ganttItem);
                }

                // This counter runs even when Task is null, so row positions match the order of
                // VisibleList.
                rowCount++;
            }        
        }

        /// <summary>
        /// Maps a horizontal scroll offset to the first visible day, then steps back to the Monday
        /// on or before it so drawing starts on a week boundary. For example, hScrollValue 250 with
        /// gridWidth 20 gives 12 days after startRange before stepping back. A gridWidth of 0
        /// throws DivideByZeroException.
        /// </summary>
        public DateTime GetClipDate(int hScrollValue, int gridWidth, 
                                    DateTime startRange)
        {
            int grids = hScrollValue/gridWidth;
            DateTime clipDate = startRange.AddDays(grids);
            //clip to starting monday
            while (clipDate.DayOfWeek != DayOfWeek.Monday)
            {
                clipDate = clipDate.AddDays(-1);
            }   

            return clipDate;
        }

        public DateTime GetClipEndDate(DateTime clipDate, int clientWidth, 
                                       int gridWidth)
        {
            // Only whole columns count: 410 pixels at width 20 gives 20 days. The result is not
            // aligned to a week; the drawing methods extend it themselves.
            int grids = clientWidth/gridWidth;
            DateTime clipEndDate = clipDate.AddDays(grids);

            return clipEndDate;
        }


        /// <summary>
        /// Wraps the point in a one-element array for GanttView.DeviceToWorld and reads the
        /// converted value back from that array.
        /// </summary>
        public PointF TranslateScreenToLogical(Graphics g, PointF pt)
        {
            PointF[] pts = {pt};
            GanttView.DeviceToWorld(g, pts);

            return pts[0];            
        }

        /// <summary>
        /// Total width runs from startRange to endRange moved forward to a Monday, in pixels, plus
        /// gridSectionWidth, then is divided by the page width and rounded up. For example, 70 days
        /// at width 10 plus 300 is 1000, which needs 2 pages of 800. totalPagesY is only read here.
        /// </summary>
        public int GetPagesAcross(Rectangle clipRect, int gridWidth, int gridSectionWidth, 
                   DateTime startRange, DateTime endRange,  
                   ref int totalPages, ref int totalPagesX, ref int totalPagesY)
        {            
            DateTime endOfWeek = endRange;
            while (endOfWeek.DayOfWeek != DayOfWeek.Monday)
            {
                endOfWeek = endOfWeek.AddDays(1);
            }  
            
            int totalWidth = (endOfWeek.Subtract(startRange)).Days * gridWidth;
            totalWidth = totalWidth + gridSectionWidth;
  
            totalPagesX = (int)System.Math.Ceiling((float)totalWidth / clipRect.Width);

            totalPages = totalPagesX * totalPagesY;

            return totalPagesX;
        }

        /// <summary>
        /// The caption and day bar are taken off each page's height because they are printed again
        /// at the top of every page. For example, 50 rows of 20 on a 500-high page with a 50 pixel
        /// caption gives ceil(1000/450) = 3 pages.
        /// </summary>
        public int GetPagesDown(Rectangle clipRect, ItemCollection renderList,
                        int dataRowHeight, int captionHeight, int dayBarHeight,
                        ref int totalPages, ref int totalPagesX, ref int totalPagesY)
        {
             int rowCount = renderList.Count;
             int totalHeight = rowCount * dataRowHeight;

             totalPagesY = (int)System.Math.Ceiling((float)totalHeight / (float)(clipRect.Height - (captionHeight + dayBarHeight)));

             totalPages = totalPagesX * totalPagesY;
      
            return totalPagesY;
        }

        /// <summary>
        /// Renders the single page chosen by pageX and pageY in two graphics containers. The first
        /// shifts left by pageX page widths divided by layout.ScaleX and up by pageY times the page
        /// height less the caption. It then draws week blocks in fixed print colours, the task bars
        /// and the constraints. The second shifts only horizontally, so the caption appears at the
        /// top of every page.
        /// </summary>
        public void PrintDrawGant(GantControl parent, GanttLayout layout, ref Graphics g, 
                   Rectangle clipRect, int dataRowHeight, int dayBarHeight,
                   int captionHeight, int pageX, int pageY, DateTime startRange, 
                   DateTime endRange, int gridWidth)
        {
            GraphicsContainer gridContainer = g.BeginContainer();

            g.PageUnit = GraphicsUnit.Display;

            g.TranslateTransform(-1 * pageX * clipRect.Width * (1f / layout.ScaleX),
                                 -1 * (clipRect.Height - dayBarHeight - captionHeight) * pageY);

            int xoffset = 0;
            DateTime currentDay = startRange;

            // endRange moves back to the Monday on or before it, where DrawGrid moves forward.
            // This same adjusted end also limits the tasks and caption drawn below.
            while (endRange.DayOfWeek != DayOfWeek.Monday)
            {
                endRange = endRange.AddDays(-1);
            }

            while (currentDay < endRange)
            {
                // The grid height covers one row more than RowCount, and weekend shading is always
                // on for print.
                DrawGridItem(g, xoffset, currentDay, endRange, parent.ProjectData.RowCount,
                             (parent.ProjectData.RowCount + 1) * dataRowHeight, true,
                             Color.WhiteSmoke, captionHeight, dayBarHeight, gridWidth,
                             Color.Silver, Pens.WhiteSmoke);

                xoffset = xoffset + gridWidth * daysInWeek;
                currentDay = currentDay.AddDays(daysInWeek);
            }

            DrawPrintTasks(parent, ref g, clipRect, captionHeight, dayBarHeight, dataRowHeight,
                       startRange, endRange, gridWidth);

            parent.DrawConstraints(g, clipRect);

            // Ending the container restores the transform and page unit, so the caption's
            // transform starts from the page's own state.
            g.EndContainer(gridContainer);

            GraphicsContainer captionContainer = g.BeginContainer();

            g.PageUnit = GraphicsUnit.Display;

            g.TranslateTransform(-1 * pageX * clipRect.Width * (1f / layout.ScaleX), 0);

            DrawPrintCaption(ref g, clipRect, startRange, endRange, gridWidth, captionHeight, dayBarHeight);

            g.EndContainer(captionContainer);
        }      

        /// <summary>
        /// Prints the caption at y 0 as beige week boxes with black outlines and the start date,
        /// then day cells lettered in the same Monday-first order as DrawCaptionItem.
        /// </summary>
        private void DrawPrintCaption(ref Graphics g, Rectangle clipRect, DateTime startRange, DateTime endRange, int gridWidth, int captionHeight, int dayBarHeight)
        {
            int top = 0;

            Font captionFont = new Font("Arial", 8);
            SolidBrush textBrush = new SolidBrush(Color.Black);

            int xoffset = 0;
            DateTime currentDay = startRange;

            while (currentDay < endRange)
            {
                Rectangle weekRect = 
                    new Rectangle(xoffset, top, daysInWeek * gridWidth, captionHeight);
                g.FillRectangle(Brushes.Beige, weekRect);
                g.DrawRectangle(Pens.Black, weekRect);

                // A new format is made for each week and released after that week's days;
                // Character trimming cuts text that does not fit the box.
                StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
                sf.Trimming = StringTrimming.Character;
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;

                g.DrawString(currentDay.ToString("dd MMM yyyy"), captionFont, textBrush, weekRect, sf);

                string day ="";

                for (int i=0; i<daysInWeek; i++)
                {
                    switch (i)
                    {
                        case 0:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[1].Substring(0, 1);
                            break;
                        case 1:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[2].Substring(0, 1);
                            break;
                        case 2:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[3].Substring(0, 1);
                            break;
                        case 3:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[4].Substring(0, 1);
                            break;
                        case 4:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[5].Substring(0, 1);
                            break;
                        case 5:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[6].Substring(0, 1);            
                            break;
                        case 6:
                            day = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[0].Substring(0, 1);      
                            break;
                        default:
                            day = "";
                            break;                        
                    }

                    // Day cell i sits i columns right of the week's x, directly under the week
                    // box.
                    Rectangle dayRect = new Rectangle(xoffset + i * gridWidth,
                                 top + captionHeight,
                                 gridWidth, 
                                 dayBarHeight);
                    g.FillRectangle(Brushes.Beige, dayRect);
                    g.DrawRectangle(Pens.Black, dayRect);

                    g.DrawString(day, captionFont, textBrush, dayRect, sf);
                }
                sf.Dispose();

                xoffset = xoffset + gridWidth * daysInWeek;
                currentDay = currentDay.AddDays(daysInWeek);
            }
            // The font and brush made here are released once every week has been drawn; each
            // week's string format is released after its days.
            captionFont.Dispose();
            textBrush.Dispose();
        }

        /// <summary>
        /// Draws only items whose task overlaps the range: the start is on or before endRange and
        /// the finish on or after startRange. Each kind is passed to the parent control with false,
        /// and any other kind is skipped. Milestones are drawn from the Bounds stored by
        /// UpdateView.
        /// </summary>
        private void DrawPrintTasks(GantControl parent, ref Graphics g, Rectangle clipRect, 
                        int captionHeight, int dayBarHeight, int dataRowHeight, DateTime startRange, DateTime endRange, int gridWidth)
        {
            foreach (ItemPlacement item in parent.ProjectData.VisibleList)
            {
                if (item.Task.Start <= endRange)
                {
                    if (item.Task.Finish >= startRange)
                    {
                        //render the item by its kind
                        if (item.Task.Type == RowKind.MileStone)
                        {
                            parent.DrawMilestone(g, item.Bounds, false);
                        }
                        else if (item.Task.Type == RowKind.Header)
                        {
                            parent.DrawSummaryBar(g, item, false);
                        }
                        else if (item.Task.Type == RowKind.Task)
                        {
                            parent.DrawTask(g, item, false);
                        }
                    }
                }
            }
        }
        #endregion                
    }
}
