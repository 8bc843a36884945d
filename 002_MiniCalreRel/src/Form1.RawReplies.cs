/*
 * Sorts each incoming server line by substring tests on lf.Data.RawMessage and lf.Data.Message
 * matched against lg.nick, and turns matches into coloured status or channel text, dialogs, flag
 * changes and follow-up commands through lg. The first checks either return at once or record
 * something and fall through. Next comes an else-if chain of nick, send and join refusals in which
 * the first match wins and returns. State kept in lg fields (isInfo, noChan, isAccessListActive0,
 * isAccessListActive, Imin, First, useDataMessage) lets listings that span several lines be parsed
 * across calls, and LVLAutoOP has to come from a levels listing before an access listing is
 * compared against it. Until First is set, each line that gets far enough is echoed to the status
 * area, and the end-of-MOTD reply switches the client into its connected state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        internal sealed partial class az
        {
            /// <summary>
            /// Handles one line per call from lf.Data. The tests run top to bottom, so a line can
            /// trigger several independent informational cases before it reaches the returning
            /// chain. The whole body sits in one try, so an index or conversion failure anywhere
            /// stops every later check for that line, including the status echo and the end-of-MOTD
            /// steps.
            /// </summary>
            internal void lh()
            {
                try
                {
                    // Mode lines aimed at the own nick update imReg and then return, so they never
                    // reach the echo at the end. '+rv' is tested first, so a line holding both
                    // strings counts as registered.
                    if (lf.Data.RawMessage.Contains("MODE " + lg.nick))
                    {
                        if (lf.Data.RawMessage.Contains("+rv"))
                        {
                            lg.imReg = true;
                        }
                        else if (lf.Data.RawMessage.Contains("-rv"))
                        {
                            lg.imReg = false;
                        }
                        return;
                    }
                    // The '|' sits outside the parentheses. infostop is therefore cleared by a
                    // private message to the nick whose text is 'Fin de la lista.', or by any line
                    // whose text is 'Fin de la configuración.'. Both comparisons are
                    // case-insensitive through CompareString's text mode. This check does not
                    // return.
                    if ((lf.Data.RawMessage.Contains("PRIVMSG " + lg.nick) && Operators.CompareString(lf.Data.Message, "Fin de la lista.", true) == 0) | Operators.CompareString(lf.Data.Message, "Fin de la configuración.", true) == 0)
                    {
                        lg.infostop = false;
                    }
                    // 005 lines addressed to the nick end handling here, so they are neither
                    // parsed further nor echoed.
                    if (lf.Data.RawMessage.Contains(" 005 " + lg.nick))
                    {
                        return;
                    }
                    if (lf.Data.RawMessage.Contains(" 367 " + lg.nick))
                    {
                        // areBan records that at least one ban entry arrived. It is only ever set
                        // in this method, so the 368 box below appears only when no 367 line has
                        // set it.
                        lg.areBan = true;
                        // Raw words are positional. For ':irc.net 367 ana #sala *!*@h.net op',
                        // args[3] is '#sala' and args[4] is '*!*@h.net'. args[5] is read as well,
                        // so a 367 line with fewer than six words throws and the catch drops it.
                        string[] args = lf.Data.RawMessage.Split(' ');
                        string arg0 = args[3];
                        string arg1 = args[4];
                        string arg2 = args[5];
                        lg.MostrarBanEnFormulario(arg0, arg1);
                    }
                    else if (lf.Data.RawMessage.Contains(" 368 " + lg.nick) && !lg.areBan)
                    {
                        // Shown only when the end-of-ban-list reply arrives without any entry
                        // having set areBan. MsgBox blocks until the user dismisses it.
                        Interaction.MsgBox("El canal no tiene baneos.", MsgBoxStyle.OkOnly);
                    }
                    if (lf.Data.Message.Contains("Channel ban list does not contain ") && lf.Data.RawMessage.Contains(" 698 " + lg.nick))
                    {
                        DateTime now = DateTime.Now;
                        // HH:mm gives a 24-hour stamp such as '21:05', and every notice in this
                        // method starts with it.
                        string time = now.ToString("HH:mm");
                        // The notice goes to the box of whichever channel GetActiveChannel names.
                        // If that name has no entry in channelRichTextBoxes, the dictionary
                        // indexer throws and the catch discards the line.
                        string activeChannel = lg.GetActiveChannel();
                        RichTextBox richTextBox = lg.channelRichTextBoxes[activeChannel];

                        lg.AppendText(
                            richTextBox,
                            time + "     *** No se ha podido desbanear al usuario. Intentalo desde la Lista de Baneos del canal.\r\n",
                            Color.Crimson,
                            false
                        );
                    }

                    // Caso: "El nick ... ya no tiene op en ..."
                    if (lf.Data.RawMessage.Contains("El nick ") && lf.Data.RawMessage.Contains("ya no tiene op en "))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        string[] parts = lf.Data.Message.Split(' ');
                        if (parts.Length >= 7)
                        {
                            // Word positions follow the server sentence. 'El nick ana ya no tiene
                            // op en #sala' splits into nine words, with the nick at index 2 and
                            // the channel at index 8.
                            string nick = parts[2];
                            string channel = parts[8];
                            // The notice is built from four runs so that only the nick and the
                            // channel are bold. The leading line break starts it on a fresh line
                            // of the status box.
                            lg.AppendText(
                                lg.StatusTextBox,
                                "\r\n" + time + " - El usuario ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                nick,
                                Color.Black,
                                true);

                            lg.AppendText(
                                lg.StatusTextBox,
                                " ya no tiene OP (@) en el canal ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                channel + "\r\n",
                                Color.Black,
                                true);
                        }
                    }

                    // Caso: "El nick ... ahora tiene op en ..."
                    if (lf.Data.RawMessage.Contains("El nick ") && lf.Data.RawMessage.Contains("ahora tiene op en "))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        string[] parts = lf.Data.Message.Split(' ');
                        if (parts.Length >= 7)
                        {
                            string nick = parts[2];
                            // 'El nick ana ahora tiene op en #sala' has one word fewer than the
                            // 'ya no tiene' form, so the channel sits at index 7 here.
                            string channel = parts[7];

                            lg.AppendText(
                                lg.StatusTextBox,
                                "\r\n" + time + " - El usuario ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                nick,
                                Color.Black,
                                true);

                            lg.AppendText(
                                lg.StatusTextBox,
                                " ahora tiene OP (@) en el canal ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                channel + "\r\n",
                                Color.Black,
                                true);
                        }
                    }

                    // Caso: "[ERROR] Nick ... cannot get VOICE in ..."
                    if (lf.Data.RawMessage.Contains("[ERROR] Nick") && lf.Data.RawMessage.Contains("cannot get VOICE in"))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        string[] parts = lf.Data.Message.Split(' ');
                        if (parts.Length >= 3)
                        {
                            // '[ERROR] Nick ana cannot get VOICE in #sala' puts the nick at index
                            // 2 and the channel at index 7.
                            string nick = parts[2];
                            string channel = parts[7];

                            lg.AppendText(
                                lg.StatusTextBox,
                                "\r\n" + time + " - El usuario ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                nick,
                                Color.Black,
                                true);

                            lg.AppendText(
                                lg.StatusTextBox,
                                " no puede obtener VOZ (+v) en el canal ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                channel + "\r\n",
                                Color.Black,
                                true);
                        }
                    }

                    // Caso: "[ERROR] Nick ... cannot get OP in ..."
                    if (lf.Data.RawMessage.Contains("[ERROR] Nick ") && lf.Data.RawMessage.Contains("cannot get OP in "))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        string[] parts = lf.Data.Message.Split(' ');
                        if (parts.Length >= 7)
                        {
                            // The OP wording has the same shape as the VOICE one: '[ERROR] Nick
                            // ana cannot get OP in #sala' gives 'ana' and '#sala'.
                            string nick = parts[2];
                            string channel = parts[7];

                            lg.AppendText(
                                lg.StatusTextBox,
                                "\r\n" + time + " - El usuario ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                nick,
                                Color.Black,
                                true);

                            lg.AppendText(
                                lg.StatusTextBox,
                                " no puede obtener OP (@) en el canal ",
                                Color.Black,
                                false);

                            lg.AppendText(
                                lg.StatusTextBox,
                                channel + "\r\n",
                                Color.Black,
                                true);
                        }
                    }

                    // Caso: "El usuario ... no puede obtener VOZ (+)."
                    if (lf.Data.RawMessage.Contains(" 696 " + lg.nick) &&
                             lf.Data.RawMessage.Contains("El usuario ") &&
                             lf.Data.RawMessage.Contains(" no puede obtener VOZ (+)."))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        // 'El usuario ana no puede obtener VOZ (+).' yields 'ana'. No channel is
                        // read for this reply, and the printed text spells the mode as +v.
                        string[] palabras = lf.Data.Message.Split(' ');

                        // Nos aseguramos de que el array tenga al menos 3 elementos
                        if (palabras.Length >= 3)
                        {
                            // Palabra 2 (índice 2) es el nick
                            string nick = palabras[2];

                            // Aplicamos tu estilo de mensajes
                            // Primero el tiempo
                            lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - El usuario ", Color.Black, false);
                            // Luego el nick en negrita
                            lg.AppendText(lg.StatusTextBox, nick, Color.Black, true);
                            // Y finalmente el resto del mensaje
                            lg.AppendText(lg.StatusTextBox, " no puede obtener VOZ (+v).\r\n", Color.Black, false);
                        }
                    }

                    // Caso: "is now your displayed host"
                    if (lf.Data.RawMessage.Contains($" 396 {lg.nick}") && lf.Data.Message.Contains("is now your displayed host"))
                    {
                        // The host starts one character past the first occurrence of the nick. In
                        // ':irc.net 396 ana vh.ana :is now your displayed host', 'ana' is at 13,
                        // so the start is 17 and the next space is at 23, which gives 'vh.ana'.
                        int nickStart = lf.Data.RawMessage.IndexOf(lg.nick) + lg.nick.Length + 1;
                        int nickEnd = lf.Data.RawMessage.IndexOf(" ", nickStart);
                        // A host at the very end of the raw line has no space after it, so the end
                        // falls back to the line length.
                        if (nickEnd == -1) nickEnd = lf.Data.RawMessage.Length;

                        lg.myMask = lf.Data.RawMessage.Substring(nickStart, nickEnd - nickStart);
                    }

                    // Caso: "Your username is not valid"
                    if (lf.Data.Message.Contains("Your username is not valid") && lf.Data.RawMessage.Contains(" 468 *"))
                    {
                        // This reply is dropped silently. Returning also skips the else-if chain
                        // and the status echo.
                        return;
                    }
                    // Caso: "Erroneous Nickname"
                    else if (lf.Data.Message.Contains("Erroneous Nickname") && lf.Data.RawMessage.Contains(" 432 "))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        // Before the connection completes, the failure is reported together with
                        // discmsg, Button4 is disabled and lg.bl is started. Once connected, only
                        // the notice is shown and the first tab is selected.
                        if (!lg.isConnected)
                        {
                            lg.UpdateStatus(string.Format("{0}{1} - El usuario que intentas usar no es válido, prueba con otro.", "\r\n", time));
                            lg.UpdateStatus("\r\n" + time + " - " + lg.discmsg);
                            lg.Button4.Enabled = false;
                            // Task.Run lets this handler return without waiting for lg.bl to
                            // finish.
                            Task.Run(new Action(lg.bl));
                        }

                        else
                        {
                            lg.UpdateStatus(string.Format("{0}{1} - El usuario que intentas usar no es válido, prueba con otro.", "\r\n", time));
                            lg.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }

                    // Caso: "El nick está registrado"
                    else if (lf.Data.Message.Contains("El nick está registrado") && lf.Data.RawMessage.Contains(" 433 "))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        if (!lg.isConnected)
                        {
                            // Each pre-connection refusal clears conError before its follow-up
                            // task starts; the 376 block further down sets it back to true.
                            lg.conError = false;
                            lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.nick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " esta registrado y tiene contraseña. [+r]\r\n", Color.Black, false);
                            lg.UpdateStatus("\r\n" + time + " - " + lg.discmsg);
                            lg.Button4.Enabled = false;
                            Task.Run(new Action(lg.bm));
                        }

                        else
                        {
                            // The connected branch names tnewNick rather than nick and leaves
                            // Button4 and the follow-up tasks alone.
                            lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.tnewNick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " esta registrado y tiene contraseña. [+r]\r\n", Color.Black, false);
                            lg.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }

                    // Caso: "You cannot send messages to this channel until you have been a member for"
                    else if (lf.Data.Message.Contains("You cannot send messages to this channel until you have been a member for"))
                    {
                        // Matched on the message text alone, with no numeric or nick test, and
                        // written to the active channel's box.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        string activeChannel = lg.GetActiveChannel();
                        RichTextBox richTextBox = lg.channelRichTextBoxes[activeChannel];
                        lg.AppendText(richTextBox, time + " * No puedes enviar mensajes al canal hasta que haya transcurrido cierto tiempo.\r\n", Color.Black, false);
                        return;
                    }

                    // Caso: "You cannot send messages to this channel whilst banned"
                    else if (lf.Data.Message.Contains("You cannot send messages to this channel whilst banned") && lf.Data.RawMessage.Contains("404 " + lg.nick))
                    {
                        // The banned and +m variants of the cannot-send reply share the 404 test
                        // and are told apart only by their wording.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        string activeChannel = lg.GetActiveChannel();
                        RichTextBox richTextBox = lg.channelRichTextBoxes[activeChannel];
                        lg.AppendText(richTextBox, time + " * No puedes enviar mensajes al canal porque estás baneado. [+b]\r\n", Color.Black, false);
                        return;
                    }

                    // Caso: "You cannot send messages to this channel whilst the +m (moderated) channel mode is set"
                    else if (lf.Data.Message.Contains("You cannot send messages to this channel whilst the +m") && lf.Data.RawMessage.Contains("404 " + lg.nick))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        string activeChannel = lg.GetActiveChannel();
                        RichTextBox richTextBox = lg.channelRichTextBoxes[activeChannel];
                        lg.AppendText(richTextBox, time + " * No puedes enviar mensajes al canal porque está moderado. [+m]. Necesitas VOZ u OP.\r\n", Color.Black, false);
                        return;
                    }

                    // Caso: "El canal está moderado"
                    else if (lf.Data.RawMessage.Contains("477 " + lg.nick) && lf.Data.Message.Contains("está moderado"))
                    {
                        // This 477 case comes before the join-refusal 477 case further down, so a
                        // 477 that mentions 'está moderado' is reported as a moderated channel,
                        // not a refused join.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        string activeChannel = lg.GetActiveChannel();
                        RichTextBox richTextBox = lg.channelRichTextBoxes[activeChannel];
                        lg.AppendText(richTextBox, time + " * No puedes enviar mensajes al canal porque está moderado. [+M]. Ademas de VOZ u OP, necesitas tener el nick registrado. [+r]\r\n", Color.Black, false);
                        return;
                    }

                    // Caso: "está en uso."
                    else if (lf.Data.Message.Contains("está en uso.") && lf.Data.RawMessage.Contains("433"))
                    {
                        // Same shape as the registered-nick case, but the pre-connection branch
                        // starts lg.bn.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        if (!lg.isConnected)
                        {
                            lg.conError = false;
                            lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.nick, Color.Black, true); 
                            lg.AppendText(lg.StatusTextBox, " está ocupado, prueba con otro.\r\n", Color.Black, false); 
                            lg.UpdateStatus("\r\n" + time + " - " + lg.discmsg);
                            lg.Button4.Enabled = false;
                            Task.Run(new Action(lg.bn));
                        }
                        else
                        {
                            lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.tnewNick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " está ocupado, prueba con otro.\r\n", Color.Black, false);
                            lg.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }

                    // Caso: "Nickname is already in use"
                    else if (lf.Data.Message.Contains("Nickname is already in use") && lf.Data.RawMessage.Contains(" 433 "))
                    {
                        // Same handling as the Spanish wording above, starting lg.bo instead.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        if (!lg.isConnected)
                        {
                            lg.conError = false;
                            lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.nick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " está ocupado, prueba con otro.\r\n", Color.Black, false);
                            lg.UpdateStatus("\r\n" + time + " - " + lg.discmsg);
                            lg.Button4.Enabled = false;
                            Task.Run(new Action(lg.bo));
                        }
                        else
                        {
                            lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.tnewNick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " está ocupado, prueba con otro.\r\n", Color.Black, false);
                            lg.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }

                    // Caso: "está prohibido, por favor usa otro"
                    else if (lf.Data.Message.Contains("está prohibido, por favor usa otro") && lf.Data.RawMessage.Contains(" 437 "))
                    {
                        // Nick refused with the 'prohibido' wording; before connection this one
                        // starts lg.bp.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        if (!lg.isConnected)
                        {
                            lg.conError = false;
                            lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.nick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " está prohibido, prueba con otro.\r\n", Color.Black, false);
                            lg.UpdateStatus("\r\n" + time + " - " + lg.discmsg);
                            lg.Button4.Enabled = false;
                            Task.Run(new Action(lg.bp));
                        }
                        else
                        {
                            lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - El nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.tnewNick, Color.Black, true);
                            lg.AppendText(lg.StatusTextBox, " está prohibido, prueba con otro.\r\n", Color.Black, false);
                            lg.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }

                    // Caso: "Contraseña incorrecta para el nick"
                    else if (lf.Data.Message.Contains("Contraseña incorrecta para el nick") && lf.Data.RawMessage.Contains(" 464 "))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");

                        // Unlike the nick-taken cases, the nick is printed bold together with its
                        // line break in one run, and the pre-connection branch starts lg.bq.
                        if (!lg.isConnected)
                        {
                            lg.conError = false;
                            lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - Contraseña incorrecta para el nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.nick + "\r\n", Color.Black, true);
                            lg.UpdateStatus("\r\n" + time + " - " + lg.discmsg);
                            lg.Button4.Enabled = false;
                            Task.Run(new Action(lg.bq));
                        }
                        else
                        {
                            lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - Contraseña incorrecta para el nick ", Color.Black, false);
                            lg.AppendText(lg.StatusTextBox, lg.tnewNick + "\r\n", Color.Black, true);
                            lg.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }

                    // Caso: "Cannot change nickname while on"
                    else if (lf.Data.Message.Contains("Cannot change nickname while on") && lf.Data.RawMessage.Contains(" 447 " + lg.nick))
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        // The channel is the first word of the message text that begins with '#'.
                        // If there is none, channelName stays empty and an empty bold run is
                        // appended.
                        string[] args = lf.Data.Message.Split(' ');
                        string channelName = "";
                        foreach (string word in args)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                break;
                            }
                        }
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - No es posible cambiar el nick mientras estés dentro del canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true); 
                        lg.AppendText(lg.StatusTextBox, " (Porque estas baneado)\r\n", Color.Black, false); 
                        lg.TabControl1.SelectedIndex = 0;
                        return;
                    }

                    // Caso: "Can't change nickname while on"
                    else if (lf.Data.Message.Contains("Can't change nickname while on") && lf.Data.RawMessage.Contains("447 " + lg.nick))
                    {
                        // Same extraction as the previous case. The two wordings differ only in
                        // the closing note, '(Porque estas baneado)' versus '[+N]'.
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        string[] args = lf.Data.Message.Split(' ');
                        string channelName = "";
                        foreach (string word in args)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                break;
                            }
                        }
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - No es posible cambiar el nick mientras estés dentro del canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true); 
                        lg.AppendText(lg.StatusTextBox, " [+N]\r\n", Color.Black, false); 
                        lg.TabControl1.SelectedIndex = 0;
                        return;
                    }

                    // Caso: "NOTICE ... (nick)"
                    else if (lf.Data.RawMessage.Contains("NOTICE " + lg.nick))
                    {
                        // Notices sent to the nick are rendered through DecodeAndDisplayColors
                        // into the status box instead of reaching the plain echo.
                        lg.DecodeAndDisplayColors(lf.Data.Message + "\r\n", lg.StatusTextBox);
                        return;
                    }

                    // Caso: "No such nick"
                    else if (lf.Data.Message.Contains("No such nick") && lf.Data.RawMessage.Contains(" 401 " + lg.nick))
                    {
                        // MessageBox.Show blocks until the box is dismissed, and the call ends
                        // afterwards.
                        MessageBox.Show("El usuario se ha desconectado o ha cambiado de nick.", "Usuario desconectado", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // Caso: "Necesitas un nick registrado para entrar en el canal"
                    else if (lf.Data.Message.Contains("Necesitas un nick registrado para entrar en el canal") && lf.Data.RawMessage.Contains("477 " + lg.nick))
                    {
                        // canJ is raised only around the CloseChannel call and is lowered right
                        // after it returns.
                        lg.canJ = true;
                        // Words come from the raw line. For ':irc.net 477 ana #sala.
                        // :Necesitas...' the first '#' word is '#sala.', and one trailing ':' or
                        // '.' is cut to leave '#sala'.
                        string[] words = lf.Data.RawMessage.Split(' ');
                        string channelName = "";
                        foreach (string word in words)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                if (channelName.EndsWith(":") | channelName.EndsWith("."))
                                    channelName = channelName.Substring(0, channelName.Length - 1);
                                break;
                            }
                        }
                        // CloseChannel receives an empty string when the raw line holds no word
                        // starting with '#'.
                        lg.CloseChannel(channelName);
                        lg.canJ = false;
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        lg.AppendText(lg.StatusTextBox, $"{"\r\n"}{time} - Necesitas un nick registrado para entrar en el canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true); 
                        lg.AppendText(lg.StatusTextBox, " [+R]\r\n", Color.Black, false); 
                        lg.TabControl1.SelectedIndex = 0;
                        return;
                    }

                    // Caso: "No puedes entrar en el canal" (Akick)
                    else if (lf.Data.Message.Contains("No puedes entrar en el canal") && lf.Data.RawMessage.Contains("496 " + lg.nick))
                    {
                        lg.canJ = true;
                        string[] words = lf.Data.RawMessage.Split(' ');
                        string channelName = "";
                        foreach (string word in words)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                // This join refusal and the two after it strip only a trailing
                                // ':'.
                                if (channelName.EndsWith(":"))
                                    channelName = channelName.Substring(0, channelName.Length - 1);
                                break;
                            }
                        }
                        lg.CloseChannel(channelName);
                        lg.canJ = false;
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - No puedes entrar en el canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true); 
                        lg.AppendText(lg.StatusTextBox, " porque tienes Akick.\r\n", Color.Black, false); 
                        lg.TabControl1.SelectedIndex = 0;
                        return;
                    }

                    // Caso: "Cannot join channel (you're banned)"
                    else if (lf.Data.Message.Contains("Cannot join channel (you're banned)") && lf.Data.RawMessage.Contains("474 " + lg.nick))
                    {
                        lg.canJ = true;
                        string[] words = lf.Data.RawMessage.Split(' ');
                        string channelName = "";
                        foreach (string word in words)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                if (channelName.EndsWith(":"))
                                    channelName = channelName.Substring(0, channelName.Length - 1);
                                break;
                            }
                        }
                        lg.CloseChannel(channelName);
                        lg.canJ = false;
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - No puedes entrar en el canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true); 
                        lg.AppendText(lg.StatusTextBox, " porque estas baneado. [+b]\r\n", Color.Black, false); 
                        lg.TabControl1.SelectedIndex = 0;
                        return;
                    }

                    // Caso: "Cannot join channel (invite only)"
                    else if (lf.Data.Message.Contains("Cannot join channel (invite only)") && lf.Data.RawMessage.Contains("473 " + lg.nick))
                    {
                        lg.canJ = true;
                        string[] words = lf.Data.RawMessage.Split(' ');
                        string channelName = "";
                        foreach (string word in words)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                if (channelName.EndsWith(":"))
                                    channelName = channelName.Substring(0, channelName.Length - 1);
                                break;
                            }
                        }
                        lg.CloseChannel(channelName);
                        lg.canJ = false;
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - No puedes entrar en el canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true); 
                        lg.AppendText(lg.StatusTextBox, " porque es solo para invitados. [+i]\r\n", Color.Black, false); 
                        lg.TabControl1.SelectedIndex = 0;
                        return;
                    }

                    // Caso: "Cannot join channel (incorrect channel key)"
                    else if (lf.Data.Message.Contains("Cannot join channel (incorrect channel key)") && lf.Data.RawMessage.Contains("475 " + lg.nick))
                    {
                        lg.canJ = true;
                        string[] words = lf.Data.RawMessage.Split(' ');
                        string channelName = "";
                        foreach (string word in words)
                        {
                            if (word.StartsWith("#"))
                            {
                                channelName = word;
                                if (channelName.EndsWith(":"))
                                    channelName = channelName.Substring(0, channelName.Length - 1);
                                break;
                            }
                        }
                        lg.CloseChannel(channelName);
                        lg.canJ = false;
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - No puedes entrar en el canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, channelName, Color.Black, true);
                        lg.AppendText(lg.StatusTextBox, " porque tiene contraseña. / Contraseña incorrecta. [+k]\r\n", Color.Black, false);
                        lg.TabControl1.SelectedIndex = 0;
                        // InputBox waits for the user. Cancel returns empty text, and empty or
                        // whitespace input ends the call without a rejoin.
                        string result = Interaction.InputBox("Tienes la contraseña del canal " + channelName + "?", "Unirse al Canal con Contraseña", "", -1, -1);
                        if (string.IsNullOrWhiteSpace(result))
                        {
                            return;
                        }
                        else
                        {
                            // The join is retried with the typed text passed as the channel key.
                            lg.irc.RfcJoin(channelName, result);
                            // When the raw line lacks '475' directly followed by the nick, Imin
                            // and joinBancanal are set and the call returns. Otherwise control
                            // leaves the chain and reaches the Imin check below.
                            if (!lf.Data.RawMessage.Contains("475" + lg.nick))
                            {
                                lg.Imin = true;
                                lg.joinBancanal = channelName;
                                return;
                            }
                        }
                    }

                    // Caso: "Imin"
                    if (lg.Imin)
                    {
                        DateTime now = DateTime.Now;
                        string time = now.ToString("HH:mm");
                        lg.AppendText(lg.StatusTextBox, "\r\n" + time + " - Contraseña correcta para el canal ", Color.Black, false);
                        lg.AppendText(lg.StatusTextBox, lg.joinBancanal + "\r\n", Color.Black, true); 
                        lg.Imin = false;
                        return;
                    }

                    // Caso: "Ignorar respuestas específicas."
                    else if (lf.Data.Message.Contains("Fin de la lista.") | lf.Data.Message.StartsWith("#") | Operators.CompareString(lf.Data.Message, lg.nick, true) == 0)
                    {
                        return;
                    }

                    // Caso: "Información del canal"
                    if (lf.Data.Message.Contains("Información del canal") && lf.Data.RawMessage.Contains("PRIVMSG " + lg.nick))
                    {
                        // Nothing in this method clears isInfo, so once set it stays on for every
                        // later line.
                        lg.isInfo = true;
                        lg.infpalabras = lf.Data.Message.Split(' ');
                        // For 'Información del canal #sala:', word 3 is '#sala:'. Dropping its
                        // last character leaves '#sala', the key later used in channelImAccs.
                        lg.infcanal = lg.infpalabras[3];
                        lg.infcanal = lg.infcanal.Substring(0, lg.infcanal.Length - 1);
                    }

                    // Caso: "isInfo"
                    if (lg.isInfo)
                    {
                        // While noChan is false, each line is either filtered out or echoed
                        // through DecodeAndDisplayColors. The line containing 'Fin de la
                        // información del canal ' sets noChan and returns. noChan is never cleared
                        // here, so after that only the Founder/Sucesor scan runs for isInfo.
                        if (!lg.noChan)
                        {
                            // A line whose raw text holds the levels header returns here while the
                            // info block is open. It therefore does not reach the levels check
                            // further down on that call.
                            if (lf.Data.RawMessage.Contains("PRIVMSG #") |
                                lf.Data.RawMessage.Contains("Ping timeout") |
                                lf.Data.RawMessage.Contains("Configuración de niveles para el canal") |
                                lf.Data.Message.Contains(".virtual") |
                                lf.Data.Message.Contains("Por favor, no repitas") |
                                lf.Data.Message.Contains("Acceso denegado") |
                                lf.Data.Message.Contains("Signed off"))
                            {
                                return;
                            }
                            else
                            {
                                lg.DecodeAndDisplayColors(lf.Data.Message + "\r\n", lg.StatusTextBox);

                                if (lf.Data.Message.Contains("Fin de la información del canal "))
                                {
                                    lg.noChan = true;
                                    // tabColors is keyed by tab title, so this resets the first
                                    // tab's entry to the default text colour.
                                    lg.tabColors[lg.TabPage1.Text] = SystemColors.ControlText;
                                    return;
                                }
                            }
                        }

                        string[] lines = lf.Data.Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string line in lines)
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                // IndexOf must be above zero, so a line that starts with
                                // 'Founder:' is ignored. The +9 skips the eight-character label
                                // and one more character: '  Founder: ana' gives 'ana'. The test
                                // uses the nick in lower case with an ordinal Contains.
                                int fPos = line.IndexOf("Founder:");
                                if (fPos > 0)
                                {
                                    string f1 = line.Substring(fPos + 9).Trim();
                                    if (f1.Contains(lg.nick.ToLower()))
                                    {
                                        lg.channelImAccs[lg.infcanal] = true;
                                    }
                                }

                                // 'Sucesor:' is also eight characters long, so the same offset
                                // applies. Either role marks infcanal as true in channelImAccs.
                                int sPos = line.IndexOf("Sucesor:");
                                if (sPos > 0)
                                {
                                    string s1 = line.Substring(sPos + 9).Trim();
                                    if (s1.Contains(lg.nick.ToLower()))
                                    {
                                        lg.channelImAccs[lg.infcanal] = true;
                                    }
                                }
                            }
                        }
                    }

                    // Caso: "Configuración de niveles para el canal"
                    if (lf.Data.Message.Contains("Configuración de niveles para el canal"))
                    {
                        // The flag is set on the header line itself, so the next block scans that
                        // same line as well.
                        lg.isAccessListActive0 = true;
                    }

                    // Caso: "isAccessListActive0"
                    if (lg.isAccessListActive0)
                    {
                        string[] lines = lf.Data.Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string line in lines)
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                // The level is the text after 'OPDEOP' on a line where that word
                                // is not at position 0, so '  OPDEOP   5' gives 5.
                                // Conversions.ToInteger throws on non-numeric text and the catch
                                // swallows it. Because the flag is cleared only after a successful
                                // read, scanning continues on later lines until one parses.
                                int deopPosition = line.IndexOf("OPDEOP");
                                if (deopPosition > 0)
                                {
                                    string deopValue = line.Substring(deopPosition + "OPDEOP".Length).Trim();
                                    lg.LVLAutoOP = Conversions.ToInteger(deopValue.ToString());
                                    lg.isAccessListActive0 = false;
                                }
                            }
                        }
                    }

                    // Caso: "Lista de acceso para el canal"
                    if (lf.Data.Message.Contains("Lista de acceso para el canal"))
                    {
                        // The header line both starts the access scan and is scanned by it.
                        // infcanal comes from word 6 here: 'Lista de acceso para el canal #sala:'
                        // gives '#sala'.
                        lg.isAccessListActive = true;
                        lg.infpalabras = lf.Data.Message.Split(' ');
                        lg.infcanal = lg.infpalabras[6];
                        lg.infcanal = lg.infcanal.Substring(0, lg.infcanal.Length - 1);
                    }

                    // Caso: "isAccessListActive"
                    if (lg.isAccessListActive)
                    {
                        string[] lines = lf.Data.Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string line in lines)
                        {
                            // An entry counts when the lower-case nick appears after some text and
                            // that text parses as an integer of at least LVLAutoOP. For '  10
                            // ana' with LVLAutoOP 5, 10 is at least 5, so '#sala' is marked.
                            // isAccessListActive is cleared only by such a match.
                            if (line.Contains(lg.nick.ToLower()))
                            {
                                int nickPos = line.IndexOf(lg.nick.ToLower());
                                if (nickPos > 0)
                                {
                                    string numeroStr = line.Substring(0, nickPos).Trim();
                                    if (int.TryParse(numeroStr, out int numeroEncontrado) &&
                                        Conversions.ToDouble(numeroStr) >= lg.LVLAutoOP)
                                    {
                                        lg.channelImAccs[lg.infcanal] = true;
                                        lg.isAccessListActive = false;
                                    }
                                }
                            }
                        }
                    }

                    // Lógica final
                    string byWhat;
                    // useDataMessage is set true only by the 376 block below. While it is false,
                    // the raw line is used with everything up to and including the first
                    // occurrence of the nick removed: ':irc.net 001 ana :Bienvenida' becomes
                    // ':Bienvenida'.
                    if (lg.useDataMessage)
                    {
                        byWhat = lf.Data.Message;
                    }
                    else
                    {
                        byWhat = lf.Data.RawMessage;
                    }
                    int trimDone = byWhat.IndexOf(lg.nick);
                    string lastStep;
                    if (lg.useDataMessage)
                    {
                        // With the message text in use, the whole text is only trimmed, and the
                        // nick position found above is ignored.
                        lastStep = byWhat.Trim();
                    }
                    else
                    {
                        trimDone += lg.nick.Length;
                        lastStep = byWhat.Substring(trimDone).Trim();
                    }
                    // While First is false, each line that reaches this point is echoed to the
                    // status area, including the end-of-MOTD reply itself, since the echo happens
                    // before the block below sets First.
                    if (!lg.First)
                    {
                        lg.UpdateStatus(lastStep);
                    }

                    // Caso: "End of"
                    if (lf.Data.RawMessage.Contains("End of") && lf.Data.RawMessage.Contains("376 " + lg.nick) && !lg.First)
                    {
                        lg.First = true;
                        lg.useDataMessage = true;
                        lg.conError = true;
                        // Sends a '+ni' mode change for the own nick once registration has
                        // finished.
                        lg.irc.RfcMode(lg.nick, "+ni");
                        lg.Button4.Enabled = true;
                        lg.Button4.Text = "DESCONECTAR";
                        lg.ToolStripDropDownButton1.Enabled = true;
                        lg.isConnected = true;
                        // The nick and the server text from ComboBox1 are saved only after the
                        // end-of-MOTD reply has arrived.
                        My.MySettingsProperty.Settings.FirstNick = lg.nick;
                        My.MySettingsProperty.Settings.IRCServer = lg.ComboBox1.Text.ToString();
                        My.MySettingsProperty.Settings.Save();
                        // CompareString treats null as empty text, so the F1 hint appears whenever
                        // Channels holds any text.
                        if (Operators.CompareString(My.MySettingsProperty.Settings.Channels, null, true) != 0)
                        {
                            lg.UpdateStatus("\r\nPresiona F1 para re-entrar en los canales de la ultima sesión.");
                        }
                        // ShowDialog blocks until the dialog closes. canal is read afterwards, and
                        // a blank or whitespace value means no join.
                        My.MyProject.Forms.frmchan.ShowDialog();
                        string channelToJoin = My.MyProject.Forms.frmchan.canal;
                        if (string.IsNullOrWhiteSpace(channelToJoin))
                        {
                            return;
                        }
                        else
                        {
                            // A missing '#' is added and only the first word is kept: 'sala extra'
                            // becomes '#sala extra' and then '#sala'.
                            if (!channelToJoin.StartsWith("#"))
                            {
                                channelToJoin = "#" + channelToJoin;
                            }
                            channelToJoin = channelToJoin.Split(' ')[0];
                            lg.irc.RfcJoin(channelToJoin);
                            // joinBancanal and FirstChan both record the channel that was
                            // requested.
                            lg.joinBancanal = channelToJoin;
                            My.MySettingsProperty.Settings.FirstChan = channelToJoin;
                            My.MySettingsProperty.Settings.Save();
                        }
                    }

                    // Caso: "319 (nick)" (WHOIS channels)
                    if (lf.Data.RawMessage.Contains("319 " + lg.nick))
                    {
                        // Clase interna
                        var channelsClosure = new ba();
                        // lj receives this az and li starts empty. li is filled completely before
                        // lk is handed to lg.Invoke.
                        channelsClosure.lj = this;
                        channelsClosure.li = new List<string>();
                        // Splitting on ':' leaves empty text in parts[0] and the header words in
                        // parts[1], so the names start at index 2. ':irc.net 319 ana bob :@#sala
                        // #otra ~#x' yields '@#sala' and '#otra'. Entries starting with '~' are
                        // dropped, while prefixes such as '@' are kept. The loop stops at the
                        // first piece without '#'.
                        var parts = lf.Data.RawMessage.Split(new[] { ':' });

                        for (int i = 2; i <= parts.Length - 1; i++)
                        {
                            string channelList = parts[i].Trim();
                            if (!channelList.Contains("#"))
                                break;

                            var singleChannelList = channelList.Split(' ').ToList();
                            channelsClosure.li.AddRange(singleChannelList.Where(c => !c.StartsWith("~")));
                        }

                        lg.Invoke(new d(channelsClosure.lk));
                    }
                    else if (lf.Data.RawMessage.Contains("307 " + lg.nick))
                    {
                        string data = lf.Data.RawMessage;
                        // Text after the first colon is taken, then the text after the next colon
                        // within it. ':irc.net 307 ana bob :is a registered nick' gives 'is a
                        // registered nick' in ll. Without a second colon, the first cut is kept.
                        int firstColonIndex = data.IndexOf(':');
                        // A line with no colon, or one whose only colon is its last character,
                        // invokes nothing.
                        if (firstColonIndex != -1 && firstColonIndex + 1 < data.Length)
                        {
                            var registeredClosure = new bb();
                            registeredClosure.lm = this;
                            registeredClosure.ll = data.Substring(firstColonIndex + 1).Trim();

                            int secondColonIndex = registeredClosure.ll.IndexOf(':');
                            if (secondColonIndex != -1)
                            {
                                registeredClosure.ll = registeredClosure.ll.Substring(secondColonIndex + 1).Trim();
                            }

                            lg.Invoke(new d(registeredClosure.ln));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is recorded in the Visual Basic error state and cleared at
                    // once, so it produces no output and the rest of this line's handling is
                    // skipped.
                    ProjectData.SetProjectError(ex);
                    Exception e = ex;
                    ProjectData.ClearProjectError();
                }
            }
        }
    }
}
