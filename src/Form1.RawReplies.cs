/*
 * Reacts to each raw IRC line the client receives. It updates shared fields on the main form and
 * writes Spanish status text into the status box, channel boxes or private chat windows. The state
 * machine's MoveNext calls ProcessRawMessage once and then completes the builder's task; errors
 * raised by the handler are caught and cleared inside. ProcessRawMessage is one long chain of
 * checks that look for reply numbers and text fragments inside the raw line, and many branches
 * return, so their order decides which handler wins. Flags such as rawResponse, isConnected,
 * First, showerror, startlist, joinname and the capture flags are set by one line and read when
 * later lines arrive.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        internal sealed partial class RawMessageClosure
        {
            private partial struct RawMessageStateMachine : IAsyncStateMachine
            {
                /// <summary>
                /// Runs the handler to completion in a single step, so the machine has no
                /// suspension points. The inner catch records and clears any exception from
                /// ProcessRawMessage through the Visual Basic error object, so a malformed line
                /// does not fault the returned task. The outer catch only sees failures raised
                /// while doing that bookkeeping. State -2 marks the machine finished before the
                /// builder is completed on either path.
                /// </summary>
                internal void MoveNext()
                {
                    try
                    {
                        try
                        {
                            ProcessRawMessage();
                        }
                        catch (Exception projectError)
                        {
                            ProjectData.SetProjectError(projectError);
                            ProjectData.ClearProjectError();
                        }
                    }
                    catch (Exception projectError2)
                    {
                        // Reached only if the inner error bookkeeping itself throws. The task is
                        // faulted with that exception, and the method returns before SetResult
                        // because a method builder accepts only one completion.
                        ProjectData.SetProjectError(projectError2);
                        State = -2;
                        Builder.SetException(projectError2);
                        ProjectData.ClearProjectError();
                        return;
                    }
                    // This is the normal path, and it is also taken when ProcessRawMessage threw
                    // and the inner catch swallowed the error; either way the task completes
                    // successfully.
                    State = -2;
                    Builder.SetResult();
                }

                /// <summary>
                /// IAsyncStateMachine requires this explicit implementation. It forwards to the
                /// internal MoveNext so that the builder and direct callers run the same code.
                /// </summary>
                void IAsyncStateMachine.MoveNext()
                {
                    this.MoveNext();
                }

                /// <summary>
                /// Dispatches one received line. Most tests look for " NNN " followed by the
                /// current nick anywhere in RawMessage, so a numeric or nick that shows up
                /// elsewhere in the text can also match. A branch that returns skips everything
                /// after it for that line, while a branch without a return lets the same line reach
                /// later checks. While rawResponse is set, the rawResponse block further down
                /// returns for every line that gets that far, so only the checks above it see those
                /// lines.
                /// </summary>
                private void ProcessRawMessage()
                {
                    // Nothing is processed without a message body. Channel messages and channel
                    // actions are ignored here. A message whose whole text equals "No such
                    // channel", compared case-insensitively through Operators.CompareString, is
                    // dropped, so the 403 handler below only sees longer texts that contain that
                    // phrase.
                    var args = Closure.Args;
                    if (args == null || args.Data == null || string.IsNullOrEmpty(args.Data.Message) || args.Data.Type == Meebey.SmartIrc4net.ReceiveType.ChannelMessage || args.Data.Type == Meebey.SmartIrc4net.ReceiveType.ChannelAction || Operators.CompareString(args.Data.Message, "No such channel", true) == 0)
                    {
                        return;
                    }
                    var data = args.Data;
                    // All shared state read and written below lives on this form instance. The
                    // USERHOST branch is the one place in this method that goes through Invoke.
                    Form1 form = Closure.MainForm;

                    // Handles a ban-list entry. Split on single spaces, the raw line is read as
                    // prefix, numeric, own nick, channel, mask and setter, while Message carries
                    // the set time in Unix seconds. For example, a Message of "3600" is one hour
                    // past the epoch; two hours are added and only "HH:mm" is kept, which gives
                    // "03:00". Setting areBan records that at least one entry arrived, and this
                    // method never clears it.
                    if (data.RawMessage.Contains("367 " + form.nick))
                    {
                        form.areBan = true;
                        string[] banParts = data.RawMessage.Split(new char[1] { ' ' });
                        string banChannel = banParts[3];
                        string banMask = banParts[4];
                        string banSetter = banParts[5];
                        DateTime banDate = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(data.Message)).DateTime.AddHours(2.0);
                        string banHour = banDate.ToString("HH:mm", CultureInfo.InvariantCulture);
                        form.MostrarBanEnFormulario(banChannel, banMask, banSetter, banHour + " 🕒");
                        return;
                    }
                    // Handles the end of the ban list. The "empty list" notice is written only
                    // when no entry set areBan and neither isoutC nor isoutN is set. The channel's
                    // box is looked up by parts[3]. There is no return, so the line continues to
                    // the later checks.
                    if (data.RawMessage.Contains(" 368 " + form.nick) && !form.areBan && !form.isoutC && !form.isoutN)
                    {
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        RichTextBox rtb = form.channelRichTextBoxes[parts[3]];
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(rtb, time + "             *** La ", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, "Lista de Baneos", Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(rtb, " del canal está vacía.\r\n", Color.Black, false, form.currentFont, false, null, false);
                    }
                    // While a channel listing is running (startlist is set by the list-start
                    // branch below), any list entry sets receivedChannels. The end-of-list branch
                    // uses this to tell an empty listing from one that returned entries.
                    if (form.startlist && data.RawMessage.Contains(" 322 " + form.nick))
                    {
                        form.receivedChannels = true;
                    }
                    // Server feature lines that arrive during registration stop here because
                    // isConnected is still false. After connection they are shown only while
                    // rawResponse is set. The text after the first three space-separated fields is
                    // joined back together, so ":srv 005 me CHANTYPES=# NICKLEN=30 :are supported"
                    // shows "CHANTYPES=# NICKLEN=30 :are supported". rawResponse is then cleared,
                    // so later 005 lines fall through. A connected line without rawResponse also
                    // falls through.
                    if (data.RawMessage.Contains(" 005 " + form.nick))
                    {
                        if (!form.isConnected)
                        {
                            return;
                        }
                        if (form.isConnected && form.rawResponse)
                        {
                            string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                            string status = string.Join(" ", parts.Skip(3));
                            form.UpdateStatus(status);
                            form.rawResponse = false;
                            return;
                        }
                    }
                    // Handles the channel creation time, which Message holds in Unix seconds.
                    // Formatting it with ToLongDateString and parsing that text back through
                    // Conversions.ToDate keeps only the calendar date, with midnight as the time
                    // of day.
                    if (data.RawMessage.Contains(" 329 " + form.nick))
                    {
                        string created = data.Message;
                        DateTime createdDate = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(created)).DateTime;
                        form.FechaCreacionCanal = Conversions.ToDate(createdDate.ToLongDateString());
                        return;
                    }
                    // When a names list ends, the channel's user list is scrolled back to the top,
                    // with parts[3] used as the channel key. Any exception from the lookup or the
                    // assignment is caught and cleared, so a channel without a list box does not
                    // stop processing.
                    if (data.RawMessage.Contains(" 366 ") && data.Message.Contains("End of /NAMES list") && form.isConnected)
                    {
                        try
                        {
                            string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                            if (parts.Length >= 4)
                            {
                                string key = parts[3];
                                form.channelListBoxes[key].TopIndex = 0;
                            }
                        }
                        catch (Exception projectError)
                        {
                            ProjectData.SetProjectError(projectError);
                            ProjectData.ClearProjectError();
                        }
                    }
                    // Chatzona verification success. It offers the F3/F9 rejoin, clears
                    // rawResponse and starts JoinFirstChannelAfterVerification on a thread-pool
                    // thread without awaiting it.
                    if (form.server.ToLower().Contains("chatzona.org") && data.Message.Contains("VERIFICATION_DONE"))
                    {
                        form.UpdateStatus("VERIFICACION ACEPTADA");
                        form.AppendText(form.StatusTextBox, "\r\n➤ Pulsa ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "F3", Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " o ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "F9", Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " para ingresar directamente en los canales de la última sesión.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        // ZonaReJoin is the same flag the end-of-registration branch sets when it
                        // offers the F3/F9 hint on other servers.
                        form.ZonaReJoin = true;
                        form.rawResponse = false;
                        Task.Run(new Action(form.JoinFirstChannelAfterVerification));
                        form.TextBox1.Focus();
                        return;
                    }
                    // A topic line is echoed to the status box only outside a join. While joinname
                    // is set, the line falls through to the later checks, where the join header is
                    // built.
                    if (data.RawMessage.Contains(" 332 " + form.nick) && !form.joinname)
                    {
                        form.DecodeAndDisplayColors("\r\n" + data.Message, form.StatusTextBox, null, form.TabControl1);
                        return;
                    }
                    // The text of a ban-from-server reply goes to UpdateStatus, and nothing else
                    // runs for this line.
                    if (data.RawMessage.Contains(" 465 "))
                    {
                        form.UpdateStatus(data.Message);
                        return;
                    }
                    // The nick rejections below all follow one pattern. Each prints a timestamped
                    // line that names the nick. If registration has not finished, it also sets
                    // conError and sends QUIT at Critical priority. Once connected, the rejection
                    // only selects the status tab. Button4 is disabled for the duration of the
                    // WriteLine and enabled again right after it.
                    if (data.Message.Contains("El nick está registrado") && data.RawMessage.Contains(" 433 "))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        // While connected, the attempted name is read from newNick; before
                        // connection it is read from nick.
                        string shownNick = form.isConnected ? form.newNick : form.nick;
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ El nick ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, shownNick, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " está registrado [+r] y tiene contraseña.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }
                    // Two forms of the in-use reply are accepted: the English text on its own, or
                    // the Spanish text only when the raw line also carries 433.
                    bool inUseEnglish = data.Message.Contains("Nickname is already in use");
                    bool inUseSpanish = data.Message.Contains("está en uso.") && data.RawMessage.Contains(" 433 ");
                    if (inUseEnglish || inUseSpanish)
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string shownNick = form.isConnected ? form.newNick : form.nick;
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ El nick ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, shownNick, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " está ocupado, por favor usa otro.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }
                    // 437 is matched twice with different texts. A 437 line whose text matches
                    // neither falls through to the later checks.
                    if (data.Message.Contains("está prohibido, por favor usa otro") && data.RawMessage.Contains(" 437 "))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string shownNick = form.isConnected ? form.newNick : form.nick;
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ El nick ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, shownNick, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " está prohibido, por favor usa otro.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }
                    if (data.Message.Contains("está suspendido, por favor usa otro") && data.RawMessage.Contains(" 437 "))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string shownNick = form.isConnected ? form.newNick : form.nick;
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ El nick ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, shownNick, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " está suspendido, por favor usa otro.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }
                    if (data.Message.Contains("Contraseña incorrecta para el nick") && data.RawMessage.Contains(" 464 "))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        // Here the ternary is written the other way round but chooses the same way
                        // as above; a non-blank cnick then replaces whichever nick was chosen.
                        string shownNick = !form.isConnected ? form.nick : form.newNick;
                        if (!string.IsNullOrWhiteSpace(form.cnick))
                        {
                            shownNick = form.cnick;
                        }
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - 🔑 Contraseña incorrecta para el nick ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, shownNick + "\r\n", Color.Black, true, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }
                    // An invalid-nick reply is shown only while showerror is clear, and showerror
                    // is set once it has been shown.
                    if (!form.showerror && data.RawMessage.Contains(" 432 ") && data.Message.Contains("Erroneous Nickname"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ El usuario que intentas usar no es válido, por favor usa otro.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        form.showerror = true;
                        return;
                    }
                    // Once showerror is set, every line stops here while connected, and none of
                    // the checks below run; nothing in this method clears showerror. Before
                    // connection the line continues.
                    if (form.showerror && form.isConnected)
                    {
                        return;
                    }
                    // Handled like the invalid-nick reply, but without a return and without
                    // setting showerror, so the line goes on to the later checks.
                    if (!form.showerror && data.RawMessage.Contains(" 468 ") && data.Message.Contains("Your username is not valid"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ El usuario que intentas usar no es válido, por favor usa otro.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                    }
                    // Matched on the raw text alone, with no numeric check. There is no return, so
                    // the line continues.
                    if (data.RawMessage.Contains("Invalid nickname: Reserved for a network service"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ Nick reservador para los servicios de la red, por favor usa otro.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                    }
                    // Handles the not-enough-parameters reply. Before connection it ends the
                    // attempt in the same way as the nick rejections above.
                    if (data.Message.Contains("Not enough parameters.") && data.RawMessage.Contains(" 461 "))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⚠\uFE0F No hay suficientes parámetros.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isConnected)
                        {
                            form.conError = true;
                            form.Button4.Enabled = false;
                            form.irc.WriteLine("QUIT :" + form.tituloquit, Meebey.SmartIrc4net.Priority.Critical);
                            form.Button4.Enabled = true;
                        }
                        else
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                        return;
                    }
                    // The WHOIS fields below are stored in form fields. isReg is set only for one
                    // of three exact texts, compared ignoring case, and it is not cleared here.
                    if (data.RawMessage.Contains(" 307 " + form.nick))
                    {
                        if (Operators.CompareString(data.Message, "es un nick registrado", true) == 0 || Operators.CompareString(data.Message, "Tiene el nick Registrado y Protegido", true) == 0 || Operators.CompareString(data.Message, "is a registered nick", true) == 0)
                        {
                            form.isReg = " [Registrado]";
                        }
                    }
                    // Channels keeps the channel list text exactly as the server sent it.
                    if (data.RawMessage.Contains(" 319 " + form.nick))
                    {
                        form.Channels = data.Message.ToString();
                    }
                    // Handles the idle reply: idleParts[4] is the idle time in seconds and
                    // idleParts[5] is the sign-on time in Unix seconds. An "h" part appears only
                    // when the hours are non-zero, and a minutes part appears whenever hours or
                    // minutes are non-zero. So 3725 gives "1h 2min 5seg", 3605 gives "1h 0min
                    // 5seg", 65 gives "1min 5seg" and 7 gives "7seg". The sign-on time is
                    // converted to local time before it is stored as text.
                    if (data.RawMessage.Contains(" 317 " + form.nick))
                    {
                        string[] idleParts = data.RawMessage.Split(new char[1] { ' ' });
                        TimeSpan idle = TimeSpan.FromSeconds(Conversions.ToDouble(idleParts[4]));
                        form.timeoutput = "";
                        if (idle.Hours > 0)
                        {
                            form.timeoutput += $"{idle.Hours}h ";
                        }
                        if (idle.Minutes > 0 || idle.Hours > 0)
                        {
                            form.timeoutput += $"{idle.Minutes}min ";
                        }
                        form.timeoutput += $"{idle.Seconds}seg";
                        DateTime signOn = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(idleParts[5])).LocalDateTime;
                        form.tiempo = Conversions.ToString(signOn);
                    }
                    // A server line whose text starts with "Chat" becomes serverNum with a " - "
                    // prefix and ends processing. Any other text is tried as an exact invariant
                    // "ddd MMM dd yyyy HH:mm:ss" date. If that parse succeeds, the date is
                    // re-rendered with Spanish day and month names and title-cased by the current
                    // culture. Text in any other shape is kept as it is, with the " (sin formato
                    // reconocido)" suffix.
                    if (data.RawMessage.Contains(" 312 " + form.nick))
                    {
                        if (data.Message.StartsWith("Chat"))
                        {
                            form.serverNum = " - " + data.Message;
                            return;
                        }
                        if (DateTime.TryParseExact(data.Message, "ddd MMM dd yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var lastSeen))
                        {
                            string formatted = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(lastSeen.ToString("ddd dd MMM yyyy HH:mm:ss", new CultureInfo("es-ES")));
                            form.lastdate = formatted + " 🗓\uFE0F ";
                        }
                        else
                        {
                            form.lastdate = data.Message + " (sin formato reconocido)";
                        }
                    }
                    else if (data.RawMessage.Contains(" 406 " + form.nick) && data.Message.Contains("There was no such nickname"))
                    {
                        form.lastdate = "Sin actividad registrada";
                    }
                    // Before registration completes, every line that gets this far is echoed to
                    // the status box. Until useDataMessage is set, the raw line is used and only
                    // the text after the first occurrence of the nick is kept; with nick "me",
                    // ":srv 001 me :Welcome" shows ":Welcome". A raw line without the nick shows
                    // an empty line. Once useDataMessage is set, the trimmed Message is shown
                    // instead. Nothing is echoed once First, stopRaw or conError is set.
                    if (!form.isConnected)
                    {
                        string source = form.useDataMessage ? data.Message : data.RawMessage;
                        int nickIndex = source.IndexOf(form.nick);
                        string shown = "";
                        if (form.useDataMessage)
                        {
                            shown = source.Trim();
                        }
                        else if (nickIndex >= 0)
                        {
                            // If the nick ends the line, nickIndex equals the length and the empty
                            // string is used, so Substring is never called out of range.
                            nickIndex = checked(nickIndex + form.nick.Length);
                            shown = nickIndex < source.Length ? source.Substring(nickIndex).Trim() : "";
                        }
                        if (!form.First && !form.stopRaw && !form.conError)
                        {
                            form.DecodeAndDisplayColors(shown + "\r\n", form.StatusTextBox, null, form.TabControl1);
                        }
                    }
                    // For a closing-link notice, clossing is true only while the display call
                    // runs, and processing stops.
                    if (data.Message.StartsWith("Closing link"))
                    {
                        form.clossing = true;
                        string time = DateTime.Now.ToString("HH:mm");
                        form.DecodeAndDisplayColors("\r\n" + time + " - " + data.Message + "\r\n", form.StatusTextBox, null, form.TabControl1);
                        form.clossing = false;
                        return;
                    }
                    // Finishes registration. It is triggered by any text containing "End of", the
                    // missing-MOTD text or the services text checked here, but only while First is
                    // clear. First is set at the end of the block, so later "End of" lines skip it
                    // and fall through. Server-specific user modes are requested, and the input
                    // box is created.
                    if (data.Message.Contains("End of") || data.Message.Contains("MOTD File is missing") || data.Message.Contains("no facilite esos datos a NADIE."))
                    {
                        if (!form.First)
                        {
                            form.LabelLag.Visible = true;
                            if (form.server.ToLower().Contains("chateamos.org"))
                            {
                                form.irc.WriteLine("WHO " + form.nick);
                                if (form.imReg)
                                {
                                    form.irc.RfcMode(form.nick, "+ni");
                                }
                            }
                            else if (form.server.ToLower().Contains("hispano"))
                            {
                                form.irc.RfcMode(form.nick, "+ni");
                            }
                            else if (form.server.ToLower().Contains("chatzona"))
                            {
                                form.irc.RfcMode(form.nick, "+I");
                            }
                            // From here on, the pre-connection echo above shows Message instead of
                            // the raw line.
                            form.useDataMessage = true;
                            form.ToolStripDropDownButton1.Enabled = true;
                            form.CreateInputStatus();
                            form.StatusTextBox.Dock = DockStyle.None;
                            form.StatusTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            form.StatusTextBox.Location = new Point(0, 0);
                            RichTextBox statusTextBox = form.StatusTextBox;
                            Size clientSize = form.TabPage1.ClientSize;
                            int width = clientSize.Width;
                            clientSize = form.TabPage1.ClientSize;
                            // The status box is undocked and sized to the tab's client area minus
                            // the height of the input box. For example, a tab 400 pixels high and
                            // an input box 20 pixels high give a status box 380 pixels high.
                            statusTextBox.Size = new Size(width, checked(clientSize.Height - form.TextBox1.Height));
                            // The rejoin hint is offered when saved channels exist, except on
                            // chatzona.org, where the verification branch offers it instead.
                            if (!string.IsNullOrWhiteSpace(global::Mini_CalreRel.My.MySettingsProperty.Settings.Channels) && !form.server.ToLower().Contains("chatzona.org"))
                            {
                                form.AppendText(form.StatusTextBox, "\r\n➤ Presiona ", Color.Black, false, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, "F3", Color.Black, true, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, " o ", Color.Black, false, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, "F9", Color.Black, true, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, " para ingresar directamente en los canales de la última sesión.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                                form.ZonaReJoin = true;
                            }
                            // The connection is marked up and Timer1 starts. The current nick, the
                            // server text from ComboBox1 and, when RemPass is set, the password
                            // are saved to settings before the operator and ignore lists are
                            // loaded.
                            form.isConnected = true;
                            form.Timer1.Enabled = true;
                            form.Timer1.Start();
                            form.conError = true;
                            global::Mini_CalreRel.My.MySettingsProperty.Settings.FirstNick = form.nick;
                            global::Mini_CalreRel.My.MySettingsProperty.Settings.IRCServer = form.ComboBox1.Text;
                            new frmpass();
                            if (global::Mini_CalreRel.My.MySettingsProperty.Settings.RemPass)
                            {
                                global::Mini_CalreRel.My.MySettingsProperty.Settings.Password = form.pass;
                            }
                            global::Mini_CalreRel.My.MySettingsProperty.Settings.Save();
                            form.LoadIRCopLists();
                            form.LoadIgnoreLists();
                            form.First = true;
                            return;
                        }
                    }
                    // Unknown-command errors are reported in red only while rawResponse is set,
                    // whether they arrive as 482 or as 421 with that text.
                    if (data.RawMessage.Contains(" 482 " + form.nick) && data.Message.Contains("Unknown command") && form.rawResponse)
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "⚠\uFE0F [ERROR] Comando desconocido.\r\n", Color.Crimson, false, null, false, form.TabControl1, false);
                        return;
                    }
                    // Channel-full errors are reported from either numeric when the English text
                    // matches, and each one ends processing.
                    if (data.RawMessage.Contains(" 471 " + form.nick) && data.Message.Contains("Cannot join channel (channel is full)"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "⛔ No te puedes unir al canal (el canal está lleno)\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        return;
                    }
                    if (data.RawMessage.Contains(" 496 " + form.nick) && data.Message.Contains("Cannot join channel (channel is full)"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "⛔ No te puedes unir al canal (el canal está lleno)\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        return;
                    }
                    if (data.RawMessage.Contains(" 421 " + form.nick) && data.Message.Contains("Unknown command") && form.rawResponse)
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "⚠\uFE0F [ERROR] Comando desconocido.\r\n", Color.Crimson, false, null, false, form.TabControl1, false);
                        return;
                    }
                    // Handles the channel modes reply, matched against irc.Nickname rather than
                    // nick. parts[3] is the channel and parts[4] is the mode string, with a
                    // leading ":" removed. A channel not yet in channelModes is stored wrapped in
                    // brackets, so ":+nt" becomes "[+nt]"; a channel already present is given the
                    // bare "+nt". getingModes is cleared, so later 403 replies are reported again.
                    // The branch returns even when the line has fewer than five fields.
                    if (data.RawMessage.Contains(" 324 " + form.irc.Nickname))
                    {
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        if (parts.Length >= 5)
                        {
                            string channel = parts[3];
                            string modes = parts[4];
                            if (!string.IsNullOrEmpty(modes) && modes.StartsWith(":"))
                            {
                                modes = modes.Substring(1);
                            }
                            if (form.channelModes.ContainsKey(channel))
                            {
                                form.channelModes[channel] = modes;
                            }
                            else
                            {
                                form.channelModes.Add(channel, "[" + modes + "]");
                            }
                            form.getingModes = false;
                        }
                        return;
                    }
                    // A message containing "end" in any letter case passes this test while
                    // rawResponse is set, as does any "Topic puesto por" text. It stops the
                    // raw-response timer, resets the list captures, ends channel-info mode and
                    // marks the session connected.
                    if ((form.rawResponse && data.Message.IndexOf("end", StringComparison.OrdinalIgnoreCase) >= 0) || data.Message.Contains("Topic puesto por"))
                    {
                        form.rawResponseTimer.Stop();
                        form.ResetCapturas();
                        form.isChanInfo = false;
                        form.noChan = true;
                        form.isConnected = true;
                    }
                    // Handles pending command output. Unrelated traffic ends the capture: channel
                    // messages, and raw lines containing KICK, PONG, MODE, NICK, QUIT or a host
                    // change, as well as texts starting with "#" or equal to "Signed off". For
                    // these, the timer stops, the captures reset and info mode ends, but
                    // rawResponse itself is not changed here.
                    if (form.rawResponse)
                    {
                        if (data.Type == Meebey.SmartIrc4net.ReceiveType.ChannelMessage || data.RawMessage.Contains("KICK") || data.RawMessage.Contains("PONG") || data.Message.StartsWith("#") || Operators.CompareString(data.Message, "Signed off", true) == 0 || data.RawMessage.Contains("MODE") || data.RawMessage.Contains("NICK") || data.RawMessage.Contains("QUIT") || data.RawMessage.Contains("is now your displayed host"))
                        {
                            form.rawResponseTimer.Stop();
                            form.ResetCapturas();
                            form.isChanInfo = false;
                            form.noChan = true;
                            return;
                        }
                        // Lines that start with "[ERROR]", either at the very start or after the
                        // first two characters, get a red warning sign; "ab[ERROR] x" matches
                        // through its tail "[ERROR] x". A text of one or two characters has an
                        // empty tail. All other lines are echoed with clossing set for the
                        // duration of the call. Every path returns, so no check below sees a line
                        // while rawResponse is set.
                        string reply = data.Message;
                        string replyTail = "";
                        if (reply.Length >= 3)
                        {
                            replyTail = reply.Substring(2);
                        }
                        else
                        {
                            replyTail = "";
                        }
                        if (reply.TrimStart().StartsWith("[ERROR]") || replyTail.TrimStart().StartsWith("[ERROR]"))
                        {
                            string time = DateTime.Now.ToString("HH:mm");
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, "⚠\uFE0F ", Color.Crimson, false, null, false, form.TabControl1, false);
                            form.DecodeAndDisplayColors(reply + "\r\n", form.StatusTextBox, null, form.TabControl1);
                            return;
                        }
                        form.clossing = true;
                        form.DecodeAndDisplayColors(data.Message + "\r\n", form.StatusTextBox, null, form.TabControl1);
                        form.clossing = false;
                        return;
                    }
                    if (form.server.ToLower().Contains("chatzona"))
                    {
                        if (Operators.ConditionalCompareObjectEqual(form.getmaskzona, true, true) && data.RawMessage.Contains("MODE"))
                        {
                            string mask = Regex.Match(data.RawMessage, "@.*?\\.IP").Value;
                            form.myMask = mask;
                        }
                        form.getmaskzona = false;
                    }
                    // Handles the displayed-host reply. The host is the word right after the first
                    // occurrence of the nick in the raw line. With nick "me", ":srv 396 me host1
                    // :is now your displayed host" puts start just past "me " and end at the next
                    // space, so myMask becomes "host1". If no space follows, the rest of the line
                    // is taken.
                    if (data.RawMessage.Contains(" 396 " + form.nick) && data.Message.Contains("is now your displayed host"))
                    {
                        int start = checked(data.RawMessage.IndexOf(form.nick) + form.nick.Length + 1);
                        int end = data.RawMessage.IndexOf(" ", start);
                        if (end == -1)
                        {
                            end = data.RawMessage.Length;
                        }
                        form.myMask = data.RawMessage.Substring(start, checked(end - start));
                    }
                    // For our own WHOIS user line carrying the marker text checked here, parts[5]
                    // (the host field after the user name) becomes myMask.
                    if (data.RawMessage.Contains(" 311 " + form.nick) && data.Message.Contains("Mini-CalreRel[2.5]"))
                    {
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        form.myMask = parts[5];
                    }
                    // On that server, a WHO reply gives its host in parts[5]; lines with fewer
                    // than seven fields are ignored.
                    if (data.RawMessage.Contains(" 352 ") && form.server.ToLower().Contains("chateamos.org"))
                    {
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        if (parts.Length >= 7)
                        {
                            form.myMask = parts[5];
                        }
                    }
                    // On that server, notices that arrive before First is set are dropped
                    // entirely.
                    if (data.RawMessage.Contains("NOTICE") && !form.First && form.server.ToLower().Contains("chateamos.org"))
                    {
                        return;
                    }
                    // Handles the bot-verification prompt, once per verificacionMostrada flag. The
                    // button switches to disconnect, isConnected is forced true and showchan is
                    // cleared, so the settings block further down runs for this same line. There
                    // is no return.
                    if (data.Message.Contains("Necesitas verificar que no eres un bot") && !form.verificacionMostrada)
                    {
                        form.Button4.Text = "DESCONECTAR";
                        form.Button4.Enabled = true;
                        form.myToolTip.SetToolTip(form.Button4, "Desconectar del Servidor");
                        form.UpdateStatus("\r\n" + data.Message);
                        form.verificacionMostrada = true;
                        form.isConnected = true;
                        form.showchan = false;
                    }
                    // Detects that our own nick is registered, either from a WHOIS line naming the
                    // nick twice with one of two texts, or from a MODE line on the nick carrying
                    // "+r". imReg is set, "LISTCHANS" is sent as a private message to "NiCK", and
                    // processing returns.
                    if ((data.RawMessage.Contains(" 307 " + form.nick + " " + form.nick) && (Operators.CompareString(data.Message, "Tiene el nick Registrado y Protegido", true) == 0 || Operators.CompareString(data.Message, "es un nick registrado", true) == 0)) || (data.RawMessage.Contains("MODE " + form.nick) && data.Message.Contains("+r")))
                    {
                        form.imReg = true;
                        form.irc.SendMessage(Meebey.SmartIrc4net.SendType.Message, "NiCK", "LISTCHANS");
                        return;
                    }
                    // A "-r" mode on the nick clears imReg. A text carrying both "+r" and "-r" is
                    // taken by the branch above, which returns first.
                    if (data.RawMessage.Contains("MODE " + form.nick) && data.Message.Contains("-r"))
                    {
                        form.imReg = false;
                    }
                    if (form.server.ToLower().Contains("chateamos.org") && data.Message.Contains("Contraseña aceptada. Bienvenid@ a casa ;)"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        form.DecodeAndDisplayColors("\r\n" + time + " - " + data.Message + "\r\n", form.StatusTextBox, null, form.TabControl1);
                    }
                    // Starts a nick-info block from services: isChanInfo is set and noChan
                    // cleared, so the echo block below shows the private messages that follow.
                    if (data.Message.Contains("Información del nick") && data.RawMessage.Contains("PRIVMSG " + form.nick))
                    {
                        form.isChanInfo = true;
                        form.noChan = false;
                    }
                    // Handles the channel-info header. words[3] without its last character is the
                    // channel, so "Información del canal #sala:" gives "#sala". On chatzona.org,
                    // words[4] loses its first and last characters instead, so "[#sala]" becomes
                    // "#sala". Because isChanInfo is now set, the echo block below also prints the
                    // header line itself.
                    if ((data.Message.Contains("Información del canal") || data.Message.Contains("Información de canal") || data.Message.Contains("Informacion para el canal")) && data.RawMessage.Contains("PRIVMSG " + form.nick))
                    {
                        form.isChanInfo = true;
                        form.noChan = false;
                        string[] words = data.Message.Split(new char[1] { ' ' });
                        string channelName = words[3];
                        channelName = channelName.Substring(0, checked(channelName.Length - 1));
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ℹ\uFE0F Has solicitado información sobre el canal ", Color.Black, false, null, false, form.TabControl1, false);
                        if (form.server.ToLower().Contains("hispano"))
                        {
                            form.AppendText(form.StatusTextBox, channelName + "\r\n", Color.Black, true, null, false, null, false);
                        }
                        else if (form.server.ToLower().Contains("chatzona.org"))
                        {
                            string zonaChannel = words[4];
                            zonaChannel = zonaChannel.Substring(0, checked(zonaChannel.Length - 1));
                            zonaChannel = zonaChannel.Substring(1);
                            form.AppendText(form.StatusTextBox, zonaChannel.TrimStart() + "\r\n", Color.Black, true, null, false, form.TabControl1, false);
                        }
                        else if (form.server.ToLower().Contains("chateamos.org"))
                        {
                            form.DecodeAndDisplayColors(channelName + "\r\n", form.StatusTextBox, null, form.TabControl1);
                        }
                        if (!form.rawResponse)
                        {
                            form.AppendText(form.StatusTextBox, "\r\n", Color.Black, true, null, false, form.TabControl1, false);
                        }
                        form.TabControl1.SelectedIndex = 0;
                    }
                    // While an info block is open, each private message addressed to us is echoed
                    // to the status box. On that server, a "Último tópico:" line is passed through
                    // FixEncodingToUTF8 unless it already contains "ñ", then shown, and processing
                    // stops. The box is refreshed even when nothing was written. isChanInfo is
                    // cleared by the end checks earlier in this method.
                    if (form.isChanInfo)
                    {
                        if (!form.noChan && data.RawMessage.Contains(" PRIVMSG " + form.nick))
                        {
                            string infoLine = data.Message;
                            if (form.rawResponse)
                            {
                                string time = DateTime.Now.ToString("HH:mm");
                                infoLine = "\r\n" + time + " - " + infoLine;
                                form.rawResponse = false;
                            }
                            if (form.server.ToLower().Contains("chateamos.org") && data.Message.StartsWith("Último tópico:"))
                            {
                                string lastTopic = data.Message.Substring("Último tópico:".Length).Trim();
                                if (!lastTopic.Contains("ñ"))
                                {
                                    lastTopic = form.FixEncodingToUTF8(lastTopic);
                                }
                                form.DecodeAndDisplayColors("Último tópico: " + lastTopic + "\r\n", form.StatusTextBox, null, form.TabControl1);
                                return;
                            }
                            form.DecodeAndDisplayColors(infoLine + "\r\n", form.StatusTextBox, null, form.TabControl1);
                        }
                        form.StatusTextBox.Refresh();
                    }
                    // The headers of the three channel lists each switch on exactly one capture
                    // flag. Each header starts its capture only once, guarded by its own started
                    // flag, which is not cleared here.
                    if (data.RawMessage.Contains("PRIVMSG " + form.nick))
                    {
                        if (data.Message.Contains("Mostrando los canales de " + form.nick))
                        {
                            if (!form.isFundadorIniciado)
                            {
                                form.lisfound = true;
                                form.lissucc = false;
                                form.lisreg = false;
                                form.isFundadorIniciado = true;
                            }
                        }
                        else if (data.Message.Contains("Mostrando los canales en los que " + form.nick + " es sucesor:"))
                        {
                            if (!form.isSucesorIniciado)
                            {
                                form.lisfound = false;
                                form.lissucc = true;
                                form.lisreg = false;
                                form.isSucesorIniciado = true;
                            }
                        }
                        else if (data.Message.Contains("Mostrando los canales dónde " + form.nick + " tiene registro:") && !form.isRegistroIniciado)
                        {
                            form.lisfound = false;
                            form.lissucc = false;
                            form.lisreg = true;
                            form.isRegistroIniciado = true;
                        }
                    }
                    // Founder capture: each line is trimmed and lowercased. A blank line ends the
                    // capture through ResetCapturas. Lines that start with "#" are added once;
                    // other lines, including the header itself, are skipped.
                    if (form.lisfound)
                    {
                        string item = data.Message.Trim().ToLower();
                        if (string.IsNullOrWhiteSpace(item))
                        {
                            form.ResetCapturas();
                        }
                        else if (item.Trim().StartsWith("#") && !form.canalesFundador.Contains(item))
                        {
                            form.canalesFundador.Add(item);
                        }
                    }
                    // Successor capture works the same way, filling canalesSucesor.
                    if (form.lissucc)
                    {
                        string item = data.Message.Trim().ToLower();
                        if (string.IsNullOrWhiteSpace(item))
                        {
                            form.ResetCapturas();
                        }
                        else if (item.Trim().StartsWith("#") && !form.canalesSucesor.Contains(item))
                        {
                            form.canalesSucesor.Add(item);
                        }
                    }
                    // Registered-access capture keeps one level per channel, so "#Sala 300 ..."
                    // becomes canalesRegistro["#sala"] = 300.
                    if (form.lisreg)
                    {
                        string line = data.Message.ToLower();
                        if (string.IsNullOrWhiteSpace(line))
                        {
                            form.ResetCapturas();
                        }
                        else if (line.Trim().StartsWith("#"))
                        {
                            // RemoveEmptyEntries absorbs leading and repeated spaces. A line whose
                            // second field is not an integer is skipped, and a repeated channel
                            // overwrites its earlier level.
                            string[] fields = line.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (fields.Length >= 2)
                            {
                                string channel = fields[0].Trim().ToLower();
                                if (int.TryParse(fields[1].Trim(), out var level))
                                {
                                    form.canalesRegistro[channel] = level;
                                }
                            }
                        }
                    }
                    // Runs once each time showchan is cleared. It loads the saved text style and
                    // color. On chatzona it stops before the disconnect button is set up and
                    // JoinFirstChannelAfterConnect is started.
                    if (form.isConnected && !form.showchan)
                    {
                        form.showchan = true;
                        form.IsBold = global::Mini_CalreRel.My.MySettingsProperty.Settings.Blod;
                        form.IsItalic = global::Mini_CalreRel.My.MySettingsProperty.Settings.Italic;
                        form.IsUnderline = global::Mini_CalreRel.My.MySettingsProperty.Settings.Underline;
                        int txtColor = global::Mini_CalreRel.My.MySettingsProperty.Settings.TxtColor;
                        // The saved color index is turned into a Color through
                        // frmTxtColor.GetIRCColor, and the form keeps both the index and the
                        // resulting color.
                        form.selectedColor = global::Mini_CalreRel.My.MyProject.Forms.frmTxtColor.GetIRCColor(txtColor);
                        form.SelectedIRCColorCode = txtColor;
                        form.SelectedTextColor = form.selectedColor;
                        if (form.server.ToLower().Contains("chatzona.org"))
                        {
                            return;
                        }
                        form.Button4.Text = "DESCONECTAR";
                        form.Button4.Enabled = true;
                        form.myToolTip.SetToolTip(form.Button4, "Desconectar del Servidor");
                        // JoinFirstChannelAfterConnect runs on a thread-pool thread and is not
                        // awaited.
                        Task.Run(new Action(form.JoinFirstChannelAfterConnect));
                        form.TextBox1.Focus();
                    }
                    // Handles a USERHOST reply such as "nick1*=+u@host1". The part after "@" gives
                    // host "host1", and the mask "*!*@*host1" is added to usershosts. The part
                    // before "=", without its trailing "*", gives "nick1". If that equals
                    // pendingUserhostNick ignoring case, OpenQuery runs on the UI thread through
                    // Invoke.
                    if (data.ReplyCode == Meebey.SmartIrc4net.ReplyCode.UserHost || data.RawMessage.Contains(" 302 " + form.nick + " "))
                    {
                        string userhost = data.Message;
                        int atIndex = userhost.IndexOf('@');
                        if (atIndex > -1)
                        {
                            string host = userhost.Substring(checked(atIndex + 1));
                            string banMask = "*!*@*" + host;
                            form.usershosts.Add(banMask);
                        }
                        int equalsIndex = userhost.IndexOf('=');
                        if (equalsIndex > 0)
                        {
                            UserhostReplyClosure closure = new UserhostReplyClosure(null);
                            closure.Parent = Closure;
                            string replyNick = userhost.Substring(0, equalsIndex).Trim();
                            closure.Nick = replyNick.TrimEnd('*');
                            if (form.pendingUserhostNick != null && Operators.CompareString(closure.Nick, form.pendingUserhostNick.ToLowerInvariant(), true) == 0)
                            {
                                // pendingUserhostNick is cleared before the Invoke so that a
                                // second matching reply does not invoke OpenQuery again.
                                form.pendingUserhostNick = null;
                                form.Invoke(new UiCallback(closure.OpenQuery));
                            }
                        }
                        // Every USERHOST reply decrements whoisBatchCounter, and
                        // whoisCompletionSource is completed once the counter reaches zero or
                        // below. TrySetResult does nothing if the source has already completed.
                        form.whoisBatchCounter = checked(form.whoisBatchCounter - 1);
                        if (form.whoisBatchCounter <= 0 && form.whoisCompletionSource != null)
                        {
                            form.whoisCompletionSource.TrySetResult(true);
                        }
                        return;
                    }
                    // Away-on and away-off replies only pass their text to UpdateStatus.
                    if (data.RawMessage.Contains(" 306 " + form.nick) && data.Message.Contains("You have been marked as being away"))
                    {
                        form.UpdateStatus(data.Message);
                        return;
                    }
                    if (data.RawMessage.Contains(" 305 " + form.nick) && data.Message.Contains("You are no longer marked as being away"))
                    {
                        form.UpdateStatus(data.Message);
                        return;
                    }
                    // A missing-channel reply is silent while a mode request is pending
                    // (getingModes); otherwise it is reported in red.
                    if (data.RawMessage.Contains(" 403 " + form.nick) && data.Message.Contains("No such channel"))
                    {
                        if (form.getingModes)
                        {
                            return;
                        }
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "El canal no existe.\r\n", Color.Crimson, false, null, false, form.TabControl1, false);
                        return;
                    }
                    if (data.RawMessage.Contains(" 353 " + form.nick) && form.rawResponse)
                    {
                        _ = data.RawMessage.Split(new char[1] { ' ' })[4];
                        form.AppendText(form.StatusTextBox, "\r\n" + data.Message + "\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        return;
                    }
                    if (form.rawResponse && data.RawMessage.Contains(" 366 " + form.nick) && data.Message.Contains("End of /NAMES list."))
                    {
                        form.UpdateStatus(data.Message);
                        return;
                    }
                    // The server time reply is passed to UpdateStatus.
                    if (data.RawMessage.Contains(" 391 " + form.nick))
                    {
                        form.UpdateStatus("\r\n" + data.Message);
                        return;
                    }
                    // Handles the start of a listing, with either spacing of its header text. It
                    // clears receivedChannels; entries then set it again through the check near
                    // the top.
                    if (data.RawMessage.Contains(" 321 " + form.nick + " Channel :Users  Name") || data.RawMessage.Contains(" 321 " + form.nick + " Channel :Users Name"))
                    {
                        form.startlist = true;
                        form.receivedChannels = false;
                        return;
                    }
                    // Handles the topic setter and time. parts[3] is the channel, parts[4] is the
                    // setter, and Message holds the time in Unix seconds, kept in setAt as a date
                    // only. The "Puesto por" line and a separator close the topic header in that
                    // channel's box. joinname is cleared, so later names replies do not write
                    // another header.
                    if (data.RawMessage.Contains(" 333 " + form.nick))
                    {
                        string topicChannel = data.RawMessage.Split(new char[1] { ' ' })[3];
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        form.setBy = parts[4];
                        form.setAtUnix = data.Message;
                        DateTime setDate = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(form.setAtUnix)).DateTime;
                        form.setAt = Conversions.ToDate(setDate.ToLongDateString());
                        RichTextBox rtb = form.channelRichTextBoxes[topicChannel];
                        form.AppendText(rtb, "Puesto por: ", Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(rtb, form.setBy + " : " + Conversions.ToString(form.setAt), Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, "\r\n------------------------------------------------\r\n", Color.Black, false, form.currentFont, false, null, false);
                        form.joinname = false;
                        return;
                    }
                    // Handles a names reply after a join, while no topic-setter line has cleared
                    // joinname yet. The channel comes from GetActiveChannel, not from the reply.
                    // On that server, when a topic is stored, only the closing separator is
                    // written and the topic is cleared. Otherwise the channel is recorded as "Sin
                    // topic", and a full header is written with SelectionCharOffset raising the
                    // text by 5 pixels.
                    if (data.RawMessage.Contains(" 353 " + form.nick) && form.joinname)
                    {
                        string activeChannel = form.GetActiveChannel();
                        RichTextBox richTextBox = form.channelRichTextBoxes[activeChannel];
                        if (form.server.ToLower().Contains("chateamos.org") && !string.IsNullOrWhiteSpace(form.topic))
                        {
                            form.joinname = false;
                            form.AppendText(richTextBox, "------------------------------------------------\r\n", Color.Black, false, form.currentFont, false, null, false);
                            form.topic = null;
                            return;
                        }
                        form.channelTopics[activeChannel] = "Sin topic";
                        richTextBox.SelectionCharOffset = 5;
                        form.AppendText(richTextBox, "------------------------------------------------\r\n", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(richTextBox, "Canal: ", Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(richTextBox, activeChannel + "\r\n", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(richTextBox, "Topic: ", Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(richTextBox, form.channelTopics[activeChannel] + "\r\n", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(richTextBox, "------------------------------------------------\r\n", Color.Black, false, form.currentFont, false, null, false);
                        form.joinname = false;
                    }
                    // Handles the end of a listing. If entries were received, the open
                    // channel-list window gets the count in its title and is sorted on column 1 in
                    // descending order through a listchan comparer. If none were received, a retry
                    // hint is shown and the status tab is selected. startlist is cleared in both
                    // cases.
                    if (form.startlist)
                    {
                        if ((data.RawMessage.Contains(" 323 " + form.nick) && data.Message.Contains("End of channel list")) || data.Message.Contains("End of /LIST"))
                        {
                            string time = DateTime.Now.ToString("HH:mm");
                            if (form.receivedChannels)
                            {
                                form.AppendText(form.StatusTextBox, "\r\n" + time + " - 🧾 La ", Color.Black, false, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, "Lista de Canales", Color.Black, true, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, " ha sido recibida correctamente.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                                listchan listForm = System.Windows.Forms.Application.OpenForms.OfType<listchan>().FirstOrDefault();
                                int count = listForm.ListView1.Items.Count;
                                listForm.Text = "Mini-CalreRel - Lista de Canales [" + count.ToString() + "]";
                                listForm.ListView1.ListViewItemSorter = new listchan(1, SortOrder.Descending);
                                listForm.ListView1.Sort();
                            }
                            else
                            {
                                form.AppendText(form.StatusTextBox, "\r\n" + time + " - 🧾 La ", Color.Black, false, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, "Lista de Canales", Color.Black, true, null, false, form.TabControl1, false);
                                form.AppendText(form.StatusTextBox, " aún no está disponible. Inténtalo nuevamente en unos segundos.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                                form.TabControl1.SelectedIndex = 0;
                            }
                            form.startlist = false;
                        }
                    }
                    // For the access-level header, its words are kept, and word 6 (lowercased)
                    // becomes the channel key for later lines.
                    if (data.Message.Contains("Configuración de niveles para el canal"))
                    {
                        form.AccChanel = data.Message.Split(new char[1] { ' ' });
                        form.isAccessListActive = true;
                    }
                    // While isAccessListActive is set, every Message is scanned for "OPDEOP" after
                    // its first character. The field after it, such as 100 in "  OPDEOP   100",
                    // becomes that channel's auto-op level. A failed parse still writes 0 into
                    // LVLAutoOP through the out argument, but leaves the map unchanged.
                    if (form.isAccessListActive)
                    {
                        string[] lines = data.Message.Split(new string[1] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        string key = form.AccChanel[6].ToLower();
                        foreach (string line in lines)
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                int opIndex = line.IndexOf("OPDEOP");
                                if (opIndex > 0 && int.TryParse(line.Substring(opIndex).Trim().Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1), out form.LVLAutoOP))
                                {
                                    form.nivelAutoOPPorCanal[key] = form.LVLAutoOP;
                                }
                            }
                        }
                    }
                    // Notices addressed to us are echoed with a sender prefix when the raw line
                    // contains "!". For example, ":nick1!u@host1 NOTICE me :hola" is cut before
                    // the "!", and its first word ":nick1" loses any "@" and the ":", so the
                    // output is "nick1: hola". Without a "!", only the text is shown, except for
                    // the bot-verification text. Lines containing "chathispano" are shown without
                    // a sender.
                    if (data.RawMessage.Contains("NOTICE " + form.nick))
                    {
                        string rawNotice = data.RawMessage;
                        if (!rawNotice.Contains("chathispano"))
                        {
                            int bangIndex = rawNotice.IndexOf("!");
                            if (bangIndex >= 0)
                            {
                                string[] prefix = rawNotice.Substring(0, bangIndex).Split(new char[1] { ' ' });
                                if (prefix.Length > 0)
                                {
                                    string sender = prefix[0];
                                    sender = sender.TrimStart('@');
                                    if (sender.StartsWith(":"))
                                    {
                                        sender = sender.Substring(1);
                                    }
                                    form.DecodeAndDisplayColors(sender + ": " + data.Message + "\r\n", form.StatusTextBox, null, form.TabControl1);
                                }
                            }
                            else if (!data.Message.Contains("Necesitas verificar que no eres un bot"))
                            {
                                form.DecodeAndDisplayColors(data.Message + "\r\n", form.StatusTextBox, null, form.TabControl1);
                            }
                        }
                        else
                        {
                            form.DecodeAndDisplayColors(data.Message + "\r\n", form.StatusTextBox, null, form.TabControl1);
                        }
                    }
                    // Handles a bad channel key. If boolpass is set, the key just sent was wrong:
                    // that is reported, boolpass is cleared, canJ is set and processing stops.
                    // Otherwise the +k notice is shown unless canJ is set, and outside a rejoin
                    // the user is asked for the key.
                    if (data.Message.Contains("Cannot join channel (incorrect channel key)") && data.RawMessage.Contains(" 475 " + form.nick))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        string target = parts[3];
                        if (form.boolpass && data.RawMessage.Contains(" 475 " + form.nick) && data.Message.Contains("Cannot join channel (incorrect channel key)"))
                        {
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - 🔑 Contraseña incorrecta para el canal ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, target + " 🔒\r\n", Color.Black, true, null, false, form.TabControl1, false);
                            form.StatusTextBox.Refresh();
                            form.boolpass = false;
                            form.canJ = true;
                            return;
                        }
                        if (!form.canJ)
                        {
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - 🔒 No puedes entrar en el canal ", Color.Black, false, null, false, null, false);
                            form.AppendText(form.StatusTextBox, target, Color.Black, true, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, " porque tiene contraseña 🔑 [+k].\r\n", Color.Black, false, null, false, form.TabControl1, false);
                            form.TabControl1.SelectedIndex = 0;
                        }
                        if (form.isRejoin)
                        {
                            return;
                        }
                        // The channel-list window is taken off TopMost while the InputBox is open
                        // and put back afterwards. A blank answer clears canJ and sends nothing.
                        listchan listForm = System.Windows.Forms.Application.OpenForms.OfType<listchan>().FirstOrDefault();
                        if (listForm != null)
                        {
                            listForm.TopMost = false;
                        }
                        string channelKey = Interaction.InputBox("Introduce la contraseña del canal " + target + ":", "Unirse al Canal con contraseña");
                        if (string.IsNullOrWhiteSpace(channelKey))
                        {
                            form.canJ = false;
                            if (listForm != null)
                            {
                                listForm.TopMost = true;
                            }
                            return;
                        }
                        // The join is retried on the channel parsed from this reply.
                        form.irc.RfcJoin(target, channelKey);
                        // boolpass marks that a key was sent, so the next 475 reply is reported as
                        // a wrong key.
                        form.boolpass = true;
                        if (listForm != null)
                        {
                            listForm.TopMost = true;
                        }
                    }
                    // Handles invite-only. The channel is the first raw word starting with "#",
                    // with one trailing ":" removed, so "#sala:" gives "#sala"; if there is none,
                    // it is the empty string. canJ is set and then cleared within the branch,
                    // which leaves it false.
                    if (data.Message.Contains("Cannot join channel (invite only)") && data.RawMessage.Contains(" 473 " + form.nick))
                    {
                        form.canJ = true;
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        string channel = "";
                        foreach (string part in parts)
                        {
                            if (part.StartsWith("#"))
                            {
                                channel = part;
                                if (!channel.EndsWith(":"))
                                {
                                    break;
                                }
                                channel = channel.Substring(0, checked(channel.Length - 1));
                                break;
                            }
                        }
                        form.canJ = false;
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No puedes entrar en el canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " porque es solo para invitados 🏷\uFE0F [+i].\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        form.TabControl1.SelectedIndex = 0;
                    }
                    // Handles an unban of someone not banned. The user is the selected entry in
                    // the active channel's list box, with one leading "@", "+" or "%" dropped, so
                    // "@nick1" shows as "nick1".
                    if (data.Message.Contains("Channel ban list does not contain ") && data.RawMessage.Contains(" 698 " + form.nick))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string activeChannel = form.GetActiveChannel();
                        string user = form.channelListBoxes[activeChannel].SelectedItem.ToString();
                        if (user.StartsWith("@") || user.StartsWith("+") || user.StartsWith("%"))
                        {
                            user = user.Substring(1);
                        }
                        RichTextBox rtb = form.channelRichTextBoxes[activeChannel];
                        form.AppendText(rtb, time + "             *** El usuario ", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, user, Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(rtb, " no consta como baneado. Intentalo desde la ", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, "Lista de Baneos", Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(rtb, " del canal.\r\n", Color.Black, false, form.currentFont, false, null, false);
                    }
                    // Handles a cannot-send reply. The channel is parts[3], and only the banned
                    // and moderated texts are written, without a line break, into that channel's
                    // box.
                    if (data.RawMessage.Contains(" 404 " + form.nick))
                    {
                        string channel = data.RawMessage.Split(new char[1] { ' ' })[3];
                        string time = DateTime.Now.ToString("HH:mm");
                        RichTextBox rtb = form.channelRichTextBoxes[channel];
                        if (data.Message.Contains("You cannot send messages to this channel whilst banned"))
                        {
                            form.AppendText(rtb, time + "             *** No puedes enviar mensajes a este canal mientras estés baneado.", Color.Black, false, form.currentFont, false, null, false);
                        }
                        else if (data.Message.Contains("You cannot send messages to this channel whilst the +m (moderated) mode is set"))
                        {
                            form.AppendText(rtb, time + "             *** No puedes enviar mensajes a este canal porque tiene el modo +m (moderado)", Color.Black, false, form.currentFont, false, null, false);
                        }
                    }
                    // Handles a ban from a channel. The channel is parsed as in the invite-only
                    // case, and CloseChannel is called with it before the notice is written.
                    if (data.Message.Contains("Cannot join channel") && data.RawMessage.Contains(" 474 " + form.nick))
                    {
                        form.canJ = true;
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        string channel = "";
                        foreach (string part in parts)
                        {
                            if (part.StartsWith("#"))
                            {
                                channel = part;
                                if (!channel.EndsWith(":"))
                                {
                                    break;
                                }
                                channel = channel.Substring(0, checked(channel.Length - 1));
                                break;
                            }
                        }
                        form.CloseChannel(channel);
                        form.canJ = false;
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No puedes entrar en el canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " porque estás baneado ☠\uFE0F [+b].\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        form.TabControl1.SelectedIndex = 0;
                    }
                    // Handles the services reply that no bans affect us: word 7 of the text names
                    // the channel whose box and selected list entry are used. A text that ends
                    // with that phrase followed by a space also satisfies the later check on the
                    // same words, so both notes are written for one line.
                    if (data.RawMessage.Contains(" PRIVMSG " + form.nick) && data.Message.Contains("No hay bans que te afecten en"))
                    {
                        string channel = data.Message.Split(new char[1] { ' ' })[7];
                        string time = DateTime.Now.ToString("HH:mm");
                        RichTextBox rtb = form.channelRichTextBoxes[channel];
                        string user = form.channelListBoxes[channel].SelectedItem.ToString();
                        if (user.StartsWith("@") || user.StartsWith("+") || user.StartsWith("%"))
                        {
                            user = user.Substring(1);
                        }
                        form.AppendText(rtb, time + "             *** No hay baneos que afecten al usuario ", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, user, Color.Black, true, form.currentFont, false, null, false);
                    }
                    // A ban that is already present is reported with the selected user of the
                    // active channel, with its prefix stripped.
                    if (data.RawMessage.Contains(" 697 " + form.nick) && data.Message.Contains("Channel ban list already contains "))
                    {
                        string activeChannel = form.GetActiveChannel();
                        string user = form.channelListBoxes[activeChannel].SelectedItem.ToString();
                        if (user.StartsWith("@") || user.StartsWith("+") || user.StartsWith("%"))
                        {
                            user = user.Substring(1);
                        }
                        string time = DateTime.Now.ToString("HH:mm");
                        RichTextBox rtb = form.channelRichTextBoxes[activeChannel];
                        form.AppendText(rtb, time + "             *** El usuario ", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, user, Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(rtb, " ya tiene un baneo en este canal.\r\n", Color.Black, false, form.currentFont, false, null, false);
                    }
                    if (data.RawMessage.Contains(" PRIVMSG " + form.nick) && data.Message.Contains("No hay bans que te afecten en "))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string activeChannel = form.GetActiveChannel();
                        RichTextBox rtb = form.channelRichTextBoxes[activeChannel];
                        // The reply names no user: "te" is our own nick.
                        form.AppendText(rtb, "\r\n" + time + "             *** No ha sido posible desbanear al usuario ", Color.Black, false, form.currentFont, false, null, false);
                        form.AppendText(rtb, form.nick, Color.Black, true, form.currentFont, false, null, false);
                        form.AppendText(rtb, " Intentalo desde la Lista de Baneos del canal.\r\n", Color.Black, false, form.currentFont, false, null, false);
                    }
                    // For a user-already-on-channel reply, parts[3] is the user and parts[4] is
                    // the channel.
                    if (data.RawMessage.Contains(" 443 " + form.nick) && data.Message.Contains("is already on channel"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        if (parts.Length >= 4)
                        {
                            string user = parts[3];
                            string channel = parts[4];
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - El usuario ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, user, Color.Black, true, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, " ya está dentro del canal ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, channel + "\r\n", Color.Black, true, null, false, form.TabControl1, false);
                        }
                    }
                    // For an invite confirmation, the channel comes from Message and the invited
                    // user from parts[3].
                    if (data.RawMessage.Contains(" 341 " + form.nick) && data.Message.StartsWith("#"))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string channel = data.Message.ToString();
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        if (parts.Length >= 4)
                        {
                            string user = parts[3];
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - 🏷\uFE0F Has invitado al usuario ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, user, Color.Black, true, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, " al canal ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, channel + "\r\n", Color.Black, true, null, false, form.TabControl1, false);
                        }
                    }
                    // Handles a nick change blocked by a channel, which is word 5 of the raw line.
                    // Only the +N and banned texts are written, but any " 447 " line selects the
                    // status tab and ends processing. The next check therefore only sees "447 "
                    // lines without a leading space.
                    if (data.RawMessage.Contains(" 447 " + form.nick))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string channel = data.RawMessage.Split(new char[1] { ' ' })[5];
                        if (data.Message.Contains("Can't change nickname while on ") && data.Message.Contains("(+N is set)"))
                        {
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No es posible cambiar el nick mientras estés dentro del canal ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, " porque tiene puedo el modo [+N]\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        }
                        else if (data.Message.Contains("Cannot change nickname while on ") && data.Message.Contains("(you're banned)"))
                        {
                            form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No es posible cambiar el nick mientras estés dentro del canal ", Color.Black, false, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                            form.AppendText(form.StatusTextBox, " porque estás baneado ☠\uFE0F [+b]\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        }
                        form.TabControl1.SelectedIndex = 0;
                        return;
                    }
                    // Here the channel is the first word of the text that starts with "#", or
                    // empty if there is none.
                    if (data.Message.Contains("Can't change nickname while on") && data.RawMessage.Contains("447 " + form.nick))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string[] words = data.Message.Split(new char[1] { ' ' });
                        string channel = "";
                        foreach (string word in words)
                        {
                            if (word.StartsWith("#"))
                            {
                                channel = word;
                                break;
                            }
                        }
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No es posible cambiar el nick mientras estés dentro del canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " [+N].\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        form.TabControl1.SelectedIndex = 0;
                        return;
                    }
                    // For a no-such-nick reply, when a private chat window exists for parts[3],
                    // the notice goes into that window and the window is brought forward;
                    // otherwise nothing is shown.
                    if (data.Message.Contains("No such nick") && data.RawMessage.Contains(" 401 " + form.nick))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        if (parts.Length > 3)
                        {
                            string user = parts[3];
                            if (form.privateChatForms.ContainsKey(user))
                            {
                                form.AppendText(form.privateChatForms[user].RichTextBox1, time + "             *** El usuario ", Color.Black, false, null, false, form.TabControl1, false);
                                form.AppendText(form.privateChatForms[user].RichTextBox1, user, Color.Black, true, null, false, form.TabControl1, false);
                                form.AppendText(form.privateChatForms[user].RichTextBox1, " no se encuentra conectado.\r\n", Color.Black, false, null, false, form.TabControl1, false);
                                form.privateChatForms[user].BringToFront();
                            }
                        }
                    }
                    // Handles a registered-only channel the same way as the channel ban, except
                    // that the channel may end with ":" or ".", which is removed, so "#sala."
                    // gives "#sala".
                    if (data.Message.Contains("Necesitas un nick registrado para entrar en el canal") && data.RawMessage.Contains("477 " + form.nick))
                    {
                        form.canJ = true;
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        string channel = "";
                        foreach (string part in parts)
                        {
                            if (part.StartsWith("#"))
                            {
                                channel = part;
                                if (!(channel.EndsWith(":") || channel.EndsWith(".")))
                                {
                                    break;
                                }
                                channel = channel.Substring(0, checked(channel.Length - 1));
                                break;
                            }
                        }
                        form.CloseChannel(channel);
                        form.canJ = false;
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ Necesitas un nick registrado para entrar en el canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " [+R].\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        form.TabControl1.SelectedIndex = 0;
                        return;
                    }
                    // For the unwelcome text, word 5 of the text is shown as the channel. There is
                    // no return, so a line that also carries the auto-kick text gets both notices.
                    if (data.Message.Contains("No eres bienvenido al canal") && data.RawMessage.Contains(" 496 " + form.nick))
                    {
                        string time = DateTime.Now.ToString("HH:mm");
                        string[] words = data.Message.Split(new char[1] { ' ' });
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No eres bienvenido al canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, words[5] + "\r\n", Color.Black, true, null, false, form.TabControl1, false);
                    }
                    // Handles an auto-kick. Word 7 of the text names who set it; surrounding
                    // brackets are removed, so "[nick1]" gives "nick1". The channel is parsed from
                    // the raw line as in the invite-only case and closed, and the status tab is
                    // selected only outside a rejoin.
                    if (data.Message.Contains("No puedes entrar en el canal") && data.RawMessage.Contains(" 496 " + form.nick))
                    {
                        form.canJ = true;
                        string[] parts = data.RawMessage.Split(new char[1] { ' ' });
                        string[] words = data.Message.Split(new char[1] { ' ' });
                        string channel = "";
                        if (words[7].StartsWith("[") && words[7].EndsWith("]"))
                        {
                            words[7] = words[7].Substring(1, checked(words[7].Length - 2));
                        }
                        foreach (string part in parts)
                        {
                            if (part.StartsWith("#"))
                            {
                                channel = part;
                                if (!channel.EndsWith(":"))
                                {
                                    break;
                                }
                                channel = channel.Substring(0, checked(channel.Length - 1));
                                break;
                            }
                        }
                        form.CloseChannel(channel);
                        form.canJ = false;
                        string time = DateTime.Now.ToString("HH:mm");
                        form.AppendText(form.StatusTextBox, "\r\n" + time + " - ⛔ No puedes entrar en el canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, channel, Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " porque tienes ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "🔥", Color.DarkRed, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " A-Kick ", Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "🔥", Color.DarkRed, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " (auto-kick). ", Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "Ante cualquier duda, puedes contactar con el autor del A-Kick: \"", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, words[7], Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "\", o con el fundador del canal, dejando un mensaje en su buzón usando MeMO (comando: /msg MeMO SEND nick mensaje). ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "También puedes hablar con un operador de la red acudiendo al canal ", Color.Black, false, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, "#opers_help", Color.Black, true, null, false, form.TabControl1, false);
                        form.AppendText(form.StatusTextBox, " (Doble clic 🖱\uFE0F para entrar).\r\n", Color.Black, false, null, false, form.TabControl1, false);
                        if (!form.isRejoin)
                        {
                            form.TabControl1.SelectedIndex = 0;
                        }
                    }
                }
            }
        }
    }
}
