/*
 * Parses each incoming IRC server line in one long method, df, and updates shared state on de, the
 * text boxes and the open forms to match. Each pattern is checked against both dd.Data.RawMessage,
 * the full line, and dd.Data.Message, its trailing text, mostly by substring, in a fixed order.
 * Several multi-line replies are followed across calls through flags on de: the channel LIST,
 * channel info, the founder, successor and registry listings, and the access levels. Many branches
 * return early, so the checks below them and the final echo do not run for that line. Until the
 * first-channel prompt sets First, lines that reach the end are echoed to the status box.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1
    {
        internal sealed partial class n
        {
        /// <summary>
        /// Handles one received line per call. The checks are independent ifs, so one line can
        /// trigger several of them, unless a branch returns first. The nick and connection errors
        /// near the end form a single if/else-if chain in which only the first match runs.
        /// </summary>
        internal void df()
        {
            // Local to this call, so it is null each time df starts. Only the password prompt in
            // the incorrect-key branch assigns it a value.
            string channelKey = default;
            // Lines carrying " 005 " addressed to our nick skip the whole body, including the
            // final echo, so they are never written to the status box.
            if (!(dd.Data.RawMessage.Contains(" 005 " + de.nick)))
            {
                // Si recibimos la respuesta con nuestros canales marcamos el comienzo para iniciar la captura de todos los datos y poder rellenar la lista de la ventana de Lister
                if ((dd.Data.RawMessage.Contains(" 321 " + de.nick + " Channel :Users Name")))
                {
                    // 321 marks the start of a LIST reply. receivedChannels is cleared so that the
                    // 323 branch can tell a list that had entries apart from an empty one.
                    de.startlist = true;
                    // Cleared on every new list, so a value left true by an earlier list can't
                    // mark this one as received.
                    de.receivedChannels = false;
                }

                // Si recibimos la respuesta con nuestros canales pero aún quedan canales hasta llegar al final marcamos que nos llegaron canales
                if ((de.startlist) && dd.Data.RawMessage.Contains(" 322 " + de.nick))
                {
                    // Set on any 322 line that arrives after a 321. The entries are only counted
                    // here as having arrived; nothing in this method adds them to the list.
                    de.receivedChannels = true;
                }

                // El servidor envió nuestros canales, capturamos el mensaje de finalización de la lista desde el código 323 y concluimos la recepción
                // Modificar el texto de la ventana de Lister con el número de canales recibidos e inicializar todo.
                if (de.startlist && dd.Data.RawMessage.Contains(" 323 " + de.nick) && dd.Data.Message.Contains("End of channel list"))
                {
                    // Formatted with the 24-hour pattern "HH:mm", so a quarter past nine at night
                    // prints as 21:15. The same two-line timestamp pattern is repeated in most
                    // branches below.
                    var now = DateTime.Now;
                    var hourMinuteString = now.ToString("HH:mm");
                    // True only when at least one 322 came after the 321, which means the list
                    // window has entries to count and sort.
                    if (de.receivedChannels)
                    {
                        de.UpdateStatus("\r\n" + hourMinuteString + " - Lista de canales recibida correctamente.");
                        // Takes the first open form of type listchan. Its title shows the number
                        // of rows currently in ListView1.
                        listchan openForm1 = Application.OpenForms.OfType<listchan>().FirstOrDefault();
                        openForm1.Text = "Mini-CalreRel 2.4 - Lista de canales [" + openForm1.ListView1.Items.Count + "]";
                        // A new listchan built with column 1 and Descending acts as the item
                        // comparer. Being assigned to ListViewItemSorter, it must implement
                        // IComparer. Sort() then reorders the rows once.
                        openForm1.ListView1.ListViewItemSorter = new Mini_CalreRel.listchan(1, System.Windows.Forms.SortOrder.Descending);
                        openForm1.ListView1.Sort();
                    }
                    else
                    {
                        // An empty list (a 323 with no 322 before it) is reported as a connection
                        // that is too recent. The view then goes back to the first tab and
                        // TabReset is called.
                        de.UpdateStatus("\r\n" + hourMinuteString + " - La lista de canales no está disponible porque la conexión se estableció recientemente. Por favor, inténtalo nuevamente en unos segundos.");
                        de.TabControl1.SelectedIndex = 0;
                        de.TabReset();
                    }

                    // Closes the list capture in both outcomes. The return keeps the "End of
                    // channel list" text from also reaching the login branch below, which matches
                    // any "End of".
                    de.startlist = false;
                    return;
                }

                // Si tenemos el mensaje final de autenticacion procedemos a marcar que estamos conectados y rellenamos el formulario de la ventana para elegir canal
                if (dd.Data.Message.Contains(("End of")) || dd.Data.Message.Contains("no facilite esos datos a NADIE."))
                {
                    // The branch above matches any message containing "End of" or the services'
                    // password notice. It acts only while First is false, which is the login
                    // phase. It sets user modes +ni, sends a WHOIS on our own nick and marks the
                    // session connected. It also switches the final echo to dd.Data.Message and
                    // saves the nick and the server combo text to settings. The return stops
                    // processing here, so the channel prompt below runs on the next line that
                    // arrives.
                    if (de.First == false)
                    {
                        de.irc.RfcMode(de.nick, "+ni");
                        de.irc.RfcWhois(de.nick);
                        de.useDataMessage = true;
                        de.conError = false;
                        de.Button4.Enabled = true;
                        de.Button4.Text = "DESCONECTAR";
                        de.ToolStripDropDownButton1.Enabled = true;
                        de.isConnected = true;
                        My.MySettingsProperty.Settings.FirstNick = de.nick;
                        My.MySettingsProperty.Settings.IRCServer = de.ComboBox1.Text;
                        My.MySettingsProperty.Settings.Save();
                        return;
                    }
                }


                // Runs once per session: on the first line after isConnected has been set while
                // First is still false. First is set before the modal dialog opens, so lines
                // handled during or after the dialog cannot enter this block again.
                if (de.isConnected == true && de.First == false)
                {
                    de.First = true;

                    if (!string.IsNullOrWhiteSpace(My.MySettingsProperty.Settings.Channels))
                    {
                        // The hint appears only when a saved channel list from a previous session
                        // exists in settings.
                        de.UpdateStatus("\r\nPresiona F1 para entrar en los canales de la última sesión.");
                    }

                    // ShowDialog blocks this call until the frmchan dialog closes. Its canal value
                    // is read afterwards.
                    My.MyProject.Forms.frmchan.ShowDialog();

                    string canalaentrar = My.MyProject.Forms.frmchan.canal;

                    // An empty or blank answer joins nothing. First is already true, so the prompt
                    // is not offered again.
                    if (string.IsNullOrWhiteSpace(canalaentrar))
                    {
                        return;
                    }

                    // Normalizes the typed channel. "chat libre" becomes "#chat libre", then the
                    // split keeps only "#chat". An input that already starts with "#" skips the
                    // prefix.
                    if ((canalaentrar.StartsWith("#") == false))
                    {
                        canalaentrar = "#" + canalaentrar;
                    }

                    canalaentrar = canalaentrar.Split(' ')[0];
                    // joinBancanal holds the first channel joined. The incorrect-key branch below
                    // joins this same stored name again with the entered password.
                    de.joinBancanal = canalaentrar;

                    My.MySettingsProperty.Settings.FirstChan = canalaentrar;
                    My.MySettingsProperty.Settings.Save();

                    // Sends JOIN only after the chosen channel has been saved as FirstChan.
                    de.irc.RfcJoin(de.joinBancanal);
                }

                // Si nick está registrado muestra sus canales
                if (dd.Data.RawMessage.Contains(" 307 " + de.nick + " " + de.nick) && string.Equals(dd.Data.Message ?? "", "es un nick registrado", StringComparison.CurrentCultureIgnoreCase) || dd.Data.RawMessage.Contains("MODE " + de.nick) && string.Equals(dd.Data.Message ?? "", "+rxT", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The condition above is evaluated as (307 about ourselves with the
                    // "registered nick" text) or (a MODE line on our nick whose text is "+rxT"),
                    // because && binds tighter than ||. Either way imReg is set and the text
                    // LISTCHANS is sent as a message to the target "NiCK". The replies to that
                    // message are captured by the listing blocks further down.
                    de.imReg = true;
                    de.irc.SendMessage(Meebey.SmartIrc4net.SendType.Message, "NiCK", "LISTCHANS");
                }

                // 319 is the WHOIS channels reply. Its trailing text, the space-separated channel
                // list, replaces de.Channels on every occurrence.
                if (dd.Data.RawMessage.Contains(" 319 " + de.nick) == true)
                {
                    de.Channels = dd.Data.Message.ToString();
                }

                // Evaluated as (a 307 line with the "registered nick" text) or (any line whose
                // text is exactly "Tiene el nick Registrado y Protegido", compared ignoring case).
                // The second case has no raw-line check.
                if (dd.Data.RawMessage.Contains(" 307 " + de.nick) && string.Equals(dd.Data.Message ?? "", "es un nick registrado", StringComparison.CurrentCultureIgnoreCase) || string.Equals(dd.Data.Message ?? "", "Tiene el nick Registrado y Protegido", StringComparison.CurrentCultureIgnoreCase))
                {
                    de.isReg = "Si";
                }

                // Capturamos la función info chan
                if (dd.Data.Message.Contains(("Información del canal")) && dd.Data.RawMessage.Contains(("PRIVMSG " + de.nick)))
                {
                    // Turns on the channel-info capture handled by the next block on this and
                    // later lines.
                    de.isChanInfo = true;
                    var mychann = dd.Data.Message.Split(' ')[3];
                    mychann = mychann.Substring(0, mychann.Length - 1);
                }

                // Active from the channel-info header until noChan is set. While it is active, any
                // line whose raw text lacks the services host name returns here, so no check below
                // it and no echo runs for that line.
                if (de.isChanInfo == true && de.noChan == false)
                {
                    if (!dd.Data.RawMessage.Contains("bots.chathispano.com"))
                    {
                        return;
                    }

                    // Any of these markers (a channel PRIVMSG, a ping timeout, a denial and so on)
                    // ends the capture by setting noChan, and drops the line. The | operators
                    // evaluate every Contains call, with no short-circuit.
                    if (dd.Data.RawMessage.Contains("PRIVMSG #") | dd.Data.Message.Contains("Mostrando los canales de") | dd.Data.RawMessage.Contains("Ping timeout") | dd.Data.RawMessage.Contains("Configuración de niveles para el canal") | dd.Data.Message.Contains(".virtual") | dd.Data.Message.Contains("Por favor, no repitas") | dd.Data.Message.Contains("Acceso denegado") | dd.Data.Message.Contains("Signed off"))
                    {
                        de.noChan = true;
                        return;
                    }

                    // Obtener mensajes de Nickserv
                    if (dd.Data.RawMessage.Contains(" PRIVMSG " + de.nick))
                    {
                        // Private messages to our nick from the services host are shown in the
                        // status box with their color codes decoded.
                        string mssg = dd.Data.Message;
                        // When rawResponse is set, the first reply gets a leading line break and
                        // timestamp. The flag is then cleared, so later lines of the same reply
                        // are shown without one.
                        if (de.rawResponse == true) // Si lo que recibimos es lo que escribimos, modificamos
                        {
                            var nowMssg = DateTime.Now;
                            var hourMinuteStrMssg = nowMssg.ToString("HH:mm");
                            mssg = "\r\n" + hourMinuteStrMssg + " - " + mssg;
                            de.rawResponse = false;
                        }
                        de.DecodeAndDisplayColors(mssg + "\r\n", de.StatusTextBox);
                    }
                }

                // NickInfo
                if (dd.Data.RawMessage.Contains(("PRIVMSG " + de.nick)) && string.Equals(dd.Data.Message ?? "", "Fin de la configuración.", StringComparison.CurrentCultureIgnoreCase) || dd.Data.Message.Contains("Mostrando los canales de") | dd.Data.Message.Contains(("Fin de la información del canal ")) | dd.Data.Message.Contains(("Configuración de niveles para el canal")))
                {
                    // Reached when the condition above is true: (a PRIVMSG to us whose text is
                    // exactly "Fin de la configuración.", ignoring case) or any of the three
                    // header or footer texts. The capture closes with isChanInfo false, noChan
                    // true and a call to TabReset.
                    de.isChanInfo = false;
                    de.noChan = true;
                    de.TabReset();
                }

                // Info nick
                if (dd.Data.RawMessage.Contains(("PRIVMSG " + de.nick)))
                {
                    // Exactly one of lisfound, lissucc and lisreg is turned on by the matching
                    // header, and the other two are turned off. The else-if order means only the
                    // first matching header counts.
                    if (dd.Data.Message.Contains("Mostrando los canales de " + de.nick))
                    {
                        // The isFundadorIniciado guard makes a repeated founder header leave the
                        // flags untouched. The successor and registry headers have their own
                        // guards below.
                        if (de.isFundadorIniciado == false)
                        {
                            de.lisfound = true;
                            de.lissucc = false;
                            de.lisreg = false;
                            de.isFundadorIniciado = true;
                        }
                    }
                    else if (dd.Data.Message.Contains("Mostrando los canales en los que " + de.nick + " es sucesor:"))
                    {
                        if (de.isSucesorIniciado == false)
                        {
                            de.lisfound = false;
                            de.lissucc = true;
                            de.lisreg = false;
                            de.isSucesorIniciado = true;
                        }
                    }
                    else if (dd.Data.Message.Contains("Mostrando los canales dónde " + de.nick + " tiene registro:"))
                    {
                        if (de.isRegistroIniciado == false)
                        {
                            de.lisfound = false;
                            de.lissucc = false;
                            de.lisreg = true;
                            de.isRegistroIniciado = true;
                        }
                    }
                }

                // Procesar mensajes de NickServ
                if (de.lisfound == true)
                {
                    // Each founder-capture line is trimmed and lowercased before use. The header
                    // line that started the capture does not begin with "#", so it is not stored.
                    string message = dd.Data.Message.Trim().ToLower();
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        // An empty line calls ResetCapturas. The "#" test below then fails for the
                        // same empty text.
                        de.ResetCapturas();
                    }

                    // A line such as "#Canal" is stored as "#canal". The Contains check keeps the
                    // list free of duplicates.
                    if (message.Trim().StartsWith("#"))
                    {
                        if (!de.canalesFundador.Contains(message))
                        {
                            de.canalesFundador.Add(message);
                        }
                    }
                }
                else if (de.lissucc == true)
                {
                    // Same procedure as the founder capture, but it fills canalesSucesor.
                    string message = dd.Data.Message.Trim().ToLower();
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        de.ResetCapturas();
                    }

                    if (message.Trim().StartsWith("#"))
                    {
                        if (!de.canalesSucesor.Contains(message))
                        {
                            de.canalesSucesor.Add(message);
                        }
                    }
                }
                else if (de.lisreg == true)
                {
                    // Only lowercased here, not trimmed. The space split below drops the empty
                    // entries that surrounding spaces would leave.
                    string message = dd.Data.Message.ToLower();
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        de.ResetCapturas();
                    }

                    if (message.Trim().StartsWith("#"))
                    {
                        // A registry line has the form "<channel> <count>". For example, "#Canal
                        // 12" splits into "#canal" and "12".
                        string[] partsreg = message.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        // Verifica que hay al menos 2 elementos (canal y registros)
                        if (partsreg.Length >= 2)
                        {
                            // The first word becomes the dictionary key, trimmed and lowercased.
                            string canalreg = partsreg[0].Trim().ToLower();
                            int registros;
                            // A count that does not parse, such as "#canal abc", is skipped. A
                            // channel seen twice keeps the last parsed count, because the indexer
                            // overwrites it.
                            if (int.TryParse(partsreg[1], out registros))
                            {
                                de.canalesRegistro[canalreg.Trim().ToLower()] = registros;
                            }
                        }
                    }
                }

                // Lista de acceso de canal
                if (dd.Data.Message.Contains(("Configuración de niveles para el canal")))
                {
                    // Keeps the header's words for the lines that follow. In "Configuración de
                    // niveles para el canal #x ..." word 6 is "#x", the word after "canal".
                    de.AccChanel = dd.Data.Message.Split(' ');
                    de.isAccessListActive = true;
                }

                // Stays on once the header has been seen. Every later line is scanned for the two
                // level keywords.
                if (de.isAccessListActive == true)
                {
                    // Splits the message text on Environment.NewLine and drops empty parts, so
                    // each resulting line is checked separately.
                    var messageLine = dd.Data.Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    // The channel key comes from the stored header, not from the current line, and
                    // is lowercased. All levels found are filed under that channel.
                    string canalInfoChan = de.AccChanel[6].ToLower();

                    foreach (var linep in messageLine)
                    {
                        if (string.IsNullOrWhiteSpace(linep))
                        {
                            continue;
                        }

                        int indexUnBan = linep.IndexOf("UNBAN");
                        // IndexOf must be greater than 0, so a line that begins with "UNBAN" at
                        // position 0 is skipped. The keyword has to come after some other text.
                        if (indexUnBan > 0)
                        {
                            // The value is the word after the keyword, e.g. "UNBAN 300" gives 300.
                            // A missing or non-numeric word is skipped.
                            string valorUnBan = linep.Substring(indexUnBan).Trim().Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1);
                            int lvlUnBan;
                            if (int.TryParse(valorUnBan, out lvlUnBan))
                            {
                                de.LVLUnBan = lvlUnBan;
                                de.nivelUnBanPorCanal[canalInfoChan] = de.LVLUnBan;
                            }
                        }

                        // Same extraction as UNBAN, for the OPDEOP keyword. The same rule applies:
                        // the keyword must not be at position 0.
                        int indexAutoOP = linep.IndexOf("OPDEOP");
                        if (indexAutoOP > 0)
                        {
                            // The word after the keyword becomes the level. For example, "x OPDEOP
                            // 5" yields "5". This value goes through int.Parse rather than
                            // TryParse.
                            string valorAutoOP = linep.Substring(indexAutoOP).Trim().Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1);
                            de.LVLAutoOP = int.Parse(valorAutoOP);
                            // Stores the level both in the single LVLAutoOP field and in the
                            // per-channel dictionary, keyed by the header's channel.
                            de.nivelAutoOPPorCanal[canalInfoChan] = de.LVLAutoOP;
                        }
                    }
                }

                // Info Debug
                if (dd.Data.RawMessage.Contains("NOTICE " + de.nick))
                {
                    // The NOTICE handling below works on the full raw line, because it needs the
                    // sender prefix.
                    string data = dd.Data.RawMessage;

                    // The bot-verification notice is shown only once, guarded by
                    // verificacionMostrada, and then the line returns. Repeats of the notice fall
                    // through to the checks below.
                    if (dd.Data.Message.Contains("Necesitas verificar que no eres un bot") && !de.verificacionMostrada)
                    {
                        de.UpdateStatus("\r\n" + dd.Data.Message);
                        de.verificacionMostrada = true;
                        return;
                    }

                    // Notices whose raw line lacks "chathispano" are shown with the sender's nick
                    // when a prefix is present. Those containing it are shown as bare text.
                    if (!data.Contains("chathispano"))
                    {
                        // Extraer el 'nick' del mensaje
                        int exclamacionIndex = data.IndexOf("!");
                        // With no "!" in the line there is no user prefix, so the text is shown
                        // without a sender.
                        if (exclamacionIndex >= 0)
                        {
                            // Takes the text before the first "!" and its first space-separated
                            // word. ":nickx!user@host NOTICE me :hola" gives ":nickx", and the
                            // steps below reduce it to "nickx".
                            string[] partes = data.Substring(0, exclamacionIndex).Split(' ');
                            if (partes.Length > 0)
                            {
                                string nick = partes[0];
                                // A leading "@" is removed first, then a single leading ":". The
                                // result is shown as "nickx: <text>".
                                nick = nick.TrimStart('@');
                                if (nick.StartsWith(":"))
                                {
                                    nick = nick.Substring(1);
                                }

                                de.DecodeAndDisplayColors(nick + ": " + dd.Data.Message + "\r\n", de.StatusTextBox);
                            }
                        }
                        else
                        {
                            // The verification text is filtered out here as well, so it never
                            // appears through the no-prefix path.
                            if (!dd.Data.Message.Contains("Necesitas verificar que no eres un bot"))
                            {
                                de.DecodeAndDisplayColors(dd.Data.Message + "\r\n", de.StatusTextBox);
                            }
                        }
                    }
                    else
                    {
                        de.DecodeAndDisplayColors(dd.Data.Message + "\r\n", de.StatusTextBox);
                    }
                }

                // Lista de bans
                if (dd.Data.RawMessage.Contains(" 367 " + de.nick))
                {
                    // areBan records that at least one 367 entry arrived. The 368 branch reads it
                    // to tell whether the list was empty.
                    de.areBan = true;
                    // Fields 3, 4 and 5 of the space-split raw line become bannick, banchannel and
                    // banauthor, in that order. Field 0 is the ":server" prefix, 1 is the numeric
                    // and 2 is our nick.
                    string[] linebanl = dd.Data.RawMessage.Split(' ');
                    string bannick = linebanl[3];
                    string banchannel = linebanl[4];
                    string banauthor = linebanl[5];
                    // The trailing text must be whole Unix seconds. Convert.ToInt64 turns it into
                    // a number for FromUnixTimeSeconds.
                    var unixTime = Convert.ToInt64(dd.Data.Message);
                    var dateTimeUtc = DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime;
                    // Adds a fixed one hour to UTC. For example, 3600 seconds is 01:00 UTC and is
                    // shown as 02:00, in the short time format of the current culture.
                    var dateTimeSpain = dateTimeUtc.AddHours(1);
                    var formattedTimeSpain = dateTimeSpain.ToShortTimeString();

                    de.MostrarBanEnFormulario(bannick, banchannel, banauthor, formattedTimeSpain);
                }

                // Lista de bans vacía
                else if (dd.Data.RawMessage.Contains(" 368 " + de.nick))
                {
                    // 368 closes a ban listing. Only when no 367 arrived before it is de.cc
                    // started on a thread-pool task. This method does not wait for that task.
                    if (!de.areBan)
                    {
                        Task.Run(() => de.cc());
                    }
                }

                // Capturar error de unión a un canal protegido con contraseña [+k]
                if (dd.Data.Message.Contains("Cannot join channel (incorrect channel key)") && dd.Data.RawMessage.Contains(" 475 " + de.nick))
                {
                    // 475 is the bad-channel-key reply. Its text must also contain "incorrect
                    // channel key".
                    var nowMssgaSSS = DateTime.Now;
                    var hourMinuteStringsssa = nowMssgaSSS.ToString("HH:mm");

                    string[] lines2p = dd.Data.RawMessage.Split(' ');
                    // Field 3 of ":server 475 me #chan :Cannot join..." is "#chan". The channel
                    // name is printed as its own segment in the messages below.
                    string inviteChan2p = lines2p[3];
                    if (lines2p[3].StartsWith("#"))
                    {
                        inviteChan2p = lines2p[3];
                    }

                    // Error al unirse a un canal protegido con contraseña [+k]
                    // ***** Unirse al canal con Contraseña *****
                    if ((channelKey ?? "") != ("") && dd.Data.RawMessage.Contains(" 475 " + de.nick) && dd.Data.Message.Contains("Cannot join channel (incorrect channel key)"))
                    {
                        // Prints "incorrect password", clears the key and returns before the
                        // generic +k message.
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssa + " - Contraseña incorrecta para el canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, inviteChan2p + "\r\n", System.Drawing.Color.Black, true);
                        channelKey = "";
                        return;
                    }

                    // The generic "channel has a key" notice. The view also returns to the first
                    // tab.
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssa + " - No puedes entrar en el canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, inviteChan2p, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " porque tiene contraseña [+k].\r\n", System.Drawing.Color.Black, false);
                    de.TabControl1.SelectedIndex = 0;

                    // During a rejoin (isRejoin) the notice is printed but no password prompt is
                    // shown.
                    if (de.isRejoin == true)
                    {
                        return;
                    }

                    // PopUp para unirse a un canal
                    channelKey = Interaction.InputBox("Introduce la contraseña del canal " + inviteChan2p + ":", "Unirse al Canal con contraseña");

                    // InputBox returns an empty string when cancelled. A blank answer clears canJ
                    // and gives up without sending JOIN.
                    if (string.IsNullOrWhiteSpace(channelKey))
                    {
                        de.canJ = false;
                        return;
                    }

                    // Unirse al canal
                    de.irc.RfcJoin(de.joinBancanal, channelKey);

                    // Comprobar la clave
                    if (dd.Data.RawMessage.Contains("JOIN") && dd.Data.RawMessage.Contains(de.joinBancanal))
                    {
                        // Reports a correct password and clears the key. Both paths then leave the
                        // method, so the final echo never runs for a 475 line.
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssa + " - Contraseña correcta para el canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, inviteChan2p + "\r\n", System.Drawing.Color.Black, true);
                        channelKey = "";
                        return;
                    }

                    return;
                }

                // Error al unirse a un canal invite [+I]
                if (dd.Data.Message.Contains("Cannot join channel (invite only)") && dd.Data.RawMessage.Contains(" 473 " + de.nick))
                {
                    // canJ is set for the duration of the channel lookup and cleared again right
                    // after it.
                    de.canJ = true;
                    // Takes the first field that starts with "#". A trailing ":" is removed, so
                    // "#canal:" becomes "#canal". If no field matches, inviteChan stays empty.
                    string[] linesInvite = dd.Data.RawMessage.Split(' ');
                    string inviteChan = "";
                    foreach (string partlt in linesInvite)
                    {
                        if (partlt.StartsWith("#"))
                        {
                            inviteChan = partlt;
                            if ((inviteChan.EndsWith(":")) == false)
                                break;
                            inviteChan = inviteChan.Substring(0, inviteChan.Length - 1);
                            break;
                        }
                    }

                    // Unlike the banned-channel and registered-nick branches, nothing is closed
                    // here. Only the notice is printed, and the view returns to the first tab.
                    de.canJ = false;

                    var nowMssgaSSS23 = DateTime.Now;
                    var hourMinuteStringsssa23 = nowMssgaSSS23.ToString("HH:mm");

                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssa23 + " - No puedes entrar en el canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, inviteChan, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " porque es solo para invitados [+i].\r\n", System.Drawing.Color.Black, false);
                    de.TabControl1.SelectedIndex = 0;
                }

                // Error al desbanear usuario
                if ((dd.Data.Message ?? "").ToString().Contains("Channel ban list does not contain ") && dd.Data.RawMessage.Contains(" 698 " + de.nick))
                {
                    // A 698 reply comes after an attempted unban. The user named in the notice is
                    // whoever is currently selected in the active channel's list box.
                    var nowMssgaSSS = DateTime.Now;
                    var hourMinuteStringsssa = nowMssgaSSS.ToString("HH:mm");
                    string canalaactivo = de.GetActiveChannel();
                    // Expects an active channel with an entry in channelListBoxes and a selected
                    // item in that list box.
                    string selectedUserDesban = de.channelListBoxes[canalaactivo].SelectedItem.ToString();

                    // Removes one status prefix, so "@nickx", "+nickx" and "%nickx" all become
                    // "nickx". The same stripping is used in the ban branches below.
                    if (selectedUserDesban.StartsWith("@") || selectedUserDesban.StartsWith("+") || selectedUserDesban.StartsWith("%"))
                    {
                        selectedUserDesban = selectedUserDesban.Substring(1);
                    }

                    // The notice goes into the active channel's RichTextBox, not into the status
                    // box.
                    RichTextBox chanRsichf = de.channelRichTextBoxes[canalaactivo];
                    de.AppendText(chanRsichf, hourMinuteStringsssa + "             *** No ha sido posible desbanear al usuario ", System.Drawing.Color.Black, false);
                    de.AppendText(chanRsichf, selectedUserDesban, System.Drawing.Color.Black, true);
                    de.AppendText(chanRsichf, " Intentalo desde la Lista de Baneos del canal.\r\n", System.Drawing.Color.Black, false);
                }

                // Error al unirse a un canal ban [+b]
                if (dd.Data.Message.Contains("Cannot join channel (you're banned)") && dd.Data.RawMessage.Contains(" 474 " + de.nick))
                {
                    // Same "#" field lookup as in the invite-only branch. The channel found is
                    // then closed with CloseChannel before the notice is printed.
                    de.canJ = true;
                    string[] linesban = dd.Data.RawMessage.Split(' ');
                    string inviteChan = "";
                    foreach (string parta in linesban)
                    {
                        if (parta.StartsWith("#"))
                        {
                            inviteChan = parta;
                            if ((inviteChan.EndsWith(":")) == false)
                                break;
                            inviteChan = inviteChan.Substring(0, inviteChan.Length - 1);
                            break;
                        }
                    }

                    // An empty name is passed to CloseChannel when no field starts with "#".
                    de.CloseChannel(inviteChan);
                    de.canJ = false;

                    var nowMssgaSS = DateTime.Now;
                    var hourMinuteStrings32 = nowMssgaSS.ToString("HH:mm");

                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStrings32 + " - No puedes entrar en el canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, inviteChan, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " porque estas baneado [+b].\r\n", System.Drawing.Color.Black, false);
                    de.TabControl1.SelectedIndex = 0;
                }

                // No hay bans que afecten al usuario
                if (dd.Data.RawMessage.Contains(" PRIVMSG " + de.nick) && dd.Data.Message.Contains("No hay bans que te afecten en"))
                {
                    // "No hay bans que te afecten en #canal" splits so that word 7 is "#canal".
                    // That word is used as the key into both channel dictionaries.
                    string[] valuesxx = dd.Data.Message.Split(' ');
                    string canalconBan = valuesxx[7];

                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");

                    // Both dictionaries must contain the channel from the text, and its list box
                    // needs a selected item.
                    RichTextBox chanRsichx = de.channelRichTextBoxes[canalconBan];
                    string selectedUserxx = de.channelListBoxes[canalconBan].SelectedItem.ToString();

                    if (selectedUserxx.StartsWith("@") || selectedUserxx.StartsWith("+") || selectedUserxx.StartsWith("%"))
                    {
                        selectedUserxx = selectedUserxx.Substring(1);
                    }

                    de.AppendText(chanRsichx, hourMinuteStringsssaSSS + "             *** No hay baneos que afecten al usuario ", System.Drawing.Color.Black, false);
                    de.AppendText(chanRsichx, selectedUserxx, System.Drawing.Color.Black, true);
                }

                // Error no se puede usar
                if ((dd.Data.RawMessage.Contains(" PRIVMSG " + de.nick)) && dd.Data.Message.Contains("[ERROR] Acceso denegado (-2007)"))
                {
                    // Only acts when an unban is pending (canUnban). It then sets mode -b on the
                    // selected user's nick mask in the active channel. For example, "@nickx"
                    // becomes "-b nickx!*@*". canUnban is then cleared so the mode is sent once.
                    if (de.canUnban)
                    {
                        string canalaactivo = de.GetActiveChannel();
                        string selectedUserxx = de.channelListBoxes[canalaactivo].SelectedItem.ToString();
                        if (selectedUserxx.StartsWith("@") | selectedUserxx.StartsWith("+") | selectedUserxx.StartsWith("%"))
                        {
                            selectedUserxx = selectedUserxx.Substring(1);
                        }

                        de.irc.RfcMode(canalaactivo, "-b " + selectedUserxx + "!*@*");
                        de.canUnban = false;
                    }

                    // noInvite is cleared by the 341 invite reply further down. The denial is
                    // reported only while no invite has succeeded.
                    if (de.noInvite)
                    {
                        var nowMssgaSSSSO = DateTime.Now;
                        var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - Acceso denegado.\r\n", System.Drawing.Color.Black, false);
                        de.noInvite = false;
                    }
                }

                // 697 means the ban already exists. The selected user in the active channel is
                // named in that channel's box.
                if ((dd.Data.RawMessage.Contains(" 697 " + de.nick)) && dd.Data.Message.Contains("Channel ban list already contains "))
                {
                    string canalaactivo = de.GetActiveChannel();
                    string selectedUserxx = de.channelListBoxes[canalaactivo].SelectedItem.ToString();
                    if (selectedUserxx.StartsWith("@") | selectedUserxx.StartsWith("+") | selectedUserxx.StartsWith("%"))
                    {
                        selectedUserxx = selectedUserxx.Substring(1);
                    }

                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    RichTextBox chanRsicho = de.channelRichTextBoxes[canalaactivo];
                    de.AppendText(chanRsicho, hourMinuteStringsssaSSS + "             *** El usuario ", System.Drawing.Color.Black, false);
                    de.AppendText(chanRsicho, selectedUserxx, System.Drawing.Color.Black, true);
                    de.AppendText(chanRsicho, " ya tiene un baneo en este canal.\r\n", System.Drawing.Color.Black, false);
                }

                // Respuesta al unban
                if ((dd.Data.RawMessage.Contains(" PRIVMSG " + de.nick)) && dd.Data.Message.Contains(" bans que afectaban al usuario " + de.nick))
                {
                    // Words 10 and 8 of the message text are taken as the channel and the user.
                    // The notice appears only when word 8 equals our nick, ignoring case.
                    string[] valuesxa = dd.Data.Message.Split(' ');
                    string canalBan = valuesxa[10];
                    if (string.Equals(valuesxa[8] ?? "", de.nick ?? "", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var nowMssgaSSS = DateTime.Now;
                        var hourMinuteStringsssa = nowMssgaSSS.ToString("HH:mm");
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssa + " - Te has quitado el ban (-b) en el canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, canalBan + "\r\n", System.Drawing.Color.Black, true);
                    }
                }

                // Any text that matched the "No hay bans que te afecten en" branch above also
                // matches here. Both blocks then write to a channel box: this one to the active
                // channel, naming our own nick.
                if (dd.Data.RawMessage.Contains(" PRIVMSG " + de.nick) && dd.Data.Message.Contains("No hay bans que te afecten en "))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string canalaactivo = de.GetActiveChannel();
                    RichTextBox chanRsicho = de.channelRichTextBoxes[canalaactivo];
                    string[] emisyovero23 = dd.Data.Message.Split(' ');
                    // Word 7 is the channel, and our own nick is shown as the user below.
                    string canalBan = emisyovero23[7];
                    de.AppendText(chanRsicho, hourMinuteStringsssaSSS + "             *** No ha sido posible desbanear al usuario ", System.Drawing.Color.Black, false);
                    de.AppendText(chanRsicho, de.nick, System.Drawing.Color.Black, true);
                    de.AppendText(chanRsicho, "Intentalo desde la Lista de Baneos del canal.\r\n", System.Drawing.Color.Black, false);
                }

                // Error usuario ya se encuentra en el canal
                if ((dd.Data.RawMessage.Contains(" 443 " + de.nick)) && dd.Data.Message.Contains("is already on channel"))
                {
                    // 443 is the "already on channel" reply. Raw fields 3 and 4 hold the user and
                    // the channel.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string[] spl = dd.Data.RawMessage.Split(' ');

                    if (spl.Length >= 4)
                    {
                        string guil = spl[3];
                        string canRoot = spl[4];
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El usuario ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, guil, System.Drawing.Color.Black, true);
                        de.AppendText(de.StatusTextBox, " ya esta dentro del canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, canRoot + "\r\n", System.Drawing.Color.Black, true);
                    }
                }

                // Error en el comando invite al estar dentro dl canal

                if (((dd.Data.RawMessage.Contains(" PRIVMSG " + de.nick)) && dd.Data.Message.Contains("[ERROR] El usuario ya está en el canal (-1133)")))
                {
                    // The channel shown comes from de.InviteChan rather than from the reply text.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - Ya estás dentro del canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, de.InviteChan + "\r\n", System.Drawing.Color.Black, true);
                }

                // Respuesta al comando invite
                if (dd.Data.RawMessage.Contains(" 341 " + de.nick) && dd.Data.Message.StartsWith("#"))
                {
                    // A 341 reply with a "#" trailing text is an invite confirmation. The trailing
                    // text is the channel, and raw field 3 is the invited user.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string canal = dd.Data.Message.ToString();
                    string[] splo = dd.Data.RawMessage.Split(' ');
                    if (splo.Length >= 4)
                    {
                        string userInvite = splo[3];
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - Has invitado al usuario ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, userInvite, System.Drawing.Color.Black, true);
                        de.AppendText(de.StatusTextBox, " al canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, canal + "\r\n", System.Drawing.Color.Black, true);
                        // Clearing noInvite stops the "Acceso denegado" notice in the -2007 branch
                        // from printing for this invite.
                        de.noInvite = false;
                    }
                }

                // Error al dar +v "Nick x cannot get VOICE in #x"
                if (dd.Data.RawMessage.Contains("[ERROR] Nick") && dd.Data.RawMessage.Contains("cannot get VOICE in"))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    // For "[ERROR] Nick x cannot get VOICE in #x", word 2 is "x" and word 7 is
                    // "#x".
                    string[] vopl = dd.Data.Message.Split(' ');
                    if (vopl.Length >= 3)
                    {
                        string vogui = vopl[2];
                        string chanVoice = vopl[7];
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El usuario ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, vogui, System.Drawing.Color.Black, true);
                        de.AppendText(de.StatusTextBox, " no puede obtener VOZ (+v) en el canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, chanVoice + "\r\n", System.Drawing.Color.Black, true);
                    }
                } // Error al dar +v "Nick x cannot get VOICE in #x"

                // Error al dar +o "Nick x cannot get OP in #x"
                if (dd.Data.RawMessage.Contains("[ERROR] Nick ") && dd.Data.RawMessage.Contains("cannot get OP in "))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    // Same word layout as the VOICE error: word 2 is the nick and word 7 is the
                    // channel.
                    string[] linesxa = dd.Data.Message.Split(' ');
                    if (linesxa.Length >= 7)
                    {
                        string opxa = linesxa[2];
                        string chanOP = linesxa[7];
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El usuario ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, opxa, System.Drawing.Color.Black, true);
                        de.AppendText(de.StatusTextBox, " no puede obtener OP (@) en el canal ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, chanOP + "\r\n", System.Drawing.Color.Black, true);
                    }
                } // Error al dar +o "Nick x cannot get OP in #x"

                // Error mode +v sin registro al canal
                if ((dd.Data.RawMessage.Contains(" 696 " + de.nick)) && dd.Data.RawMessage.Contains("El usuario ") && dd.Data.RawMessage.Contains(" no puede obtener VOZ (+)."))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    // For this 696 notice, word 2 of the message text is taken as the user who
                    // could not get voice.
                    string[] cmode = dd.Data.Message.Split(' ');
                    if (cmode.Length >= 3)
                    {
                        string cmoG = cmode[2];
                        de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El usuario ", System.Drawing.Color.Black, false);
                        de.AppendText(de.StatusTextBox, cmoG, System.Drawing.Color.Black, true);
                        de.AppendText(de.StatusTextBox, " no puede obtener VOZ (+v).\r\n", System.Drawing.Color.Black, false);
                    }
                }

                // User Mask
                if ((dd.Data.RawMessage.Contains(" 396 " + de.nick)) && dd.Data.Message.Contains("is now your displayed host"))
                {
                    // myMask is the raw word right after the first occurrence of our nick. In
                    // ":srv 396 nickx abc.def :is now your displayed host" the start index falls
                    // just past "nickx ".
                    int startIndex = dd.Data.RawMessage.IndexOf(de.nick) + de.nick.Length + 1; // +1 para saltar el espacio
                    int endIndex = dd.Data.RawMessage.IndexOf(" ", startIndex);

                    // When no further space follows, the mask runs to the end of the raw line.
                    if (endIndex == -1)
                    {
                        endIndex = dd.Data.RawMessage.Length;
                    }

                    // In the example above, the substring between the two indexes is "abc.def".
                    de.myMask = dd.Data.RawMessage.Substring(startIndex, endIndex - startIndex);
                }

                // A 468 invalid-username reply addressed to "*" returns without any output or
                // echo.
                if (dd.Data.Message.Contains("Your username is not valid") && dd.Data.RawMessage.Contains(" 468 *"))
                    return;

                // Comprobar nombre nk valido
                if (dd.Data.Message.Contains("Erroneous Nickname") && dd.Data.RawMessage.Contains(" 432 "))
                {
                    // The "else if" chain of nick and login errors starts here. Only the first
                    // branch whose text and numeric match will run, and every branch returns.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    var cadenaConSalto = $"{Environment.NewLine}{hourMinuteStringsssaSSS} - El usuario que intentas usar no es válido, prueba con otro.";
                    de.UpdateStatus(cadenaConSalto);
                    // During login the button is disabled, discmsg is appended, and de.ak is
                    // started on a task. Once connected, only the first tab is selected.
                    if (Conversions.ToBoolean(de.isConnected) == false)
                    {
                        de.Button4.Enabled = false;
                        de.UpdateStatus("\r\n" + hourMinuteStringsssaSSS + " - " + de.discmsg);
                        Task.Run(() => de.ak());
                        return;
                    }
                    else
                    {
                        de.TabControl1.SelectedIndex = 0;
                        return;
                    }
                }
                else if (dd.Data.Message.Contains("El nick está registrado") && dd.Data.RawMessage.Contains(" 433 "))
                {
                    // 433 combined with the registered-nick text. The nick named is newNick after
                    // login, when it comes from a nick change, or the login nick before that.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string exNick;
                    if (Conversions.ToBoolean(de.isConnected))
                    {
                        exNick = de.newNick;
                    }
                    else
                    {
                        exNick = de.nick;
                    }
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El nick ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, exNick, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " está registrado y tiene contraseña [+r].\r\n", System.Drawing.Color.Black, false);
                    if (Conversions.ToBoolean(de.isConnected) == false)
                    {
                        // conError is set in the not-connected path of this branch and of each
                        // later nick and password branch. Each of those paths starts its own
                        // method on a task: al, am, an, ao and ap.
                        de.conError = true;
                        de.UpdateStatus("\r\n" + hourMinuteStringsssaSSS + " - " + de.discmsg);
                        de.Button4.Enabled = false;
                        Task.Run(() => de.al());
                        return;
                    }
                    else
                    {
                        de.TabControl1.SelectedIndex = 0;
                        return;
                    }
                }
                else if (dd.Data.Message.Contains("You cannot send messages to this channel until you have been a member for"))
                {
                    // This text needs no numeric. The notice goes to the channel returned by
                    // GetActiveChannel, which must have an entry in channelRichTextBoxes.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    var selected_channel = de.GetActiveChannel();
                    RichTextBox channelTexBox = de.channelRichTextBoxes[selected_channel];
                    de.AppendText(channelTexBox, hourMinuteStringsssaSSS + "               * No puedes enviar mensajes al canal hasta que haya transcurrido cierto tiempo.\r\n", System.Drawing.Color.Black, false);
                    return;
                }
                else if (dd.Data.Message.Contains("You cannot send messages to this channel whilst banned") && dd.Data.RawMessage.Contains(" 404 " + de.nick))
                {
                    // 404 with the banned text. Like the other send errors, the notice is written
                    // to the active channel's box.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    var selected_channel = de.GetActiveChannel();
                    RichTextBox channelTexBox = de.channelRichTextBoxes[selected_channel];
                    de.AppendText(channelTexBox, hourMinuteStringsssaSSS + "               * No puedes enviar mensajes al canal porque estás baneado [+b].\r\n", System.Drawing.Color.Black, false);
                    return;
                }
                else if (dd.Data.Message.Contains("You cannot send messages to this channel whilst the +m") && dd.Data.RawMessage.Contains(" 404 " + de.nick))
                {
                    // 404 with the +m text. The notice explains that voice or op is needed.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    var selected_channel = de.GetActiveChannel();
                    RichTextBox channelTexBox = de.channelRichTextBoxes[selected_channel];
                    de.AppendText(channelTexBox, hourMinuteStringsssaSSS + "               * No puedes enviar mensajes al canal porque está moderado [+m]. Necesitas contar con VOZ o ser OP.\r\n", System.Drawing.Color.Black, false);
                    return;
                }
                else if (dd.Data.RawMessage.Contains(" 477 " + de.nick) && dd.Data.Message.Contains("está moderado"))
                {
                    // 477 with "está moderado". It is told apart from the registered-nick 477
                    // below by its text.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    var selected_channel = de.GetActiveChannel();
                    RichTextBox channelTexBox = de.channelRichTextBoxes[selected_channel];
                    de.AppendText(channelTexBox, hourMinuteStringsssaSSS + "               * No puedes enviar mensajes al canal porque está moderado [+M]. Necesitas contar con VOZ, ser OP, o tener el nick registrado.\r\n", System.Drawing.Color.Black, false);
                    return;
                }
                else if (dd.Data.Message.Contains("está en uso.") && dd.Data.RawMessage.Contains(" 433 "))
                {
                    // Same handling as the registered-nick 433, for the "in use" wording.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string exNick;
                    if (Conversions.ToBoolean(de.isConnected))
                    {
                        exNick = de.newNick;
                    }
                    else
                    {
                        exNick = de.nick;
                    }
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El nick ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, exNick, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " está ocupado, prueba con otro.\r\n", System.Drawing.Color.Black, false);
                    if (Conversions.ToBoolean(de.isConnected) == false)
                    {
                        de.conError = true;
                        de.Button4.Enabled = false;
                        de.UpdateStatus("\r\n" + hourMinuteStringsssaSSS + " - " + de.discmsg);
                        Task.Run(() => de.am());
                        return;
                    }
                    else
                    {
                        de.TabControl1.SelectedIndex = 0;
                        return;
                    }
                }
                else if (dd.Data.Message.Contains("Nickname is already in use") && dd.Data.RawMessage.Contains(" 433 "))
                {
                    // The English "already in use" wording of 433. Handling is the same as the two
                    // 433 branches above.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string exNick;
                    if (Conversions.ToBoolean(de.isConnected))
                    {
                        exNick = de.newNick;
                    }
                    else
                    {
                        exNick = de.nick;
                    }
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El nick ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, exNick, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " está ocupado, prueba con otro.\r\n", System.Drawing.Color.Black, false);
                    if (Conversions.ToBoolean(de.isConnected) == false)
                    {
                        de.conError = true;
                        de.Button4.Enabled = false;
                        de.UpdateStatus("\r\n" + hourMinuteStringsssaSSS + " - " + de.discmsg);
                        Task.Run(() => de.an());
                        return;
                    }
                    else
                    {
                        de.TabControl1.SelectedIndex = 0;
                        return;
                    }
                }
                else if (dd.Data.Message.Contains("está prohibido, por favor usa otro") && dd.Data.RawMessage.Contains(" 437 "))
                {
                    // 437 with the "forbidden nick" text. The handling pattern is the same as for
                    // the 433 branches.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string exNick;
                    if (Conversions.ToBoolean(de.isConnected))
                    {
                        exNick = de.newNick;
                    }
                    else
                    {
                        exNick = de.nick;
                    }
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - El nick ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, exNick, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " está prohibido, prueba con otro.\r\n", System.Drawing.Color.Black, false);
                    if (Conversions.ToBoolean(de.isConnected) == false)
                    {
                        de.conError = true;
                        de.Button4.Enabled = false;
                        de.UpdateStatus("\r\n" + hourMinuteStringsssaSSS + " - " + de.discmsg);
                        Task.Run(() => de.ao());
                        return;
                    }
                    else
                    {
                        de.TabControl1.SelectedIndex = 0;
                        return;
                    }
                }
                else if (dd.Data.Message.Contains("Contraseña incorrecta para el nick") && dd.Data.RawMessage.Contains(" 464 "))
                {
                    // 464 with the wrong-password text. The notice names the nick the password was
                    // tried for.
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string exNick;
                    if (Conversions.ToBoolean(de.isConnected))
                    {
                        exNick = de.newNick;
                    }
                    else
                    {
                        exNick = de.nick;
                    }
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - Contraseña incorrecta para el nick ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, exNick + "\r\n", System.Drawing.Color.Black, true);

                    if (Conversions.ToBoolean(de.isConnected) == false)
                    {
                        de.conError = true;
                        de.Button4.Enabled = false;
                        de.UpdateStatus("\r\n" + hourMinuteStringsssaSSS + " - " + de.discmsg);
                        Task.Run(() => de.ap());
                        return;
                    }
                    else
                    {
                        de.TabControl1.SelectedIndex = 0;
                        return;
                    }
                }

                if (dd.Data.Message.Contains("Cannot change nickname while on") && dd.Data.RawMessage.Contains(" 447 " + de.nick))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    // Takes the first message word that starts with "#". canmess stays empty if
                    // none does.
                    string[] oloc = dd.Data.Message.Split(' ');
                    string canmess = "";

                    foreach (string parte in oloc)
                    {
                        if (parte.StartsWith("#"))
                        {
                            canmess = parte;
                            break;
                        }
                    }

                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - No es posible cambiar el nick mientras estés dentro del canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, canmess, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " (Porque estas baneado)\r\n", System.Drawing.Color.Black, false);

                    de.TabControl1.SelectedIndex = 0;
                }

                // The second 447 wording. Its raw check has no leading space before "447".
                if (dd.Data.Message.Contains("Can't change nickname while on") && dd.Data.RawMessage.Contains("447 " + de.nick))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    string[] olnn = dd.Data.Message.Split(' ');
                    string cannn = "";
                    foreach (string parte in olnn)
                    {
                        if (parte.StartsWith("#"))
                        {
                            cannn = parte;
                            break;
                        }
                    }

                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - No es posible cambiar el nick mientras estés dentro del canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, cannn, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " [+N].\r\n", System.Drawing.Color.Black, false);
                    de.TabControl1.SelectedIndex = 0;
                }

                if (dd.Data.Message.Contains("No such nick") && dd.Data.RawMessage.Contains(" 401 " + de.nick))
                {
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    // Field 3 of ":server 401 me target :No such nick" is the nick that could not
                    // be reached.
                    string[] abma = dd.Data.RawMessage.Split(' ');
                    string targetUser = abma[3];
                    // Shown only when privateChatForms has an entry for raw field 3. The same
                    // entry is used three times.
                    if (de.privateChatForms.ContainsKey(targetUser))
                    {
                        de.AppendText(de.privateChatForms[targetUser].RichTextBox1, hourMinuteStringsssaSSS + "             *** No se pudo entregar el mensaje: el usuario ", System.Drawing.Color.Black, false);
                        de.AppendText(de.privateChatForms[targetUser].RichTextBox1, targetUser, System.Drawing.Color.Black, true);
                        de.AppendText(de.privateChatForms[targetUser].RichTextBox1, " no se encuentra conectado." + "\r\n", System.Drawing.Color.Black, false);
                    }
                }

                if (dd.Data.Message.Contains("Necesitas un nick registrado para entrar en el canal") && dd.Data.RawMessage.Contains("477 " + de.nick))
                {
                    de.canJ = true;
                    // Takes the first field starting with "#" and removes a single trailing ":" or
                    // ".". For example, "#canal." becomes "#canal".
                    string[] oloa = dd.Data.RawMessage.Split(' ');
                    string canalam = "";
                    foreach (string parte in oloa)
                    {
                        if (parte.StartsWith("#"))
                        {
                            canalam = parte;
                            if (canalam.EndsWith(":") | canalam.EndsWith("."))
                            {
                                canalam = canalam.Substring(0, canalam.Length - 1);
                            }
                            break;
                        }
                    }

                    // The channel is closed with CloseChannel before the notice is printed. canJ
                    // is set around the lookup, as in the other join-failure branches.
                    de.CloseChannel(canalam);
                    de.canJ = false;
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - Necesitas un nick registrado para entrar en el canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, canalam, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " [+R].\r\n", System.Drawing.Color.Black, false);
                    de.TabControl1.SelectedIndex = 0;
                }

                if (dd.Data.Message.Contains("No puedes entrar en el canal") && dd.Data.RawMessage.Contains(" 496 " + de.nick))
                {
                    de.canJ = true;
                    // Same lookup as the invite-only branch: only a trailing ":" is removed from
                    // the channel name.
                    string[] olm = dd.Data.RawMessage.Split(' ');
                    string canalbg = "";
                    foreach (string parte in olm)
                    {
                        if (parte.StartsWith("#"))
                        {
                            canalbg = parte;
                            if (canalbg.EndsWith(":") == false)
                                break;
                            canalbg = canalbg.Substring(0, canalbg.Length - 1);
                            break;
                        }
                    }

                    de.CloseChannel(canalbg);
                    de.canJ = false;
                    var nowMssgaSSSSO = DateTime.Now;
                    var hourMinuteStringsssaSSS = nowMssgaSSSSO.ToString("HH:mm");
                    de.AppendText(de.StatusTextBox, "\r\n" + hourMinuteStringsssaSSS + " - No puedes entrar en el canal ", System.Drawing.Color.Black, false);
                    de.AppendText(de.StatusTextBox, canalbg, System.Drawing.Color.Black, true);
                    de.AppendText(de.StatusTextBox, " porque tienes Akick.\r\n", System.Drawing.Color.Black, false);
                    de.TabControl1.SelectedIndex = 0;
                }

                {
                    // Final echo for any line that reached this point. It uses the message text
                    // once login has finished (useDataMessage), and the raw line before that.
                    string d31;
                    if (de.useDataMessage)
                    {
                        d31 = dd.Data.Message;
                    }
                    else
                    {
                        d31 = dd.Data.RawMessage;
                    }
                    // The raw form is cut after the first occurrence of our nick. ":srv 001 nickx
                    // :Bienvenido" becomes ":Bienvenido" after the trim.
                    int s1 = d31.IndexOf(de.nick);
                    string v1;
                    if (de.useDataMessage)
                    {
                        // In message mode the whole trimmed text is kept. The index found above is
                        // not used.
                        v1 = d31.Trim();
                    }
                    else
                    {
                        // If the nick is not in the raw line, IndexOf gives -1. With a five-letter
                        // nick the cut then starts at index 4.
                        s1 += de.nick.Length;
                        v1 = d31.Substring(s1).Trim();
                    }
                    // Output happens only while First is false. After the first-channel prompt,
                    // unmatched lines are no longer echoed to the status box.
                    if (de.First == false)
                    {
                        de.UpdateStatus(v1);
                    }
                }
            }
        }
        }
    }
}
