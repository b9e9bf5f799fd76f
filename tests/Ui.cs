using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One UI thread with a message loop for every window the tests open, and the ways a user
    /// reaches them: private handlers and fields, mouse clicks, message boxes and file dialogs.
    /// </summary>
    public static class Ui
    {
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        private static Form _host;

        private static Form Host
        {
            get
            {
                if (_host == null)
                {
                    var ready = new ManualResetEvent(false);
                    var thread = new Thread(() =>
                    {
                        _host = new Form { ShowInTaskbar = false };
                        IntPtr handle = _host.Handle;
                        ready.Set();
                        Application.Run();
                    });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    ready.WaitOne();
                }
                return _host;
            }
        }

        public static T Run<T>(Func<T> func)
        {
            return (T)Host.Invoke(func);
        }

        public static void Run(Action action)
        {
            Host.Invoke(action);
        }

        /// <summary>
        /// Starts an action on the UI thread without waiting, for actions that open a modal box.
        /// </summary>
        public static void Post(Action action)
        {
            Host.BeginInvoke(action);
        }

        public static T Field<T>(object owner, string name)
        {
            return Run(() => (T)owner.GetType().GetField(name, Members).GetValue(owner));
        }

        public static object Call(object owner, string method, params object[] args)
        {
            return Run(() => owner.GetType().GetMethod(method, Members).Invoke(owner, args));
        }

        /// <summary>
        /// A left click on a tree node, as the mouse gives it.
        /// </summary>
        public static void Click(TreeView tree, int index)
        {
            Run(() =>
            {
                var bounds = tree.Nodes[index].Bounds;
                var click = new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 5, bounds.Y + bounds.Height / 2, 0);
                typeof(Control).GetMethod("OnMouseDown", Members).Invoke(tree, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", Members).Invoke(tree, new object[] { click });
            });
        }

        private static Form Open(string typeName)
        {
            Form found = null;
            Stubs.WaitFor(() => (found = Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName))) != null, typeName);
            return found;
        }

        /// <summary>
        /// Waits for a message box, answers it and returns its text.
        /// </summary>
        public static string AnswerMessage(DialogResult answer)
        {
            Form box = Open("MessageBoxForm");
            string text = Field<string>(box, "msgbox_text");
            Run(() =>
            {
                box.DialogResult = answer;
                box.Close();
            });
            return text;
        }

        /// <summary>
        /// Waits for a save dialog, types the path and presses its Save button.
        /// </summary>
        public static string SaveAs(string path)
        {
            Form form = Open("DialogForm");
            object dialog = Field<object>(form, "owner");
            string proposed = null;
            Run(() =>
            {
                var name = (ComboBox)dialog.GetType().BaseType.GetField("fileNameComboBox", Members).GetValue(dialog);
                proposed = name.Text;
                name.Text = path;
                ((Button)dialog.GetType().BaseType.GetField("openSaveButton", Members).GetValue(dialog)).PerformClick();
            });
            return proposed;
        }
    }
}
