using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TalleZo.Tests
{
    /// <summary>
    /// Drives the real windows from the test's own thread: a modal dialog or a message box blocks
    /// the test, so a timer on the same thread acts on it once it is shown.
    /// </summary>
    static class Ui
    {
        public static void WhenShown(Func<Form, bool> Match, Action<Form> Act)
        {
            Timer Poll = new Timer { Interval = 50 };
            Poll.Tick += (sender, e) =>
            {
                Form Found = Application.OpenForms.Cast<Form>().FirstOrDefault(F => F.Visible && Match(F));
                if (Found != null)
                {
                    Poll.Dispose();
                    Act(Found);
                }
            };
            Poll.Start();
        }

        public static T Find<T>(Form Window, string Name) where T : Control
        {
            return (T)Window.Controls.Find(Name, true)[0];
        }

        public static void Press(Form Window, string ButtonName)
        {
            Find<Button>(Window, ButtonName).PerformClick();
        }

        public static bool IsMessageBox(Form Window)
        {
            return Window.GetType().Name == "MessageBoxForm";
        }

        /// <summary>
        /// Empty the Pending folder, then create the named files in it
        /// </summary>
        public static void MakePending(params string[] Names)
        {
            foreach (string FileName in Directory.GetFiles(Utils.GetPendingDirectory()))
            {
                File.Delete(FileName);
            }
            foreach (string Name in Names)
            {
                File.WriteAllText(Path.Combine(Utils.GetPendingDirectory(), Name), "<scans/>");
            }
        }

        /// <summary>
        /// The newest log file's text: FormMain names one a second
        /// </summary>
        public static string LatestLog()
        {
            return File.ReadAllText(Directory.GetFiles(Utils.GetLogDirectory(), "*.log").Max());
        }

        /// <summary>
        /// Run Call on a worker thread. The call must wait until this thread pumps its messages,
        /// as one carried over to the main window's thread does.
        /// </summary>
        public static T OnWorker<T>(Func<T> Call)
        {
            T Result = default(T);
            System.Threading.Thread Worker = new System.Threading.Thread(() => Result = Call());
            Worker.Start();
            NUnit.Framework.Assert.IsFalse(Worker.Join(300), "the worker did not wait for the main thread");
            while (!Worker.Join(10))
            {
                Application.DoEvents();
            }
            return Result;
        }
    }
}
