using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MiniCalreRel.Tests
{
    /// <summary>
    /// A second IRC user on a plain socket, for tests: registers with NICK/USER, sends raw lines,
    /// answers PING, and waits (always with a timeout) for received lines matching a predicate.
    /// </summary>
    public sealed class RawIrcUser : IDisposable
    {
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(10);

        private readonly TcpClient _tcp;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();
        private readonly List<string> _lines = new List<string>();
        private readonly Thread _reader;
        private int _cursor;
        private volatile bool _closed;

        public string Nick { get; }

        /// <summary>Connects to host:port and registers; returns after the server's 001 welcome.</summary>
        public RawIrcUser(string nick, string host = NgircdFixture.Host, int port = NgircdFixture.Port)
        {
            Nick = nick;
            _tcp = new TcpClient(host.Contains(":") ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork) { NoDelay = true };
            _tcp.Connect(host, port);
            _stream = _tcp.GetStream();
            _reader = new Thread(ReadLoop) { IsBackground = true, Name = "RawIrcUser " + nick };
            _reader.Start();
            Send("NICK " + nick);
            Send("USER " + nick + " 0 * :raw test user");
            WaitFor(l => Command(l) == "001");
        }

        /// <summary>All lines received so far.</summary>
        public string[] Lines
        {
            get { lock (_lines) return _lines.ToArray(); }
        }

        public bool IsClosed => _closed;

        public void Send(string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            lock (_writeLock)
            {
                _stream.Write(bytes, 0, bytes.Length);
                _stream.Flush();
            }
        }

        /// <summary>
        /// Waits for the next line (after the last matched one) that satisfies <paramref name="match"/>
        /// and returns it; throws TimeoutException when none arrives in time.
        /// </summary>
        public string WaitFor(Func<string, bool> match, TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? DefaultTimeout);
            lock (_lines)
            {
                while (true)
                {
                    for (int i = _cursor; i < _lines.Count; i++)
                    {
                        if (match(_lines[i]))
                        {
                            _cursor = i + 1;
                            return _lines[i];
                        }
                    }
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || _closed)
                        throw new TimeoutException("RawIrcUser " + Nick + ": no matching line" + (_closed ? " (connection closed)" : "")
                                                   + ". Received:\n" + string.Join("\n", _lines));
                    Monitor.Wait(_lines, left);
                }
            }
        }

        /// <summary>Joins a channel and waits for the end of its NAMES list.</summary>
        public void Join(string channel)
        {
            Send("JOIN " + channel);
            WaitFor(l => Command(l) == "366" && l.Contains(" " + channel + " "));
        }

        /// <summary>The command word or numeric of a raw line.</summary>
        public static string Command(string line)
        {
            string[] parts = line.Split(' ');
            int i = line.StartsWith(":") ? 1 : 0;
            return parts.Length > i ? parts[i] : "";
        }

        private void ReadLoop()
        {
            try
            {
                using (var reader = new StreamReader(_stream, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith("PING ", StringComparison.Ordinal))
                            Send("PONG " + line.Substring(5));
                        lock (_lines)
                        {
                            _lines.Add(line);
                            Monitor.PulseAll(_lines);
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                _closed = true;
                lock (_lines) Monitor.PulseAll(_lines);
            }
        }

        public void Dispose()
        {
            try { if (!_closed) Send("QUIT :bye"); } catch (Exception) { }
            try { _tcp.Close(); } catch (Exception) { }
            _reader.Join(2000);
        }
    }
}
