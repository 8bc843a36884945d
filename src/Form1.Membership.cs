/*
 * Tracks channel membership and builds the chat-window UI around it. The IRC join, nick, part and
 * quit handlers keep several shared tables in step: per-nick join counts, per-channel user sets,
 * nicks grouped by host, the channel list boxes and the private chat windows. Each handler first
 * moves itself onto the UI thread, so those tables and controls are only changed there. OnQuit
 * marks a nick as gone in userStatus, and a later OnJoin of that nick reads the mark to announce a
 * reconnect in its private window. The file also handles tab switching, opening private chats,
 * closing channel tabs, colour themes and stripping IRC formatting codes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        private void OnJoin(object sender, JoinEventArgs e)
        {
            // When called off the UI thread, the handler reruns itself through Invoke, which waits
            // until the UI thread has run it, and then returns so the work is done only once.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnJoin(sender, e)));
                return;
            }

            string time = DateTime.Now.ToString("HH:mm");
            string strNick = e.Who;
            // Mode prefixes are stripped so that "@Ana" and "Ana" count under the same key.
            strNick = strNick.TrimStart('+', '%', '@');
            string strChannel = e.Data.Channel;
            string strClon = "";
            string ipHost = e.Data.Host;

            // The counter rises once per channel joined. For example, joining #a and then #b gives
            // 2; OnPart and OnQuit lower it and drop the key at zero.
            if (nicksConectadosGlobal.ContainsKey(strNick))
            {
                nicksConectadosGlobal[strNick]++;
            }
            else
            {
                nicksConectadosGlobal[strNick] = 1;
            }

            // The set uses a case-insensitive comparer, so later Remove or Contains calls match
            // the nick whatever its case.
            if (!usuariosPorCanal.ContainsKey(strChannel))
            {
                usuariosPorCanal[strChannel] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }

            usuariosPorCanal[strChannel].Add(strNick);

            // This is our own join: the own nick is compared ignoring case, and the branch sets up
            // the channel tab and session flags.
            if (string.Compare(strNick, nick, true) == 0)
            {
                rawResponse = false;
                boolpass = false;
                joinBancanal = strChannel;
                canJ = true;
                joinname = true;

                // If a tab already exists for the channel, its index is passed to
                // CreateChannelTab; otherwise previousIndex keeps whatever value it already held.
                TabPage existingTabPage = null;
                if (channelTabs.ContainsKey(strChannel))
                {
                    existingTabPage = channelTabs[strChannel];
                }

                if (existingTabPage != null)
                {
                    previousIndex = TabControl1.TabPages.IndexOf(existingTabPage);
                }

                CreateChannelTab(strChannel, previousIndex);

                AppendText(StatusTextBox, "\r\n" + time + " - ✔ Has entrado 🚪 en el canal ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, e.Data.Channel + "\r\n", Color.Black, true, null, false, TabControl1, false);

                CheckLvl(strChannel);

                // clones groups the nicks seen on each host; our own nick is registered under its
                // host too.
                if (!clones.ContainsKey(ipHost))
                {
                    clones[ipHost] = new List<string>();
                }

                if (!clones[ipHost].Contains(strNick))
                {
                    clones[ipHost].Add(strNick);
                }

                // The rejoin flag is cleared only when the joined channel matches lastChannelName,
                // ignoring case.
                if (string.Compare(lastChannelName, strChannel, true) == 0)
                {
                    isRejoin = false;
                }

                NoticeOK = false;
            }
            else
            {
                // Another user's join is shown only in channels that already have a text box.
                if (channelRichTextBoxes.ContainsKey(strChannel))
                {
                    var richTextBox = channelRichTextBoxes[strChannel];
                    isAtBottomMap[richTextBox] = true;

                    if (!clones.ContainsKey(ipHost))
                    {
                        clones[ipHost] = new List<string>();
                    }
                    if (!clones[ipHost].Contains(strNick))
                    {
                        clones[ipHost].Add(strNick);
                    }

                    // The host's list includes the joining nick itself, minus ignored nicks. For
                    // example, [Ana, Bob] becomes the text "Ana = Bob".
                    List<string> filteredNicks = clones[ipHost].Where(n => !nicksToIgnoreEnd.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();

                    if (filteredNicks.Count > 0)
                    {
                        strClon = $"{string.Join(" = ", filteredNicks)}";
                    }

                    if (string.Compare(nick, strNick, true) != 0)
                    {
                        AddUsersToListBox(e.Data.Channel, new string[] { e.Data.Nick.ToString() });
                    }

                    // CheckBox1 controls whether join notices are printed.
                    if (CheckBox1.Checked)
                    {
                        if (string.Compare(nick, strNick, true) != 0)
                        {
                            AppendText(richTextBox, $"{time}             ", Color.DarkGreen, false, currentFont);
                            AppendText(richTextBox, $"==> {e.Data.Nick}", Color.DarkGreen, true, currentFont);
                            AppendText(richTextBox, " ha ingresado al canal\r\n", Color.DarkGreen, false, currentFont);
                        }
                    }

                    if (!string.IsNullOrEmpty(strClon))
                    {
                        AppendText(richTextBox, $"{time}             *** Clones de ", Color.Blue, false, currentFont);
                        AppendText(richTextBox, $"{strNick}", Color.Blue, true, currentFont);
                        AppendText(richTextBox, " detectados: ", Color.Blue, false, currentFont);
                        AppendText(richTextBox, $"{strClon} " + "\r\n", Color.Blue, true, currentFont);
                    }
                }

                // A reconnect line appears only when userStatus holds false for the nick, as
                // OnQuit leaves it. Flipping it back to true keeps the line from repeating until
                // the next quit.
                if (privateChatForms.ContainsKey(strNick) && !privateChatForms[strNick].IsDisposed)
                {
                    if (userStatus.ContainsKey(strNick) && !userStatus[strNick])
                    {
                        privateChatForms[strNick].BringToFront();
                        privateChatForms[strNick].RichTextBox1.SelectionColor = System.Drawing.Color.Black;
                        AppendText(privateChatForms[strNick].RichTextBox1, time + "             *** El usuario ", Color.Black, false, currentFont);
                        AppendText(privateChatForms[strNick].RichTextBox1, strNick, Color.Black, true, currentFont);
                        AppendText(privateChatForms[strNick].RichTextBox1, " se ha reconectado\r\n", Color.Black, false, currentFont);
                        userStatus[strNick] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Renames a nick in every shared table and list box. If the new nick is ours, it also
        /// resets the session state tied to the old nick.
        /// </summary>
        private void OnNick(object sender, NickChangeEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnNick(sender, e)));
                return;
            }

            string oldNickname = e.OldNickname;
            string newNickname = e.NewNickname;

            string time = DateTime.Now.ToString("HH:mm");
            string lastname = oldNickname.TrimStart('+', '@', '%');
            List<string> clonesToRemove = new List<string>();
            getmaskzona = false;

            // The old nick is removed and the new one added in each channel set that held it. The
            // sets compare ignoring case.
            foreach (var canal in usuariosPorCanal.Keys.ToList())
            {
                if (usuariosPorCanal[canal].Contains(oldNickname))
                {
                    usuariosPorCanal[canal].Remove(oldNickname);
                    usuariosPorCanal[canal].Add(newNickname);
                }
            }

            // The join count moves to the new nick unchanged; any entry already under the new nick
            // is overwritten.
            if (nicksConectadosGlobal.ContainsKey(oldNickname))
            {
                int count = nicksConectadosGlobal[oldNickname];
                nicksConectadosGlobal.Remove(oldNickname);
                nicksConectadosGlobal[newNickname] = count;
            }

            // The rename is applied to every host list. Hosts whose list becomes empty are
            // collected and removed in a second loop.
            foreach (var entry in clones.ToList())
            {
                if (entry.Value.Contains(oldNickname))
                {
                    entry.Value.Remove(oldNickname);
                    entry.Value.Add(newNickname);
                }

                if (entry.Value.Count == 0)
                {
                    clonesToRemove.Add(entry.Key);
                }
            }

            foreach (var key in clonesToRemove)
            {
                clones.Remove(key);
            }

            // irc.Nickname already holds the new nick when we renamed ourselves. The reset stops
            // the timer, restores pass from cpass, clears the founder, successor and registration
            // channel lists, sets user modes +ni and starts GetAcc without awaiting it.
            if (string.Compare(newNickname, irc.Nickname, true) == 0)
            {
                rawResponseTimer.Stop();
                AppendText(StatusTextBox, "\r\n" + time + " - 🔁 Has cambiado tu nick a ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, newNickname + "\r\n", Color.Black, true, null, false, TabControl1, false);
                nick = irc.Nickname;
                pass = cpass;
                ResetCapturas();
                canalesFundador.Clear();
                canalesSucesor.Clear();
                canalesRegistro.Clear();
                irc.RfcMode(nick, "+ni");
                _ = GetAcc();
                rawResponse = false;
            }

            foreach (var kvp in channelListBoxes.ToList())
            {
                var channelName = kvp.Key;
                var listBox = kvp.Value;

                bool wasUpdated = false;
                // TopIndex is saved and restored so the remove and insert do not scroll the list.
                // BeginUpdate and EndUpdate hold back repaints in between.
                int oldTopIndex = listBox.TopIndex;

                listBox.BeginUpdate();
                for (int i = 0; i <= listBox.Items.Count - 1; i++)
                {
                    string user = listBox.Items[i].ToString();
                    string cleanUser = user.TrimStart('%', '@', '+', ' ');
                    if (string.Compare(cleanUser, lastname, true) == 0)
                    {
                        // Only the name part is swapped, so the mode prefix stays: "@Ana" becomes
                        // "@Bea".
                        string updateName = user.Replace(cleanUser, newNickname);
                        listBox.Items.RemoveAt(i);

                        // The entry is reinserted before the first item that does not sort below
                        // it. For example, in [Ana, Carl, Dan], renaming Carl to Bob removes Carl,
                        // stops at Dan and inserts at index 1.
                        int insertIndex = 0;
                        while (insertIndex < listBox.Items.Count &&
                               string.Compare(listBox.Items[insertIndex].ToString(), updateName) < 0)
                        {
                            insertIndex++;
                        }
                        listBox.Items.Insert(insertIndex, updateName);

                        wasUpdated = true;
                        // Only the first matching entry in each list box is renamed.
                        break;
                    }
                }
                listBox.TopIndex = oldTopIndex;
                listBox.EndUpdate();

                // The rename notice appears only in channels where the nick was found, and only
                // while CheckBox3 is checked.
                if (wasUpdated && channelRichTextBoxes.ContainsKey(channelName) && CheckBox3.Checked)
                {
                    var richBox = channelRichTextBoxes[channelName];
                    AppendText(richBox, $"{time}             ", Color.Purple, false, currentFont);
                    AppendText(richBox, $"<=> {oldNickname}", Color.Purple, true, currentFont);
                    AppendText(richBox, " ha cambiado su nick a ", Color.Purple, false, currentFont);
                    AppendText(richBox, $"{newNickname} " + "\r\n", Color.Purple, true, currentFont);
                }
            }

            // The private window is rebuilt under the new nick. Its RTF text is copied first, the
            // old form is closed and unregistered, and then the text is restored into the new form
            // that CreateNewPrivateChatForm registered.
            if (privateChatForms.ContainsKey(oldNickname))
            {
                var oldform = privateChatForms[oldNickname];
                string rtbText = "";
                if (oldform != null)
                {
                    rtbText = oldform.RichTextBox1.Rtf;
                }
                oldform.Close();
                privateChatForms.Remove(oldNickname);
                CreateNewPrivateChatForm(newNickname);
                if (privateChatForms.ContainsKey(newNickname))
                {
                    privateChatForms[newNickname].RichTextBox1.Rtf = rtbText;
                }
            }
        }

        /// <summary>
        /// Handles a user leaving one channel: updates the counts and the channel set, closes our
        /// own tab when we are the one who left, and prints the part line for others.
        /// </summary>
        private void OnPart(object sender, PartEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnPart(sender, e)));
                return;
            }

            string channel = e.Data.Channel;
            string whoLeft = e.Who;

            // The count is lowered once per part and the key is removed when it reaches zero.
            if (nicksConectadosGlobal.ContainsKey(whoLeft))
            {
                nicksConectadosGlobal[whoLeft]--;
                if(nicksConectadosGlobal[whoLeft] <= 0)
                {
                    nicksConectadosGlobal.Remove(whoLeft);
                }
            }

            if (usuariosPorCanal.ContainsKey(e.Data.Channel))
            {
                usuariosPorCanal[e.Data.Channel].Remove(whoLeft);
            }

            if (string.Compare(whoLeft, nick, true) == 0)
            {
                if (partJoin)
                {
                    // The tab's position is read into pos before CloseChannel removes the tab,
                    // because the tab no longer exists afterwards.
                    pos = TabControl1.TabPages.IndexOf(channelTabs[channel]);
                }

                CloseChannel(channel);
                string time = DateTime.Now.ToString("HH:mm");
                AppendText(StatusTextBox, "\r\n" + time + " - ✘ Has salido 👣 del canal ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, channel + "\r\n", Color.Black, true, null, false, TabControl1, false);
                channelModes.Remove(channel);
                rawResponse = false;
            }

            // When CloseChannel has removed the channel's text box, this block is skipped;
            // otherwise the nick is taken off the list box.
            if (channelRichTextBoxes.ContainsKey(e.Data.Channel))
            {
                string time = DateTime.Now.ToString("HH:mm");
                RemoveUserFromListBox(e.Data.Channel, e.Data.Nick);

                if (CheckBox2.Checked)
                {
                    var richTextBox = channelRichTextBoxes[e.Data.Channel];
                    AppendText(richTextBox, $"{time}             ", Color.Firebrick, false, currentFont);
                    AppendText(richTextBox, $"<== {e.Data.Nick.ToString()}", Color.Firebrick, true, currentFont);
                    AppendText(richTextBox, $" ha salido del canal [{e.PartMessage}]" + "\r\n", Color.Firebrick, false, currentFont);
                }
            }
        }

        /// <summary>
        /// Handles a user leaving the server: removes the nick from every channel, host list and
        /// counter, and records the quit for the reconnect notice in OnJoin.
        /// </summary>
        private void OnQuit(object sender, QuitEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnQuit(sender, e)));
                return;
            }

            string strNick = e.Who;
            string time = DateTime.Now.ToString("HH:mm");

            if (nicksConectadosGlobal.ContainsKey(strNick))
            {
                nicksConectadosGlobal[strNick]--;
                if (nicksConectadosGlobal[strNick] <= 0)
                {
                    nicksConectadosGlobal.Remove(strNick);
                }
            }

            // Every open channel is checked; the quit line is printed only where the nick appears
            // in the list box, with or without a mode prefix.
            foreach (var channel in channelListBoxes.Keys)
            {
                if (usuariosPorCanal.ContainsKey(channel))
                {
                    usuariosPorCanal[channel].Remove(strNick);
                }

                var listBox = (BufferedListBox)channelListBoxes[channel];
                if (listBox.Items.Contains("@" + strNick) || listBox.Items.Contains("+" + strNick) || listBox.Items.Contains("%" + strNick) || listBox.Items.Contains(strNick))
                {
                    if (channelRichTextBoxes.ContainsKey(channel))
                    {
                        RemoveUserFromListBox(channel, e.Data.Nick);

                        if (CheckBox2.Checked)
                        {
                            var richTextBox = channelRichTextBoxes[channel];
                            AppendText(richTextBox, $"{time}             ", Color.DarkRed, false, currentFont);
                            AppendText(richTextBox, $"<== {strNick}", Color.DarkRed, true, currentFont);
                            AppendText(richTextBox, $" ha abandonado el servidor [{e.QuitMessage}]" + "\r\n", Color.DarkRed, false, currentFont);
                        }
                    }
                }
            }

            // Hosts left empty are removed after the loop, because removing keys while enumerating
            // clones directly would throw.
            var keysToRemove = new List<string>();

            foreach (var entry in clones)
            {
                entry.Value.Remove(strNick);
                if (entry.Value.Count == 0)
                {
                    keysToRemove.Add(entry.Key);
                }
            }

            foreach (var key in keysToRemove)
            {
                clones.Remove(key);
            }

            if(privateChatForms.ContainsKey(strNick) && privateChatForms[strNick] != null && !privateChatForms[strNick].IsDisposed)
            {
                privateChatForms[strNick].RichTextBox1.SelectionColor = System.Drawing.Color.Black;
                AppendText(privateChatForms[strNick].RichTextBox1, time + "             *** El usuario ", Color.Black, false, currentFont);
                AppendText(privateChatForms[strNick].RichTextBox1, strNick, Color.Black, true, currentFont);
                AppendText(privateChatForms[strNick].RichTextBox1, " ha abandonado el servidor\r\n", Color.Black, false, currentFont);
            }

            // A false value marks the nick as gone, so a later OnJoin of the same nick prints a
            // reconnect line in its private window.
            if (userStatus.ContainsKey(strNick))
            {
                userStatus[strNick] = false;
            }
            else
            {
                userStatus.Add(strNick, false);
            }
        }

        private void TabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // While areBan is set, switching tabs is blocked.
            if(areBan)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Clears the unread colour of the selected tab, focuses its input box and scrolls its text
        /// to the end when it was near the bottom.
        /// </summary>
        private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            int currentTabIndex = TabControl1.SelectedIndex;
            string currentChannel = TabControl1.SelectedTab.Text;

            if (tabColors.ContainsKey(currentChannel))
            {
                tabColors[currentChannel] = SystemColors.ControlText;
                TabControl1.Invalidate();
            }

            // TabReset runs only when leaving the status tab at index 0 for another tab.
            if (previousTabIndex == 0 && currentTabIndex != 0)
            {
                TabReset();
            }

            RichTextBox activeBox = null;
            TextBox activeTextBox = null;

            // Tab 0 maps to the status box and TextBox1; any other tab is looked up by its text in
            // the channel dictionaries.
            if (currentTabIndex == 0)
            {
                activeBox = StatusTextBox;
                activeTextBox = TextBox1;
            }
            else if (channelRichTextBoxes.ContainsKey(currentChannel) && channelTextBoxes.ContainsKey(currentChannel))
            {
                activeBox = channelRichTextBoxes[currentChannel];
                activeTextBox = channelTextBoxes[currentChannel];
            }

            if (activeBox != null && activeTextBox != null)
            {
                activeBox.Cursor = Cursors.IBeam;

                MethodInvoker method = delegate
                {
                    activeTextBox.Focus();
                    activeTextBox.SelectionStart = activeTextBox.Text.Length;
                };

                // The handler already runs on the UI thread, so Invoke runs the delegate at once,
                // before the scroll check.
                Invoke(method);

                int threshold = 100;
                // bottomPos is the Y position of the last character within the client area. For
                // example, with a height of 400, Y=480 gives 80 ≤ 100 and counts as at bottom,
                // while Y=900 does not.
                int bottomPos = activeBox.GetPositionFromCharIndex(Math.Max(activeBox.TextLength - 1, 0)).Y;
                int scrollLimit = activeBox.ClientSize.Height;

                isAtBottomMap[activeBox] = (bottomPos - scrollLimit) <= threshold;

                if (isAtBottomMap[activeBox] && !isSelectionActive && !isMouseDown)
                {
                    RichTextBoxHelper.ScrollToEnd(activeBox);
                }
            }
            // The index is stored last so the next change can tell whether it left tab 0.
            previousTabIndex = currentTabIndex;
        }

        private void ListBox_DoubleClick(object sender, EventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox != null && listBox.SelectedIndex >= 0)
            {
                // The item text may carry a mode prefix; OpenQuery strips it.
                var selectedNick = listBox.SelectedItem.ToString();
                OpenQuery(selectedNick);
            }
        }

        /// <summary>
        /// There are three cases: a live form is shown again, a disposed form is replaced with
        /// isNew false, and an unknown nick gets a new form.
        /// </summary>
        private void OpenQuery(string nick)
        {
            string strNick = nick.TrimStart('+', '%', '@');
            string time = DateTime.Now.ToString("HH:mm");

            if (privateChatForms.ContainsKey(strNick))
            {
                var privateForm = privateChatForms[strNick];
                if (!privateForm.IsDisposed)
                {
                    privateForm.Show();
                    privateForm.BringToFront();
                    privateForm.txtSendMessage.Focus();
                }
                else
                {
                    CreateNewPrivateChatForm(strNick, false);
                }
            }
            else
            {
                CreateNewPrivateChatForm(strNick);
            }
        }

        /// <summary>
        /// The zoom is copied from the first channel box in dictionary order, or from the status
        /// box when no channel is open.
        /// </summary>
        private void CreateNewPrivateChatForm(string cleanNick, bool isNew = true)
        {
            float currentZoom = 1.0f;
            if (channelRichTextBoxes.Count > 0)
            {
                currentZoom = channelRichTextBoxes.Values.First().ZoomFactor;
            }
            else
            {
                currentZoom = StatusTextBox.ZoomFactor;
            }

            privado privateForm = new privado(cleanNick, irc, this, currentZoom, isNew);
            privateForm.Show();
            privateForm.BringToFront();
            privateForm.txtSendMessage.Focus();
            // The form is registered under the nick, replacing any disposed form stored there.
            privateChatForms[cleanNick] = privateForm;
            // Setting TopMost on and then off raises the window above all others without keeping
            // it on top.
            privateForm.TopMost = true;
            privateForm.TopMost = false;
        }

        private void TabControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Each tab's rectangle is hit-tested against the right-click point, and the loop
                // stops at the first match.
                for (int i = 0; i <= TabControl1.TabPages.Count - 1; i++)
                {
                    if (TabControl1.GetTabRect(i).Contains(e.Location))
                    {
                        if (!areBan)
                        {
                            TabControl1.SelectedIndex = i;
                            ContextMenuStrip1.Show(TabControl1, e.Location);
                        }
                        else
                        {
                            // While areBan is set, the menu is made transparent instead of being
                            // shown.
                            ContextMenuStrip1.Opacity = 0;
                        }
                        break;
                    }
                }
            }
        }

        private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (TabControl1.SelectedTab != null)
            {
                string chan = TabControl1.SelectedTab.Text;
                // Only the PART is sent here, with tituloquit as the message; the tab is removed
                // later, when OnPart sees our own nick leave.
                irc.RfcPart(chan, tituloquit);
            }
        }

        /// <summary>
        /// Does nothing unless connected and the channel has a tab. It selects a neighbouring tab
        /// first, then unregisters and disposes the tab.
        /// </summary>
        private void CloseChannel(string channel)
        {
            if (irc.IsConnected && !string.IsNullOrEmpty(channel))
            {
                TabPage tabPageToRemove = null;
                if (channelTabs.TryGetValue(channel, out tabPageToRemove))
                {
                    TabControl1.SuspendLayout();


                    int tabIndex = TabControl1.TabPages.IndexOf(tabPageToRemove);

                    // The next tab to the right is chosen, or the left one when this tab is last.
                    // For example, with 4 tabs, removing index 3 selects 2 and removing index 1
                    // selects 2.
                    if (TabControl1.TabPages.Count > 1)
                    {
                        if (tabIndex < TabControl1.TabPages.Count - 1)
                        {
                            TabControl1.SelectedIndex = tabIndex + 1;
                        }
                        else if (tabIndex - 1 >= 0)
                        {
                            TabControl1.SelectedIndex = tabIndex - 1;
                        }
                    }

                    channelRichTextBoxes.Remove(channel);
                    channelListBoxes.Remove(channel);
                    channelTabs.Remove(channel);

                    tabPageToRemove.Controls.Clear();
                    TabControl1.TabPages.Remove(tabPageToRemove);
                    tabPageToRemove.Dispose();

                    TabControl1.ResumeLayout();
                }
            }
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            // ConnectToIrc runs on a background thread so the form stays responsive, and
            // IsBackground lets the process exit without waiting for it.
            var thread = new Thread(ConnectToIrc);
            thread.IsBackground = true;
            thread.Start();
        }

        private void AbrirSALAToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            privFocus = true;
            // The dialog is modal, so canal is read only after it has closed.
            MyProject.Forms.frmchan.ShowDialog();

            string channelName = MyProject.Forms.frmchan.canal;

            if (!string.IsNullOrWhiteSpace(channelName))
            {
                if (!channelName.StartsWith("#"))
                {
                    channelName = "#" + channelName;
                }

                joinBancanal = channelName;
                irc.RfcJoin(channelName);
                // When no key matches, FirstOrDefault returns a default pair whose Value is null.
                // An existing tab is selected; a new one appears when OnJoin fires.
                var foundTabPage = channelTabs.FirstOrDefault(kvp => string.Equals(kvp.Key, channelName, StringComparison.OrdinalIgnoreCase));

                if (foundTabPage.Value != null)
                {
                    TabControl1.SelectedTab = foundTabPage.Value;
                }
                privFocus = false;
            }
        }

        /// <summary>
        /// Paints the background of every line from index lines to the end, then restores the
        /// caller's selection. A line index past the last line yields -1, and then nothing is
        /// painted.
        /// </summary>
        public void UpdateAllTextBackground(RichTextBox rtb, Color newBackColor, int lines)
        {
            if (rtb == null || lines < 0) return;

            IntPtr handle = rtb.Handle;

            int originalStart = rtb.SelectionStart;
            int originalLength = rtb.SelectionLength;

            BeginUpdate(rtb);

            int startCharIndex = rtb.GetFirstCharIndexFromLine(lines);

            if (startCharIndex >= 0 && startCharIndex < rtb.TextLength)
            {
                rtb.Select(startCharIndex, rtb.TextLength - startCharIndex);
                rtb.SelectionBackColor = newBackColor;
                rtb.Select(originalStart, originalLength);
            }

            EndUpdate(rtb);
        }

        private void SetColorScheme(Color backColor, Color listBoxColor, Color textBoxColor, Color richTextBoxColor)
        {
            foreach (TabPage page in TabControl1.TabPages)
            {
                page.BackColor = backColor;
                foreach (Control ctrl in page.Controls)
                {
                    if (ctrl is RichTextBox rtb)
                    {
                        if (!rtb.IsDisposed)
                        {
                            rtb.BackColor = richTextBoxColor;

                            if (ctrl == StatusTextBox)
                                UpdateAllTextBackground(rtb, richTextBoxColor, 3);
                            else
                                UpdateAllTextBackground(rtb, richTextBoxColor, 0);
                        }
                    }
                    else if (ctrl is ListBox lb)
                    {
                        if (!lb.IsDisposed)
                        {
                            lb.BackColor = listBoxColor;
                        }
                    }
                    else if (ctrl is TextBox tb)
                    {
                        if (!tb.IsDisposed)
                        {
                            tb.BackColor = textBoxColor;
                        }
                    }
                }
            }

            // TextBox1 is coloured outside the tab loop, since that loop touches only the direct
            // children of each tab page.
            if (!TextBox1.IsDisposed)
            {
                TextBox1.BackColor = textBoxColor;
            }

            foreach (var form in privateChatForms.Values)
            {
                if (!form.IsDisposed && !form.RichTextBox1.IsDisposed)
                {
                    form.BackColor = richTextBoxColor;
                    form.RichTextBox1.BackColor = richTextBoxColor;
                    form.txtSendMessage.BackColor = textBoxColor;
                }
            }

            TabReset();
        }

        private void PictureBox2_Click(object sender, EventArgs e)
        {
            // Each preset handler applies a palette and then sets exactly one of the four theme
            // flags.
            SetColorScheme(SystemColors.ActiveCaption, Color.FromArgb(43, 74, 113), Color.FromArgb(206, 223, 240), SystemColors.ActiveCaption);
            turquesa = false;
            blue = true;
            gold = false;
            dark = false;
        }

        private void PictureBox1_Click(object sender, EventArgs e)
        {
            SetColorScheme(Color.DarkGray, Color.Black, Color.Gainsboro, Color.DarkGray);
            turquesa = false;
            blue = false;
            gold = false;
            dark = true;
        }

        private void PictureBox4_Click(object sender, EventArgs e)
        {
            SetColorScheme(Color.FromArgb(115, 178, 180), Color.FromArgb(0, 97, 97), Color.FromArgb(201, 233, 233), Color.FromArgb(115, 178, 180));
            turquesa = true;
            blue = false;
            gold = false;
            dark = false;
        }

        private void PictureBox3_Click(object sender, EventArgs e)
        {
            SetColorScheme(Color.FromArgb(200, 160, 90), Color.FromArgb(110, 65, 10), Color.FromArgb(255, 230, 170), Color.FromArgb(200, 160, 90));
            turquesa = false;
            blue = false;
            gold = true;
            dark = false;
        }

        private void CloseAllChannels()
        {
            List<TabPage> pagesToRemove = new List<TabPage>();

            var max = TabControl1.TabPages.Count - 1;
            // Tabs from index 1 onward are collected first, because removing pages while indexing
            // shifts the later indices; tab 0 stays.
            for (var i = 1; i <= max; i++)
                pagesToRemove.Add(TabControl1.TabPages[i]);

            foreach (var page in pagesToRemove)
                TabControl1.TabPages.Remove(page);

            channelRichTextBoxes.Clear();
            channelListBoxes.Clear();
            channelTextBoxes.Clear();
            channelTabs.Clear();
        }

        /// <summary>
        /// Returns the item count of the selected tab's list box, or 0 when there is no tab text or
        /// the tab is not a channel key, as with the status tab.
        /// </summary>
        private int GetUserCountInActiveListBox()
        {
            string activeChannel = GetActiveChannel();
            if (string.IsNullOrEmpty(activeChannel))
            {
                return 0;
            }
            if (channelListBoxes.ContainsKey(activeChannel))
            {
                return channelListBoxes[activeChannel].Items.Count;
            }
            else
            {
                return 0;
            }
        }

        public string EliminarCaracteres(string input)
        {
            // The colour code \x03 is matched together with its one- or two-digit foreground and
            // optional ",bg". For example, "\x0304,12hola\x02!" becomes "hola!"; the final class
            // alone would leave "04,12".
            string pattern = @"(\x03(\d{1,2})(,\d{1,2})?)|(\x02)|(\x0F)|(\x16)|(\x1F)|[\x00-\x1F]";
            Regex regex = new Regex(pattern);
            return regex.Replace(input, "");
        }

        public string GetActiveChannel()
        {
            string str = null;
            try
            {
                str = TabControl1.SelectedTab.Text;
            }
            catch (Exception exception1)
            {
                // When no tab is selected, the exception is caught here and null is returned; the
                // ProjectData calls set and then clear the Visual Basic error state.
                ProjectData.SetProjectError(exception1);
                Exception exception = exception1;
                ProjectData.ClearProjectError();
            }

            return str;
        }
    }
}
