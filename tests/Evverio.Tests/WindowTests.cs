/*
 * End-to-end tests of the main window: starting without a file, opening the sample, refusing a
 * file that is not a schedule, print preview paging and zoom, the licence dialog, and a saved key
 * that stops start-up. Each test wraps its Viewer in a using block, so the window is closed and
 * disposed even when an assert fails. Dialogs are answered from WhileModal's timer while the call
 * that opened them blocks. Private controls are read by their field names through Get, and button
 * handlers are invoked through Call with a null sender and EventArgs.Empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using MPPDataLayer;
using ProtoTypeGant1;
using Xunit;

namespace Evverio.Tests
{
    public class WindowTests
    {
        [Fact]
        public void TheWindowStartsUnderTheEvaluationLicence()
        {
            using (Viewer viewer = new Viewer(null))
            {
                Common.EncryptedLicense license = viewer.Window.License;
                Assert.IsType<Common.EvaluationLicense>(license);
                Assert.Equal(0, license.Level);
                Assert.Equal("Evverio - Shareware License", viewer.Window.Text);
                Assert.Equal("", viewer.Window.FileName);
                // With no file loaded, item 1 of the first menu is disabled; the next test checks
                // that the same item becomes enabled once a file is open.
                Assert.False(viewer.Window.Menu.MenuItems[0].MenuItems[1].Enabled);
            }
        }

        [Fact]
        public void OpeningAFileShowsItsTasksInGridAndChart()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                Assert.Equal(TestSupport.SamplePath, viewer.Window.FileName);
                Assert.Equal("Evverio - Sample.mpp - Shareware License", viewer.Window.Text);
                Assert.Equal("1,2,3,4,5", viewer.GridIds);
                // The view holds the same data source object that the chart exposes, not a copy.
                Assert.Same(viewer.Source, TestSupport.Get(viewer.View, "dataSource"));
                // A non-empty Bounds for the entry under key 40 shows that the chart laid out its
                // visible list during Show and Pump.
                Assert.NotEqual(Rectangle.Empty, viewer.Source.VisibleList.FindByKey(40).Bounds);
                Assert.True(viewer.Window.Menu.MenuItems[0].MenuItems[1].Enabled);
            }
        }

        [Fact]
        public void AFileThatCannotBeReadIsReportedAndLeavesTheWindowAsItWas()
        {
            // A plain-text file with a fresh name; the expected message names only its file name,
            // not the full path.
            string text = TestSupport.TempPath("readme.txt");
            File.WriteAllText(text, "plain text");
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            {
                GanttDataSource before = viewer.Source;
                // OpenFile reports the failure in a modal message box; the helper reads the
                // private text field and closes the box so OpenFile can return.
                string message = TestSupport.WhileModal("MessageBoxForm", () => viewer.Window.OpenFile(text),
                    f => (string)TestSupport.Get(f, "msgbox_text"));

                Assert.Equal(Path.GetFileName(text) + " is not a schedule file", message);
                Assert.Equal(TestSupport.SamplePath, viewer.Window.FileName);
                Assert.Equal("Evverio - Sample.mpp - Shareware License", viewer.Window.Text);
                // The same instance, so the failed open neither replaced nor rebuilt the data
                // source.
                Assert.Same(before, viewer.Source);
                Assert.Equal("1,2,3,4,5", viewer.GridIds);
            }
        }

        /// <summary>
        /// A fresh page, as the print controller gives one for each page.
        /// </summary>
        static PrintPageEventArgs Page()
        {
            // A letter-size sheet in hundredths of an inch: 850 by 1100, with half-inch margins
            // leaving a 750 by 1000 margin box.
            Graphics g = Graphics.FromImage(new Bitmap(850, 1100));
            return new PrintPageEventArgs(g, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), new PageSettings());
        }

        /// <summary>
        /// Page Setup..., with the choices made in the dialog and OK pressed.
        /// </summary>
        static void PageSetup(PrintPreviewForm preview, Action<PrintOptionsForm> choose)
        {
            // The setup handler opens PrintOptionsForm modally; setting DialogResult inside the
            // tick closes that dialog as OK before WhileModal's own Close runs.
            TestSupport.WhileModal<PrintOptionsForm>(() => TestSupport.Call(preview, "btnSetup_Click", null, EventArgs.Empty), f =>
            {
                choose(f);
                f.DialogResult = DialogResult.OK;
                return null;
            });
        }

        [Fact]
        public void PrintPreviewCountsItsPagesAndShowsOneAtATime()
        {
            using (Viewer viewer = new Viewer(TestSupport.SamplePath))
            using (PrintPreviewForm preview = new PrintPreviewForm(viewer.Window, viewer.View.Chart, viewer.View.Chart.Renderer, viewer.View.Grid, viewer.Source))
            {
                Label pages = (Label)TestSupport.Get(preview, "label3");
                // The print button starts out disabled.
                Assert.False(((Button)TestSupport.Get(preview, "btnPrint")).Enabled);

                PrintPageEventArgs e = Page();
                // Drawing at the window's licence level, 0 here, gives the default layout of one
                // page across and one down.
                preview.DrawPage(e, true, viewer.Window.License.Level);
                Assert.Equal("1 by 1", pages.Text);
                Assert.Equal("Print Preview - Page 1 of 1", preview.Text);
                Assert.False(e.HasMorePages);

                // Page Setup, detailed: two pages across and three down; the preview steps across.
                PageSetup(preview, f =>
                {
                    f.Mode = GanttViewMode.Detailed;
                    f.Columns = 2;
                    f.Rows = 3;
                });
                // 2 columns by 3 rows make 6 pages; after prevpage_Click the title reads page 2,
                // and HasMorePages stays false because only the current page is drawn.
                TestSupport.Call(preview, "prevpage_Click", null, EventArgs.Empty);
                e = Page();
                preview.DrawPage(e, true, 0);
                Assert.Equal("2 by 3", pages.Text);
                Assert.Equal("Print Preview - Page 2 of 6", preview.Text);
                Assert.False(e.HasMorePages);

                // Page Setup, overview at 100 percent: as many pages across as the grid and chart need.
                PageSetup(preview, f =>
                {
                    f.Mode = GanttViewMode.Compact;
                    f.ScalePercent = 100;
                });
                preview.DrawPage(Page(), true, 0);
                // Adding 749 before dividing by the 750-unit margin width rounds up. For example,
                // a grid of 300 plus a chart of 1200 gives 1500, and (1500 + 749) / 750 = 2 pages
                // across.
                int width = viewer.View.Grid.ComputeTotalWidth() + viewer.View.Chart.GetTotalWidth();
                Assert.Equal(string.Format("{0} by 1", (width + 749) / 750), pages.Text);
                // Counting the grid's width leaves the layout's grid section at that width.
                Assert.Equal(viewer.View.Grid.ComputeTotalWidth(), ((GanttLayout)TestSupport.Get(preview, "pgSettings")).GridSectionWidth);

                // Selecting the item is enough: the preview control's Zoom follows without any
                // further call.
                ComboBox zoom = (ComboBox)TestSupport.Get(preview, "comboBox1");
                zoom.SelectedItem = "50";
                Assert.Equal(0.5, ((PrintPreviewControl)TestSupport.Get(preview, "printPreviewControl1")).Zoom);

                // The view's own printing: the sample fits one page, so none follows it.
                viewer.View.ResetZoom();
                e = Page();
                viewer.View.PrintPage(e, true, 0);
                Assert.False(e.HasMorePages);
            }
        }

        [Fact]
        public void TheLicenceDialogRefusesAMadeUpKey()
        {
            using (Viewer viewer = new Viewer(null))
            {
                Common.EncryptedLicense before = viewer.Window.License;
                // The first item of the third menu opens frmAppSettings modally; all of the
                // interaction happens inside the read callback while the dialog is up.
                string shown = TestSupport.WhileModal<global::Evverio.frmAppSettings>(
                    () => viewer.Window.Menu.MenuItems[2].MenuItems[0].PerformClick(), f =>
                    {
                        Label message = (Label)TestSupport.Get(f, "lblMessage");
                        Button register = (Button)TestSupport.Get(f, "btnRegister");
                        register.PerformClick();
                        // Register with an empty key leaves the message label empty, which is the
                        // first field of the expected string.
                        string afterEmpty = message.Text;
                        ((TextBox)TestSupport.Get(f, "txtKey")).Text = Convert.ToBase64String(new byte[48]);
                        register.PerformClick();
                        return afterEmpty + "|" + message.Text + "|" + ((Label)TestSupport.Get(f, "lblDescription")).Text;
                    });

                // The fields are the message after the empty key, the message after the made-up
                // key, and the description; the window keeps the same licence object afterwards.
                Assert.Equal("|License Key is invalid|Shareware License", shown);
                Assert.Same(before, viewer.Window.License);
            }
        }

        [Fact]
        public void ASavedKeyThatDoesNotDecodeStopsTheStart()
        {
            // A context of its own, so a saved key can be set for the window's type before any
            // window is built.
            Common.FileLicenseContext context = new Common.FileLicenseContext();
            LicenseManager.CurrentContext = context;
            try
            {
                // A Base64 string saved for the window's type; the constructor reads it and
                // refuses to start.
                context.SetSavedLicenseKey(typeof(global::Evverio.Evverio), "bm90IGEga2V5");
                LicenseException e = Assert.Throws<LicenseException>(() => new global::Evverio.Evverio());
                Assert.Equal("License Key is invalid", e.Message);
            }
            finally
            {
                // Cleared in finally, because the tests share the licence file and a later Viewer
                // would otherwise start with this key.
                context.SetSavedLicenseKey(typeof(global::Evverio.Evverio), null);
            }
            // Confirms that passing null removed the key rather than storing some other value.
            Assert.Null(context.GetSavedLicenseKey(typeof(global::Evverio.Evverio), null));
        }
    }
}
