/*
 * Tests for the schedule loader and the row model. Each test builds a GanttDataSource, either from
 * the committed sample or from a file written by ScheduleFileBuilder. It then checks the visible
 * rows, their formatted fields, links, expand and collapse, filtering, load errors and the
 * TaskTree parent links. Rows are always read back through VisibleRows. Every assertion therefore
 * sees rows in display order, with collapsed subtasks left out.
 */
using System;
using System.Collections;
using System.IO;
using MPPDataLayer;
using ProtoTypeGant1;
using TreeModel;
using Xunit;

namespace Evverio.Tests
{
    public class DataLayerTests
    {
        /// <summary>
        /// Loads in one step. Load throws MppDataException for a missing file or one that is not a
        /// schedule, and the error test relies on that.
        /// </summary>
        static GanttDataSource Load(string path)
        {
            GanttDataSource source = new GanttDataSource();
            source.Load(path);
            return source;
        }

        static GanttRow Row(GanttDataSource source, int index)
        {
            // VisibleRows holds untyped entries, so each one is cast to GanttRow. An index past
            // the visible count throws.
            return (GanttRow)source.VisibleRows[index];
        }

        static string Ids(GanttDataSource source)
        {
            // Joins the IDs of the visible rows with commas. One string comparison then checks
            // both which rows show and their order, e.g. "1,4,5" after the summary collapses.
            string[] ids = new string[source.VisibleRows.Count];
            for (int i = 0; i < ids.Length; i++)
                ids[i] = Row(source, i).ID.ToString();
            return string.Join(",", ids);
        }

        [Fact]
        public void LoadingTheSampleGivesItsRowsKindsIconsResourcesAndLinks()
        {
            // The sample queues its tasks out of ID order (50 before 10), yet the rows are
            // expected back as 1 to 5.
            GanttDataSource source = Load(TestSupport.SamplePath);

            Assert.Equal("1,2,3,4,5", Ids(source));
            string[] names = { "Design phase", "Gather requirements", "Draft specification", "Build prototype", "Prototype review" };
            int[] outlines = { 1, 2, 2, 1, 1 };
            // Outline 1 with subtasks under it gives Header. The milestone kind comes from the
            // flag bit that ScheduleFileBuilder sets in the task's meta bytes.
            RowKind[] kinds = { RowKind.Header, RowKind.Task, RowKind.Task, RowKind.Task, RowKind.MileStone };
            // Icon codes as these rows show them: the finished task gets "2", the task with notes
            // gets "1", and the task that starts a link gets "3". The summary and the milestone
            // get none.
            string[] icons = { "", "2", "1", "3", "" };
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(names[i], Row(source, i).TaskName);
                Assert.Equal(outlines[i], Row(source, i).Outline);
                Assert.Equal(kinds[i], Row(source, i).Type);
                Assert.Equal(icons[i], Row(source, i).Icons);
            }

            // Worked figures for row 2: a duration of 14400 tenths of a minute is 24 hours, which
            // unit code 7 shows as "3 days". A cost of 90000 shows as "900.00", and work of
            // 1440000 shows as "24 hrs".
            GanttRow spec = Row(source, 2);
            Assert.Equal(new DateTime(2026, 12, 2, 8, 0, 0), spec.Start);
            Assert.Equal(new DateTime(2026, 12, 4, 17, 0, 0), spec.Finish);
            // Actual start was written in the builder's empty-date form, which reads back as
            // DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, spec.ActualStart);
            Assert.Equal("3 days", spec.Duration);
            Assert.Equal("900.00", spec.Cost);
            Assert.Equal("24 hrs", spec.Work);
            Assert.Equal(40, spec.PercentComplete);
            // Two assignments join into a comma list. A task with no assignment gives an empty
            // string, not null.
            Assert.Equal("Alice,Bob", spec.Resource);
            Assert.Equal("", Row(source, 3).Resource);
            // Notes keep their raw RTF text.
            Assert.Equal(@"{\rtf1\ansi Call the client before the review.}", spec.Record.Notes);

            // The builder's link type 1 comes back as ItemType.Summary. The link carries the
            // tasks' unique IDs (40, 50), not their row IDs (4, 5).
            ITaskRelation link = Assert.Single(source.Links);
            Assert.Equal(40, link.Task1UniqueID);
            Assert.Equal(50, link.Task2UniqueID);
            Assert.Equal(ItemType.Summary, link.Type);
            Assert.Equal(4, source.RowCount);
        }

        [Fact]
        public void ToggleExpandedHidesAndShowsTheSubtasks()
        {
            GanttDataSource source = Load(TestSupport.SamplePath);
            int changes = 0;
            // Counts RowChanged events so the test can check that one is raised per toggle.
            source.RowChanged += delegate { changes++; };

            // ToggleExpanded takes a row ID, not a visible index. Collapsing ID 1 hides its two
            // outline-2 subtasks.
            source.ToggleExpanded(1);
            Assert.Equal("1,4,5", Ids(source));
            Assert.False(Row(source, 0).IsExpanded);
            Assert.Equal(3, source.VisibleList.Count);

            source.ToggleExpanded(1);
            Assert.Equal("1,2,3,4,5", Ids(source));
            // Expanding again restores the full list, and the two toggles raised RowChanged twice.
            Assert.Equal(2, changes);

            // Collapsing a nested summary hides its subtasks only; the next row a level up stays.
            DateTime day = new DateTime(2026, 11, 30, 8, 0, 0);
            // Outlines here are 1, 2, 3, 1. Collapsing ID 2 must hide only the outline-3 row under
            // it. ID 4 is back at outline 1, so it stays visible.
            source = Load(TestSupport.Save(new ScheduleFileBuilder()
                .Task(10, 1, 1, "Phase", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                .Task(20, 2, 2, "Step", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                .Task(30, 3, 3, "Detail", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                .Task(40, 4, 1, "Next phase", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)));
            source.ToggleExpanded(2);
            Assert.Equal("1,2,4", Ids(source));
        }

        [Fact]
        public void ANewSourceRebuildsAndAResetSourceTakesRows()
        {
            // A source with no file loaded can rebuild without error and then shows no rows.
            GanttDataSource source = new GanttDataSource();
            source.RebuildFlatList("");
            Assert.Empty(source.VisibleRows);

            // A task not yet complete, added after Reset has dropped the file's links.
            BinaryRecord spec = Row(Load(TestSupport.SamplePath), 2).Record;
            // Reset clears this source before the record taken from a second, loaded source is
            // added. Rebuild then lists that record as the only visible row.
            source.Reset();
            source.AddRow(spec);
            source.Rebuild();
            Assert.Equal("3", Ids(source));
        }

        [Fact]
        public void FilterKeepsTheMatchingRowsAndAnEmptyFilterGivesTheTreeBack()
        {
            // The Viewer helper exposes the grid's row IDs through GridIds and the data source
            // through Source.
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                // With the filter "proto", only ID 4 is expected, both in the grid and in
                // VisibleList.
                viewer.View.FilterModel("proto");
                Assert.Equal("4", viewer.GridIds);
                Assert.Equal(1, viewer.Source.VisibleList.Count);

                // The summary is collapsed while the filter is on. Clearing the filter brings back
                // the tree with that collapse still in place, giving "1,4,5".
                viewer.Source.ToggleExpanded(1);
                viewer.View.FilterModel("");
                Assert.Equal("1,4,5", viewer.GridIds);
            }
        }

        [Fact]
        public void AFileThatIsNotAScheduleThrowsMppDataException()
        {
            // A plain text file written to a temp path must be rejected with an MppDataException.
            string text = TestSupport.TempPath("notes.txt");
            File.WriteAllText(text, "not a schedule file");
            MppDataException e = Assert.Throws<MppDataException>(() => Load(text));
            Assert.Contains("not a schedule file", e.Message);

            // A path that does not exist gives a message containing "not found".
            e = Assert.Throws<MppDataException>(() => Load(TestSupport.TempPath("missing.mpp")));
            Assert.Contains("not found", e.Message);

            // This is a valid compound file, but its only storage is "Other". It lacks the "   19"
            // storage, and the message must name that storage.
            string other = TestSupport.TempPath("other.mpp");
            using (OpenMcdf.RootStorage root = OpenMcdf.RootStorage.Create(other))
                root.CreateStorage("Other");
            e = Assert.Throws<MppDataException>(() => Load(other));
            Assert.Contains("   19", e.Message);
        }

        [Fact]
        public void DurationCostAndWorkAreFormattedByTheirUnits()
        {
            DateTime day = new DateTime(2026, 11, 30, 8, 0, 0);
            ScheduleFileBuilder builder = new ScheduleFileBuilder();
            // Durations are in tenths of a minute; the unit code picks minutes to months.
            object[][] cases = {
                new object[] { 600, (short)3, "60 mins", 12345d, "123.45", 60000d, "1 hr" },
                new object[] { 10, (short)3, "1 min", 500d, "5.00", 120000d, "2 hrs" },
                new object[] { 36000, (short)5, "60 hrs", 1250d, "12.5", 90000d, "1.5 hrs" },
                new object[] { 4800, (short)7, "1 day", 0d, "0.00", 0d, "0 hrs" },
                new object[] { 48000, (short)9, "2 wks", 0d, "0.00", 0d, "0 hrs" },
                new object[] { 96000, (short)11, "1 mon", 0d, "0.00", 0d, "0 hrs" },
                new object[] { 9600, (short)39, "2 days?", 0d, "0.00", 0d, "0 hrs" },
                new object[] { 9600, (short)2, "0 days", 0d, "0.00", 0d, "0 hrs" },
            };
            // Each case becomes its own outline-1 task with ID i+1, so row i holds case i. The
            // case columns are raw duration, unit code, expected duration, raw cost, expected
            // cost, raw work and expected work.
            for (int i = 0; i < cases.Length; i++)
                builder.Task(i + 1, i + 1, 1, "Task " + i, day, day.AddHours(1), (int)cases[i][0], (short)cases[i][1],
                    0, (double)cases[i][3], (double)cases[i][5], false, null);

            // Traced cases: 4800 tenths is 480 minutes, shown with unit 7 as "1 day". Cost 12345
            // shows as "123.45" and work 90000 as "1.5 hrs". Unit 2 gives "0 days", and code 39
            // adds a "?".
            GanttDataSource source = Load(TestSupport.Save(builder));
            for (int i = 0; i < cases.Length; i++)
            {
                Assert.Equal((string)cases[i][2], Row(source, i).Duration);
                Assert.Equal((string)cases[i][4], Row(source, i).Cost);
                Assert.Equal((string)cases[i][6], Row(source, i).Work);
            }
        }

        [Fact]
        public void EachReaderTakesTheBlocksItsLayoutAccepts()
        {
            DateTime day = new DateTime(2026, 11, 30, 8, 0, 0);
            // Task blocks are 256 bytes, so the second starts at 256, the third at 512 and the
            // fourth at 768. The overrides keep the real offset for blocks meant to be read, and
            // 99999 lies past the data. Resources are 188 bytes, so the second resource starts at
            // 188.
            ScheduleFileBuilder builder = new ScheduleFileBuilder()
                .Task(10, 1, 1, "Kept", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                // A task block reported shorter than 256 bytes is skipped.
                .Task(20, 2, 1, "Short", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null).Entry(200, 256)
                // A negative size is clipped to the bytes left and the block is read.
                .Task(30, 3, 1, "Clipped", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null).Entry(-1, 512)
                // An entry pointing past the data is dropped, and the entries after it still read.
                .Task(40, 4, 1, "Dropped", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null).Entry(256, 99999)
                .Task(50, 5, 1, "After", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                .Resource(1, "Alice")
                .Resource(2, "Short").Entry(100, 188)
                .Assignment(1, 10, 1)
                .Assignment(2, 50, 2)
                // A constraint block reported shorter than its 20 bytes is skipped.
                .Link(10, 30, 0)
                .Link(30, 50, 0).Entry(0, 20);

            GanttDataSource source = Load(TestSupport.Save(builder));

            // Tasks 2 and 4 are gone. Task 3 is read despite its -1 size, and task 5 follows the
            // dropped entry.
            Assert.Equal("1,3,5", Ids(source));
            Assert.Equal("After", Row(source, 2).TaskName);
            // Assignment 2 points at the skipped resource, so task 5 gets no resource name.
            Assert.Equal("Alice", Row(source, 0).Resource);
            Assert.Equal("", Row(source, 2).Resource);
            // The link from 30 to 50 has a zero size in its entry and is skipped, leaving only the
            // link from 10 to 30.
            ITaskRelation link = Assert.Single(source.Links);
            Assert.Equal(30, link.Task2UniqueID);
            // Task 1 keeps the link icon because its link to 30 survived.
            Assert.Equal("3", Row(source, 0).Icons);
        }

        [Fact]
        public void NamesKeepCharactersWithAZeroByteAndATaskWithoutNameLoads()
        {
            DateTime day = new DateTime(2026, 11, 30, 8, 0, 0);
            ScheduleFileBuilder builder = new ScheduleFileBuilder()
                // U+0100 and U+4E00 have a zero low byte; only a two-byte zero ends a name.
                .Task(10, 1, 1, "\u0100 plan \u4E00", day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                // A task with no variable data keeps an empty name.
                .Task(20, 2, 1, null, day, day.AddDays(1), 0, 7, 0, 0, 0, false, null)
                .Resource(1, "Z\u0100")
                .Assignment(1, 10, 1);

            // Names are written as UTF-16, so U+0100 becomes the bytes 00 01. A reader that
            // stopped at a single zero byte would cut the name there.
            GanttDataSource source = Load(TestSupport.Save(builder));

            Assert.Equal("\u0100 plan \u4E00", Row(source, 0).TaskName);
            Assert.Equal("Z\u0100", Row(source, 0).Resource);
            Assert.Equal("", Row(source, 1).TaskName);
        }

        [Fact]
        public void AppendAndInsertMakeTheCollectionsOwnerTheParent()
        {
            // Append returns the new child's index, which is 0 for the root's first child.
            TaskTree tree = new TaskTree();
            TreeNode branch = new TreeNode(), leaf = new TreeNode();
            Assert.Equal(0, tree.Root.Children.Append(branch));
            // Insert sets the parent too. The root's children are at level 1, so the leaf comes
            // out at level 2.
            branch.Children.Insert(0, leaf);
            Assert.Same(tree.Root, branch.Parent);
            Assert.Same(branch, leaf.Parent);
            Assert.Equal(2, leaf.Level);
            // The leaf reports the tree that owns the root, although it was only attached through
            // its branch.
            Assert.Same(tree, leaf.Tree);

            // A node moved from another branch takes its new parent and level.
            tree.Root.Children.Append(leaf);
            Assert.Same(tree.Root, leaf.Parent);
            Assert.Equal(1, leaf.Level);
        }
    }
}
