/*
 * Tab, user-list, theme and status-window handling for the main IRC window. Channels are tracked
 * in dictionaries keyed by channel name (tabs, chat boxes, user lists, topics), and the selected
 * tab's text serves as that key, so opening, closing and lookup code all depend on tab text
 * matching the name. Work that can start off the UI thread is marshalled with Invoke before it
 * touches controls. Theme clicks recolour every tab, the status box and each private chat form,
 * then set one of four flags that the closing handler turns into the saved colour setting. Closing
 * saves settings and open channels, then disconnects and exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Meebey.SmartIrc4net;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Opens a private chat for the nick and registers it, replacing any earlier form stored
        /// under the same nick. The zoom factor is taken from the first channel chat box when any
        /// channel is open, otherwise from the status box, so new windows match the current text
        /// size.
        /// </summary>
        private void CreateNewPrivateChatForm(string cleanNick)
        {

            privado newPrivateChatForm = new privado(cleanNick, irc, this, channelRichTextBoxes.Count > 0 ? channelRichTextBoxes.Values.First().ZoomFactor : StatusTextBox.ZoomFactor);
            newPrivateChatForm.Show();

            newPrivateChatForm.BringToFront();
            // Focus is set after Show and BringToFront, because a control can only take focus once
            // its form is visible.
            newPrivateChatForm.txtSendMessage.Focus();
            privateChatForms[cleanNick] = newPrivateChatForm;
        }

        /// <summary>
        /// Replaces the whole user list of a channel with the given names; a channel with no list
        /// box is ignored.
        /// </summary>
        private void UpdateListBoxUsers(string channel, string[] users)
        {
            try
            {
                if (channelListBoxes.ContainsKey(channel))
                {
                    ListBox listBox = channelListBoxes[channel];
                    Action updateListBox = () =>

                    {
                        listBox.Items.Clear();
                        listBox.Items.AddRange(users);
                    };

                    // Calls from the IRC thread are marshalled to the list box's UI thread with
                    // Invoke; on the UI thread the update runs directly.
                    if (listBox.InvokeRequired)
                    {
                        listBox.Invoke(updateListBox);
                    }
                    else
                    {
                        updateListBox();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes a nick from a channel's user list whichever mode prefix it is shown with, while
        /// keeping the scroll position and the selected user in place.
        /// </summary>
        public void RemoveUserFromListBox(string channel, string nick)
        {
            try
            {
                if (channelListBoxes.ContainsKey(channel))
                {
                    ListBox listBox = channelListBoxes[channel];
                    // The incoming nick may carry + or @, so it is stripped first and the three
                    // forms "nick", "+nick" and "@nick" are each looked up.
                    string cleanNick = nick.TrimStart('+', '@');
                    List<string> toRemove = new List<string>();
                    string[] prefixes = new[] { "", "+", "@" };
                    foreach (string prefix in prefixes)
                    {
                        string item = prefix + cleanNick;
                        if (listBox.Items.Contains(item))
                            toRemove.Add(item);
                    }

                    if (toRemove.Count > 0)
                    {
                        // BeginUpdate/EndUpdate suspend repainting so the removals and index
                        // restores show as one change.
                        listBox.BeginUpdate();

                        int topIndex = listBox.TopIndex;
                        int selectedIndex = listBox.SelectedIndex;

                        foreach (string item in toRemove)
                        {
                            // An item removed above the selection shifts the selected user up by
                            // one. Example: items "@ana", "bob", "+carl" with "+carl" selected at
                            // index 2; removing "bob" (index 1 < 2) gives selectedIndex 1, which
                            // is where "+carl" now sits. Removing the selected item itself leaves
                            // the index unchanged, so the next user becomes selected.
                            if (listBox.Items.IndexOf(item) < selectedIndex)
                                selectedIndex--;

                            listBox.Items.Remove(item);
                        }

                        // Both restored indexes are clamped to the new last index, since the list
                        // is now shorter.
                        listBox.TopIndex = Math.Min(topIndex, listBox.Items.Count - 1);
                        if (selectedIndex >= 0 && listBox.Items.Count > 0)
                            listBox.SelectedIndex = Math.Min(selectedIndex, listBox.Items.Count - 1);

                        listBox.EndUpdate();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On right-click, finds the tab whose header contains the pointer. When areBan is false,
        /// that tab is selected and the context menu is shown at the pointer; when true, the menu's
        /// opacity is set to 0 and nothing is shown.
        /// </summary>
        private void TabControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0, loopTo = TabControl1.TabPages.Count - 1; i <= loopTo; i++)
                {
                    if (TabControl1.GetTabRect(i).Contains(e.Location))
                    {
                        if (!areBan)
                        {
                            TabControl1.SelectedIndex = i;
                            ContextMenuStrip1.Show(TabControl1, e.Location);
                            break;
                        }
                        else
                        {
                            ContextMenuStrip1.Opacity = 0d;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the selected tab, using its text as the channel name.
        /// </summary>
        private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (TabControl1.SelectedTab != null)
            {
                string channel = TabControl1.SelectedTab.Text;
                CloseChannel(channel);
            }
        }

        /// <summary>
        /// Closes a channel tab and forgets it; nothing happens unless connected and the name is
        /// non-empty. A name missing from channelTabs makes the indexer throw, and the catch ends
        /// the method with nothing removed.
        /// </summary>
        private void CloseChannel(string channel)
        {
            try
            {
                if (irc.IsConnected && !string.IsNullOrEmpty(channel))
                {
                    // PART is sent only when canJ is false; the local tab and dictionary entries
                    // are removed in both cases.
                    if (!canJ)
                    {
                        irc.RfcPart(channel);
                    }

                    var tabToRemove = channelTabs[channel];
                    var currentIndex = TabControl1.TabPages.IndexOf(tabToRemove);

                    // Before removing, a neighbour is selected: the next tab if the closed one is
                    // not last, else the previous. Example: three tabs, closing index 2 selects
                    // index 1; closing index 0 selects index 1.
                    if (TabControl1.TabPages.Count > 1)
                    {
                        if (currentIndex < TabControl1.TabPages.Count - 1)
                        {
                            TabControl1.SelectedIndex = currentIndex + 1;
                        }
                        else if (currentIndex - 1 >= 0)
                        {
                            TabControl1.SelectedIndex = currentIndex - 1;
                        }
                    }

                    if (TabControl1.TabPages.Contains(tabToRemove))
                    {
                        TabControl1.TabPages.Remove(tabToRemove);
                    }

                    // All three dictionaries drop the channel so later lookups by name no longer
                    // find the removed controls.
                    channelRichTextBoxes.Remove(channel);
                    channelListBoxes.Remove(channel);
                    channelTabs.Remove(channel);
                    HighlightTab("Estado");
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs ConnectToIrc on a background thread so the UI stays responsive during connection; a
        /// background thread does not keep the process alive when the form exits.
        /// </summary>
        private void Button4_Click(object sender, EventArgs e)
        {
            var irccThread = new Thread(ConnectToIrc);
            irccThread.IsBackground = true;
            irccThread.Start();
        }

        /// <summary>
        /// Asks for a channel in a modal dialog, joins it and switches to its tab if one is already
        /// open. privFocus is set around the dialog and reset only when a channel was entered.
        /// </summary>
        private void AbrirSALAToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            privFocus = true;
            My.MyProject.Forms.frmchan.ShowDialog();
            string canal = My.MyProject.Forms.frmchan.canal;
            if (!string.IsNullOrWhiteSpace(canal))
            {
                // A leading # is added when missing, so "charla" becomes "#charla".
                if (!canal.StartsWith("#"))
                {
                    canal = "#" + canal;
                }

                // joinBancanal is set before RfcJoin, so it already holds the channel name when
                // the join is sent.
                joinBancanal = canal;
                irc.RfcJoin(canal);

                foreach (TabPage tab in TabControl1.TabPages)
                {
                    if (tab.Text.Equals(canal, StringComparison.OrdinalIgnoreCase))
                    {
                        TabControl1.SelectedTab = tab;
                        break;
                    }
                }
                privFocus = false;
            }
        }

        /// <summary>
        /// Blue theme: paints each tab and its direct RichTextBox, ListBox and TextBox children,
        /// the status box and every private chat form, then marks blue as the only active theme
        /// flag. Controls nested deeper inside a tab are not reached by this loop.
        /// </summary>
        private void PictureBox2_Click(object sender, EventArgs e)
        {
            try
            {
                PictureBox2.TabStop = false;

                foreach (TabPage tab in TabControl1.TabPages)
                {
                    tab.BackColor = SystemColors.ActiveCaption;

                    foreach (Control control in tab.Controls)
                    {
                        if (control is RichTextBox)
                        {
                            ((RichTextBox)control).BackColor = SystemColors.ActiveCaption;
                        }
                        else if (control is ListBox)
                        {
                            ((ListBox)control).BackColor = Color.FromArgb(61, 105, 162);
                        }
                        else if (control is TextBox)
                        {
                            ((TextBox)control).BackColor = Color.FromArgb(206, 223, 240);
                        }
                    }
                }

                StatusTextBox.BackColor = SystemColors.ActiveCaption;

                foreach (var privateChatForm in privateChatForms.Values)
                {
                    privateChatForm.RichTextBox1.BackColor = SystemColors.ActiveCaption;
                    privateChatForm.txtSendMessage.BackColor = Color.FromArgb(206, 223, 240);
                }

                // Exactly one flag is true after a theme click; Form1_Closing reads them to store
                // the colour name.
                turquesa = false;
                blue = true;
                gold = false;
                dark = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Dark theme, same steps as the blue handler: dark grey text areas, black user lists,
        /// light grey input boxes.
        /// </summary>
        private void PictureBox1_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (TabPage tab in TabControl1.TabPages)
                {
                    tab.BackColor = Color.DarkGray;

                    foreach (Control control in tab.Controls)
                    {
                        if (control is RichTextBox)
                        {
                            ((RichTextBox)control).BackColor = Color.DarkGray;
                        }
                        else if (control is ListBox)
                        {
                            ((ListBox)control).BackColor = Color.Black;
                        }
                        else if (control is TextBox)
                        {
                            ((TextBox)control).BackColor = Color.Gainsboro;
                        }
                    }
                }

                StatusTextBox.BackColor = Color.DarkGray;

                foreach (var privateChatForm in privateChatForms.Values)
                {
                    privateChatForm.RichTextBox1.BackColor = Color.DarkGray;
                    privateChatForm.txtSendMessage.BackColor = Color.Gainsboro;
                }

                // Only dark is set, so closing saves "dark".
                turquesa = false;
                blue = false;
                gold = false;
                dark = true;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Turquoise theme, same steps as the other theme handlers with teal shades.
        /// </summary>
        private void PictureBox4_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (TabPage tab in TabControl1.TabPages)
                {
                    tab.BackColor = Color.FromArgb(115, 178, 180);

                    foreach (Control control in tab.Controls)
                    {
                        if (control is RichTextBox)
                        {
                            ((RichTextBox)control).BackColor = Color.FromArgb(115, 178, 180);
                        }
                        else if (control is ListBox)
                        {
                            ((ListBox)control).BackColor = Color.DarkCyan;
                        }
                        else if (control is TextBox)
                        {
                            ((TextBox)control).BackColor = Color.FromArgb(201, 233, 233);
                        }
                    }
                }

                StatusTextBox.BackColor = Color.FromArgb(115, 178, 180);

                foreach (var privateChatForm in privateChatForms.Values)
                {
                    privateChatForm.RichTextBox1.BackColor = Color.FromArgb(115, 178, 180);
                    privateChatForm.txtSendMessage.BackColor = Color.FromArgb(201, 233, 233);
                }

                // Only turquesa is set, so closing saves "turquesa".
                turquesa = true;
                blue = false;
                gold = false;
                dark = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Gold theme, same steps as the other theme handlers with amber shades.
        /// </summary>
        private void PictureBox3_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (TabPage tab in TabControl1.TabPages)
                {
                    tab.BackColor = Color.FromArgb(235, 187, 82);

                    foreach (Control control in tab.Controls)
                    {
                        if (control is RichTextBox)
                        {
                            ((RichTextBox)control).BackColor = Color.FromArgb(235, 187, 82);
                        }
                        else if (control is ListBox)
                        {
                            ((ListBox)control).BackColor = Color.FromArgb(199, 136, 6);
                        }
                        else if (control is TextBox)
                        {
                            ((TextBox)control).BackColor = Color.PaleGoldenrod;
                        }
                    }
                }

                StatusTextBox.BackColor = Color.FromArgb(235, 187, 82);

                foreach (var privateChatForm in privateChatForms.Values)
                {
                    privateChatForm.RichTextBox1.BackColor = Color.FromArgb(235, 187, 82);
                    privateChatForm.txtSendMessage.BackColor = Color.PaleGoldenrod;
                }

                // Only gold is set, so closing saves "gold".
                turquesa = false;
                blue = false;
                gold = true;
                dark = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Removes every channel tab except the first and clears all channel dictionaries, running
        /// on the UI thread through Invoke so it can be called from the IRC thread.
        /// </summary>
        private void CloseAllChannels()
        {
            Invoke(new d(() =>
            {
                try
                {
                    var tabsToRemove = new List<TabPage>();

                    // Starts at index 1 so the first tab is kept. Tabs are collected first and
                    // removed afterwards, because removing while indexing would shift the
                    // remaining tabs and skip every other one.
                    for (int i = 1; i <= TabControl1.TabPages.Count - 1; i++)
                    {
                        tabsToRemove.Add(TabControl1.TabPages[i]);
                    }

                    foreach (var tab in tabsToRemove)
                    {
                        TabControl1.TabPages.Remove(tab);
                    }

                    channelRichTextBoxes.Clear();
                    channelListBoxes.Clear();
                    channelTabs.Clear();
                    // First is set back to true once the channel state is cleared.
                    First = true;
                }
                catch (Exception ex)
                {

                }
            }));
        }

        /// <summary>
        /// Returns how many entries the active channel's user list holds, or 0 when the selected
        /// tab has no user list (the status tab or the no-channel text).
        /// </summary>
        private int GetUserCountInActiveListBox()
        {
            try
            {
                string activeChannel = GetActiveChannel();

                if (string.IsNullOrEmpty(activeChannel))
                    return 0;

                if (channelListBoxes.ContainsKey(activeChannel))
                {
                    return channelListBoxes[activeChannel].Items.Count;
                }

                return 0;
            }
            catch (Exception ex)
            {
            }

            return default;
        }


        /// <summary>
        /// Strips IRC formatting codes from text: a colour code \x03 with one or two digits and an
        /// optional comma plus one or two background digits, bold \x02, reset \x0F, and a bare
        /// \x03. The lazy (.*?) after \x02 matches nothing, so only the bold character is removed.
        /// Example: "\x0304,12Hola\x02!\x0F" becomes "Hola!". Any exception is caught and the
        /// method returns null.
        /// </summary>
        public string EliminarCaracteres(string input)
        {
            try
            {
                string patron = @"\u0003(\d{1,2})(,(\d{1,2}))?|(\x02)(.*?)|(\x0F)|(\x03)";
                string resultado = Regex.Replace(input, patron, "");
                return resultado;
            }
            catch (Exception ex)
            {
            }

            return default;
        }

        /// <summary>
        /// Returns the selected tab's text, which the dictionaries use as the channel key, or the
        /// fixed text "Ningún canal activo" when there are no tabs or none is selected; callers
        /// compare against that exact text.
        /// </summary>
        public string GetActiveChannel()
        {
            try
            {
                if (TabControl1.TabPages.Count > 0)
                {
                    TabPage selectedTab = TabControl1.SelectedTab;

                    if (selectedTab != null)
                    {
                        return selectedTab.Text;
                    }
                }

                return "Ningún canal activo";
            }
            catch (Exception ex)
            {
            }

            return default;
        }

        /// <summary>
        /// Returns the active channel's topic with formatting codes removed, or null when no
        /// channel is active or no topic is stored for it.
        /// </summary>
        private string GetCleanTopicForActiveChannel()
        {
            try
            {
                string activeChannel = GetActiveChannel();

                // The comparison against "Ningún canal activo" must use the same text
                // GetActiveChannel returns for the no-channel case.
                if (string.IsNullOrEmpty(activeChannel) || string.Equals(activeChannel, "Ningún canal activo", StringComparison.CurrentCultureIgnoreCase))
                    return null;

                if (channelTopics.ContainsKey(activeChannel))
                {
                    string longTopic = channelTopics[activeChannel];
                    return EliminarCaracteres(longTopic);
                }

                return null;
            }
            catch (Exception ex)
            {
            }

            return default;
        }

        /// <summary>
        /// Runs on every Timer1 tick. When an update file exists in the temp folder, it is started
        /// through the shell, the UI thread blocks until it exits, and the application closes and
        /// exits with code -1. Otherwise the title's trailing space is toggled.
        /// </summary>
        private async void UpdateWindowTitle()
        {
            if (File.Exists(Path.Combine(Path.GetTempPath(), "Mini-CalreRel_Update")))
            {
                string updaterPath = Path.Combine(Path.GetTempPath(), "Mini-CalreRel_Update");
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.FileName = updaterPath;
                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.WorkingDirectory = Application.StartupPath;
                psi.UseShellExecute = true;
                var process = Process.Start(psi);
                process.WaitForExit();
                Close();
                Environment.Exit(-1);
            }

            // The title equals its right-trimmed form only when it has no trailing space: "Mini"
            // becomes "Mini " on one tick and "Mini" again on the next. TrimEnd removes every
            // trailing space, not just one.
            if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Text, Text.TrimEnd(Conversions.ToChar(" ")), false) == 0)
            {
                Text = Text + " ";
            }
            else
            {
                Text = Text.TrimEnd(Conversions.ToChar(" "));
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            UpdateWindowTitle();
        }

        /// <summary>
        /// Closes every open, undisposed private chat form and empties the dictionary. The loop
        /// runs over a copy of the values, so changes to the dictionary during Close do not break
        /// the enumeration.
        /// </summary>
        public void CloseAllPrivates()
        {
            try
            {
                foreach (var privateForm in privateChatForms.Values.ToList())
                {
                    if (privateForm != null && !privateForm.IsDisposed)
                    {
                        privateForm.Close();
                    }
                }

                privateChatForms.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Asks for a new nick and a password, then sends NICK with the value "nick:password".
        /// InputBox returns an empty string on cancel, and the empty-string test ends the method
        /// quietly in that case.
        /// </summary>
        private void CambiarNickToolStripMenuItem_Click(object sender, EventArgs e)
        {
            privFocus = true;
            tnewNick = Interaction.InputBox("Ingresa tu nuevo nick:", "Cambiar nick");

            if (Operators.CompareString(tnewNick, "", true) != 0)
            {
                // Whitespace-only input passes the empty test above and is rejected here with a
                // message.
                if (string.IsNullOrWhiteSpace(tnewNick))
                {
                    MessageBox.Show("Tu nuevo nick no puede estar vacío.", "Operación cancelada");
                    return;
                }

                // The case-insensitive comparison rejects a nick that differs from the current one
                // only in letter case.
                if (Operators.CompareString(tnewNick, nick, true) == 0)
                {
                    MessageBox.Show("Tu nuevo nick debe ser diferente del actual.", "Operación cancelada");
                    return;
                }

                My.MyProject.Forms.frmpass.ShowDialog();
                string passw = My.MyProject.Forms.frmpass.password;

                if (irc.IsConnected)
                {
                    // Trimming happens only after the checks, right before the command is built.
                    tnewNick = tnewNick.Trim();
                    irc.RfcNick(tnewNick + ":" + passw);
                }

                privFocus = false;
            }
        }

        /// <summary>
        /// Stores the keys of channelTabs as one comma-separated setting, for example "#a,#b", and
        /// saves the settings. Every non-empty key is written. When no channel is open, the setting
        /// is left as it was rather than cleared.
        /// </summary>
        private void saveChannels()
        {
            try
            {
                var channelNames = new List<string>();

                if (channelTabs.Count > 0)
                {
                    int i = 0;

                    foreach (var kvp in channelTabs)
                    {
                        if (i >= 0)
                        {
                            string channelName = kvp.Key;

                            if (!string.IsNullOrEmpty(channelName))
                            {
                                channelNames.Add(channelName);
                            }
                        }

                        i++;
                    }

                    My.MySettingsProperty.Settings.Channels = string.Join(",", channelNames);
                    My.MySettingsProperty.Settings.Save();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On closing, runs on the UI thread and persists the theme and window state, then saves
        /// open channels, disconnects and exits the application.
        /// </summary>
        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Invoke(new d(() =>
            {
                try
                {
                    // The flags are tested in the order blue, gold, turquesa, dark and the first
                    // true one is stored; if none is set, the saved colour is not changed.
                    if (blue)
                    {
                        My.MySettingsProperty.Settings.Color = "blue";
                    }
                    else if (gold)
                    {
                        My.MySettingsProperty.Settings.Color = "gold";
                    }
                    else if (turquesa)
                    {
                        My.MySettingsProperty.Settings.Color = "turquesa";
                    }
                    else if (dark)
                    {
                        My.MySettingsProperty.Settings.Color = "dark";
                    }

                    My.MySettingsProperty.Settings.Maxmin = MaxMin;

                    My.MySettingsProperty.Settings.Save();
                    // saveChannels saves the settings again after adding the channel list, so both
                    // the theme and the channels are written before DisconnectFromIrc runs.
                    saveChannels();
                    DisconnectFromIrc();
                    Application.Exit();
                }
                catch (Exception ex)
                {

                }
            }));
        }

        /// <summary>
        /// Double-clicking a channel name in the status box joins that channel and switches to its
        /// tab if one is already open; nothing happens while disconnected.
        /// </summary>
        private void StatusTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (isConnected)
            {
                int charIndex = StatusTextBox.GetCharIndexFromPosition(e.Location);
                string clickedWord = GetWordAtPosition(charIndex, "#", StatusTextBox);

                if (IsCursorOnChan(charIndex, StatusTextBox) && !string.IsNullOrWhiteSpace(clickedWord))
                {

                    // A bare "#" is kept as is; any other word gets a # prefix when missing.
                    if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(clickedWord.Trim().ToLower(), "#", false) == 0)
                    {
                        clickedWord = "#";
                    }
                    else if (!clickedWord.StartsWith("#"))
                    {
                        clickedWord = "#" + clickedWord;
                    }

                    // Only the text before the first space is used. Example: "canal extra" becomes
                    // "#canal extra", then "#canal".
                    clickedWord = clickedWord.Split(' ')[0];
                    joinBancanal = clickedWord;
                    irc.RfcJoin(clickedWord);

                    foreach (TabPage tab in TabControl1.TabPages)
                    {
                        if (tab.Text.Equals(clickedWord, StringComparison.OrdinalIgnoreCase))
                        {
                            TabControl1.SelectedTab = tab;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a hand cursor while the pointer is over a channel name and the text cursor
        /// elsewhere. The isoutC/isonC pair records which cursor was last set, so the cursor is
        /// changed only when the pointer crosses between the two kinds of text, not on every move.
        /// </summary>
        private void StatusTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isConnected)
                {
                    var richTextBox = (RichTextBox)sender;
                    int charIndex = richTextBox.GetCharIndexFromPosition(e.Location);

                    if (IsCursorOnChan(charIndex, richTextBox))
                    {
                        if (!isoutC)
                        {
                            richTextBox.Cursor = Cursors.Hand;
                            isoutC = true;
                            isonC = false;
                        }
                    }
                    else
                    {
                        if (!isonC)
                        {
                            richTextBox.Cursor = Cursors.IBeam;
                            isoutC = false;
                            isonC = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void StatusTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(e.LinkText))
                {
                    string link = e.LinkText.Trim();
                    if (link.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                    {
                        link = "http://" + link;
                    }

                    Uri uri;
                    if (Uri.TryCreate(link, UriKind.Absolute, out uri) &&
                        (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(uri.AbsoluteUri);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each new status line highlights the status tab and scrolls the box so the newest text is
        /// visible.
        /// </summary>
        private void StatusTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                HighlightTab("Estado");
                StatusTextBox.ScrollToCaret();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Writes a timestamped status line (24-hour HH:mm) saying whether join announcements were
        /// turned off or on. It writes only while connected; the checkbox state changes either way.
        /// The uppercase words are passed with true in the last AppendText argument.
        /// </summary>
        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {

            if (isConnected)
            {
                DateTime now = DateTime.Now;
                string formattedTime = now.ToString("HH:mm");

                if (!CheckBox1.Checked)
                {

                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - Has ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "DESACTIVADO", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " los mensajes que anuncian la ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "ENTRADA", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios." + "\r\n", System.Drawing.Color.Black, false);

                }
                else
                {

                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - Has ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "ACTIVADO", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " los mensajes que anuncian la ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "ENTRADA", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios." + "\r\n", System.Drawing.Color.Black, false);

                }

            }

        }

        /// <summary>
        /// Same as CheckBox1_CheckedChanged, but the status line reports whether part announcements
        /// were turned off or on.
        /// </summary>
        private void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {

            if (isConnected)
            {
                DateTime now = DateTime.Now;
                string formattedTime = now.ToString("HH:mm");

                if (!CheckBox2.Checked)
                {

                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - Has ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "DESACTIVADO", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " los mensajes que anuncian la ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "SALIDA", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios." + "\r\n", System.Drawing.Color.Black, false);

                }
                else
                {

                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - Has ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "ACTIVADO", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " los mensajes que anuncian la ", System.Drawing.Color.Black, false);
                    AppendText(StatusTextBox, "SALIDA", System.Drawing.Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios." + "\r\n", System.Drawing.Color.Black, false);

                }

            }

        }
    }
}
