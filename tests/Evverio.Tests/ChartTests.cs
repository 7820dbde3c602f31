/*
 * Checks the Gantt chart's layout and drawing against schedules read from the sample file or built
 * with ScheduleFileBuilder. The tests cover bar bounds at each zoom level, and the older
 * GantChart's layout, painting and zoom. They also cover scrolling with the wheel and the corner
 * button, tooltip drawing, date snapping and page counts, and the week renderer's month captions
 * and scrolled drawing. Expected rectangles come from pixels per day and the row height, and the
 * pixel checks draw into bitmaps and test single colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ProtoTypeGant1;
using Xunit;

namespace Evverio.Tests
{
    public class ChartTests
    {
        // The viewer's chart: 20 pixels a day and a row, a 20 pixel caption and a 19 pixel day bar.
        const int Header = 20 + 19;

        /// <summary>
        /// Returns the bounds the layout stored on the visible item with that key, so it reads the
        /// result of the last layout without drawing anything.
        /// </summary>
        static Rectangle Bar(GanttDataSource source, int uid)
        {
            return source.VisibleList.FindByKey(uid).Bounds;
        }

        /// <summary>
        /// Whole calendar days between the two dates times the day width, ignoring the time of day:
        /// seven days at 20 pixels give 140.
        /// </summary>
        static int Day(DateTime from, DateTime day, int width)
        {
            return (day.Date - from.Date).Days * width;
        }

        [Fact]
        public void TheChartLaysOutTasksMilestonesAndSummariesAtTheirDates()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                DateTime start = viewer.View.Chart.StartDate;
                // At 20 pixels a day, an 08:00 start lies 8/24 × 20 = 6.67 pixels into its day,
                // rounded down to 6. Mon 08:00 to Fri 17:00 is 105 hours, so 105/24 × 20 = 87.5
                // gives 87, and the milestone's 17:00 gives 14. The 12, 16 and 6 pixel shapes sit
                // centred in their 20 pixel rows at insets 4, 2 and 7.
                Assert.Equal(DayOfWeek.Monday, start.DayOfWeek);

                // Build prototype: Mon 7 Dec 08:00 to Fri 11 Dec 17:00, on the fourth row.
                Assert.Equal(new Rectangle(Day(start, new DateTime(2026, 12, 7), 20) + 6, Header + 3 * 20 + 4, 87, 12),
                    Bar(viewer.Source, 40));
                // The milestone is a 16 pixel square at 17:00 on Fri 11 Dec.
                Assert.Equal(new Rectangle(Day(start, new DateTime(2026, 12, 11), 20) + 14, Header + 4 * 20 + 2, 16, 16),
                    Bar(viewer.Source, 50));
                // The summary is a thin bar over its subtasks, Mon 30 Nov 08:00 to Fri 4 Dec 17:00.
                Assert.Equal(new Rectangle(Day(start, new DateTime(2026, 11, 30), 20) + 6, Header + 7, 87, 6),
                    Bar(viewer.Source, 10));
            }
        }

        [Fact]
        public void ZoomSwitchesTheRendererAndItsLayout()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                // The View menu holds Zoom In, Zoom Out, Reset Zoom and Columns in that order, so
                // indices 0, 2 and 1 click Zoom In, Reset Zoom and Zoom Out.
                MenuItem view = viewer.Window.Menu.MenuItems[1];
                view.MenuItems[0].PerformClick();
                Assert.IsType<GanttPainter>(viewer.View.Chart.Renderer);
                // Four blocks of 20 pixels a day: 4 days 9 hours are 350 pixels.
                Assert.Equal(350, Bar(viewer.Source, 40).Width);

                // At 20 pixels a week the same 105 hours are 105/168 × 20 = 12.5, rounded down to
                // 12.
                view.MenuItems[2].PerformClick();
                Assert.IsType<GanttRenderer>(viewer.View.Chart.Renderer);
                // 20 pixels a week.
                Assert.Equal(12, Bar(viewer.Source, 40).Width);

                // Zoom Out after Reset Zoom brings back the day renderer and its 87 pixel bar.
                view.MenuItems[1].PerformClick();
                Assert.IsType<GanttChart>(viewer.View.Chart.Renderer);
                Assert.Equal(87, Bar(viewer.Source, 40).Width);
            }
        }

        [Fact]
        public void TheOlderChartLaysOutAndPaintsItsBars()
        {
            GanttDataSource source = new GanttDataSource();
            source.Load(TestSupport.SamplePath);
            // GantChart is bound directly, without a window or grid, so the test sizes it and
            // raises the row change itself.
            using (GantChart chart = new GantChart())
            {
                chart.Size = new Size(2400, 200);
                GanttGridBase data = source;
                chart.BindProjectData(ref data);
                // One data change sets the date range and lays the bars out in it.
                source.RaiseRowChanged();

                // A day is four columns of 30 pixels; the range starts a week before the data.
                DateTime start = chart.StartDate;
                Assert.Equal(DayOfWeek.Monday, start.DayOfWeek);
                Rectangle bar = chart.Tasks.FindByKey(40).Bounds;
                // At 120 pixels a day the 08:00 start is 40 pixels into the day, and 105 hours
                // span 105/24 × 120 = 525.
                Assert.Equal(new Rectangle(Day(start, new DateTime(2026, 12, 7), 120) + 40, Header + 3 * 20 + 4, 525, 12), bar);
                Assert.Equal(new Size(16, 16), chart.Tasks.FindByKey(50).Bounds.Size);

                using (Bitmap bitmap = new Bitmap(2400, 200))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    chart.DrawChart(g, new Rectangle(0, 0, 2400, 200));
                    // The bar's centre must come out blue, while three pixels under its bottom
                    // edge the red channel is high, so the fill stops at the laid-out bounds.
                    Color inside = bitmap.GetPixel(bar.X + bar.Width / 2, bar.Y + bar.Height / 2);
                    Color below = bitmap.GetPixel(bar.X + bar.Width / 2, bar.Bottom + 3);
                    Assert.True(inside.B > 200 && inside.R < 100, inside.ToString());
                    Assert.True(below.R > 200, below.ToString());
                }

                // Zoom in while scrolled half way: four times the day width, position and bars.
                HScrollBar scroll = (HScrollBar)TestSupport.Get(chart, "hScrollBar1");
                scroll.Value = scroll.Maximum / 2;
                int position = scroll.Value;
                chart.ZoomIn();
                // After ZoomIn, DayWidth reads 120, and both the scroll position and the bar
                // width, 525 × 4 = 2100, grow fourfold.
                Assert.Equal(new[] { 120, position * 4, 525 * 4 }, new[] { chart.DayWidth, scroll.Value, chart.Tasks.FindByKey(40).Bounds.Width });
                chart.ZoomOut();
                Assert.Equal(bar, chart.Tasks.FindByKey(40).Bounds);
            }
        }

        [Fact]
        public void WheelAndCornerButtonMoveChartAndGridTogetherAndHoveringShowsTheTooltip()
        {
            DateTime day = new DateTime(2026, 11, 30, 8, 0, 0);
            ScheduleFileBuilder builder = new ScheduleFileBuilder();
            // Forty one-day tasks give more rows than the chart shows, so the wheel and the grid
            // can both scroll.
            for (int i = 1; i <= 40; i++)
                builder.Task(i * 10, i, 1, "Task " + i, day.AddDays(i % 7), day.AddDays(i % 7 + 1), 0, 7, 0, 0, 0, false, null);
            using (Viewer viewer = new Viewer(TestSupport.Save(builder)))
            {
                GantControl chart = viewer.View.Chart;
                ScrollBar rows = (ScrollBar)TestSupport.Get(chart, "VerticalScrollBar");
                Rectangle firstRow = viewer.Grid.GetCellBounds(0, 0);
                // Reads which data row the grid shows at the first cell's position, so it follows
                // the grid's own scrolling.
                Func<int> gridTop = () => viewer.Grid.HitTest(firstRow.X + 2, firstRow.Y + 2).Row;

                // One notch down moves three rows.
                TestSupport.Call(chart, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 100, 100, -120));
                // A delta of -120 is one notch towards the user; the chart moves three rows and
                // the grid follows to the same top row.
                Assert.Equal(3, rows.Value);
                Assert.Equal(3, gridTop());

                // Scrolled sideways too, so the corner button must reset both bars and the grid.
                chart.ScrollLeft = 60;
                ((Button)TestSupport.Get(chart, "ActionButton")).PerformClick();
                Assert.Equal(0, rows.Value);
                Assert.Equal(0, ((ScrollBar)TestSupport.Get(chart, "HorizontalScrollBar")).Value);
                Assert.Equal(0, gridTop());

                Rectangle bar = viewer.Source.VisibleList.FindByKey(20).Bounds;
                Point pointer = new Point(bar.X + bar.Width / 2, bar.Y + bar.Height / 2);
                // Hovering over the centre of task 20's bar and then drawing puts a Cornsilk box
                // over the point 22 pixels right of and below the pointer.
                TestSupport.Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, pointer.X, pointer.Y, 0));
                using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    chart.DrawGraphics(g, chart.ClientRectangle);
                    Assert.Equal(Color.Cornsilk.ToArgb(), bitmap.GetPixel(pointer.X + 22, pointer.Y + 22).ToArgb());
                }
            }
        }

        [Fact]
        public void DatesSnapToMondaysAndPagesCountWholePages()
        {
            using (GantControl control = new GantControl())
            {
                // A Wednesday moves StartDate back to the Monday before and EndDate on to the
                // Monday after, while a Monday end stays as set.
                control.StartDate = new DateTime(2026, 12, 2);
                control.EndDate = new DateTime(2026, 12, 2);
                Assert.Equal(new DateTime(2026, 11, 30), control.StartDate);
                Assert.Equal(new DateTime(2026, 12, 7), control.EndDate);
                control.EndDate = new DateTime(2026, 12, 14);
                Assert.Equal(new DateTime(2026, 12, 14), control.EndDate);
            }

            GanttChart renderer = new GanttChart();
            DateTime monday = new DateTime(2026, 11, 30);
            // At 20 pixels a day, 50 pixels are 2.5 days and 200 pixels are 10 days from the
            // Monday; each gives the Monday on or before that point.
            Assert.Equal(monday, renderer.GetClipDate(50, 20, monday));
            Assert.Equal(new DateTime(2026, 12, 7), renderer.GetClipDate(200, 20, monday));
            // 150 pixels are 7.5 days from the Monday and give the Monday one week on.
            Assert.Equal(new DateTime(2026, 12, 7), renderer.GetClipEndDate(monday, 150, 20));

            int total = 0, across = 0, down = 0;
            // Three weeks to the Monday after Wed 16 Dec, 420 pixels, beside a 300 pixel grid.
            Assert.Equal(2, renderer.GetPagesAcross(new Rectangle(0, 0, 500, 700), 20, 300, monday, new DateTime(2026, 12, 16),
                ref total, ref across, ref down));
            ItemCollection rows = new ItemCollection();
            GanttDataSource source = new GanttDataSource();
            source.Load(TestSupport.SamplePath);
            foreach (ItemPlacement item in source.VisibleList)
                rows.Add(item);
            // A 20 pixel caption, a 19 pixel day bar and five 20 pixel rows need 139 pixels, so
            // 139 fit on one page and 138 need a second.
            Assert.Equal(1, renderer.GetPagesDown(new Rectangle(0, 0, 500, 139), rows, 20, 20, 19, ref total, ref across, ref down));
            Assert.Equal(2, renderer.GetPagesDown(new Rectangle(0, 0, 500, 138), rows, 20, 20, 19, ref total, ref across, ref down));
            // 4 is the two pages across by the two pages down.
            Assert.Equal(4, total);

            // The project starts on the Monday before its first task and ends on the Monday after
            // its last, a week later when the last task ends on a Monday.
            DateTime sunday = new DateTime(2020, 1, 5, 8, 0, 0);
            source = new GanttDataSource();
            source.Load(TestSupport.Save(new ScheduleFileBuilder()
                .Task(10, 1, 1, "Long", sunday, new DateTime(2030, 1, 14, 17, 0, 0), 0, 7, 0, 0, 0, false, null)));
            // The task starts on a Sunday, so the week starts six days earlier, on the Monday.
            Assert.Equal(new DateTime(2019, 12, 30), source.WeekStart);
            Assert.Equal(new DateTime(2030, 1, 21, 17, 0, 0), source.ProjectFinish);
            source = new GanttDataSource();
            source.Load(TestSupport.Save(new ScheduleFileBuilder()
                .Task(10, 1, 1, "Long", sunday, new DateTime(2030, 1, 9, 17, 0, 0), 0, 7, 0, 0, 0, false, null)));
            // A Wednesday finish moves on five days to the Monday after, again at 17:00.
            Assert.Equal(new DateTime(2030, 1, 14, 17, 0, 0), source.ProjectFinish);
        }

        [Fact]
        public void MonthCaptionsOfTheWeekRendererMeetTheWeekColumnsOnScreenAndInPrint()
        {
            // 70 pixels a week, 10 a day, from Monday 20 July 2026: July's caption covers the
            // twelve days 20 to 31 and August's begins at 120 pixels.
            GanttRenderer renderer = new GanttRenderer();
            DateTime monday = new DateTime(2026, 7, 20);
            DateTime end = new DateTime(2026, 8, 31);
            using (Bitmap bitmap = new Bitmap(800, 60))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (SolidBrush text = new SolidBrush(Color.Black))
            {
                g.Clear(Color.White);
                renderer.DrawCaption(g, new Rectangle(0, 0, 800, 60), monday, end, monday, end, 70, Pens.Black, Pens.Black,
                    20, 19, Color.White, Color.White, text);
                // At x = 120 in the caption row the month boundary is drawn in black; at x = 110,
                // inside July's caption, the screen caption shows the white background passed in.
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(120, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(110, 10).ToArgb());

                g.Clear(Color.White);
                TestSupport.Call(renderer, "DrawPrintCaption", g, new Rectangle(0, 0, 800, 60), monday, end, 70, 20, 19);
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(120, 10).ToArgb());
                // The print caption fills month captions with its own beige background rather than
                // colours from the caller.
                Assert.Equal(Color.Beige.ToArgb(), bitmap.GetPixel(110, 10).ToArgb());
            }
        }

        [Fact]
        public void TheWeekRendererScrolledRightStillDrawsTheBarsAtItsLeftEdge()
        {
            // Two years from Monday 4 January 2027, with a ten-day task from day 100.
            DateTime monday = new DateTime(2027, 1, 4, 8, 0, 0);
            ScheduleFileBuilder builder = new ScheduleFileBuilder()
                .Task(10, 1, 1, "Long", monday, monday.AddDays(730), 0, 7, 0, 0, 0, false, null)
                .Task(20, 2, 1, "Short", monday.AddDays(100), monday.AddDays(110), 0, 7, 0, 0, 0, false, null);
            using (Viewer viewer = new Viewer(TestSupport.Save(builder)))
            {
                // Reset Zoom selects the week renderer, as the zoom test shows.
                viewer.Window.Menu.MenuItems[1].MenuItems[2].PerformClick();
                GantControl chart = viewer.View.Chart;
                Rectangle bar = viewer.Source.VisibleList.FindByKey(20).Bounds;
                // Scrolled so that the bar starts 30 pixels into the view.
                int left = bar.X - 30;
                chart.ScrollLeft = left;
                using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The translation moves chart coordinates by the scroll offset, so the bar
                    // lands 30 pixels from the bitmap's left edge.
                    g.TranslateTransform(-left, 0);
                    chart.DrawGraphics(g, chart.ClientRectangle);
                    Color inside = bitmap.GetPixel(30 + bar.Width / 2, bar.Y + bar.Height / 2);
                    // Blue there shows that bars near the view's left edge are still drawn after
                    // scrolling right.
                    Assert.True(inside.B > 200 && inside.R < 100, inside.ToString());
                }
            }
        }
    }
}
