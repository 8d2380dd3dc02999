using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TubeCast.Tests
{
    // Drives the program's forms as a user would: modal dialogs are answered from a WinForms timer
    // on the test's thread, which ticks inside their message loops.
    static class Ui
    {
        // Past 30 seconds without a match, the open dialogs are closed, so that a stalled job
        // fails its test instead of waiting for ever.
        public static void When(Func<Form, bool> match, Action<Form> act)
        {
            DateTime deadline = DateTime.Now.AddSeconds(30);
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null && DateTime.Now < deadline) return;
                timer.Dispose();
                if (form != null) act(form);
                else foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) open.Close();
            };
            timer.Start();
        }

        public static Func<Form, bool> Titled(string title)
        {
            return f => f.Text == title;
        }

        // Answers the program's file dialog: Mono's dialog takes one path, or several quoted, in
        // its file name box.
        public static void ChooseFiles(string names)
        {
            When(Titled("Select a video"), dialog =>
            {
                dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = names;
                Click(dialog, "Open");
            });
        }

        // The text of a MessageBox, which Mono's message box form keeps in a field.
        public static string MessageText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        public static void Click(Control root, string text)
        {
            All(root).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        public static T Get<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        // Runs one of a form's private event handlers, as its button or menu item would.
        public static void Call(object target, string handler, EventArgs args = null)
        {
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, args ?? EventArgs.Empty });
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static YouTubeVideo Video(string path, string title)
        {
            return new YouTubeVideo
            {
                filepath = path, title = title, description = "About " + title, tags = "test " + title,
                category = "Music", comments = "No, don't allow comments.", vidresp = "Yes, allow video responses after I approve them.",
                ratings = "Yes, allow this video to be rated by others.", embedding = "No, external sites may NOT embed and play this video.",
            };
        }

        public static string NewFile(string folder, string name, int size)
        {
            byte[] bytes = new byte[size];
            new Random(size).NextBytes(bytes);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control inner in All(child)) yield return inner;
            }
        }
    }
}
