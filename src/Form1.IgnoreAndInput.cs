/*
 * Keeps per-network lists of ignored nicks and IRCop nicks, prints WHO replies as a nick-info
 * block with clone detection, and handles the input box, the tab strip and incoming channel
 * actions. AddIgnore and AddIRCop file nicks under a short key derived from the server name by
 * GetNetworkKey. The save methods flatten the dictionaries into "key:nick" strings in application
 * settings, and the load methods clear and rebuild them from those strings. OnWho reads shared
 * fields such as isReg, Channels, tiempo, timeoutput and isNickInfo, which are filled elsewhere,
 * and then advances the whois queue. The key handlers look up per-channel list boxes, buttons and
 * histories by the name that GetActiveChannel returns.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Meebey.SmartIrc4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using static System.Collections.Specialized.BitVector32;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace Mini_CalreRel
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// Lower-cases the server and tests the substrings in order, so the first hit wins:
        /// "irc.chatzona.org" gives "chatzona". Every unrecognised server falls into the same
        /// "unknown" bucket. The server must be non-null, because ToLower is called on it.
        /// </summary>
        private string GetNetworkKey(string server)
        {
            if (server.ToLower().Contains("hispano") == true)
            {
                return "hispano";
            }
            else if (server.ToLower().Contains("chatzona.org") == true)
            {
                return "chatzona";
            }
            else if (server.ToLower().Contains("chateamos.org") == true)
            {
                return "chateamos";
            }
            return "unknown";
        }

        private void SaveIgnoreLists()
        {
            // Flattens every key and nick pair into one string, so key "hispano" with nick "Pepe"
            // becomes "hispano:Pepe". A key whose set is empty adds nothing, so that key does not
            // come back after a load.
            var ignoreList = new StringCollection();
            foreach (var serverEntry in IgnoreLists)
            {
                string server = serverEntry.Key;
                foreach (var nick in serverEntry.Value)
                    ignoreList.Add(server + ":" + nick);
            }
            // Replaces the whole stored collection rather than merging into it, so the settings
            // match the in-memory dictionary exactly.
            My.MySettingsProperty.Settings.IgnoreList = ignoreList;
        }

        private void LoadIgnoreLists()
        {
            // Clearing first means nicks that were added but never saved are lost when this runs.
            IgnoreLists.Clear();
            if (My.MySettingsProperty.Settings.IgnoreList != null)
            {
                foreach (var item in My.MySettingsProperty.Settings.IgnoreList)
                {
                    // Splits at the first colon only, so "hispano:a:b" gives key "hispano" and
                    // nick "a:b". A string with no colon yields one part and is skipped by the
                    // length check.
                    var parts = item.Split(new char[] { ':' }, 2);
                    if (parts.Length == 2)
                    {
                        string server = parts[0];
                        string nick = parts[1];
                        // Each set compares ordinally ignoring case, so "Pepe" and "pepe" count as
                        // one nick, and adding a nick twice has no effect.
                        if (!IgnoreLists.ContainsKey(server))
                            IgnoreLists[server] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        IgnoreLists[server].Add(nick);
                    }
                }
            }
        }

        /// <summary>
        /// Files the nick under the derived network key, not the raw server name. Nothing is
        /// written to settings until SaveIgnoreLists runs.
        /// </summary>
        public void AddIgnore(string server, string nick)
        {
            string netKey = GetNetworkKey(server);
            if (!IgnoreLists.ContainsKey(netKey))
                IgnoreLists[netKey] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            IgnoreLists[netKey].Add(nick);
        }

        /// <summary>
        /// Same flattening as SaveIgnoreLists, applied to the IRCop dictionary and stored in its
        /// own setting.
        /// </summary>
        private void SaveIRCopLists()
        {
            var IRCopList = new StringCollection();
            foreach (var serverEntry in IRCopLists)
            {
                string server = serverEntry.Key;
                foreach (var nick in serverEntry.Value)
                    IRCopList.Add(server + ":" + nick);
            }
            My.MySettingsProperty.Settings.IRCopList = IRCopList;
        }

        /// <summary>
        /// Mirrors LoadIgnoreLists: it clears the dictionary, splits each entry at the first colon,
        /// skips entries without one, and uses case-insensitive sets.
        /// </summary>
        private void LoadIRCopLists()
        {
            IRCopLists.Clear();
            if (My.MySettingsProperty.Settings.IRCopList != null)
            {
                foreach (var item in My.MySettingsProperty.Settings.IRCopList)
                {
                    var parts = item.Split(new char[] { ':' }, 2);
                    if (parts.Length == 2)
                    {
                        string server = parts[0];
                        string nick = parts[1];
                        if (!IRCopLists.ContainsKey(server))
                            IRCopLists[server] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        IRCopLists[server].Add(nick);
                    }
                }
            }
        }

        /// <summary>
        /// Called from OnWho whenever a reply flags an IRC operator, so IRCop nicks build up per
        /// network key as users are queried.
        /// </summary>
        private void AddIRCop(string server, string nick)
        {
            string netKey = GetNetworkKey(server);
            if (!IRCopLists.ContainsKey(netKey))
                IRCopLists[netKey] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            IRCopLists[netKey].Add(nick);
        }

        private void OnWho(object sender, WhoEventArgs e)
        {
            try
            {
                // The clones dictionary groups every nick seen by host, so nicks that share a host
                // are treated as clones of each other.
                string cloneKey = e.WhoInfo.Host;
                string clonacion = "";

                var clonToRemove = new List<string>();
                // Drops nicks that are no longer in nicksConectadosGlobal, then collects the hosts
                // left empty. The hosts are removed in a second loop because removing from the
                // dictionary while enumerating it would throw.
                foreach (var kvp in clones)
                {
                    kvp.Value.RemoveAll(wnick => !nicksConectadosGlobal.ContainsKey(wnick));
                    if (kvp.Value.Count == 0)
                        clonToRemove.Add(kvp.Key);
                }

                foreach (var expired in clonToRemove)
                    clones.Remove(expired);

                if (clones.ContainsKey(cloneKey) && clones[cloneKey].Count == 0)
                    clones.Remove(cloneKey);

                // Registers the queried nick under its host, with no duplicates, before the clone
                // list is built.
                if (!clones.ContainsKey(cloneKey))
                    clones[cloneKey] = new List<string>();
                if (!clones[cloneKey].Contains(e.WhoInfo.Nick))
                    clones[cloneKey].Add(e.WhoInfo.Nick);

                // The list includes the queried nick itself, so the Clones line is printed only
                // when the host holds another connected nick.
                var filtered = clones[cloneKey].Where(n => nicksConectadosGlobal.ContainsKey(n)).ToList();
                // A host holding connected nicks "Ana" and "Luis" yields "Ana, Luis". With only
                // the queried nick, clonacion stays empty.
                if (filtered.Count > 1)
                {
                    clonacion = $"{string.Join(", ", filtered)}";
                }

                // isReg is shared state. Any value other than " [Registrado]" (compared ignoring
                // case) is reset to " [Sin registrar]".
                if (Operators.CompareString(isReg, " [Registrado]", true) != 0) 
                    isReg = " [Sin registrar]";
                // For the user's own nick, the imReg flag decides the registration label
                // regardless of what isReg held.
                if (Operators.CompareString(e.WhoInfo.Nick, nick, true) == 0)
                {
                    if (imReg)
                        isReg = " [Registrado]";
                    else
                        isReg = " [Sin registrar]";
                }

                // Operators.CompareString treats null as an empty string, so these defaults apply
                // when the field is either null or "".
                if (Operators.CompareString(Channels, null, true) == 0)
                    Channels = "Ocultos 👻";
                if (Operators.CompareString(tiempo, null, true) == 0)
                    tiempo = "N/D";
                if (Operators.CompareString(timeoutput, null, true) == 0)
                    timeoutput = "N/D";

                // The block prints only when isNickInfo was set before the WHO reply arrived. It
                // is cleared at the end, so later replies do not print it again.
                if (isNickInfo == true)
					{
                    AppendText(StatusTextBox , "\r\n=== Info 🕵️ ======================================\r\n" , Color.Black, false, null, false, TabControl1, false);
                    AppendText(StatusTextBox, $"➔ Nick: {e.WhoInfo.Nick}{isReg}", Color.Black, false, null, false, TabControl1, false);
                    // Because CompareString treats null as "", an empty clonacion counts as equal
                    // here. With no clones, only a line break is printed.
                    if (Operators.CompareString(clonacion, null, true) != 0)
                        AppendText(StatusTextBox, $"  ❯❯❯ Clones: {clonacion}\r\n", Color.Black, false, null, false, TabControl1, false);
                    else
                        AppendText(StatusTextBox, "\r\n", Color.Black, false, null, false, TabControl1, false);

                    // The hostname and real name go through DecodeAndDisplayColors, while the
                    // other lines are appended as plain black text.
                    DecodeAndDisplayColors($"➔ Hostname: {e.WhoInfo.Ident}@{e.WhoInfo.Host}\r\n" , StatusTextBox, null, TabControl1);
                    DecodeAndDisplayColors($"➔ Nombre: {e.WhoInfo.Realname}\r\n" , StatusTextBox, null, TabControl1);
                    AppendText(StatusTextBox , $"➔ Canales: {Channels}\r\n" , Color.Black, false, null, false, TabControl1, false);
                    AppendText(StatusTextBox , $"➔ Servidor: {e.WhoInfo.Server}{serverNum}\r\n" , Color.Black, false, null, false, TabControl1, false);
                    // Each value gets its emoji only when it is not "N/D", so the defaults set
                    // above print without one.
                    AppendText(StatusTextBox , $"➔ Fecha de ingreso: {(Operators.CompareString(tiempo, "N/D", true) == 0 ? "N/D" : $"{tiempo} ⏰")} - Tiempo inactivo: {(Operators.CompareString(timeoutput, "N/D", true) == 0 ? "N/D" : $"{timeoutput} ⏳")}\r\n" , Color.Black, false, null, false, TabControl1, false);
                    AppendText(StatusTextBox , $"➔ Conexión previa: {lastdate}\r\n" , Color.Black, false, null, false, TabControl1, false);
                    AppendText(StatusTextBox , $"➔ Ausente: {e.WhoInfo.IsAway}{(e.WhoInfo.IsAway ? " ☕" : "")}\r\n" , Color.Black, false, null, false, TabControl1, false);

                    // An IRCop line is drawn in dark red, and the nick is recorded under the
                    // network key of the current server field.
                    if (true == e.WhoInfo.IsIrcOp)
                    {
                        AppendText(StatusTextBox , $"➔ IRCop: {e.WhoInfo.IsIrcOp} 👮\r\n" , Color.DarkRed, false, null, false, null, false);
                        AddIRCop(server, e.WhoInfo.Nick);
                    }
                    else
                        AppendText(StatusTextBox , "➔ IRCop: False\r\n" , Color.Black, false, null, false, null, false);
                    AppendText(StatusTextBox, "==================================================\r\n", Color.Black, false, null, false, TabControl1, false);
					isNickInfo = false;
                }

                // Runs after every successful reply, whether or not the info block printed. An
                // exception skips this call.
                ProcessWhoisQueue();

            }
            catch (Exception ex)
            {
                // Reports the failure in the status box with the HH:mm time, the nick and the full
                // exception text, and sets and clears the Visual Basic error state around it.
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                string str = DateTime.Now.ToString("HH:mm");
                AppendText(StatusTextBox , string.Concat("\r\n", str, " - ⚠️ Error al obtener información de ") , Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, e.WhoInfo.Nick + ex2.ToString() + "\r\n", Color.Black, true, null, false, TabControl1, false);
                ProjectData.ClearProjectError();
            }
        }

        private void InputTextBox_PreKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+Shift jumps to the first nick of the active channel's list. This assumes the
            // channel has a list box with at least one item.
            if (e.Control && e.Shift)
            {
                string currentChannel = GetActiveChannel();
                var listBox = channelListBoxes[currentChannel];
                listBox.SelectedIndex = 0;
                listBox.Focus();
            }

            if (e.KeyCode == Keys.Tab)
            {
                // Marking Tab as an input key keeps it from moving focus, so InputTextBox_KeyDown
                // receives it and can run nick completion.
                e.IsInputKey = true;
            }
        }

        private void InputTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            // The Copiar, Cortar and Eliminar items are found by their text, ignoring case, and
            // are enabled only when text is selected. Any item that is missing is left alone.
            if (e.Button == MouseButtons.Right)
            {
                var textBox = (TextBox)sender;
                var contextMenu = textBox.ContextMenuStrip;

                if (contextMenu != null)
                {
                    var copyMenuItem = contextMenu.Items.OfType<ToolStripMenuItem>()
                                        .FirstOrDefault(i => Operators.CompareString(i.Text, "Copiar", true) == 0);
                    var cutMenuItem = contextMenu.Items.OfType<ToolStripMenuItem>()
                                        .FirstOrDefault(i => Operators.CompareString(i.Text, "Cortar", true) == 0);
                    var deleteMenuItem = contextMenu.Items.OfType<ToolStripMenuItem>()
                                        .FirstOrDefault(i => Operators.CompareString(i.Text, "Eliminar", true) == 0);

                    bool hasSelection = !string.IsNullOrEmpty(textBox.SelectedText);
                    if (copyMenuItem != null) copyMenuItem.Enabled = hasSelection;
                    if (cutMenuItem != null) cutMenuItem.Enabled = hasSelection;
                    if (deleteMenuItem != null) deleteMenuItem.Enabled = hasSelection;
                }
            }
        }

        private void InputTextBox_TextChanged(object sender, EventArgs e)
        {
            string currentChannel = GetActiveChannel();
            var textBox = (TextBox)sender;
            // Measures the text on a single line with unlimited size. The box width minus 32
            // pixels is the limit, so a 300-pixel box allows 268 pixels of text.
            var textWidth = TextRenderer.MeasureText(textBox.Text, textBox.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine).Width;
            var textBoxWidth = textBox.Width - 32;

            if (textWidth > textBoxWidth)
            {
                // Hides the channel's button once the text would run past the limit.
                channelButtons[currentChannel].Visible = false;
            }
            else if (!rawResponse && !channelButtons[currentChannel].Visible)
            {
                // When the text fits again and rawResponse is off, the button is shown again. The
                // box scrolls back to the start and then the caret returns to where it was.
                int cursorPosition = textBox.SelectionStart;
                channelButtons[currentChannel].Visible = true;
                textBox.SelectionStart = 0;
                textBox.ScrollToCaret();
                textBox.SelectionStart = cursorPosition;
            }
        }

        private void InputTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            string currentChannel = GetActiveChannel();
            var textBox = (TextBox)sender;
            var listBox = channelListBoxes[currentChannel];
            var outputRichTextBox = channelRichTextBoxes[currentChannel];

            // F3 always triggers a rejoin, and F9 only while ZonaReJoin is set. Any open frmchan
            // window is closed first. ZonaReJoin is cleared even when not connected, and the rest
            // of the handler is skipped.
            if (e.KeyCode == Keys.F3 || (e.KeyCode == Keys.F9 && ZonaReJoin == true))
            {
                if (isConnected == true)
                {
                    e.SuppressKeyPress = true;
                    if (Application.OpenForms.OfType<frmchan>().Any())
                        Application.OpenForms.OfType<frmchan>().First().Close();
                    isRejoin = true;
                    reJoin();
                }
                ZonaReJoin = false;
                return;
            }

            // F1 selects the first tab and F2 the last.
            if (e.KeyCode == Keys.F1)
            {
                TabControl1.SelectedIndex = 0;
            }
            else if (e.KeyCode == Keys.F2)
            {
                TabControl1.SelectedIndex = TabControl1.TabPages.Count - 1;
            }

            if (e.Control && e.KeyCode == Keys.V)
            {
                // Ctrl+V is handled by hand, so the default paste is suppressed.
                e.SuppressKeyPress = true;
                if (Clipboard.ContainsText())
                {
                    string pastedText = Clipboard.GetText();
                    if (!string.IsNullOrEmpty(pastedText))
                    {
                        // Each CR and LF becomes its own space, so "hola\r\nque" pastes as "hola
                        // que" with two spaces. This keeps the input to one line.
                        pastedText = pastedText.Replace("\r", " ").Replace("\n", " ");
                        // The pasted text replaces the current selection, and the caret then moves
                        // to the end.
                        textBox.SelectedText = pastedText;
                        textBox.SelectionStart = textBox.TextLength;
                        textBox.ScrollToCaret();
                    }
                }
            }

            switch (e.KeyCode)
            {
                case Keys.Tab:
                    {
                        e.SuppressKeyPress = true;
                        e.SuppressKeyPress = true;
                        // The last space-separated word of the trimmed text is the completion
                        // prefix. With empty text it is "".
                        string text = textBox.Text.Trim();
                        string lastWord = text.Split(' ').Last().Trim();

                        // Strips the '@' and '+' prefixes and sorts case-insensitively. The last
                        // argument is true only when no nick starts with the prefix. An empty
                        // prefix matches every nick, so it is false unless the list is empty.
                        var sortedItems = listBox.Items.Cast<string>()
                                               .Select(i => i.TrimStart(new char[] { '@', '+' }))
                                               .OrderBy(i => i, StringComparer.OrdinalIgnoreCase)
                                               .ToList();

                        AutoCompleteTextBoxWithBestMatchOrNextItem(
                            textBox,
                            (BufferedListBox)(object)listBox,
                            !sortedItems.Any((string i) => i.StartsWith(lastWord, StringComparison.OrdinalIgnoreCase))
                        );
                        // Puts the caret after the completed text.
                        textBox.SelectionStart = textBox.Text.Length;
                        break;
                    }
                case Keys.Up:
                    {
                        e.SuppressKeyPress = true;
                        if (!channelMessageHistories.ContainsKey(currentChannel))
                            break;

                        // Walks back through the history and skips entries equal to the text
                        // already shown, ignoring case, so repeated identical lines take one
                        // press. It stops at index 0. This assumes an index entry exists for any
                        // channel that has a history.
                        while (currentChannelHistoryIndexes[currentChannel] > 0)
                        {
                            currentChannelHistoryIndexes[currentChannel]--;
                            string prevMsg = channelMessageHistories[currentChannel][currentChannelHistoryIndexes[currentChannel]];
                            if (Operators.CompareString(textBox.Text, prevMsg, true) != 0)
                            {
                                textBox.Text = prevMsg;
                                textBox.SelectionStart = textBox.Text.Length;
                                break;
                            }
                        }
                        break;
                    }
                case Keys.Down:
                    {
                        e.SuppressKeyPress = true;
                        if (!channelMessageHistories.ContainsKey(currentChannel))
                            break;

                        // Pressing Down while the box holds the newest entry clears it, giving an
                        // empty line past the end of history.
                        if (currentChannelHistoryIndexes[currentChannel] == channelMessageHistories[currentChannel].Count - 1
                            && Operators.CompareString(textBox.Text, channelMessageHistories[currentChannel].Last(), true) == 0)
                        {
                            textBox.Clear();
                        }

                        // Moves forward the same way, skipping entries that match the current
                        // text.
                        while (currentChannelHistoryIndexes[currentChannel] < channelMessageHistories[currentChannel].Count - 1)
                        {
                            currentChannelHistoryIndexes[currentChannel]++;
                            string nextMsg = channelMessageHistories[currentChannel][currentChannelHistoryIndexes[currentChannel]];
                            if (Operators.CompareString(textBox.Text, nextMsg, true) != 0)
                            {
                                textBox.Text = nextMsg;
                                textBox.SelectionStart = textBox.Text.Length;
                                break;
                            }
                        }
                        break;
                    }
                case Keys.Return:
                    {
                        e.SuppressKeyPress = true;
                        string message = textBox.Text;
                        // Empty input does nothing apart from swallowing the Enter key.
                        if (!string.IsNullOrEmpty(message))
                        {                         
                            // BeginUpdate and EndUpdate wrap the send on the channel's output box,
                            // and it is scrolled to the end afterwards.
                            BeginUpdate(outputRichTextBox);

                            SendMessagePart(message);
                            textBox.Clear();
                            // Shows botonPersonalizado again once the input is cleared.
                            botonPersonalizado.Visible = true;
                            textBox.Invalidate();
                            textBox.Update();

                            EndUpdate(outputRichTextBox);
                            RichTextBoxHelper.ScrollToEnd(outputRichTextBox);                        }

                        break;
                    }
            }
        }

        private void TabControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse button over a tab records it as the drag source, with its starting index.
            for (int i = 0; i <= TabControl1.TabPages.Count - 1; i++)
            {
                if (TabControl1.GetTabRect(i).Contains(e.Location))
                {
                    draggingTab = TabControl1.TabPages[i];
                    dragStartIndex = i;
                    break;
                }
            }

            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0; i <= TabControl1.TabPages.Count - 1; i++)
                {
                    if (TabControl1.GetTabRect(i).Contains(e.Location))
                    {
                        // For the first tab the menu is made fully transparent instead of shown.
                        // For any other tab it appears only while areBan is false, and the handler
                        // returns.
                        if (i == 0)
                        {
                            ContextMenuStrip1.Opacity = 0.0d;
                        }
                        else
                        {
                            if (!areBan)
                            {
                                ContextMenuStrip1.Opacity = 100.0d;
                                ContextMenuStrip1.Show(TabControl1, e.Location);
                            }
                            else
                                ContextMenuStrip1.Opacity = 0.0d;
                            return;
                        }
                    }
                }
            }
        }

        private void TabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0 && e.Index < TabControl1.TabPages.Count)
            {
                Graphics g = e.Graphics;
                var tabPage = TabControl1.TabPages[e.Index];
                Rectangle bounds = e.Bounds;
                string tabText = tabPage.Text;

                var defaultForeColor = SystemColors.ControlText;
                Brush backBrush = new SolidBrush(SystemColors.Control);

                // The selected tab is painted light coral when private messages are blocked for
                // it, and with the inactive-caption colour otherwise. An unselected tab keeps the
                // default background and takes its text colour from tabColors when one is set.
                if (e.Index == TabControl1.SelectedIndex)
                {
                    if (bloquearPrivadosPorCanal.ContainsKey(tabText) && bloquearPrivadosPorCanal[tabText])
                        backBrush = new SolidBrush(Color.LightCoral);
                    else
                        backBrush = new SolidBrush(SystemColors.InactiveCaption);
                }
                else if (tabColors.ContainsKey(tabText))
                {
                    defaultForeColor = tabColors[tabText];
                }

                g.FillRectangle(backBrush, bounds);

                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                Size textSize = TextRenderer.MeasureText(tabText, tabPage.Font);
                // Text wider than the tab drops horizontal centring, so it is left-aligned and cut
                // off with an ellipsis.
                if (textSize.Width > bounds.Width)
                {
                    flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                }
                TextRenderer.DrawText(g, tabText, tabPage.Font, bounds, defaultForeColor, flags);
                backBrush.Dispose();
            }
        }

        public void HighlightTab(string channel)
        {
            try
            {
                var invalidatedTabs = new List<Rectangle>();
                // Colours the channel's tab red only when it is not the selected tab. tabColors is
                // keyed by tab text.
                if (channelTabs.ContainsKey(channel))
                {
                    var tab = channelTabs[channel];
                    if (TabControl1.SelectedTab == null || Operators.CompareString(TabControl1.SelectedTab.Text, channel, true) != 0)
                    {
                        // A tab is queued for repaint only when its colour actually changes, which
                        // avoids redrawing tabs that are already red.
                        if (!tabColors.ContainsKey(tab.Text) || tabColors[tab.Text] != Color.Red)
                        {
                            tabColors[tab.Text] = Color.Red;
                            var rect = TabControl1.GetTabRect(TabControl1.TabPages.IndexOf(tab));
                            invalidatedTabs.Add(rect);
                        }
                    }
                }

                // The first tab is matched by its text, ignoring case, so a message addressed to
                // its name marks it red even when it is selected.
                var firstTab = TabControl1.TabPages[0];
                if (firstTab != null && Operators.CompareString(firstTab.Text, channel, true) == 0)
                {
                    if (!tabColors.ContainsKey(firstTab.Text) || tabColors[firstTab.Text] != Color.Red)
                    {
                        tabColors[firstTab.Text] = Color.Red;
                        var rect = TabControl1.GetTabRect(0);
                        invalidatedTabs.Add(rect);
                    }
                }

                foreach (var rect in invalidatedTabs)
                {
                    TabControl1.Invalidate(rect);
                }
            }
            catch (Exception ex)
            {
                // Any error while highlighting is swallowed. The tab simply stays uncoloured.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        private void OnAction(object sender, ActionEventArgs e)
        {
            // Events can arrive off the UI thread, so the handler re-invokes itself on the form's
            // thread before touching any controls.
            if (base.InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnAction(sender, e)));
                return;
            }

            rawResponse = false;
            var selectedTabPage = TabControl1.SelectedTab;
            // The channel must already have an output box in channelRichTextBoxes.
            var outputRichTextBox = channelRichTextBoxes[e.Data.Channel];

            if (selectedTabPage != null)
            {
                string userNick = e.Data.Nick;
                // Looks up ignores under the string value of the network field. An ignored user
                // produces no output, no mention alert and no tab highlight.
                if (!IgnoreLists.ContainsKey(Conversions.ToString(network)) ||
                    !IgnoreLists[Conversions.ToString(network)].Contains(userNick))
                {
                    string message = e.Data.Message;
                    // Drops everything up to the first space and then the final character. For
                    // example, "ACTION baila." becomes "baila". A message with no space keeps its
                    // whole text before the last character is dropped.
                    string cleanMessage = message.Substring(message.IndexOf(" ") + 1);
                    string timestamp = DateTime.Now.ToString("HH:mm");
                    cleanMessage = cleanMessage.Substring(0, cleanMessage.Length - 1);

                    msgChan(userNick, cleanMessage, timestamp, Color.Navy, Color.Navy, Color.Navy, outputRichTextBox, Color.Black, true);

                    // Searches the raw message for the user's own nick as a case-insensitive
                    // substring, so a longer word that contains the nick also counts as a mention.
                    if (e.Data.Message.IndexOf(nick, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        AppendText(StatusTextBox, string.Concat("\r\n", timestamp, " - 🔔 Has sido mencionado en el canal "), Color.Black, false, null, false, TabControl1, false);
                        AppendText(StatusTextBox, e.Data.Channel, Color.Black, true, null, false, TabControl1, false);
                        AppendText(StatusTextBox, " por ", Color.Black, false, null, false, TabControl1, false);
                        AppendText(StatusTextBox, string.Concat(e.Data.Nick, ": "), Color.Black, true, null, false, TabControl1, false);
                        AppendText(StatusTextBox, "", Color.Black, false, null, false, TabControl1, false);

                        DecodeAndDisplayColors(cleanMessage + "\r\n" , StatusTextBox , null, TabControl1);

                        // After a mention, the active channel's box is repainted and redraw is
                        // turned on. Then the taskbar icon flashes.
                        string activeChannel = GetActiveChannel();
                        if (channelTextBoxes.ContainsKey(activeChannel) && channelRichTextBoxes.ContainsKey(activeChannel))
                        {
                            var activeRichTextBox = channelRichTextBoxes[activeChannel];
                            activeRichTextBox.Invalidate();
                            activeRichTextBox.Update();
                            SendMessage(activeRichTextBox.Handle, WM_SETREDRAW, true, 0);
                        }

                        FlashTaskbarIcon(Handle);
                    }
                    // The channel tab is highlighted for every action that is not ignored, whether
                    // or not it mentions the user.
                    HighlightTab(e.Data.Channel);
                }
            }
        }
    }
}
