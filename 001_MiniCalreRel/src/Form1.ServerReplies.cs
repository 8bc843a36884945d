/*
 * Handles IRC traffic for the main form. Each incoming private message goes to a chat window kept
 * per nick, and a new window is opened when none is open. Each server reply is matched, in a fixed
 * order, by its numeric code and text. The reply then updates connection flags, writes to the
 * status or channel boxes, or starts a disconnect. The nested helper classes hold the form, the
 * event arguments and the parsed values that each handler or UI-thread callback needs. They share
 * the form's privateChatForms dictionary and its flags, such as isConnected, conError, First,
 * imin, canj and useDataMessage.
 */
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mini_CalreRel
{
	[DesignerGenerated]
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Routes one private message: Args and Owner must both be set before Run is called, and
		/// Run reads the sender and text from Args.Data.
		/// </summary>
		internal sealed class PrivateMessageHandler
		{
			public IrcEventArgs Args;

			public Form1 Owner;

			public PrivateMessageHandler()
			{
			}

			[SpecialName]
			internal void Run()
			{
				 // The timestamp is taken before the try so that the catch block can also put it
				 // in its error line.
				 DateTime now = DateTime.Now;
				 string a = now.ToString("HH:mm");
				 // A closer is made for each message and holds the stripped nick, so that a window
				 // opened here removes exactly its own key from privateChatForms when it closes.
				 PrivateChatCloser closer = new PrivateChatCloser();
				try
				{
					closer.Parent = this;
					 string nick = Args.Data.Nick;
					 string message = Args.Data.Message;
					// Strips one leading @, + or % so that "+bob" and "bob" share the same window
					// key "bob". Only the first character is removed. The ignore check below still
					// uses the unstripped nick.
					closer.Nick = ((nick.StartsWith("@") | nick.StartsWith("+") | nick.StartsWith("%")) ? nick.Substring(1) : nick);

					// Finds the text box of the selected tab by its caption. textBox stays null
					// when no tab is selected or the caption is not a channelTextBoxes key, and a
					// null textBox turns off the focus change below.
					System.Windows.Forms.TabPage selectedTab = Owner.TabControl1.SelectedTab;
					System.Windows.Forms.TextBox textBox = default(System.Windows.Forms.TextBox);
					if (selectedTab != null)
					{
						string text = selectedTab.Text;
						if (Owner.channelTextBoxes.ContainsKey(text))
						{
							textBox = Owner.channelTextBoxes[text];
						}
						else
						{
							textBox = null;
						}
					}
					// The lookup-or-create runs under the same lock that
					// PrivateChatCloser.OnFormClosed takes to remove entries, so the two can't
					// interleave.
					lock (Owner.privateChatForms)
					{
						// A message from a nick on the ignore list is dropped with no output. The
						// test uses the nick as received, including any prefix.
						if (!GlobalModule.ignoreList.Contains(nick))
						{
							// An existing window is reused only if it has not been disposed. A
							// disposed entry goes to the else branch and is replaced by a new
							// window.
							if (Owner.privateChatForms.ContainsKey(closer.Nick) && Owner.privateChatForms[closer.Nick].IsDisposed != true)
							{
								Owner.privateChatForms[closer.Nick].AddMessage(message);
								// The chat window is raised and focused only when the current
								// channel input is empty and privFocus is false, so typing in a
								// channel is not interrupted.
								if (textBox != null && string.IsNullOrEmpty(textBox.Text) && !Owner.privFocus)
								{
									Owner.privateChatForms[closer.Nick].BringToFront();
									Owner.privateChatForms[closer.Nick].txtSendMessage.Focus();
								}
							}
							else
							{
								// The new window is given the nick, the client, this form and the
								// current zoom of FirstmessageRichTextBox, so its text scale
								// matches.
								privado privado = new privado(closer.Nick, Owner.irc, Owner, (float)Owner.FirstmessageRichTextBox.ZoomFactor);
								// The close handler is attached before Show, so closing the window
								// at any time removes its dictionary entry.
								privado.FormClosed += closer.OnFormClosed;
								privado.Show();
								privado.AddMessage(message);
								Owner.privateChatForms[closer.Nick] = privado;

								if (textBox != null && string.IsNullOrEmpty(textBox.Text) && !Owner.privFocus)
								{
									Owner.privateChatForms[closer.Nick].BringToFront();
									Owner.privateChatForms[closer.Nick].txtSendMessage.Focus();
								}
								Owner.privateChatForms[closer.Nick] = privado;
								// Resets the status box selection font to regular before the
								// announcement is appended.
								Owner.StatusTextBox.SelectionFont = new System.Drawing.Font(Owner.StatusTextBox.Font, FontStyle.Regular);
								// The third argument makes the comparison case-insensitive, so
								// messages from any casing of "CHaN" open a window but are not
								// announced in the status box.
								if (Operators.CompareString(closer.Nick, "CHaN", true) != 0)
								{
									Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - Has recibido un privado de ", System.Drawing.Color.Black, false);
									Owner.AppendText(Owner.StatusTextBox, closer.Nick + "\r\n", System.Drawing.Color.Black, true);
								}
								
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					// Any failure while handling the message becomes a single timestamped status
					// line. The ProjectData calls set and then clear the Visual Basic error state.
					ProjectData.SetProjectError(ex);
					System.Exception ex2 = ex;
					Owner.UpdateStatus("\r\n" + a + " - Error al recibir mensajes privados.");
					ProjectData.ClearProjectError();
				}
			}
		}

		/// <summary>
		/// Links one private chat window to its key in privateChatForms. Nick and Parent are set by
		/// PrivateMessageHandler.Run before the window can close.
		/// </summary>
		internal sealed class PrivateChatCloser
		{
			public string Nick;

			public PrivateMessageHandler Parent;

			public PrivateChatCloser()
			{
			}

			[SpecialName]
			internal void OnFormClosed(object s, System.Windows.Forms.FormClosedEventArgs ea)
			{
				// Removes the key under the same lock used by PrivateMessageHandler.Run, so a
				// message arriving while the window closes sees a consistent dictionary.
				lock (Parent.Owner.privateChatForms)
				{
					Parent.Owner.privateChatForms.Remove(Nick);
				}
			}
		}

		/// <summary>
		/// Classifies one server line using substring tests on RawMessage, where the numeric code
		/// is followed by the client's own nick, and on the parsed Message. The first test that
		/// matches wins, so the order of the branches decides which handler runs.
		/// </summary>
		internal sealed class ServerReplyHandler
		{

			public IrcEventArgs Args;

			public Form1 Owner;

			/// <summary>
			/// Copies only Args from arg0. Owner is always set separately, and a null arg0 gives an
			/// empty instance.
			/// </summary>
			public ServerReplyHandler(Form1.ServerReplyHandler arg0)
			{
				if (arg0 != null)
				{
					Args = arg0.Args;
				}
			}
			[SpecialName]
			internal void Run()
			{
				try
				{
					// A MODE line for our own nick sets imreg when the raw line contains "+rv" and
					// clears it on "-rv". Any other mode change is ignored. The 005 branch that
					// follows takes those lines with no action, so they never reach the generic
					// status output.
					if (Args.Data.RawMessage.Contains("MODE " + Owner.nick))
					{
						if (Args.Data.RawMessage.Contains("+rv"))
						{
							Owner.imreg = true;
						}
						else if (Args.Data.RawMessage.Contains("-rv"))
						{
							Owner.imreg = false;
						}
					}
					else if (Args.Data.RawMessage.Contains("005 " + Owner.nick))
					{
					}
					else
					{
						if (Args.Data.RawMessage.Contains("396 " + Owner.nick) && Args.Data.Message.Contains("is now your displayed host"))
						{
							// Cuts the displayed host out of a 396 reply. The start is just past
							// the first occurrence of the nick plus one space, and the end is the
							// next space or the end of the line. Example: ":s 396 Ana h1 :is now
							// your displayed host" gives "h1".
							int num = Args.Data.RawMessage.IndexOf(Owner.nick) + Owner.nick.Length + 1;
							int num2 = Args.Data.RawMessage.IndexOf(" ", num);
							if (num2 == -1)
							{
								num2 = Args.Data.RawMessage.Length;
							}
							Owner.mymask = Args.Data.RawMessage.Substring(num, num2 - num);
						}
						// A new if/else chain starts here, after the 396 test, so a 396 line still
						// passes through it and can end up in the generic output. 468
						// invalid-username replies are taken with no action.
						if (Args.Data.Message.Contains("Your username is not valid") && Args.Data.RawMessage.Contains("468 *"))
						{
						}
						else if (Args.Data.Message.Contains("Erroneous Nickname") && Args.Data.RawMessage.Contains("432"))
						{
							DateTime now = DateTime.Now;
							String text = now.ToString("HH:mm");

							// Before registration finishes (isConnected false), a bad nick ends
							// the attempt: the disconnect message is shown, Button4 is disabled,
							// and Disconnect runs through Task.Run so this method returns without
							// waiting. After connecting, only the message is shown and the first
							// tab is selected.
							if (!Owner.isConnected)
							{
								Owner.UpdateStatus(string.Format("{0}{1} - El usuario que intentas usar no es válido, prueba con otro.", "\r\n", text));
								Owner.UpdateStatus("\r\n" + text + " - " + Owner.discmsg);
								Owner.Button4.Enabled = false;
								Task.Run(delegate
								{
									Owner.irc.Disconnect();
								});
							}
							else
							{
								Owner.UpdateStatus(string.Format("{0}{1} - El usuario que intentas usar no es válido, prueba con otro.", "\r\n", text));
								Owner.TabControl1.SelectedIndex = 0;
							}
						}
						else if (Args.Data.Message.Contains("El nick está registrado, tienes que indicar la contraseña para usarlo") && Args.Data.RawMessage.Contains("433") && !Owner.isConnected)
						{
							// This 433 text is more specific than the later "El nick está
							// registrado" branch and applies only while not connected. Once
							// connected, the same reply falls through to that later branch.
							Owner.conError = false;
							DateTime now = DateTime.Now;
							string a = now.ToString("HH:mm");
							Owner.AppendText(Owner.StatusTextBox, string.Format("{0}{1} - El nick ", "\r\n", a), System.Drawing.Color.Black);
							Owner.AppendText(Owner.StatusTextBox, string.Format("{0}", Owner.nick), System.Drawing.Color.Black, true);
							Owner.AppendText(Owner.StatusTextBox, " esta registrado y tiene contraseña. [+r]" + "\r\n", System.Drawing.Color.Black);
							Owner.UpdateStatus("\r\n" + a + " - " + Owner.discmsg);
							Owner.Button4.Enabled = false;
							Task.Run(delegate
							{
								Owner.irc.Disconnect();
							});
						}
						else if (Args.Data.Message.Contains("You cannot send messages to this channel until you have been a member for"))
						{
							DateTime now = DateTime.Now;
							String target = now.ToString("HH:mm");
							// The notice is written to the channel that is active in the UI,
							// whichever channel the server reply named. The same applies to the
							// three 404/477 branches that follow.
							string activeChannel = Owner.GetActiveChannel();
							System.Windows.Forms.RichTextBox richTextBox = Owner.channelRichTextBoxes[activeChannel];
							Owner.AppendText(richTextBox, target + " * No puedes enviar mensajes al canal hasta que haya transcurrido cierto tiempo." + "\r\n", System.Drawing.Color.Black);
						}
						else if (Args.Data.Message.Contains("You cannot send messages to this channel whilst banned") && Args.Data.RawMessage.Contains("404 " + Owner.nick))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							string activeChannel = Owner.GetActiveChannel();
							System.Windows.Forms.RichTextBox richTextBox = Owner.channelRichTextBoxes[activeChannel];
							Owner.AppendText(richTextBox, a + " * No puedes enviar mensajes al canal porque estás baneado. [+b]" + "\r\n", System.Drawing.Color.Black);
						}
						else if (Args.Data.Message.Contains("You cannot send messages to this channel whilst the +m") && Args.Data.RawMessage.Contains("404 " + Owner.nick))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							string activeChannel = Owner.GetActiveChannel();
							System.Windows.Forms.RichTextBox richTextBox = Owner.channelRichTextBoxes[activeChannel];
							Owner.AppendText(richTextBox, a + " * No puedes enviar mensajes al canal porque está moderado. [+m]. Necesitas VOZ u OP." + "\r\n", System.Drawing.Color.Black);
						}
						else if (Args.Data.RawMessage.Contains("477 " + Owner.nick) && Args.Data.Message.Contains("está moderado"))
						{
							// A 477 reply whose text says the channel is moderated is caught here.
							// A 477 reply asking for a registered nick to join reaches the
							// join-failure branch further down.
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							string activeChannel = Owner.GetActiveChannel();
							System.Windows.Forms.RichTextBox richTextBox = Owner.channelRichTextBoxes[activeChannel];
							Owner.AppendText(richTextBox, a + " * No puedes enviar mensajes al canal porque está moderado. [+M]. Ademas de VOZ u OP, necesitas tener el nick registrado. [+r]" + "\r\n", System.Drawing.Color.Black);
						}
						else if (Args.Data.Message.Contains("Nickname is already in use") && Args.Data.RawMessage.Contains("433"))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");

							// When this reply comes during connection, it refers to the login
							// nick, and the attempt ends. Once connected, it refers to a nick
							// change attempt, so the else branch prints tnewNick and keeps the
							// session. The 437, 464 and registered-nick branches follow the same
							// pattern.
							if (!Owner.isConnected)
							{
								Owner.conError = false;
								Owner.AppendText(Owner.StatusTextBox, string.Format("{0}{1} - El nick ", "\r\n", a), System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.nick, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " está ocupado, prueba con otro." + "\r\n", System.Drawing.Color.Black);
								Owner.UpdateStatus("\r\n" + a + " - " + Owner.discmsg);
								Owner.Button4.Enabled = false;
								Task.Run(delegate
								{
									Owner.irc.Disconnect();
								});
							}
							else
							{
								Owner.AppendText(Owner.StatusTextBox, string.Format("{0}{1} - El nick ", "\r\n", a), System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.tnewNick, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " está ocupado, prueba con otro." + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
							}
						}
						else if (Args.Data.Message.Contains("está prohibido, por favor usa otro") && Args.Data.RawMessage.Contains("437"))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							if (!Owner.isConnected)
							{
								// As in the 433 branch, conError is cleared before the disconnect.
								// The end-of-MOTD block below is the only place in this file that
								// sets it to true.
								Owner.conError = false;
								Owner.AppendText(Owner.StatusTextBox, string.Format("{0}{1} - El nick ", "\r\n", a), System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.nick, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " está prohibido, prueba con otro." + "\r\n", System.Drawing.Color.Black);
								Owner.UpdateStatus("\r\n" + a + " - " + Owner.discmsg);
								Owner.Button4.Enabled = false;
								Task.Run(delegate
								{
									Owner.irc.Disconnect();
								});
							}
							else
							{
								Owner.AppendText(Owner.StatusTextBox, string.Format("{0}{1} - El nick ", "\r\n", a), System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.tnewNick, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " está prohibido, prueba con otro." + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
							}
						}
						else if (Args.Data.Message.Contains("Contraseña incorrecta para el nick") && Args.Data.RawMessage.Contains("464"))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							if (!Owner.isConnected)
							{
								// A wrong nick password during connection disconnects. After
								// connection it only reports the failure for tnewNick.
								Owner.conError = false;
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - Contraseña incorrecta para el nick ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.nick + "\r\n", System.Drawing.Color.Black, true);
								Owner.UpdateStatus("\r\n" + a + " - " + Owner.discmsg);
								Owner.Button4.Enabled = false;
								Task.Run(delegate
								{
									Owner.irc.Disconnect();
								});
							}
							else
							{
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - Contraseña incorrecta para el nick ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.tnewNick + "\r\n", System.Drawing.Color.Black, true);
								Owner.TabControl1.SelectedIndex = 0;
							}
						}
						else if (Args.Data.Message.Contains("El nick está registrado") && Args.Data.RawMessage.Contains("433"))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							if (!Owner.isConnected)
							{
								Owner.conError = false;
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - El nick ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.nick, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " esta registrado y tiene contraseña. [+r]" + "\r\n", System.Drawing.Color.Black);
								Owner.UpdateStatus("\r\n" + a + " - " + Owner.discmsg);
								Owner.Button4.Enabled = false;
								Task.Run(delegate
								{
									Owner.irc.Disconnect();
								});
							}
							else
							{
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - El nick ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.tnewNick, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " esta registrado y tiene contraseña. [+r]" + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
							}
						}
						else if (Args.Data.Message.Contains("Cannot change nickname while on") && Args.Data.RawMessage.Contains("447 " + Owner.nick))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							// The channel name is the first word of Message that starts with '#'.
							// If no such word exists, text stays empty and an empty name is
							// printed.
							string text = "";
							string[] array = Args.Data.Message.Split(new char[] { ' ' });
							string[] array2 = array;
							foreach (string text2 in array2)
							{
								if (text2.StartsWith("#"))
								{
									text = text2;
									break;
								}
							}
							Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - No es posible cambiar el nick mientras estés dentro del canal ", System.Drawing.Color.Black);
							Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
							Owner.AppendText(Owner.StatusTextBox, " (Porque estas baneado)" + "\r\n", System.Drawing.Color.Black);
							Owner.TabControl1.SelectedIndex = 0;
						}
						else if (Args.Data.Message.Contains("Can't change nickname while on") && Args.Data.RawMessage.Contains("447 " + Owner.nick))
						{
							DateTime now = DateTime.Now;
							String a = now.ToString("HH:mm");
							// Same extraction as the branch above. This variant matches the
							// "Can't" wording and ends the line with [+N] instead of the ban note.
							string text = "";
							string[] array = Args.Data.Message.Split(new char[] { ' ' });
							string[] array3 = array;
							foreach (string text2 in array3)
							{
								if (text2.StartsWith("#"))
								{
									text = text2;
									break;
								}
							}
							Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - No es posible cambiar el nick mientras estés dentro del canal ", System.Drawing.Color.Black);
							Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
							Owner.AppendText(Owner.StatusTextBox, " [+N]" + "\r\n", System.Drawing.Color.Black);
							Owner.TabControl1.SelectedIndex = 0;
						}
						else if (Args.Data.RawMessage.Contains("NOTICE " + Owner.nick))
						{
							// A NOTICE to our own nick is shown through DecodeAndDisplayColors.
							// Because this test comes after the text branches above, a notice
							// whose text matches one of them is handled there instead.
							Owner.DecodeAndDisplayColors(Args.Data.Message + "\r\n", Owner.StatusTextBox);
						}
						else
						{
							if (Args.Data.Message.Contains("No such nick") && Args.Data.RawMessage.Contains("401 " + Owner.nick))
							{
								// The modal box runs on the thread that raised this event. The
								// return skips all generic handling for this reply.
								MessageBox.Show("El usuario se ha desconectado o ha cambiado de nick.", "Usuario desconectado", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								return;
							}
							else if (Args.Data.Message.Contains("Necesitas un nick registrado para entrar en el canal") && Args.Data.RawMessage.Contains("477 " + Owner.nick))
							{
								// canj is true only while CloseChannel runs. The channel is the
								// first raw token starting with '#', with one trailing ':' or '.'
								// removed, for example "#sala:" gives "#sala". The join-failure
								// branches after this one strip only ':'.
								Owner.canj = true;
								string[] channelArray = Args.Data.RawMessage.Split(new char[] { ' ' });
								string text = "";
								string[] canalArray = channelArray;
								foreach (string canal in canalArray)
								{
									if (canal.StartsWith("#"))
									{
										text = canal;
										if (text.EndsWith(":") | text.EndsWith("."))
										{
											text = text.Substring(0, text.Length - 1);
										}
										break;
									}
								}
								// Each join-failure branch closes the channel tab that was opened
								// for the join and then returns, so the reply never reaches the
								// generic status output.
								Owner.CloseChannel(text);
								Owner.canj = false;
								DateTime now = DateTime.Now;
								String a = now.ToString("HH:mm");
								Owner.AppendText(Owner.StatusTextBox, string.Format("{0}{1} - Necesitas un nick registrado para entrar en el canal ", "\r\n", a), System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " [+R]" + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
								return;
							}
							else if (Args.Data.Message.Contains("No puedes entrar en el canal") && Args.Data.RawMessage.Contains("496 " + Owner.nick))
							{
								Owner.canj = true;
								string[] channelArray = Args.Data.RawMessage.Split(new char[] { ' ' });
								string text = "";
								string[] array = channelArray;
								foreach (string canal in array)
								{
									if (canal.StartsWith("#"))
									{
										text = canal;
										if (!text.EndsWith(":"))
										{
											break;
										}
										text = text.Substring(0, text.Length - 1);
										break;
									}
								}
								Owner.CloseChannel(text);
								Owner.canj = false;
								DateTime now = DateTime.Now;
								String a = now.ToString("HH:mm");
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - No puedes entrar en el canal ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " porque tienes Akick." + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
								return;
							}
							else if (Args.Data.Message.Contains("Cannot join channel (you're banned)") && Args.Data.RawMessage.Contains("474 " + Owner.nick))
							{
								Owner.canj = true;
								string[] channelArray = Args.Data.RawMessage.Split(new char[] { ' ' });
								string text = "";
								string[] array = channelArray;
								foreach (string canal in array)
								{
									if (canal.StartsWith("#"))
									{
										text = canal;
										if (!text.EndsWith(":"))
										{
											break;
										}
										text = text.Substring(0, text.Length - 1);
										break;
									}
								}
								Owner.CloseChannel(text);
								Owner.canj = false;
								DateTime now = DateTime.Now;
								String a = now.ToString("HH:mm");
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - No puedes entrar en el canal ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " porque estas baneado. [+b]" + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
								return;
							}
							else if (Args.Data.Message.Contains("Cannot join channel (invite only)") && Args.Data.RawMessage.Contains("473 " + Owner.nick))
							{
								Owner.canj = true;
								string[] channelArray = Args.Data.RawMessage.Split(new char[] { ' ' });
								string text = "";
								string[] array = channelArray;
								foreach (string canal in array)
								{
									if (canal.StartsWith("#"))
									{
										text = canal;
										if (!text.EndsWith(":"))
										{
											break;
										}
										text = text.Substring(0, text.Length - 1);
										break;
									}
								}
								Owner.CloseChannel(text);
								Owner.canj = false;
								DateTime now = DateTime.Now;
								String a = now.ToString("HH:mm");
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - No puedes entrar en el canal ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " porque es solo para invitados. [+i]" + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
								return;
							}
							else if (Args.Data.Message.Contains("Cannot join channel (incorrect channel key)") && Args.Data.RawMessage.Contains("475 " + Owner.nick))
							{
								Owner.canj = true;
								string[] channelArray = Args.Data.RawMessage.Split(new char[] { ' ' });
								string text = "";
								string[] array = channelArray;
								foreach (string canal in array)
								{
									if (canal.StartsWith("#"))
									{
										text = canal;
										if (!text.EndsWith(":"))
										{
											break;
										}
										text = text.Substring(0, text.Length - 1);
										break;
									}
								}
								Owner.CloseChannel(text);
								Owner.canj = false;
								DateTime now2 = DateTime.Now;
								String a = now2.ToString("HH:mm");
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - No puedes entrar en el canal ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, text, System.Drawing.Color.Black, true);
								Owner.AppendText(Owner.StatusTextBox, " porque tiene contraseña. / Contraseña incorrecta. [+k]" + "\r\n", System.Drawing.Color.Black);
								Owner.TabControl1.SelectedIndex = 0;
								// After reporting the wrong key, the user is asked for the channel
								// password. An empty or whitespace answer clears imin and ends the
								// branch with no retry.
								string text2 = Interaction.InputBox("Tienes la contraseña del canal " + text + "?", "Unirse al Canal con Contraseña", "", -1, -1);
								if (string.IsNullOrWhiteSpace(text2))
								{
									Owner.imin = false;
									return;
								}
								// Rejoins with the key entered. The test after it has no space
								// between "475" and the nick, so for a line such as ":s 475 Ana #c
								// :Cannot join" it finds no match. The branch then sets imin,
								// remembers the channel in joinBancanal, and returns.
								Owner.irc.RfcJoin(text, text2);
								if (!Args.Data.RawMessage.Contains("475" + Owner.nick))
								{
									Owner.imin = true;
									Owner.joinBancanal = text;
									return;
								}
							}
							// imin causes the next reply that reaches this point, whatever it is,
							// to be replaced by a "correct password" line for joinBancanal. imin
							// is then cleared.
							if (Owner.imin)
							{
								DateTime now = DateTime.Now;
								String a = now.ToString("HH:mm");
								Owner.AppendText(Owner.StatusTextBox, "\r\n" + a + " - Contraseña correcta para el canal ", System.Drawing.Color.Black);
								Owner.AppendText(Owner.StatusTextBox, Owner.joinBancanal + "\r\n", System.Drawing.Color.Black, true);
								Owner.imin = false;
							}
							else
							{
								string mensaje;
								// Until the end of the MOTD sets useDataMessage, the text after
								// the first occurrence of the nick in the raw line is shown.
								// Example: ":s 372 Ana :- hi" gives ":- hi". If the nick is
								// absent, IndexOf gives -1, so for "Ana" the substring starts at
								// index 2.
								if (Owner.useDataMessage)
								{
									mensaje = Args.Data.Message;
								}
								else
								{
									mensaje = Args.Data.RawMessage;
								}
								int num = mensaje.IndexOf(Owner.nick);
								string message;
								if (Owner.useDataMessage)
								{
									message = mensaje.Trim();
								}
								else
								{
									num += Owner.nick.Length;
									message = mensaje.Substring(num).Trim();
								}
								// Generic replies go to the status box only while First is false,
								// which means until a channel has been chosen after the first
								// MOTD.
								if (!Owner.First)
								{
									Owner.UpdateStatus(message);
								}
								// On the first 376 end-of-MOTD, the connection is marked
								// established: the parsed Message is used from now on, the client
								// sets user mode +ni on itself, the disconnect button is enabled,
								// and the nick and server are saved.
								if (Args.Data.RawMessage.Contains("End of") && Args.Data.RawMessage.Contains("376 " + Owner.nick.ToString()) && !Owner.First)
								{

									Owner.useDataMessage = true;
									Owner.conError = true;
									Owner.irc.RfcMode(Owner.nick, "+ni");
									Owner.Button4.Enabled = true;
									Owner.Button4.Text = "DESCONECTAR";
									Owner.ToolStripDropDownButton1.Enabled = true;
									Owner.isConnected = true;


									MySettingsProperty.Settings.FirstNick = Owner.nick;
									MySettingsProperty.Settings.IRCServer = Owner.ComboBox1.Text.ToString();
									MySettingsProperty.Settings.Save();
									// Visual Basic string comparison treats null as an empty
									// string, so the F1 hint appears only when Channels is
									// non-empty.
									if (Operators.CompareString(MySettingsProperty.Settings.Channels, null, true) != 0)
									{
										Owner.UpdateStatus("\r\nPresiona F1 para re-entrar en los canales de la ultima sesión.");
									}

									// The channel dialog is modal. An empty answer returns with
									// First still false, so later replies keep printing to the
									// status box and a later 376 would run this block again.
									MyProject.Forms.frmchan.ShowDialog();
									string canal = MyProject.Forms.frmchan.canal;
									if (string.IsNullOrWhiteSpace(canal))
									{
										return;
									}
									if (!canal.StartsWith("#"))
									{
										canal = "#" + canal;
									}
									// A '#' is added if missing, then only the first word is kept.
									// Example: "sala clave" becomes "#sala clave" and then
									// "#sala".
									canal = canal.Split(new char[]
									{
										' '
									})[0];
									Owner.irc.RfcJoin(canal);
									Owner.joinBancanal = canal;

									MySettingsProperty.Settings.FirstChan = canal;
									MySettingsProperty.Settings.Save();
									Owner.First = true;
								}
								if (Args.Data.RawMessage.Contains("319 " + Owner.nick))
								{
									WhoisChannelsState channelsState = new WhoisChannelsState(null);
									channelsState.Parent = this;
									channelsState.Channels = new List<string>();
									// WHOIS 319 replies are split on ':'. Example: ":s 319 Ana bob
									// :@#a +#b" gives segment 2, "@#a +#b", and tokens starting
									// with #, @# or +# are collected with their prefix. The loop
									// stops at the first segment with no '#'.
									string[] array = Args.Data.RawMessage.Split(new char[] { ':' });
									int num2 = array.Length - 1;
									for (int j = 2; j <= num2; j++)
									{
										string text3 = array[j].Trim();
										if (!text3.Contains("#"))
										{
											break;
										}
										List<string> channels = channelsState.Channels;
										string[] array2 = text3.Split(new char[] { ' ' });
										channels.AddRange(array2.Where(c => c.StartsWith("#") | c.StartsWith("@#") | c.StartsWith("+#")));
									}
									// Invoke runs Apply on the form's UI thread and waits for it,
									// so the channels field is set before Run goes on.
									Owner.Invoke(new MethodInvoker(channelsState.Apply));
								}
								else if (Args.Data.RawMessage.Contains("307 " + Owner.nick))
								{
									string rawMessage = Args.Data.RawMessage;
									// For a 307 reply, the text after the first ':' is taken, then
									// the text after the next ':' within it. Example: ":s 307 Ana
									// bob :has identified" gives "has identified". Nothing is done
									// when there is no ':' or it is the last character.
									int num3 = rawMessage.IndexOf(':');
									if (num3 != -1 && num3 + 1 < rawMessage.Length)
									{
										RegisteredInfoState infoState = new RegisteredInfoState(null);
										infoState.Parent = this;
										infoState.Info = rawMessage.Substring(num3 + 1).Trim();
										int num4 = infoState.Info.IndexOf(':');
										if (num4 != -1)
										{
											infoState.Info = infoState.Info.Substring(num4 + 1).Trim();
										}
										Owner.Invoke(new MethodInvoker(infoState.Apply));
									}
								}
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					// Any exception from any branch is discarded. No status line is written,
					// unlike in PrivateMessageHandler.
					ProjectData.SetProjectError(ex);
					System.Exception ex2 = ex;
					ProjectData.ClearProjectError();
				}
			}
		}

		/// <summary>
		/// Carries the WHOIS channel list to the UI thread. The copy constructor copies only
		/// Channels, and Parent is set by the caller.
		/// </summary>
		internal sealed class WhoisChannelsState
		{
			public List<string> Channels;

			public ServerReplyHandler Parent;

			public WhoisChannelsState(Form1.WhoisChannelsState arg0)
			{
				if (arg0 != null)
				{
					Channels = arg0.Channels;
				}
			}

			[SpecialName]
			internal void Apply()
			{
				// Stores the channels as one space-separated string, with the @ and + prefixes
				// kept. An empty list gives "".
				Parent.Owner.channels = string.Join(" ", Channels);
			}
		}

		/// <summary>
		/// Carries the trimmed 307 text to the UI thread. Parent must be set before Apply runs.
		/// </summary>
		internal sealed class RegisteredInfoState
		{
			public string Info;

			public ServerReplyHandler Parent;

			public RegisteredInfoState(Form1.RegisteredInfoState arg0)
			{
				if (arg0 != null)
				{
					Info = arg0.Info;
				}
			}

			[SpecialName]
			internal void Apply()
			{
				// The whole reply text is stored in isreg as is; no flag is derived from it.
				Parent.Owner.isreg = Info;
			}
		}

		internal sealed class NickMatcher
		{
			public string Nick;

			public NickMatcher()
			{
			}

			[SpecialName]
			internal bool Matches(string item)
			{
				return Operators.CompareString(item, "@" + Nick, true) == 0 || Operators.CompareString(item, "+" + Nick, true) == 0 || Operators.CompareString(item, Nick, true) == 0;
			}
		}

		internal sealed partial class ChannelState
		{
			public string Channel;
		}
	}
}
