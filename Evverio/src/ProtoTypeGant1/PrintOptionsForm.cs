/*
 * Modal print-options dialog for the Gantt preview: the caller sets Mode, ScalePercent or Columns
 * and Rows, and FitToPage, calls ShowDialog, and reads the same properties back after OK. The
 * orientation radios pick the mode, and each change runs UpdateEnabledControls so only the fields
 * that mode uses can be edited. The page setup button edits the PrintDocument handed in by the
 * caller, through the owning preview form's page setup dialog.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ProtoTypeGant1
{
	/// <summary>
	/// Summary description for PrintOptionsForm.
	/// </summary>
	public class PrintOptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radioLandscape;
		private System.Windows.Forms.RadioButton radioPortrait;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.NumericUpDown nudFromSecs;
		private System.Windows.Forms.NumericUpDown nudToSecs;
		private System.Windows.Forms.NumericUpDown nudPageSplit;
		private System.Windows.Forms.Label lblPages;
		private System.Windows.Forms.Label lblScond;
		private System.Windows.Forms.Label lblSeconds;
		private System.Windows.Forms.Button btnPageSetup;
		private System.Drawing.Printing.PrintDocument pd;
		private ProtoTypeGant1.PrintPreviewForm printPreview;
		private System.Windows.Forms.CheckBox chkAutoFit;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrintOptionsForm(ProtoTypeGant1.PrintPreviewForm parent, System.Drawing.Printing.PrintDocument printDoc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Setting DialogResult on the buttons makes ShowDialog return OK or Cancel when they
			// are clicked; closing the window any other way also returns Cancel.
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;

			// These assignments come after InitializeComponent, so the caller's document replaces
			// the one created there, and page setup changes land on the caller's document.
			this.printPreview = parent;
			this.pd = printDoc;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.radioLandscape = new System.Windows.Forms.RadioButton();
            this.radioPortrait = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.nudFromSecs = new System.Windows.Forms.NumericUpDown();
            this.nudToSecs = new System.Windows.Forms.NumericUpDown();
            this.nudPageSplit = new System.Windows.Forms.NumericUpDown();
            this.lblPages = new System.Windows.Forms.Label();
            this.lblScond = new System.Windows.Forms.Label();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.btnPageSetup = new System.Windows.Forms.Button();
            this.pd = new System.Drawing.Printing.PrintDocument();
            this.chkAutoFit = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudFromSecs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudToSecs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageSplit)).BeginInit();
            this.SuspendLayout();
            // 
            // radioLandscape
            // 
            this.radioLandscape.Location = new System.Drawing.Point(24, 16);
            this.radioLandscape.Name = "radioLandscape";
            this.radioLandscape.Size = new System.Drawing.Size(120, 24);
            this.radioLandscape.TabIndex = 0;
            this.radioLandscape.Text = "Landscape";
            this.radioLandscape.CheckedChanged += new System.EventHandler(this.radioLandscape_CheckedChanged);
            // 
            // radioPortrait
            // 
            this.radioPortrait.Location = new System.Drawing.Point(24, 40);
            this.radioPortrait.Name = "radioPortrait";
            this.radioPortrait.Size = new System.Drawing.Size(104, 24);
            this.radioPortrait.TabIndex = 1;
            this.radioPortrait.Text = "Portrait";
            this.radioPortrait.CheckedChanged += new System.EventHandler(this.radioPortrait_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(8, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(184, 72);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Orientation";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(288, 168);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(368, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // nudFromSecs
            // 
            this.nudFromSecs.Location = new System.Drawing.Point(480, 16);
            this.nudFromSecs.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.nudFromSecs.Name = "nudFromSecs";
            this.nudFromSecs.Size = new System.Drawing.Size(72, 20);
            this.nudFromSecs.TabIndex = 4;
            // 
            // nudToSecs
            // 
            this.nudToSecs.Location = new System.Drawing.Point(480, 40);
            this.nudToSecs.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.nudToSecs.Name = "nudToSecs";
            this.nudToSecs.Size = new System.Drawing.Size(72, 20);
            this.nudToSecs.TabIndex = 6;
            // 
            // nudPageSplit
            // 
            this.nudPageSplit.Location = new System.Drawing.Point(480, 64);
            this.nudPageSplit.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.nudPageSplit.Name = "nudPageSplit";
            this.nudPageSplit.Size = new System.Drawing.Size(72, 20);
            this.nudPageSplit.TabIndex = 8;
            // 
            // lblPages
            // 
            this.lblPages.Location = new System.Drawing.Point(400, 16);
            this.lblPages.Name = "lblPages";
            this.lblPages.Size = new System.Drawing.Size(72, 23);
            this.lblPages.TabIndex = 3;
            this.lblPages.Text = "From Secs.";
            // 
            // lblScond
            // 
            this.lblScond.Location = new System.Drawing.Point(400, 40);
            this.lblScond.Name = "lblScond";
            this.lblScond.Size = new System.Drawing.Size(72, 23);
            this.lblScond.TabIndex = 5;
            this.lblScond.Text = "To Secs.";
            // 
            // lblSeconds
            // 
            this.lblSeconds.Location = new System.Drawing.Point(400, 64);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(72, 23);
            this.lblSeconds.TabIndex = 7;
            this.lblSeconds.Text = "Page Split";
            // 
            // btnPageSetup
            // 
            this.btnPageSetup.Location = new System.Drawing.Point(72, 168);
            this.btnPageSetup.Name = "btnPageSetup";
            this.btnPageSetup.TabIndex = 9;
            this.btnPageSetup.Text = "Page Setup...";
            this.btnPageSetup.Click += new System.EventHandler(this.btnPageSetup_Click);
            // 
            // pd
            // 
            this.pd.DefaultPageSettings.Landscape = true;
            this.pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(100, 100, 100, 100);
            this.pd.DocumentName = "Project Schedule";
            // 
            // chkAutoFit
            // 
            this.chkAutoFit.Location = new System.Drawing.Point(16, 88);
            this.chkAutoFit.Name = "chkAutoFit";
            this.chkAutoFit.Size = new System.Drawing.Size(128, 24);
            this.chkAutoFit.TabIndex = 12;
            this.chkAutoFit.Text = "Fit To Page";
            // 
            // PrintSetupDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(568, 205);
            this.Controls.Add(this.chkAutoFit);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnPageSetup);
            this.Controls.Add(this.lblSeconds);
            this.Controls.Add(this.lblScond);
            this.Controls.Add(this.lblPages);
            this.Controls.Add(this.nudPageSplit);
            this.Controls.Add(this.nudToSecs);
            this.Controls.Add(this.nudFromSecs);
            this.Controls.Add(this.radioPortrait);
            this.Controls.Add(this.radioLandscape);
            this.Controls.Add(this.groupBox1);
            this.MaximumSize = new System.Drawing.Size(584, 232);
            this.MinimumSize = new System.Drawing.Size(584, 232);
            this.Name = "PrintSetupDlg";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Print Setup";
            ((System.ComponentModel.ISupportInitialize)(this.nudFromSecs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudToSecs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageSplit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void radioPortrait_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateEnabledControls();
		}

		private void radioLandscape_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateEnabledControls();
		}

		/// <summary>
		/// Landscape (Compact) enables only the field behind ScalePercent; portrait (Detailed)
		/// enables the Columns and Rows fields instead. Each label is switched with its field:
		/// lblScond captions the Columns field and lblSeconds the Rows field.
		/// </summary>
		private void UpdateEnabledControls()
		{
			if( radioLandscape.Checked )
			{
				nudToSecs.Enabled = false;
				lblSeconds.Enabled = false;
				nudPageSplit.Enabled = false;
				lblScond.Enabled = false;
				nudFromSecs.Enabled = true;
				lblPages.Enabled = true;
			}
			else
			{
				nudToSecs.Enabled = true;
				lblSeconds.Enabled = true;
				nudPageSplit.Enabled = true;
				lblScond.Enabled = true;
				nudFromSecs.Enabled = false;
				lblPages.Enabled = false;
			}
		}

		/// <summary>
		/// The landscape radio maps to Compact and portrait to Detailed; any
		/// value other than Detailed selects landscape.
		/// </summary>
		public GanttViewMode Mode
		{
			get
			{
				if( radioLandscape.Checked )
					return GanttViewMode.Compact;
				else
					return GanttViewMode.Detailed;
			}
			set
			{
				// Each assignment to Checked that changes the value raises CheckedChanged, so
				// setting Mode also refreshes which fields are enabled.
				if( value == GanttViewMode.Detailed )
				{
					radioLandscape.Checked = false;
					radioPortrait.Checked = true;
				}
				else
				{
					radioLandscape.Checked = true;
					radioPortrait.Checked = false;
				}
			}
		}

		/// <summary>
		/// Backed by the "Page Split" field; the getter rounds the value to the whole number the
		/// field shows, as it has no decimal places.
		/// </summary>
		public int Rows
		{
			get
			{
				return (int)Math.Round(nudPageSplit.Value, MidpointRounding.AwayFromZero);
			}
			set
			{
				// NumericUpDown throws ArgumentOutOfRangeException for values outside its Minimum
				// (0 here) and Maximum, so a negative count throws; the same holds for
				// ScalePercent and Columns.
				nudPageSplit.Value = (decimal)value;
			}
		}

		public int ScalePercent
		{
			get
			{
				return (int)Math.Round(nudFromSecs.Value, MidpointRounding.AwayFromZero);
			}
			set
			{
				nudFromSecs.Value = (decimal)value;
			}
		}

		public int Columns
		{
			get
			{
				return (int)Math.Round(nudToSecs.Value, MidpointRounding.AwayFromZero);
			}
			set
			{
				nudToSecs.Value = (decimal)value;
			}
		}

		private void btnPageSetup_Click(object sender, System.EventArgs e)
		{
			// The dialog belongs to the preview form; pointing it at pd writes the paper,
			// orientation and margin choices into that document's page settings.
			printPreview.pageSetupDialog.Document = pd;
			printPreview.pageSetupDialog.ShowDialog();
		}

		public bool FitToPage
		{
			get
			{
				return chkAutoFit.Checked;
			}
			set
			{
				chkAutoFit.Checked = value;
			}
		}
	}
}
