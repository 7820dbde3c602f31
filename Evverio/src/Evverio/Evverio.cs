/*
 * Main window of a schedule viewer. Main installs a file-based licence context and builds the
 * form, whose constructor validates the licence. It then opens the file named by the first
 * argument and runs the message loop. LoadFile swaps a freshly loaded GanttDataSource into the
 * GanttView and rebinds the grid, and OpenFile turns its MppDataException into a warning box. The
 * menus forward zoom, column and print preview requests to the view. The licence dialog can
 * replace the licence, which is then saved through the same licence context and shown in the
 * title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MPPDataLayer;
using ProtoTypeGant1;

namespace Evverio
{
	/// <summary>
	/// The main window: the task grid beside the Gantt chart of the open schedule file.
	/// </summary>
	[LicenseProvider(typeof(Common.HDLicenseProvider))]
	public class Evverio : System.Windows.Forms.Form
	{
		// The grid columns that ApplyColumnWidths lists, with their header texts.
		private static readonly string[] ColumnNames = {
			"Details", "Type", "Start", "BaselineStart", "ActualStart", "Finish", "BaselineFinish", "ActualFinish",
			"Duration", "BaselineDuration", "ActualDuration", "RemainingDuration", "PercentComplete", "Resource",
			"Work", "BaselineWork", "ActualWork", "RemainingWork", "Cost", "BaselineCost", "FixedCost", "ActualCost",
			"RemainingCost", "OvertimeCost" };
		/// <summary>
		/// Parallel to ColumnNames: entry i is the menu caption for column i. Both arrays must keep
		/// the same length and order, because InitializeComponent indexes ColumnCaptions with
		/// ColumnNames' indices and menuColumn_Click maps a menu item's position back into
		/// ColumnNames.
		/// </summary>
		private static readonly string[] ColumnCaptions = {
			"Task Name", "Type", "Start", "Baseline Start", "Actual Start", "Finish", "Baseline Finish", "Actual Finish",
			"Duration", "Baseline Duration", "Actual Duration", "Remaining Duration", "% Complete", "Resource",
			"Work", "Baseline Work", "Actual Work", "Remaining Work", "Cost", "Baseline Cost", "Fixed Cost", "Actual Cost",
			"Remaining Cost", "Overtime Cost" };

		private Common.EncryptedLicense license;
		/// <summary>
		/// Empty until LoadFile succeeds; UpdateTitle uses the empty string to leave the file name
		/// out of the title.
		/// </summary>
		private string fileName = "";

		private GanttView view;
		private System.Windows.Forms.Panel filterPanel;
		private System.Windows.Forms.Label filterLabel;
		private System.Windows.Forms.TextBox filterBox;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuPrintPreview;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuView;
		private System.Windows.Forms.MenuItem menuZoomIn;
		private System.Windows.Forms.MenuItem menuZoomOut;
		private System.Windows.Forms.MenuItem menuResetZoom;
		private System.Windows.Forms.MenuItem menuColumns;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuLicense;
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		[STAThread]
		public static void Main(string[] args)
		{
			// Set before the constructor runs, because LicenseManager.Validate there consults the
			// current context; menuLicense_Click later saves new keys through the same context.
			LicenseManager.CurrentContext = new Common.FileLicenseContext();
			Evverio window;
			try
			{
				window = new Evverio();
			}
			catch (LicenseException e)
			{
				MessageBox.Show(e.Message, "Evverio", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			if (args.Length > 0)
				window.OpenFile(args[0]);
			Application.Run(window);
		}

		public Evverio()
		{
			InitializeComponent();
			// The grid starts bound to an empty schedule: Mono's grid fails when the focus leaves
			// it unbound.
			GanttDataSource empty = new GanttDataSource();
			view.SetData(ref empty);
			view.Grid.BindData();
			// Runs after the controls exist; a LicenseException thrown here leaves the constructor
			// and is caught in Main, so no window is shown.
			license = (Common.EncryptedLicense)LicenseManager.Validate(typeof(Evverio), this);
			UpdateTitle();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.view = new GanttView();
			this.filterPanel = new System.Windows.Forms.Panel();
			this.filterLabel = new System.Windows.Forms.Label();
			this.filterBox = new System.Windows.Forms.TextBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuPrintPreview = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuZoomIn = new System.Windows.Forms.MenuItem();
			this.menuZoomOut = new System.Windows.Forms.MenuItem();
			this.menuResetZoom = new System.Windows.Forms.MenuItem();
			this.menuColumns = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuLicense = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.filterPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuFile, this.menuView, this.menuHelp });
			this.menuFile.Text = "&File";
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuOpen, this.menuPrintPreview, this.menuExit });
			this.menuOpen.Text = "&Open...";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			this.menuPrintPreview.Text = "Print Pre&view...";
			this.menuPrintPreview.Enabled = false;
			this.menuPrintPreview.Click += new System.EventHandler(this.menuPrintPreview_Click);
			this.menuExit.Text = "E&xit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			this.menuView.Text = "&View";
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuZoomIn, this.menuZoomOut, this.menuResetZoom, this.menuColumns });
			this.menuZoomIn.Text = "Zoom &In";
			this.menuZoomIn.Click += new System.EventHandler(this.menuZoomIn_Click);
			this.menuZoomOut.Text = "Zoom &Out";
			this.menuZoomOut.Click += new System.EventHandler(this.menuZoomOut_Click);
			this.menuResetZoom.Text = "&Reset Zoom";
			this.menuResetZoom.Click += new System.EventHandler(this.menuResetZoom_Click);
			this.menuColumns.Text = "&Columns";
			for (int i = 0; i < ColumnNames.Length; i++)
			{
				MenuItem item = new MenuItem(ColumnCaptions[i], new System.EventHandler(this.menuColumn_Click));
				item.Checked = true;
				this.menuColumns.MenuItems.Add(item);
			}
			this.menuHelp.Text = "&Help";
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.menuLicense });
			this.menuLicense.Text = "&License...";
			this.menuLicense.Click += new System.EventHandler(this.menuLicense_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Project files (*.mpp)|*.mpp|All files (*.*)|*.*";
			// 
			// filterPanel
			// 
			this.filterPanel.Controls.Add(this.filterBox);
			this.filterPanel.Controls.Add(this.filterLabel);
			this.filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.filterPanel.Size = new System.Drawing.Size(896, 28);
			this.filterLabel.Location = new System.Drawing.Point(4, 6);
			this.filterLabel.Size = new System.Drawing.Size(40, 16);
			this.filterLabel.Text = "Filter:";
			this.filterBox.Location = new System.Drawing.Point(48, 4);
			this.filterBox.Size = new System.Drawing.Size(200, 20);
			this.filterBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filterBox_KeyDown);
			// 
			// view
			// 
			this.view.Dock = System.Windows.Forms.DockStyle.Fill;
			this.view.Name = "view";
			// 
			// Evverio
			// 
			this.ClientSize = new System.Drawing.Size(896, 560);
			this.Controls.Add(this.view);
			this.Controls.Add(this.filterPanel);
			this.Menu = this.mainMenu;
			this.Name = "Evverio";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.filterPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Reads a schedule file into the window. A file that cannot be read throws
		/// MppDataException before anything in the window changes.
		/// </summary>
		public void LoadFile(string path)
		{
			GanttDataSource source = new GanttDataSource();
			source.Load(path);
			view.SetData(ref source);
			// The chart lays its bars out when the rows change.
			source.RaiseRowChanged();
			view.Grid.BindData();
			// Recorded only after loading and binding have returned, so a failed load keeps the
			// previous name and title.
			fileName = path;
			menuPrintPreview.Enabled = true;
			UpdateTitle();
		}

		/// <summary>
		/// LoadFile, with the reason shown when the file cannot be read.
		/// </summary>
		public void OpenFile(string path)
		{
			try
			{
				LoadFile(path);
			}
			catch (MppDataException e)
			{
				MessageBox.Show(this, e.Message, "Evverio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void UpdateTitle()
		{
			// For a path ending in build.mpp the title reads Evverio - build.mpp - followed by the
			// licence description.
			if (fileName.Length == 0)
				this.Text = string.Format("Evverio - {0}", license.LicenseDescription);
			else
				this.Text = string.Format("Evverio - {0} - {1}", Path.GetFileName(fileName), license.LicenseDescription);
		}

		private void menuOpen_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				OpenFile(openFileDialog.FileName);
		}

		private void menuPrintPreview_Click(object sender, System.EventArgs e)
		{
			// Built on each click from the view's current renderer, so the preview uses whichever
			// renderer the last zoom choice selected.
			PrintPreviewForm preview = new PrintPreviewForm(this, view.Chart, view.Chart.Renderer, view.Grid, view.Chart.ProjectData);
			preview.ShowDialog(this);
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuZoomIn_Click(object sender, System.EventArgs e)
		{
			view.ZoomIn();
		}

		private void menuZoomOut_Click(object sender, System.EventArgs e)
		{
			view.ZoomOut();
		}

		private void menuResetZoom_Click(object sender, System.EventArgs e)
		{
			view.ResetZoom();
		}

		private void menuColumn_Click(object sender, System.EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			item.Checked = !item.Checked;
			// Item.Index is the item's position in the Columns menu, which equals its ColumnNames
			// index because InitializeComponent added the items in that order; the checked state
			// is flipped first and the new state is passed on.
			view.SetCellText(ColumnNames[item.Index], item.Checked);
		}

		private void menuLicense_Click(object sender, System.EventArgs e)
		{
			frmAppSettings settings = new frmAppSettings();
			settings.License = license;
			settings.ShowDialog(this);
			// The dialog assigns a new licence object only when a key decodes, so an unchanged
			// reference means nothing was registered; the object casts make this a reference
			// comparison whatever operators the licence type defines.
			if ((object)settings.License != (object)license)
			{
				license = settings.License;
				LicenseManager.CurrentContext.SetSavedLicenseKey(typeof(Evverio), license.LicenseKey);
				UpdateTitle();
			}
		}

		private void filterBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The filter is applied only on Enter, and marking the key handled keeps it from being
			// processed further.
			if (e.KeyCode == Keys.Enter)
			{
				view.FilterModel(filterBox.Text);
				e.Handled = true;
			}
		}

		public Common.EncryptedLicense License
		{
			get { return license; }
		}

		/// <summary>
		/// The open file's path, empty until a file is open.
		/// </summary>
		public string FileName
		{
			get { return fileName; }
		}
	}
}
