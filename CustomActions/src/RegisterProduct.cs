/*
 * Installer custom action that, after the base install runs, saves the "keycode" setup parameter
 * as the text of a file named by "licfile" inside the "appdata" directory.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;

namespace CustomActions
{
    [RunInstaller(true)]
    public class RegisterProduct : Installer
    {
        private IContainer components;

        public RegisterProduct()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            //Call the Install Method            
            base.Install(stateSaver);
            // A missing or empty keycode skips registration entirely.
            if (!string.IsNullOrEmpty(this.Context.Parameters["keycode"]))
            {
                // Any exception from creating the directory or writing the file is only logged, so
                // a failed registration does not abort the installation.
                try
                {
                    if (!Directory.Exists(this.Context.Parameters["appdata"]))
                    {
                        Directory.CreateDirectory(this.Context.Parameters["appdata"]);
                    }
                    string appDataFile = Path.Combine(this.Context.Parameters["appdata"], this.Context.Parameters["licfile"]);
                    // An existing file at this path is overwritten with the new keycode.
                    File.WriteAllText(appDataFile, this.Context.Parameters["keycode"]);
                    Context.LogMessage("Product KeyCode registered");
                }
                catch
                {
                    Context.LogMessage("Failed to register KeyCode");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The null check matters because InitializeComponent leaves components unassigned.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
