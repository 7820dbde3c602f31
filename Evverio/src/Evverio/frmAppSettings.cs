/*
 * Licence dialog: the caller assigns License, whose setter fills the customer, description and
 * expiry labels, then shows the dialog and reads License back. Register decodes the typed key into
 * a new licence and assigns it the same way. Enter presses Register, and Escape or Close shut the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Evverio
{
	/// <summary>
	/// Shows the licence in use and takes a licence key.
	/// </summary>
	public class frmAppSettings : System.Windows.Forms.Form
	{
		private Common.EncryptedLicense license;

		private System.Windows.Forms.Label lblCustomer;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label lblExpiration;
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnClose;

		public frmAppSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblCustomer = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblExpiration = new System.Windows.Forms.Label();
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblCustomer.Location = new System.Drawing.Point(12, 12);
			this.lblCustomer.Size = new System.Drawing.Size(360, 18);
			this.lblDescription.Location = new System.Drawing.Point(12, 34);
			this.lblDescription.Size = new System.Drawing.Size(360, 18);
			this.lblExpiration.Location = new System.Drawing.Point(12, 56);
			this.lblExpiration.Size = new System.Drawing.Size(360, 18);
			this.lblKey.Location = new System.Drawing.Point(12, 86);
			this.lblKey.Size = new System.Drawing.Size(80, 18);
			this.lblKey.Text = "License Key:";
			this.txtKey.Location = new System.Drawing.Point(96, 84);
			this.txtKey.Size = new System.Drawing.Size(276, 20);
			this.lblMessage.Location = new System.Drawing.Point(12, 112);
			this.lblMessage.Size = new System.Drawing.Size(360, 18);
			this.btnRegister.Location = new System.Drawing.Point(216, 136);
			this.btnRegister.Size = new System.Drawing.Size(75, 24);
			this.btnRegister.Text = "&Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(297, 136);
			this.btnClose.Size = new System.Drawing.Size(75, 24);
			this.btnClose.Text = "Close";
			this.AcceptButton = this.btnRegister;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(384, 172);
			this.Controls.Add(this.lblCustomer);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblExpiration);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAppSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "License";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Takes the key typed in; a key that does not decode keeps the licence as it was.
		/// </summary>
		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			string key = txtKey.Text.Trim();
			// A blank key is ignored and leaves the message line unchanged.
			if (key.Length == 0)
				return;
			try
			{
				// Assigning through the property refreshes the labels for the new licence.
				License = new Common.EncryptedLicense(key, typeof(Evverio));
				lblMessage.Text = "License Key registered";
			}
			catch (LicenseException)
			{
				lblMessage.Text = "License Key is invalid";
			}
		}

		public Common.EncryptedLicense License
		{
			get { return license; }
			set
			{
				// The value must not be null, since its properties are read straight away.
				license = value;
				lblCustomer.Text = string.Format("Customer: {0}", license.CustomerName);
				lblDescription.Text = license.LicenseDescription;
				lblExpiration.Text = string.Format("Expiration Date: {0}", license.ExpirationDate.ToShortDateString());
			}
		}
	}
}
