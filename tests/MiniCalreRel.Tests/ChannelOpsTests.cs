/*
 * Tests the channel-operator commands of the nick-list menu against the shared running main
 * window, with raw IRC clients as the other users. Each test joins a freshly named channel with
 * the program's client, which makes it channel operator. It then joins raw users and selects nicks
 * in that channel's list, and clicks a menu item through ClickLater so a handler that opens a
 * modal confirmation box does not block the test. Results are checked from two sides: the lines
 * the raw users receive from the server, and the channel and status text the program shows.
 * Channels each test opens are recorded in `joined` and parted again in Dispose, and Flush must
 * run before any assertion that a line was never sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mini_CalreRel;
using Xunit;

namespace MiniCalreRel.Tests
{
    /// <summary>
    /// Channel operations from the nick-list menu, driven through the wired menu items of
    /// the running Form1, as channel operator on the local ngircd, with raw second users.
    /// </summary>
    [Collection("ngircd")]
    public class ChannelOpsTests : IDisposable
    {
        /// <summary>
        /// One driver and one Form1 serve every test. The first access opens the window, and the
        /// connection outlives each test instance.
        /// </summary>
        private static readonly AppDriver App = AppDriver.Instance;
        /// <summary>
        /// The nick the client uses. A test that finds the client already connected keeps that
        /// nick, so it need not start with "h6op".
        /// </summary>
        private readonly string me;
        /// <summary>
        /// Channels this test instance opened. Dispose parts each one.
        /// </summary>
        private readonly List<string> joined = new List<string>();

        public ChannelOpsTests()
        {
            // Connects only if an earlier test left the client disconnected; otherwise it reads
            // the current nickname.
            me = App.EnsureConnected("h6op");
        }

        // The server lets a user be in 10 channels at most: each test leaves the ones it opened
        public void Dispose()
        {
            // Parts with an empty reason, on the UI thread, where the client is used.
            foreach (string channel in joined)
                App.Ui(() => F.irc.RfcPart(channel, ""));
            // Waits until the program has removed the tab of every channel parted above; an empty
            // list passes at once.
            AppDriver.WaitUntil(() => App.Ui(() => joined.All(c => !F.channelTabs.ContainsKey(c))), "our channels to close");
        }

        // ------------------------------------------------------------------ helpers

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Read on each use, so it always gives the driver's current form.
        /// </summary>
        private Form1 F => App.Form;

        /// <summary>Joins a new channel with the program's client (we become its operator) and waits for its nick list.</summary>
        private string JoinNewChannel()
        {
            // Adds six hex digits of a new GUID to the prefix, for example "#h6c" + "3f2a9b" gives
            // "#h6c3f2a9b", so channel names never collide between tests or runs.
            string channel = Unique("#h6c");
            // Recorded before the join, so Dispose parts the channel even if the wait below times
            // out.
            joined.Add(channel);
            App.Ui(() => F.irc.RfcJoin(channel));
            // The nick list showing "@" plus our nick proves two things: the program has built the
            // channel's controls, and it knows we are operator before any menu command is used.
            AppDriver.WaitUntil(() => App.Ui(() => F.channelListBoxes.ContainsKey(channel)
                && F.channelListBoxes[channel].Items.Cast<object>().Any(i => i.ToString() == "@" + me)), "our @ in " + channel);
            return channel;
        }

        /// <summary>
        /// The caller owns the returned user and disposes it.
        /// </summary>
        private RawIrcUser JoinUser(string channel)
        {
            var user = new RawIrcUser(Unique("h6u"));
            user.Join(channel);
            // Waits for the plain nick, without a prefix, to appear in the program's list; only
            // then do the menu commands see the user.
            WaitItem(channel, user.Nick);
            return user;
        }

        private string[] Items(string channel) =>
            App.Ui(() => F.channelListBoxes[channel].Items.Cast<object>().Select(i => i.ToString()).ToArray());

        private void WaitItem(string channel, string item) =>
            AppDriver.WaitUntil(() => Items(channel).Contains(item), "nick list item " + item + " in " + channel);

        private string ChannelText(string channel) => App.Ui(() => F.channelRichTextBoxes[channel].Text);

        /// <summary>Shows the channel's tab and selects exactly these nicks in its list (whatever prefix they carry).</summary>
        private void Select(string channel, params string[] nicks)
        {
            // Runs entirely on the UI thread, so the tab switch and the selection land together
            // before any later click.
            App.Ui(() =>
            {
                F.TabControl1.SelectedTab = F.channelTabs[channel];
                var lb = F.channelListBoxes[channel];
                // Without clearing, nicks selected by an earlier step would stay selected and
                // receive the command as well.
                lb.ClearSelected();
                // TrimStart removes any of '@', '+' and '%', so "@h6uabc" matches "h6uabc".
                // Calling with no nicks leaves the list with nothing selected.
                for (int i = 0; i < lb.Items.Count; i++)
                    if (nicks.Contains(lb.Items[i].ToString().TrimStart('@', '+', '%')))
                        lb.SetSelected(i, true);
            });
        }

        /// <summary>Waits for the confirmation box and presses Aceptar/OK or Cancelar/Cancel on it.</summary>
        private void Answer(bool ok)
        {
            // Button texts are compared without the '&' mnemonic, trimmed and in lower case, so
            // "&Aceptar" becomes "aceptar". This matches message-box buttons in either English or
            // Spanish.
            string[] texts = ok ? new[] { "ok", "aceptar" } : new[] { "cancel", "cancelar" };
            Button button = null;
            // Looks only at visible modal forms other than the main window, and polls until a
            // matching button exists.
            AppDriver.WaitUntil(() => (button = App.Ui(() => Application.OpenForms.Cast<Form>()
                .Where(f => f != F && f.Modal && f.Visible)
                .SelectMany(f => f.Controls.OfType<Button>())
                .FirstOrDefault(b => texts.Contains(b.Text.Replace("&", "").Trim().ToLowerInvariant())))) != null, "the confirmation box");
            // The click is made on the UI thread; the box then closes and the handler that opened
            // it goes on.
            App.Ui(() => button.PerformClick());
        }

        /// <summary>
        /// Sets a private Form1 field by name. A name with no such field fails inside Ui and
        /// surfaces as an InvalidOperationException.
        /// </summary>
        private static void SetField(string name, object value) =>
            App.Ui(() => typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(App.Form, value));

        /// <summary>
        /// Sends a private marker from the program to the user and waits for it: every line the
        /// program sent before has then reached the server, so the user's lines are complete.
        /// </summary>
        private void Flush(RawIrcUser user)
        {
            // A fresh marker, so an earlier Flush's line cannot satisfy this wait.
            string marker = Unique("marca");
            App.Ui(() => F.irc.SendMessage(Meebey.SmartIrc4net.SendType.Message, user.Nick, marker));
            // The marker leaves the program after every earlier command. Once it arrives, the raw
            // user's Lines can be checked for what did not come.
            user.WaitFor(l => l.EndsWith(":" + marker));
        }

        /// <summary>A network service played by a raw user; another test of the shared server may be playing it right now.</summary>
        private static RawIrcUser Service(string nick)
        {
            // A TimeoutException on the first five attempts, 0 to 4, is swallowed and the user
            // retried; the sixth attempt lets the exception propagate.
            for (int attempt = 0; ; attempt++)
            {
                try { return new RawIrcUser(nick); }
                catch (TimeoutException) when (attempt < 5) { }
            }
        }

        /// <summary>The handlers that wait 2 s and then show the status tab have finished.</summary>
        private void WaitStatusTab() => AppDriver.WaitUntil(() => App.Ui(() => F.TabControl1.SelectedIndex) == 0, "the status tab");

        private static bool IsMode(string line, string channel, string modes) =>
            RawIrcUser.Command(line) == "MODE" && line.Contains(" " + channel + " " + modes);

        // ------------------------------------------------------------------ jobs

        [Fact]
        public void OpAndVoice_FromTheControlMenu_SendModesAndChangeThePrefix()
        {
            // Each step below selects again, because a mode change rebuilds the item text.
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                Select(channel, user.Nick);
                // ClickLater returns at once; the user's WaitFor is what waits for the command to
                // reach the server.
                App.ClickLater(F.DarOPToolStripMenuItem);
                user.WaitFor(l => IsMode(l, channel, "+o " + user.Nick));
                WaitItem(channel, "@" + user.Nick);
                // The status text has to carry a line naming the channel for the op just given.
                Assert.Contains("Te da OP en " + channel, App.StatusText);

                Select(channel, user.Nick);
                App.ClickLater(F.QuitarOPToolStripMenuItem);
                user.WaitFor(l => IsMode(l, channel, "-o " + user.Nick));
                WaitItem(channel, user.Nick);

                Select(channel, user.Nick);
                App.ClickLater(F.DarVOZVToolStripMenuItem);
                user.WaitFor(l => IsMode(l, channel, "+v " + user.Nick));
                WaitItem(channel, "+" + user.Nick);

                // With CHaN access the request names the nick without its + prefix
                using (var chan = Service("CHaN"))
                {
                    try
                    {
                        // The access flag is keyed by the lower-case channel name. While it is
                        // true, the voice removal goes to the CHaN service as a private message
                        // instead of a MODE.
                        App.Ui(() => F.channelImAccs[channel.ToLower()] = true);
                        Select(channel, user.Nick);
                        App.ClickLater(F.QuitarVOZvToolStripMenuItem);
                        // The nick appears without the "+" the list shows, which proves the
                        // program strips the prefix before building the request.
                        Assert.EndsWith(":DEVOICE " + channel + " " + user.Nick, chan.WaitFor(l => RawIrcUser.Command(l) == "PRIVMSG"));
                    }
                    finally
                    {
                        // Reset in finally, so the plain devoice below, and later tests, use MODE
                        // again.
                        App.Ui(() => F.channelImAccs[channel.ToLower()] = false);
                    }
                }

                Select(channel, user.Nick);
                App.ClickLater(F.QuitarVOZvToolStripMenuItem);
                user.WaitFor(l => IsMode(l, channel, "-v " + user.Nick));
                WaitItem(channel, user.Nick);
            }
        }

        [Fact]
        public void DarOp_SendsSixNicksPerModeLine_OrOneChanRequestPerNickWithAccessAndFewerThanFour()
        {
            string channel = JoinNewChannel();
            // Eight users join. users[7] is never in the first selection, so it stays in the
            // channel to observe both MODE lines as a bystander.
            var users = Enumerable.Range(0, 8).Select(i => JoinUser(channel)).ToArray();
            RawIrcUser chan = null;
            try
            {
                // Without CHaN access: 7 nicks go as "+oooooo" with the first six, then "+o" with the seventh
                var seven = users.Take(7).Select(u => u.Nick).ToArray();
                Select(channel, seven);
                App.ClickLater(F.DarOPToolStripMenuItem);
                string first = users[7].WaitFor(l => RawIrcUser.Command(l) == "MODE" && l.Contains(" " + channel + " +o"));
                string second = users[7].WaitFor(l => RawIrcUser.Command(l) == "MODE" && l.Contains(" " + channel + " +o"));
                // A relayed line splits as prefix, "MODE", channel, mode string, then the nicks;
                // skipping four leaves only the nicks, six here.
                var firstNicks = first.Split(' ').Skip(4).ToArray();
                Assert.Contains(" +oooooo ", first);
                Assert.Equal(6, firstNicks.Length);
                // The seventh nick is whichever one the first line left out, and it must be the
                // last word of the second line.
                Assert.Equal(seven.Except(firstNicks).Single(), second.Split(' ').Last());
                Assert.Contains(" +o ", second);

                // With CHaN access and fewer than 4 nicks: one "OP #canal nick" to CHaN per nick, none
                // for a nick that is already @, and no MODE
                chan = Service("CHaN");
                // users[0] is already "@" from the first step. Selecting it together with users[7]
                // gives two nicks, fewer than four, so CHaN requests are used.
                App.Ui(() => F.channelImAccs[channel.ToLower()] = true);
                WaitItem(channel, "@" + users[0].Nick);
                Select(channel, users[0].Nick, users[7].Nick);
                App.ClickLater(F.DarOPToolStripMenuItem);
                Assert.EndsWith(":OP " + channel + " " + users[7].Nick, chan.WaitFor(l => RawIrcUser.Command(l) == "PRIVMSG"));
                // After the flush, Lines is complete, so Single proves that no OP request went out
                // for the nick that was already "@".
                Flush(chan);
                Assert.Single(chan.Lines, l => RawIrcUser.Command(l) == "PRIVMSG" && l.Contains(":OP "));

                // With access but 4 nicks selected the MODE line is used again
                Select(channel, users.Skip(1).Take(4).Select(u => u.Nick).ToArray());
                // users[1] to users[4] were opped in the first step; with four selected the
                // program uses one "-oooo" MODE line even with access.
                App.ClickLater(F.QuitarOPToolStripMenuItem);
                users[0].WaitFor(l => IsMode(l, channel, "-oooo "));
                Flush(chan);
                // The flush guarantees that a DEOP request, had one been sent, would already be in
                // the service's Lines.
                Assert.DoesNotContain(chan.Lines, l => l.Contains(":DEOP "));
            }
            finally
            {
                // Cleanup order: the flag first, then the service and every user, even when an
                // assertion above failed.
                App.Ui(() => F.channelImAccs[channel.ToLower()] = false);
                chan?.Dispose();
                foreach (var u in users) u.Dispose();
            }
        }

        [Fact]
        public void Expulsar_AfterConfirming_KicksWithTheClientReasonAndShowsTheKickLine()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                Select(channel, user.Nick);
                // The kick handler opens a confirmation box, which Answer finds and accepts.
                App.ClickLater(F.EToolStripMenuItem);
                Answer(ok: true);
                // The KICK line carries the client's reason after the nick, which contains
                // "Expulsado por".
                string kick = user.WaitFor(l => RawIrcUser.Command(l) == "KICK");
                Assert.Contains(" " + channel + " " + user.Nick + " :", kick);
                Assert.Contains("Expulsado por", kick);
                // Three separate effects are checked: the kick line in the channel text, the nick
                // leaving the list, and the published line in the status text.
                AppDriver.WaitUntil(() => ChannelText(channel).Contains(me + " expulsó a " + user.Nick), "the kick line");
                AppDriver.WaitUntil(() => !Items(channel).Contains(user.Nick), "the kicked nick to leave the list");
                AppDriver.WaitUntil(() => App.StatusText.Contains(user.Nick + ": Ta' fuera,fuera!"), "the published kick");
            }
        }

        [Fact]
        public void Desbanear_AndBanear_ShowTheUnbanAndBanLines_AndBanearTakesTheClonesButNeverUs()
        {
            string channel = JoinNewChannel();
            // Every user of the local server has the host 127.0.0.1, ours included: these two are
            // clones of each other (and of us)
            using (var banned = JoinUser(channel))
            using (var clone = JoinUser(channel))
            {
                // Desbanear works on a nick still in the list: ban it first without kicking it
                App.Ui(() => F.irc.Ban(channel, clone.Nick));
                // `banned` observes the ban set on `clone`, which is still in the channel and so
                // can still be selected.
                banned.WaitFor(l => IsMode(l, channel, "+b " + clone.Nick));
                Select(channel, clone.Nick);
                // The unban command asks for confirmation before it sends "-b".
                App.ClickLater(F.QuitarBAToolStripMenuItem);
                Answer(ok: true);
                banned.WaitFor(l => IsMode(l, channel, "-b " + clone.Nick));
                // The unban line shows the mask built from the nick, "nick!*@*".
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("El usuario " + me + " ha desbaneado a " + clone.Nick + "!*@*"), "the unban line");
                // The handlers switch to the status tab after a delay. Waiting here keeps that
                // switch from landing after the next Select.
                WaitStatusTab();

                // Only `banned` is selected, yet `clone` shares its host, so the assertions below
                // expect the ban and kick to reach the clone too.
                Select(channel, banned.Nick);
                App.ClickLater(F.BanearUsuarioToolStripMenuItem);
                Answer(ok: true);
                banned.WaitFor(l => IsMode(l, channel, "+b " + banned.Nick));
                banned.WaitFor(l => RawIrcUser.Command(l) == "KICK" && l.Contains(" " + channel + " " + banned.Nick));
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("El usuario " + banned.Nick + "!*@* ha sido baneado por " + me), "the ban line");
                clone.WaitFor(l => IsMode(l, channel, "+b " + clone.Nick));
                clone.WaitFor(l => RawIrcUser.Command(l) == "KICK" && l.Contains(" " + channel + " " + clone.Nick));
                WaitStatusTab();
                // We share the same host, but we must still be in the list as operator.
                Assert.Contains("@" + me, Items(channel));
                // No ban of our nick and no kick of us may have gone out as part of the clone
                // sweep.
                Assert.DoesNotContain(clone.Lines, l => IsMode(l, channel, "+b " + me) || l.Contains(" KICK " + channel + " " + me));
            }
        }

        [Fact]
        public void ListaBaneos_ListsTheMask_AndQuitarBanRemovesIt()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                // The mask form the program's ban uses for a nick.
                string mask = user.Nick + "!*@*";
                App.Ui(() => F.irc.Ban(channel, user.Nick));
                user.WaitFor(l => IsMode(l, channel, "+b " + mask));
                // With no nicks the list is only cleared and the tab shown; the ban list needs no
                // selection.
                Select(channel);
                App.ClickLater(F.ListaBaneosToolStripMenuItem);
                var window = App.WaitForForm<banlist>("the ban list window");
                AppDriver.WaitUntil(() => App.Ui(() => window.ListView1.Items.Count) == 1, "the mask in the ban list");
                // The first column is the mask, the second the nick that set it, which is us.
                Assert.Equal(new[] { mask, me }, App.Ui(() => new[] { window.ListView1.Items[0].SubItems[0].Text, window.ListView1.Items[0].SubItems[1].Text }));

                App.Ui(() =>
                {
                    // The selected row is what the removal button acts on; the server relays "-b"
                    // with the same mask.
                    window.ListView1.Items[0].Selected = true;
                    window.Button1.PerformClick();
                });
                user.WaitFor(l => IsMode(l, channel, "-b " + mask));
                // The ban list window is closed so no window is left over the main form for the
                // next test.
                App.Ui(() => window.Close());
            }
        }

        [Fact]
        public void InvitarAlCanal_InvitesTheSelectedNickToAnotherChannelWhereWeAreOp()
        {
            string channel = JoinNewChannel();
            // A second channel where we are operator; it is the invite target.
            string other = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                Select(channel, user.Nick);
                ToolStripMenuItem item = null;
                App.Ui(() =>
                {
                    // The menu is shown before the lookup, and the test finds the target channel's
                    // item by its text in the submenu.
                    F.ContextMenuStrip2.Show(F.channelListBoxes[channel], new System.Drawing.Point(5, 5));
                    item = F.InvitarAToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == other);
                });
                App.ClickLater(item);
                // The server relays the invite as "INVITE nick channel", so the target channel is
                // the last word of the line.
                string invite = user.WaitFor(l => RawIrcUser.Command(l) == "INVITE");
                Assert.Contains(" INVITE " + user.Nick + " ", invite);
                Assert.EndsWith(other, invite);
                // Closed here so the open menu does not stay over later tests.
                App.Ui(() => F.ContextMenuStrip2.Close());
            }
        }

        [Fact]
        public void SolicitarOp_GivesOpAndSendsThePrivateMessage()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                try
                {
                    // The private imReg field drives this menu item, so it is set before the menu
                    // opens.
                    SetField("imReg", true);
                    Select(channel, user.Nick);
                    // The item follows imReg each time the nick-list menu opens
                    App.Ui(() => F.ContextMenuStrip2.Show(F.channelListBoxes[channel], new System.Drawing.Point(5, 5)));
                    // This is the second op item on the menu, not the DarOP item used above.
                    App.ClickLater(F.DarOPToolStripMenuItem1);
                    user.WaitFor(l => IsMode(l, channel, "+o " + user.Nick));
                    // Besides the mode, the user gets a private message naming the channel.
                    user.WaitFor(l => RawIrcUser.Command(l) == "PRIVMSG" && l.EndsWith(":Te he dado OP en el canal " + channel + ", ¡a disfrutar! :-)"));
                }
                finally
                {
                    // Reset in finally so later tests see the field as false.
                    SetField("imReg", false);
                    App.Ui(() => F.ContextMenuStrip2.Close());
                    // The handler hides the window that was active; the tests go on with the main window
                    Thread.Sleep(1000);
                    // Closes any private-chat windows the handler opened and shows the main window
                    // again.
                    App.Ui(() =>
                    {
                        foreach (var p in Application.OpenForms.OfType<privado>().ToArray()) p.Close();
                        F.Visible = true;
                    });
                }
            }
        }

        [Fact]
        public void PonerIgnore_DropsTheUsersLines_AndQuitarIgnoreLetsThemThrough()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            using (var other = JoinUser(channel))
            {
                Select(channel, user.Nick);
                // The same item toggles ignore: this first click adds the nick.
                App.ClickLater(F.PonerIgnoreToolStripMenuItem);
                AppDriver.WaitUntil(() => App.StatusText.Contains("Has añadido al usuario " + user.Nick), "the ignore notice");
                user.Send("PRIVMSG " + channel + " :texto-ignorado");
                // The other user's line is sent after the ignored one; once it shows, the ignored
                // line's absence is checked.
                other.Send("PRIVMSG " + channel + " :texto-visible-1");
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("texto-visible-1"), "the other user's line");
                Assert.DoesNotContain("texto-ignorado", ChannelText(channel));

                Select(channel, user.Nick);
                // The second click on the same item removes the ignore.
                App.ClickLater(F.PonerIgnoreToolStripMenuItem);
                AppDriver.WaitUntil(() => App.StatusText.Contains("Has quitado al usuario " + user.Nick), "the unignore notice");
                user.Send("PRIVMSG " + channel + " :texto-de-nuevo");
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("texto-de-nuevo"), "the user's line again");
            }
        }

        [Fact]
        public void InfoUsuario_ShowsTheInfoBlockOfTheSelectedNick()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                Select(channel, user.Nick);
                App.ClickLater(F.InfoToolStripMenuItem);
                // Waits up to 20 s because the info block is built from the server's replies.
                AppDriver.WaitUntil(() => App.StatusText.Contains("➔ Nick: " + user.Nick), "the info block", TimeSpan.FromSeconds(20));
                string status = App.StatusText;
                // The "=== Info" header is looked for only in the 80 characters before the last
                // "Nick:" line for this nick.
                Assert.Contains("=== Info", status.Substring(status.LastIndexOf("➔ Nick: " + user.Nick) - 80));
                // The hostname starts with "~" and the nick, the ident form under which the raw
                // users show up on this server.
                Assert.Contains("➔ Hostname: ~" + user.Nick + "@", status);
            }
        }

        [Fact]
        public void InfoUsuario_ShowsClonesOnlyWhenTheHostHoldsAnotherNick()
        {
            string channel = JoinNewChannel();
            // Users on ::1, a host apart from ours (127.0.0.1).
            using (var lone = new RawIrcUser(Unique("h6s"), "::1"))
            {
                // The only user on "::1" so far, so the block shows no clones.
                lone.Join(channel);
                WaitItem(channel, lone.Nick);
                Assert.DoesNotContain("Clones:", InfoLine(channel, lone.Nick));
                using (var twin = new RawIrcUser(Unique("h6t"), "::1"))
                {
                    twin.Join(channel);
                    WaitItem(channel, twin.Nick);
                    // With a second user on the same host, the clones list has to name both nicks.
                    string line = InfoLine(channel, lone.Nick);
                    Assert.Contains("Clones: ", line);
                    Assert.Contains(lone.Nick, line.Substring(line.IndexOf("Clones: ")));
                    Assert.Contains(twin.Nick, line);
                }
            }
        }

        /// <summary>Info Usuario on the nick; returns the "➔ Nick:" line of the info block it adds to Estado.</summary>
        private string InfoLine(string channel, string nick)
        {
            // The length before the click, so the search below only sees the block this call adds.
            int before = App.Ui(() => F.StatusTextBox.Text.Length);
            Select(channel, nick);
            App.ClickLater(F.InfoToolStripMenuItem);
            // The Hostname line ends the block, so its arrival means the Nick line is already
            // there.
            AppDriver.WaitUntil(() => App.StatusText.IndexOf("➔ Hostname: ~" + nick + "@", before) >= 0, "the info block of " + nick, TimeSpan.FromSeconds(20));
            string block = App.StatusText.Substring(before);
            int start = block.IndexOf("➔ Nick: " + nick);
            // Returns the text from "➔ Nick:" up to, but not including, "➔ Hostname:".
            return block.Substring(start, block.IndexOf("➔ Hostname:", start) - start);
        }

        [Fact]
        public void ModeLineFromAnotherUser_ListsEveryModeOfTheChange()
        {
            // The raw user creates this channel, so the user is operator and we are not.
            string channel = Unique("#h6m");
            using (var user = new RawIrcUser(Unique("h6u")))
            {
                user.Join(channel);
                // Recorded only now, because the program's client joins at the next line.
                joined.Add(channel);
                App.Ui(() => F.irc.RfcJoin(channel));
                AppDriver.WaitUntil(() => App.Ui(() => F.channelListBoxes.ContainsKey(channel)), "the tab of " + channel);
                WaitItem(channel, "@" + user.Nick);
                // Two MODE lines with two modes each; the program has to list every mode of each
                // change.
                user.Send("MODE " + channel + " +mi");
                user.Send("MODE " + channel + " -mi");
                // Waiting for the second line means the first has already been shown, so it is
                // then asserted directly.
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("ha puesto modo [-m -i]"), "the -m -i mode line");
                Assert.Contains(user.Nick + " ha puesto modo [+m +i] en el canal", ChannelText(channel));
            }
        }

        // ------------------------------------------------------------------ rules the jobs rest on

        [Fact]
        public void CancellingAConfirmation_OrNoNickSelected_SendsNothing()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                Select(channel, user.Nick);
                // Both confirmation boxes are cancelled, so no ban and no kick may go out.
                App.ClickLater(F.BanearYExpulsarToolStripMenuItem);
                Answer(ok: false);
                Select(channel, user.Nick);
                App.ClickLater(F.EToolStripMenuItem);
                Answer(ok: false);

                // With nothing selected the three commands below must open no box at all.
                Select(channel);
                App.ClickLater(F.DarOPToolStripMenuItem);
                App.ClickLater(F.BanearUsuarioToolStripMenuItem);
                App.ClickLater(F.EToolStripMenuItem);
                // Gives the queued clicks time to run before counting the modal forms.
                Thread.Sleep(500);
                Assert.Equal(0, App.Ui(() => Application.OpenForms.Cast<Form>().Count(f => f != F && f.Modal)));

                // Flush makes Lines complete, so the absence of KICK, "+b" and "+o" lines is
                // proven.
                Flush(user);
                Assert.DoesNotContain(user.Lines, l => RawIrcUser.Command(l) == "KICK" || IsMode(l, channel, "+b") || IsMode(l, channel, "+o"));
            }
        }
    }
}
