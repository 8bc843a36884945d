/*
 * Handles the chat side of the main form: showing incoming channel messages, sending typed lines,
 * nick tab-completion, zoom, private chats, and keeping each channel's user list in step with IRC
 * names, join, part, quit and nick events. Dictionaries keyed by channel name
 * (channelRichTextBoxes, channelListBoxes, channelTabs, channelTextBoxes) tie each tab to its text
 * box, user list and input box. Handlers raised by the IRC library call Invoke before touching
 * those controls. Typed text flows from InputTextBox_KeyDown into SendMessagePart, which echoes
 * each piece locally and then sends it to the server. Zoom is driven by the step counter maxmin,
 * saved to settings and applied to every text box and list box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Writes one message into the given channel box as timestamp, &lt;nick&gt; and
		/// colour-decoded text, and also copies it to the status box when it contains the user's
		/// nick; any failure is swallowed so one bad event does not stop later ones.
		/// </summary>
		private void ProcessMessage(IrcEventArgs e, RichTextBox richTextBox, string timeStamp)
		{
			// si se menciona el nick
			try
			{
				// A case-sensitive substring test, so the nick counts as mentioned even inside a
				// longer word.
				if (e.Data.Message.Contains(nick))
				{
					AppendText(StatusTextBox, "\r\n" + timeStamp + " - Has sido mencionado en el canal ", Color.Black, false);
					AppendText(StatusTextBox, e.Data.Channel, Color.Black, true);
					AppendText(StatusTextBox, " por ", Color.Black, false);
					AppendText(StatusTextBox, e.Data.Nick + ": ", Color.Black, true);
					DecodeAndDisplayColors(string.Format("{0} {1}", e.Data.Message, Environment.NewLine), StatusTextBox);
				}

				BeginUpdate(richTextBox);
				// Measured before anything is appended: true when the end of the text lies within
				// the visible height, meaning the user is already at the bottom. If they have
				// scrolled up to read, new lines do not pull the view down.
				bool isAutoScrollEnabled = richTextBox.GetPositionFromCharIndex(richTextBox.TextLength).Y <= richTextBox.ClientSize.Height + richTextBox.AutoScrollOffset.Y;
				AppendText(richTextBox, string.Format("{0}     ", timeStamp), Color.DimGray, false);
				AppendText(richTextBox, string.Format("<{0}> ", e.Data.Nick), Color.Navy, false);
				// Se agrega un color neutro para resetear el color actual
				// As el texto siguiente usa el color por defecto, no SaddleBrown
				AppendText(richTextBox, "", Color.Black, false);

				DecodeAndDisplayColors(string.Format("{0} {1}", e.Data.Message, Environment.NewLine), richTextBox);

				// Scrolling is also held back while txtselected is set.
				if (isAutoScrollEnabled && !txtselected)
				{
					richTextBox.ScrollToCaret();
				}

				// Closes the BeginUpdate at the top of the try; the two must stay paired around
				// the appends.
				EndUpdate(richTextBox);
				// Llamar a la función cuando un nuevo mensaje se recibe en el canal
				HighlightTab(e.Data.Channel);
			}
			catch (Exception ex)
			{
				// The exception is recorded through ProjectData and cleared at once, so the method
				// returns normally with nothing rethrown.
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Once the box holds more than maxLines lines, deletes its first linesToRemove lines and
		/// moves the caret to the end. Example: maxLines 500, linesToRemove 100 and 510 lines; the
		/// text before line index 100 is removed, leaving 410 lines.
		/// </summary>
		private void TrimLinesIfNecessary(RichTextBox richTextBox, int maxLines, int linesToRemove)
		{
			if (checked(richTextBox.Lines.Length) <= maxLines)
			{
				return;
			}

			richTextBox.SuspendLayout();
			int charIndexToRemove = richTextBox.GetFirstCharIndexFromLine(linesToRemove);
			// GetFirstCharIndexFromLine returns -1 for a line past the end and 0 when nothing
			// comes before it; in both cases nothing is deleted.
			if (charIndexToRemove > 0)
			{
				richTextBox.Select(0, charIndexToRemove);
				// Assigning an RTF document with an empty body to the selection replaces the
				// selected range with nothing.
				richTextBox.SelectedRtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\nouicompat\\deflang1033{\\fonttbl}{\\colortbl ;}}";
			}

			richTextBox.ResumeLayout();
			richTextBox.SelectionStart = richTextBox.Text.Length;
			richTextBox.ScrollToCaret();
		}

		private void AutoCompleteTextBoxWithBestMatchOrNextItem(TextBox textBox, ListBox listBox, bool useBestMatch = true)
		{
			string fullText = textBox.Text.Trim();
			if (!string.IsNullOrWhiteSpace(fullText))
			{
				// The earlier words are kept in the array, so joining it again rebuilds the line
				// with only the last word changed.
				string[] words = fullText.Split(new char[1] { ' ' });
				string partialWord = words.Last().Trim();
				if (!string.IsNullOrWhiteSpace(partialWord))
				{
					List<string> orderedItems = listBox.Items.Cast<string>().Select((string item) => item.TrimStart('@', '+')).OrderBy((string item) => item, StringComparer.OrdinalIgnoreCase)
						.ToList();
					string matchingItem = null;
					if (useBestMatch)
					{
						foreach (string item2 in orderedItems)
						{
							if (item2.StartsWith(partialWord, StringComparison.OrdinalIgnoreCase))
							{
								matchingItem = item2;
								break;
							}
						}
						// When no name starts with the fragment, the text is left as typed.
						if (matchingItem != null)
						{
							words[words.Length - 1] = matchingItem;
							textBox.Text = string.Join(" ", words);
							textBox.SelectionStart = textBox.Text.Length;
							textBox.SelectionLength = 0;
						}
						return;
					}
					foreach (string item4 in orderedItems)
					{
						// A positive result means the name sorts after the fragment under the same
						// ordinal ignore-case rule used for the ordering above.
						if (string.Compare(item4, partialWord, StringComparison.OrdinalIgnoreCase) > 0)
						{
							matchingItem = item4;
							break;
						}
					}
					if (matchingItem == null && orderedItems.Count > 0)
					{
						matchingItem = orderedItems.First();
					}
					if (matchingItem != null)
					{
						words[words.Length - 1] = matchingItem;
						textBox.Text = string.Join(" ", words);
						textBox.SelectionStart = textBox.Text.Length;
						textBox.SelectionLength = 0;
					}
				}
			}
		}

		/// <summary>
		/// Tab normally moves focus to the next control; marking it as an input key lets it reach
		/// KeyDown for completion.
		/// </summary>
		private void InputTextBox_PreKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Tab)
			{
				e.IsInputKey = true;
			}
		}

		/// <summary>
		/// Tab completes a nick, Down clears the box, Up recalls the last sent message and Enter
		/// sends. The list box is looked up before the key is tested, so when the active channel
		/// has no list box every key lands in the catch.
		/// </summary>
		private void InputTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				string channel = GetActiveChannel();
				TextBox inputTextBox = (TextBox)sender;
				ListBox listBox = channelListBoxes[channel];
				if (e.KeyCode == Keys.Tab)
				{
					e.SuppressKeyPress = true;
					string text = inputTextBox.Text.Trim().Split(new char[1] { ' ' }).Last()
						.Trim();
					// Set when the last word already equals a full name, which switches completion
					// to next-item mode so each further Tab steps to the following name.
					bool completedFirst = false;
					List<string> orderedItems = listBox.Items.Cast<string>().Select((string i) => i.TrimStart('@', '+')).OrderBy((string i) => i, StringComparer.OrdinalIgnoreCase)
						.ToList();
					foreach (string item in orderedItems)
					{
						if (string.Equals(item, text, StringComparison.OrdinalIgnoreCase))
						{
							completedFirst = true;
							break;
						}
					}
					// On the first Tab useBestMatch is true and the fragment is completed; once a
					// full name is present it is false and the name is replaced by the next one.
					AutoCompleteTextBoxWithBestMatchOrNextItem(inputTextBox, listBox, !completedFirst);
					inputTextBox.SelectionStart = inputTextBox.Text.Length;
					inputTextBox.SelectionLength = 0;
				}
				else if (e.KeyCode == Keys.Down)
				{
					inputTextBox.Clear();
					e.SuppressKeyPress = true;
				}
				else if (e.KeyCode == Keys.Up)
				{
					// Only the single most recent message is kept; with none stored, the key goes
					// to the text box as usual.
					if (!string.IsNullOrEmpty(lastSentMessage))
					{
						inputTextBox.Text = lastSentMessage;
						inputTextBox.SelectionStart = inputTextBox.Text.Length;
						inputTextBox.SelectionLength = 0;
						e.SuppressKeyPress = true;
					}
				}
				else if (e.KeyCode == Keys.Return)
				{
					e.SuppressKeyPress = true;
					string messageToSend = inputTextBox.Text;
					// An empty box sends nothing. Leading whitespace is trimmed before sending,
					// trailing whitespace is kept.
					if (!string.IsNullOrEmpty(messageToSend))
					{
						messageToSend = messageToSend.TrimStart();
						SendMessagePart(messageToSend);
						inputTextBox.Clear();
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

		/// <summary>
		/// Sends to the channel named by the selected tab's text, but only if that name is a key of
		/// channelRichTextBoxes; otherwise nothing is sent and lastSentMessage is unchanged. The
		/// text is split on line breaks, blank lines are dropped, and each line is cut into pieces
		/// of at most 441 characters. Each piece is echoed under the user's nick and then sent as a
		/// channel message.
		/// </summary>
		private void SendMessagePart(string message)
		{
			int maxLength = 441;
			string channel = TabControl1.SelectedTab.Text;
			if (!string.IsNullOrEmpty(channel) && channelRichTextBoxes.ContainsKey(channel))
			{
				// Obtener el RichTextBox correspondiente al canal actual
				RichTextBox richTextBox = channelRichTextBoxes[channel];
				// One timestamp is shared by every piece sent in this call.
				string timeStamp = DateTime.Now.ToString("HH:mm");
				string[] lines = message.Split(new string[2] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
				for (int k = 0; k < lines.Length; k = checked(k + 1))
				{
					string line = lines[k];
					if (!string.IsNullOrWhiteSpace(line))
					{
						int lastIndex = checked(line.Length - 1);
						// Example: a 1000-character line gives offsets 0, 441 and 882, so the
						// pieces hold 441, 441 and 118 characters.
						for (int offset = 0; offset <= lastIndex; offset = checked(offset + maxLength))
						{
							// Extraer y enviar cada parte del mensaje
							string messagePart = line.Substring(offset, Math.Min(maxLength, checked(line.Length - offset)));

							RichTextBox t = richTextBox;
							string filteredMessage = messagePart;
							// When called off the UI thread the echo runs through Invoke; both
							// branches perform the same steps.
							if (t.InvokeRequired)
							{
								t.Invoke((Action)delegate
								{
									BeginUpdate(t);
									AppendText(t, string.Format("{0}     ", timeStamp), Color.Black, false);
									AppendText(t, "<" + nick + "> ", Color.SaddleBrown, false);
									DecodeAndDisplayColors(string.Format("{0} {1}", filteredMessage, Environment.NewLine), t);
									t.SelectionStart = t.TextLength;
									t.ScrollToCaret();
									EndUpdate(t);
								});
							}
							else
							{
								BeginUpdate(t);
								AppendText(t, string.Format("{0}     ", timeStamp), Color.Black, false);
								AppendText(t, "<" + nick + "> ", Color.SaddleBrown, false);
								DecodeAndDisplayColors(string.Format("{0} {1}", filteredMessage, Environment.NewLine), t);
								t.SelectionStart = t.TextLength;
								t.ScrollToCaret();
								EndUpdate(t);
							}

							// Sent after the local echo, on the calling thread.
							irc.SendMessage(SendType.Message, channel, messagePart);
						}
					}
				}

				// Almacenar el último mensaje enviado
				lastSentMessage = message;
			}
		}

		// Método para ajustar el tamaño inicial basado en la lógica original
		private void AjustarZoomInicial()
		{
			try
			{
				// Builds the zoom from the saved step count rather than adding to current values:
				// zoom is 1.03 plus maxmin times ZoomIncrement, and list font size is 14.5 plus
				// 0.65 per step. Example: maxmin 2 gives a font size of 15.8.
				currentZoomFactor = 1.03f + (float)maxmin * ZoomIncrement;
				StatusTextBox.ZoomFactor = currentZoomFactor;
				foreach (RichTextBox value in channelRichTextBoxes.Values)
				{
					value.ZoomFactor = currentZoomFactor;
				}
				float newFontSize = 14.5f + (float)maxmin * 0.65f;
				foreach (ListBox value2 in channelListBoxes.Values)
				{
					AdjustListBoxSize(value2, newFontSize);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				ProjectData.ClearProjectError();
			}
		}

		private void Button2_Click(object sender, EventArgs e)
		{
			// The step count stops at 22. Each press raises it by one, adjusts all views, resyncs
			// every open private chat form, and saves the count so AjustarZoomInicial can restore
			// it later.
			if (maxmin < 22)
			{
				checked
				{
					maxmin++;
					IncreaseZoomFactor();
					foreach (privado value in privateChatForms.Values)
					{
						value.SincronizarTamaño(this);
					}

					MySettingsProperty.Settings.Maxmin = maxmin;
					MySettingsProperty.Settings.Save();
				}
			}
		}

		private void Button3_Click(object sender, EventArgs e)
		{
			// Mirror of Button2_Click, with a lower limit of -12.
			if (maxmin > -12)
			{
				checked
				{
					maxmin--;
					DecreaseZoomFactor();
					foreach (privado value in privateChatForms.Values)
					{
						value.SincronizarTamaño(this);
					}

					MySettingsProperty.Settings.Maxmin = maxmin;
					MySettingsProperty.Settings.Save();
				}
			}
		}

		/// <summary>
		/// Steps from the current values: zoom rises by 0.05 up to 3, for example from 1.03 to
		/// 1.08. Each list's font grows by 0.65 from its own size, up to 200.
		/// </summary>
		private void IncreaseZoomFactor()
		{
			currentZoomFactor = Math.Min(currentZoomFactor + 0.05f, 3f);
			StatusTextBox.ZoomFactor = currentZoomFactor;
			foreach (RichTextBox value in channelRichTextBoxes.Values)
			{
				BeginUpdate(value);
				value.ZoomFactor = currentZoomFactor;
				EndUpdate(value);
			}

			foreach (ListBox value2 in channelListBoxes.Values)
			{
				float newFontSize = Math.Min(value2.Font.Size + 0.65f, 200f);
				AdjustListBoxSize(value2, newFontSize);
			}
		}

		/// <summary>
		/// Lowers zoom by 0.05 down to 0.1, and each list font by 0.65 down to 1.
		/// </summary>
		private void DecreaseZoomFactor()
		{
			currentZoomFactor = Math.Max(currentZoomFactor - 0.05f, 0.1f);
			StatusTextBox.ZoomFactor = currentZoomFactor;
			foreach (RichTextBox value in channelRichTextBoxes.Values)
			{
				BeginUpdate(value);
				value.ZoomFactor = currentZoomFactor;
				EndUpdate(value);
			}

			foreach (ListBox value2 in channelListBoxes.Values)
			{
				float newFontSize = Math.Max(value2.Font.Size - 0.65f, 1f);
				AdjustListBoxSize(value2, newFontSize);
			}
		}

		// Método para ajustar el tamaño del ListBox:
		private void AdjustListBoxSize(ListBox listBox, float newFontSize)
		{
			// Item height is the font size times 1.5, rounded; for example 15.8 gives 23.7, which
			// rounds to 24. The list height is then set to fit every item, so 30 items at 24 each
			// give 720.
			try
			{
				checked
				{
					float oldItemHeight = listBox.ItemHeight;
					int newItemHeight = (int)Math.Round((double)newFontSize * 1.5);
					int previousSelectedIndex = listBox.SelectedIndex;
					listBox.BeginUpdate();
					listBox.Font = new Font(listBox.Font.FontFamily, newFontSize, listBox.Font.Style);
					// Restores the selection that was saved before the font change.
					listBox.SelectedIndex = previousSelectedIndex;
					listBox.ItemHeight = newItemHeight;
					int itemCount = listBox.Items.Count;
					int totalHeight = newItemHeight * itemCount;
					listBox.Height = totalHeight;
					listBox.EndUpdate();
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
		/// Runs on the IRC library's thread, so the list update is marshalled to the UI thread.
		/// Names already listed are skipped.
		/// </summary>
		private void OnNames(object sender, NamesEventArgs e)
		{
			// Convertir los nombres de usuario recibidos en un arreglo de strings
			string[] users = e.UserList;
			// Llamar al método para actualizar los usuarios en el ListBox thread-safe
			Invoke((Action)delegate
			{
				UpdateListBoxUsers(e.Channel, users);
			});
		}

		/// <summary>
		/// Adds the joining nick to the channel's list, then shows the event through ProcessMessage
		/// with the same formatting as a chat line.
		/// </summary>
		private void OnJoin(object sender, IrcEventArgs e)
		{
			Invoke((Action)delegate
			{
				// Agregar el usuario al ListBox
				AddUserToListBox(e.Data.Channel, e.Data.Nick);
				// Mostrar el mensaje en el RTB correspondiente
				if (channelRichTextBoxes.ContainsKey(e.Data.Channel))
				{
					string timeStamp = DateTime.Now.ToString("HH:mm");
					RichTextBox richTextBox = channelRichTextBoxes[e.Data.Channel];
					ProcessMessage(e, richTextBox, timeStamp);
				}
			});
		}

		/// <summary>
		/// In each channel list, renames the first entry that matches the old nick and keeps its @,
		/// + or % prefix. It then replaces whole-word occurrences of the old nick in each channel's
		/// text, and writes a notice to every channel box. A status-box notice is written once per
		/// open channel.
		/// </summary>
		private void OnNick(object sender, NickChangeEventArgs e)
		{
			Invoke((Action)delegate
			{
				string oldNick = e.OldNickname;
				string newNick = e.NewNickname;
				string timeStamp = DateTime.Now.ToString("HH:mm");
				checked
				{
					foreach (KeyValuePair<string, ListBox> channelList in channelListBoxes)
					{
						int i = 0;
						while (true)
						{
							int index = i;
							ListBox.ObjectCollection items = channelList.Value.Items;
							if (index >= items.Count)
							{
								break;
							}

							if (IsSameNick(items[i].ToString(), oldNick))
							{
								string prefix = string.Empty;
								// The prefix is found by looking for the character anywhere in the
								// entry, tested in the order @, +, %.
								if (items[i].ToString().Contains("@"))
								{
									prefix = "@";
								}
								else if (items[i].ToString().Contains("+"))
								{
									prefix = "+";
								}
								else if (items[i].ToString().Contains("%"))
								{
									prefix = "%";
								}

								items[i] = prefix + newNick;
								// Stops after the first matching entry in each channel.
								break;
							}

							i++;
						}
					}

					foreach (KeyValuePair<string, RichTextBox> channelRich in channelRichTextBoxes)
					{
						// Contains is a quick pre-check before the word-by-word Find scan.
						if (channelRich.Value.Text.Contains(oldNick))
						{
							// This replaces whole-word occurrences of the old nick in the channel's
							// text in place, so the earlier colours are kept.
							ReplaceWholeWord(channelRich.Value, oldNick, newNick);
						}

						if (channelRich.Value.Text.Contains("<@" + newNick + ">"))
						{
							ReplaceWholeWord(channelRich.Value, "<@" + newNick + ">", "<@" + newNick + ">");
						}

						if (channelRich.Value.Text.Contains("<+" + newNick + ">"))
						{
							ReplaceWholeWord(channelRich.Value, "<+" + newNick + ">", "<+" + newNick + ">");
						}

						if (channelRich.Value.Text.Contains("<" + newNick + ">"))
						{
							ReplaceWholeWord(channelRich.Value, "<" + newNick + ">", "<" + newNick + ">");
						}
					}

					foreach (KeyValuePair<string, RichTextBox> channelRich2 in channelRichTextBoxes)
					{
						AppendText(StatusTextBox, "\r\n" + timeStamp + " - ", Color.Black, false);
						RichTextBox richTextBox = channelRich2.Value;
						// When the nick field already equals the new name, the notice is worded as
						// the user's own change.
						if (string.Equals(nick, newNick, StringComparison.OrdinalIgnoreCase))
						{
							AppendText(richTextBox, string.Format("{0}     ", timeStamp), Color.DimGray, false);
							AppendText(StatusTextBox, "Ahora te llamas " + newNick + " ", Color.Black, false);
							AppendText(richTextBox, "[Ahora te llamas " + newNick + "]", Color.DimGray, false);
						}
						else
						{
							AppendText(richTextBox, string.Format("{0}     ", timeStamp), Color.DimGray, false);
							AppendText(StatusTextBox, oldNick + " ahora se llama " + newNick + " ", Color.Black, false);
							AppendText(richTextBox, "[" + oldNick + " ahora se llama " + newNick + "]", Color.DimGray, false);
						}

						StatusTextBox.SelectionStart = StatusTextBox.TextLength;
						StatusTextBox.ScrollToCaret();
						StatusTextBox.ScrollToCaret();
						richTextBox.SelectionStart = richTextBox.TextLength;
						richTextBox.ScrollToCaret();
						richTextBox.ScrollToCaret();
					}
				}
			});
		}

		/// <summary>
		/// Find with MatchCase and WholeWord selects each match, and assigning SelectedText
		/// replaces it in place, so the surrounding formatting stays. The search resumes just past
		/// the inserted text, so a new name that contains the old one is not matched again.
		/// Example: "bob" becomes "bobby" at index 10, and the next search starts at 15; Find
		/// returns -1 when no match is left.
		/// </summary>
		private static void ReplaceWholeWord(RichTextBox box, string oldText, string newText)
		{
			int start = 0;
			while (start < box.TextLength)
			{
				int index = box.Find(oldText, start, RichTextBoxFinds.MatchCase | RichTextBoxFinds.WholeWord);
				if (index < 0)
				{
					break;
				}
				box.SelectedText = newText;
				start = index + newText.Length;
			}
		}

		/// <summary>
		/// For a channel that has a text box, writes "&lt;nick&gt; ha salido del canal" with the
		/// optional part message and the host, then removes the nick from that channel's list.
		/// </summary>
		private void OnPart(object sender, IrcEventArgs e)
		{
			Invoke((Action)delegate
			{
				string channel = e.Data.Channel;
				string nick = e.Data.Nick;
				checked
				{
					if (channelRichTextBoxes.ContainsKey(channel))
					{
						RichTextBox richTextBox = channelRichTextBoxes[channel];
						// Moves the caret to the end and scrolls there before the auto-scroll test
						// below, so the test is taken with the view already at the end.
						richTextBox.SelectionStart = richTextBox.TextLength;
						richTextBox.ScrollToCaret();
						string _nick = nick;
						// Eliminar el usuario del ListBox correspondiente
						_ = "(" + e.Data.User + ")";
						bool isAutoScrollEnabled = richTextBox.GetPositionFromCharIndex(richTextBox.TextLength).Y <= richTextBox.ClientSize.Height + richTextBox.AutoScrollOffset.Y;
						string timeStamp = DateTime.Now.ToString("HH:mm");
						BeginUpdate(richTextBox);
						AppendText(richTextBox, string.Format("{0}     ", timeStamp), Color.DimGray, false);
						AppendText(richTextBox, "<" + _nick + "> ha salido del canal ", Color.DimGray, false);
						if (!string.IsNullOrEmpty(e.Data.Message))
						{
							AppendText(richTextBox, e.Data.Message + " ", Color.DimGray, false);
							AppendText(richTextBox, " (" + e.Data.Host + ")\r\n", Color.DimGray, false);
						}
						else
						{
							AppendText(richTextBox, " (" + e.Data.Host + ")\r\n", Color.DimGray, false);
						}

						if (isAutoScrollEnabled && !txtselected)
						{
							richTextBox.ScrollToCaret();
						}

						EndUpdate(richTextBox);
						// Removes the nick in any of its plain, + or @ forms.
						RemoveUserFromListBox(channel, _nick);
					}
				}
			});
		}

		/// <summary>
		/// A quit names no channel, so every open channel is checked. The first matching list entry
		/// is removed and recorded; channels with no match are skipped unless the quitting nick is
		/// the user's own. Each remaining channel gets a "ha salido del IRC" line and the event
		/// through ProcessMessage. When the user quits, every such channel is closed once the loop
		/// ends.
		/// </summary>
		private void OnQuit(object sender, QuitEventArgs e)
		{
			Invoke((Action)delegate
			{
				string nick = e.Data.Nick;
				List<string> disconnectedChannels = new List<string>();
				checked
				{
					// Iterates over a copy of the keys, so the dictionary can change during the
					// pass without breaking the enumeration.
					foreach (string channel in channelRichTextBoxes.Keys.ToList())
					{
						if (channelRichTextBoxes.ContainsKey(channel))
						{
							RichTextBox richTextBox = channelRichTextBoxes[channel];
							richTextBox.SelectionStart = richTextBox.TextLength;
							richTextBox.ScrollToCaret();
							List<string> removedUserList = new List<string>();
							// Only the current channel's list is scanned on each pass.
							foreach (KeyValuePair<string, ListBox> channelList in channelListBoxes.Where((KeyValuePair<string, ListBox> pair) => pair.Key == channel))
							{
								int i = 0;
								while (true)
								{
									int index = i;
									ListBox.ObjectCollection items = channelList.Value.Items;
									if (index >= items.Count)
									{
										break;
									}

									// Only the first matching entry in the list is taken.
									if (IsSameNick(items[i].ToString(), nick))
									{
										removedUserList.Add(items[i].ToString());
										items.RemoveAt(i);
										break;
									}

									i++;
								}
							}

							// Channels the user was not in get no notice.
							if (removedUserList.Count == 0 && nick != this.nick)
							{
								continue;
							}

							bool isAutoScrollEnabled = richTextBox.GetPositionFromCharIndex(richTextBox.TextLength).Y <= richTextBox.ClientSize.Height + richTextBox.AutoScrollOffset.Y;
							string timeStamp = DateTime.Now.ToString("HH:mm");
							BeginUpdate(richTextBox);
							AppendText(richTextBox, string.Format("{0}     ", timeStamp), Color.DimGray, false);
							AppendText(richTextBox, "<" + nick + "> ha salido del IRC ", Color.DimGray, false);
							if (!string.IsNullOrEmpty(e.Data.Message))
							{
								AppendText(richTextBox, e.Data.Message + " ", Color.DimGray, false);
								AppendText(richTextBox, " (" + e.Data.Host + ")\r\n", Color.DimGray, false);
							}
							else
							{
								AppendText(richTextBox, " (" + e.Data.Host + ")\r\n", Color.DimGray, false);
							}

							if (isAutoScrollEnabled && !txtselected)
							{
								richTextBox.ScrollToCaret();
							}

							EndUpdate(richTextBox);
							ListBox channelListBox = channelListBoxes[channel];
							if (channelListBox.InvokeRequired)
							{
								channelListBox.SuspendLayout();
								foreach (string user2 in removedUserList)
								{
									channelListBox.Invoke((Action)delegate
									{
										// Names collected as removed are passed to the remove
										// routine, so none are added back.
										RemoveUserFromListBox(channel, user2);
									});
								}

								channelListBox.ResumeLayout();
							}
							else
							{
								channelListBox.SuspendLayout();
								foreach (string user in removedUserList)
								{
									RemoveUserFromListBox(channel, user);
								}

								channelListBox.ResumeLayout();
							}

							// Passes the quit event through the ordinary message path as well,
							// which also checks it for a mention of the user's nick.
							ProcessMessage(e, richTextBox, timeStamp);
							if (nick == this.nick)
							{
								disconnectedChannels.Add(channel);
							}
						}
					}

					// Closing waits until the loop is done, because CloseChannel removes entries
					// from the dictionaries.
					foreach (string ch in disconnectedChannels)
					{
						CloseChannel(ch);
					}
				}
			});
		}

		// Función para cambiar el color del tab
		private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Resets the selected tab's entry in tabColors to ControlText and redraws the tabs. It
			// then focuses the channel's input box and refreshes its text box. When the active
			// channel has no entry in these dictionaries, the indexer throws and the catch ends
			// the handler.
			try
			{
				TabControl1.Refresh();
				string activeChannel = GetActiveChannel();
				checked
				{
					_ = TabControl1.SelectedIndex;
					TabPage selectedTab = TabControl1.SelectedTab;
					foreach (TabPage item in TabControl1.TabPages)
					{
						TabPage tabPage = item;
						if (tabPage == selectedTab)
						{
							tabColors[tabPage.Text] = SystemColors.ControlText;
						}
					}

					channelTextBoxes[activeChannel].Focus();
					TabControl1.Invalidate();
					StatusTextBox.ScrollToCaret();
					RichTextBox richTextBox = channelRichTextBoxes[activeChannel];
					richTextBox.Update();
					richTextBox.Refresh();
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
		/// Enter on a list entry opens a private chat, just as a double-click does.
		/// </summary>
		private void ListBox_keydown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Return)
				{
					ListBox listBox = (ListBox)sender;
					if (listBox != null && listBox.SelectedIndex >= 0)
					{
						string selectedNick = listBox.SelectedItem.ToString();
						OpenQuery(selectedNick);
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

		/// <summary>
		/// Opens a private chat with the double-clicked entry; clicks that hit no item do nothing.
		/// </summary>
		private void ListBox_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				ListBox listBox = (ListBox)sender;
				if (listBox != null && listBox.SelectedIndex >= 0)
				{
					string selectedNick = listBox.SelectedItem.ToString();
					OpenQuery(selectedNick);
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
				// Strips one leading @, + or %, so the chat is keyed and titled by the bare nick.
				string cleanNick = ((!nick.StartsWith("@") && !nick.StartsWith("+") && !nick.StartsWith("%")) ? nick : nick.Substring(1));


				DateTime now = DateTime.Now;
				string timeStamp = now.ToString("HH:mm");
				// Verificar si ya existe un formulario de chat privado con el mismo nick
				if (privateChatForms.ContainsKey(cleanNick))
				{
					privado existingChatForm = privateChatForms[cleanNick];
					// Verificar si el formulario sigue abierto
					if (!existingChatForm.IsDisposed)
					{
						// Volver a mostrar el formulario de chat existente
						existingChatForm.Show();
						existingChatForm.BringToFront();
						existingChatForm.txtSendMessage.Focus();
					}
					else
					{
						// Eliminar el formulario cerrado del diccionario
						privateChatForms.Remove(cleanNick);
						// Crear un nuevo formulario de chat privado
						CreateNewPrivateChatForm(cleanNick);
						AppendText(StatusTextBox, "\r\n" + timeStamp + " - Has re-iniciado el privado con ", Color.Black, false);
						AppendText(StatusTextBox, cleanNick + "\r\n", Color.Black, true);
					}
				}
				else
				{
					// Crear un nuevo formulario de chat privado
					CreateNewPrivateChatForm(cleanNick);
					AppendText(StatusTextBox, "\r\n" + timeStamp + " - Has iniciado un privado con ", Color.Black, false);
					AppendText(StatusTextBox, cleanNick + "\r\n", Color.Black, true);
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
		/// Creates the private chat window with the IRC client, this form and the zoom of
		/// FirstmessageRichTextBox, so it starts at the same size. It is stored under the nick,
		/// replacing any entry already there.
		/// </summary>
		private void CreateNewPrivateChatForm(string cleanNick)
		{
			// Crear un nuevo formulario de chat privado
			privado newChatForm = new privado(cleanNick, irc, this, FirstmessageRichTextBox.ZoomFactor);
			newChatForm.Show();
			newChatForm.BringToFront();
			newChatForm.txtSendMessage.Focus();
			// Almacenar el formulario en el diccionario con la clave del nick
			privateChatForms[cleanNick] = newChatForm;
		}

		// Función para agregar usuario a ListBox con colores
		private void AddUserToListBox(string channel, string user)
		{
			// Adds the user unless that exact string is already listed, so "@bob" and "bob" count
			// as different entries. Off the UI thread, the check and the add run through Invoke.
			checked
			{
				try
				{
					if (channelListBoxes.ContainsKey(channel))
					{
						ListBox targetListBox = channelListBoxes[channel];
						if (targetListBox.InvokeRequired)
						{
							targetListBox.SuspendLayout();
							targetListBox.Invoke((Action)delegate
							{
								if (!targetListBox.Items.Contains(user))
								{
									targetListBox.SuspendLayout();
									targetListBox.Items.Add(user);
									targetListBox.ResumeLayout();
								}
							});
							targetListBox.ResumeLayout();
						}
						else if (!targetListBox.Items.Contains(user))
						{
							targetListBox.SuspendLayout();
							targetListBox.Items.Add(user);
							targetListBox.ResumeLayout();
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
		}

		/// <summary>
		/// Strips leading + and @ from the nick and removes its plain, + and @ forms wherever they
		/// are listed. It keeps the scroll position and selection in place. Example: items ana,
		/// bob, carl, dave with dave selected at index 3; bob at index 1 sorts before it, so the
		/// selection becomes 2, which is dave again after the removal.
		/// </summary>
		public void RemoveUserFromListBox(string channel, string nick)
		{
			checked
			{
				try
				{
					if (channelListBoxes.ContainsKey(channel))
					{
						ListBox listBox = channelListBoxes[channel];
						string cleanNick = nick.TrimStart('+', '@');
						List<string> matchedItems = new List<string>();
						string[] array = new string[3] { "", "+", "@" };
						for (int i = 0; i < array.Length; i++)
						{
							string prefix = array[i];
							string fullNick = prefix + cleanNick;
							if (listBox.Items.Contains(fullNick))
							{
								matchedItems.Add(fullNick);
							}
						}

						if (matchedItems.Count > 0)
						{
							listBox.BeginUpdate();
							int oldTop = listBox.TopIndex;
							int oldSelected = listBox.SelectedIndex;
							foreach (string itemToRemove in matchedItems)
							{
								// The index is read before each removal, so it refers to the list
								// as it stands at that moment.
								if (listBox.Items.IndexOf(itemToRemove) < oldSelected)
								{
									oldSelected--;
								}

								listBox.Items.Remove(itemToRemove);
							}

							// The top index is clamped to the shortened list.
							listBox.TopIndex = Math.Min(oldTop, listBox.Items.Count - 1);
							if (oldSelected >= 0 && listBox.Items.Count > 0)
							{
								listBox.SelectedIndex = Math.Min(oldSelected, listBox.Items.Count - 1);
							}

							listBox.EndUpdate();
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
		}

		// Función para actualizar usuarios en ListBox de forma thread-safe
		private void UpdateListBoxUsers(string channel, string[] users)
		{
			// Adds each name from the server's list that is not yet present. Names missing from
			// the new list are not removed, so the result is the union of the old and new names.
			checked
			{
				try
				{
					if (channelListBoxes.ContainsKey(channel))
					{
						ListBox listBox = channelListBoxes[channel];
						if (listBox.InvokeRequired)
						{
							listBox.Invoke((Action)delegate
							{
								string[] array = users;
								foreach (string user2 in array)
								{
									if (!listBox.Items.Contains(user2))
									{
										listBox.SuspendLayout();
										listBox.Items.Add(user2);
										listBox.ResumeLayout();
									}
								}
							});
						}
						else
						{
							string[] array2 = users;
							foreach (string user in array2)
							{
								if (!listBox.Items.Contains(user))
								{
									listBox.SuspendLayout();
									listBox.Items.Add(user);
									listBox.ResumeLayout();
								}
							}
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
		}

		/// <summary>
		/// Right-click only: finds the tab whose header rectangle contains the click, selects it,
		/// then shows the context menu there, so the menu's Close acts on that tab.
		/// </summary>
		private void TabControl1_MouseUp(object sender, MouseEventArgs e)
		{
			if (!(e.Button == MouseButtons.Right))
			{
				return;
			}

			checked
			{
				int lastTabIndex = TabControl1.TabPages.Count - 1;
				for (int i = 0; i <= lastTabIndex; i++)
				{
					Rectangle tabRect = TabControl1.GetTabRect(i);
					if (!tabRect.Contains(e.Location))
					{
						continue;
					}

					TabControl1.SelectedIndex = i;
					ContextMenuStrip1.Show(TabControl1, e.Location);
					break;
				}
			}
		}

		private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// With no selected tab there is nothing to close.
			if (TabControl1.SelectedTab == null)
			{
				return;
			}

			TabPage selectedTab = TabControl1.SelectedTab;
			CloseChannel(selectedTab.Text);
		}

		/// <summary>
		/// Sends PART when connected, the name is non-empty and canj is not set. It then removes
		/// the channel's tab page and its entries in channelRichTextBoxes, channelListBoxes and
		/// channelTabs. A name with no tab entry only gets the PART.
		/// </summary>
		private void CloseChannel(string channel)
		{
			try
			{
				// Si el boton es apretado, existe el canal y no se presiono el boton cambiar canal.
				if (irc.IsConnected && !string.IsNullOrEmpty(channel) && !canj)
				{
					// Desconectar del canal
					irc.RfcPart(channel);
				}

				// Cerrar tab
				if (channelTabs.ContainsKey(channel))
				{
					TabPage tabPage = channelTabs[channel];
					// The index is taken before the page is removed and is used to choose the next
					// tab.
					int index = TabControl1.TabPages.IndexOf(tabPage);
					if (TabControl1.TabPages.Contains(tabPage))
					{
						TabControl1.TabPages.Remove(tabPage);
					}

					channelRichTextBoxes.Remove(channel);
					channelListBoxes.Remove(channel);
					channelTabs.Remove(channel);
					// Example with Estado, #a, #b, #c. Closing #b at index 2 leaves three tabs,
					// and index 2 now selects #c. Closing #c at index 3 is out of range, so index
					// 2 (#b) is chosen.
					if (TabControl1.TabPages.Count > 1)
					{
						// Reemplazar TabPage eliminado sino ir hacia la izquierda
						if (index < TabControl1.TabPages.Count & 0 < index)
						{
							TabControl1.SelectedIndex = index;
						}
						else if (checked(index - 1) > 0)
						{
							TabControl1.SelectedIndex = checked(index - 1);
						}
					}

					// Volver al Estado
					HighlightTab("Estado");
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
		/// Connecting runs on a background thread so the form stays responsive, and the thread does
		/// not keep the process alive on exit.
		/// </summary>
		private void Button4_Click(object sender, EventArgs e)
		{
			// Conectar a IRC
			Thread thread = new Thread(ConnectToIrc);
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Asks for a channel name in a modal dialog and adds "#" when it is missing. If a tab with
		/// that name exists, compared case-insensitively, it is selected. Otherwise the name is
		/// stored in joinBancanal and a JOIN is sent. privFocus is set for the dialog and cleared
		/// after a non-blank name is handled.
		/// </summary>
		private void AbrirSALAToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			privFocus = true;
			Mini_CalreRel.My.MyProject.Forms.frmchan.ShowDialog();
			string canalEntrada = Mini_CalreRel.My.MyProject.Forms.frmchan.canal;
			bool existeCanal = false;
			if (!string.IsNullOrWhiteSpace(canalEntrada))
			{
				if (!canalEntrada.StartsWith("#"))
				{
					canalEntrada = "#" + canalEntrada;
				}

				// Verificar si la pestaña ya existe en TabControl1
				foreach (TabPage tab in TabControl1.TabPages)
				{
					// Both ToLower and the ignore-case flag make the comparison case-insensitive.
					if (string.Compare(tab.Text.ToLower(), canalEntrada, true) == 0)
					{
						TabControl1.SelectedTab = tab;
						existeCanal = true;
						break;
					}
				}

				// The tab itself is not created here; a JOIN is only sent to the server.
				if (!existeCanal)
				{
					joinBancanal = canalEntrada;
					// Unirse al canal
					irc.RfcJoin(canalEntrada);
				}

				privFocus = false;
			}
		}
	}
}
