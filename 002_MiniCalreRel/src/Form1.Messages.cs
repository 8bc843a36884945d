/*
 * Renders the IRC chat window's channel traffic and handles its input. Incoming messages, topics,
 * joins, parts, quits and nick changes are written into per-channel RichTextBox controls, and
 * mIRC-style control codes are turned into colours and bold. The nick lists are owner-drawn,
 * coloured by own nick, ignore list and selection. Event handlers move their work onto the UI
 * thread with Invoke, then look up controls in shared dictionaries keyed by channel name
 * (channelRichTextBoxes, channelListBoxes, channelTextBoxes). Typed input goes through
 * InputTextBox_KeyDown, which handles Tab completion, recall of the last message and sending
 * through SendMessagePart; the MaxMin step counter drives zoom and list font size and is saved on
 * each change.
 */
namespace Mini_CalreRel
{
	using System;
using System.Linq;

using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

    public partial class Form1 : Form
    {
		#region FUNCIONES

		/// <summary>
		/// 
		/// Decorador de listbox
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Any failure while painting is caught here, so an exception never leaves the paint
			// handler.
			try
			{
				ListBox listBox = (ListBox)sender;
				// Windows can ask to draw index -1 for an empty list, and an index can go stale
				// after items are removed; the range check skips both.
				if (e.Index >= 0 && e.Index < listBox.Items.Count)
				{
					// The row is drawn into an off-screen buffer sized to the item bounds, then
					// copied to the real Graphics in one step, which avoids visible flicker while
					// rows repaint.
					var bufferedGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, e.Bounds);
					Graphics g = bufferedGraphics.Graphics;
					g.Clear(listBox.BackColor);

					string item = listBox.Items[e.Index].ToString();
					Font font = listBox.Font;
					Brush brush = Brushes.White;

					// Change color for the current user
					if (string.Compare(item, nick, true) == 0 || (item.StartsWith("@") && string.Compare(item.Substring(1), nick, true) == 0) || (item.StartsWith("+") && string.Compare(item.Substring(1), nick, true) == 0))
					{
						// The test ignores case and strips one leading @ or +, so "@Nick" is still
						// drawn lime when nick is "nick".
						brush = Brushes.Lime;
					}
					// TrimStart removes every leading @ and +, not just one, so "@+name" becomes
					// "name" for the ignore lookup.
					string itemName = item.TrimStart('@', '+');
					// This check runs after the lime one, so dark red overrides lime for ignored
					// users. The own nick is excluded here, so it stays lime even if it is on the
					// ignore list.
					if (string.Compare(item, nick, true) != 0 && GlobalModule.ignoreList.Contains(itemName) && string.Compare(itemName, nick, true) != 0)
					{
						brush = Brushes.DarkRed;
					}

					// The rectangle starts at x=0 and spans the whole control width rather than
					// e.Bounds, so the selection fill covers the full row.
					Rectangle rectangle = new Rectangle(0, e.Bounds.Y, listBox.Width, e.Bounds.Height);

                    // Change color for selected items
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        // Selection beats both lime and dark red: the row is filled red and the
                        // text is reset to white.
                        g.FillRectangle(Brushes.Red, rectangle);
                        brush = Brushes.White;
                    }

					// LineLimit keeps DrawString from drawing a partial line that would be clipped
					// at the bottom of the row.
					g.DrawString(item, font, brush, rectangle, new StringFormat { FormatFlags = StringFormatFlags.LineLimit });
					bufferedGraphics.Render(e.Graphics);
					bufferedGraphics.Dispose();
					// The focus rectangle is drawn after the buffer is rendered, so it sits on top
					// of the row contents.
					e.DrawFocusRectangle();
				}
			}
			catch (Exception ex)
			{
				// SetProjectError followed at once by ClearProjectError records and then clears
				// the Visual Basic error state, so the exception is effectively discarded; the
				// same pair appears in the other catch blocks of this file.
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// 
		/// Mensajes del topic
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTopic(object sender, TopicEventArgs e)
		{
			try
			{
				// Only channels with an open rich text box get their topic recorded; topics for
				// other channels are not stored in channelTopics either.
				if (channelRichTextBoxes.ContainsKey(e.Channel))
				{
					channelTopics[e.Channel] = e.Topic;
					RichTextBox richTextBox = channelRichTextBoxes[e.Channel];
					// Invoke runs the three appends on the thread that owns the control, as
					// WinForms requires when the event comes from the IRC client's thread.
					richTextBox.Invoke(new Action(delegate
					{
                        AppendText(richTextBox, "\r\nEl topic de " + e.Channel + " ha sido cambiado por " + e.Data.Nick + "\r\n", Color.DarkSlateGray);
						AppendText(richTextBox, "Topic Establecido: ", Color.Black);
						// The topic goes through the colour decoder so its mIRC codes are
						// rendered; the underscore separator is decoded in the same call as plain
						// characters.
						DecodeAndDisplayColors(e.Topic + "\r\n___________________________________________________________________________" + "\r\n", richTextBox);
					}));
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Appends one styled run at the end of the box and keeps the view pinned to the bottom
		/// only if it was already showing the end.
		/// </summary>
		public void AppendText(RichTextBox richTextBox, string message, Color color, bool isBold = false)
		{
			try
			{
				// flag is true when the end of the text lies within the visible client height,
				// meaning the user has not scrolled up. It is computed before the append so the
				// new text cannot change it, and checked makes an overflowing sum throw into the
				// catch.
				bool flag = richTextBox.GetPositionFromCharIndex(richTextBox.TextLength).Y <= checked(richTextBox.ClientSize.Height + richTextBox.AutoScrollOffset.Y);
				// Collapsing the selection at the end makes the following Selection* assignments
				// style only the text inserted next.
				richTextBox.SelectionStart = richTextBox.TextLength;
				richTextBox.SelectionLength = 0;
				richTextBox.SelectionColor = color;
				FontStyle fontStyle = ((!isBold) ? FontStyle.Regular : FontStyle.Bold);
				// The new font keeps the current selection font's family and size and changes only
				// the style.
				richTextBox.SelectionFont = new Font(richTextBox.SelectionFont, fontStyle);
				richTextBox.AppendText(message);
				// Resetting SelectionColor after the append keeps later text from inheriting this
				// run's colour.
				richTextBox.SelectionColor = richTextBox.ForeColor;
				if (flag)
				{
					richTextBox.ScrollToCaret();
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Walks the input one character at a time, keeping the current foreground, background and
		/// bold state, and appends each character with that formatting. URLs are gathered and
		/// appended as one unit. The whole body runs through the form's Invoke, which blocks the
		/// caller until it finishes, and any failure is shown in a message box.
		/// </summary>
		public void DecodeAndDisplayColors(string input, RichTextBox richTextBox)
		{
			Invoke(new Action(delegate
			{
				try
				{
					// Text starts in the system text colour on a ControlDarkDark background. A
					// \x0F reset switches the background to White instead, so text after a reset
					// has a different background from text at the start.
					Color defaultColor = SystemColors.ControlText;
					Color backColor = SystemColors.ControlDarkDark;
					bool isBold = false;
					bool color = false;
					string themirccolor = "";
					bool italic = false;
					bool underline = false;
					int i = 0;
					int length = input.Length;
					while (i < length)
					{
						char c = input[i];
						// Bold toggle: the \x02 character itself is appended with the style in
						// force, and only then does isBold flip for the characters that follow.
						if (c == '\x02')
						{
							AppendTextWithFormat(richTextBox, c.ToString(), defaultColor, backColor, isBold, applyLargeFont: false);
							isBold = !isBold;
						}
						else if (c == '\x0F')
						{
							// Reset: the \x0F character is appended, every style flag is cleared,
							// and i is advanced here because the continue skips the shared
							// increment at the end of the loop.
							AppendTextWithFormat(richTextBox, c.ToString(), defaultColor, Color.White, isBold: false, applyLargeFont: false);
							defaultColor = SystemColors.ControlText;
							backColor = Color.White;
							isBold = false;
							color = false;
							italic = false;
							underline = false;
							i = checked(i + 1);
							continue;
						}
						else if (c == '\x03')
						{
							displaycolorusers(i);
							color = true;
							i = checked(i + 1);
							string objstring = "";
							string objstring2 = "";
							// Up to two digits are read as the foreground number. For example,
							// "\x0304red" reads "04" as 4, while "\x03123" reads "12" and leaves
							// "3" as text.
							if (char.IsNumber(input[i]))
							{
								objstring += input[i].ToString();
								i = checked(i + 1);
								if (char.IsNumber(input[i]))
								{
									objstring += input[i].ToString();
									i = checked(i + 1);
								}
							}
							// With no comma, the continue skips the increment at the loop's end,
							// so the next pass starts at the first character after the digits.
							// A code without a comma applies its foreground here; only a code
							// followed by a comma reaches the colour parsing below.
							if (i >= input.Length || input[i] != ',')
							{
								if (objstring != "" && int.TryParse(objstring, out int foreground))
								{
									defaultColor = IrcColor.GetColor(foreground);
									themirccolor = defaultColor.Name;
								}
								continue;
							}
							// This skips the comma, then reads up to two background digits the
							// same way. For example, "\x034,12hi" sets foreground 4 and background
							// 12, and the loop resumes at 'h'.
							i = checked(i + 1);
							if (char.IsNumber(input[i]))
							{
								objstring2 += input[i].ToString();
								i = checked(i + 1);
								if (char.IsNumber(input[i]))
								{
									objstring2 += input[i].ToString();
									i = checked(i + 1);
								}
							}
							try
							{
								// Both parts are optional, so "\x03,05" changes only the
								// background and keeps the current foreground.
								if (objstring != "")
								{
									defaultColor = IrcColor.GetColor(int.Parse(objstring));
									themirccolor = defaultColor.Name;
								}
								if (!string.Equals(objstring2, ""))
								{
									backColor = IrcColor.GetColor(int.Parse(objstring2));
									// When both colours are given, themirccolor ends up with the
									// background name because it is assigned last.
									themirccolor = backColor.Name;
								}
							}
							catch (Exception parseEx)
							{
								ProjectData.SetProjectError(parseEx);
								Exception ex = parseEx;
								ProjectData.ClearProjectError();
							}
							// i already points past the last digit read, so the shared increment
							// must be skipped.
							continue;
						}
						else if (string.CompareOrdinal(input, i, "http", 0, 4) == 0 | string.CompareOrdinal(input, i, "ftp://", 0, 6) == 0)
						{
							string text = "";
							FontStyle fontStyle = ((!isBold) ? FontStyle.Regular : FontStyle.Bold);
							// Collection stops at the next space or at the end of input. The
							// shared increment at the bottom then skips that space, which is why
							// one space is appended explicitly after the link.
							while (i < length && input[i] != ' ')
							{
								text = Conversions.ToString(Operators.ConcatenateObject(text, input[i]));
								i = checked(i + 1);
							}
							Font selectionFont = richTextBox.SelectionFont;
							// Italic and underline together add bold; either one alone replaces
							// bold with that single style.
							if (italic && underline)
							{
								fontStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
							}
							else if (italic)
							{
								fontStyle = FontStyle.Italic;
							}
							else if (underline)
							{
								fontStyle = FontStyle.Underline;
							}
							richTextBox.SelectionFont = new Font(selectionFont.FontFamily, selectionFont.Size, fontStyle);
							// The last argument is true only if no \x03 code has appeared earlier
							// in this input string.
							AppendUrlText(text, richTextBox, defaultColor, !color);
							AppendTextWithFormat(richTextBox, " ", defaultColor, backColor, isBold, applyLargeFont: false);
						}
						else
						{
							FontStyle fontStyle = ((!isBold) ? FontStyle.Regular : FontStyle.Bold);
							if (italic && underline)
							{
								fontStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
							}
							else if (italic)
							{
								fontStyle = FontStyle.Italic;
							}
							else if (underline)
							{
								fontStyle = FontStyle.Underline;
							}
							// Plain characters are appended one at a time with the current colours
							// and bold flag.
							AppendTextWithFormat(richTextBox, c.ToString(), defaultColor, backColor, isBold, applyLargeFont: false);
						}
						// This is the shared advance for every branch that does not continue.
						i = checked(i + 1);
					}
				}
				catch (Exception ex2)
				{
					ProjectData.SetProjectError(ex2);
					Exception ex3 = ex2;
					MessageBox.Show(ex3.Message);
					ProjectData.ClearProjectError();
				}
			}));
		}

		/// <summary>
		/// Unlike AppendText, this also sets the background colour, does not manage scrolling and
		/// has no catch, so exceptions reach the caller; in DecodeAndDisplayColors they end in a
		/// message box.
		/// </summary>
		public void AppendTextWithFormat(RichTextBox richTextBox, string text, Color color, Color backColor, bool isBold, bool applyLargeFont)
		{
			richTextBox.SelectionStart = richTextBox.TextLength;
			richTextBox.SelectionLength = 0;
			richTextBox.SelectionColor = color;
			richTextBox.SelectionBackColor = backColor;
			if (applyLargeFont)
			{
				// This branch fixes the size at 14.5 points, but every call in this file passes
				// false, so the base-font branch below is the one used.
				richTextBox.SelectionFont = new Font(richTextBox.Font.FontFamily, 14.5f, isBold ? FontStyle.Bold : FontStyle.Regular);
			}
			else
			{
				// Starts from the control's base Font rather than the current selection font, so a
				// style set by an earlier AppendText call is not carried over.
				richTextBox.SelectionFont = new Font(richTextBox.Font, isBold ? FontStyle.Bold : FontStyle.Regular);
			}
			richTextBox.AppendText(text);
		}

		/// <summary>
		/// Sets the insertion style at the end of the box to regular weight with the given colours
		/// without appending text, so the next append picks them up.
		/// </summary>
		public void ResetFormatting(RichTextBox richTextBox, Color defaultColor, Color defaultBackColor)
		{
			richTextBox.SelectionStart = richTextBox.TextLength;
			richTextBox.SelectionLength = 0;
			richTextBox.SelectionFont = new Font(richTextBox.Font, FontStyle.Regular);
			richTextBox.SelectionColor = defaultColor;
			richTextBox.SelectionBackColor = defaultBackColor;
		}

		private void OnChannelMessage(object sender, IrcEventArgs e)
		{
			try
			{
				DateTime now = DateTime.Now;
				// The timestamp is taken before the work is moved to the UI thread, so it reflects
				// when the message arrived.
				string timeStamp = now.ToString("HH:mm");
				string key = e.Data.Channel;
				// Messages from nicks on the ignore list are dropped before anything is displayed.
				if (GlobalModule.ignoreList.Contains(e.Data.Nick))
				{
					return;
				}
				if (channelRichTextBoxes.ContainsKey(key))
				{
					RichTextBox richTextBox = channelRichTextBoxes[key];
					if (richTextBox != null)
					{
						// InvokeRequired lets the same handler run directly when it is already on
						// the control's thread.
						if (richTextBox.InvokeRequired)
						{
							richTextBox.Invoke(new Action(delegate
							{
								ProcessMessage(e, richTextBox, timeStamp);
							}));
						}
						else
						{
							ProcessMessage(e, richTextBox, timeStamp);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				// Unlike most handlers here, this one reports the failure in the status area
				// instead of only clearing it.
				UpdateStatus($"{Environment.NewLine}Error al procesar ciertos mensajes: {ex2.Message}");
				ProjectData.ClearProjectError();
			}
		}

		private void ProcessMessage(IrcEventArgs e, RichTextBox richTextBox, string timeStamp)
		{
			try
			{
				// Mention detection is a case-sensitive substring test: the nick inside a longer
				// word also counts, but a differently cased mention does not.
				if (e.Data.Message.Contains(nick))
				{
					AppendText(StatusTextBox, $"\r\n{timeStamp} - Has sido mencionado en el canal ", Color.Black);
					AppendText(StatusTextBox, e.Data.Channel, Color.Black, isBold: true);
					AppendText(StatusTextBox, " por ", Color.Black);
					AppendText(StatusTextBox, e.Data.Nick + ": ", Color.Black, isBold: true);
					AppendText(StatusTextBox, "", Color.Black);
					DecodeAndDisplayColors($"{e.Data.Message} {Environment.NewLine}", StatusTextBox);
				}
				// BeginUpdate is paired with EndUpdate after the scroll, and both must stay on the
				// same path through this block.
				BeginUpdate(richTextBox);
				// The scroll position is sampled once before the line is written. AppendText
				// samples again on each call, but this flag decides the final scroll after the
				// whole line is in place.
				bool flag = richTextBox.GetPositionFromCharIndex(richTextBox.TextLength).Y <= checked(richTextBox.ClientSize.Height + richTextBox.AutoScrollOffset.Y);
				AppendText(richTextBox, $"{timeStamp}     ", Color.DimGray);
				AppendText(richTextBox, $"<{e.Data.Nick}> ", Color.Navy);

				AppendText(richTextBox, "", Color.Black);
				DecodeAndDisplayColors($"{e.Data.Message} {Environment.NewLine}", richTextBox);

				if (flag)
				{
					richTextBox.ScrollToCaret();
				}
				EndUpdate(richTextBox);
				// Called after every displayed message; the tab's tabColors entry is set back to
				// ControlText when that tab is selected.
				HighlightTab(e.Data.Channel);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}



		/// <summary>
		/// Recortar lineas
		/// </summary>
		/// <param name="richTextBox"></param>
		/// <param name="maxLines"></param>
		/// <param name="linesToRemove"></param>
		private void TrimLinesIfNecessary(RichTextBox richTextBox, int maxLines, int linesToRemove)
		{
			// Nothing happens until the line count passes maxLines; then the first linesToRemove
			// lines are removed at once. For example, 501 lines with maxLines 500 and
			// linesToRemove 100 leaves 401.
			if (richTextBox.Lines.Length > maxLines)
			{
				richTextBox.SuspendLayout();

				// GetFirstCharIndexFromLine returns -1 for a line that does not exist, so the > 0
				// check also skips the removal when linesToRemove is 0 or past the end.
				int firstVisibleCharIndex = richTextBox.GetFirstCharIndexFromLine(linesToRemove);
				if (firstVisibleCharIndex > 0)
				{
					richTextBox.Select(0, firstVisibleCharIndex);
					// Replacing the selection with an empty RTF document deletes the selected
					// text.
					richTextBox.SelectedRtf = @"{\rtf1\ansi\ansicpg1252\deff0\nouicompat\deflang1033{\fonttbl}{\colortbl ;}}"; // Clear selected text
				}

				// Auto-scroll to keep the most recent content visible
				richTextBox.SelectionStart = richTextBox.Text.Length;
				// This always scrolls to the end, even if the user had scrolled up.
				richTextBox.ScrollToCaret();

				richTextBox.ResumeLayout();
				richTextBox.Refresh(); // Refresh to update the control
			}
		}

		/// <summary>
		/// 
		/// AUTOCOMPLETE DE LOS CHANNELTEXTBOX
		/// 
		/// </summary>
		/// <param name="textBox"></param>
		/// <param name="listBox"></param>
		/// <param name="useBestMatch"></param>
		private void AutoCompleteTextBoxWithBestMatchOrNextItem(TextBox textBox, ListBox listBox, bool useBestMatch = true)
		{
			string input = textBox.Text.Trim();

			if (string.IsNullOrWhiteSpace(input))
				return; // No action if the input is empty

			// Splitting on single spaces keeps empty entries for repeated spaces, and Join
			// restores them; the last word is non-empty because the input was trimmed.
			string[] words = input.Split(' ');
			string lastWord = words.Last().Trim();

			if (string.IsNullOrWhiteSpace(lastWord))
				return; // No action if the last word is empty

			// Cast<string> requires every list item to be a string. Prefixes are stripped, so the
			// completion inserts the bare nick.
			var matchingItems = listBox.Items.Cast<string>()
				.Select(item => item.TrimStart('@', '+')) // Trim the prefix characters
				.OrderBy(item => item, StringComparer.OrdinalIgnoreCase) // Sort alphabetically, ignoring case
				.ToList();

			string completion = null;

			if (useBestMatch)
			{
				// Find the first item that starts with the last word
				foreach (string item in matchingItems)
				{
					// Best-match mode takes the first nick alphabetically that starts with the
					// word: "jo" with Ana, Joan, John gives "Joan".
					if (item.StartsWith(lastWord, StringComparison.OrdinalIgnoreCase))
					{
						completion = item;
						break;
					}
				}
			}
			else
			{
                // Find the next item in the list
                foreach (string item in matchingItems)
				{
					// Next-item mode takes the first nick strictly after the word, so Tab on
					// "Joan" gives "John", and Tab on "John" finds nothing and wraps to "Ana".
					if (string.Compare(item, lastWord, StringComparison.OrdinalIgnoreCase) > 0)
					{
						completion = item;
						break;
					}
				}

				// If no next item, wrap around to the first item
				if (completion == null && matchingItems.Count > 0)
				{
					completion = matchingItems.First();
				}
			}

			if (completion != null)
			{
				// Replace the last word with the completion
				words[words.Length - 1] = completion;
				// The whole text is rewritten with single spaces between words, so whitespace
				// removed by the earlier Trim is lost.
				textBox.Text = string.Join(" ", words);

				// Move the cursor to the end
				textBox.SelectionStart = textBox.Text.Length;
				textBox.SelectionLength = 0;
			}
		}

        /// <summary>
        /// 
        /// Para que la tecla Tab llegue al TextBox
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputTextBox_PreKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Marking Tab as an input key stops the form from using it to move focus, so KeyDown
			// receives it.
			if (e.KeyCode == Keys.Tab)
			{
				e.IsInputKey = true;
			}
		}

		/// <summary>
		/// 
		/// Comandos de los TEXTBOX
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InputTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				string activeChannel = GetActiveChannel();
				TextBox textBox = (TextBox)sender;
				// If either lookup fails, the exception is swallowed by the catch and none of the
				// keys below are handled.
				ListBox listBox = channelListBoxes[activeChannel];

				if (e.KeyCode == Keys.Tab)
				{
					e.SuppressKeyPress = true;

					// The current word is found the same way as in the completion helper, so both
					// agree on which word is replaced.
					string currentWord = textBox.Text.Trim().Split(' ').Last().Trim();
					bool isNextItemRequired = false;

					var matchingItems = listBox.Items.Cast<string>()
						.Select(item => item.TrimStart('@', '+'))
						.OrderBy(item => item, StringComparer.OrdinalIgnoreCase) // Sort alphabetically, ignoring case
						.ToList();

					// Check if the current word matches a nick in the ListBox exactly
					foreach (var nick in matchingItems)
					{
						// An exact match switches completion to next-item mode, so repeated Tab
						// cycles through nicks, while a partial word is completed by prefix. The
						// loop variable hides the nick field only inside this loop.
						if (string.Equals(nick, currentWord, StringComparison.OrdinalIgnoreCase))
						{
							isNextItemRequired = true;
							break;
						}
					}

					AutoCompleteTextBoxWithBestMatchOrNextItem(textBox, listBox, !isNextItemRequired);

					// Move the cursor to the end of the text
					textBox.SelectionStart = textBox.Text.Length;
					textBox.SelectionLength = 0;
				}
				else if (e.KeyCode == Keys.Down)
				{
					// Down clears the input. Up restores only the single last sent message; there
					// is no longer history.
					textBox.Clear();
					e.SuppressKeyPress = true;
				}
				else if (e.KeyCode == Keys.Up)
				{
					if (!string.IsNullOrEmpty(lastSentMessage))
					{
						textBox.Text = lastSentMessage;
						textBox.SelectionStart = textBox.Text.Length;
						textBox.SelectionLength = 0;
						e.SuppressKeyPress = true;
					}
				}
				else if (e.KeyCode == Keys.Return)
				{
					// Suppressing the key press stops Enter from reaching the control as a
					// keystroke.
					e.SuppressKeyPress = true;
					string message = textBox.Text;
					if (!string.IsNullOrEmpty(message))
					{
						// Trim leading spaces and newlines
						message = message.TrimStart();

						// Only leading whitespace was removed; trailing spaces are kept and sent.
						SendMessagePart(message);
						textBox.Clear();
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// 
		/// Mensaje?
		/// 
		/// </summary>
		/// <param name="message"></param>
		private void SendMessagePart(string message)
		{
			// Each line is cut into chunks of at most 441 characters, so a 1000-character line is
			// sent as 441, 441 and 118.
			int maxLineLength = 441;

			// The channel is the selected tab's text, which must match a channelRichTextBoxes key
			// or nothing is shown or sent.
			string channel = TabControl1.SelectedTab.Text;
			if (!string.IsNullOrEmpty(channel) && channelRichTextBoxes.ContainsKey(channel))
			{
				RichTextBox richTextBox = channelRichTextBoxes[channel];
				string timeStamp = DateTime.Now.ToString("HH:mm");
				// Splitting on CRLF or LF drops blank lines, and lines holding only whitespace are
				// skipped below.
				string[] messageLines = message.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

				foreach (string line in messageLines)
				{
					if (!string.IsNullOrWhiteSpace(line))
					{
						for (int i = 0; i < line.Length; i += maxLineLength)
						{
							// part is declared inside the loop, so each delegate captures its own
							// chunk.
							string part = line.Substring(i, Math.Min(maxLineLength, line.Length - i));

							if (richTextBox.InvokeRequired)
							{
								richTextBox.Invoke(new Action(delegate
								{
									AppendText(richTextBox, $"{timeStamp}     ", Color.Black);
									AppendText(richTextBox, $"<{nick}> ", Color.SaddleBrown);
									DecodeAndDisplayColors($"{part} {Environment.NewLine}", richTextBox);
									richTextBox.SelectionStart = richTextBox.TextLength;
									richTextBox.ScrollToCaret();
								}));
							}
							else
							{
								AppendText(richTextBox, $"{timeStamp}     ", Color.Black);
								AppendText(richTextBox, $"<{nick}> ", Color.SaddleBrown);
								DecodeAndDisplayColors($"{part} {Environment.NewLine}", richTextBox);
								richTextBox.SelectionStart = richTextBox.TextLength;
								richTextBox.ScrollToCaret();
							}

							// Send the message part
							irc.SendMessage(SendType.Message, channel, part);
						}
					}
				}

				// Store the last sent message
				lastSentMessage = message;
			}
		}

		#endregion

		#region ZOOM CONTROL PANEL__________________________________________________________________________________

		private void AjustarZoomInicial()
		{
			try
			{
				// The starting zoom is 1.03 plus MaxMin steps of ZoomIncrement, so it matches the
				// level saved by the zoom buttons.
				currentZoomFactor = 1.03f + (MaxMin * ZoomIncrement);

				StatusTextBox.ZoomFactor = currentZoomFactor;
				foreach (RichTextBox richTextBox in channelRichTextBoxes.Values)
				{
					richTextBox.ZoomFactor = currentZoomFactor;
				}

				// Calcular el tamaño de fuente inicial para los ListBox
				float newFontSize = 14.5f + (MaxMin * 0.65f);

				foreach (ListBox listBox in channelListBoxes.Values)
				{
					AdjustListBoxSize(listBox, newFontSize);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// 
		/// Boton Maximizar
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button2_Click(object sender, EventArgs e)
		{
            // MaxMin stays within -12 to 22. At the limit a click changes nothing and saves
            // nothing.
            if (MaxMin < 22)
            {
                MaxMin++;
                IncreaseZoomFactor();

                // Private chat windows resynchronise after the zoom change, so they see the
                // updated state.
                foreach (privado privateChatForm in privateChatForms.Values)
                {
                    privateChatForm.SincronizarTamaño(this);
                }

                // The step count is saved on every click, so AjustarZoomInicial can restore it at
                // the next start.
                My.MySettingsProperty.Settings.Maxmin = MaxMin;
                My.MySettingsProperty.Settings.Save();
            }
        }

		/// <summary>
		/// 
		/// Boton Minimizar
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button3_Click(object sender, EventArgs e)
		{
            if (MaxMin > -12)
            {
                MaxMin--;
                DecreaseZoomFactor();

                foreach (privado privateChatForm in privateChatForms.Values)
                {
                    privateChatForm.SincronizarTamaño(this);
                }
                My.MySettingsProperty.Settings.Maxmin = MaxMin;
                My.MySettingsProperty.Settings.Save();
            }
        }

		/// <summary>
		/// 
		/// Incrementar el factor zoom.
		/// 
		/// </summary>
		private void IncreaseZoomFactor()
		{
			// Zoom is capped at 3. The list font steps from its current size by 0.65, capped at
			// 200, rather than being recomputed from MaxMin as at startup.
			currentZoomFactor = Math.Min(currentZoomFactor + ZoomIncrement, 3f);
			StatusTextBox.ZoomFactor = currentZoomFactor;
			foreach (RichTextBox richTextBox in channelRichTextBoxes.Values)
			{
				richTextBox.ZoomFactor = currentZoomFactor;
			}
			foreach (ListBox listBox in channelListBoxes.Values)
			{
				float num = Math.Min(listBox.Font.Size + 0.65f, 200f);
				AdjustListBoxSize(listBox, num);
			}
		}

		/// <summary>
		/// 
		/// Decrementar el factor zoom.
		/// 
		/// </summary>
		private void DecreaseZoomFactor()
		{
			// Zoom has MinZoomFactor as its floor, and the list font never drops below 1 point.
			currentZoomFactor = Math.Max(currentZoomFactor - ZoomIncrement, MinZoomFactor);
			StatusTextBox.ZoomFactor = currentZoomFactor;
			foreach (RichTextBox richTextBox in channelRichTextBoxes.Values)
			{
				richTextBox.ZoomFactor = currentZoomFactor;
			}
			foreach (ListBox listBox in channelListBoxes.Values)
			{
				float num = Math.Max(listBox.Font.Size - 0.65f, 1f);
				AdjustListBoxSize(listBox, num);
			}
		}

		/// <summary>
		/// Ajustamos el tamaño del listbox.
		/// </summary>
		/// <param name="listBox"></param>
		/// <param name="newFontSize"></param>
		private void AdjustListBoxSize(ListBox listBox, float newFontSize)
		{
			try
			{
				int itemHeight = listBox.ItemHeight;
				// Item height is 1.5 times the font size, rounded: 14.5 gives 21.75, which rounds
				// to 22.
				int itemHeight2 = checked((int)Math.Round(newFontSize * 1.5));
				int selectedIndex = listBox.SelectedIndex;
				listBox.BeginUpdate();
				listBox.Font = new Font(listBox.Font.FontFamily, newFontSize, listBox.Font.Style);
				// The selection saved before the font change is written back after it.
				listBox.SelectedIndex = selectedIndex;
				listBox.ItemHeight = itemHeight2;
				// The height fits every item, so 30 items at 22 pixels give 660.
				int height = checked(itemHeight2 * listBox.Items.Count);
				listBox.Height = height;
				listBox.EndUpdate();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}
		#endregion

		#region REQUEST DE LOS USUARIOS

		/// <summary>
		/// 
		/// Aqui se carga los datos para el request
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnNames(object sender, NamesEventArgs e)
		{
			Invoke(new Action(delegate
			{
                // ImportarListaUsuariosPriv runs on every names reply, before the channel check.
                ImportarListaUsuariosPriv();

				if (channelRichTextBoxes.ContainsKey(e.Channel))
				{
					// Update the users ListBox
					if (channelListBoxes.ContainsKey(e.Channel))
					{
						ListBox listBox = channelListBoxes[e.Channel];
						listBox.BeginUpdate();

						// Clear existing items
						listBox.Items.Clear();

						// Add names from the event, sorted alphabetically (A to Z)
						foreach (string usuario in e.UserList.OrderBy(user => user, StringComparer.Ordinal))
						{
							listBox.Items.Add(usuario);
						}

						listBox.EndUpdate();
					}
					// Verificar si ya se ha hecho una solicitud para este canal
					if (!channelImAccs.ContainsKey(e.Channel))
					{
						// channelImAccs acts as a once-per-channel guard: once a key exists, later
						// names replies skip these requests, whether its value is true or false.
						channelImAccs[e.Channel] = true;
						this.infostop = true;
						this.noChan = true;
						string str = "info " + e.Channel;
						irc.SendMessage(SendType.Message, "CHaN", str);
						// These sleeps run inside Invoke, so they briefly block the UI thread
						// between the three messages.
						Thread.Sleep(10);
						irc.SendMessage(SendType.Message, "CHaN", "LEVELS " + e.Channel + " LIST");
						Thread.Sleep(10);
						irc.SendMessage(SendType.Message, "CHaN", "ACCESS " + e.Channel + " LIST");
					}
				}
			}));
		}

		/// <summary>
		/// 
		/// Verificar el canal
		/// 
		/// </summary>
		private void CheckRegistrationAndAutoOp(string channel)
		{
			// Sends the same three requests as OnNames but stores false; it is the presence of the
			// key that stops OnNames from repeating them.
			channelImAccs[channel] = false;
			this.infostop = true;
			this.noChan = true;
			string str = "info " + channel;
			irc.SendMessage(SendType.Message, "CHaN", str);
			Thread.Sleep(10);
			irc.SendMessage(SendType.Message, "CHaN", "LEVELS " + channel + " LIST");
			Thread.Sleep(10);
			irc.SendMessage(SendType.Message, "CHaN", "ACCESS " + channel + " LIST");
		}

		#endregion

		#region QUERYS DE ENTRADA Y SALIDA DE USUARIOS

		/// <summary>
		/// Acciones cuando un usuario se une
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnJoin(object sender, IrcEventArgs e)
		{
			Invoke(new Action(delegate
			{
				DateTime now = DateTime.Now;
				string timeStamp = now.ToString("HH:mm");

				if (channelRichTextBoxes.ContainsKey(e.Data.Channel))
				{
					RichTextBox richTextBox = channelRichTextBoxes[e.Data.Channel];
					AppendText(richTextBox, "--> ", Color.Green, isBold: true);
					AppendText(richTextBox, $"{timeStamp} - {e.Data.Nick} se ha unido al canal {e.Data.Channel}\r\n", Color.DarkGreen);

					// After the user's own join, the requests go out only if no names reply has
					// already recorded the channel.
					if (e.Data.Nick == nick && !channelImAccs.ContainsKey(e.Data.Channel))
					{
						CheckRegistrationAndAutoOp(e.Data.Channel);
					}

					if (channelListBoxes.ContainsKey(e.Data.Channel))
					{
						ListBox listBox = channelListBoxes[e.Data.Channel];
						// Contains compares the exact string, including any @ or + prefix.
						if (!listBox.Items.Contains(e.Data.Nick))
						{
							listBox.Items.Add(e.Data.Nick);

							// Sort items: first by role (@, +, normal), then alphabetically within each group
							List<string> sortedItems = listBox.Items.Cast<string>()
								.OrderBy(item => item.StartsWith("@") ? 1 : item.StartsWith("+") ? 2 : 3) // Role-based sorting
								.ThenBy(item => item.TrimStart('@', '+'), StringComparer.OrdinalIgnoreCase) // Alphabetical within roles
								.ToList();

							listBox.Items.Clear();
							foreach (string item in sortedItems)
							{
								listBox.Items.Add(item);
							}
						}
					}

					HighlightTab(e.Data.Channel);

					if (e.Data.Nick == nick)
					{
						// Only the user's own join moves focus to that channel's input box.
						channelTextBoxes[e.Data.Channel].Focus();
					}
				}
			}));
		}

		/// <summary>
		/// Acciones cuando un usuario cambia el nick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnNick(object sender, NickChangeEventArgs e)
		{
			Invoke(new Action(delegate
			{
				ProcessNickChange(e.OldNickname, e.NewNickname);
			}));
		}

		/// <summary>
		/// Acciones cuando un usuario se sale
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnPart(object sender, IrcEventArgs e)
		{
            Invoke(new Action(delegate
            {
                // Parts share the handler used for quits, with the leave text and marker passed
                // in.
                HandleUserPartJoin(e.Data.Nick, e.Data.Channel, "ha abandonado el canal", "<<-");
            }));
        }

        /// <summary>
        /// Acciones cuando un usuario se sale de irc
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQuit(object sender, QuitEventArgs e)
		{
            Invoke(new Action(delegate
            {
                // Acts on every channel whose nick list holds the quitting nick.
                foreach (string channel in channelListBoxes.Keys.ToList())
                {
                    ListBox listBox = channelListBoxes[channel];
                    // All three list forms of the nick are checked: bare, op (@) and voiced (+).
                    if (listBox.Items.Contains(e.Who) || listBox.Items.Contains("@" + e.Who) || listBox.Items.Contains("+" + e.Who))
                    {
                        HandleUserPartJoin(e.Who, channel, "se ha ido de IRC", "<<-");
                    }
                }
            }));
        }

        #endregion

        #region TABS

        /// <summary>
        /// Acciones cuando un tab está seleccionado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl1_Selecting(object sender, TabControlCancelEventArgs e)
		{
			// Verificar si el cambio de canal está prohibido
			if (this.areBan)
			{
				// Cancelar el evento de selección
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Acciones cuando se cambia de tab seleccionado
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
            try
            {
                // Tab 0 gets no channel lookup. Every other tab must have entries in both
                // dictionaries, or the catch swallows the failed lookup.
                if (TabControl1.SelectedIndex != 0)
                {
                    string activeChannel = GetActiveChannel();

                    TextBox activeTextBox = channelTextBoxes[activeChannel];
                    RichTextBox activeRichTextBox = channelRichTextBoxes[activeChannel];

                    activeTextBox.Focus();
                    activeRichTextBox.Update();
                    activeRichTextBox.Refresh();
                }

                TabControl1.Refresh();

                _ = TabControl1.SelectedIndex;
                TabPage selectedTab = TabControl1.SelectedTab;
                // Only the selected tab's colour entry, keyed by tab text, is reset to
                // ControlText.
                foreach (TabPage item in TabControl1.TabPages)
                {
                    if (item == selectedTab)
                    {
                        tabColors[item.Text] = SystemColors.ControlText;
                    }
                }

                // Invalidate forces a repaint so the tab shows its reset colour.
                TabControl1.Invalidate();

                StatusTextBox.ScrollToCaret();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }
        #endregion

        #region REQUERIST DE PRIVADOS
        /// <summary>
        /// 
        /// Acciones de los listbox
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_Keydown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Return)
				{
					ListBox listBox = (ListBox)sender;
					if (listBox != null && listBox.SelectedIndex >= 0)
					{
						// The selected entry keeps its @ or + prefix; OpenQuery strips it.
						string nick = listBox.SelectedItem.ToString();
						OpenQuery(nick);
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}

		private void ListBox_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				ListBox listBox = (ListBox)sender;
				if (listBox != null && listBox.SelectedIndex >= 0)
				{
					string nick = listBox.SelectedItem.ToString();
					OpenQuery(nick);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}

		private void OpenQuery(string nick)
		{
			try
			{
				// One leading @, + or % is stripped: "@ana" becomes "ana", but "@+ana" becomes
				// "+ana".
				string formName = (!nick.StartsWith("@") && !nick.StartsWith("+") && !nick.StartsWith("%")) ? nick : nick.Substring(1);
				DateTime now = DateTime.Now;
				string formattedTime = now.ToString("HH:mm");

                if (privateChatForms.ContainsKey(formName))
                {
                    privado existingForm = privateChatForms[formName];
                    // A live form is only shown and focused, with no status line. A disposed form
                    // is still in the dictionary, so it is removed and a new one is created under
                    // the same name.
                    if (!existingForm.IsDisposed)
                    {
                        existingForm.Show();
                        existingForm.BringToFront();
                        existingForm.txtSendMessage.Focus();
                    }
                    else
                    {
                        privateChatForms.Remove(formName);
                        CreateNewPrivateChatForm(formName);
                        AppendText(StatusTextBox, $"\r\n{formattedTime} - Has re-iniciado el privado con ", Color.Black);
                        AppendText(StatusTextBox, $"{formName}\r\n", Color.Black, isBold: true);
                    }
                }
                else
                {
                    CreateNewPrivateChatForm(formName);
                    AppendText(StatusTextBox, $"\r\n{formattedTime} - Has iniciado un privado con ", Color.Black);
                    AppendText(StatusTextBox, $"{formName}\r\n", Color.Black, isBold: true);
                }
            }
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}
		#endregion

	}
}
