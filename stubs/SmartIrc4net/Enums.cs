// Small working stand-in for the Meebey.SmartIrc4net library (not served by NuGet),
// written from this program's callers. Enumerations used by the program.

namespace Meebey.SmartIrc4net
{
    /// <summary>Kind of text sent by <see cref="IrcClient.SendMessage"/>.</summary>
    public enum SendType
    {
        Message,
        Action,
        Notice
    }

    /// <summary>Send priority. Lines are written at once, so the value only documents intent.</summary>
    public enum Priority
    {
        Low,
        Medium,
        High,
        Critical
    }

    /// <summary>What kind of line <see cref="IrcMessageData"/> holds.</summary>
    public enum ReceiveType
    {
        Unknown,
        Login,
        Info,
        Error,
        Join,
        Part,
        Quit,
        Kick,
        Invite,
        NickChange,
        TopicChange,
        Topic,
        Name,
        List,
        Who,
        ChannelModeChange,
        UserModeChange,
        ChannelMessage,
        ChannelAction,
        ChannelNotice,
        QueryMessage,
        QueryAction,
        QueryNotice,
        CtcpRequest,
        ErrorMessage
    }

    /// <summary>IRC numeric replies; the value is the numeric itself. Numerics without a name are cast.</summary>
    public enum ReplyCode
    {
        Null = 0,
        Welcome = 1,
        YourHost = 2,
        Created = 3,
        MyInfo = 4,
        Bounce = 5,
        UserHost = 302,
        Away = 301,
        UnAway = 305,
        NowAway = 306,
        WhoIsRegistered = 307,
        WhoIsUser = 311,
        WhoIsServer = 312,
        WhoIsOperator = 313,
        WhoWasUser = 314,
        EndOfWho = 315,
        WhoIsIdle = 317,
        EndOfWhoIs = 318,
        WhoIsChannels = 319,
        ListStart = 321,
        List = 322,
        ListEnd = 323,
        ChannelModeIs = 324,
        ChannelCreationTime = 329,
        NoTopic = 331,
        Topic = 332,
        TopicSetBy = 333,
        Inviting = 341,
        WhoReply = 352,
        NamesReply = 353,
        EndOfNames = 366,
        Banlist = 367,
        EndOfBanList = 368,
        EndOfWhoWas = 369,
        Motd = 372,
        MotdStart = 375,
        EndOfMotd = 376,
        Time = 391,
        DisplayedHost = 396,
        ErrorNoSuchNickname = 401,
        ErrorNoSuchChannel = 403,
        ErrorCannotSendToChannel = 404,
        ErrorWasNoSuchNickname = 406,
        ErrorUnknownCommand = 421,
        ErrorNoMotd = 422,
        ErrorErroneusNickname = 432,
        ErrorNicknameInUse = 433,
        ErrorUnavailableResource = 437,
        ErrorUserOnChannel = 443,
        ErrorNeedMoreParams = 461,
        ErrorPasswordMismatch = 464,
        ErrorYouAreBannedCreep = 465,
        ErrorChannelIsFull = 471,
        ErrorInviteOnlyChannel = 473,
        ErrorBannedFromChannel = 474,
        ErrorBadChannelKey = 475,
        ErrorNeedReggedNick = 477,
        ErrorChannelOpPrivilegesNeeded = 482
    }

    /// <summary>Direction of one channel mode change.</summary>
    public enum ChannelModeChangeAction
    {
        Set,
        Unset
    }
}
