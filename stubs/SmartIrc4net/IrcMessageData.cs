// Small working stand-in for the Meebey.SmartIrc4net library (not served by NuGet),
// written from this program's callers. One received IRC line, parsed.

using System;
using System.Collections.Generic;

namespace Meebey.SmartIrc4net
{
    /// <summary>A received IRC line and the fields taken from it.</summary>
    public class IrcMessageData
    {
        /// <summary>The line exactly as received, without CR/LF.</summary>
        public string RawMessage { get; }
        /// <summary>Trailing parameter; if there is none, the last middle parameter.</summary>
        public string Message { get; internal set; }
        /// <summary>The whole prefix without the leading ':'.</summary>
        public string From { get; }
        /// <summary>Nick of a user prefix; null for a server prefix.</summary>
        public string Nick { get; }
        public string Ident { get; }
        public string Host { get; }
        /// <summary>The channel the line refers to, or null; "" for private messages.</summary>
        public string Channel { get; internal set; }
        public ReceiveType Type { get; internal set; }
        /// <summary>The numeric for numeric lines, otherwise <see cref="ReplyCode.Null"/>.</summary>
        public ReplyCode ReplyCode { get; }

        /// <summary>The command word or numeric (upper case).</summary>
        internal string Command { get; }
        /// <summary>All parameters, the trailing one last.</summary>
        internal IList<string> Params { get; }
        internal bool HasTrailing { get; }

        public IrcMessageData(string rawMessage)
        {
            RawMessage = rawMessage ?? "";
            var parms = new List<string>();
            string line = RawMessage;
            int pos = 0;

            if (line.StartsWith(":", StringComparison.Ordinal))
            {
                int sp = line.IndexOf(' ');
                if (sp < 0) sp = line.Length;
                From = line.Substring(1, sp - 1);
                pos = sp;
            }

            string command = NextWord(line, ref pos);
            Command = (command ?? "").ToUpperInvariant();

            while (pos < line.Length)
            {
                while (pos < line.Length && line[pos] == ' ') pos++;
                if (pos >= line.Length) break;
                if (line[pos] == ':')
                {
                    parms.Add(line.Substring(pos + 1));
                    HasTrailing = true;
                    break;
                }
                parms.Add(NextWord(line, ref pos));
            }
            Params = parms.AsReadOnly();
            Message = parms.Count > 0 ? parms[parms.Count - 1] : null;

            if (From != null)
            {
                int bang = From.IndexOf('!');
                int at = From.IndexOf('@');
                if (bang >= 0 || at >= 0)
                {
                    int nickEnd = bang >= 0 ? bang : at;
                    Nick = From.Substring(0, nickEnd);
                    if (bang >= 0)
                        Ident = at > bang ? From.Substring(bang + 1, at - bang - 1) : From.Substring(bang + 1);
                    if (at >= 0)
                        Host = From.Substring(at + 1);
                }
                else if (From.IndexOf('.') < 0)
                {
                    Nick = From;
                }
            }

            if (Command.Length == 3 && int.TryParse(Command, out int numeric))
                ReplyCode = (ReplyCode)numeric;
            Type = ReceiveType.Unknown;
        }

        private static string NextWord(string line, ref int pos)
        {
            while (pos < line.Length && line[pos] == ' ') pos++;
            if (pos >= line.Length) return null;
            int sp = line.IndexOf(' ', pos);
            if (sp < 0) sp = line.Length;
            string word = line.Substring(pos, sp - pos);
            pos = sp;
            return word;
        }

        internal string Param(int index) => index < Params.Count ? Params[index] : null;

        public override string ToString() => RawMessage;
    }
}
