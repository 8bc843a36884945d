/*
 * Turns SmartIrc4net part, quit, nick-change, join, names, who, channel-message and unban events
 * into updates of the per-channel user lists, channel text boxes, private chat windows and the
 * status box. Three dictionaries keyed by channel or nick (channelListBoxes, channelRichTextBoxes,
 * privateChatForms) are shared by all the handlers, and most steps look a channel up in them
 * before touching its controls. User-list entries may carry a single "@" or "+" prefix, so removal
 * and renaming try the prefixed and bare forms. Some paths route their UI writes through
 * Invoke-based helpers; most handlers catch and discard any exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1
    {
        /// <summary>
        /// Notes our own departure in the status box, then drops the nick from the channel list in
        /// every case; the channel line is written only while CheckBox2 is checked and the channel
        /// has a text box.
        /// </summary>
        private void Irc_OnPart(object sender, PartEventArgs e)
        {
            try
            {
                string chan = e.Data.Channel;
                // A part event without a channel name is ignored before any lookup.
                if (string.IsNullOrEmpty(chan))
                    return;

                string localTime = DateTime.Now.ToString("HH:mm");

                // A case-insensitive comparison against the current nick picks out our own
                // departure.
                if (Operators.CompareString(e.Data.Nick, nick, true) == 0)
                {
                    AppendText(StatusTextBox, "\r\n" + localTime + " - Has salido del canal ", Color.Black);
                    AppendText(StatusTextBox, e.Data.Channel + "\r\n", Color.Black, true);
                }

                // Removal tries "@nick", then "+nick", then the bare nick, so the entry goes
                // whatever its prefix.
                RemoveUserFromListBox(chan, e.Data.Nick);

                string text = $"{localTime}     <== {e.Data.Nick} ha salido del canal.\r\n";

                // The part line is printed only when CheckBox2 is checked and the channel still
                // has a text box.
                if (CheckBox2.Checked && channelRichTextBoxes.TryGetValue(chan, out RichTextBox rtb))
                {
                    AppendTextBuffered(rtb, text, Color.Firebrick);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A quit affects every channel, so each list holding the nick in any of its three forms
        /// has it removed, and the quit line goes to that channel's box. Afterwards any private
        /// chat with the user is told of the quit.
        /// </summary>
        private void Irc_OnQuit(object sender, QuitEventArgs e)
        {
            try
            {
                string localTime = DateTime.Now.ToString("HH:mm");
                string text = $"{localTime}     <== {e.Data.Nick} ha abandonado el servidor.\r\n";

                // Iterates over a snapshot of the keys (ToList), so the dictionary is not
                // enumerated directly while the loop runs.
                foreach (string channel in channelListBoxes.Keys.ToList())
                {
                    var listBox = channelListBoxes[channel];
                    // Items.Contains is an exact match, so all three spellings are tested; a
                    // channel where the user is not listed gets no line.
                    if (listBox.Items.Contains($"@{e.Data.Nick}") ||
                        listBox.Items.Contains($"+{e.Data.Nick}") ||
                        listBox.Items.Contains(e.Data.Nick))
                    {
                        RemoveUserFromListBox(channel, e.Data.Nick);

                        if (CheckBox2.Checked && channelRichTextBoxes.TryGetValue(channel, out RichTextBox rtb))
                        {
                            AppendTextBuffered(rtb, text, Color.DarkRed);
                        }
                    }
                }

                // Gestión privada
                string userName = e.Who;
                string opPrefix = "@" + userName;
                string voicePrefix = "+" + userName;

                // The window is looked up under the bare nick and under its "@" and "+" forms.
                if (privateChatForms.ContainsKey(userName) ||
                    privateChatForms.ContainsKey(opPrefix) ||
                    privateChatForms.ContainsKey(voicePrefix))
                {
                    privateChatForms[userName].RichTextBox1.SelectionColor = Color.Black;
                    privateChatForms[userName].RichTextBox1.AppendText(localTime + "     ***El usuario ");

                    AppendText(privateChatForms[userName].RichTextBox1, userName, Color.Black, true);
                    AppendText(privateChatForms[userName].RichTextBox1, "", Color.Black);

                    privateChatForms[userName].RichTextBox1.AppendText(" ha abandonado el servidor\r\n");

                    // Clears the nick's entry in shownReconnectMessage once the quit has been
                    // written to the private window.
                    shownReconnectMessage.Remove(userName);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void RemoveUserFromListBox(string channel, string user)
        {
            if (!channelListBoxes.TryGetValue(channel, out ListBox listBox)) return;

            // FindStringExact ignores case, so "@Bob" also matches a list item "@bob".
            int index = listBox.FindStringExact($"@{user}");
            if (index == ListBox.NoMatches) index = listBox.FindStringExact($"+{user}");
            if (index == ListBox.NoMatches) index = listBox.FindStringExact(user);

            if (index != ListBox.NoMatches)
                listBox.Items.RemoveAt(index);
        }

        /// <summary>
        /// Applies a rename everywhere: the status box for our own nick, each channel list that
        /// holds the old nick, the text box of each channel that changed, and any private window
        /// opened under the old nick.
        /// </summary>
        private void Irc_OnNickChange(object sender, NickChangeEventArgs e)
        {
            try
            {
                string oldNickname = e.OldNickname;
                string newNickname = e.NewNickname;

                string myTime = DateTime.Now.ToString("HH:mm");
                string text = $"{myTime}     <=> {oldNickname} ha cambiado su nick a {newNickname} {Environment.NewLine}";

                // Prefixes are stripped from the old nick so that it compares equal to list items
                // such as "@bob" or "+bob".
                string oldNickClean = oldNickname.TrimStart('+', '@');

                // Case-insensitive whole-nick match, so only our own nick change counts as ours.
                if (Operators.CompareString(oldNickname, nick, true) == 0)
                {
                    AppendText(StatusTextBox, "\r\n" + myTime + " - Has cambiado tu nick a ", Color.Black, false);
                    AppendText(StatusTextBox, newNickname + "\r\n", Color.Black, true);
                    nick = newNickname;
                }

                // At most one item per channel is renamed, because the inner loop breaks after the
                // first match.
                foreach (string channel in channelListBoxes.Keys.ToList())
                {
                    var listBox = channelListBoxes[channel];
                    bool changed = false;

                    // BeginUpdate/EndUpdate bracket the remove and insert, so the list is redrawn
                    // only once.
                    listBox.BeginUpdate();

                    for (int i = 0; i < listBox.Items.Count; i++)
                    {
                        string item = listBox.Items[i].ToString();
                        if (string.Compare(item.TrimStart('+', '@'), oldNickClean, true) == 0)
                        {
                            // Replace swaps only the nick and keeps a prefix: with old "bob" and
                            // new "max", "@bob" becomes "@max".
                            string replaced = item.Replace(oldNickname, newNickname);
                            listBox.Items.RemoveAt(i);

                            // Re-inserts in sorted place: the index moves past every item that
                            // compares lower. With ["@ana", "zoe"] left after removal, "max" stops
                            // at 1, because "@ana" sorts before "max" and "zoe" does not.
                            int insertIndex = 0;
                            while (insertIndex < listBox.Items.Count && string.Compare(listBox.Items[insertIndex].ToString(), replaced) < 0)
                                insertIndex++;

                            listBox.Items.Insert(insertIndex, replaced);
                            changed = true;
                            break;
                        }
                    }

                    listBox.EndUpdate();

                    // The rename line is printed only in channels where an entry was actually
                    // renamed.
                    if (changed && channelRichTextBoxes.ContainsKey(channel))
                    {
                        RichTextBox rtb = channelRichTextBoxes[channel];
                        string annotation = text;

                        // Marshals onto the text box's thread when the event arrives on another
                        // thread.
                        if (rtb.InvokeRequired)
                            rtb.Invoke(new MethodInvoker(() => AppendText(rtb, annotation, Color.Purple)));
                        else
                            AppendText(rtb, annotation, Color.Purple);
                    }
                }

                // The private window is recreated under the new nick, and its RTF content is
                // copied over so the history survives.
                if (privateChatForms.ContainsKey(oldNickname))
                {
                    string savedText = "";
                    privado tempForm = privateChatForms[oldNickname];
                    savedText = tempForm.RichTextBox1.Rtf;
                    tempForm.Close();
                    privateChatForms.Remove(oldNickname);
                    // The new form is looked up again before the RTF is restored, so the copy is
                    // skipped if no window was registered under the new nick.
                    CreateNewPrivateChatForm(newNickname);
                    if (privateChatForms.ContainsKey(newNickname))
                        privateChatForms[newNickname].RichTextBox1.Rtf = savedText;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Unlike the other handlers here, this one has no try/catch.
        /// </summary>
        private void Irc_OnJoin(object sender, JoinEventArgs e)
        {
            string chan = e.Data.Channel;
            if (string.IsNullOrEmpty(chan))
                return;

            string localTime = DateTime.Now.ToString("HH:mm");

            // Our own join is reported in the status box and is not added to the user list.
            if (Operators.CompareString(e.Data.Nick, nick, true) == 0)
            {
                AppendText(StatusTextBox, "\r\n" + localTime + " - Has entrado en el canal ");
                AppendText(StatusTextBox, e.Data.Channel + "\r\n", Color.Black, true);
            }
            else
            {
                // Other users are added to the channel list, and the list is created if the
                // channel has none yet.
                AppendUserToListBox(chan, e.Data.Nick);
            }

            string text = $"{localTime}     ==> {e.Data.Nick} ha entrado al canal.\r\n";

            // With CheckBox2 checked, a missing channel text box is created on demand, so the join
            // line always has a target.
            if (CheckBox2.Checked)
            {
                if (!channelRichTextBoxes.TryGetValue(chan, out RichTextBox rtb))
                    rtb = CreateNewMessage_tab(chan);

                AppendTextSafe(rtb, text, Color.Green);
                CheckBox2.Enabled = true;
            }
        }

        /// <summary>
        /// When the channel has no list yet, CreateNewUsersList builds it with this user; otherwise
        /// the user is added on the list's thread, and only if the exact string is absent.
        /// </summary>
        private void AppendUserToListBox(string chan, string user)
        {
            if (!channelListBoxes.TryGetValue(chan, out ListBox listBox))
                CreateNewUsersList(user, chan);
            else
            {
                // Invoke is used here without an InvokeRequired check, and the call blocks until
                // the UI thread has run the lambda.
                listBox.Invoke(new MethodInvoker(() =>
                {
                    if (!listBox.Items.Contains(user))
                        listBox.Items.Add(user);
                }));
            }
        }

        /// <summary>
        /// Routes an append through Invoke when it is called off the text box's thread, and calls
        /// AppendText directly otherwise.
        /// </summary>
        private void AppendTextSafe(RichTextBox rtb, string text, Color color)
        {
            if (rtb.InvokeRequired)
                rtb.Invoke(new MethodInvoker(() => AppendText(rtb, text, color)));
            else
                AppendText(rtb, text, color);
        }

        /// <summary>
        /// Same marshalling as AppendTextSafe, but the append sits between BeginUpdate and
        /// EndUpdate on the thread that performs it.
        /// </summary>
        private void AppendTextBuffered(RichTextBox rtb, string text, Color color)
        {
            if (rtb.InvokeRequired)
            {
                rtb.Invoke(new MethodInvoker(() =>
                {
                    BeginUpdate(rtb);
                    AppendText(rtb, text, color);
                    EndUpdate(rtb);
                }));
            }
            else
            {
                BeginUpdate(rtb);
                AppendText(rtb, text, color);
                EndUpdate(rtb);
            }
        }

        /// <summary>
        /// Fills a channel list from a NAMES reply. If the channel has no list yet, a new one is
        /// built from the whole reply; otherwise only the names not already present as exact
        /// strings are added.
        /// </summary>
        private void Irc_OnNames(object sender, NamesEventArgs e)
        {
            if (!channelListBoxes.TryGetValue(e.Channel, out ListBox listBox))
            {
                CreateNewUsersList_Names(e.UserList, e.Channel);
                return;
            }

            string[] users = e.UserList;

            // The whole merge runs in a single Invoke on the list's thread.
            listBox.Invoke(new MethodInvoker(() =>
            {
                foreach (string user in users)
                {
                    if (!listBox.Items.Contains(user))
                    {
                        listBox.SuspendLayout();
                        listBox.Items.Add(user);
                        listBox.ResumeLayout();
                    }
                }
            }));
        }

        /// <summary>
        /// Prints a WHO block to the status box and then switches to the first tab.
        /// </summary>
        private void Irc_OnWho(object sender, WhoEventArgs e)
        {
            string localTime = DateTime.Now.ToString("HH:mm");

            // isreg is rewritten to "No" when empty and to "Si" otherwise, and an empty channels
            // value is shown as "Ocultos".
            if (string.IsNullOrEmpty(isreg)) isreg = "No";
            else isreg = "Si";

            if (string.IsNullOrEmpty(channels)) channels = "Ocultos";

            StatusTextBox.AppendText("\r\n" + localTime + " - Info =================================\r\n");
            StatusTextBox.AppendText("-> Nick: " + e.WhoInfo.Nick + "\r\n");
            DecodeAndDisplayColors("-> Nombre: " + e.WhoInfo.Realname + "\r\n", StatusTextBox);
            DecodeAndDisplayColors("-> Hostname: " + e.WhoInfo.Ident + "@" + e.WhoInfo.Host + "\r\n", StatusTextBox);
            StatusTextBox.AppendText("-> Canales: " + channels + "\r\n");
            StatusTextBox.AppendText("-> Registrado: " + isreg + "\r\n");
            StatusTextBox.AppendText("-> Servidor: " + e.WhoInfo.Server + "\r\n");
            StatusTextBox.AppendText("-> IRCop: " + e.WhoInfo.IsIrcOp + "\r\n");
            StatusTextBox.AppendText("-> Ausente: " + e.WhoInfo.IsAway + "\r\n");
            StatusTextBox.AppendText("==============================================\r\n");
            // Index 0 is the tab that the WHO output is written to.
            TabControl1.SelectedIndex = 0;
        }

        /// <summary>
        /// Prints "time * nick dice: message" in the channel's box, passing the message body
        /// through DecodeAndDisplayColors.
        /// </summary>
        private void Irc_OnChannelMessage(object sender, IrcEventArgs e)
        {
            try
            {
                TabPage selectedTab = TabControl1.SelectedTab;
                // The dictionary indexer throws if the channel has no box; the catch below then
                // discards the message.
                RichTextBox currentRichTextBox = channelRichTextBoxes[e.Data.Channel];

                // Nothing is printed while no tab is selected.
                if (selectedTab != null)
                {
                    var message = e.Data.Message;
                    // The message text is shown whole.
                    string msg = message;

                    string localTime = DateTime.Now.ToString("HH:mm");

                    currentRichTextBox.SuspendLayout();

                    AppendText(currentRichTextBox, $"{localTime} ", Color.DimGray);
                    AppendText(currentRichTextBox, $"* {e.Data.Nick} dice: ", Color.Navy);
                    DecodeAndDisplayColors($"{msg}{Environment.NewLine}", currentRichTextBox);

                    // Moves the caret to the end after the three appends.
                    currentRichTextBox.SelectionStart = currentRichTextBox.TextLength;
                    currentRichTextBox.ResumeLayout();

                    // HighlightTab runs only after the message has been printed.
                    HighlightTab(e.Data.Channel);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Reports an unban in the status box when it concerns us.
        /// </summary>
        private void Irc_OnUnban(object sender, UnbanEventArgs e)
        {
            try
            {
                string localTime = DateTime.Now.ToString("HH:mm");

                // Two tests decide this: the hostmask contains mymask, or the sender's nick
                // contains our nick as a substring. The non-short-circuit "|" evaluates both
                // sides.
                if (e.Hostmask.Contains(mymask) | e.Data.Nick.Contains(nick))
                {
                    AppendText(StatusTextBox, $"{"\r\n"}{localTime} - Has sido desbaneado del canal ", Color.Black);
                    AppendText(StatusTextBox, e.Data.Channel + "\r\n", Color.Black, true);
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
