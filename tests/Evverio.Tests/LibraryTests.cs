/*
 * Tests for the support libraries: the installer action that writes the product key, the XML
 * settings store with its typed values, and the RTF-to-text decoder. The install tests read the
 * install log by capturing console output. The settings test that writes a user file deletes it
 * afterwards.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Text;
using Common;
using CustomActions;
using Xunit;

namespace Evverio.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Installs with the given parameters, as the installer host passes them, and gives back
        /// what was logged.
        /// </summary>
        static string Install(params string[] parameters)
        {
            RegisterProduct action = new RegisterProduct();
            // With logtoconsole=true the install context writes its log to the console, which this
            // helper captures.
            action.Context = new InstallContext(null, new string[] { "logtoconsole=true" });
            // Parameters come as name and value pairs. An odd count would read past the array.
            for (int i = 0; i < parameters.Length; i += 2)
                action.Context.Parameters[parameters[i]] = parameters[i + 1];
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action.Install(new Hashtable());
            }
            finally
            {
                // The console is restored in finally, so a failing Install cannot leave later
                // output going into this writer.
                Console.SetOut(console);
            }
            return log.ToString();
        }

        [Fact]
        public void RegisterProductWritesTheKeyIntoTheLicenceFile()
        {
            string appdata = TestSupport.TempPath("appdata");
            string log = Install("keycode", "KEY-1234", "appdata", appdata, "licfile", "Evverio.lic");
            Assert.Contains("Product KeyCode registered", log);
            Assert.Equal("KEY-1234", File.ReadAllText(Path.Combine(appdata, "Evverio.lic")));
        }

        [Fact]
        public void RegisterProductWithoutAKeycodeWritesNothing()
        {
            string appdata = TestSupport.TempPath("appdata");
            string log = Install("appdata", appdata, "licfile", "Evverio.lic");
            // Without a keycode, no directory is created and nothing about the key is logged.
            Assert.False(Directory.Exists(appdata));
            Assert.DoesNotContain("KeyCode", log);
        }

        [Fact]
        public void SettingsSavedForTheUserComeBackWithTheirTypes()
        {
            AppSettingsBase settings = AppSettingsBase.Create(typeof(XmlSettingsStore));
            // The settings file path is non-public and is read by reflection. The finally block
            // can then delete the file so later tests start with no saved settings.
            string path = (string)typeof(XmlSettingsStore).GetProperty("UserConfigPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settings);
            try
            {
                settings["View.Grid.Width"] = 300;
                settings["View.Zoom"] = 1.5;
                settings["View.Title"] = "Plan";
                settings["FitToPage"] = true;
                AppSettingsBase.SaveUserSettings();

                // A fresh Create reads back what SaveUserSettings wrote. Each value must keep its
                // type: int, double, string and bool.
                AppSettingsBase loaded = AppSettingsBase.Create(typeof(XmlSettingsStore));
                Assert.Equal<object>(300, loaded["View.Grid.Width"]);
                Assert.Equal<object>(1.5, loaded["View.Zoom"]);
                Assert.Equal<object>("Plan", loaded["View.Title"]);
                Assert.Equal<object>(true, loaded["FitToPage"]);
                // Only the four keys set above may be present.
                Assert.Equal(4, loaded.SettingNames.Count);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SettingsTakeOnlyConvertibleValuesAndSettingsTypes()
        {
            AppSettingsBase settings = AppSettingsBase.Create(typeof(XmlSettingsStore));
            // A plain object is refused, and the failed set leaves the key without a value.
            Assert.Throws<InvalidCastException>(() => settings["Window"] = new object());
            Assert.Null(settings["Window"]);
            // Create refuses a type that is not a settings store, such as string.
            Assert.Throws<InvalidCastException>(() => AppSettingsBase.Create(typeof(string)));
            // Instance gives back the settings object made by the first Create in this test.
            Assert.Same(settings, AppSettingsBase.Instance());
        }

        [Fact]
        public void RtfDecoderGivesTheTextOfAnRtfDocument()
        {
            // The font table group, the control words and the bold toggles must drop out. Escaped
            // braces and the escaped backslash stay as literal characters.
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0 Hello \b world\b0 ! \{braces\} and \\ too}";
            MemoryStream text = new MemoryStream();
            RtfDecoder.Decode(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), text);
            Assert.Equal(@"Hello world! {braces} and \ too", Encoding.ASCII.GetString(text.ToArray()));
        }
    }
}
