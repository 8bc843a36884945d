/*
 * Runs the private-chat round trip on the running Form1 against the local ngircd. A RawIrcUser
 * sends raw PRIVMSG lines, and the tests then check Form1's privateChatForms map, the privado
 * window's text, the Estado status text and the tabs. Every read or change of a control goes
 * through App.Ui. Each test closes the windows and tabs it opened, and each test instance takes
 * its own nick from App.EnsureConnected.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mini_CalreRel;
using Xunit;

namespace MiniCalreRel.Tests
{
    /// <summary>
    /// Private chat: a second user's PRIVMSG reaches the running Form1 through the IRC
    /// client, opens a privado window, and text typed there goes back to that user.
    /// </summary>
    [Collection("ngircd")]
    public class PrivateTests
    {
        private static readonly AppDriver App = AppDriver.Instance;
        private readonly string me;

        public PrivateTests()
        {
            me = App.EnsureConnected("h4pv");
        }

        private Form1 F => App.Form;

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Polls until the map has an entry for the nick whose RichTextBox1 contains the text. The
        /// lambda captures window, so the successful TryGetValue leaves it set for the return.
        /// </summary>
        private privado WaitWindow(string nick, string text)
        {
            privado window = null;
            AppDriver.WaitUntil(() => App.Ui(() => F.privateChatForms.TryGetValue(nick, out window)
                && window.RichTextBox1.Text.Contains(text)), "the private window of " + nick + " showing " + text);
            return window;
        }

        /// <summary>Types the text in the window's input and presses Enter.</summary>
        private void Type(privado window, string text) => App.Ui(() =>
        {
            window.txtSendMessage.Text = text;
            // Calls the form's private KeyDown handler by reflection with Keys.Return, so no real
            // keyboard input is needed.
            typeof(privado).GetMethod("txtSendMessage_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(window, new object[] { window.txtSendMessage, new KeyEventArgs(Keys.Return) });
        });

        [Fact]
        public void IncomingPrivate_OpensAWindow_AndTheReplyReachesTheUser()
        {
            using (var user = new RawIrcUser(Unique("h4u")))
            {
                user.Send("PRIVMSG " + me + " :hola desde fuera");
                var window = WaitWindow(user.Nick, "hola desde fuera");
                Assert.Contains("privado de " + user.Nick, App.StatusText);

                Type(window, "hola, te contesto");
                // WaitFor returns the first line after the last match that holds the reply, so
                // checking its "PRIVMSG nick :" start shows the reply was addressed to that user.
                Assert.Contains("PRIVMSG " + user.Nick + " :", user.WaitFor(l => l.Contains("hola, te contesto")));
                Assert.Contains("<" + me + ">", App.Ui(() => window.RichTextBox1.Text));

                user.Send("PRIVMSG " + me + " :segundo");
                // Assert.Same shows the second message reused the window instead of opening
                // another.
                Assert.Same(window, WaitWindow(user.Nick, "segundo"));
                Assert.Equal(1, App.Ui(() => Application.OpenForms.OfType<privado>().Count(f => f.Text.EndsWith(user.Nick))));
                App.Ui(() => window.Close());
            }
        }

        [Fact]
        public void EmptyLinesAreNotSent_ServicesAreSkipped_AndAClosedWindowIsForgotten()
        {
            using (var user = new RawIrcUser(Unique("h4u")))
            using (var service = new RawIrcUser("MeMO"))
            {
                service.Send("PRIVMSG " + me + " :aviso del servicio");
                user.Send("PRIVMSG " + me + " :primero");
                var window = WaitWindow(user.Nick, "primero");
                // This is checked only after the user's window shows, and the service's line was
                // sent earlier.
                Assert.False(App.Ui(() => F.privateChatForms.ContainsKey("MeMO")));

                Type(window, "");
                Type(window, "   ");
                Type(window, "fin");
                // The user waits for its first PRIVMSG. Since that line carries "fin", the empty
                // and blank lines were never sent.
                Assert.Contains("fin", user.WaitFor(l => RawIrcUser.Command(l) == "PRIVMSG"));
                // Splitting on "<me>" gives one more part than there are occurrences. For example,
                // "x<me>fin" gives 2 parts, so the result is 1 and only "fin" was echoed.
                Assert.Equal(1, App.Ui(() => window.RichTextBox1.Text.Split(new[] { "<" + me + ">" }, StringSplitOptions.None).Length - 1));

                App.Ui(() => window.Close());
                Assert.False(App.Ui(() => F.privateChatForms.ContainsKey(user.Nick)));
                user.Send("PRIVMSG " + me + " :otra vez");
                // Once the map entry is gone, a new message builds a new window instance.
                Assert.NotSame(window, WaitWindow(user.Nick, "otra vez"));
                App.Ui(() => F.privateChatForms[user.Nick].Close());
            }
        }

        [Fact]
        public void PrivateAction_ShowsTheActionTextInTheNicksTab()
        {
            // With CheckBox1 unticked, a private action opens a tab named after the nick. The
            // finally block ticks it again for later tests.
            App.Ui(() => F.CheckBox1.Checked = false);
            try
            {
                using (var user = new RawIrcUser(Unique("h4u")))
                {
                    user.Send("PRIVMSG " + me + " :\u0001ACTION te manda saludos\u0001");
                    TabPage tab = null;
                    AppDriver.WaitUntil(() => (tab = App.Ui(() => F.TabControl1.TabPages.Cast<TabPage>().FirstOrDefault(t => t.Text == user.Nick))) != null, "the tab of " + user.Nick);
                    // Only the text up to " *** [" is checked, so whatever follows the bracket is
                    // free.
                    Assert.StartsWith("* " + user.Nick + " te manda saludos *** [", App.Ui(() => tab.Controls["Query_" + user.Nick].Text));
                    App.Ui(() => F.TabControl1.TabPages.Remove(tab));
                }
            }
            finally
            {
                App.Ui(() => F.CheckBox1.Checked = true);
            }
        }
    }
}
