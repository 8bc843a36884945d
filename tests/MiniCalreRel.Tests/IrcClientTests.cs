using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Meebey.SmartIrc4net;
using Xunit;

namespace MiniCalreRel.Tests
{
    /// <summary>Collects event arguments raised on the listening thread and waits for one that matches.</summary>
    public sealed class Recorder<T>
    {
        /// <summary>
        /// The list is both the lock and the monitor. Add pulses it, and WaitFor sleeps on it.
        /// </summary>
        private readonly List<T> _items = new List<T>();

        public void Add(T item)
        {
            lock (_items)
            {
                _items.Add(item);
                Monitor.PulseAll(_items);
            }
        }

        public T[] Items
        {
            // A copy, so callers can enumerate it while the listening thread keeps adding.
            get { lock (_items) return _items.ToArray(); }
        }

        public T WaitFor(Func<T, bool> match, TimeSpan? timeout = null)
        {
            // The deadline is fixed once, so repeated wake-ups for non-matching items never extend
            // the total wait.
            var deadline = DateTime.UtcNow + (timeout ?? RawIrcUser.DefaultTimeout);
            lock (_items)
            {
                while (true)
                {
                    // Items added before WaitFor was called are matched too, so an event raised
                    // before the wait starts is not lost.
                    foreach (var item in _items)
                        if (match(item)) return item;
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        throw new TimeoutException("No matching " + typeof(T).Name + " (got " + _items.Count + ").");
                    // Wait releases the lock while sleeping, so Add can run; the loop rescans
                    // everything on each pulse or at the deadline.
                    Monitor.Wait(_items, left);
                }
            }
        }
    }

    /// <summary>An IrcClient connected to the local server, with Listen() running on a background thread.</summary>
    public sealed class ListeningClient : IDisposable
    {
        public IrcClient Irc { get; } = new IrcClient();
        public string Nick { get; }
        public Recorder<string> Raw { get; } = new Recorder<string>();
        /// <summary>
        /// A public field, so handlers can pass it to Interlocked.Increment by ref.
        /// </summary>
        public int DisconnectedCount;
        private readonly Thread _listener;

        public ListeningClient(string nick, Action<IrcClient> subscribe = null)
        {
            Nick = nick;
            // Handlers, including the caller's, are attached before Connect, so nothing raised
            // during registration is missed.
            Irc.OnRawMessage += (s, e) => Raw.Add(e.Data.RawMessage);
            Irc.OnDisconnected += (s, e) => Interlocked.Increment(ref DisconnectedCount);
            subscribe?.Invoke(Irc);
            Irc.Connect(NgircdFixture.Host, NgircdFixture.Port);
            Irc.Login(nick, "test client", 0, nick, "");
            _listener = new Thread(Irc.Listen) { IsBackground = true, Name = "Listen " + nick };
            _listener.Start();
            // The constructor returns only after the welcome reply, so every test starts with a
            // registered client.
            Raw.WaitFor(l => RawIrcUser.Command(l) == "001");
        }

        public bool ListenEnded(TimeSpan timeout) => _listener.Join(timeout);

        public void Dispose()
        {
            Irc.Disconnect();
            // Bounded, so a Listen that does not return cannot hang the test run.
            _listener.Join(5000);
        }
    }

    [Collection("ngircd")]
    public class IrcClientTests
    {
        private static int _counter;

        /// <summary>
        /// The counter keeps names distinct within a run, and the six hex characters keep them
        /// apart from nicks other runs may leave on the server. Example: "j" + 3 + "1a2b3c" gives
        /// "j31a2b3c".
        /// </summary>
        private static string Unique(string prefix) =>
            prefix + Interlocked.Increment(ref _counter) + Guid.NewGuid().ToString("N").Substring(0, 6);

        [Fact]
        public void Join_RaisesOnJoin_AndFillsJoinedChannels()
        {
            var joins = new Recorder<JoinEventArgs>();
            string nick = Unique("j"), channel = "#" + Unique("c");
            using (var c = new ListeningClient(nick, irc => irc.OnJoin += (s, e) => joins.Add(e)))
            {
                c.Irc.RfcJoin(channel);
                // OnJoin fires for other users too, so the wait is for our own nick.
                var e = joins.WaitFor(j => j.Who == nick);
                Assert.Equal(channel, e.Channel);
                Assert.Equal(channel, e.Data.Channel);
                Assert.Equal(nick, e.Data.Nick);
                Assert.Contains(channel, c.Irc.JoinedChannels);
            }
        }

        [Fact]
        public void ChannelPrivmsg_FromOtherUser_RaisesOnChannelMessage()
        {
            var messages = new Recorder<IrcEventArgs>();
            var joins = new Recorder<JoinEventArgs>();
            string nick = Unique("m"), other = Unique("o"), channel = "#" + Unique("c");
            using (var c = new ListeningClient(nick, irc =>
                   {
                       irc.OnChannelMessage += (s, e) => messages.Add(e);
                       irc.OnJoin += (s, e) => joins.Add(e);
                   }))
            using (var u = new RawIrcUser(other))
            {
                c.Irc.RfcJoin(channel);
                // Both joins are awaited, so both users are in the channel before the message is
                // sent.
                joins.WaitFor(j => j.Who == nick);
                u.Join(channel);
                joins.WaitFor(j => j.Who == other);

                u.Send("PRIVMSG " + channel + " :hello there");
                var e = messages.WaitFor(m => m.Data.Nick == other);
                Assert.Equal("hello there", e.Data.Message);
                Assert.Equal(channel, e.Data.Channel);
                Assert.Equal(ReceiveType.ChannelMessage, e.Data.Type);
            }
        }

        [Fact]
        public void ChannelAction_RaisesOnChannelAction_NotOnChannelMessage()
        {
            var messages = new Recorder<IrcEventArgs>();
            var actions = new Recorder<ActionEventArgs>();
            string nick = Unique("a"), other = Unique("o"), channel = "#" + Unique("c");
            using (var u = new RawIrcUser(other))
            {
                u.Join(channel);
                using (var c = new ListeningClient(nick, irc =>
                       {
                           irc.OnChannelMessage += (s, e) => messages.Add(e);
                           irc.OnChannelAction += (s, e) => actions.Add(e);
                       }))
                {
                    c.Irc.RfcJoin(channel);
                    u.WaitFor(l => l.Contains(" JOIN ") && l.StartsWith(":" + nick + "!"));
                    // "\x01" is split from "ACTION" because C# \x takes up to four hex digits:
                    // "\x01AC" would become a single character.
                    u.Send("PRIVMSG " + channel + " :\x01" + "ACTION waves\x01");
                    // Messages arrive in order, so once "after" is recorded the action has been
                    // handled. Assert.Single then shows the action did not also raise
                    // OnChannelMessage.
                    u.Send("PRIVMSG " + channel + " :after");
                    messages.WaitFor(m => m.Data.Message == "after");
                    var e = actions.WaitFor(a => a.Who == other);
                    Assert.Equal("\x01" + "ACTION waves\x01", e.Data.Message);
                    Assert.Equal(ReceiveType.ChannelAction, e.Data.Type);
                    Assert.Single(messages.Items);
                }
            }
        }

        [Fact]
        public void NamesReply_RaisesOnNames_WithPrefixesInRawUserList()
        {
            var names = new Recorder<NamesEventArgs>();
            string nick = Unique("n"), other = Unique("o"), channel = "#" + Unique("c");
            using (var u = new RawIrcUser(other))
            {
                u.Join(channel); // first in the channel, so the server makes it operator
                using (var c = new ListeningClient(nick, irc => irc.OnNames += (s, e) => names.Add(e)))
                {
                    c.Irc.RfcJoin(channel);
                    var e = names.WaitFor(n => n.Channel == channel);
                    // RawUserList keeps the mode prefixes, and UserList strips them.
                    Assert.Contains("@" + other, e.RawUserList);
                    Assert.Contains(other, e.UserList);
                    Assert.Contains(nick, e.UserList);
                    Assert.DoesNotContain("@" + other, e.UserList);
                }
            }
        }

        [Fact]
        public void OwnNickChange_UpdatesNicknameBeforeOnNickChange()
        {
            var changes = new Recorder<Tuple<NickChangeEventArgs, string>>();
            string nick = Unique("k"), newNick = Unique("k");
            // The lambda runs inside the constructor, before c exists, so the client is captured
            // through this variable.
            IrcClient irc = null;
            using (var c = new ListeningClient(nick, i =>
                   {
                       irc = i;
                       // Nickname is read while the event is raised; equal to the new nick, it
                       // shows the field was updated before the handlers ran.
                       i.OnNickChange += (s, e) => changes.Add(Tuple.Create(e, irc.Nickname));
                   }))
            {
                Assert.Equal(nick, c.Irc.Nickname);
                c.Irc.RfcNick(newNick);
                var change = changes.WaitFor(t => t.Item1.NewNickname == newNick);
                Assert.Equal(nick, change.Item1.OldNickname);
                Assert.Equal(newNick, change.Item2);
                Assert.Equal(newNick, c.Irc.Nickname);
            }
        }

        [Fact]
        public void KickOfUs_RaisesOnKick_AndLeavesJoinedChannels()
        {
            var kicks = new Recorder<KickEventArgs>();
            var joins = new Recorder<JoinEventArgs>();
            string nick = Unique("x"), other = Unique("o"), channel = "#" + Unique("c");
            using (var u = new RawIrcUser(other))
            {
                u.Join(channel);
                using (var c = new ListeningClient(nick, irc =>
                       {
                           irc.OnKick += (s, e) => kicks.Add(e);
                           irc.OnJoin += (s, e) => joins.Add(e);
                       }))
                {
                    c.Irc.RfcJoin(channel);
                    joins.WaitFor(j => j.Who == nick);
                    Assert.Contains(channel, c.Irc.JoinedChannels);

                    // u is the channel's operator, having joined first, so the server accepts the
                    // KICK.
                    u.Send("KICK " + channel + " " + nick + " :go away");
                    var e = kicks.WaitFor(k => k.Whom == nick);
                    Assert.Equal(channel, e.Channel);
                    Assert.Equal(channel, e.Data.Channel);
                    Assert.Equal(other, e.Who);
                    Assert.Equal("go away", e.KickReason);
                    Assert.DoesNotContain(channel, c.Irc.JoinedChannels);
                    Assert.True(c.Irc.IsConnected);
                }
            }
        }

        [Fact]
        public void OpMode_RaisesOnChannelModeChange_AndOnOp()
        {
            var modes = new Recorder<ChannelModeChangeEventArgs>();
            var ops = new Recorder<OpEventArgs>();
            string nick = Unique("p"), other = Unique("o"), channel = "#" + Unique("c");
            using (var u = new RawIrcUser(other))
            {
                u.Join(channel);
                using (var c = new ListeningClient(nick, irc =>
                       {
                           irc.OnChannelModeChange += (s, e) => modes.Add(e);
                           irc.OnOp += (s, e) => ops.Add(e);
                       }))
                {
                    c.Irc.RfcJoin(channel);
                    u.WaitFor(l => l.Contains(" JOIN ") && l.StartsWith(":" + nick + "!"));
                    // "+ot nick": o takes the nick as its parameter and t takes none, so
                    // ModeChanges is expected in that order with the parameters paired as shown.
                    u.Send("MODE " + channel + " +ot " + nick);
                    var op = ops.WaitFor(o => o.Whom == nick);
                    Assert.Equal(other, op.Who);
                    Assert.Equal(channel, op.Data.Channel);
                    var m = modes.WaitFor(x => x.Data.Channel == channel);
                    Assert.Collection(m.ModeChanges,
                        x => { Assert.Equal('o', x.ModeChar); Assert.Equal(ChannelModeChangeAction.Set, x.Action); Assert.Equal(nick, x.Parameter); },
                        x => { Assert.Equal('t', x.ModeChar); Assert.Null(x.Parameter); });
                }
            }
        }

        [Fact]
        public void ThrowingHandler_DoesNotEndTheConnection()
        {
            var messages = new Recorder<IrcEventArgs>();
            string nick = Unique("t"), other = Unique("o"), channel = "#" + Unique("c");
            using (var u = new RawIrcUser(other))
            {
                u.Join(channel);
                using (var c = new ListeningClient(nick, irc =>
                       {
                           // The first OnChannelMessage handler throws, yet the second must still
                           // receive the message and the connection must stay up.
                           irc.OnJoin += (s, e) => throw new InvalidOperationException("handler failure");
                           irc.OnChannelMessage += (s, e) => throw new KeyNotFoundException("first handler");
                           irc.OnChannelMessage += (s, e) => messages.Add(e);
                       }))
                {
                    c.Irc.RfcJoin(channel);
                    // OnJoin throws here, so the join is awaited through the 366 end-of-names line
                    // instead.
                    c.Raw.WaitFor(l => l.Contains(" 366 ") && l.Contains(channel));
                    u.Send("PRIVMSG " + channel + " :still here");
                    messages.WaitFor(m => m.Data.Message == "still here");
                    Assert.True(c.Irc.IsConnected);
                    Assert.Equal(0, c.DisconnectedCount);
                }
            }
        }

        [Fact]
        public void Disconnect_EndsListen_AndRaisesOnDisconnectedOnce()
        {
            string nick = Unique("d"), channel = "#" + Unique("c");
            var joins = new Recorder<JoinEventArgs>();
            // No using: the test disconnects by hand and expects exactly one OnDisconnected, which
            // Dispose would follow with a second Disconnect.
            var c = new ListeningClient(nick, irc => irc.OnJoin += (s, e) => joins.Add(e));
            c.Irc.RfcJoin(channel);
            joins.WaitFor(j => j.Who == nick);

            c.Irc.Disconnect();
            Assert.True(c.ListenEnded(TimeSpan.FromSeconds(10)));
            Assert.Equal(1, c.DisconnectedCount);
            Assert.False(c.Irc.IsConnected);
            Assert.Empty(c.Irc.JoinedChannels);
            c.Irc.WriteLine("PRIVMSG " + channel + " :ignored while disconnected"); // silent no-op
        }

        [Fact]
        public void Login_WithEmptyPassword_SendsNoPass()
        {
            string[] lines = LoginLines("nopass", "");
            // Only the leading lines are compared; whatever the client writes later, up to the
            // Disconnect, is ignored.
            Assert.Equal(new[] { "NICK nopass", "USER nopass 0 * :real name here" }, lines.Take(2));
        }

        [Fact]
        public void Login_WithPassword_SendsPassFirst()
        {
            string[] lines = LoginLines("withpass", "secret");
            Assert.Equal(new[] { "PASS secret", "NICK withpass", "USER withpass 0 * :real name here" }, lines.Take(3));
        }

        [Fact]
        public void Listen_AnswersPing_AndRecodesUtf8WithFallback()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // With recoding on, a valid UTF-8 line is decoded as UTF-8, and any other line
                // falls back to Encoding. Both lines must come out as the same text.
                var irc = new IrcClient { EnableUTF8Recode = true, Encoding = Encoding.GetEncoding(28591) };
                var raw = new Recorder<IrcMessageData>();
                irc.OnRawMessage += (s, e) => raw.Add(e.Data);
                irc.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                using (var server = listener.AcceptTcpClient()) // already queued by Connect
                {
                    var listen = new Thread(irc.Listen) { IsBackground = true };
                    listen.Start();
                    var stream = server.GetStream();
                    var bytes = new List<byte>();
                    bytes.AddRange(Encoding.ASCII.GetBytes("PING :tok123\r\n"));
                    bytes.AddRange(Encoding.UTF8.GetBytes(":a!b@c PRIVMSG #x :espa\u00f1a utf8\r\n"));
                    bytes.AddRange(Encoding.GetEncoding(28591).GetBytes(":a!b@c PRIVMSG #x :espa\u00f1a latin1\r\n"));
                    // All three lines go out in one write, so Listen must split them on CRLF
                    // within a single read.
                    stream.Write(bytes.ToArray(), 0, bytes.Count);

                    // A PONG that never comes makes ReadLine throw after five seconds instead of
                    // hanging.
                    server.ReceiveTimeout = 5000;
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    Assert.Equal("PONG :tok123", reader.ReadLine());
                    Assert.Equal("espa\u00f1a utf8", raw.WaitFor(d => d.Message.EndsWith("utf8")).Message);
                    Assert.Equal("espa\u00f1a latin1", raw.WaitFor(d => d.Message.EndsWith("latin1")).Message);

                    server.Close(); // the server ends the connection: Listen returns normally
                    Assert.True(listen.Join(5000));
                    Assert.False(irc.IsConnected);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>Logs in against a tiny local listener and returns the lines it received.</summary>
        private static string[] LoginLines(string nick, string password)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                var irc = new IrcClient();
                irc.Connect("127.0.0.1", port);
                // Connect is synchronous: the socket is open before Login writes anything.
                Assert.True(irc.IsConnected);
                using (var server = listener.AcceptTcpClient()) // already queued by Connect
                {
                    irc.Login(nick, "real name here", 0, nick, password);
                    // Login sets Nickname itself, since this listener never replies.
                    Assert.Equal(nick, irc.Nickname);
                    irc.Disconnect();
                    // Disconnecting before reading lets the stream end, so ReadLine returns null
                    // and the loop stops.
                    server.ReceiveTimeout = 5000;
                    var reader = new StreamReader(server.GetStream(), Encoding.UTF8);
                    var lines = new List<string>();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        lines.Add(line);
                    return lines.ToArray();
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
