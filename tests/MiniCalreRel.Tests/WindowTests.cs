/*
 * Drives the rest of Form1's window features through its private handlers on the local ngircd,
 * with RawIrcUser connections playing the other users. JoinWithUser gives most tests a fresh
 * channel that a raw user joins first and Form1 joins second, and it waits until the user shows in
 * Form1's nick list. Private handlers are reached by reflection. Handlers that open a modal box
 * are queued with BeginInvoke, so the test thread stays free to answer the box. Tests that change
 * saved settings, fonts or CheckBox1 put the old values back, and Dispose passes "#h7" to
 * App.LeaveChannels after every test.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mini_CalreRel;
using Mini_CalreRel.My;
using Xunit;

namespace MiniCalreRel.Tests
{
    /// <summary>
    /// The window's remaining jobs: the channel list, the rejoin, joining from Estado, the
    /// nick menu from the channel text, blocking privates, the service look-ups, the fonts and the
    /// writing colour, driven through the wired handlers of the running Form1 on the local ngircd.
    /// </summary>
    [Collection("ngircd")]
    public class WindowTests : IDisposable
    {
        private static readonly AppDriver App = AppDriver.Instance;
        /// <summary>
        /// These flags reach the form's non-public instance handlers and fields, including
        /// protected ones such as Control.OnMouseClick.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly string me;

        public WindowTests()
        {
            me = App.EnsureConnected("h7w");
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs after every test.
        /// </summary>
        public void Dispose() => App.LeaveChannels("#h7");

        // ------------------------------------------------------------------ helpers

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 6);

        private Form1 F => App.Form;

        /// <summary>A second user in a new channel, which we join too; its tab is selected.</summary>
        private string JoinWithUser(RawIrcUser user)
        {
            // Unique appends six hex characters of a GUID, for example "#h7c3f9a1b", so channels
            // from different tests and runs don't collide.
            string channel = Unique("#h7c");
            // The raw user joins before Form1 does, so it creates the channel and is listed with
            // "@", as other tests rely on.
            user.Join(channel);
            App.Ui(() => F.irc.RfcJoin(channel));
            // TrimStart removes the "@" or "+" mode prefix before comparing with the bare nick.
            AppDriver.WaitUntil(() => App.Ui(() => F.channelListBoxes.ContainsKey(channel)
                && F.channelListBoxes[channel].Items.Cast<object>().Any(i => i.ToString().TrimStart('@', '+') == user.Nick)), user.Nick + " in our list of " + channel);
            App.Ui(() => F.TabControl1.SelectedTab = F.channelTabs[channel]);
            return channel;
        }

        private string ChannelText(string channel) => App.Ui(() => F.channelRichTextBoxes[channel].Text);

        private void WaitChannelText(string channel, string text) =>
            AppDriver.WaitUntil(() => ChannelText(channel).Contains(text), "'" + text + "' in " + channel);

        /// <summary>Runs a private method of a form on its UI thread.</summary>
        private static void Invoke(Form form, string method, params object[] args) =>
            form.Invoke(new Action(() => form.GetType().GetMethod(method, Private).Invoke(form, args)));

        /// <summary>Calls a Form1 handler later on the UI thread, for handlers that open a modal box.</summary>
        private void CallLater(string method, params object[] args) =>
            F.BeginInvoke(new Action(() => typeof(Form1).GetMethod(method, Private).Invoke(F, args)));

        private void CloseListWindows() => App.Ui(() =>
        {
            // ToList copies the open forms first, because closing a form changes
            // Application.OpenForms during the loop.
            foreach (var list in Application.OpenForms.OfType<listchan>().ToList())
                list.Close();
        });

        /// <summary>The font of the text's last visible character.</summary>
        private string LastFont(string channel) => App.Ui(() =>
        {
            var rtb = F.channelRichTextBoxes[channel];
            // Selects the last non-whitespace character. For "hola\n", the trimmed length is 4, so
            // index 3 ('a') is selected.
            rtb.Select(rtb.Text.TrimEnd().Length - 1, 1);
            return rtb.SelectionFont.Name;
        });

        // ------------------------------------------------------------------ the jobs

        [Fact]
        public void ChannelList_FillsFromList_AndADoubleClickJoins()
        {
            // Closing leftover list windows makes WaitForForm find the one this test opens.
            CloseListWindows();
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = Unique("#h7l");
                user.Join(channel);
                // The topic carries a "[+nt] " head, which the list row is expected to drop.
                user.Send("TOPIC " + channel + " :[+nt] Tema de prueba");
                // Waiting for the TOPIC echo ensures the server holds the topic before LIST asks
                // for it.
                user.WaitFor(l => l.Contains(" TOPIC " + channel));

                App.Ui(() => F.ListaCanalesToolStripMenuItem.PerformClick());
                var list = App.WaitForForm<listchan>();
                ListViewItem row = null;
                AppDriver.WaitUntil(() => (row = App.Ui(() => list.ListView1.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == channel))) != null, "the row of " + channel);
                Assert.Equal(new[] { channel, "1", "Tema de prueba" }, App.Ui(() => row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()));

                App.Ui(() => row.Selected = true);
                // The list's private DoubleClick handler runs on the list's own UI thread, with
                // the row already selected.
                Invoke(list, "ListView1_DoubleClick", list.ListView1, EventArgs.Empty);
                // The raw user is in the channel, so it sees our JOIN, which starts with ":me!".
                user.WaitFor(l => l.StartsWith(":" + me + "!") && l.Contains(" JOIN ") && l.Contains(channel));
                AppDriver.WaitUntil(() => App.Ui(() => F.channelTabs.ContainsKey(channel)), "the tab of " + channel);
            }
            CloseListWindows();
        }

        [Fact]
        public void ListEnd_TitlesTheWindowWithTheCountAndSortsByUsers_OrSaysTheListIsNotReady()
        {
            CloseListWindows();
            string nick = App.Ui(() => F.nick);
            // 7 and 40 share no factor, so i*7%40 for i from 1 to 40 gives each of 0 to 39 once.
            // For example, i=1 gives 7, i=6 gives 2 and i=40 gives 0, which makes the expected
            // order easy to check.
            var rows = Enumerable.Range(1, 40).Select(i => ":irc.test.local 322 " + nick + " #h7f" + i + " " + (i * 7 % 40) + " :[+nt] tema " + i);
            // These are LIST numerics: 321 opens the list, each 322 is a channel row, and 323 ends
            // it.
            App.Feed(new[] { ":irc.test.local 321 " + nick + " Channel :Users  Name" }.Concat(rows).Concat(new[] { ":irc.test.local 323 " + nick + " :End of /LIST" }).ToArray());

            var list = App.WaitForForm<listchan>();
            AppDriver.WaitUntil(() => App.Ui(() => list.Text) == "Mini-CalreRel - Lista de Canales [40]", "the count in the list's title");
            var users = App.Ui(() => list.ListView1.Items.Cast<ListViewItem>().Select(i => int.Parse(i.SubItems[1].Text)).ToList());
            Assert.Equal(40, users.Count);
            // The rows must already be ordered by user count, from highest to lowest.
            Assert.Equal(users.OrderByDescending(u => u), users);
            Assert.Contains("Lista de Canales ha sido recibida correctamente.", App.StatusText);
            CloseListWindows();

            // A 321 and 323 pair with no 322 rows in between must open no list window and must
            // report that the list isn't ready.
            App.Feed(":irc.test.local 321 " + nick + " Channel :Users  Name", ":irc.test.local 323 " + nick + " :End of /LIST");
            AppDriver.WaitUntil(() => App.StatusText.Contains("aún no está disponible"), "the not-ready line");
            Assert.Empty(App.Ui(() => Application.OpenForms.OfType<listchan>().ToList()));
        }

        [Fact]
        public void F3_RejoinsTheChannelsSavedAtTheLastDisconnect()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string first = JoinWithUser(user);
                string second = JoinWithUser(user);

                // What a disconnect leaves: the open channels saved (its own saveChannels), no tabs.
                App.Call("saveChannels");
                // The saved list is comma-separated and can hold channels that other tests left
                // open.
                var saved = MySettings.Default.Channels.Split(',');
                Assert.Contains(first, saved);
                Assert.Contains(second, saved);
                // Every saved channel is left, including those of other tests, so that no tab
                // remains.
                foreach (string channel in saved)
                    App.Ui(() => F.irc.RfcPart(channel, "h7"));
                AppDriver.WaitUntil(() => App.Ui(() => F.channelTabs.Count == 0), "every tab to close");

                // The raw user already saw our first JOIN from JoinWithUser, so a count of 2 means
                // F3 joined again. The 90-second limit allows for other tests' saved channels
                // being joined first.
                App.PressKey(F, Keys.F3);
                // The saved channels are joined one second apart, ours among those of other tests.
                AppDriver.WaitUntil(() => new[] { first, second }.All(c => user.Lines.Count(l => l.StartsWith(":" + me + "!") && l.EndsWith("JOIN :" + c)) == 2),
                    "our second joins of " + first + " and " + second, TimeSpan.FromSeconds(90));
                AppDriver.WaitUntil(() => App.Ui(() => F.channelListBoxes.ContainsKey(first) && F.channelListBoxes.ContainsKey(second)), "both tabs back");
                // After rejoining, the saved list must be cleared.
                AppDriver.WaitUntil(() => MySettings.Default.Channels == "", "the saved list to be cleared");
            }
        }

        [Fact]
        public void F1InTheAbrirCanalDialog_RejoinsTheSavedChannelsOnly()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string saved = JoinWithUser(user);
                string extra = Unique("#h7e");
                user.Join(extra);
                var first = AbrirCanal();
                first.Invoke(new Action(() =>
                {
                    // Joining through the dialog's TextBox1 and Button1 opens extra without adding
                    // it to the saved list.
                    first.TextBox1.Text = extra;
                    first.Button1.PerformClick();
                }));
                AppDriver.WaitUntil(() => App.Ui(() => F.channelTabs.ContainsKey(extra)), "the tab of " + extra);

                // What a disconnect leaves: the saved channel, no tabs.
                MySettings.Default.Channels = saved;
                App.Ui(() => F.irc.RfcPart(extra, "h7"));
                App.Ui(() => F.irc.RfcPart(saved, "h7"));
                AppDriver.WaitUntil(() => App.Ui(() => !F.channelTabs.ContainsKey(extra) && !F.channelTabs.ContainsKey(saved)), "both tabs to close");

                // F1 is pressed in a freshly opened dialog's text box.
                App.PressKey(AbrirCanal().TextBox1, Keys.F1);
                AppDriver.WaitUntil(() => user.Lines.Count(l => l.StartsWith(":" + me + "!") && l.EndsWith("JOIN :" + saved)) == 2, "our second join of " + saved);
                // Extra still has just its first join, so F1 rejoined only the saved channel.
                Assert.Equal(1, user.Lines.Count(l => l.StartsWith(":" + me + "!") && l.EndsWith("JOIN :" + extra)));
            }
        }

        /// <summary>Menu › Abrir Canal; returns its dialog once open.</summary>
        private frmchan AbrirCanal()
        {
            App.ClickLater(F.AbrirSALAToolStripMenuItem1);
            // This returns only once WaitForForm finds the open frmchan.
            return App.WaitForForm<frmchan>();
        }

        [Fact]
        public void DoubleClickOnAChannelInEstado_JoinsIt_LeavingEstadoAndOneTabForIt()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                // Kicked, we keep the channel's tab, and Estado names the channel.
                string channel = JoinWithUser(user);
                // The raw user created the channel, so it can kick us.
                user.Send("KICK " + channel + " " + me + " :fuera");
                AppDriver.WaitUntil(() => App.StatusText.Contains("expulsado del canal " + channel), "the kick line in Estado");
                // Index 0 is the Estado tab, where the kick line is written.
                App.Ui(() => F.TabControl1.SelectedIndex = 0);

                // What a double click raises on the text: the first click's MouseUp, then MouseDoubleClick.
                Point at = App.Ui(() => F.StatusTextBox.GetPositionFromCharIndex(F.StatusTextBox.Text.LastIndexOf(channel) + 2));
                var click = new MouseEventArgs(MouseButtons.Left, 2, at.X + 1, at.Y + 2, 0);
                App.Call("StatusTextBox_MouseUp", F.StatusTextBox, click);
                App.Call("StatusTextBox_MouseDoubleClick", F.StatusTextBox, click);
                AppDriver.WaitUntil(() => user.Lines.Count(l => l.StartsWith(":" + me + "!") && l.EndsWith("JOIN :" + channel)) == 2, "our second join");
                AppDriver.WaitUntil(() => App.Ui(() => F.irc.JoinedChannels.Contains(channel)), "the channel joined again");

                // Estado must keep its title, and the channel must have exactly one tab instead of
                // a second one beside the kept tab.
                Assert.Equal("Estado", App.Ui(() => F.TabPage1.Text));
                Assert.Equal(1, App.Ui(() => F.TabControl1.TabPages.Cast<TabPage>().Count(t => t.Text == channel)));
                Assert.Contains("Estamos en tu espera", App.StatusText);
            }
        }

        [Fact]
        public void DoubleClickOnANickInTheText_OpensTheNickMenuOnThatNick()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = JoinWithUser(user);
                user.Send("PRIVMSG " + channel + " :hola a todos");
                WaitChannelText(channel, "hola a todos");
                // A row is selected beforehand, so the later assert shows that the double click
                // replaced the selection with the clicked nick.
                App.Ui(() => F.channelListBoxes[channel].SetSelected(0, true));

                var rtb = App.Ui(() => F.channelRichTextBoxes[channel]);
                // This is the position of the nick's second character inside "<nick>".
                Point at = App.Ui(() => rtb.GetPositionFromCharIndex(rtb.Text.LastIndexOf("<" + user.Nick + ">") + 2));
                // The double click, then its last mouse-up, which clears the list's selection.
                var click = new MouseEventArgs(MouseButtons.Left, 2, at.X + 1, at.Y + 2, 0);
                App.Call("RichTextBox_DoubleClick", rtb, click);
                App.Call("RichTextBox_MouseUp", rtb, click);

                AppDriver.WaitUntil(() => App.Ui(() => F.ContextMenuStrip2.Visible), "the nick menu");
                // The only selected row must be the clicked nick, with its mode prefix stripped.
                Assert.Equal(new[] { user.Nick }, App.Ui(() => F.channelListBoxes[channel].SelectedItems.Cast<object>().Select(i => i.ToString().TrimStart('@', '+')).ToArray()));
                Assert.True(App.Ui(() => F.InfoToolStripMenuItem.Enabled));
                App.Ui(() => F.ContextMenuStrip2.Close());
            }
        }

        [Fact]
        public void InputHistory_UpStepsBack_DownStepsToTheNewerLine_ThenClearsTheBox()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = JoinWithUser(user);
                var input = App.Ui(() => F.channelTextBoxes[channel]);
                foreach (string line in new[] { "hola a todos", "segunda linea" })
                {
                    App.Ui(() => input.Text = line);
                    App.PressKey(input, Keys.Return);
                }
                // Two Up presses step back from the newest line to the oldest one.
                App.PressKey(input, Keys.Up);
                App.PressKey(input, Keys.Up);
                Assert.Equal("hola a todos", App.Ui(() => input.Text));
                App.PressKey(input, Keys.Down);
                Assert.Equal("segunda linea", App.Ui(() => input.Text));
                // Down past the newest line leaves the box empty.
                App.PressKey(input, Keys.Down);
                Assert.Equal("", App.Ui(() => input.Text));
            }
        }

        [Fact]
        public void Tab_CompletesANickShownWithItsOpPrefix()
        {
            using (var user = new RawIrcUser(Unique("h7op")))
            {
                // The user opened the channel, so the list shows it as @nick.
                string channel = JoinWithUser(user);
                var input = App.Ui(() => F.channelTextBoxes[channel]);
                // Seven characters are "h7op" plus three GUID characters, for example "h7op3f9".
                // Tab must complete the nick without the "@" the list shows.
                App.Ui(() => input.Text = "hola " + user.Nick.Substring(0, 7));
                App.PressKey(input, Keys.Tab);
                Assert.Equal("hola " + user.Nick, App.Ui(() => input.Text));
            }
        }

        [Fact]
        public void EnterOnTheNickListsTopRow_OpensThatNicksPrivate()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = JoinWithUser(user);
                var list = App.Ui(() => F.channelListBoxes[channel]);
                // The op is listed first with its "@".
                Assert.Equal("@" + user.Nick, App.Ui(() => list.Items[0].ToString()));
                App.Ui(() =>
                {
                    // Clearing first leaves the top row as the only selection.
                    list.ClearSelected();
                    list.SetSelected(0, true);
                });
                App.PressKey(list, Keys.Return);
                AppDriver.WaitUntil(() => App.Ui(() => F.privateChatForms.ContainsKey(user.Nick)), "the private window of " + user.Nick);
                App.Ui(() => F.privateChatForms[user.Nick].Close());
            }
        }

        [Fact]
        public void SalirYEntrar_LeavesAndJoinsTheChannelAgain_KeepingItsTabsPlace()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                // With three channels open, the middle tab has a neighbour on each side, so a
                // changed place would show.
                JoinWithUser(user);
                string channel = JoinWithUser(user);
                JoinWithUser(user);
                App.Ui(() => F.TabControl1.SelectedTab = F.channelTabs[channel]);
                // The tab's index is recorded so it can be compared once the channel is joined
                // again.
                int place = App.Ui(() => F.TabControl1.TabPages.IndexOf(F.channelTabs[channel]));

                App.Ui(() => F.SalirYEntrarToolStripMenuItem.PerformClick());
                user.WaitFor(l => l.StartsWith(":" + me + "!") && l.Contains(" PART " + channel));
                user.WaitFor(l => l.StartsWith(":" + me + "!") && l.EndsWith("JOIN :" + channel));
                AppDriver.WaitUntil(() => App.Ui(() => F.channelTabs.ContainsKey(channel) && F.TabControl1.TabPages.IndexOf(F.channelTabs[channel]) == place), "the tab back in its place");
            }
        }

        [Fact]
        public void BloquearPrivados_DropsTheChannelUsersPrivates_WhileSet()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = JoinWithUser(user);
                App.Ui(() => F.BloquearPrivadosToolStripMenuItem.PerformClick());
                // The block works on the selected tab's channel, whose name appears in the status
                // line.
                Assert.Contains("BLOQUEADO los mensajes privados de los usuarios del canal " + channel, App.StatusText);
                // Running the menu's Opening handler is what refreshes the item's text.
                App.Call("ContextMenuStrip3_Opening", F.ContextMenuStrip3, new CancelEventArgs());
                Assert.Equal("Desbloquear Privados", App.Ui(() => F.BloquearPrivadosToolStripMenuItem.Text));

                // The server relays in order, so once the channel line shows the private was handled.
                // With Mostrar Entradas unticked an action would open a tab of its own.
                App.Ui(() => F.CheckBox1.Checked = false);
                // Both a plain private and an ACTION are sent, so both paths are covered.
                user.Send("PRIVMSG " + me + " :bloqueado");
                user.Send("PRIVMSG " + me + " :\u0001ACTION bloqueado\u0001");
                user.Send("PRIVMSG " + channel + " :marca");
                // The channel line goes out after both privates, so its arrival marks the point to
                // check.
                WaitChannelText(channel, "marca");
                App.Ui(() => F.CheckBox1.Checked = true);
                Assert.False(App.Ui(() => F.privateChatForms.ContainsKey(user.Nick)));
                Assert.DoesNotContain(user.Nick, App.Ui(() => F.TabControl1.TabPages.Cast<TabPage>().Select(t => t.Text).ToList()));

                // A second click removes the block, and the Opening handler restores the text.
                App.Ui(() => F.BloquearPrivadosToolStripMenuItem.PerformClick());
                App.Call("ContextMenuStrip3_Opening", F.ContextMenuStrip3, new CancelEventArgs());
                Assert.Equal("Bloquear Privados", App.Ui(() => F.BloquearPrivadosToolStripMenuItem.Text));
                user.Send("PRIVMSG " + me + " :ya libre");
                AppDriver.WaitUntil(() => App.Ui(() => F.privateChatForms.ContainsKey(user.Nick)), "the private window");
                App.Ui(() => F.privateChatForms[user.Nick].Close());
            }
        }

        [Fact]
        public void NoMolestar_BlocksThePrivatesOfEveryOpenChannel_UntilClickedAgain()
        {
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = JoinWithUser(user);
                // Each click toggles the item's text between ON and OFF.
                App.Ui(() => F.NoMolestarONToolStripMenuItem.PerformClick());
                Assert.Equal("No Molestar: ON", App.Ui(() => F.NoMolestarONToolStripMenuItem.Text));
                user.Send("PRIVMSG " + me + " :molesto");
                user.Send("PRIVMSG " + channel + " :marca");
                WaitChannelText(channel, "marca");
                Assert.False(App.Ui(() => F.privateChatForms.ContainsKey(user.Nick)));

                App.Ui(() => F.NoMolestarONToolStripMenuItem.PerformClick());
                Assert.Equal("No Molestar: OFF", App.Ui(() => F.NoMolestarONToolStripMenuItem.Text));
                user.Send("PRIVMSG " + me + " :ya no molesto");
                AppDriver.WaitUntil(() => App.Ui(() => F.privateChatForms.ContainsKey(user.Nick)), "the private window");
                App.Ui(() => F.privateChatForms[user.Nick].Close());
            }
        }

        [Fact]
        public void ConsultarCanalAndConsultarNick_AskTheServices_AndEstadoShowsTheirReplies()
        {
            // The two raw users take the nicks CHaN and NiCK, which the handlers send their INFO
            // queries to.
            using (var chan = new RawIrcUser("CHaN"))
            using (var nickServ = new RawIrcUser("NiCK"))
            {
                // The handler opens an input box, so it is queued with BeginInvoke, and
                // AnswerInputBox fills the box found by its title.
                CallLater("ConsultarCanalToolStripMenuItem_Click", F.ConsultarCanalToolStripMenuItem, EventArgs.Empty);
                App.AnswerInputBox("Consultar Canal", "h7canal");
                // The handler adds "#" to the name typed in the box, so "h7canal" is queried as
                // "#h7canal".
                chan.WaitFor(l => l.Contains("PRIVMSG CHaN :INFO #h7canal"));
                chan.Send("PRIVMSG " + me + " :Información del canal #h7canal:");
                chan.Send("PRIVMSG " + me + " :Fundador: h7alguien");
                AppDriver.WaitUntil(() => App.StatusText.Contains("Fundador: h7alguien"), "CHaN's reply in Estado");

                CallLater("InfoNickToolStripMenuItem_Click", F.InfoNickToolStripMenuItem, EventArgs.Empty);
                App.AnswerInputBox("Consultar Nick", "h7alguien");
                nickServ.WaitFor(l => l.Contains("PRIVMSG NiCK :INFO h7alguien"));
                nickServ.Send("PRIVMSG " + me + " :Información del nick h7alguien:");
                nickServ.Send("PRIVMSG " + me + " :Registrado: hace dos días");
                AppDriver.WaitUntil(() => App.StatusText.Contains("Registrado: hace dos días"), "NiCK's reply in Estado");
                // Estado must also show the line announcing the nick query.
                Assert.Contains("información sobre el nick h7alguien", App.StatusText);
            }
        }

        [Fact]
        public void Tipografias_PutsTheChosenFontOnTheText_AndNewTabsTakeIt()
        {
            // The saved font name and the form's current font are both restored in the finally
            // block.
            string saved = MySettings.Default.SelectedFontName;
            Font before = App.Ui(() => F.currentFont);
            try
            {
                using (var user = new RawIrcUser(Unique("h7u")))
                {
                    string channel = JoinWithUser(user);
                    App.Ui(() => F.Button1.PerformClick());
                    var chooser = App.WaitForForm<fonts>();
                    // The chooser's lstFonts list is private, so it is read by reflection.
                    var names = (ListBox)typeof(fonts).GetField("lstFonts", Private).GetValue(chooser);
                    // A font other than the current one is picked, preferring names that start
                    // with "DejaVu".
                    string chosen = App.Ui(() => names.Items.Cast<string>().Where(n => n != before.Name).OrderBy(n => n.StartsWith("DejaVu") ? 0 : 1).First());
                    App.Ui(() => names.SelectedItem = chosen);
                    Invoke(chooser, "lstFonts_DoubleClick", names, EventArgs.Empty);

                    // A double click must both apply the font and close the chooser.
                    Assert.True(App.Ui(() => chooser.IsDisposed));
                    Assert.Equal(chosen, MySettings.Default.SelectedFontName);
                    Assert.Equal(chosen, App.Ui(() => F.channelListBoxes[channel].Font.Name));
                    Assert.Contains("Has cambiado la tipografía a [" + chosen + "]", App.StatusText);
                    user.Send("PRIVMSG " + channel + " :con la letra nueva");
                    WaitChannelText(channel, "con la letra nueva");
                    // Text arriving after the change is written in the chosen font.
                    Assert.Equal(chosen, LastFont(channel));

                    // A fresh start writes in the default font until a channel tab opens with the saved one.
                    App.Ui(() => F.currentFont = new Font("Lucida Console", 12f));
                    // A tab opened after currentFont is reset must still use the saved font name.
                    string next = JoinWithUser(user);
                    user.Send("PRIVMSG " + next + " :tras reiniciar");
                    WaitChannelText(next, "tras reiniciar");
                    Assert.Equal(chosen, LastFont(next));
                }
            }
            finally
            {
                // Saving again writes the old name back to the stored settings.
                MySettings.Default.SelectedFontName = saved;
                MySettings.Default.Save();
                App.Ui(() => F.currentFont = before);
            }
        }

        [Fact]
        public void WritingColourButton_OpensTheColourList_AndTheChoiceColoursWhatIsSent()
        {
            int saved = MySettings.Default.TxtColor;
            // The code chosen always differs from the saved one: 4, or 3 when the saved code is 4.
            int code = saved == 4 ? 3 : 4;
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                string channel = JoinWithUser(user);
                try
                {
                    ChooseColour(channel, code);
                    Assert.Equal(code, MySettings.Default.TxtColor);
                    Assert.Contains("Has cambiado el color de escritura a", App.StatusText);

                    var input = App.Ui(() => F.channelTextBoxes[channel]);
                    App.Ui(() => input.Text = "hola en color");
                    App.PressKey(input, Keys.Return);
                    Assert.Contains("\u0003" + code.ToString("00") + "hola en color", user.WaitFor(l => l.Contains("hola en color")));
                }
                finally
                {
                    // The finally block puts back the saved colour through the same picker.
                    ChooseColour(channel, saved);
                }
            }
        }

        /// <summary>Clicks the colour button beside the channel's input and double-clicks the code in the list.</summary>
        private void ChooseColour(string channel, int code)
        {
            var button = App.Ui(() => F.channelButtons[channel]);
            var onMouseClick = typeof(Control).GetMethod("OnMouseClick", Private);
            // OnMouseClick is protected, so it is called by reflection to raise the button's
            // MouseClick as a left click.
            App.Ui(() => onMouseClick.Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }));
            var picker = App.WaitForForm<frmTxtColor>();
            // The list holds boxed ints, so each item is cast to int before comparing with the
            // code.
            App.Ui(() => picker.lstColors.SelectedItem = picker.lstColors.Items.Cast<object>().First(i => (int)i == code));
            Invoke(picker, "lstColors_DoubleClick", picker.lstColors, EventArgs.Empty);
            AppDriver.WaitUntil(() => App.Ui(() => picker.IsDisposed), "the colour list to close");
        }

        // ------------------------------------------------------------------ rules the jobs rest on

        [Fact]
        public void ClonesWarning_ComesOnlyWhenTheHostHoldsAnotherNick()
        {
            string channel = Unique("#h7k");
            // We join first, so the raw user's later join is the one checked for clones.
            App.Ui(() => F.irc.RfcJoin(channel));
            AppDriver.WaitUntil(() => App.Ui(() => F.channelRichTextBoxes.ContainsKey(channel)), "the tab of " + channel);
            using (var user = new RawIrcUser(Unique("h7u")))
            {
                // The user shares our host (127.0.0.1), so its join warns of clones.
                user.Join(channel);
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("Clones de " + user.Nick + " detectados: "), "the clones warning");

                // A user alone on its host (::1) joins with no warning.
                string lone = Unique("h7v");
                using (var tcp = new TcpClient(AddressFamily.InterNetworkV6))
                {
                    tcp.Connect("::1", NgircdFixture.Port);
                    // The login and the JOIN are written in one go over IPv6, without waiting for
                    // the 001 welcome.
                    byte[] login = Encoding.ASCII.GetBytes("NICK " + lone + "\r\nUSER " + lone + " 0 * :v6\r\nJOIN " + channel + "\r\n");
                    tcp.GetStream().Write(login, 0, login.Length);
                    // The "==> nick" join line shows the join was handled before the absence of a
                    // warning is checked.
                    WaitChannelText(channel, "==> " + lone);
                    Assert.DoesNotContain("Clones de " + lone, ChannelText(channel));
                }
            }
        }
    }
}
