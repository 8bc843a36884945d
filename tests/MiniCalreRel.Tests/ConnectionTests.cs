using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mini_CalreRel;
using Xunit;

namespace MiniCalreRel.Tests
{
    /// <summary>The start of version 2.5: connect, channels, nick, disconnect, through Form1.</summary>
    [Collection("ngircd")]
    public class ConnectionTests
    {
        /// <summary>
        /// All tests share one AppDriver and its Form. The "ngircd" collection keeps xUnit from
        /// running them in parallel, so each test first sets the connection state it needs.
        /// </summary>
        private readonly AppDriver app = AppDriver.Instance;

        [Fact]
        public void ConnectShowsTheMotdAndDisconnectSaysSo()
        {
            // Start disconnected, whatever the previous test left, so the MOTD and the disconnect
            // line both come from this connection.
            app.Disconnect();
            app.Connect("conn" + Environment.TickCount % 100000);
            Assert.Contains("End of MOTD", app.StatusText);
            Assert.True(app.Ui(() => app.Form.LabelLag.Visible));

            app.Disconnect();
            AppDriver.WaitUntil(() => app.StatusText.Contains("Desconectado del servidor"), "the disconnect line");
            Assert.Equal("CONECTAR", app.Ui(() => app.Form.Button4.Text));
        }

        /// <summary>Menu › Abrir Canal, answering frmchan with the channel; waits for its tab.</summary>
        private void OpenChannelFromTheMenu(string channel)
        {
            // The click is queued rather than run inline, so this thread stays free to find the
            // dialog the click opens.
            app.ClickLater(app.Form.AbrirSALAToolStripMenuItem1);
            var dialog = app.WaitForForm<frmchan>();
            // The dialog's controls belong to the UI thread, so they are filled and clicked
            // through Invoke.
            dialog.Invoke(new Action(() =>
            {
                // The dialog gets the bare name, but the tab is keyed by the name with '#', so the
                // form must add it back.
                dialog.TextBox1.Text = channel.TrimStart('#');
                dialog.Button1.PerformClick();
            }));
            AppDriver.WaitUntil(() => app.Ui(() => app.Form.channelTabs.ContainsKey(channel)), "the channel tab");
        }

        private string ChannelText(string channel) => app.Ui(() => app.Form.channelRichTextBoxes[channel].Text);

        [Fact]
        public void OpenChannelWriteAndLeave()
        {
            app.EnsureConnected();
            string channel = "#sala" + Environment.TickCount % 100000;
            using (var other = new RawIrcUser("otro" + Environment.TickCount % 100000))
            {
                OpenChannelFromTheMenu(channel);
                string me = app.Ui(() => app.Form.irc.Nickname);
                AppDriver.WaitUntil(() => app.Ui(() => app.Form.channelListBoxes[channel].Items.Cast<object>().Any(i => i.ToString() == "@" + me)), "our nick with its @ prefix");

                other.Join(channel);
                other.Send("PRIVMSG " + channel + " :hola desde fuera");
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("hola desde fuera"), "the other user's line");

                var input = app.Ui(() => app.Form.channelTextBoxes[channel]);
                app.Ui(() => app.Form.TabControl1.SelectedTab = app.Form.channelTabs[channel]);
                app.Ui(() => input.Text = "hola desde dentro");
                app.PressKey(input, Keys.Return);
                // Waiting on the other user proves the line reached the server as a PRIVMSG to the
                // channel, and not only the form's text box.
                other.WaitFor(l => l.Contains("PRIVMSG " + channel + " :") && l.Contains("hola desde dentro"));

                // The tab's Cerrar leaves the channel; the tab goes when the server's PART arrives.
                app.Ui(() => app.Form.CloseToolStripMenuItem.PerformClick());
                other.WaitFor(l => l.Contains("PART " + channel));
                AppDriver.WaitUntil(() => !app.Ui(() => app.Form.channelTabs.ContainsKey(channel)), "the tab to close");
            }
        }

        [Fact]
        public void AMentionIsShownAndFlashesWithoutBreakingTheConnection()
        {
            string me = app.EnsureConnected();
            string channel = "#menciones" + Environment.TickCount % 100000;
            using (var other = new RawIrcUser("avisa" + Environment.TickCount % 100000))
            {
                OpenChannelFromTheMenu(channel);
                other.Join(channel);
                // FlashWindowEx (user32) runs on the mention; under Mono it is the stand-in.
                other.Send("PRIVMSG " + channel + " :oye " + me + " mira esto");
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("mira esto"), "the mention in the channel");
                AppDriver.WaitUntil(() => app.StatusText.Contains("Has sido mencionado en el canal"), "the mention line in Estado");

                other.Send("PRIVMSG " + channel + " :sigues ahi");
                AppDriver.WaitUntil(() => ChannelText(channel).Contains("sigues ahi"), "the next line");
                Assert.True(app.Ui(() => app.Form.irc.IsConnected));
            }
        }

        [Fact]
        public void ChangeNickFromTheMenu()
        {
            // Cambiar Nick sends "NICK nuevo:clave", IRC-Hispano's nick-with-password form, which
            // ngircd refuses; a small server on 127.0.0.2:6667 plays that network's part.
            app.Disconnect();
            using (var server = new HispanoNickServer())
            {
                app.Connect("viejo", "127.0.0.2");
                app.ClickLater(app.Form.CambiarNickToolStripMenuItem);
                app.AnswerNickDialog("nuevo:clave");
                Assert.Equal("NICK nuevo:clave", server.WaitForNickChange());
                AppDriver.WaitUntil(() => app.Ui(() => app.Form.irc.Nickname) == "nuevo", "the nick change");
                app.Disconnect();
            }
        }

        [Fact]
        public void ClosingTheWindowAsksFirst()
        {
            // BeginInvoke, not Invoke: Close shows the confirmation box and would block until it
            // is answered, and this thread has to answer it.
            app.Form.BeginInvoke(new Action(app.Form.Close));
            app.AnswerMessageBox("Mini-CalreRel 2.5 - Confirmar salida", "No");
            // Answering "No" must cancel the close, so the form stays undisposed and visible.
            AppDriver.WaitUntil(() => app.Ui(() => !app.Form.IsDisposed && app.Form.Visible), "the window to stay open");
        }

        [Fact]
        public void AnEmptyNickIsRefused()
        {
            app.Disconnect();
            // No login is awaited, because an empty nick must be stopped by a "Campo requerido"
            // box.
            app.Connect("", waitForLogin: false);
            app.CloseMessageBox("Campo requerido");
            AppDriver.WaitUntil(() => app.Ui(() => app.Form.Button4.Enabled), "CONECTAR to be enabled again");
            Assert.False(app.Ui(() => app.Form.irc.IsConnected));
        }

        [Fact]
        public void ANickInUseShowsTheServersReply()
        {
            app.Disconnect();
            using (var holder = new RawIrcUser("ocupado" + Environment.TickCount % 100000))
            {
                app.Connect(holder.Nick, waitForLogin: false);
                AppDriver.WaitUntil(() => app.StatusText.Contains("already in use"), "the 433 reply");
                Assert.Equal("CONECTAR", app.Ui(() => app.Form.Button4.Text));
                // ngircd's 433 text is not the one the program answers with QUIT: the registration
                // stays pending, so the test drops it.
                app.Ui(() => app.Form.irc.Disconnect());
                AppDriver.WaitUntil(() => app.Ui(() => app.Form.Button4.Enabled), "CONECTAR to be enabled again");
            }
        }
    }

    /// <summary>
    /// One client's worth of an IRC server that takes "NICK nick:password": it registers the
    /// client, answers its lag PINGs, and answers a nick change with the nick before the colon.
    /// </summary>
    internal sealed class HispanoNickServer : IDisposable
    {
        /// <summary>
        /// The address and port are fixed, so only one instance can listen at a time, and Dispose
        /// must run before the next one starts.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 6667);
        private readonly Thread thread;
        private string nickChange;

        public HispanoNickServer()
        {
            listener.Start();
            // A background thread, so a server still blocked in accept cannot keep the test
            // process alive.
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            try
            {
                // Exactly one client is accepted; later connections are never served.
                using (var client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false)))
                using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true })
                {
                    string nick = null, line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] words = line.Split(' ');
                        // The first NICK registers the client. Welcome and end-of-MOTD are all
                        // this server sends for a login, and USER is ignored.
                        if (words[0] == "NICK" && nick == null)
                        {
                            nick = words[1];
                            writer.WriteLine(":hispano.test 001 " + nick + " :Welcome");
                            writer.WriteLine(":hispano.test 376 " + nick + " :End of /MOTD command.");
                        }
                        else if (words[0] == "NICK")
                        {
                            // The line is recorded and pulsed before the reply is written, so
                            // WaitForNickChange already has it by the time the client sees its new
                            // nick.
                            lock (this) { nickChange = line; Monitor.PulseAll(this); }
                            // "nuevo:clave" gives "nuevo", so the password never appears in the
                            // NICK reply.
                            string newNick = words[1].Split(':')[0];
                            writer.WriteLine(":" + nick + "!u@127.0.0.2 NICK :" + newNick);
                            nick = newNick;
                        }
                        else if (words[0] == "PING")
                        {
                            // Substring(5) drops "PING " and echoes the rest, e.g. "PING :123" is
                            // answered with ":123" as the PONG's last parameter.
                            writer.WriteLine(":hispano.test PONG hispano.test " + line.Substring(5));
                        }
                        else if (words[0] == "QUIT")
                        {
                            writer.WriteLine("ERROR :Closing link");
                            return;
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
        }

        public string WaitForNickChange()
        {
            lock (this)
            {
                // If Timeout passes with no nick change, this returns null and the caller's
                // assertion fails.
                if (nickChange == null)
                    Monitor.Wait(this, AppDriver.Timeout);
                return nickChange;
            }
        }

        /// <summary>
        /// Only the listener is stopped here; the accepted client is closed when Serve returns.
        /// </summary>
        public void Dispose() => listener.Stop();
    }
}
