using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mini_CalreRel;
using Mini_CalreRel.My;
using Xunit;

// One Form1 runs for the whole test process (WinForms under Mono keeps to one UI thread), and the
// tests that drive it share it one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniCalreRel.Tests
{
    /// <summary>
    /// Starts the program's main window as the program does (the default instance
    /// My.MyProject.Forms.Form1 on an STA thread with a message loop) and drives it: calls on its UI
    /// thread, its private handlers by name, and the connect dialog.
    /// </summary>
    public sealed class AppDriver
    {
        private static readonly Lazy<AppDriver> instance = new Lazy<AppDriver>(() => new AppDriver());
        public static AppDriver Instance => instance.Value;

        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        public Form1 Form { get; private set; }

        private AppDriver()
        {
            // The IRC library reports a handler's exception through Trace: keep them for a failing test.
            Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(Path.GetTempPath(), "MiniCalreRel.Tests.trace.log")));
            Trace.AutoFlush = true;
            var ready = new ManualResetEventSlim();
            bool notice = MySettingsProperty.Settings.ShowCopyrightMessage;
            var ui = new Thread(() =>
            {
                Form = MyProject.Forms.Form1;
                Form.Load += (s, e) => ready.Set();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!ready.Wait(Timeout))
                throw new TimeoutException("Form1 did not open.");
            // On a first start Form1_Shown shows the copyright notice; it is answered as a user does.
            if (notice)
                CloseMessageBox("Información de Copyright");
        }

        /// <summary>Runs on the UI thread and returns its value; a UI thread that hangs fails the test.</summary>
        public T Ui<T>(Func<T> func)
        {
            T result = default;
            Exception error = null;
            var call = Form.BeginInvoke(new Action(() =>
            {
                try { result = func(); }
                catch (Exception ex) { error = ex; }
            }));
            if (!call.AsyncWaitHandle.WaitOne(Timeout))
                throw new TimeoutException("The UI thread did not answer. Open windows: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " \"" + f.Text + "\"")));
            if (error != null)
                throw new InvalidOperationException("On the UI thread: " + error.Message, error);
            return result;
        }

        public void Ui(Action action) => Ui(() => { action(); return true; });

        /// <summary>Calls a Form1 method (private ones too) on the UI thread.</summary>
        public object Call(string method, params object[] args)
        {
            var types = args.Select(a => a.GetType()).ToArray();
            var info = typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null)
                ?? typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Ui(() => info.Invoke(Form, args));
        }

        /// <summary>Reads a Form1 field or property (private ones too) on the UI thread.</summary>
        public T Get<T>(string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            return Ui(() =>
            {
                var field = typeof(Form1).GetField(name, flags);
                return (T)(field != null ? field.GetValue(Form) : typeof(Form1).GetProperty(name, flags).GetValue(Form));
            });
        }

        /// <summary>Raises the control's KeyDown as a key press does, so every handler the program wired runs.</summary>
        public void PressKey(Control control, Keys key)
        {
            var onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            Ui(() => onKeyDown.Invoke(control, new object[] { new KeyEventArgs(key) }));
        }

        /// <summary>Clicks a menu item or button later on the UI thread, for handlers that open a modal dialog.</summary>
        public void ClickLater(ToolStripItem item) => Form.BeginInvoke(new Action(item.PerformClick));

        /// <summary>Waits for a message box the program shows (found by its caption) and closes it.</summary>
        public void CloseMessageBox(string caption)
        {
            Form box = null;
            WaitUntil(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == caption && f.Visible))) != null, "the message box " + caption);
            box.Invoke(new Action(box.Close));
        }

        /// <summary>Closes the dialogs a test left open over the main window.</summary>
        public void CloseModalDialogs()
        {
            Ui(() =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f != Form && f.Modal)
                        f.Close();
            });
        }

        /// <summary>Waits for a message box (by its caption) and presses one of its buttons.</summary>
        public void AnswerMessageBox(string caption, string button)
        {
            Form box = null;
            WaitUntil(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == caption && f.Visible))) != null, "the message box " + caption);
            Ui(() => box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick());
        }

        /// <summary>Answers the program's InputBox (found by its title) with the text and OK.</summary>
        public void AnswerInputBox(string title, string text)
        {
            Form box = null;
            WaitUntil(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible))) != null, "the input box " + title);
            box.Invoke(new Action(() =>
            {
                var controls = All(box).ToList();
                controls.OfType<TextBox>().First().Text = text;
                controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "OK" || b.Text.Replace("&", "") == "Aceptar").PerformClick();
            }));
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Hands raw lines to the IRC client as its listener thread does with what the server sends.</summary>
        public void Feed(params string[] lines)
        {
            var handleLine = Form.irc.GetType().GetMethod("HandleLine", BindingFlags.Instance | BindingFlags.NonPublic);
            var listener = new Thread(() =>
            {
                foreach (string line in lines)
                    handleLine.Invoke(Form.irc, new object[] { line });
            });
            listener.Start();
            listener.Join();
        }

        /// <summary>Leaves the open channels named with the prefix: the server lets a user be in ten at most.</summary>
        public void LeaveChannels(string prefix)
        {
            string[] open = Ui(() => Form.channelTabs.Keys.Where(c => c.StartsWith(prefix)).ToArray());
            foreach (string channel in open)
                Ui(() => Form.irc.RfcPart(channel, prefix.TrimStart('#')));
            WaitUntil(() => !Ui(() => Form.channelTabs.Keys.Any(c => open.Contains(c))), "our channels to close");
        }

        public string StatusText => Ui(() => Form.StatusTextBox.Text);

        public bool Connected => Ui(() => Form.Button4.Text == "DESCONECTAR");

        public static void WaitUntil(Func<bool> condition, string what, TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? Timeout);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Timed out waiting for: " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits for a form of type T to be open and visible, and returns it.</summary>
        public T WaitForForm<T>(string what = null) where T : Form
        {
            T found = null;
            WaitUntil(() => (found = Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null, what ?? typeof(T).Name);
            return found;
        }

        /// <summary>
        /// Presses CONECTAR with the server typed in the combo box and answers the nick dialog
        /// (frmpass) with the nick, as a user does; waits for the MOTD end when expected.
        /// </summary>
        public void Connect(string nick, string server = NgircdFixture.Host, bool waitForLogin = true)
        {
            WaitUntil(() => ReadyToConnect, "CONECTAR to be ready");
            Ui(() =>
            {
                Form.ComboBox1.Text = server;
                Form.Button4.PerformClick();
            });
            AnswerNickDialog(nick);
            // The button turns on the first line after the MOTD, at the latest the answer to the
            // lag PING, which goes out every 15 s.
            if (waitForLogin)
                WaitUntil(() => Connected, "the button to turn to DESCONECTAR", TimeSpan.FromSeconds(30));
        }

        public void AnswerNickDialog(string nick)
        {
            var dialog = WaitForForm<frmpass>("the nick dialog");
            dialog.Invoke(new Action(() =>
            {
                dialog.TextBox2.Text = nick;
                dialog.TextBox1.Text = "";
                dialog.Button1.PerformClick();
            }));
        }

        /// <summary>Presses DESCONECTAR and waits for the window to show it is disconnected.</summary>
        public void Disconnect()
        {
            if (!Connected)
                return;
            Ui(() => Form.Button4.PerformClick());
            WaitUntil(() => ReadyToConnect && !Form.irc.IsConnected, "the disconnection");
        }

        private bool ReadyToConnect => Ui(() => Form.Button4.Enabled && Form.Button4.Text == "CONECTAR");

        /// <summary>Connects with a fresh nick unless already connected; returns the nick in use.</summary>
        public string EnsureConnected(string nickPrefix = "tester")
        {
            if (!Connected)
                Connect(nickPrefix + Environment.TickCount % 100000);
            return Ui(() => Form.irc.Nickname);
        }

    }
}
