using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace QuaviNor.Tests
{
    /// <summary>
    /// Drives modal dialogs as a user would, from a WinForms timer: each step waits for an open
    /// form that matches and acts on it. Every message box seen is kept with its text. After 20
    /// seconds every open form is closed, so a test that waits for a dialog in vain fails instead
    /// of hanging.
    /// </summary>
    class Dialogs : IDisposable
    {
        readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
        readonly HashSet<Form> boxesSeen = new HashSet<Form>();
        readonly Timer timer = new Timer();
        readonly DateTime started = DateTime.Now;
        public readonly List<string> Messages = new List<string>();

        public Dialogs()
        {
            timer.Interval = 100;
            timer.Tick += Tick;
            timer.Start();
        }

        public Dialogs When(Func<Form, bool> match, Action<Form> act)
        {
            steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(match, act));
            return this;
        }

        public Dialogs When<T>(Action<T> act) where T : Form
        {
            return When(f => f is T, f => act((T)f));
        }

        /// <summary>
        /// Answers the next message box with the button of that text.
        /// </summary>
        public Dialogs Answer(string button)
        {
            return When(IsMessageBox, f => f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick());
        }

        public bool Done { get { return steps.Count == 0; } }

        void Tick(object sender, EventArgs e)
        {
            List<Form> open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
            foreach (Form box in open.Where(IsMessageBox))
                if (boxesSeen.Add(box))
                    Messages.Add(MessageText(box));
            if ((DateTime.Now - started).TotalSeconds > 20)
            {
                open.ForEach(f => f.Close());
                return;
            }
            open.Reverse();
            foreach (Form f in open)
                if (steps.Count > 0 && steps.Peek().Key(f))
                {
                    // Acts from the message loop, not from the tick, so that a dialog the action
                    // opens gets ticks of its own.
                    Action<Form> act = steps.Dequeue().Value;
                    f.BeginInvoke(new MethodInvoker(() => act(f)));
                    return;
                }
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        public static bool IsMessageBox(Form f)
        {
            return f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm";
        }

        public static string MessageText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        public static T Find<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }

        public static void Click(Form f, string button)
        {
            Find<Button>(f, button).PerformClick();
        }
    }

    /// <summary>
    /// The licence server stand-in (stubs/LicenseServer), started for a test and ended by its
    /// process id.
    /// </summary>
    class LicenseServer : IDisposable
    {
        readonly int id;

        public LicenseServer()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseServer.exe");
            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            id = p.Id;
            // Listening once it has said so.
            p.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            Process server = Process.GetProcessById(id);
            server.Kill();
            server.WaitForExit();
        }
    }
}
