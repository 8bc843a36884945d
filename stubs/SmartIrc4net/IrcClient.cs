// Small working stand-in for the Meebey.SmartIrc4net library (not served by NuGet),
// written from this program's callers. The client: connection, sending, and the read loop
// that turns received lines into events.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;

namespace Meebey.SmartIrc4net
{
    /// <summary>
    /// A plain IRC client. Sends are thread-safe and never wait for the listening thread;
    /// all events are raised one line at a time on the thread that runs <see cref="Listen"/>.
    /// </summary>
    public class IrcClient
    {
        private static readonly UTF8Encoding StrictUtf8 = new UTF8Encoding(false, true);

        /// <summary>State of one TCP connection; replaced by every <see cref="Connect"/>.</summary>
        private sealed class Connection
        {
            public TcpClient Tcp;
            public Stream Stream;
            public readonly object WriteLock = new object();
            public int Closed;
            public int DisconnectRaised;
            public volatile bool Listening;
        }

        private volatile Connection _conn;
        private volatile bool _isConnected;
        private volatile string _nickname = "";
        private volatile Encoding _encoding = new UTF8Encoding(false);
        private readonly List<string> _joinedChannels = new List<string>();
        // NAMES (353) lines gathered per channel until 366; only touched by the listening thread and Connect.
        private readonly Dictionary<string, List<string>> _names = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        // Channel modes, as the server's 005 PREFIX and CHANMODES describe them (defaults until then):
        // prefix modes and list/key modes always take a parameter, "set-only" modes only when set.
        private string _prefixModes, _prefixSymbols, _paramModes, _setOnlyModes;

        // The thread the client was made on (a window's UI thread): events are raised there.
        private readonly SynchronizationContext _context;

        public IrcClient()
        {
            // Events are raised on the thread that made the client whenever it has a
            // synchronization context, unlike SmartIrc4net, which raises them on the thread that
            // runs Listen.
            _context = SynchronizationContext.Current;
            ResetServerModes();
        }

        private void ResetServerModes()
        {
            _prefixModes = "qaohv";
            _prefixSymbols = "~&@%+";
            _paramModes = "beIk";
            _setOnlyModes = "l";
        }

        // ---------------------------------------------------------------- properties

        /// <summary>Our nick: set by <see cref="Login"/>, then as the server reports it (001, own NICK).</summary>
        public string Nickname
        {
            get => _nickname;
            private set => _nickname = value ?? "";
        }

        /// <summary>True from a successful <see cref="Connect"/> until the connection is closed.</summary>
        public bool IsConnected => _isConnected;

        /// <summary>Wrap the connection in TLS (any server certificate is accepted).</summary>
        public bool UseSsl { get; set; }

        /// <summary>When true, incoming lines that are valid UTF-8 are decoded as UTF-8, others with <see cref="Encoding"/>.</summary>
        public bool EnableUTF8Recode { get; set; }

        /// <summary>Encoding of outgoing lines, and of incoming lines when not recoded as UTF-8. Default UTF-8.</summary>
        public Encoding Encoding
        {
            get => _encoding;
            set => _encoding = value ?? new UTF8Encoding(false);
        }

        /// <summary>A snapshot of the channels we are in.</summary>
        public string[] JoinedChannels
        {
            get { lock (_joinedChannels) return _joinedChannels.ToArray(); }
        }

        // ---------------------------------------------------------------- events

        public event EventHandler OnConnecting;
        public event EventHandler OnDisconnected;
        public event IrcEventHandler OnRawMessage;
        public event PongEventHandler OnPong;
        public event ErrorEventHandler OnError;
        public event IrcEventHandler OnChannelMessage;
        public event IrcEventHandler OnQueryMessage;
        public event ActionEventHandler OnChannelAction;
        public event ActionEventHandler OnQueryAction;
        public event IrcEventHandler OnChannelNotice;
        public event ChannelModeChangeEventHandler OnChannelModeChange;
        public event OpEventHandler OnOp;
        public event DeopEventHandler OnDeop;
        public event VoiceEventHandler OnVoice;
        public event DevoiceEventHandler OnDevoice;
        public event BanEventHandler OnBan;
        public event UnbanEventHandler OnUnban;
        public event NamesEventHandler OnNames;
        public event JoinEventHandler OnJoin;
        public event PartEventHandler OnPart;
        public event QuitEventHandler OnQuit;
        public event KickEventHandler OnKick;
        public event NickChangeEventHandler OnNickChange;
        public event TopicEventHandler OnTopic;
        public event TopicChangeEventHandler OnTopicChange;
        public event InviteEventHandler OnInvite;
        public event WhoEventHandler OnWho;
        public event ListEventHandler OnList;

        // ---------------------------------------------------------------- connection

        /// <summary>
        /// Raises OnConnecting, then opens the TCP connection (TLS when <see cref="UseSsl"/>).
        /// Throws an IOException with a readable message on failure.
        /// </summary>
        public void Connect(string host, int port)
        {
            Fire(OnConnecting, EventArgs.Empty);

            // A client that is still connected is closed here and connected again, while
            // SmartIrc4net refuses a second Connect with an AlreadyConnectedException.
            var old = _conn;
            if (old != null)
                Close(old);
            _isConnected = false;
            lock (_joinedChannels) _joinedChannels.Clear();
            _names.Clear();
            ResetServerModes();

            var conn = new Connection();
            try
            {
                conn.Tcp = new TcpClient { NoDelay = true, SendTimeout = 30000 };
                conn.Tcp.Connect(host, port);
                Stream stream = conn.Tcp.GetStream();
                if (UseSsl)
                {
                    var ssl = new SslStream(stream, false, (sender, cert, chain, errors) => true);
                    ssl.AuthenticateAsClient(host, null, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    stream = ssl;
                }
                conn.Stream = stream;
            }
            catch (Exception ex)
            {
                try { conn.Stream?.Dispose(); } catch { }
                try { conn.Tcp?.Close(); } catch { }
                // On failure this stub throws an IOException, where SmartIrc4net throws its own
                // CouldNotConnectException.
                throw new IOException("Could not connect to " + host + ":" + port + ": " + ex.Message, ex);
            }

            _conn = conn;
            _isConnected = true;
        }

        /// <summary>Sends PASS (only when a password is given), NICK and USER.</summary>
        public void Login(string nick, string realname, int usermode, string username, string password)
        {
            Nickname = nick;
            if (!string.IsNullOrEmpty(password))
                WriteLine("PASS " + password);
            WriteLine("NICK " + nick);
            WriteLine("USER " + username + " " + usermode + " * :" + realname);
        }

        /// <summary>
        /// Reads lines and raises events on the calling thread until the connection ends, then
        /// raises OnDisconnected once and returns.
        /// </summary>
        public void Listen()
        {
            var conn = _conn;
            if (conn == null)
                return;
            conn.Listening = true;
            try
            {
                var buffer = new byte[8192];
                var line = new List<byte>(512);
                while (true)
                {
                    int n;
                    try { n = conn.Stream.Read(buffer, 0, buffer.Length); }
                    catch (Exception) { break; }
                    if (n <= 0)
                        break;
                    for (int i = 0; i < n; i++)
                    {
                        byte b = buffer[i];
                        if (b == (byte)'\n')
                        {
                            int len = line.Count;
                            if (len > 0 && line[len - 1] == (byte)'\r')
                                len--;
                            if (len > 0)
                                HandleLine(Decode(line.GetRange(0, len).ToArray()));
                            line.Clear();
                            if (conn.Closed != 0)
                                return; // Disconnect() was called from a handler
                        }
                        else if (line.Count < 65536)
                        {
                            line.Add(b);
                        }
                    }
                }
            }
            finally
            {
                Close(conn);
                RaiseDisconnected(conn);
            }
        }

        /// <summary>Closes the socket. Does not wait for the listening thread; that thread raises OnDisconnected.</summary>
        public void Disconnect()
        {
            var conn = _conn;
            // With no connection Disconnect returns quietly, unlike SmartIrc4net, which throws a
            // NotConnectedException.
            if (conn == null)
                return;
            Close(conn);
            if (!conn.Listening)
                RaiseDisconnected(conn);
        }

        private void Close(Connection conn)
        {
            if (Interlocked.Exchange(ref conn.Closed, 1) != 0)
                return;
            if (_conn == conn)
            {
                _isConnected = false;
                lock (_joinedChannels) _joinedChannels.Clear();
            }
            try { conn.Stream?.Dispose(); } catch { }
            try { conn.Tcp?.Close(); } catch { }
        }

        private void RaiseDisconnected(Connection conn)
        {
            if (Interlocked.Exchange(ref conn.DisconnectRaised, 1) == 0)
                Fire(OnDisconnected, EventArgs.Empty);
        }

        private string Decode(byte[] bytes)
        {
            if (EnableUTF8Recode)
            {
                try { return StrictUtf8.GetString(bytes); }
                catch (DecoderFallbackException) { }
            }
            return _encoding.GetString(bytes);
        }

        // ---------------------------------------------------------------- sending

        /// <summary>Sends one raw line. CR/LF inside it are removed. A no-op while disconnected.</summary>
        public void WriteLine(string line)
        {
            var conn = _conn;
            // Lines are written at once under a lock, and dropped silently while disconnected;
            // SmartIrc4net instead keeps one queue per Priority and sends from its own writer
            // thread with a delay between lines, so this stub has no flood control.
            if (conn == null || conn.Closed != 0 || line == null)
                return;
            line = line.Replace("\r", "").Replace("\n", "");
            byte[] bytes = _encoding.GetBytes(line + "\r\n");
            try
            {
                lock (conn.WriteLock)
                {
                    conn.Stream.Write(bytes, 0, bytes.Length);
                    conn.Stream.Flush();
                }
            }
            catch (Exception ex)
            {
                // The read loop notices the broken connection and raises OnDisconnected.
                Trace.WriteLine("SmartIrc4net: write failed: " + ex.Message);
            }
        }

        /// <summary>Sends one raw line. Lines are written at once, so the priority changes nothing.</summary>
        public void WriteLine(string line, Priority priority) => WriteLine(line);

        /// <summary>Message: PRIVMSG target :text. Action: PRIVMSG target :\x01ACTION text\x01. Notice: NOTICE target :text.</summary>
        public void SendMessage(SendType type, string destination, string message)
        {
            switch (type)
            {
                case SendType.Action:
                    WriteLine("PRIVMSG " + destination + " :\u0001ACTION " + message + "\x01");
                    break;
                case SendType.Notice:
                    WriteLine("NOTICE " + destination + " :" + message);
                    break;
                default:
                    WriteLine("PRIVMSG " + destination + " :" + message);
                    break;
            }
        }

        public void RfcJoin(string channel) => WriteLine("JOIN " + channel);
        public void RfcJoin(string channel, string key) => WriteLine("JOIN " + channel + " " + key);
        public void RfcPart(string channel) => WriteLine("PART " + channel);
        public void RfcPart(string channel, string partMessage) => WriteLine("PART " + channel + " :" + partMessage);

        public void RfcKick(string channel, string nickname, string comment)
        {
            if (string.IsNullOrEmpty(comment))
                WriteLine("KICK " + channel + " " + nickname);
            else
                WriteLine("KICK " + channel + " " + nickname + " :" + comment);
        }

        /// <summary>MODE target modes (surrounding spaces of <paramref name="modes"/> are trimmed).</summary>
        public void RfcMode(string target, string modes)
        {
            modes = (modes ?? "").Trim();
            WriteLine(modes.Length == 0 ? "MODE " + target : "MODE " + target + " " + modes);
        }

        public void RfcNames(string channel) => WriteLine("NAMES " + channel);
        /// <summary>NICK newnick, sent verbatim; <see cref="Nickname"/> changes only when the server confirms.</summary>
        public void RfcNick(string newNickname) => WriteLine("NICK " + newNickname);
        public void RfcInvite(string nickname, string channel) => WriteLine("INVITE " + nickname + " " + channel);
        public void RfcWho(string mask) => WriteLine("WHO " + mask);
        public void RfcWhois(string mask) => WriteLine("WHOIS " + mask);
        /// <summary>WHOIS target mask (asking the target's server also gives the idle time).</summary>
        public void RfcWhois(string mask, string target) => WriteLine("WHOIS " + target + " " + mask);

        /// <summary>WHOWAS nickname, plus <paramref name="count"/> only when it is a number.</summary>
        public void RfcWhowas(string nickname, string count)
        {
            if (int.TryParse(count, out int c) && c > 0)
                WriteLine("WHOWAS " + nickname + " " + c);
            else
                WriteLine("WHOWAS " + nickname);
        }

        public void RfcUserhost(string nickname) => WriteLine("USERHOST " + nickname);
        public void RfcPing(string server) => WriteLine("PING " + server);
        public void RfcQuit(string quitMessage) => WriteLine("QUIT :" + quitMessage);

        /// <summary>MODE channel +b: asks for the ban list.</summary>
        public void Ban(string channel) => WriteLine("MODE " + channel + " +b");
        public void Ban(string channel, string hostmask) => WriteLine("MODE " + channel + " +b " + hostmask);
        public void Unban(string channel, string hostmask) => WriteLine("MODE " + channel + " -b " + hostmask);
        public void Op(string channel, string nickname) => WriteLine("MODE " + channel + " +o " + nickname);

        // ---------------------------------------------------------------- receiving

        private bool IsMe(string nick) => nick != null && string.Equals(nick, Nickname, StringComparison.OrdinalIgnoreCase);

        private static bool IsChannelName(string s) =>
            !string.IsNullOrEmpty(s) && s.Length > 1 && "#&!+".IndexOf(s[0]) >= 0 && s.IndexOf(' ') < 0 && s.IndexOf(',') < 0;

        /// <summary>
        /// Calls each handler in turn, on the thread the client was made on when that thread has a
        /// synchronization context (the program's window), waiting for them as the listening thread;
        /// a handler's exception is logged and does not stop the others.
        /// </summary>
        private void Fire(Delegate handlers, EventArgs args)
        {
            if (handlers == null)
                return;
            if (_context != null && SynchronizationContext.Current != _context)
            {
                try { _context.Send(_ => CallHandlers(handlers, args), null); }
                catch (Exception ex) { Trace.WriteLine("SmartIrc4net: could not raise an event: " + ex.Message); }
                return;
            }
            CallHandlers(handlers, args);
        }

        private void CallHandlers(Delegate handlers, EventArgs args)
        {
            foreach (var handler in handlers.GetInvocationList())
            {
                try { handler.DynamicInvoke(this, args); }
                catch (Exception ex)
                {
                    Trace.WriteLine("SmartIrc4net: event handler failed: " + (ex.InnerException ?? ex));
                }
            }
        }

        private void HandleLine(string rawLine)
        {
            IrcMessageData data;
            try { data = new IrcMessageData(rawLine); }
            catch (Exception ex)
            {
                Trace.WriteLine("SmartIrc4net: could not parse line: " + ex.Message);
                return;
            }

            if (data.Command == "PING")
            {
                WriteLine("PONG :" + data.Message);
                Fire(OnRawMessage, new IrcEventArgs(data));
                return;
            }

            Action specific = Classify(data);
            Fire(OnRawMessage, new IrcEventArgs(data));
            specific?.Invoke();
        }

        /// <summary>
        /// Fills Channel/Type of <paramref name="data"/>, updates the client's own state and returns
        /// the raising of the specific events for the line (or null).
        /// </summary>
        private Action Classify(IrcMessageData data)
        {
            string who = data.Nick ?? "";
            string p0 = data.Param(0), p1 = data.Param(1), p2 = data.Param(2);

            switch (data.Command)
            {
                case "PONG":
                    return () => Fire(OnPong, new PongEventArgs(data));

                case "ERROR":
                    data.Type = ReceiveType.Error;
                    return () => Fire(OnError, new ErrorEventArgs(data));

                case "JOIN":
                {
                    data.Type = ReceiveType.Join;
                    data.Channel = p0;
                    if (IsMe(data.Nick) && p0 != null)
                        lock (_joinedChannels)
                            if (!_joinedChannels.Contains(p0, StringComparer.OrdinalIgnoreCase))
                                _joinedChannels.Add(p0);
                    return () => Fire(OnJoin, new JoinEventArgs(data, p0, who));
                }

                case "PART":
                    data.Type = ReceiveType.Part;
                    data.Channel = p0;
                    if (IsMe(data.Nick))
                        RemoveJoined(p0);
                    return () => Fire(OnPart, new PartEventArgs(data, p0, who, p1 ?? ""));

                case "QUIT":
                    data.Type = ReceiveType.Quit;
                    return () => Fire(OnQuit, new QuitEventArgs(data, who, p0 ?? ""));

                case "NICK":
                    data.Type = ReceiveType.NickChange;
                    if (IsMe(data.Nick) && !string.IsNullOrEmpty(p0))
                        Nickname = p0;
                    return () => Fire(OnNickChange, new NickChangeEventArgs(data, who, p0));

                case "KICK":
                {
                    data.Type = ReceiveType.Kick;
                    data.Channel = p0;
                    if (IsMe(p1))
                        RemoveJoined(p0);
                    string kicker = data.Nick ?? data.From ?? "";
                    return () => Fire(OnKick, new KickEventArgs(data, p0, kicker, p1, p2 ?? ""));
                }

                case "MODE":
                    if (!IsChannelName(p0))
                    {
                        data.Type = ReceiveType.UserModeChange;
                        return null;
                    }
                    data.Type = ReceiveType.ChannelModeChange;
                    data.Channel = p0;
                    return () => RaiseModeEvents(data, p0, who);

                case "TOPIC":
                    data.Type = ReceiveType.TopicChange;
                    data.Channel = p0;
                    return () => Fire(OnTopicChange, new TopicChangeEventArgs(data, p0, who, p1 ?? ""));

                case "INVITE":
                    data.Type = ReceiveType.Invite;
                    data.Channel = p1;
                    return () => Fire(OnInvite, new InviteEventArgs(data, p1, who));

                case "PRIVMSG":
                case "NOTICE":
                    return ClassifyMessage(data, p0, p1 ?? "", who);
            }

            if (data.ReplyCode != ReplyCode.Null)
                return ClassifyNumeric(data);
            return null;
        }

        private void RemoveJoined(string channel)
        {
            lock (_joinedChannels)
                _joinedChannels.RemoveAll(c => string.Equals(c, channel, StringComparison.OrdinalIgnoreCase));
        }

        private Action ClassifyMessage(IrcMessageData data, string target, string text, string who)
        {
            bool notice = data.Command == "NOTICE";
            string channel = target;
            // "@#chan" / "+#chan": a message to the channel's ops or voices.
            if (channel != null && channel.Length > 2 && "@+%~&".IndexOf(channel[0]) >= 0 && "#&!+".IndexOf(channel[1]) >= 0)
                channel = channel.Substring(1);

            bool isCtcp = text.Length > 1 && text[0] == '\x01';
            bool isAction = isCtcp && (text.StartsWith("\x01" + "ACTION ", StringComparison.Ordinal) || text.StartsWith("\x01" + "ACTION\x01", StringComparison.Ordinal));
            string actionText = null;
            if (isAction)
            {
                actionText = text.Length > 8 ? text.Substring(8) : "";
                if (actionText.EndsWith("\x01", StringComparison.Ordinal))
                    actionText = actionText.Substring(0, actionText.Length - 1);
            }

            if (IsChannelName(channel))
            {
                data.Channel = channel;
                if (notice)
                {
                    data.Type = ReceiveType.ChannelNotice;
                    return () => Fire(OnChannelNotice, new IrcEventArgs(data));
                }
                if (isAction)
                {
                    data.Type = ReceiveType.ChannelAction;
                    return () => Fire(OnChannelAction, new ActionEventArgs(data, who, actionText));
                }
                if (isCtcp)
                {
                    data.Type = ReceiveType.CtcpRequest;
                    return null;
                }
                data.Type = ReceiveType.ChannelMessage;
                return () => Fire(OnChannelMessage, new IrcEventArgs(data));
            }

            data.Channel = "";
            if (notice)
            {
                data.Type = ReceiveType.QueryNotice;
                return null;
            }
            if (isAction)
            {
                data.Type = ReceiveType.QueryAction;
                return () => Fire(OnQueryAction, new ActionEventArgs(data, who, actionText));
            }
            if (isCtcp)
            {
                data.Type = ReceiveType.CtcpRequest;
                return null;
            }
            data.Type = ReceiveType.QueryMessage;
            return () => Fire(OnQueryMessage, new IrcEventArgs(data));
        }

        private void RaiseModeEvents(IrcMessageData data, string channel, string who)
        {
            var changes = new List<ChannelModeChangeInfo>();
            int argIndex = 2;
            var action = ChannelModeChangeAction.Set;
            foreach (char c in data.Param(1) ?? "")
            {
                if (c == '+') { action = ChannelModeChangeAction.Set; continue; }
                if (c == '-') { action = ChannelModeChangeAction.Unset; continue; }
                bool takesParam = _prefixModes.IndexOf(c) >= 0 || _paramModes.IndexOf(c) >= 0
                                  || (action == ChannelModeChangeAction.Set && _setOnlyModes.IndexOf(c) >= 0);
                string parameter = takesParam ? data.Param(argIndex++) : null;
                changes.Add(new ChannelModeChangeInfo(action, c, parameter));
            }

            Fire(OnChannelModeChange, new ChannelModeChangeEventArgs(data, channel, changes));

            foreach (var m in changes)
            {
                bool set = m.Action == ChannelModeChangeAction.Set;
                switch (m.ModeChar)
                {
                    case 'o':
                        if (set) Fire(OnOp, new OpEventArgs(data, channel, who, m.Parameter));
                        else Fire(OnDeop, new DeopEventArgs(data, channel, who, m.Parameter));
                        break;
                    case 'v':
                        if (set) Fire(OnVoice, new VoiceEventArgs(data, channel, who, m.Parameter));
                        else Fire(OnDevoice, new DevoiceEventArgs(data, channel, who, m.Parameter));
                        break;
                    case 'b':
                        if (m.Parameter == null) break;
                        if (set) Fire(OnBan, new BanEventArgs(data, channel, who, m.Parameter));
                        else Fire(OnUnban, new UnbanEventArgs(data, channel, who, m.Parameter));
                        break;
                }
            }
        }

        private Action ClassifyNumeric(IrcMessageData data)
        {
            var p = data.Params;
            // Default channel: the first parameter after our nick that names a channel.
            for (int i = 1; i < p.Count; i++)
            {
                if (p[i].Length > 1 && (p[i][0] == '#' || p[i][0] == '&') && p[i].IndexOf(' ') < 0)
                {
                    data.Channel = p[i];
                    break;
                }
            }

            switch ((int)data.ReplyCode)
            {
                case 1:
                    data.Type = ReceiveType.Login;
                    if (!string.IsNullOrEmpty(data.Param(0)))
                        Nickname = data.Param(0);
                    return null;

                case 5:
                    ReadIsupport(p);
                    return null;

                case 332:
                {
                    data.Type = ReceiveType.Topic;
                    data.Channel = data.Param(1);
                    string topic = data.Param(2) ?? "";
                    return () => Fire(OnTopic, new TopicEventArgs(data, data.Channel, topic));
                }

                case 353:
                {
                    data.Type = ReceiveType.Name;
                    string channel = data.Param(2);
                    if (channel == null) return null;
                    data.Channel = channel;
                    if (!_names.TryGetValue(channel, out var list))
                        _names[channel] = list = new List<string>();
                    list.AddRange((data.Param(3) ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    return null;
                }

                case 366:
                {
                    data.Type = ReceiveType.Name;
                    string channel = data.Param(1);
                    if (channel == null) return null;
                    data.Channel = channel;
                    _names.TryGetValue(channel, out var list);
                    _names.Remove(channel);
                    string[] raw = list?.ToArray() ?? new string[0];
                    string[] plain = raw.Select(n => n.TrimStart(_prefixSymbols.ToCharArray())).ToArray();
                    return () => Fire(OnNames, new NamesEventArgs(data, channel, plain, raw));
                }

                case 322:
                {
                    data.Type = ReceiveType.List;
                    string topic = data.Param(3) ?? "";
                    int.TryParse(data.Param(2), out int users);
                    string mode = "";
                    if (topic.StartsWith("[+", StringComparison.Ordinal) && topic.IndexOf(']') > 0)
                        mode = topic.Substring(0, topic.IndexOf(']') + 1);
                    var info = new ChannelInfo { Channel = data.Param(1), UserCount = users, Topic = topic, Mode = mode };
                    data.Channel = info.Channel;
                    return () => Fire(OnList, new ListEventArgs(data, info));
                }

                case 352:
                {
                    data.Type = ReceiveType.Who;
                    // 352 me <channel> <user> <host> <server> <nick> <flags> :<hops> <realname>
                    string flags = data.Param(6) ?? "";
                    string last = data.Param(7) ?? "";
                    int sp = last.IndexOf(' ');
                    var info = new WhoInfo
                    {
                        Channel = data.Param(1),
                        Ident = data.Param(2),
                        Host = data.Param(3),
                        Server = data.Param(4),
                        Nick = data.Param(5),
                        IsAway = flags.IndexOf('G') >= 0,
                        IsIrcOp = flags.IndexOf('*') >= 0,
                        Realname = sp >= 0 ? last.Substring(sp + 1) : ""
                    };
                    data.Channel = info.Channel;
                    return () => Fire(OnWho, new WhoEventArgs(data, info));
                }
            }

            if ((int)data.ReplyCode >= 400 && (int)data.ReplyCode < 600)
                data.Type = ReceiveType.ErrorMessage;
            return null;
        }

        /// <summary>Reads PREFIX and CHANMODES from a 005 line so MODE parameters are counted right.</summary>
        private void ReadIsupport(IList<string> p)
        {
            foreach (string token in p)
            {
                if (token.StartsWith("PREFIX=(", StringComparison.Ordinal))
                {
                    int close = token.IndexOf(')');
                    if (close > 8)
                    {
                        _prefixModes = token.Substring(8, close - 8);
                        _prefixSymbols = token.Substring(close + 1);
                    }
                }
                else if (token.StartsWith("CHANMODES=", StringComparison.Ordinal))
                {
                    string[] groups = token.Substring(10).Split(',');
                    if (groups.Length >= 3)
                    {
                        _paramModes = groups[0] + groups[1];
                        _setOnlyModes = groups[2];
                    }
                }
            }
        }
    }
}
