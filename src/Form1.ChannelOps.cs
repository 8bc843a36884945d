using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        // Culture of the system, used to lower-case nicks for the published actions
        private readonly CultureInfo uiCulture = CultureInfo.InstalledUICulture;

        // Bans set from the nick list, keyed by the nick as it was selected
        private Dictionary<string, BanData> bannedInfo = new Dictionary<string, BanData>(StringComparer.OrdinalIgnoreCase);

        // Obtener todos los nicks de este usuario: el nick sin prefijos y sus clones (mismo host)
        private List<string> GetAllUserNicks(string userNick)
        {
            userNick = LimpiarPrefijos(userNick);
            var nicks = new List<string> { userNick };
            // Clones are the connected nicks listed under the same host; our own nick is never one
            foreach (var hostNicks in clones.Values.Where(l => l.Contains(userNick, StringComparer.OrdinalIgnoreCase)))
                nicks.AddRange(hostNicks.Where(n => nicksConectadosGlobal.ContainsKey(n) && string.Compare(n, nick, true) != 0 && !nicks.Contains(n, StringComparer.OrdinalIgnoreCase)));
            return nicks;
        }

        // Publica en el status lo que el operador ha hecho con un usuario en un canal
        private void PublicarActuacion(string opNick, string targetNick, string action, string channel)
        {
            string time = DateTime.Now.ToString("HH:mm");
            AppendText(StatusTextBox, "\r\n" + time + " - [" + channel + "] " + opNick + " ➔ ", Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, LimpiarPrefijos(targetNick), Color.Black, true, null, false, TabControl1, false);
            AppendText(StatusTextBox, ": " + action + "\r\n", Color.Black, false, null, false, TabControl1, false);
        }

        // The ban record of a user in bannedInfo, whatever prefix the nick was selected with
        private string RegUserEnLista(string userNick) =>
            bannedInfo.Keys.FirstOrDefault(k => string.Compare(LimpiarPrefijos(k), LimpiarPrefijos(userNick), true) == 0);

        // Si el usuario tiene registro de baneo, se le pone el host conocido (clones)
        private void SiRegUserEnLista(string userNick)
        {
            string key = RegUserEnLista(userNick);
            string host = clones.FirstOrDefault(c => c.Value.Contains(LimpiarPrefijos(userNick), StringComparer.OrdinalIgnoreCase)).Key;
            if (key != null && host != null)
                bannedInfo[key].UserHost = host;
        }

        // Si el usuario tiene registro de baneo, se cierra (se quita de la lista)
        private void SiRegUserEnListaCer(string userNick)
        {
            string key = RegUserEnLista(userNick);
            if (key != null)
                bannedInfo.Remove(key);
        }

        // Si el usuario tiene registro de baneo, se completa: host y hora en que quedó establecido
        private void SiRegUserEnListaCerFull(string userNick)
        {
            SiRegUserEnLista(userNick);
            string key = RegUserEnLista(userNick);
            if (key != null)
                bannedInfo[key].EstablishedTime = DateTime.Now.Ticks;
        }

        // Nicks of the nick list for the MODE lines and CHaN requests: an op keeps its "@" so no OP
        // is asked for it; every other prefix is dropped
        private string FormatNickForOp(string item) => item.StartsWith("@") ? item : LimpiarPrefijos(item);

        private string FormatNickForDeop(string item) => LimpiarPrefijos(item);

        private string FormatNickForVoice(string item) => LimpiarPrefijos(item);

        private string FormatNickForDevoice(string item) => LimpiarPrefijos(item);

        // "Invitar al Canal" submenu: the item's text is the channel to invite the selected nicks to
        private void OnChannelMenuItemClick(object sender, EventArgs e)
        {
            InviteSelectedUsers(sender, e);
        }

        private void OnUnban(object sender, UnbanEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                string canal = e.Channel;
                string baneador = e.Who;
                string banned = e.Hostmask;

                // The unban mask is compared with the user's own nick ignoring case. Only an exact
                // match is skipped; a full nick!user@host mask never equals a bare nick.
                if (banned.Equals(nick, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Obtener la hora actual
                DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");
                string channelNick = canal + "NICKS";

                string unbanMessage = $"\r\n{formattedTime} -  El usuario {baneador} ha desbaneado a {banned}";

                // Si el canal está abierto, buscar el RichTextBox correspondiente y añadir el mensaje
                BufferedRichTextBox targetRichTextBox = null;

                // Lookup order: the open channel tab first, then a private window keyed by the
                // channel name, then the status tab.
                if (channelRichTextBoxes.TryGetValue(canal, out targetRichTextBox))
                {
                    AppendText(targetRichTextBox, unbanMessage, System.Drawing.Color.Black, true);
                    // Resaltar la pestaña si es un canal
                    HighlightTab(canal);
                }
                // Si el nick es un privado abierto, mostrar el mensaje en la ventana privada
                else if (privateChatForms.TryGetValue(canal, out privado privForm) && !privForm.IsDisposed)
                {
                    AppendText(privForm.RichTextBox1, unbanMessage, System.Drawing.Color.Black, true); // Mostrar el mensaje en ventana privada
                }
                else
                {
                    // Si el mensaje es para el canal de estado (para cualquier cosa que no sea un canal, por ejemplo, mensajes privados)
                    System.DateTime statusTime = System.DateTime.Now;
                    string statusFormattedTime = statusTime.ToString("HH:mm");

                    // Escribir en el canal de estado
                    AppendText(StatusTextBox, "\r\n" + statusFormattedTime + " - " + unbanMessage, System.Drawing.Color.Black, true);
                }  
            }));
        }

        private void OnKick(object sender, KickEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                string channel = e.Data.Channel;
                string nick = e.Whom;
                string who = e.Who;
                string reason = e.KickReason;

                // A kick of the user's own nick is reported only in the status tab and returns
                // early, so the channel's nick list and topic are left untouched.
                if (nick.Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                {
                    System.DateTime currentTime = System.DateTime.Now;
                    string formattedTime = currentTime.ToString("HH:mm");

                    if (string.IsNullOrWhiteSpace(e.KickReason))
                    {
                        AppendText(StatusTextBox, "\r\n" + formattedTime + " - ", System.Drawing.Color.Black, false);
                        AppendText(StatusTextBox, who, System.Drawing.Color.Maroon, true);
                        AppendText(StatusTextBox, " te ha expulsado del canal, por favor espera", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, "\r\n", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, channel, System.Drawing.Color.DarkMagenta, true);
                        AppendText(StatusTextBox, " La paciencia es la madre de la ciencia", System.Drawing.Color.Maroon, false);
                    }
                    else
                    {
                        AppendText(StatusTextBox, "\r\n" + formattedTime + " - ", System.Drawing.Color.Black, false);
                        AppendText(StatusTextBox, who, System.Drawing.Color.Maroon, true);
                        AppendText(StatusTextBox, " te ha expulsado del canal ", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, channel, System.Drawing.Color.DarkMagenta, true);
                        AppendText(StatusTextBox, ", por favor espera", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, "\r\n", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, "Razón: " + reason, System.Drawing.Color.Maroon, true);
                        AppendText(StatusTextBox, " La paciencia es la madre de la ciencia", System.Drawing.Color.Maroon, false);
                    }

                    irc.RfcJoin("|" + channel);

                    return;
                }

                // Verifica si hay canales disponibles en channelRichTextBoxes
                if (channelRichTextBoxes.Count > 0)
                {
                    // Si el canal está registrado en channelRichTextBoxes
                    if (channelRichTextBoxes.TryGetValue(channel, out var channelRtb))
                    {
                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        if (string.IsNullOrWhiteSpace(e.KickReason))
                        {
                            AppendText(channelRtb, "\r\n" + formattedTime + " -  *** ", System.Drawing.Color.Black, false);
                            AppendText(channelRtb, who, System.Drawing.Color.Maroon, true);
                            AppendText(channelRtb, " expulsó a ", System.Drawing.Color.Maroon, false);
                            AppendText(channelRtb, nick, System.Drawing.Color.DarkMagenta, true);
                            AppendText(channelRtb, " ***", System.Drawing.Color.Maroon, false);
                        }
                        else
                        {
                            AppendText(channelRtb, "\r\n" + formattedTime + " -  *** ", System.Drawing.Color.Black, false);
                            AppendText(channelRtb, who, System.Drawing.Color.Maroon, true);
                            AppendText(channelRtb, " expulsó a ", System.Drawing.Color.Maroon, false);
                            AppendText(channelRtb, nick, System.Drawing.Color.DarkMagenta, true);
                            AppendText(channelRtb, " (" + reason + ") ***", System.Drawing.Color.Maroon, false);
                        }

                        // Resaltar la pestaña si es un canal
                        HighlightTab(channel);

                        // Eliminar el nick del ListBox del canal correspondiente
                        if (channelListBoxes.TryGetValue(channel, out ListBox lstbx))
                        {
                            // Removes only the first entry whose trimmed text equals the nick
                            // exactly, case included. An entry shown with a prefix, such as
                            // "@nick", does not match and stays in the list.
                            for (int i = 0; i < lstbx.Items.Count; i++)
                            {
                                if (lstbx.Items[i].ToString().Trim() == nick)
                                {
                                    lstbx.Items.RemoveAt(i);
                                    System.Diagnostics.Debug.WriteLine("Canal: " + nick + " Eliminado de " + channel);
                                    break; // Salir del bucle cuando se haya encontrado y eliminado el nick
                                }
                            }
                            lstbx.Invalidate(); // Redibujar el ListBox para reflejar los cambios
                        }

                        // Limpiar el topic del usuario expulsado si existe
                        if (channelTopics.ContainsKey(nick))
                        {
                            channelTopics.Remove(nick); // Eliminamos el topic del diccionario
                        }
                    }
                }
                else
                {
                    // Si no tienes ningún canal disponible, puedes manejar el mensaje de forma alternativa
                    System.DateTime currentTime = System.DateTime.Now;
                    string formattedTime = currentTime.ToString("HH:mm");
                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - " + nick + " ha sido expulsado del canal " + channel + " por " + who, System.Drawing.Color.Black, true);
                }
            }));
        }

        private void OnBan(object sender, BanEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                string canal = e.Channel;
                string nick = e.Hostmask;
                string who = e.Who;

                if (nick.Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Obtener la hora actual
                DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");
                string channelNick = canal + "NICKS";

                string banMessage = $"\r\n{formattedTime} -  *** El usuario {nick} ha sido baneado por {who}";

                // Si el canal está abierto, buscar el RichTextBox correspondiente y añadir el mensaje
                BufferedRichTextBox targetRichTextBox = null;

                if (channelRichTextBoxes.TryGetValue(canal, out targetRichTextBox))
                {
                    AppendText(targetRichTextBox, banMessage, System.Drawing.Color.Black, true);
                    // Resaltar la pestaña si es un canal
                    HighlightTab(canal);
                }
                // Si el nick es un privado abierto, mostrar el mensaje en la ventana privada
                else if (privateChatForms.TryGetValue(nick, out privado privForm) && !privForm.IsDisposed)
                {
                    AppendText(privForm.RichTextBox1, banMessage, System.Drawing.Color.Black, true); // Mostrar el mensaje en ventana privada
                }
                else
                {
                    // Si el mensaje es para el canal de estado (para cualquier cosa que no sea un canal, por ejemplo, mensajes privados)
                    DateTime statusTime = System.DateTime.Now;
                    string statusFormattedTime = statusTime.ToString("HH:mm");

                    // Escribir en el canal de estado
                    AppendText(StatusTextBox, "\r\n" + statusFormattedTime + " - " + banMessage, System.Drawing.Color.Black, true);
                }
            }));
        }
    }
}
