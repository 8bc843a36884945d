/*
 * Turns IRC events (channel text, kicks, bans, unbans, op, deop, voice, devoice, private messages
 * and WHO replies) into timestamped "HH:mm" lines. The lines go into the channel's RichTextBox
 * from channelRichTextBoxes and into StatusTextBox, through AppendText and DecodeAndDisplayColors.
 * Every handler runs its body through Invoke, so all control access happens on the form's UI
 * thread, and the calling thread waits until it finishes. The handlers share the nick and myMask
 * fields, the per-channel OP, deOP, Voice and deVoice flags, privateChatForms and
 * GlobalModule.ignoreList. All handlers except the WHO one wrap their body in a try with an empty
 * catch, so an error stops the rest of that one event's output without any notice.
 */
using Mini_CalreRel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Writes an incoming channel line into that channel's box, which is looked up by
        /// e.Data.Channel and not by the tab being viewed.
        /// </summary>
        internal void Irc_OnChannelMessage(object sender, IrcEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    TabPage selectedTab = TabControl1.SelectedTab;
                    // The box is fetched before the selected-tab check, so the lookup runs even
                    // when nothing gets written.
                    RichTextBox channelBox = channelRichTextBoxes[e.Data.Channel];
                    // Text is appended only while some tab is selected, but it need not be this
                    // channel's tab.
                    if (selectedTab != null)
                    {
                        string message = e.Data.Message;
                        // The whole message is kept as the displayed text.
                        string text = message;
                        string time = DateTime.Now.ToString("HH:mm");
                        // SuspendLayout and ResumeLayout bracket the three appends (time, nick
                        // label, decoded message) so they land as one update.
                        channelBox.SuspendLayout();
                        AppendText(channelBox, string.Format("{0} ", time), Color.DimGray, false);
                        AppendText(channelBox, string.Format("* {0} dice: ", e.Data.Nick), Color.Navy, false);
                        // The message goes through DecodeAndDisplayColors rather than AppendText,
                        // so its colour codes are rendered instead of shown raw; the newline is
                        // joined before decoding.
                        DecodeAndDisplayColors(string.Format("{0}{1}", text, Environment.NewLine), channelBox);
                        // Moves the caret after the new text, so the next selection-based append
                        // starts at the end.
                        channelBox.SelectionStart = channelBox.TextLength;
                        channelBox.ResumeLayout();
                        HighlightTab(e.Data.Channel);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Shows a kick in the channel box and, when the kicked user or the kicker is you, also
        /// reports it in StatusTextBox.
        /// </summary>
        internal void Irc_OnKick(object sender, KickEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    // Kicks in a channel that has no box are ignored completely, including the
                    // user-list update.
                    if (channelRichTextBoxes.ContainsKey(e.Channel))
                    {
                        RichTextBox channelBox = channelRichTextBoxes[e.Channel];
                        string time = DateTime.Now.ToString("HH:mm");
                        // The visible kick line uses e.Whom as received, so any prefix still
                        // shows; the stripped name is used only from the removal onward.
                        string kickLine = string.Format("{0}     <== {1} ha sido expulsado del canal por {2}.", time, e.Whom, e.Who);
                        string reason = string.Format("{0}", e.KickReason);
                        string kicked = e.Whom;
                        string channel = e.Data.Channel;
                        string kicker = e.Who;
                        AppendText(channelBox, string.Format("{0}{1}", kickLine, "\r\n"), Color.Crimson, false);
                        // Only one leading "+" or "@" is removed, so "@Pepe" becomes "Pepe" before
                        // it is looked up in the user list and compared with nick; "%" is not
                        // stripped here.
                        if (kicked.StartsWith("+") || kicked.StartsWith("@"))
                        {
                            kicked = kicked.Substring(1);
                        }
                        RemoveUserFromListBox(e.Channel, kicked);
                        // Only a kicked name equal to nick, ignoring case, counts as you.
                        if (string.Compare(kicked, nick, true) == 0)
                        {
                            AppendText(StatusTextBox, string.Format("{0}{1} - Has sido expulsado del canal ", "\r\n", time), Color.Black, false);
                            AppendText(StatusTextBox, e.Channel, Color.Black, true);
                            AppendText(StatusTextBox, " por ", Color.Black, false);
                            AppendText(StatusTextBox, e.Who, Color.Black, true);
                            AppendText(StatusTextBox, " - [", Color.Black, false);
                            AppendText(StatusTextBox, "Razón: ", Color.Black, true);
                            DecodeAndDisplayColors(reason, StatusTextBox);
                            AppendText(StatusTextBox, "]\r\n", Color.Black, false);
                            // The channel is closed before index 0 is selected, so the view moves
                            // off the tab that was just removed.
                            CloseChannel(e.Channel);
                            TabControl1.SelectedIndex = 0;
                        }
                        // This check is separate from the one above, so if you kick yourself both
                        // blocks run, and the second status message is written after the channel
                        // has already been closed.
                        if (string.Compare(kicker, nick, true) == 0)
                        {
                            AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has Expulsado (+k) a "), Color.Black, false);
                            AppendText(StatusTextBox, kicked, Color.Black, true);
                            AppendText(StatusTextBox, " del canal ", Color.Black, false);
                            AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Announces a +b mode. It always writes to the channel box when one exists, and it adds a
        /// status note when the mask seems to target you.
        /// </summary>
        internal void Irc_OnBan(object sender, BanEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    string channel = e.Data.Channel;
                    // For this event the message text is treated as the ban mask.
                    string target = e.Data.Message;
                    string setter = e.Who;
                    string time = DateTime.Now.ToString("HH:mm");
                    // An empty setter, such as a mode set by the server, is shown as "IRC-Hispano"
                    // in the channel line.
                    if (string.IsNullOrEmpty(setter))
                    {
                        setter = "IRC-Hispano";
                    }
                    string banLine;
                    // Both tests are case-sensitive substring checks, and only nick is
                    // lower-cased. With nick "Pepe", the mask "pepe!*@*" matches, and so does any
                    // mask containing myMask, but "Pepe!*@*" fails the second test.
                    if (target.Contains(myMask) || target.Contains(nick.ToLower()))
                    {
                        banLine = string.Format("{0}     *** {1} te ha baneado [+b] en este canal.", time, setter);
                        AppendText(StatusTextBox, string.Format("{0}{1} - Has sido baneado en el canal ", "\r\n", time), Color.Black, false);
                        AppendText(StatusTextBox, channel, Color.Black, true);
                        AppendText(StatusTextBox, " por ", Color.Black, false);
                        // The status line uses e.Who directly, not the setter with the fallback
                        // applied, so a server ban shows an empty name there.
                        AppendText(StatusTextBox, string.Concat(e.Who, "\r\n"), Color.Black, true);
                    }
                    else
                    {
                        banLine = string.Format("{0}     <== {1} pone modo [+b {2}].", time, setter, target);
                    }
                    // The status note above is written even when the channel has no box; only the
                    // channel line depends on this check.
                    if (channelRichTextBoxes.ContainsKey(channel))
                    {
                        RichTextBox channelBox = channelRichTextBoxes[channel];
                        AppendText(channelBox, string.Format("{0}{1}", banLine, Environment.NewLine), Color.Crimson, false);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Announces a -b mode. It writes to the status and channel boxes depending on who was
        /// unbanned and who did it, then clears the unbanned nick from the ignore list.
        /// </summary>
        internal void Irc_OnUnban(object sender, UnbanEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    string channel = e.Data.Channel;
                    string target = e.Data.Message;
                    string time = DateTime.Now.ToString("HH:mm");
                    string setter = e.Data.Nick;
                    // InicializarCanal is called for e.Data.Channel, while the channel box below
                    // is picked by e.Channel.
                    InicializarCanal(channel);
                    string unbanChannel = e.Channel;
                    // Here the match runs against e.Hostmask and myMask only; nick is not checked,
                    // unlike the ban handler.
                    if (e.Hostmask.Contains(myMask))
                    {
                        AppendText(StatusTextBox, string.Format("{0}{1} - Has sido desbaneado del canal ", "\r\n", time), Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(e.Channel, "\r\n"), Color.Black, true);
                    }
                    TabPage selectedTab = TabControl1.SelectedTab;
                    // The channel line and your own "Has desbaneado" status note appear only while
                    // some tab is selected.
                    if (selectedTab != null)
                    {
                        RichTextBox channelBox = channelRichTextBoxes[unbanChannel];
                        // The setter is e.Data.Nick, compared with nick ignoring case. When it is
                        // you, the status box and the channel box each get a line.
                        if (string.Compare(setter, nick, true) == 0)
                        {
                            AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has desbaneado (-b) a "), Color.Black, false);
                            AppendText(StatusTextBox, target, Color.Black, true);
                            AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                            AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                            AppendText(channelBox, string.Concat(time, "     *** Has desbaneado (-b) a ", target, "\r\n"), Color.Crimson, false);
                        }
                        else
                        {
                            string who = e.Who;
                            if (string.IsNullOrEmpty(who))
                            {
                                // With no e.Who the line reads "Se ha desbaneado (-b) a ...", an
                                // impersonal form with no actor.
                                who = "Se";
                            }
                            AppendText(channelBox, string.Concat(new string[] { time, "     *** ", who, " ha desbaneado (-b) a ", target, "\r\n" }), Color.Crimson, false);
                        }
                    }
                    // Takes the nick part of a nick!user@host mask. "Pepe!*@*" gives "Pepe", which
                    // is taken off GlobalModule.ignoreList, while a mask like "*@host" without '!'
                    // leaves the list unchanged. This step runs whether or not a tab is selected.
                    int bangIndex = target.IndexOf('!');
                    if (bangIndex != -1)
                    {
                        string unbannedNick = target.Substring(0, bangIndex);
                        GlobalModule.ignoreList.Remove(unbannedNick);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Reports a +o mode in StatusTextBox and keeps the per-channel OP and deOP flags in step
        /// for your own nick.
        /// </summary>
        internal void Irc_OnOp(object sender, IrcEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    string channel = e.Data.Channel;
                    string target = e.Data.Message;
                    string time = DateTime.Now.ToString("HH:mm");
                    string setter = e.Data.Nick;
                    // InicializarCanal(channel) is called before OP and deOP are indexed by
                    // channel below.
                    InicializarCanal(channel);
                    if (string.IsNullOrEmpty(setter))
                    {
                        setter = "IRC-Hispano";
                    }
                    // OP[channel] suppresses repeats: once you are recorded as op, a second +o on
                    // you is not announced until a deop sets it back to false. Clearing deOP lets
                    // the next deop be announced. Matching is a case-sensitive substring test, so
                    // nick "Ana" also matches the target "Anabel".
                    if (target.Contains(nick) && !OP[channel])
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " te ha dado OP (@) en ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                        OP[channel] = true;
                        deOP[channel] = false;
                    }
                    // This is independent of the branches around it. When you, as "Ana", op
                    // "Luis", both the "Has dado OP" line here and the third-person line below are
                    // written.
                    if (string.Compare(setter, nick, true) == 0)
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has dado OP (@) a "), Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                    // UpdateUsers runs between the self checks and the third-person message, for
                    // every target.
                    UpdateUsers(channel, target);
                    if (!target.Contains(nick))
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " ha dado OP (@) a ", Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Mirrors the op handler for -o: deOP[channel] blocks repeat notices about losing op, and
        /// setting OP to false lets a later +o be announced again.
        /// </summary>
        internal void Irc_OnDeop(object sender, IrcEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    string channel = e.Data.Channel;
                    string target = e.Data.Message;
                    string time = DateTime.Now.ToString("HH:mm");
                    string setter = e.Data.Nick;
                    InicializarCanal(channel);
                    if (string.IsNullOrEmpty(setter))
                    {
                        setter = "IRC-Hispano";
                    }
                    // Same case-sensitive substring rule as the op handler. The status line is
                    // written once per change of the flag, not once per event.
                    if (target.Contains(nick) && !deOP[channel])
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " te ha quitado OP (@) en ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                        deOP[channel] = true;
                        OP[channel] = false;
                    }
                    // If you deop yourself, the target contains nick and you are the setter, so
                    // the "te ha quitado" notice (on its first time) and the "Has quitado" line
                    // can both appear.
                    if (string.Compare(setter, nick, true) == 0)
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has quitado el OP (@) a "), Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                    UpdateUsers(channel, target);
                    if (!target.Contains(nick))
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " ha quitado el OP (@) a ", Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Mirrors the op handler for +v, using the Voice and deVoice flags instead of OP and deOP.
        /// </summary>
        internal void Irc_OnVoice(object sender, IrcEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    string channel = e.Data.Channel;
                    string target = e.Data.Message;
                    string time = DateTime.Now.ToString("HH:mm");
                    string setter = e.Data.Nick;
                    InicializarCanal(channel);
                    if (string.IsNullOrEmpty(setter))
                    {
                        setter = "IRC-Hispano";
                    }
                    // Voice[channel] prevents a repeated "te ha dado VOZ" line; clearing deVoice
                    // lets the next devoice be announced.
                    if (target.Contains(nick) && !Voice[channel])
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " te ha dado VOZ (+) en ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                        Voice[channel] = true;
                        deVoice[channel] = false;
                    }
                    if (string.Compare(setter, nick, true) == 0)
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has dado VOZ (+) a "), Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                    UpdateUsers(channel, target);
                    if (!target.Contains(nick))
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " ha dado VOZ (+v) a ", Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Mirrors the voice handler for -v, with one difference in the nesting of the self-setter
        /// check.
        /// </summary>
        internal void Irc_OnDevoice(object sender, IrcEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    string channel = e.Data.Channel;
                    string target = e.Data.Message;
                    string time = DateTime.Now.ToString("HH:mm");
                    string setter = e.Data.Nick;
                    InicializarCanal(channel);
                    if (string.IsNullOrEmpty(setter))
                    {
                        setter = "IRC-Hispano";
                    }
                    // Unlike op, deop and voice, the "Has quitado la VOZ" check sits inside this
                    // target test. So when "Ana" devoices "Luis", only the third-person line below
                    // is written, and the own-action line appears only when the target contains
                    // your nick.
                    if (target.Contains(nick))
                    {
                        // deVoice[channel] keeps repeated devoices of you from adding more lines
                        // until a +v resets it.
                        if (!deVoice[channel])
                        {
                            AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                            AppendText(StatusTextBox, setter, Color.Black, true);
                            AppendText(StatusTextBox, " te ha quitado la VOZ (+) en ", Color.Black, false);
                            AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                            deVoice[channel] = true;
                            Voice[channel] = false;
                        }
                        if (string.Compare(setter, nick, true) == 0)
                        {
                            AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has quitado la VOZ (+) a "), Color.Black, false);
                            AppendText(StatusTextBox, target, Color.Black, true);
                            AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                            AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                        }
                    }
                    UpdateUsers(channel, target);
                    if (!target.Contains(nick))
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", time, " - "), Color.Black, false);
                        AppendText(StatusTextBox, setter, Color.Black, true);
                        AppendText(StatusTextBox, " ha quitado la VOZ (-v) a ", Color.Black, false);
                        AppendText(StatusTextBox, target, Color.Black, true);
                        AppendText(StatusTextBox, " en el canal ", Color.Black, false);
                        AppendText(StatusTextBox, string.Concat(channel, "\r\n"), Color.Black, true);
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Sends a private message to a per-nick chat window, creating one if needed. Focus moves
        /// to it only when the current channel's input box is empty.
        /// </summary>
        internal void Irc_OnQueryMessage(object sender, IrcEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                string time = DateTime.Now.ToString("HH:mm");
                try
                {
                    string fromNick = e.Data.Nick;
                    string message = e.Data.Message;
                    // One leading "@", "+" or "%" is removed, so "@Pepe" is handled as "Pepe";
                    // only that stripped name keys the windows.
                    string queryNick = !(fromNick.StartsWith("@") || fromNick.StartsWith("+") || fromNick.StartsWith("%")) ? fromNick : fromNick.Substring(1);
                    TextBox inputBox = null;
                    TabPage selectedTab = TabControl1.SelectedTab;
                    if (selectedTab != null)
                    {
                        // The selected tab's caption is used as the key into channelTextBoxes.
                        // Tabs without an entry leave inputBox null, and then focus is never
                        // taken.
                        string tabName = selectedTab.Text;
                        if (channelTextBoxes.ContainsKey(tabName))
                        {
                            inputBox = channelTextBoxes[tabName];
                        }
                        else
                        {
                            inputBox = null;
                        }
                    }
                    // The FormClosed handler locks the same dictionary, so a window's removal and
                    // a new message for it are not applied at once.
                    lock (privateChatForms)
                    {
                        // The ignore check uses the unstripped nick, and messages from "CHaN" in
                        // any letter case are dropped. Dropped messages leave no status note
                        // either.
                        if (!GlobalModule.ignoreList.Contains(fromNick) && string.Compare(queryNick, "CHaN", true) != 0)
                        {
                            // An entry whose form was disposed without being removed falls to the
                            // else branch and is replaced by a new window.
                            if (privateChatForms.ContainsKey(queryNick) && !privateChatForms[queryNick].IsDisposed)
                            {
                                privateChatForms[queryNick].AddMessage(message);
                                // The window is raised only if the user is not typing in the
                                // channel box and privFocus is false, so an incoming private
                                // message does not interrupt typing.
                                if (inputBox != null && string.IsNullOrEmpty(inputBox.Text) && !privFocus)
                                {
                                    privateChatForms[queryNick].BringToFront();
                                    privateChatForms[queryNick].txtSendMessage.Focus();
                                }
                            }
                            else
                            {
                                // The zoom is copied from whichever box the dictionary enumerates
                                // first, or from the status box when no channel box exists.
                                privado chatForm = new privado(queryNick, irc, this, channelRichTextBoxes.Count > 0 ? channelRichTextBoxes.Values.First().ZoomFactor : StatusTextBox.ZoomFactor);
                                // Removing the entry on close means the next message from this
                                // nick opens a fresh window instead of reusing a closed one.
                                chatForm.FormClosed += (s, args) =>
                                {
                                    lock (privateChatForms)
                                    {
                                        privateChatForms.Remove(queryNick);
                                    }
                                };
                                chatForm.Show();
                                chatForm.AddMessage(message);
                                // The form is shown and given its first message before it is
                                // stored. Any earlier entry under this key is overwritten.
                                privateChatForms[queryNick] = chatForm;
                                if (inputBox != null && string.IsNullOrEmpty(inputBox.Text) && !privFocus)
                                {
                                    privateChatForms[queryNick].BringToFront();
                                    privateChatForms[queryNick].txtSendMessage.Focus();
                                }
                            }
                            // The status font is reset to regular so the note below does not take
                            // on a bold style left from an earlier append.
                            StatusTextBox.SelectionFont = new Font(StatusTextBox.Font, FontStyle.Regular);
                            AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has recibido un privado de "), Color.Black, false);
                            AppendText(StatusTextBox, string.Concat(queryNick, "\r\n"), Color.Black, true);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Prints a WHO reply as an info block in StatusTextBox and then selects tab index 0. It
        /// has no try/catch, unlike the other handlers.
        /// </summary>
        internal void Irc_OnWho(object sender, Meebey.SmartIrc4net.WhoEventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                string time = DateTime.Now.ToString("HH:mm");
                AppendText(StatusTextBox, string.Concat("\r\n", time, " - Has solicitado información sobre el nick "), Color.Black, false);
                AppendText(StatusTextBox, string.Concat(e.WhoInfo.Nick, "\r\n"), Color.Black, true);
                // isReg is a field that is rewritten here and keeps its new value: null or empty
                // becomes "No" and any other text becomes "Si". On a later call the earlier "No"
                // is non-empty, so it shows "Si".
                if (string.IsNullOrEmpty(isReg))
                {
                    isReg = "No";
                }
                else
                {
                    isReg = "Si";
                }
                // An empty channels field is shown as "Ocultos"; the replacement is stored back
                // into the field.
                if (string.IsNullOrEmpty(channels))
                {
                    channels = "Ocultos";
                }
                // These lines use the RichTextBox's own AppendText with the current selection
                // style. Only the real name and the ident@host lines go through
                // DecodeAndDisplayColors, so colour codes in them are rendered.
                StatusTextBox.AppendText("\r\n== Info ======================================\r\n");
                StatusTextBox.AppendText(string.Concat("-> Nick: ", e.WhoInfo.Nick, "\r\n"));
                DecodeAndDisplayColors(string.Concat("-> Nombre: ", e.WhoInfo.Realname, "\r\n"), StatusTextBox);
                DecodeAndDisplayColors(string.Concat(new string[] { "-> Hostname: ", e.WhoInfo.Ident, "@", e.WhoInfo.Host, "\r\n" }), StatusTextBox);
                StatusTextBox.AppendText(string.Concat("-> Canales: ", channels, "\r\n"));
                StatusTextBox.AppendText(string.Concat("-> Registrado: ", isReg, "\r\n"));
                StatusTextBox.AppendText(string.Concat("-> Servidor: ", e.WhoInfo.Server, "\r\n"));
                // The IRCop and away values are printed with bool.ToString, so they read "True" or
                // "False".
                StatusTextBox.AppendText(string.Concat("-> IRCop: ", e.WhoInfo.IsIrcOp.ToString(), "\r\n"));
                StatusTextBox.AppendText(string.Concat("-> Ausente: ", e.WhoInfo.IsAway.ToString(), "\r\n"));
                StatusTextBox.AppendText("==============================================\r\n");
                TabControl1.SelectedIndex = 0;
            });
        }
    }
}
