/*
 * Sends text typed in a channel tab to the IRC server, and keeps the zoom, the nick lists and the
 * user's channel rank for the main form's tabs. SendMessagePart passes lines that start with a
 * slash to SendCommand. It cuts other lines into pieces, colours any nick from the channel list
 * that appears as a mention, and runs each piece through ApplyWritingFormat. It then echoes the
 * piece locally, sends it to the channel and records the whole message in the history. The zoom
 * buttons move the shared MaxMin step counter within -12..18, rescale every channel text box and
 * list box, and save the counter to the settings through AdjustPriv. OnNames and
 * RemoveUserFromListBox add and remove nicks in the per-channel list boxes, and CheckLvl reports
 * the founder, successor or moderator rank from the per-channel tables.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        private void SendMessagePart(string message)
        {
            // The target channel and the echo box come from the selected tab's text, while the
            // nick list used for mentions below comes from GetActiveChannel.
            var channel = TabControl1.SelectedTab.Text;
            var SelectedRichTextBox = channelRichTextBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            // Blank lines are dropped, so "a\r\n\r\nb" sends two pieces, "a" and "b".
            string[] lines = message.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // A command is handed over whole, before any splitting or colouring, and it is not
            // added to the channel history.
            if (message.TrimStart().StartsWith("/"))
            {
                SendCommand(message.TrimStart());
                return;
            }

            // Spans that start with a bold code (0x02) and run to the next reset code (0x0F) are
            // copied verbatim by ApplyWritingFormat; only text outside them gets the writing
            // colour.
            var ircColorPattern = new System.Text.RegularExpressions.Regex("\u0002.*?\u000F");
            // One Random instance serves both the mention colours and ApplyWritingFormat for the
            // whole message.
            var random = new Random();


            foreach (var line in lines)
            {
                string currentActiveChannel = GetActiveChannel();
                var listBox = channelListBoxes[currentActiveChannel];
                // The set is rebuilt for each line, so a nick is coloured only in the first
                // 441-character piece of that line that mentions it.
                var mencionesReemplazadas = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // Each line is cut into pieces of at most 441 characters: a 1000-character line
                // gives pieces at 0, 441 and 882 with lengths 441, 441 and 118, each sent as its
                // own message.
                for (int part = 0; part <= line.Length - 1; part += 441)
                {
                    string textoParteOriginal = line.Substring(part, Math.Min(441, line.Length - part)).Trim();

                    foreach (object nickRaw in listBox.Items)
                    {
                        // Status prefixes are stripped from the list entry, so "@Ana" is matched
                        // as the nick "Ana".
                        string nickAislado = nickRaw.ToString().Trim().TrimStart('@', '+', '%');

                        if (!string.IsNullOrWhiteSpace(nickAislado) && !mencionesReemplazadas.Contains(nickAislado))
                        {
                            // Each candidate wraps the nick in bold and a colour code whose
                            // foreground and background numbers are equal; one candidate is picked
                            // at random for each mention.
                            var listaRGB = new System.Collections.Generic.List<string>
                {
                    $"\u0002\u0003{"05"},{"05"}{nickAislado}\u0003\u0002",
                    $"\u0002\u0002\u0003{"04"},{"04"}{nickAislado}\u0003\u0002",
                    $"\u0002\u0002\u0003{"02"},{"02"}{nickAislado}\u0003\u0002"
                };

                            // The bold and italic markers are appended after the coloured nick so
                            // that the text following the mention keeps the user's writing style.
                            string marcadorColor = IsBold ? "\u0002" : "";
                            marcadorColor += IsItalic ? "\u001D" : "";

                            // The pattern matches the nick only as a whole word: it must follow
                            // the start of the text or whitespace, it may carry one @, + or %
                            // prefix, and it must be followed by whitespace, the end of the text
                            // or one of ! . , : ; ?. For example, "Ana:" matches but "Anabel" does
                            // not.
                            string patronMention = $@"(?<=^|\s)[@+%]?{System.Text.RegularExpressions.Regex.Escape(nickAislado)}(?=\s|$|[!.,:;?])";

                            var mentionMatcher = new System.Text.RegularExpressions.Regex(patronMention);

                            if (mentionMatcher.IsMatch(textoParteOriginal))
                            {
                                string colorAleatorio = listaRGB[random.Next(listaRGB.Count)] + marcadorColor;
                                // Every mention of the nick in this piece is replaced with the
                                // same randomly chosen colouring.
                                textoParteOriginal = mentionMatcher.Replace(textoParteOriginal, colorAleatorio);
                                mencionesReemplazadas.Add(nickAislado);
                            }
                        }
                    }

                    // Runs of whitespace are collapsed to single spaces after the mentions are
                    // coloured, so "hola   Ana" is sent as "hola Ana".
                    textoParteOriginal = System.Text.RegularExpressions.Regex.Replace(textoParteOriginal, @"\s+", " ");
                    string outputMessage = ApplyWritingFormat(textoParteOriginal, random, ircColorPattern);
                    // The formatted piece is echoed in the local view before it goes to the
                    // server.
                    msgChan(nick, outputMessage, time, Color.Black, Color.Maroon, Color.Black, SelectedRichTextBox, selectedColor, false);
                    irc.SendMessage(Meebey.SmartIrc4net.SendType.Message, channel, outputMessage);
                }
            }

            // The history stores the original unsplit message once, however many pieces were sent.
            AddToChannelHistory(channel, message);
        }

        // Applies the writing colour (SelectedIRCColorCode) and the bold/italic/underline markers to
        // text about to be sent; used by the channel input and the private windows.
        internal string ApplyWritingFormat(string textoParteOriginal, Random random, System.Text.RegularExpressions.Regex ircColorPattern)
        {
            // The markers are the IRC control characters for bold (0x02), italic (0x1D) and
            // underline (0x1F), placed once in front of the whole result.
            string boldMarker = IsBold ? "\u0002" : "";
            string italicMarker = IsItalic ? "\u001D" : "";
            string underlineMarker = IsUnderline ? "\u001F" : "";
            string formatMarkers = boldMarker + italicMarker + underlineMarker;

            string outputMessage;

    
            // Codes 99 to 102 colour each character separately with a colour picked at random from
            // a pool; code 99 draws from all sixteen colours 0–15.
            if (SelectedIRCColorCode == 99 || SelectedIRCColorCode == 100 || SelectedIRCColorCode == 101 || SelectedIRCColorCode == 102)
            {
                System.Collections.Generic.List<int> colorPool;
                if (SelectedIRCColorCode == 99)
                    colorPool = Enumerable.Range(0, 16).ToList();
                else if (SelectedIRCColorCode == 100)
                    colorPool = new System.Collections.Generic.List<int> { 4, 5, 7, 8 };
                else if (SelectedIRCColorCode == 101)
                    colorPool = new System.Collections.Generic.List<int> { 2, 10, 11, 12 };
                else
                    colorPool = new System.Collections.Generic.List<int> { 3, 14, 1, 13, 9, 6, 0, 12, 15, 2, 5, 7, 11, 4, 8, 10 };

                // The text is walked span by span: plain text between the matches of
                // ircColorPattern is recoloured, and the matches themselves are appended
                // unchanged.
                var output = new System.Text.StringBuilder();
                int lastIndex = 0;

                foreach (System.Text.RegularExpressions.Match match in ircColorPattern.Matches(textoParteOriginal))
                {
                    if (match.Index > lastIndex)
                    {
                        string plainText = textoParteOriginal.Substring(lastIndex, match.Index - lastIndex);
                        foreach (char c in plainText)
                        {
                            int bgColor;
                            int fgColor;
                            // With code 102 the random pick is the background, and the foreground
                            // comes from GetContrastingTextColor; the other codes set only a
                            // foreground colour.
                            if (SelectedIRCColorCode == 102)
                            {
                                bgColor = colorPool[random.Next(0, colorPool.Count)];
                                fgColor = GetContrastingTextColor(bgColor);
                            }
                            else
                            {
                                fgColor = colorPool[random.Next(0, colorPool.Count)];
                                bgColor = -1;
                            }
                            // Colour numbers are zero-padded to two digits so that a digit in the
                            // text can't join the code: colour 4 before "5" is written "\x0304" +
                            // "5", not "\x034" + "5", which would read as colour 45.
                            if (bgColor >= 0)
                                output.Append($"\u0003{fgColor:00},{bgColor:00}{c}");
                            else
                                output.Append($"\u0003{fgColor:00}{c}");
                        }
                    }

                    output.Append(match.Value);
                    lastIndex = match.Index + match.Length;
                }

                // Text after the last protected span, or the whole text when there are no matches,
                // is coloured character by character in the same way.
                if (lastIndex < textoParteOriginal.Length)
                {
                    string remainingText = textoParteOriginal.Substring(lastIndex);
                    foreach (char c in remainingText)
                    {
                        int bgColor;
                        int fgColor;
                        if (SelectedIRCColorCode == 102)
                        {
                            bgColor = colorPool[random.Next(0, colorPool.Count)];
                            fgColor = GetContrastingTextColor(bgColor);
                        }
                        else
                        {
                            fgColor = colorPool[random.Next(0, colorPool.Count)];
                            bgColor = -1;
                        }
                        if (bgColor >= 0)
                            output.Append($"\u0003{fgColor:00},{bgColor:00}{c}");
                        else
                            output.Append($"\u0003{fgColor:00}{c}");
                    }
                }

                // A single reset code closes the per-character colours at the end of the piece.
                outputMessage = formatMarkers + output.ToString() + "\u000F";
            }
            else if (SelectedIRCColorCode >= 103 && SelectedIRCColorCode <= 106) // Grupo de Fondos
            {
                int iFgColor = 0;
                int iBgColor = -1;

                // Each code from 103 to 106 maps to a fixed foreground and background pair; for
                // example, 105 gives foreground 8 on background 12.
                switch (SelectedIRCColorCode)
                {
                    case 103:
                        iFgColor = 4;
                        iBgColor = 1;
                        break;
                    case 104:
                        iFgColor = 9;
                        iBgColor = 1;
                        break;
                    case 105:
                        iFgColor = 8;
                        iBgColor = 12;
                        break;
                    case 106:
                        iFgColor = 0;
                        iBgColor = 4;
                        break;
                }

                string fgStr = iFgColor.ToString("00");
                string bgStr = "," + iBgColor.ToString("00");

                var output = new System.Text.StringBuilder();
                int lastIndex = 0;

                foreach (System.Text.RegularExpressions.Match match in ircColorPattern.Matches(textoParteOriginal))
                {
                    if (match.Index > lastIndex)
                    {
                        string plainText = textoParteOriginal.Substring(lastIndex, match.Index - lastIndex);
                        // Each plain segment is wrapped as colour code, text, reset; with code
                        // 105, "hola" becomes "\x0308,12hola\x0F".
                        output.Append("\u0003" + fgStr + bgStr + plainText + "\u000F");
                    }
                    output.Append(match.Value);
                    lastIndex = match.Index + match.Length;
                }

                if (lastIndex < textoParteOriginal.Length)
                {
                    string remainingText = textoParteOriginal.Substring(lastIndex);
                    output.Append("\u0003" + fgStr + bgStr + remainingText + "\u000F");
                }

                outputMessage = formatMarkers + output.ToString();
            }
            else if (SelectedIRCColorCode != -1)
            {
                // Any other code other than -1 is used directly as a foreground colour, so 4
                // becomes "04".
                string irRecCode = SelectedIRCColorCode.ToString("00");

                var output = new System.Text.StringBuilder();
                int lastIndex = 0;
                foreach (System.Text.RegularExpressions.Match match in ircColorPattern.Matches(textoParteOriginal))
                {
                    if (match.Index > lastIndex)
                    {
                        string plainText = textoParteOriginal.Substring(lastIndex, match.Index - lastIndex);
                        output.Append("\u0003" + irRecCode + plainText + "\u000F");
                    }
                    output.Append(match.Value);
                    lastIndex = match.Index + match.Length;
                }
                if (lastIndex < textoParteOriginal.Length)
                {
                    string remainingText = textoParteOriginal.Substring(lastIndex);
                    output.Append("\u0003" + irRecCode + remainingText + "\u000F");
                }

                outputMessage = formatMarkers + output.ToString();
            }
            else // Sin color
            {
                // -1 means no colour, and only the format markers are put in front of the text.
                outputMessage = formatMarkers + textoParteOriginal;
            }
            return outputMessage;
        }


        public void botonPersonalizado_Enter(object sender, EventArgs e)
        {
            // Clearing ActiveControl takes the focus away from the button as soon as it is
            // entered.
            this.ActiveControl = null;
        }

        private void AddToChannelHistory(string channel, string message)
        {
            // The history list and its index are created on a channel's first message.
            if (!channelMessageHistories.ContainsKey(channel))
            {
                channelMessageHistories[channel] = new System.Collections.Generic.List<string>();
                currentChannelHistoryIndexes[channel] = -1;
            }

            channelMessageHistories[channel].Add(message);
            // The index is left one past the newest entry, so after three messages it is 3.
            currentChannelHistoryIndexes[channel] = channelMessageHistories[channel].Count;
        }


        private void AjustarZoomInicial()
        {
            // The starting zoom is 1 plus one increment for each MaxMin step; with an increment of
            // 0.1 and MaxMin = 3 it is 1.3, and the result is clamped to 0.03125–64.
            currentZoomFactor = 1.0f + (MaxMin * ZoomIncrement);
            if (currentZoomFactor < 0.03125f)
                currentZoomFactor = 0.03125f;
            if (currentZoomFactor > 64.0f)
                currentZoomFactor = 64.0f;

            try
            {
                StatusTextBox.ZoomFactor = currentZoomFactor;
                foreach (var rtb in channelRichTextBoxes.Values)
                {
                    rtb.ZoomFactor = currentZoomFactor;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // An out-of-range zoom is recorded and cleared at once, so the startup zoom is
                // skipped instead of failing.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            // The list font grows 1.2 points per step from 12 and is clamped to 4–72: MaxMin = -12
            // gives -2.4 and becomes 4, while MaxMin = 18 gives 33.6.
            float safeFontSize = 12 + (MaxMin * 1.2f);
            safeFontSize = Math.Max(4, Math.Min(72, safeFontSize));

            foreach (var listBox in channelListBoxes.Values)
            {
                AdjustListBoxSize((BufferedListBox)listBox, safeFontSize);
            }
        }

        private void AdjustPriv()
        {
            foreach (privado chat in privateChatForms.Values)
            {
                // Each open private window copies this form's sizing, and then the current step
                // count is saved so that AjustarZoomInicial can restore it at the next start.
                chat.SincronizarTamaño(this);
            }

            My.MySettingsProperty.Settings.Maxmin = MaxMin;
            My.MySettingsProperty.Settings.Save();
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            // MaxMin is bounded to -12..18; the zoom is applied first, then the private windows
            // are synced and the setting is saved, then the buttons are re-enabled or disabled.
            if (MaxMin < 18)
            {
                MaxMin += 1;
                IncreaseZoomFactor();
                AdjustPriv();
                UpdateZoomButtons();
            }
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            if (MaxMin > -12)
            {
                MaxMin -= 1;
                DecreaseZoomFactor();
                AdjustPriv();
                UpdateZoomButtons();
            }
        }

        private void UpdateZoomButtons()
        {
            // Each button is disabled exactly when its click handler would do nothing at that
            // MaxMin bound.
            Button2.Enabled = MaxMin < 18;
            Button3.Enabled = MaxMin > -12;
        }

        private void StatusZoom()
        {
            StatusTextBox.SuspendLayout();
            StatusTextBox.ZoomFactor = currentZoomFactor; 
            StatusTextBox.ResumeLayout();
        }

        private void IncreaseZoomFactor()
        {
            // Zooming in adds one increment but caps the factor at 5.0, which is lower than the 64
            // allowed by AjustarZoomInicial.
            currentZoomFactor = Math.Min(currentZoomFactor + ZoomIncrement, 5.0f);

            foreach (var rtb in channelRichTextBoxes.Values)
            {
                rtb.SuspendLayout();
                rtb.ZoomFactor = currentZoomFactor;
                // Zooming in scrolls each channel view back to its end; zooming out leaves the
                // scroll position as it is.
                RichTextBoxHelper.ScrollToEnd(rtb);
                rtb.ResumeLayout();
            }

            foreach (ListBox lb in channelListBoxes.Values)
            {

                lb.SuspendLayout();

                // The list font grows by the same 1.2 points per step used in AjustarZoomInicial,
                // capped at 200.
                float newFontSize = Math.Min(lb.Font.Size + 1.2f, 200f);
                AdjustListBoxSize((BufferedListBox)lb, newFontSize);


                lb.ResumeLayout();
            }

            StatusZoom();

            // Tab 0 is the status tab, which uses TextBox1 as its input; other tabs focus the
            // input box of the channel that GetActiveChannel returns.
            if (TabControl1.SelectedIndex == 0)
            {
                TextBox1.Focus();
                RichTextBoxHelper.ScrollToEnd(StatusTextBox);
            }
            else
            {
                var currentChannel = GetActiveChannel();
                channelTextBoxes[currentChannel].Focus();
            }
        }

        private void DecreaseZoomFactor()
        {
            // The factor never falls below one increment, so zooming out can't reach zero or a
            // negative value.
            currentZoomFactor = Math.Max(currentZoomFactor - ZoomIncrement, ZoomIncrement);

            foreach (ListBox lb in channelListBoxes.Values)
            {
                lb.SuspendLayout();

                // The list font shrinks by 1.2 points per step but never goes below 1 point.
                float newFontSize = Math.Max(lb.Font.Size - 1.2f, 1f);
                AdjustListBoxSize((BufferedListBox)lb, newFontSize);

                lb.ResumeLayout();
            }

            foreach (var rtb in channelRichTextBoxes.Values)
            {
                rtb.SuspendLayout();

                rtb.ZoomFactor = currentZoomFactor;

                rtb.ResumeLayout();

            }

            StatusZoom();

            if (TabControl1.SelectedIndex == 0)
            {
                TextBox1.Focus();
            }
            else
            {
                var currentChannel = GetActiveChannel();
                channelTextBoxes[currentChannel].Focus();
            }
        }

        private void AdjustListBoxSize(BufferedListBox listBox, float newFontSize)
        {
            // The scroll position and selection are read before the font change and written back
            // at the end.
            int topIndex = listBox.TopIndex;

            // The row height is 1.5 times the font size, rounded; for example, 12 gives 18 and
            // 13.2 gives 20.
            int newItemHeight = (int)Math.Round(newFontSize * 1.5);
            int oldselectedit = listBox.SelectedIndex;


            listBox.Font = new System.Drawing.Font(listBox.Font.FontFamily, newFontSize, listBox.Font.Style);

            listBox.ItemHeight = newItemHeight;
            int newHeight = newItemHeight * listBox.Items.Count;
            // Ajusta la altura del listbox al área cliente de su contenedor.
            var containerClientSize = listBox.Parent.ClientSize;
            // The list is as tall as its rows but at most 20 pixels short of its container: 30
            // rows of 18 pixels in a 400-pixel container give 380 rather than 540.
            int finalHeight = Math.Min(newHeight, containerClientSize.Height - 20);
            listBox.Height = finalHeight;

            listBox.SelectedIndex = oldselectedit;
            listBox.TopIndex = topIndex;
        }

        private void AddUsersToListBox(string channel, string[] users)
        {
            if (channelListBoxes.TryGetValue(channel, out ListBox foundListBox))
            {
                var listBox = (BufferedListBox)foundListBox;
                var preservedPrefixes = new[] { "%", "@", "+" };
                // normalize removes every %, @ and + character anywhere in the string, not only a
                // leading one, so "@Ana" and "Ana" compare equal.
                Func<string, string> normalize = s => new string(s.Where(ch => !preservedPrefixes.Contains(ch.ToString())).ToArray());

                // Conjunto de nicks existentes en el ListBox (sin prefijo)
                var existingNicks = new System.Collections.Generic.HashSet<string>();
                // The comparison is case-sensitive, so "Ana" and "ana" count as different nicks.
                foreach (var existing in listBox.Items)
                {
                    string nickRaw = Conversions.ToString(existing);
                    existingNicks.Add(normalize(nickRaw.ToString()));
                }

                // Preservar usuarios actualmente seleccionados en el listBox para modo multiple
                var selectedNicks = new System.Collections.Generic.HashSet<string>();
                foreach (var sel in listBox.SelectedItems)
                {
                    string selRaw = Conversions.ToString(sel);
                    selectedNicks.Add(normalize(selRaw));
                }

                // Agregar únicamente nicks nuevos
                var nicksToAdd = new System.Collections.Generic.List<string>();
                foreach (var u in users)
                {
                    if (string.IsNullOrEmpty(u)) continue;
                    // A nick already present under any prefix is skipped, and each added nick is
                    // recorded at once, so duplicates within one reply are added only once.
                    if (!existingNicks.Contains(normalize(u)))
                    {
                        nicksToAdd.Add(u);
                        existingNicks.Add(normalize(u));
                    }
                }

                // Nothing is redrawn or reselected when the reply brings no new nicks.
                if (nicksToAdd.Count > 0)
                {
                    // Guardar el primer ítem visible para restaurar la posición al final
                    int topIndex = listBox.GetTopIndex();
                    object firstVisibleItem = null;
                    if (topIndex >= 0 && topIndex < listBox.Items.Count)
                        firstVisibleItem = listBox.Items[topIndex];

                    listBox.BeginUpdate();

                    // Añadir nuevos ítems (no tocamos los existentes)
                    foreach (var u in nicksToAdd)
                        listBox.Items.Add(u);

                    // Si estamos en modo multiple y hay usuarios seleccionados, restaurar su selección
                    if (modeon)
                    {
                        // The modeon flag is used once: it switches to multi-select, reselects the
                        // earlier selection plus every newly added nick, and is then cleared.
                        listBox.SelectionMode = SelectionMode.MultiExtended;
                        listBox.ClearSelected();
                        for (int i = 0; i < listBox.Items.Count; i++)
                        {
                            string itemNickNormalized = normalize(listBox.Items[i].ToString());
                            if (selectedNicks.Contains(itemNickNormalized) || nicksToAdd.Contains(listBox.Items[i].ToString()))
                                listBox.SetSelected(i, true);
                        }

                        modeon = false;
                    }

                    // Restaurar vista: si el primer ítem visible aún existe, mantenlo; en caso contrario, ajusta topIndex
                    if (firstVisibleItem != null)
                    {
                        // New items are only appended, so the item that was at the top is normally
                        // still found at the same index.
                        int idx = listBox.Items.IndexOf(firstVisibleItem);
                        if (idx >= 0)
                            listBox.TopIndex = idx;
                        else if (topIndex < listBox.Items.Count)
                            listBox.TopIndex = topIndex;
                    }

                    listBox.EndUpdate();
                }
            }
        }
        public void RemoveUserFromListBox(string channel, string nick)
        {
            if (channelListBoxes.ContainsKey(channel))
            {
                var listBox = (BufferedListBox)channelListBoxes[channel];
                string[] preservedPrefixes = { "%", "@", "+" };

                // The top index is read before any removal so that the view can be shifted
                // afterwards.
                int topIndex = listBox.GetTopIndex();

                var indicesToRemove = new System.Collections.Generic.List<int>();


                // Each prefixed form ("%nick", "@nick", "+nick") is looked up by exact,
                // case-sensitive match, and every form that is present is removed.
                foreach (string prefix in preservedPrefixes)
                {
                    string prefixedNick = prefix + nick;
                    int exactIndex = listBox.Items.IndexOf(prefixedNick);
                    if (exactIndex >= 0)
                    {
                        indicesToRemove.Add(exactIndex);
                    }
                }

                // The bare nick is tried only when no prefixed form was found.
                if (indicesToRemove.Count == 0)
                {
                    int fallbackIndex = listBox.Items.IndexOf(nick);
                    if (fallbackIndex >= 0)
                    {
                        indicesToRemove.Add(fallbackIndex);
                    }
                }

                if (indicesToRemove.Count > 0)
                {
                    listBox.BeginUpdate();


                    // Removing from the highest index down keeps the lower indices valid: for
                    // indices 2 and 7, 7 is removed first and then 2.
                    indicesToRemove.Sort();
                    indicesToRemove.Reverse();

                    foreach (int index in indicesToRemove)
                    {
                        listBox.Items.RemoveAt(index);
                    }

                    listBox.EndUpdate();

                    // The view moves up by the number of rows removed above it: with a top index
                    // of 10 and rows 2 and 7 removed, it becomes 8, which is then clamped to the
                    // last remaining item.
                    int removedBeforeTop = 0;
                    foreach (int idx in indicesToRemove)
                    {
                        if (idx < topIndex)
                            removedBeforeTop++;
                    }
                    int newTopIndex = Math.Max(0, topIndex - removedBeforeTop);
                    newTopIndex = Math.Min(newTopIndex, Math.Max(0, listBox.Items.Count - 1));
                    listBox.SetTopIndex(newTopIndex);
                }
            }
        }


        private void OnNames(object sender, Meebey.SmartIrc4net.NamesEventArgs e)
        {
            string channel = e.Channel;

            if (!string.IsNullOrEmpty(channel) && channelListBoxes.ContainsKey(channel))
            {
                // The raw names list is given to the list box, while the count below uses
                // e.UserList.
                AddUsersToListBox(channel, e.RawUserList);
            }

            // Garantizar que existe el conjunto para el canal
            if (!usuariosPorCanal.ContainsKey(channel))
                usuariosPorCanal[channel] = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (string usuario in e.UserList)
            {
                usuariosPorCanal[channel].Add(usuario);

                // The global count grows by one for every name in every NAMES event, whether or
                // not the channel set already held that name.
                if (nicksConectadosGlobal.ContainsKey(usuario))
                    nicksConectadosGlobal[usuario] += 1;
                else
                    nicksConectadosGlobal[usuario] = 1;
            }
        }

        private void CheckLvl(string channel)
        {
            // All table lookups use the lower-cased channel name, and the flag starts false on
            // each check.
            channelImAccs[channel.ToLower()] = false;
            string time = DateTime.Now.ToString("HH:mm");


            if (canalesFundador.Contains(channel.ToLower()) || canalesSucesor.Contains(channel.ToLower()))
            {
                channelImAccs[channel.ToLower()] = true;
                // A channel found in both tables is reported as founder, because that check comes
                // first.
                string tipo = !canalesFundador.Contains(channel.ToLower()) ? "Sucesor/a ⚜️" : "Fundador/a 👑";
                AppendText(StatusTextBox, "\r\n" + time + " - Eres el/la ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, tipo, Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " del canal ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, channel + "\r\n", Color.Black, true, null, false, TabControl1, false);
            }

            // A channel missing from canalesRegistro counts as level 0, which prints no moderator
            // line.
            int lvl = (!canalesRegistro.ContainsKey(channel.ToLower()) ? 0 : canalesRegistro[channel.ToLower()]);
            if (lvl != 0)
            {
                int nivelAutoOP = (!nivelAutoOPPorCanal.ContainsKey(channel.ToLower()) ? 0 : nivelAutoOPPorCanal[channel.ToLower()]);
                // A channel with no auto-op threshold uses 0, so any positive level sets the flag;
                // with level 5 and threshold 10 the flag keeps its value from the founder check,
                // but the moderator line is still printed.
                if (lvl >= nivelAutoOP)
                {
                    channelImAccs[channel.ToLower()] = true;
                }
                AppendText(StatusTextBox, "\r\n" + time + " - Eres ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "Moderador/a 🎖️", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " en el canal ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, channel, Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " con ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "Nivel " + Conversions.ToString(lvl) + "\r\n", Color.Black, true, null, false, TabControl1, false);
            }
        }
    }
}
