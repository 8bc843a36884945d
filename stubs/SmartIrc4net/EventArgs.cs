// Small working stand-in for the Meebey.SmartIrc4net library (not served by NuGet),
// written from this program's callers. Event delegates and event argument classes.

using System;
using System.Collections.Generic;

namespace Meebey.SmartIrc4net
{
    public delegate void IrcEventHandler(object sender, IrcEventArgs e);
    public delegate void ActionEventHandler(object sender, ActionEventArgs e);
    public delegate void ChannelModeChangeEventHandler(object sender, ChannelModeChangeEventArgs e);
    public delegate void OpEventHandler(object sender, OpEventArgs e);
    public delegate void DeopEventHandler(object sender, DeopEventArgs e);
    public delegate void VoiceEventHandler(object sender, VoiceEventArgs e);
    public delegate void DevoiceEventHandler(object sender, DevoiceEventArgs e);
    public delegate void BanEventHandler(object sender, BanEventArgs e);
    public delegate void UnbanEventHandler(object sender, UnbanEventArgs e);
    public delegate void NamesEventHandler(object sender, NamesEventArgs e);
    public delegate void JoinEventHandler(object sender, JoinEventArgs e);
    public delegate void PartEventHandler(object sender, PartEventArgs e);
    public delegate void QuitEventHandler(object sender, QuitEventArgs e);
    public delegate void KickEventHandler(object sender, KickEventArgs e);
    public delegate void NickChangeEventHandler(object sender, NickChangeEventArgs e);
    public delegate void TopicEventHandler(object sender, TopicEventArgs e);
    public delegate void TopicChangeEventHandler(object sender, TopicChangeEventArgs e);
    public delegate void InviteEventHandler(object sender, InviteEventArgs e);
    public delegate void WhoEventHandler(object sender, WhoEventArgs e);
    public delegate void ListEventHandler(object sender, ListEventArgs e);
    public delegate void PongEventHandler(object sender, PongEventArgs e);
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

    /// <summary>Base of all IRC event arguments: the received line.</summary>
    public class IrcEventArgs : EventArgs
    {
        public IrcMessageData Data { get; }
        public IrcEventArgs(IrcMessageData data) { Data = data; }
    }

    /// <summary>CTCP ACTION to a channel or to us.</summary>
    public class ActionEventArgs : IrcEventArgs
    {
        /// <summary>Nick of the sender.</summary>
        public string Who { get; }
        /// <summary>The action text without the CTCP wrapping.</summary>
        public string ActionMessage { get; }
        public ActionEventArgs(IrcMessageData data, string who, string actionMessage) : base(data)
        {
            Who = who;
            ActionMessage = actionMessage;
        }
    }

    /// <summary>One mode letter of a channel MODE line.</summary>
    public class ChannelModeChangeInfo
    {
        public ChannelModeChangeAction Action { get; }
        public char ModeChar { get; }
        /// <summary>The mode's parameter, or null when it has none.</summary>
        public string Parameter { get; }
        public ChannelModeChangeInfo(ChannelModeChangeAction action, char modeChar, string parameter)
        {
            Action = action;
            ModeChar = modeChar;
            Parameter = parameter;
        }
        public override string ToString() => (Action == ChannelModeChangeAction.Set ? "+" : "-") + ModeChar + (Parameter != null ? " " + Parameter : "");
    }

    public class ChannelModeChangeEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public List<ChannelModeChangeInfo> ModeChanges { get; }
        public ChannelModeChangeEventArgs(IrcMessageData data, string channel, List<ChannelModeChangeInfo> modeChanges) : base(data)
        {
            Channel = channel;
            ModeChanges = modeChanges;
        }
    }

    /// <summary>Common shape of +o/-o/+v/-v: the setter (Who, "" for a server) and the target (Whom).</summary>
    public abstract class ChannelUserModeEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Who { get; }
        public string Whom { get; }
        protected ChannelUserModeEventArgs(IrcMessageData data, string channel, string who, string whom) : base(data)
        {
            Channel = channel;
            Who = who;
            Whom = whom;
        }
    }

    public class OpEventArgs : ChannelUserModeEventArgs
    {
        public OpEventArgs(IrcMessageData data, string channel, string who, string whom) : base(data, channel, who, whom) { }
    }

    public class DeopEventArgs : ChannelUserModeEventArgs
    {
        public DeopEventArgs(IrcMessageData data, string channel, string who, string whom) : base(data, channel, who, whom) { }
    }

    public class VoiceEventArgs : ChannelUserModeEventArgs
    {
        public VoiceEventArgs(IrcMessageData data, string channel, string who, string whom) : base(data, channel, who, whom) { }
    }

    public class DevoiceEventArgs : ChannelUserModeEventArgs
    {
        public DevoiceEventArgs(IrcMessageData data, string channel, string who, string whom) : base(data, channel, who, whom) { }
    }

    public class BanEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Who { get; }
        public string Hostmask { get; }
        public BanEventArgs(IrcMessageData data, string channel, string who, string hostmask) : base(data)
        {
            Channel = channel;
            Who = who;
            Hostmask = hostmask;
        }
    }

    public class UnbanEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Who { get; }
        public string Hostmask { get; }
        public UnbanEventArgs(IrcMessageData data, string channel, string who, string hostmask) : base(data)
        {
            Channel = channel;
            Who = who;
            Hostmask = hostmask;
        }
    }

    public class NamesEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        /// <summary>Nicks without their status prefixes.</summary>
        public string[] UserList { get; }
        /// <summary>Nicks as the server sent them, with prefixes such as "@" or "+".</summary>
        public string[] RawUserList { get; }
        public NamesEventArgs(IrcMessageData data, string channel, string[] userList, string[] rawUserList) : base(data)
        {
            Channel = channel;
            UserList = userList;
            RawUserList = rawUserList;
        }
    }

    public class JoinEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Who { get; }
        public JoinEventArgs(IrcMessageData data, string channel, string who) : base(data)
        {
            Channel = channel;
            Who = who;
        }
    }

    public class PartEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Who { get; }
        public string PartMessage { get; }
        public PartEventArgs(IrcMessageData data, string channel, string who, string partMessage) : base(data)
        {
            Channel = channel;
            Who = who;
            PartMessage = partMessage;
        }
    }

    public class QuitEventArgs : IrcEventArgs
    {
        public string Who { get; }
        public string QuitMessage { get; }
        public QuitEventArgs(IrcMessageData data, string who, string quitMessage) : base(data)
        {
            Who = who;
            QuitMessage = quitMessage;
        }
    }

    public class KickEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        /// <summary>The kicker.</summary>
        public string Who { get; }
        /// <summary>The kicked nick.</summary>
        public string Whom { get; }
        public string KickReason { get; }
        public KickEventArgs(IrcMessageData data, string channel, string who, string whom, string kickReason) : base(data)
        {
            Channel = channel;
            Who = who;
            Whom = whom;
            KickReason = kickReason;
        }
    }

    public class NickChangeEventArgs : IrcEventArgs
    {
        public string OldNickname { get; }
        public string NewNickname { get; }
        public NickChangeEventArgs(IrcMessageData data, string oldNickname, string newNickname) : base(data)
        {
            OldNickname = oldNickname;
            NewNickname = newNickname;
        }
    }

    public class TopicEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Topic { get; }
        public TopicEventArgs(IrcMessageData data, string channel, string topic) : base(data)
        {
            Channel = channel;
            Topic = topic;
        }
    }

    public class TopicChangeEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        public string Who { get; }
        public string NewTopic { get; }
        public TopicChangeEventArgs(IrcMessageData data, string channel, string who, string newTopic) : base(data)
        {
            Channel = channel;
            Who = who;
            NewTopic = newTopic;
        }
    }

    public class InviteEventArgs : IrcEventArgs
    {
        public string Channel { get; }
        /// <summary>The inviter.</summary>
        public string Who { get; }
        public InviteEventArgs(IrcMessageData data, string channel, string who) : base(data)
        {
            Channel = channel;
            Who = who;
        }
    }

    /// <summary>One 352 WHO reply.</summary>
    public class WhoInfo
    {
        public string Channel { get; internal set; }
        public string Nick { get; internal set; }
        public string Ident { get; internal set; }
        public string Host { get; internal set; }
        public string Server { get; internal set; }
        public string Realname { get; internal set; }
        public bool IsAway { get; internal set; }
        public bool IsIrcOp { get; internal set; }
    }

    public class WhoEventArgs : IrcEventArgs
    {
        public WhoInfo WhoInfo { get; }
        public WhoEventArgs(IrcMessageData data, WhoInfo whoInfo) : base(data) { WhoInfo = whoInfo; }
    }

    /// <summary>One 322 LIST entry. Serves both <see cref="ListEventArgs.Channel"/> and <see cref="ListEventArgs.ListInfo"/>.</summary>
    public class ChannelInfo
    {
        /// <summary>The channel name.</summary>
        public string Channel { get; internal set; }
        /// <summary>The channel name (same as <see cref="Channel"/>).</summary>
        public string Name => Channel;
        public int UserCount { get; internal set; }
        /// <summary>The topic text as sent, including a leading "[+modes] " if the server sends one.</summary>
        public string Topic { get; internal set; }
        /// <summary>The "[+modes]" prefix of the topic if present, otherwise "".</summary>
        public string Mode { get; internal set; }
    }

    public class ListEventArgs : IrcEventArgs
    {
        public ChannelInfo Channel { get; }
        public ChannelInfo ListInfo => Channel;
        public ListEventArgs(IrcMessageData data, ChannelInfo info) : base(data) { Channel = info; }
    }

    public class PongEventArgs : IrcEventArgs
    {
        public PongEventArgs(IrcMessageData data) : base(data) { }
    }

    public class ErrorEventArgs : IrcEventArgs
    {
        public ErrorEventArgs(IrcMessageData data) : base(data) { }
    }
}
