/*
 * Shared helpers for the window tests: scratch file paths, reflective access to private fields and
 * methods, running the Windows Forms message loop, and answering modal forms that a call opens.
 * Get and Call start at the runtime type and climb through its base types, so members that a base
 * class declares are found as well. Viewer sets a file licence context, builds the main window,
 * loads a file when a path is given, picks out its GanttView, and then shows and pumps it so
 * handles and layout exist before a test reads anything.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ProtoTypeGant1;

// The windows share one display and the licence file; the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Evverio.Tests
{
    static class TestSupport
    {
        /// <summary>
        /// Instance and static members of any visibility, so private fields and event handlers can
        /// be reached.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static string SamplePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.mpp"); }
        }

        public static string TempPath(string name)
        {
            // One shared folder with a fresh GUID prefix on each name, so repeated runs never
            // collide; nothing here deletes the files.
            string dir = Path.Combine(Path.GetTempPath(), "evverio-tests");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, Guid.NewGuid().ToString("N") + "-" + name);
        }

        public static string Save(ScheduleFileBuilder builder)
        {
            string path = TempPath("schedule.mpp");
            builder.Save(path);
            return path;
        }

        public static object Get(object target, string field)
        {
            // GetField with these flags does not return private fields that a base type declares,
            // so the loop climbs the hierarchy; the most derived declaration of the name wins.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null)
                    return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Matches on name and argument count only, and only on methods the visited type
            // declares itself; among overloads with the same count, the first one listed is
            // invoked.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Any))
                    if (m.Name == method && m.GetParameters().Length == args.Length && m.DeclaringType == t)
                        try
                        {
                            return m.Invoke(target, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            // Rethrows the target's own exception with its original stack, so
                            // Assert.Throws sees the real type instead of
                            // TargetInvocationException; execution never continues past this line.
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        public static void Pump()
        {
            // A fixed ten rounds of DoEvents with 10 ms sleeps, about 100 ms in all, so queued
            // layout, paint and timer messages run; it does not wait on any condition.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs an action that shows a modal form of type T, and closes that form once it is up;
        /// gives back what read took from it, or null when no such form came.
        /// </summary>
        public static string WhileModal<T>(Action action, Func<T, string> read) where T : Form
        {
            return WhileModal(typeof(T).Name, action, f => read((T)f));
        }

        public static string WhileModal(string formType, Action action, Func<Form, string> read)
        {
            string seen = null;
            // A Windows Forms timer ticks on the UI thread, so it still fires inside the modal
            // loop that action starts and can touch the form directly.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // Matches on the type's simple name and needs the form to be visible, so a form
                // that exists but is not yet shown is skipped; the timer stops first so read runs
                // once even if it pumps messages.
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == formType && f.Visible)
                    {
                        timer.Stop();
                        seen = read(f);
                        // Closing the modal form ends its dialog loop, which lets action return.
                        f.Close();
                        return;
                    }
            };
            timer.Start();
            // Blocks while the modal form is up; if no matching form appears, action returns
            // normally and seen stays null.
            action();
            timer.Stop();
            timer.Dispose();
            return seen;
        }
    }

    /// <summary>
    /// The main window, as the program starts it, with a schedule file open and shown.
    /// </summary>
    class Viewer : IDisposable
    {
        public readonly global::Evverio.Evverio Window;
        public readonly GanttView View;

        public Viewer(string path)
        {
            // Must come before construction, because the window checks its licence when it is
            // built, as the last test shows by having the constructor throw.
            LicenseManager.CurrentContext = new Common.FileLicenseContext();
            Window = new global::Evverio.Evverio();
            if (path != null)
                Window.LoadFile(path);
            // Only direct children are searched; if there are several GanttViews the last one is
            // kept, and if there are none View stays null.
            foreach (Control c in Window.Controls)
                if (c is GanttView)
                    View = (GanttView)c;
            Window.Show();
            TestSupport.Pump();
        }

        public GanttDataSource Source
        {
            get { return View.Chart.ProjectData; }
        }

        public ColumnHeaderClickGrid Grid
        {
            // The bound grid control sits in a private field named grid on the view's Grid object.
            get { return (ColumnHeaderClickGrid)TestSupport.Get(View.Grid, "grid"); }
        }

        /// <summary>
        /// The IDs of the rows the grid shows.
        /// </summary>
        public string GridIds
        {
            get
            {
                // Reads rows through the binding's CurrencyManager, so the IDs follow the order
                // the binding presents. For the sample file the result is "1,2,3,4,5".
                CurrencyManager manager = (CurrencyManager)Grid.BindingContext[Grid.DataSource, Grid.DataMember];
                string[] ids = new string[manager.Count];
                for (int i = 0; i < manager.Count; i++)
                    ids[i] = ((GanttRow)manager.List[i]).ID.ToString();
                return string.Join(",", ids);
            }
        }

        public void Dispose()
        {
            // Close runs the form's closing path first, and Dispose then releases its handles and
            // controls.
            Window.Close();
            Window.Dispose();
        }
    }
}
