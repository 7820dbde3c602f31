/*
 * UI tests that drive a Viewer's ColumnHeaderClickGrid with synthetic mouse events. They click the
 * expander in the name column, double-click icons in the info column and use the Columns menu.
 * After each event a test checks the grid's row IDs, a chart bar's position, the opened notes form
 * or a column's width. This confirms that the grid, its column styles, the chart and the data
 * source stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ProtoTypeGant1;
using Xunit;

namespace Evverio.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Indexes of the icon column and the task name column in the grid's table style.
        /// </summary>
        const int InfoColumn = 1, NameColumn = 2;

        /// <summary>
        /// A left-button event with one click at the point and a wheel delta of 0.
        /// </summary>
        static MouseEventArgs At(Point p)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
        }

        /// <summary>
        /// A point x pixels from the cell's left edge and halfway down its height, so it lands
        /// inside the row whatever the row height.
        /// </summary>
        static Point InCell(ColumnHeaderClickGrid grid, int row, int column, int x)
        {
            Rectangle cell = grid.GetCellBounds(row, column);
            return new Point(cell.Left + x, cell.Top + cell.Height / 2);
        }

        /// <summary>
        /// Press and release are sent separately through TestSupport.Call, so they can land at
        /// different points.
        /// </summary>
        static void Click(ColumnHeaderClickGrid grid, Point down, Point up)
        {
            TestSupport.Call(grid, "OnMouseDown", At(down));
            TestSupport.Call(grid, "OnMouseUp", At(up));
        }

        /// <summary>
        /// The double-click event carries no position. A move to the point comes first so the grid
        /// has a pointer position for the double-click.
        /// </summary>
        static void DoubleClick(ColumnHeaderClickGrid grid, Point p)
        {
            TestSupport.Call(grid, "OnMouseMove", At(p));
            TestSupport.Call(grid, "OnDoubleClick", EventArgs.Empty);
        }

        [Fact]
        public void TheExpanderCollapsesAndExpandsTheSummaryInGridAndChart()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                // The summary is at outline 1: its expander image sits 20 pixels in.
                Point expander = InCell(viewer.Grid, 0, NameColumn, 25);
                // A press and release both inside the box collapse ID 1.
                Click(viewer.Grid, expander, expander);
                Assert.Equal("1,4,5", viewer.GridIds);
                // The chart lays the bars out again: the next task moves up to the second row.
                Assert.Equal(20 + 19 + 20 + 4, viewer.Source.VisibleList.FindByKey(40).Bounds.Y);

                Click(viewer.Grid, expander, expander);
                Assert.Equal("1,2,3,4,5", viewer.GridIds);
                Assert.Equal(20 + 19 + 3 * 20 + 4, viewer.Source.VisibleList.FindByKey(40).Bounds.Y);
            }
        }

        [Fact]
        public void TheExpanderTogglesOnlyWhenPressedAndReleasedInItsBox()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                Point inBox = InCell(viewer.Grid, 0, NameColumn, 25);
                Point pastBox = InCell(viewer.Grid, 0, NameColumn, 60);
                // Pressed inside but released past the box, pressed and released past it, and
                // released on the next row: none of these toggles.
                Click(viewer.Grid, inBox, pastBox);
                Click(viewer.Grid, pastBox, pastBox);
                Click(viewer.Grid, inBox, InCell(viewer.Grid, 1, NameColumn, 25));
                // A task that is not a summary has no expander.
                Point taskBox = InCell(viewer.Grid, 1, NameColumn, 45);
                Click(viewer.Grid, taskBox, taskBox);
                // After all four clicks every row is still shown.
                Assert.Equal("1,2,3,4,5", viewer.GridIds);
            }
        }

        [Fact]
        public void DoubleClickingTheNoteIconShowsTheTasksNotes()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                // The notes form opens modally, so the check runs while it is shown. The caption
                // is the task name plus " - Notes", and the RTF shows as plain text.
                string seen = TestSupport.WhileModal<NotesForm>(
                    () => DoubleClick(viewer.Grid, InCell(viewer.Grid, 2, InfoColumn, 5)),
                    f => f.Text + "|" + ((RichTextBox)TestSupport.Get(f, "richTextBox1")).Text.Trim());
                Assert.Equal("Draft specification - Notes|Call the client before the review.", seen);
            }
        }

        [Fact]
        public void TheIconUnderThePointerIsFoundByTheImageWidths()
        {
            DateTime day = new DateTime(2026, 11, 30, 8, 0, 0);
            ScheduleFileBuilder builder = new ScheduleFileBuilder()
                .Task(10, 1, 1, "Done with notes", day, day.AddDays(1), 0, 7, 100, 0, 0, false, @"{\rtf1\ansi Signed off.}");
            using (Viewer viewer = new Viewer(TestSupport.Save(builder)))
            {
                // A finished task with notes gets the icons "2,1", in that order.
                Assert.Equal("2,1", ((GanttRow)viewer.Source.VisibleRows[0]).Icons);
                ImageSequenceColumn icons = (ImageSequenceColumn)viewer.Grid.TableStyles[0].GridColumnStyles["Icons"];
                List<int> clicked = new List<int>();
                // Records the icon each double-click hits. As the expected list shows, the notes
                // icon raises this event as well as opening the form.
                icons.CellDoubleClicked += (sender, e) => clicked.Add(e.Icon);

                // x = 5 hits the first icon and x = 20 the second, which opens the notes. x = 40
                // lies past both, and the name column has no icons, so neither of these adds an
                // entry.
                DoubleClick(viewer.Grid, InCell(viewer.Grid, 0, InfoColumn, 5));
                string notes = TestSupport.WhileModal<NotesForm>(
                    () => DoubleClick(viewer.Grid, InCell(viewer.Grid, 0, InfoColumn, 20)), f => f.Text);
                DoubleClick(viewer.Grid, InCell(viewer.Grid, 0, InfoColumn, 40));
                DoubleClick(viewer.Grid, InCell(viewer.Grid, 0, NameColumn, 5));

                Assert.Equal(new[] { 2, 1 }, clicked.ToArray());
                Assert.Equal("Done with notes - Notes", notes);
            }
        }

        [Fact]
        public void TheColumnsMenuHidesAndShowsAGridColumn()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                // The Columns submenu is found by position: the fourth item of the second
                // top-level menu. Reordering the menus breaks this lookup.
                MenuItem columns = viewer.Window.Menu.MenuItems[1].MenuItems[3];
                MenuItem cost = null;
                foreach (MenuItem item in columns.MenuItems)
                    if (item.Text == "Cost")
                        cost = item;
                DataGridColumnStyle column = viewer.Grid.TableStyles[0].GridColumnStyles["Cost"];
                int width = viewer.Grid.Width;

                // Unchecking hides the column by setting its width to 0, and the grid narrows by
                // the same 65 pixels.
                cost.PerformClick();
                Assert.False(cost.Checked);
                Assert.Equal(0, column.Width);
                Assert.Equal(width - 65, viewer.Grid.Width);

                // Checking it again gives both the column and the grid their 65 pixels back.
                cost.PerformClick();
                Assert.True(cost.Checked);
                Assert.Equal(65, column.Width);
                Assert.Equal(width, viewer.Grid.Width);
            }
        }
    }
}
