/*
 * Renders IRC chat text and nick lists for the chat form. Channel messages, topics and mention
 * notices are appended to RichTextBox controls, and IRC formatting control codes (bold, colour,
 * reset, italic, underline) are decoded into runs of styled text. Incoming channel text flows
 * OnChannelMessage → ProcessMessage → msgChan, which writes through AppendText and
 * DecodeAndDisplayColors; DecodeAndDisplayColors in turn writes through AppendTextWithFormat. Both
 * append methods share the isSelectionActive flag and the pendingText queue: while the flag is
 * set, each append is stored as a closure for its box instead of being written. The file also
 * owner-draws nick list items, changes fonts across tabs and private forms, trims long logs,
 * builds an op-channel submenu and cycles nick autocompletion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Owner-draw handler for nick list items. It paints into an off-screen buffer covering
        /// only the item and copies the buffer to the screen in one Render call. Text colour is
        /// chosen in priority order: selected items are white on red, then the current network's
        /// IRC operator list gives aqua, then the user's own nick gives green, then the ignore list
        /// gives red. Any other item stays white.
        /// </summary>
        private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            BufferedListBox listBoxSender = (BufferedListBox)sender;

            // The buffer is sized to e.Bounds, and the using block releases it once Render has
            // run.
            using (BufferedGraphics bufferedGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, e.Bounds))
            {
                Graphics g = bufferedGraphics.Graphics;
                // The item is drawn at e.Bounds; a buffer that is not already offset to the item
                // (Mono's starts at the item's corner) is moved there.
                if (g.Transform.IsIdentity)
                    g.TranslateTransform(-e.Bounds.X, -e.Bounds.Y);

                g.Clear(listBoxSender.BackColor);

                // The index can be -1 or past the end when the list is empty or shrinking during a
                // redraw; those cases only paint the background.
                if (e.Index >= 0 && e.Index < listBoxSender.Items.Count)
                {
                    string item = listBoxSender.Items[e.Index].ToString();
                    bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                    Color backgroundColor = isSelected ? Color.Red : listBoxSender.BackColor;
                    Color forecolor = Color.White;

                    // Mode prefixes are stripped so "@alice" matches "alice" in the operator and
                    // ignore lists and in the own-nick check; the drawn text still shows the
                    // prefix.
                    string nickname = item.TrimStart('@', '+', '%');

                    if (isSelected)
                    {
                        forecolor = Color.White;
                    }
                    else if (IRCopLists.ContainsKey(Conversions.ToString(network)) && IRCopLists[Conversions.ToString(network)].Contains(nickname))
                    {
                        forecolor = Color.Aqua;
                    }
                    else if (string.Equals(nickname, nick, StringComparison.OrdinalIgnoreCase))
                    {
                        forecolor = Color.FromArgb(40, 255, 50);
                    }
                    else if (IgnoreLists.ContainsKey(Conversions.ToString(network)) && IgnoreLists[Conversions.ToString(network)].Contains(nickname))
                    {
                        forecolor = Color.FromArgb(230, 30, 30);
                    }

                    using (SolidBrush backgroundBrush = new SolidBrush(backgroundColor))
                    {
                        g.FillRectangle(backgroundBrush, e.Bounds);
                    }

                    using (SolidBrush textBrush = new SolidBrush(forecolor))
                    {
                        // Text starts 2 pixels in from the left and is laid out across the client
                        // width minus 6, so long nicks are clipped on the right instead of
                        // wrapping.
                        RectangleF layout = new RectangleF(
                            e.Bounds.X + 2,
                            e.Bounds.Y,
                            listBoxSender.ClientSize.Width - 6,
                            e.Bounds.Height
                        );
                        // LineAlignment Far sets the text against the bottom of the item
                        // rectangle, and LineLimit keeps a partly fitting line from being drawn.
                        StringFormat format = new StringFormat
                        {
                            Alignment = StringAlignment.Near,
                            LineAlignment = StringAlignment.Far,
                            FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit
                        };
                        g.DrawString(item, listBoxSender.Font, textBrush, layout, format);
                    }
                }
                else
                {
                    g.Clear(listBoxSender.BackColor);
                }

                // Nothing drawn above reaches the screen until the buffer is rendered onto the
                // item's real graphics here.
                bufferedGraphics.Render(e.Graphics);
            }
        }

        /// <summary>
        /// Turns each character back into its Windows-1252 byte and reads those bytes as UTF-8.
        /// Text whose UTF-8 bytes were wrongly read as Windows-1252 becomes readable again; for
        /// example "Ã©" (bytes C3 A9) becomes "é". Pure ASCII passes through unchanged, but
        /// non-ASCII text that was already correct can turn into replacement characters.
        /// </summary>
        private string FixEncodingToUTF8(string input)
        {
            Encoding latin1 = Encoding.GetEncoding("Windows-1252");
            Encoding utf8 = Encoding.UTF8;
            byte[] bytes = latin1.GetBytes(input);
            return utf8.GetString(bytes);
        }

        /// <summary>
        /// Stores the newest topic for the channel, then writes a topic header into that channel's
        /// box. A channel with no box falls back to StatusTextBox, and in that case nothing is
        /// written; only channelTopics is updated.
        /// </summary>
        private void OnTopic(object sender, TopicEventArgs e)
        {
            channelTopics[e.Channel] = e.Topic;

            RichTextBox outputBox = null;
            if (channelRichTextBoxes.ContainsKey(e.Channel) && channelRichTextBoxes[e.Channel] != null)
                outputBox = channelRichTextBoxes[e.Channel];
            else
                outputBox = StatusTextBox;

            string ts = null;

            if (outputBox != StatusTextBox)
            {
                // Raises the text that follows by 5 pixels through the character offset.
                outputBox.SelectionCharOffset = 5;
                AppendText(outputBox, "------------------------------------------------\r\n", Color.Black, false, currentFont);
                AppendText(outputBox, "Canal: ", Color.Black, true, currentFont);

                // ts stays null when no modes are stored for the channel, and null concatenates as
                // empty text.
                if (channelModes.ContainsKey(e.Channel))
                    ts = channelModes[e.Channel];

                AppendText(outputBox, e.Channel + " : " + Conversions.ToString(FechaCreacionCanal) + "  " + ts + "\r\n", Color.Black, false, currentFont);
                AppendText(outputBox, "Topic: ", Color.Black, true, currentFont);

                string output;

                // The encoding repair runs only when the server name contains the host string
                // checked here, and it is skipped for channel names that contain "ñ".
                if (Operators.ConditionalCompareObjectEqual(server.ToLower().Contains("chateamos.org"), true, false))
                {
                    if (!e.Channel.Contains("ñ"))
                        output = FixEncodingToUTF8(e.Topic);
                    else
                        output = e.Topic;
                }
                else
                    output = e.Topic;

                // topic holds the topic of whichever channel fired most recently; it is not kept
                // per channel.
                topic = output;

                // The trailing space and CRLF end the topic line. Any colour codes in the topic
                // are rendered by DecodeAndDisplayColors.
                DecodeAndDisplayColors(output + " " + "\r\n", outputBox, currentFont);
            }
        }

        /// <summary>
        /// Splits input at IRC formatting codes and appends each run of text between them with the
        /// formatting in force at that point. When no font is given, the status box uses its own
        /// font. Otherwise a Lucida Console font at the box's size is used when the tab control's
        /// first tab is selected, and the box's own font in every other case.
        /// </summary>
        public void DecodeAndDisplayColors(string input, RichTextBox richTextBox, Font font = null, TabControl tabControl = null)
        {
            if (font == null)
            {
                if (richTextBox == StatusTextBox)
                    font = richTextBox.Font;
                else if (tabControl != null && tabControl.SelectedIndex == 0)
                    font = new Font("Lucida Console", richTextBox.Font.Size);
                else
                    font = richTextBox.Font;
            }

            // The regex groups used below are: 1 bold (0x02); 2 colour (0x03), with 3 holding the
            // foreground digits, 4 the comma part and 5 the background digits; 6 reset (0x0F); 7
            // italic (0x1D); 8 underline (0x1F). For example, "\x034,1" gives group 3 "4" and
            // group 5 "1".
            Regex controlCharacters = new Regex(@"(\x02)|(\x03(\d{1,2})?(,(\d{1,2}))?)|(\x0F)|(\x1D)|(\x1F)");
            MatchCollection matches = controlCharacters.Matches(input);

            int lastIndex = 0;
            // The box's own colours are the defaults that a bare colour code or a reset returns
            // to.
            Color currentColor = richTextBox.ForeColor;
            Color currentBackColor = richTextBox.BackColor;

            Color textColorForMessage = currentColor;
            Color backColorForMessage = currentBackColor;

            bool isBold = false;
            bool isItalic = false;
            bool isUnderline = false;

            // userbackcolor remembers the last explicit background, so a later foreground-only
            // code such as "\x035" keeps that background.
            Color userbackcolor = currentBackColor;

            bool CodeResetAnywhere = false;

            // containsTitulo is computed once for the whole input and passed with every run, so
            // every run of this call gets the large-font treatment in AppendTextWithFormat,
            // whether or not the run itself holds titulo.
            bool containsTitulo = input.Contains(titulo);

            // Without any codes, the whole string goes through AppendText as one plain run in the
            // box's fore colour, with no background colour set.
            if (!controlCharacters.IsMatch(input))
            {
                AppendText(richTextBox, input, textColorForMessage, false, font, false, null);
                return;
            }

            foreach (Match match in matches)
            {
                // Text before this code is flushed with the state from before the code, so each
                // code affects only the text after it.
                if (match.Index > lastIndex)
                {
                    string textSegment = input.Substring(lastIndex, match.Index - lastIndex);
                    AppendTextWithFormat(richTextBox, textSegment,
                                         textColorForMessage, backColorForMessage,
                                         isBold, isItalic, isUnderline,
                                         containsTitulo, font);
                }

                if (match.Groups[1].Success)
                {
                    isBold = !isBold;
                }
                else if (match.Groups[2].Success)
                {
                    if (match.Groups[3].Success)
                    {
                        // The group holds one or two digits, so the parse cannot fail. The colour
                        // each number maps to is decided by GetIRCColor.
                        int foreColorCode = int.Parse(match.Groups[3].Value);
                        textColorForMessage = GetIRCColor(foreColorCode);
                    }
                    else
                    {
                        // A code with a comma background but no foreground digits, such as
                        // "\x03,4", resets the foreground to the default and still sets background
                        // 4 below.
                        textColorForMessage = currentColor;
                    }

                    if (match.Groups[5].Success)
                    {
                        int backColorCode = int.Parse(match.Groups[5].Value);
                        backColorForMessage = GetIRCColor(backColorCode);
                        userbackcolor = backColorForMessage;
                    }
                    else
                    {
                        // With a foreground only, the background reverts to userbackcolor, the
                        // last explicit one. A bare "\x03" with no digits resets both colours and
                        // forgets the remembered background.
                        if (match.Groups[3].Success)
                            backColorForMessage = userbackcolor;
                        else
                        {
                            textColorForMessage = currentColor;
                            backColorForMessage = currentBackColor;
                            userbackcolor = currentBackColor;
                        }
                    }
                }
                else if (match.Groups[6].Success)
                {
                    textColorForMessage = currentColor;
                    backColorForMessage = currentBackColor;
                    userbackcolor = currentBackColor;
                    isBold = false;
                    isItalic = false;
                    isUnderline = false;
                    // Once a reset has occurred, the trailing text after the last code uses the
                    // box's default background, even if a later colour code set a different one.
                    CodeResetAnywhere = true;
                }
                else if (match.Groups[7].Success)
                {
                    isItalic = !isItalic;
                }
                else if (match.Groups[8].Success)
                {
                    isUnderline = !isUnderline;
                }

                // Moving lastIndex past the match keeps the control characters themselves out of
                // the output.
                lastIndex = match.Index + match.Length;
            }

            if (lastIndex < input.Length)
            {
                string remainingText = input.Substring(lastIndex);

                // Text after the last code is written here. When the input ends with a code,
                // nothing more is appended.
                if (CodeResetAnywhere)
                    AppendTextWithFormat(richTextBox, remainingText,
                                         textColorForMessage, currentBackColor,
                                         isBold, isItalic, isUnderline,
                                         containsTitulo, font);
                else
                    AppendTextWithFormat(richTextBox, remainingText,
                                         textColorForMessage, backColorForMessage,
                                         isBold, isItalic, isUnderline,
                                         containsTitulo, font);
            }
        }

        /// <summary>
        /// Appends one styled run at the end of the box. The size is forced to 16 when
        /// applyLargeFont is set and conError is false; otherwise the base font's size is used. A
        /// prvcolor other than the default overrides color for the text. Afterwards the selection
        /// colours and font go back to the box defaults, so later text does not inherit this run's
        /// style.
        /// </summary>
        public void AppendTextWithFormat(RichTextBox richTextBox, string text, Color color, Color backColor, bool isBold, bool isItalic, bool isUnderline, bool applyLargeFont, Font fontToUse = null, Color prvcolor = default(Color))
        {
            Font baseFont = fontToUse ?? currentFont;

            // While isSelectionActive is set, the call is stored in pendingText for this box and
            // the method returns, so nothing is written and the selection is not moved.
            if (isSelectionActive)
            {
                if (!pendingText.ContainsKey(richTextBox))
                    pendingText[richTextBox] = new List<Action>();

                pendingText[richTextBox].Add(() =>
                {
                    AppendTextWithFormat(richTextBox, text, color, backColor, isBold, isItalic, isUnderline, applyLargeFont, fontToUse);
                });
                return;
            }

            float baseSize = applyLargeFont && !conError ? 16f : baseFont.Size;
            FontStyle fontStyle = FontStyle.Regular;
            if (isBold) fontStyle |= FontStyle.Bold;
            if (isItalic) fontStyle |= FontStyle.Italic;
            if (isUnderline) fontStyle |= FontStyle.Underline;
            // A new Font is built for each run here, whereas AppendText reuses fonts through
            // GetFont.
            Font font = new Font(baseFont.FontFamily, baseSize, fontStyle);

            BeginUpdate(richTextBox);
            try
            {
                // Putting the caret at the end with zero length makes the Selection properties
                // below apply to the text appended next.
                richTextBox.SelectionStart = richTextBox.TextLength;
                richTextBox.SelectionLength = 0;
                richTextBox.SelectionColor = (prvcolor == default(Color)) || (prvcolor == Color.Empty) ? color : prvcolor;
                richTextBox.SelectionBackColor = backColor;
                richTextBox.SelectionFont = font;
                richTextBox.AppendText(text);
                richTextBox.SelectionColor = richTextBox.ForeColor;
                richTextBox.SelectionBackColor = richTextBox.BackColor;
                richTextBox.SelectionFont = baseFont;
            }
            catch (Exception ex)
            {
                // The ProjectData calls are the Visual Basic runtime's error bookkeeping; the
                // exception is otherwise swallowed, so a failed append drops the run silently.
                ProjectData.SetProjectError(ex);
                Exception exception1 = ex;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // EndUpdate runs even after a failure, so every BeginUpdate is matched.
                EndUpdate(richTextBox);
            }
        }

        /// <summary>
        /// Appends one run in a single colour and style, then raises exactly the appended
        /// characters with ApplyCharOffsetToNewText. Fonts come from GetFont, so repeated styles
        /// share one Font object. Calls are queued in pendingText while isSelectionActive is set,
        /// and the default font is chosen the same way as in DecodeAndDisplayColors.
        /// </summary>
        public void AppendText(RichTextBox richTextBox, string message, Color color, bool isBold = false, Font baseFont = null, bool isItalic = false, TabControl tabControl = null, bool isUnderline = false)
        {
            if (isSelectionActive)
            {
                if (!pendingText.ContainsKey(richTextBox))
                    pendingText[richTextBox] = new List<Action>();

                pendingText[richTextBox].Add(() =>
                {
                    AppendText(richTextBox, message, color, isBold, baseFont, isItalic, tabControl);
                });
                return;
            }

            if (baseFont == null)
            {
                if (richTextBox == StatusTextBox)
                    baseFont = richTextBox.Font;
                else if (tabControl != null && tabControl.SelectedIndex == 0)
                    baseFont = new Font("Lucida Console", richTextBox.Font.Size);
                else
                    baseFont = richTextBox.Font;
            }

            Font font = GetFont(baseFont, isBold, isItalic, isUnderline);

            BeginUpdate(richTextBox);
            try
            {
                richTextBox.AppendText("");
                richTextBox.SelectionStart = richTextBox.TextLength;
                richTextBox.SelectionLength = 0;
                richTextBox.SelectionColor = color;
                richTextBox.SelectionFont = font;
                // The length added is measured from TextLength, not from message.Length, because
                // RichTextBox stores "\r\n" as a single character. This measured count is what
                // gets raised.
                int textStart = richTextBox.TextLength;
                richTextBox.AppendText(message);
                int textLength = richTextBox.TextLength - textStart;
                ApplyCharOffsetToNewText(richTextBox, textLength);
                richTextBox.SelectionColor = richTextBox.ForeColor;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exception1 = ex;
                ProjectData.ClearProjectError();
            }
            finally
            {
                EndUpdate(richTextBox);
            }
        }

        /// <summary>
        /// Raises the last newTextLength characters by 4 pixels, then restores the selection that
        /// was in place before.
        /// </summary>
        private void ApplyCharOffsetToNewText(RichTextBox rtb, int newTextLength)
        {
            if (newTextLength > 0)
            {
                int newTextStart = rtb.TextLength - newTextLength;
                // Clamping to 0 covers a length larger than the whole text.
                if (newTextStart < 0) newTextStart = 0;

                int originalSelectionStart = rtb.SelectionStart;
                int originalSelectionLength = rtb.SelectionLength;

                rtb.Select(newTextStart, newTextLength);
                rtb.SelectionCharOffset = 4;

                rtb.Select(originalSelectionStart, originalSelectionLength);
            }
        }

        private void OnChannelMessage(object sender, IrcEventArgs e)
        {
            // Library events may arrive off the UI thread, so the handler re-runs itself on the UI
            // thread before touching any control.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => OnChannelMessage(sender, e)));
                return;
            }

            string timestamp = DateTime.Now.ToString("HH:mm");
            string channel = e.Data.Channel;

            // Messages from nicks on the current network's ignore list are dropped, as are
            // messages for channels that have no box.
            if (!IgnoreLists.ContainsKey(Conversions.ToString(network)) || !IgnoreLists[Conversions.ToString(network)].Contains(e.Data.Nick))
            {
                if (channelRichTextBoxes.ContainsKey(channel))
                {
                    BufferedRichTextBox rtb = channelRichTextBoxes[channel];
                    if (rtb != null)
                        ProcessMessage(e, rtb, timestamp);
                }
            }
        }

        private void ProcessMessage(IrcEventArgs e, RichTextBox richTextBox, string timeStamp)
        {
            string msg = e.Data.Message;

            // The match is a case-insensitive substring test, so a nick "al" also triggers on
            // "hal" or "also". A match writes a mention notice to the status box, repaints the
            // active channel's box and flashes the taskbar.
            if (msg.IndexOf(nick, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                AppendText(StatusTextBox, "\r\n" + timeStamp + " - 🔔 Has sido mencionado en el canal ",
                           Color.Black, false, null, false, TabControl1);

                AppendText(StatusTextBox, e.Data.Channel, Color.Black, true, null, false, TabControl1);

                AppendText(StatusTextBox, " por ", Color.Black, false, null, false, TabControl1);

                AppendText(StatusTextBox, e.Data.Nick + ": ", Color.Black, true, null, false, TabControl1);

                DecodeAndDisplayColors(msg + "\r\n", StatusTextBox, null, TabControl1);

                string activeChannel = GetActiveChannel();

                // The active channel's box is invalidated, updated and has redraw switched on
                // through WM_SETREDRAW.
                if (channelTextBoxes.ContainsKey(activeChannel) && channelRichTextBoxes.ContainsKey(activeChannel))
                {
                    BufferedRichTextBox rtb = channelRichTextBoxes[activeChannel];

                    rtb.Invalidate();
                    rtb.Update();
                    SendMessage(rtb.Handle, WM_SETREDRAW, true, 0);
                }

                FlashTaskbarIcon(Handle);
            }

            // Handles a CTCP ACTION. "\x01ACTION waves\x01" has 7 leading characters and 1
            // trailing, so Substring(7, Length - 8) gives " waves", which is then trimmed to
            // "waves". Actions return early and skip the length split below.
            if (msg.StartsWith("\x01ACTION") && msg.EndsWith("\x01"))
            {
                msg = msg.Substring(7, msg.Length - 8).Trim();
                msgChan(" * " + e.Data.Nick, msg, timeStamp, Color.DarkGray, Color.Navy, Color.Black, richTextBox, Color.Black, false);
                HighlightTab(e.Data.Channel);
                return;
            }

            // Long messages are cut into 425-character pieces, and each piece is written as its
            // own line with the nick. For example, 1000 characters give pieces starting at 0, 425
            // and 850, with lengths 425, 425 and 150.
            const int MaxMessageLength = 425;
            if (msg.Length > MaxMessageLength)
            {
                for (int i = 0; i < msg.Length; i += MaxMessageLength)
                {
                    string part = msg.Substring(i, Math.Min(MaxMessageLength, msg.Length - i));
                    msgChan(e.Data.Nick, part, timeStamp, Color.DimGray, Color.Navy, Color.Black, richTextBox, Color.Black);
                }
            }
            else
            {
                msgChan(e.Data.Nick, msg, timeStamp, Color.DimGray, Color.Navy, Color.Black, richTextBox, Color.Black);
            }

            HighlightTab(e.Data.Channel);
        }

        /// <summary>
        /// Changes the font family of the first BufferedListBox on each tab while keeping its size
        /// and style. TopIndex is saved and restored so the list stays scrolled to the same place.
        /// </summary>
        public void ChangeListBoxFont(string fontName)
        {
            foreach (TabPage tabpage in TabControl1.TabPages)
            {
                BufferedListBox listBox = tabpage.Controls.OfType<BufferedListBox>().FirstOrDefault();
                if (listBox != null)
                {
                    int topIndex = listBox.TopIndex;
                    listBox.BeginUpdate();
                    listBox.Font = new Font(fontName, listBox.Font.Size, listBox.Font.Style);
                    listBox.TopIndex = topIndex;
                    listBox.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Replaces currentFont's family and applies it to all existing text in channel tabs from
        /// index 1 onward (index 0 is skipped) and in every private chat form, as well as to their
        /// input boxes. ApplyFontToNewText is removed before it is added, so each box keeps one
        /// subscription however often this runs.
        /// </summary>
        public void ChangeRichTextBoxFont(string fontName)
        {
            currentFont = new Font(fontName, currentFont.Size, currentFont.Style);

            for (int i = 1; i <= TabControl1.TabPages.Count - 1; i++)
            {
                TabPage tabpage = TabControl1.TabPages[i];
                BufferedRichTextBox richTextBox = tabpage.Controls.OfType<BufferedRichTextBox>().FirstOrDefault();
                TextBox messageTextBox = tabpage.Controls.OfType<TextBox>().FirstOrDefault();

                if (richTextBox != null)
                {
                    richTextBox.SelectAll();
                    richTextBox.SelectionFont = currentFont;
                    richTextBox.DeselectAll();
                    // In channel boxes the caret goes to the end; in private forms the caret
                    // position is restored and scrolled into view instead.
                    richTextBox.SelectionStart = richTextBox.TextLength;
                    richTextBox.SelectionLength = 0;

                    messageTextBox.Font = currentFont;

                    richTextBox.TextChanged -= new EventHandler(ApplyFontToNewText);
                    richTextBox.TextChanged += new EventHandler(ApplyFontToNewText);
                }
            }

            foreach (privado form in privateChatForms.Values)
            {
                RichTextBox richTextBox = form.Controls.OfType<RichTextBox>().FirstOrDefault();
                TextBox textBox = form.Controls.OfType<TextBox>().FirstOrDefault();

                if (richTextBox != null)
                {
                    int selectionStart = richTextBox.SelectionStart;
                    richTextBox.SelectAll();
                    richTextBox.SelectionFont = currentFont;
                    richTextBox.DeselectAll();
                    richTextBox.SelectionStart = selectionStart;
                    richTextBox.ScrollToCaret();
                    textBox.Font = currentFont;
                    richTextBox.TextChanged -= new EventHandler(ApplyFontToNewText);
                    richTextBox.TextChanged += new EventHandler(ApplyFontToNewText);
                }
            }
        }

        /// <summary>
        /// After a text change with the caret at the end, selects the last character and gives it
        /// currentFont if its font name differs, ignoring case. The caret is then put back at the
        /// end. Only that last character is checked.
        /// </summary>
        private void ApplyFontToNewText(object sender, EventArgs e)
        {
            RichTextBox richTextBox = (RichTextBox)sender;

            if (richTextBox.TextLength > 0 && richTextBox.SelectionStart == richTextBox.TextLength)
            {
                richTextBox.Select(richTextBox.TextLength - 1, 1);

                if (richTextBox.SelectionFont != null && Operators.CompareString(richTextBox.SelectionFont.Name, currentFont.Name, true) != 0)
                {
                    richTextBox.SelectionFont = currentFont;
                }

                richTextBox.DeselectAll();
                richTextBox.SelectionStart = richTextBox.TextLength;
            }
        }

        private Font GetFont(Font baseFont, bool bold, bool italic, bool underline)
        {
            // Fonts are cached by name, size and the three style flags, so each combination builds
            // one Font. An example key is "Lucida Console-10-True-False-False".
            string key = $"{baseFont.Name}-{baseFont.Size}-{bold}-{italic}-{underline}";
            if (!fontCache.ContainsKey(key))
            {
                FontStyle style = FontStyle.Regular;
                if (bold) style |= FontStyle.Bold;
                if (italic) style |= FontStyle.Italic;
                if (underline) style |= FontStyle.Underline;
                fontCache[key] = new Font(baseFont, style);
            }
            return fontCache[key];
        }

        /// <summary>
        /// Writes one chat line built on currentFont: the timestamp, then the nick in bold, then
        /// the message through DecodeAndDisplayColors so its colour codes are rendered. Lines with
        /// isAction set show "nick: " without padding; other lines right-align "&lt;nick&gt;" in a
        /// 14-character field.
        /// </summary>
        public void msgChan(string thenick, string message, string timeStamp, Color color1, Color color2, Color color3, RichTextBox richtextbox, Color textcolor = default(Color), bool isAction = false)
        {
            Font baseFont = currentFont;
            Font timeStampFont = GetFont(baseFont, false, false, false);
            Font nickFont = GetFont(baseFont, true, false, false);
            Font messageFont = GetFont(baseFont, false, false, false);

            if (isAction)
            {
                if (Operators.CompareString(thenick, nick, true) != 0)
                {
                    AppendText(richtextbox, $"{timeStamp} ", color1, false, timeStampFont);
                    AppendText(richtextbox, $"{thenick}: ", color2, true, nickFont);
                    DecodeAndDisplayColors($"{message} \r\n", richtextbox, messageFont);
                }
                else
                {
                    AppendText(richtextbox, $"{timeStamp} ", color1, false, timeStampFont);
                    AppendText(richtextbox, $"{thenick}: ", color2, true, nickFont);
                    DecodeAndDisplayColors($"{message} \r\n", richtextbox, messageFont);
                }
                return;
            }

            // For example, "<bob>" is 5 characters and gets 9 leading spaces.
            // "<averyveryverylongnick>" is cut to its first 13 characters plus ">", which is
            // exactly 14 characters with no padding.
            int alignmentWidth = 14;
            string nickFormat = $"<{thenick}>";
            if (nickFormat.Length > alignmentWidth)
                nickFormat = nickFormat.Substring(0, alignmentWidth - 1) + ">";

            int spacesNeeded = alignmentWidth - nickFormat.Length;
            string leftSpaces = new string(' ', Math.Max(0, spacesNeeded));

            string finalNick = $"{leftSpaces}{nickFormat}";

            AppendText(richtextbox, $"{timeStamp} ", color1, false, timeStampFont);
            AppendText(richtextbox, $"{finalNick} ", color2, true, nickFont);
            DecodeAndDisplayColors($"{message} \r\n", richtextbox, messageFont);
        }

        /// <summary>
        /// When the fast line count exceeds maxLines, deletes everything before line linesToRemove
        /// in one edit. For example, with maxLines 1000 and linesToRemove 200, reaching 1001 lines
        /// removes the first 200. ReadOnly is lifted only around the deletion, and ClearUndo
        /// discards the deletion's undo history.
        /// </summary>
        private void TrimLinesIfNecessary(BufferedRichTextBox rtb, int maxLines, int linesToRemove)
        {
            if (rtb.GetLineCountFast() > maxLines)
            {
                BeginUpdate(rtb);
                try
                {
                    int charIndex = rtb.GetFirstCharIndexFromLine(linesToRemove);
                    // An index of 0 or less means there is nothing before that line to remove; the
                    // finally block still runs EndUpdate.
                    if (charIndex <= 0)
                        return;

                    rtb.HideSelection = true;
                    rtb.ReadOnly = false;
                    rtb.Select(0, charIndex);
                    rtb.SelectedText = "";
                    rtb.ClearUndo();
                    rtb.ReadOnly = true;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception exception1 = ex;
                    ProjectData.ClearProjectError();
                }
                finally
                {
                    EndUpdate(rtb);
                }
            }
        }

        /// <summary>
        /// Rebuilds the item at index 4 of ContextMenuStrip2 as a submenu of the channels where the
        /// user's own nick appears with "@" in the user list, leaving out the active channel. Each
        /// entry is wired to OnChannelMenuItemClick. The item is disabled when no entry is added.
        /// </summary>
        private void AddSubMenuWithOpChannels()
        {
            ToolStripMenuItem message = (ToolStripMenuItem)ContextMenuStrip2.Items[4];

            message.DropDownItems.Clear();
            message.DropDown = new ToolStripDropDownMenu()
            {
                ShowImageMargin = false,
                Font = ContextMenuStrip2.Font
            };

            bool hasOpChannels = false;
            int validOpChannelsCount = 0;

            foreach (var channel in channelListBoxes.Keys)
            {
                System.Windows.Forms.ListBox userListBox = channelListBoxes[channel];

                bool isUserOp = false;
                foreach (var user in userListBox.Items)
                {
                    string nick = Conversions.ToString(user);
                    // Only an "@" prefix counts; "%" and "+" do not. The local nick hides the
                    // field, hence this.nick for the user's own nick.
                    if (nick.StartsWith("@") && nick.TrimStart('@').Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                    {
                        isUserOp = true;
                        hasOpChannels = true;
                        break;
                    }
                }

                string activeChannel = GetActiveChannel();
                if (isUserOp && !String.Equals(channel, activeChannel, StringComparison.OrdinalIgnoreCase))
                {
                    ToolStripMenuItem channelMenuItem = new ToolStripMenuItem(channel);
                    channelMenuItem.Click += new EventHandler(this.OnChannelMenuItemClick);
                    message.DropDownItems.Add(channelMenuItem);
                    validOpChannelsCount++;
                }
            }

            message.Enabled = hasOpChannels && validOpChannelsCount > 0;
        }

        /// <summary>
        /// Completes the last word of the text box with a nick from listBox. currentMatches and
        /// currentMatchIndex are fields that persist between calls, so repeated calls cycle through
        /// the candidates.
        /// </summary>
        private void AutoCompleteTextBoxWithBestMatchOrNextItem(System.Windows.Forms.TextBox textBox, BufferedListBox listBox, bool useBestMatch = true)
        {
            string text = textBox.Text.Trim();
            if (string.IsNullOrWhiteSpace(text))
                return;

            // The text was trimmed first, so any trailing space is dropped from the box; inner
            // spaces survive the split and join unchanged.
            var words = text.Split(' ');
            string currentInput = words.Last().Trim();

            if (string.IsNullOrWhiteSpace(currentInput))
                return;

            // Every list item must be a string, or the Cast throws.
            var items = listBox.Items.Cast<string>().Select(item => item.TrimStart('@', '+', '%')).ToList();

            // The current match list is kept while any entry still starts with the typed word, so
            // repeated calls cycle through it. With ["mark","martin"], "ma" gives "mark", then
            // "martin", then back to "mark". List entries are matched without their @, + or %
            // prefix.
            if (currentMatches.Count == 0 || !currentMatches.Any(item => item.StartsWith(currentInput, StringComparison.OrdinalIgnoreCase)))
            {
                currentMatches = items.Where(item => item.StartsWith(currentInput, StringComparison.OrdinalIgnoreCase)).ToList();
                currentMatchIndex = -1;
            }

            if (currentMatches.Count == 0)
                return;

            // The index advances modulo the match count, wrapping back to 0 after the last match;
            // the reset to -1 above makes a new list start at 0.
            currentMatchIndex = (currentMatchIndex + 1) % currentMatches.Count;

            string completedNick = currentMatches[currentMatchIndex].TrimStart('@', '+', '%');
            words[words.Length - 1] = completedNick;
            textBox.Text = string.Join(" ", words);

            // The caret goes to the end so typing continues right after the completed nick.
            textBox.SelectionStart = textBox.Text.Length;
            textBox.SelectionLength = 0;
        }

        /// <summary>
        /// Maps a background colour code to a text colour code. Codes 11 (0x0B) and 9, and the
        /// codes in dark, return 1; every other code returns 0.
        /// </summary>
        public int GetContrastingTextColor(int bgCode)
        {
            if (bgCode == 0x0B || bgCode == 9)
                return 1;

            int[] dark = { 0, 7, 8, 12, 15 };
            return dark.Contains(bgCode) ? 1 : 0;
        }
    }
}
