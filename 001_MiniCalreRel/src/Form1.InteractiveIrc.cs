/*
 * Handles kick, ban and the four channel-privilege modes (+o, -o, +v, -v). Each handler writes a
 * coloured line to the channel or status box and, when our own nick is involved, a more detailed
 * notice in the status box. The mode handlers keep two paired per-channel flags each (OP/deOP,
 * Voice/deVoice), so a notice about ourselves is shown once per change of state. They also clear
 * the user list and re-request NAMES, which Irc_OnNames then refills. Each handler catches and
 * discards any exception.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;

namespace Mini_CalreRel
{

    public partial class Form1
    {
        /// <summary>
        /// Prints the kick in the channel box and removes the kicked user from the list. If the
        /// kicked user is us, it reports the kick with its reason in the status box, closes the
        /// channel and returns to tab 0.
        /// </summary>
        private void Irc_OnKick(object sender, KickEventArgs e)
        {
            try
            {
                // Kicks in channels without a text box are ignored.
                if (!channelRichTextBoxes.ContainsKey(e.Channel))
                    return;

                var rtb = channelRichTextBoxes[e.Channel];
                // The indexer throws if the channel has no list, which ends the handler in the
                // catch.
                var listBox = channelListBoxes[e.Channel];

                string localTime = DateTime.Now.ToString("HH:mm");

                string text = $"{localTime}     <== {e.Whom} ha sido expulsado del canal por {e.Who}.";
                string line = $"{e.KickReason}";
                string user = e.Whom;

                AppendText(rtb, $"{text}{"\r\n"}", Color.Crimson);

                // Strips one leading "+" or "@" before the removal and the self-comparison.
                if (user.StartsWith("+") || user.StartsWith("@"))
                    user = user.Substring(1);
                RemoveUserFromListBox(e.Channel, user);

                // Whole, case-insensitive test on our nick; when it matches, the tab is
                // then closed and the view returns to the status tab.
                if (string.Equals(user, nick, StringComparison.OrdinalIgnoreCase))
                {
                    AppendText(StatusTextBox, $"{"\r\n"}{localTime} - Has sido expulsado del canal ", Color.Black, false);
                    AppendText(StatusTextBox, e.Channel, Color.Black, true);
                    AppendText(StatusTextBox, " por ", Color.Black, false);
                    AppendText(StatusTextBox, e.Who, Color.Black, true);
                    AppendText(StatusTextBox, " - [Razón: ", Color.Black, false);
                    DecodeAndDisplayColors(line, StatusTextBox);
                    AppendText(StatusTextBox, "]\r\n", Color.Black, false);

                    CloseChannel(e.Channel);
                    TabControl1.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Writes a ban line to the channel box, in one of two wordings depending on whether the
        /// ban appears to target us; when it does, the status box also gets a notice.
        /// </summary>
        private void Irc_OnBan(object sender, BanEventArgs e)
        {
            try
            {
                string channel = e.Data.Channel;
                string message = e.Data.Message;
                string user = e.Who;
                string mytime = DateTime.Now.ToString("HH:mm");
                string text;

                // An empty setter is shown under a fixed label, but the status notice below still
                // prints e.Who.
                if (string.IsNullOrEmpty(user))
                    user = "Bot de IRC-Hispano";

                // Our ban is detected when the message contains mymask or the lowercased nick. The
                // Contains test itself is case-sensitive, so "Bob" is checked as "bob".
                if (message.Contains(mymask) || message.Contains(nick.ToLower()))
                {
                    text = $"{mytime}     *** {user} te ha baneado [+b] en este canal.";
                    AppendText(StatusTextBox, $"{"\r\n"}{mytime} - Has sido baneado en el canal ", Color.Black, false);
                    AppendText(StatusTextBox, channel, Color.Black, true);
                    AppendText(StatusTextBox, " por ", Color.Black, false);
                    AppendText(StatusTextBox, e.Who + "\r\n", Color.Black, true);
                }
                else
                {
                    // Third-party bans are shown as the mode change itself, with the message text
                    // as the mask.
                    text = $"{mytime}     <== {user} pone modo [+b {message}].";
                }

                // The channel line is written only if the channel has a text box; the status
                // notice above is written either way.
                if (channelRichTextBoxes.TryGetValue(channel, out RichTextBox rtb))
                {
                    AppendText(rtb, $"{text}{Environment.NewLine}", Color.Crimson);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Handles +o: it reports ops granted to us once, then refreshes the channel list if the
        /// raw line names anyone listed.
        /// </summary>
        private void Irc_OnOp(object sender, IrcEventArgs e)
        {
            try
            {
                string channel = e.Data.Channel;
                string data = e.Data.RawMessage;
                string localTime = DateTime.Now.ToString("HH:mm");

                // Runs before the OP and deOP flags for this channel are read or written.
                InicializarCanal(channel);

                // The notice is shown only while OP[channel] is false, so a repeated +o while
                // already marked op produces no second notice.
                if (data.Contains(nick) && !OP[channel])
                {
                    string user = e.Data.Nick;
                    if (string.IsNullOrEmpty(user))
                        user = "Bot de la red Hispano";

                    AppendText(StatusTextBox, $"{"\r\n"}{localTime} - ", Color.Black, false);
                    AppendText(StatusTextBox, user, Color.Black, true);
                    AppendText(StatusTextBox, " te ha dado OP(+o) en ", Color.Black, false);
                    AppendText(StatusTextBox, channel + "\r\n", Color.Black, true);

                    // Setting OP and clearing deOP keeps the pair opposite, so the next -o is
                    // reported again.
                    OP[channel] = true;
                    deOP[channel] = false;
                }

                // Each list entry is tested as written and without its first character, so "@bob"
                // matches a raw line that contains "bob".
                if (channelListBoxes.TryGetValue(channel, out ListBox listBox))
                {
                    bool containsNick = false;
                    for (int i = 0; i < listBox.Items.Count; i++)
                    {
                        string currentNick = listBox.Items[i].ToString();
                        // "|" evaluates both Contains calls, so Substring(1) runs for every entry
                        // the loop reaches.
                        if (data.Contains(currentNick) | data.Contains(currentNick.Substring(1)))
                        {
                            containsNick = true;
                            break;
                        }
                    }

                    // On a match the list is emptied and a fresh NAMES request is sent; the reply
                    // goes to Irc_OnNames, which finds the list already there and adds every name
                    // again with its current prefix.
                    if (containsNick && channelRichTextBoxes.ContainsKey(channel))
                    {
                        listBox.Items.Clear();
                        // RfcNames sends the NAMES request for the channel.
                        irc.RfcNames(channel);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Mirror of Irc_OnOp for -o: the notice shows while deOP[channel] is false, and then deOP
        /// is set and OP cleared.
        /// </summary>
        private void Irc_OnDeop(object sender, IrcEventArgs e)
        {
            try
            {
                string channel = e.Data.Channel;
                string data = e.Data.RawMessage;
                string localTime = DateTime.Now.ToString("HH:mm");

                InicializarCanal(channel);

                // A repeated -o while deOP is already true gives no second notice.
                if (data.Contains(nick) && !deOP[channel])
                {
                    string user = e.Data.Nick;
                    if (string.IsNullOrEmpty(user))
                        user = "Bot de la red Hispano";

                    AppendText(StatusTextBox, $"{"\r\n"}{localTime} - ", Color.Black, false);
                    AppendText(StatusTextBox, user, Color.Black, true);
                    AppendText(StatusTextBox, " te ha quitado OP(-o) en ", Color.Black, false);
                    AppendText(StatusTextBox, channel + "\r\n", Color.Black, true);

                    deOP[channel] = true;
                    OP[channel] = false;
                }

                if (channelListBoxes.TryGetValue(channel, out ListBox listBox))
                {
                    bool containsNick = false;
                    for (int i = 0; i < listBox.Items.Count; i++)
                    {
                        string currentNick = listBox.Items[i].ToString();
                        if (data.Contains(currentNick) | data.Contains(currentNick.Substring(1)))
                        {
                            containsNick = true;
                            break;
                        }
                    }

                    if (containsNick && channelRichTextBoxes.ContainsKey(channel))
                    {
                        listBox.Items.Clear();
                        irc.RfcNames(channel);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same pattern as Irc_OnOp, applied to voice (+v) with the Voice/deVoice pair.
        /// </summary>
        private void Irc_OnVoice(object sender, IrcEventArgs e)
        {
            try
            {
                string channel = e.Data.Channel;
                string data = e.Data.RawMessage;
                string localTime = DateTime.Now.ToString("HH:mm");

                InicializarCanal(channel);

                // The notice shows only while Voice[channel] is false; afterwards Voice is set and
                // deVoice cleared.
                if (data.Contains(nick) && !Voice[channel])
                {
                    string user = e.Data.Nick;
                    if (string.IsNullOrEmpty(user))
                        user = "Bot de la red Hispano";

                    AppendText(StatusTextBox, $"{"\r\n"}{localTime} - ", Color.Black, false);
                    AppendText(StatusTextBox, user, Color.Black, true);
                    AppendText(StatusTextBox, " te ha dado VOZ(+v) en ", Color.Black, false);
                    AppendText(StatusTextBox, channel + "\r\n", Color.Black, true);

                    Voice[channel] = true;
                    deVoice[channel] = false;
                }

                if (channelListBoxes.TryGetValue(channel, out ListBox listBox))
                {
                    bool containsNick = false;
                    for (int i = 0; i < listBox.Items.Count; i++)
                    {
                        string currentNick = listBox.Items[i].ToString();
                        if (data.Contains(currentNick) | data.Contains(currentNick.Substring(1)))
                        {
                            containsNick = true;
                            break;
                        }
                    }

                    if (containsNick && channelRichTextBoxes.ContainsKey(channel))
                    {
                        listBox.Items.Clear();
                        irc.RfcNames(channel);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same pattern for -v: the notice shows while deVoice[channel] is false, and then deVoice
        /// is set and Voice cleared.
        /// </summary>
        private void Irc_OnDevoice(object sender, IrcEventArgs e)
        {
            try
            {
                string channel = e.Data.Channel;
                string data = e.Data.RawMessage;
                string localTime = DateTime.Now.ToString("HH:mm");

                InicializarCanal(channel);

                // The list is refreshed on any matching nick, not just ours, so it reflects the
                // new "+" prefixes.
                if (data.Contains(nick) && !deVoice[channel])
                {
                    string user = e.Data.Nick;
                    if (string.IsNullOrEmpty(user))
                        user = "Bot de la red Hispano";

                    AppendText(StatusTextBox, $"{"\r\n"}{localTime} - ", Color.Black, false);
                    AppendText(StatusTextBox, user, Color.Black, true);
                    AppendText(StatusTextBox, " te ha quitado la VOZ(-v) en ", Color.Black, false);
                    AppendText(StatusTextBox, channel + "\r\n", Color.Black, true);

                    deVoice[channel] = true;
                    Voice[channel] = false;
                }

                if (channelListBoxes.TryGetValue(channel, out ListBox listBox))
                {
                    bool containsNick = false;
                    for (int i = 0; i < listBox.Items.Count; i++)
                    {
                        string currentNick = listBox.Items[i].ToString();
                        if (data.Contains(currentNick) | data.Contains(currentNick.Substring(1)))
                        {
                            containsNick = true;
                            break;
                        }
                    }

                    if (containsNick && channelRichTextBoxes.ContainsKey(channel))
                    {
                        listBox.Items.Clear();
                        irc.RfcNames(channel);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
