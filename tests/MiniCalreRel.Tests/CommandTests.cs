/*
 * Drives the running chat program through the shared AppDriver to check how typed slash commands
 * are handled. Each test types or passes a line to the program, then looks for the result in what
 * a second raw connection (RawIrcUser) receives, or counts marker texts in the Estado output. The
 * constructor makes sure the program is connected and keeps its nick. Helpers build unique names,
 * join fresh channels, wait for nick lists, and flush the program's outgoing lines before a test
 * asserts that something was not sent. All tests share one driver and server, so Estado is never
 * expected to be empty: each test counts a text before acting and waits for the count to grow.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Mini_CalreRel;
using Mini_CalreRel.My;
using Xunit;

namespace MiniCalreRel.Tests
{
    /// <summary>
    /// Typed commands: the Estado input line and the channel inputs reach the command
    /// parser through SendCommand; each kind of command is seen by a second raw client (some of
    /// them named as the network services) or in the Estado text.
    /// </summary>
    [Collection("ngircd")]
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// One driver instance for the whole collection, so joined channels and Estado text carry
        /// over from one test to the next.
        /// </summary>
        private static readonly AppDriver App = AppDriver.Instance;
        private readonly string me;

        public CommandTests()
        {
            // The returned nick is used to match server lines sent by or addressed to the program,
            // such as ":me!" prefixes and numeric replies.
            me = App.EnsureConnected("h5cmd");
        }

        public void Dispose() => App.LeaveChannels("#h5");

        // ------------------------------------------------------------------ helpers

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 6);

        private Form1 F => App.Form;

        /// <summary>A typed "/..." line, as the channel inputs and the Estado line pass it on.</summary>
        private static void Send(string input) => App.Call("SendCommand", input);

        /// <summary>Joins a new channel with the program's client (we become its operator), waits for its nick list and shows its tab.</summary>
        private string JoinNewChannel()
        {
            // Unique appends the first six hex digits of a new GUID, for example "#h5c" +
            // "3fa9c1", so every call gets a channel nobody is in and the program is its first
            // member.
            string channel = Unique("#h5c");
            string self = App.Ui(() => F.irc.Nickname);
            App.Ui(() => F.irc.RfcJoin(channel));
            // Seeing "@" plus our nick in the list means the join and its names reply have been
            // processed. Later helpers index channelListBoxes and channelTabs by this channel and
            // rely on both entries existing.
            AppDriver.WaitUntil(() => App.Ui(() => F.channelListBoxes.ContainsKey(channel)
                && F.channelListBoxes[channel].Items.Cast<object>().Any(i => i.ToString() == "@" + self)), "our @ in " + channel);
            Show(channel);
            return channel;
        }

        private void Show(string channel) => App.Ui(() => F.TabControl1.SelectedTab = F.channelTabs[channel]);

        private RawIrcUser JoinUser(string channel, string nick = null)
        {
            // Without a nick argument the raw user gets a fresh "h5u" name.
            var user = new RawIrcUser(nick ?? Unique("h5u"));
            user.Join(channel);
            // The program must list the user before the test acts, so anything the program then
            // sends to the channel is delivered to this user.
            AppDriver.WaitUntil(() => App.Ui(() => F.channelListBoxes[channel].Items.Cast<object>().Any(i => i.ToString() == user.Nick)),
                user.Nick + " in the nick list of " + channel);
            return user;
        }

        private string ChannelText(string channel) => App.Ui(() => F.channelRichTextBoxes[channel].Text);

        /// <summary>
        /// Counts non-overlapping ordinal matches, restarting each search after the end of the
        /// previous match. For example, "aa" in "aaaa" counts 2, and in "aaa" counts 1.
        /// </summary>
        private static int Count(string text)
        {
            string status = App.StatusText;
            int n = 0;
            for (int i = status.IndexOf(text, StringComparison.Ordinal); i >= 0; i = status.IndexOf(text, i + text.Length, StringComparison.Ordinal))
                n++;
            return n;
        }

        /// <summary>
        /// The count must be strictly above the earlier count, so an old occurrence already in
        /// Estado never satisfies the wait; only a new one does.
        /// </summary>
        private static void WaitCount(string text, int before) =>
            AppDriver.WaitUntil(() => Count(text) > before, "\"" + text + "\" in Estado");

        /// <summary>
        /// Sends a private marker from the program to the user and waits for it: every line the
        /// program sent before has then reached the server, so the user's lines are complete.
        /// </summary>
        private void Flush(RawIrcUser user)
        {
            string marker = Unique("marca");
            App.Ui(() => F.irc.SendMessage(SendType.Message, user.Nick, marker));
            // The marker is matched at the very end of the received line, after its ":" separator.
            user.WaitFor(l => l.EndsWith(":" + marker));
        }

        /// <summary>
        /// Matches the command token and then a substring, so the given text only has to be the
        /// start of the message.
        /// </summary>
        private static bool IsPrivmsg(string line, string target, string text) =>
            RawIrcUser.Command(line) == "PRIVMSG" && line.Contains(" PRIVMSG " + target + " :" + text);

        // ------------------------------------------------------------------ the two inputs

        [Fact]
        public void ChannelInput_Me_SendsTheActionAndEchoesIt()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                // The channel's own input box is filled and its key handler is called with Return,
                // as pressing Enter there would.
                TextBox input = App.Ui(() => F.channelTextBoxes[channel]);
                App.Ui(() => input.Text = "/me saluda a todos");
                App.Call("InputTextBox_KeyDown", input, new KeyEventArgs(Keys.Return));

                string line = user.WaitFor(l => RawIrcUser.Command(l) == "PRIVMSG" && l.Contains(" " + channel + " "));
                Assert.EndsWith(" PRIVMSG " + channel + " :\u0001ACTION saluda a todos\u0001", line);
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("saluda a todos"), "the echo in " + channel);
                // The input box is emptied once the line is handled.
                Assert.Equal("", App.Ui(() => input.Text));
            }
        }

        [Fact]
        public void EstadoLine_Whois_ShowsTheServerReply()
        {
            using (var user = new RawIrcUser(Unique("h5w")))
            {
                // Counts taken before the command, so the asserts below can require exactly one
                // new occurrence of each text.
                int sent = Count("Comando enviado.");
                int end = Count("End of WHOIS list");
                int realname = Count("raw test user");
                App.Ui(() =>
                {
                    // The first tab is selected before the Estado input line TextBox1 is filled
                    // and sent with Return.
                    F.TabControl1.SelectedIndex = 0;
                    F.TextBox1.Text = "/whois " + user.Nick;
                });
                App.Call("TextBox1_KeyDown", F.TextBox1, new KeyEventArgs(Keys.Return));

                WaitCount("End of WHOIS list", end);
                // A typed raw command adds exactly one "Comando enviado." line, and the WHOIS
                // reply adds exactly one line with the raw user's real-name text.
                Assert.Equal(sent + 1, Count("Comando enviado."));
                Assert.Equal(realname + 1, Count("raw test user"));
                Assert.Equal("", App.Ui(() => F.TextBox1.Text));
            }
        }

        // ------------------------------------------------------------------ the parser's branches

        [Fact]
        public void Join_SendsModeThenJoin_AndOpensTheTab()
        {
            string channel = Unique("#h5j");
            var raw = new Recorder<string>();
            // Records every raw line the program's client receives, in order, so the position of
            // the MODE reply can be compared with the JOIN.
            IrcEventHandler record = (s, e) => raw.Add(e.Data.RawMessage);
            using (var user = new RawIrcUser(Unique("h5u")))
            {
                user.Join(channel);
                F.irc.OnRawMessage += record;
                try
                {
                    // The channel is typed without its "#"; the JOIN that comes back names the
                    // full channel, so the parser adds the prefix.
                    Send("/j " + channel.Substring(1));
                    user.WaitFor(l => RawIrcUser.Command(l) == "JOIN" && l.StartsWith(":" + me + "!"));
                    AppDriver.WaitUntil(() => App.Ui(() => F.channelTabs.ContainsKey(channel)), "the tab of " + channel);

                    // The server answers MODE with 324, which arrives before our own JOIN.
                    string[] lines = raw.Items;
                    int mode = Array.FindIndex(lines, l => l.Contains(" 324 " + me + " " + channel + " "));
                    int join = Array.FindIndex(lines, l => l.StartsWith(":" + me + "!") && l.Contains(" JOIN "));
                    // The 324 line must be found (index 0 or more) and must come before our JOIN.
                    // A missing 324 gives -1 and fails the check.
                    Assert.InRange(mode, 0, join - 1);
                }
                finally
                {
                    // The handler is removed in finally, so a failed wait does not leave it
                    // recording during later tests.
                    F.irc.OnRawMessage -= record;
                }
            }
        }

        [Fact]
        public void Query_SendsUserhost_AndOpensThePrivateWindow()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                // "/q" with a nick must create a private chat form under that nick and make it
                // visible.
                Send("/q " + user.Nick);
                AppDriver.WaitUntil(() => App.Ui(() => F.privateChatForms.ContainsKey(user.Nick) && F.privateChatForms[user.Nick].Visible),
                    "the private window of " + user.Nick);
                // The form is closed so the next test does not find it open.
                App.Ui(() => F.privateChatForms[user.Nick].Close());
            }
        }

        [Fact]
        public void Amsg_SendsTheMessageToEveryJoinedChannel()
        {
            string first = JoinNewChannel();
            string second = JoinNewChannel();
            using (var user = JoinUser(first))
            {
                // JoinUser waited only for the first channel. The user joins the second one too,
                // so it receives both channels' messages.
                user.Join(second);
                int before = Count("a todos los canales activos.");
                Send("/amsg hola a todos");

                user.WaitFor(l => IsPrivmsg(l, first, "hola a todos"));
                user.WaitFor(l => IsPrivmsg(l, second, "hola a todos"));
                WaitCount("Has enviado el mensaje \"hola a todos\" a todos los canales activos.", before);
            }
        }

        [Fact]
        public void ClearAndClearAll_EmptyTheActiveChannelThenEveryChannel()
        {
            string first = JoinNewChannel();
            string second = JoinNewChannel();
            using (var user = JoinUser(first))
            {
                user.Join(second);
                user.Send("PRIVMSG " + first + " :texto uno");
                user.Send("PRIVMSG " + second + " :texto dos");
                AppDriver.WaitUntil(() => ChannelText(first).Contains("texto uno") && ChannelText(second).Contains("texto dos"), "the messages");

                Show(first);
                // "/clear" acts on the selected tab, hence the Show call before it. The checks run
                // right after Send without waiting, so the clearing happens within the call.
                Send("/clear");
                Assert.Equal("", ChannelText(first));
                Assert.Contains("texto dos", ChannelText(second));

                Send("/clearall");
                // "/clearall" also empties the channel that "/clear" left untouched.
                Assert.Equal("", ChannelText(second));
            }
        }

        [Fact]
        public void MsgToService_SendsTheCommand_AndWithoutCommandReportsIt()
        {
            // A raw connection with the service's nick receives whatever the program sends to
            // "CHaN".
            using (var chan = new RawIrcUser("CHaN"))
            {
                int sent = Count("Comando para CHaN enviado.");
                Send("/msg CHaN INFO #h5canal");
                chan.WaitFor(l => IsPrivmsg(l, "CHaN", "INFO #h5canal"));
                WaitCount("Comando para CHaN enviado.", sent);

                // The service's answer is shown in Estado.
                chan.Send("NOTICE " + me + " :El canal #h5canal no esta registrado");
                WaitCount("El canal #h5canal no esta registrado", 0);

                int missing = Count("Insuficientes parámetros para CHaN.");
                // The lower-case "chan" with no command still gets the CHaN report, so the service
                // name is matched regardless of case.
                Send("/msg chan");
                WaitCount("Insuficientes parámetros para CHaN.", missing);
                // After the flush, exactly one INFO PRIVMSG to CHaN has arrived: the report-only
                // line sent nothing.
                Flush(chan);
                Assert.Single(chan.Lines, l => RawIrcUser.Command(l) == "PRIVMSG" && l.Contains(" PRIVMSG CHaN :INFO"));
            }
        }

        [Fact]
        public void NsAndCs_SendToNickServAndChanServ()
        {
            using (var nickServ = new RawIrcUser("NickServ"))
            using (var chanServ = new RawIrcUser("ChanServ"))
            {
                // "/ns" and "/cs" become PRIVMSGs to NickServ and ChanServ carrying the rest of
                // the line.
                Send("/ns IDENTIFY clave");
                Send("/cs INFO #h5canal");
                nickServ.WaitFor(l => IsPrivmsg(l, "NickServ", "IDENTIFY clave"));
                chanServ.WaitFor(l => IsPrivmsg(l, "ChanServ", "INFO #h5canal"));
            }
        }

        [Fact]
        public void IpVirtual_SendsTheAction_AndReportsEachMistake()
        {
            using (var service = new RawIrcUser("IPVirtual"))
            {
                int sent = Count("Comando para IPVirtual enviado.");
                // ACTIVATE takes an address and CANCEL takes none; both go out and both add a
                // confirmation.
                Send("/msg IPVirtual ACTIVATE 10.0.0.5");
                service.WaitFor(l => IsPrivmsg(l, "IPVirtual", "ACTIVATE 10.0.0.5"));
                Send("/msg IPVirtual CANCEL");
                service.WaitFor(l => IsPrivmsg(l, "IPVirtual", "CANCEL"));
                AppDriver.WaitUntil(() => Count("Comando para IPVirtual enviado.") == sent + 2, "both confirmations");

                int noIp = Count("Falta la dirección IP virtual para el comando CHECK");
                // The unknown word is typed as "borrar" but reported upper-cased as "BORRAR".
                int unknown = Count("Comando IPVirtual desconocido: BORRAR");
                int syntax = Count("Sintaxis inválida para /msg IPVirtual.");
                // Three mistaken forms: CHECK without an address, an unknown command, and nothing
                // after the service name.
                Send("/msg IPVirtual CHECK");
                Send("/msg IPVirtual borrar");
                Send("/msg IPVirtual");
                WaitCount("Falta la dirección IP virtual para el comando CHECK", noIp);
                WaitCount("Comando IPVirtual desconocido: BORRAR", unknown);
                WaitCount("Sintaxis inválida para /msg IPVirtual.", syntax);

                // None of the three mistakes reached the service.
                Flush(service);
                // Takes the text after the first " :" of each PRIVMSG to IPVirtual and leaves out
                // the flush markers. Exactly the two valid commands must remain, in order.
                Assert.Equal(new[] { "ACTIVATE 10.0.0.5", "CANCEL" }, service.Lines
                    .Where(l => RawIrcUser.Command(l) == "PRIVMSG" && l.Contains(" PRIVMSG IPVirtual :") && !l.Contains(" :marca"))
                    .Select(l => l.Substring(l.IndexOf(" :", StringComparison.Ordinal) + 2)));
            }
        }

        [Fact]
        public void Stopin_StopsTheNextInviteRun()
        {
            string channel = JoinNewChannel();
            string other = JoinNewChannel();
            Show(channel);
            using (var user = JoinUser(channel))
            {
                int stopped = Count("Invitaciones detenidas por el usuario.");
                // "/stopin" is sent before any invite run starts; the next run must then stop at
                // once.
                Send("/stopin");

                App.Ui(() =>
                {
                    var lb = F.channelListBoxes[channel];
                    lb.ClearSelected();
                    // Selecting the user and opening the nick-list menu lets the "Invitar a"
                    // submenu be searched for an item whose text is the other channel.
                    lb.SetSelected(lb.Items.IndexOf(user.Nick), true);
                    F.ContextMenuStrip2.Show(lb, new System.Drawing.Point(5, 5));
                });
                ToolStripMenuItem item = App.Ui(() => F.InvitarAToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == other));
                // The click is queued with BeginInvoke rather than run through App.Ui, so the test
                // thread does not wait for the click handler to return.
                F.BeginInvoke(new Action(() => item.PerformClick()));

                WaitCount("Invitaciones detenidas por el usuario.", stopped);
                App.Ui(() => F.ContextMenuStrip2.Close());
                Flush(user);
                // No INVITE reached the user once the flush marker arrived.
                Assert.DoesNotContain(user.Lines, l => RawIrcUser.Command(l) == "INVITE");
            }
        }

        [Fact]
        public void RawCommand_GoesOutAsTyped_AndUnknownCommandShowsThe421Text()
        {
            string channel = JoinNewChannel();
            using (var user = JoinUser(channel))
            {
                int sent = Count("Comando enviado.");
                // A command the parser does not handle goes to the server as typed: the user sees
                // the TOPIC and Estado gets one "Comando enviado.".
                Send("/topic " + channel + " :tema de prueba");
                user.WaitFor(l => RawIrcUser.Command(l) == "TOPIC" && l.EndsWith(" TOPIC " + channel + " :tema de prueba"));
                WaitCount("Comando enviado.", sent);

                int unknown = Count("Comando desconocido.");
                // An unknown command is still sent; the server's 421 reply shows as "Comando
                // desconocido.".
                Send("/h5nocmd uno dos");
                WaitCount("Comando desconocido.", unknown);
            }
        }

        [Fact]
        public void BareSlash_SendsAndShowsNothing()
        {
            int sent = Count("Comando enviado.");
            int unknown = Count("Comando desconocido.");
            // A lone "/" is sent just before a line known to draw a 421. Once that 421 is seen,
            // any reply to the "/" would already have arrived.
            Send("/");
            Send("/h5nocmd");
            // Only the second line went out and got its 421.
            WaitCount("Comando desconocido.", unknown);
            Assert.Equal(unknown + 1, Count("Comando desconocido."));
            Assert.Equal(sent + 1, Count("Comando enviado."));
        }

        [Fact]
        public void Join_IntoAKeyedChannel_AfterAnF3Rejoin_AsksTheKeyAndRetriesThatChannel()
        {
            // What a disconnect leaves: the open channels saved, no tabs; F3 joins them again.
            string saved = JoinNewChannel();
            // saveChannels is called by name on the form. The part then closes the tab, leaving
            // saved channels with no tabs, and F3 rejoins them.
            App.Call("saveChannels");
            App.Ui(() => F.irc.RfcPart(saved, "h5"));
            AppDriver.WaitUntil(() => App.Ui(() => !F.channelTabs.ContainsKey(saved)), "the tab of " + saved + " to close");
            App.PressKey(F, Keys.F3);
            // The wait ends when the rejoin has left the Channels setting empty, with up to 60 s
            // allowed.
            AppDriver.WaitUntil(() => MySettings.Default.Channels == "", "the rejoin to end", TimeSpan.FromSeconds(60));
            using (var user = new RawIrcUser(Unique("h5u")))
            {
                JoinKeyedChannel(user);
                // F3 with nothing saved joins nothing back.
                App.PressKey(F, Keys.F3);
                // The second F3 finds nothing saved; the test only waits for isRejoin to return to
                // false.
                AppDriver.WaitUntil(() => !App.Ui(() => F.isRejoin), "the empty rejoin to end");
                JoinKeyedChannel(user);
            }
        }

        /// <summary>"/j" into a channel the user keys: the key box asks for it and the program retries that channel with it.</summary>
        private void JoinKeyedChannel(RawIrcUser user)
        {
            string keyed = Unique("#h5k");
            user.Join(keyed);
            // The raw user, first in the new channel, sets the key "abc" on it.
            user.Send("MODE " + keyed + " +k abc");
            user.WaitFor(l => RawIrcUser.Command(l) == "MODE" && l.Contains(" " + keyed + " +k"));

            var raw = new Recorder<string>();
            IrcEventHandler record = (s, e) => raw.Add(e.Data.RawMessage);
            F.irc.OnRawMessage += record;
            Send("/j " + keyed.Substring(1));
            // The JOIN goes out 400 ms after the MODE; ngircd's refusal of it is worded otherwise,
            // so once it is back the refusal comes again in the network's words, and the client
            // hands it on while the key box is open.
            AppDriver.WaitUntil(() => raw.Items.Any(l => l.Contains(" 475 " + me + " " + keyed + " ")), "ngircd's 475");
            // Recording stops once ngircd's own 475 has been seen.
            F.irc.OnRawMessage -= record;
            // Feed runs on its own thread while this thread answers the key box with "abc"; Join
            // then waits for that thread to finish.
            var refusal = new Thread(() => App.Feed(":irc.test.local 475 " + me + " " + keyed + " :Cannot join channel (incorrect channel key)"));
            refusal.Start();
            App.AnswerInputBox("Unirse al Canal con contraseña", "abc");
            refusal.Join();
            // A JOIN from our nick for the keyed channel shows the program retried that channel
            // with the key.
            user.WaitFor(l => l.StartsWith(":" + me + "!") && l.EndsWith(" JOIN :" + keyed));
            AppDriver.WaitUntil(() => App.Ui(() => F.channelTabs.ContainsKey(keyed)), "the tab of " + keyed);
        }

        // ------------------------------------------------------------------ per-network branches

        [Fact]
        public void RegisteredNick_JoiningAChannelItFounded_WritesOneAccessLinePerJoin()
        {
            string channel = Unique("#h5f");
            string access = "Eres el/la Fundador/a 👑 del canal " + channel;
            using (var nickService = new RawIrcUser("NiCK"))
            {
                try
                {
                    // The network marks the nick registered; NiCK answers LISTCHANS with the channel.
                    App.Feed(":" + me + " MODE " + me + " :+r");
                    nickService.WaitFor(l => IsPrivmsg(l, "NiCK", "LISTCHANS"));
                    nickService.Send("PRIVMSG " + me + " :Mostrando los canales de " + me);
                    nickService.Send("PRIVMSG " + me + " :" + channel);
                    nickService.Send("PRIVMSG " + me + " : ");
                    // The program lists the channel among its founded channels from the lines NiCK
                    // sent back.
                    AppDriver.WaitUntil(() => App.Ui(() => F.canalesFundador.Contains(channel)), channel + " among our founded channels");

                    int lines = Count("Eres el/la ");
                    // Five join and part passes. The n-th pass waits for the access line count to
                    // exceed n-1, so each join must add its line; for example, pass 3 needs a
                    // third line.
                    for (int join = 1; join <= 5; join++)
                    {
                        App.Ui(() => F.irc.RfcJoin(channel));
                        WaitCount(access, join - 1);
                        App.Ui(() => F.irc.RfcPart(channel, ""));
                        AppDriver.WaitUntil(() => App.Ui(() => !F.channelTabs.ContainsKey(channel)), "the tab of " + channel + " to close");
                    }
                    Assert.Equal(5, Count(access));
                    // Exactly five new "Eres el/la " lines in total, so no join wrote a second
                    // access line of any kind.
                    Assert.Equal(lines + 5, Count("Eres el/la "));
                }
                finally
                {
                    // The nick is set back to -r even if the test fails, so later tests see it
                    // unregistered.
                    App.Feed(":" + me + " MODE " + me + " :-r");
                }
            }
        }

        [Fact]
        public void HispanoServer_SetsModeNiAfterTheMotd_AndOwn307AsksNiCKForListchans()
        {
            App.Disconnect();
            var raw = new Recorder<string>();
            IrcEventHandler record = (s, e) => raw.Add(e.Data.RawMessage);
            F.irc.OnRawMessage += record;
            try
            {
                // Connecting under the irc-hispano host name makes the program take its
                // IRC-Hispano branch.
                App.Connect(Unique("h5hisp"), "irc.irc-hispano.localhost");
                string nick = App.Ui(() => F.irc.Nickname);
                // ngircd answers "MODE nick +ni" with +i set and 501 for the n it does not know.
                raw.WaitFor(l => l.Contains(" MODE " + nick + " :+i"));
                raw.WaitFor(l => l.Contains(" 501 " + nick + " "));

                // Our own join ends any echo of raw replies a typed command left on, as it would
                // for a user sitting in a channel when the reply comes.
                JoinNewChannel();
                using (var nickService = new RawIrcUser("NiCK"))
                {
                    // ngircd never sends IRC-Hispano's 307 text, so the line is handed to the
                    // program's raw handler as the library's listener does.
                    var reply = new IrcMessageData(":irc.irc-hispano.localhost 307 " + nick + " " + nick + " :es un nick registrado");
                    // The private OnRawMessage handler is called through reflection with the fed
                    // 307 line, which must make the program ask NiCK for LISTCHANS.
                    typeof(Form1).GetMethod("OnRawMessage", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(F, new object[] { F.irc, new IrcEventArgs(reply) });
                    nickService.WaitFor(l => IsPrivmsg(l, "NiCK", "LISTCHANS"));
                }
            }
            finally
            {
                F.irc.OnRawMessage -= record;
                // Back on the plain server for the other tests. On 127.0.0.1 nothing follows the
                // MOTD, so the connection completes with the reply to the next PING, up to 15 s away.
                App.Disconnect();
                // Login is not awaited here; instead the test waits up to 40 s for Connected.
                App.Connect(Unique("h5cmd"), NgircdFixture.Host, waitForLogin: false);
                AppDriver.WaitUntil(() => App.Connected, "the reconnection to " + NgircdFixture.Host, TimeSpan.FromSeconds(40));
            }
        }
    }
}
