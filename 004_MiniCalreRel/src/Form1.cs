/*
 * Part of the main window of an IRC client built on SmartIrc4net. It manages channel tabs, each
 * channel's nick list and the window title, runs the nick-list and tab context-menu actions,
 * switches colour schemes and saves settings on close. Channel state is held in three dictionaries
 * keyed by channel name: channelTabs, channelListBoxes and channelRichTextBoxes. A channel's tab
 * text is that same name, so GetActiveChannel's result is the key nearly every handler uses. Index
 * 0 is treated as the "Estado" status tab. Moderation commands go out either as raw IRC commands
 * or as text messages to "CHaN", depending on the channelImAccs flag for the lowercased channel
 * name.
 */
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Removes one nick from a channel's nick list, whichever of the prefixes "", "+", "@" or
        /// "%" it is shown with. If the channel has no list box, nothing happens.
        /// </summary>
        public void RemoveUserFromListBox(string channel, string nick)
        {
            if (channelListBoxes.ContainsKey(channel))
            {
                var lb = channelListBoxes[channel];
                // The prefixes are tried in this order, and the loop stops at the first exact
                // match. For "ana", the entry "ana" is tried first, then "+ana", "@ana" and
                // "%ana". A nick shown with any other prefix is not removed.
                var prefixes = new string[] { "", "+", "@", "%" };

                // The top visible row is saved and restored, and the removal is wrapped in
                // BeginUpdate/EndUpdate. This keeps the list from redrawing or jumping to another
                // scroll position when an item above the view disappears.
                int scrollPos = lb.TopIndex;
                lb.BeginUpdate();

                foreach (var pfx in prefixes)
                {
                    string candidate = pfx + nick;
                    // ListBox.FindStringExact ignores case, so "ANA" also matches an entry "ana".
                    int idx = lb.FindStringExact(candidate);
                    if (idx >= 0)
                    {
                        lb.Items.RemoveAt(idx);
                        break;
                    }
                }

                lb.TopIndex = scrollPos;
                lb.EndUpdate();
            }
        }

        /// <summary>
        /// On a right click, finds the tab whose header rectangle holds the pointer.
        /// </summary>
        private void TabControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                int i;
                var loopTo = TabControl1.TabPages.Count - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    if (TabControl1.GetTabRect(i).Contains(e.Location))
                    {
                        // The tab is selected before the menu is shown because the menu's Close
                        // item acts on SelectedTab, not on the tab that was clicked. While areBan
                        // is set, no menu is shown and the strip's opacity is set to zero instead.
                        if (!areBan)
                        {
                            TabControl1.SelectedIndex = i;
                            ContextMenuStrip1.Show(TabControl1, e.Location);
                        }
                        else
                        {
                            ContextMenuStrip1.Opacity = 0.0d;
                        }
                        break;
                    }
                }
            }
        }

        // Cerrar canal seleccionado
        private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected tab's text is the channel key that CloseChannel looks up in the
            // dictionaries.
            if (TabControl1.SelectedTab is object && TabControl1.SelectedTab is object)
            {
                string selectedChannel = TabControl1.SelectedTab.Text;
                CloseChannel(selectedChannel);
            }
        }

        /// <summary>
        /// Leaves a channel and removes its tab and its entries in all three channel dictionaries.
        /// All of this happens only while connected and with a non-empty name. Any exception is
        /// caught and discarded. For example, a name missing from channelTabs throws at the indexer
        /// and leaves every dictionary untouched.
        /// </summary>
        private void CloseChannel(string channel)
        {
            try
            {
                if (irc.IsConnected && !string.IsNullOrEmpty(channel))
                {
                    // The PART is sent only when canJ is false; the local tab is removed either
                    // way.
                    if (!canJ)
                    {
                        irc.RfcPart(channel);
                    }

                    var tab = channelTabs[channel];
                    int index = TabControl1.TabPages.IndexOf(tab);

                    // Mover el foco antes de cerrar la pestaña
                    if (TabControl1.TabPages.Count > 1)
                    {
                        if (index < TabControl1.TabPages.Count - 1)
                        {
                            TabControl1.SelectedIndex = index + 1; // Pasar a la pestaña de la derecha
                        }
                        else if (index - 1 >= 0)
                        {
                            TabControl1.SelectedIndex = index - 1; // Pasar a la pestaña de la izquierda si es la última
                        }
                    }

                    if (TabControl1.TabPages.Contains(tab))
                    {
                        TabControl1.TabPages.Remove(tab);
                    }

                    // All three dictionaries are cleared for the channel, so later lookups by this
                    // name find nothing.
                    channelRichTextBoxes.Remove(channel);
                    channelListBoxes.Remove(channel);
                    channelTabs.Remove(channel);

                    // After a close, HighlightTab is called with the status tab's name.
                    HighlightTab("Estado");
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            // ConnectToIrc runs on a background thread so the form keeps responding while it
            // works. Being a background thread, it does not keep the process alive once the window
            // closes.
            var connectThread = new Thread(ConnectToIrc);
            connectThread.IsBackground = true;
            connectThread.Start();
        }

        ///  CANAL

        // Unir al canal especificado
        private void AbrirSALAToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // privFocus stays true while the channel dialog is open. It is reset only inside the
            // branch below, so a blank channel name leaves it true.
            privFocus = true;
            Mini_CalreRel.My.MyProject.Forms.frmchan.ShowDialog(); // Mostrar formulario para pedir el canal
            string canal = Mini_CalreRel.My.MyProject.Forms.frmchan.canal;

            if (!string.IsNullOrWhiteSpace(canal))
            {
                // A name without a leading "#" gets one: "chat" becomes "#chat".
                if (!canal.StartsWith("#"))
                    canal = "#" + canal;

                // The requested channel is stored in joinBancanal before the JOIN is sent.
                joinBancanal = canal;

                irc.RfcJoin(canal);

                // Buscar la pestaña en el TabControl que corresponda al canal
                foreach (TabPage tab in TabControl1.TabPages)
                {
                    if (tab.Text.Equals(canal, StringComparison.OrdinalIgnoreCase))
                    {
                        TabControl1.SelectedTab = tab;
                        break;
                    }
                }

                privFocus = false;
            }
        }

        /// COLORES

        // Cambiar color cromatico de los componentes del Form1.
        private void SetColorScheme(Color backColor, Color listBoxColor, Color textBoxColor, Color statusColor, Color richTextBoxColor)
        {
            // Recorrer todas las pestañas.
            foreach (TabPage tab in TabControl1.TabPages)
            {
                // Cambiar el color de fondo de la pestaña.
                tab.BackColor = backColor;

                // Recorrer todos los controles de cada pestaña.
                foreach (Control control in tab.Controls)
                {
                    if (control is RichTextBox richTextBox)
                    {
                        richTextBox.BackColor = richTextBoxColor;
                    }
                    else if (control is ListBox listBox)
                    {
                        listBox.BackColor = listBoxColor;
                    }
                    else if (control is TextBox textBox)
                    {
                        textBox.BackColor = textBoxColor;
                    }
                }
            }

            // StatusTextBox
            StatusTextBox.BackColor = statusColor;

            // Aplicar los colores del texto y de la caja de mensaje a los privados.
            foreach (var privado in privateChatForms.Values)
            {
                privado.RichTextBox1.BackColor = richTextBoxColor;
                privado.txtSendMessage.BackColor = textBoxColor;
            }
        }

        // A partir de aqui, todo es para que al pulsar los botones, se cambie los colores cromaticos al form.
        private void PictureBox2_Click(object sender, EventArgs e)
        {
            // Each scheme handler also sets exactly one of the four flags turquesa, blue, gold and
            // dark. Form1_Closing reads these flags to save the scheme name.
            SetColorScheme(SystemColors.ActiveCaption, Color.FromArgb(61, 105, 162), Color.FromArgb(206, 223, 240), SystemColors.ActiveCaption, SystemColors.ActiveCaption);
            turquesa = false;
            blue = true;
            gold = false;
            dark = false;
        }

        private void PictureBox1_Click(object sender, EventArgs e)
        {
            SetColorScheme(Color.DarkGray, Color.Black, Color.Gainsboro, Color.DarkGray, Color.DarkGray);
            turquesa = false;
            blue = false;
            gold = false;
            dark = true;
        }

        private void PictureBox4_Click(object sender, EventArgs e)
        {
            SetColorScheme(Color.FromArgb(115, 178, 180), Color.DarkCyan, Color.FromArgb(201, 233, 233), Color.FromArgb(115, 178, 180), Color.FromArgb(115, 178, 180));
            turquesa = true;
            blue = false;
            gold = false;
            dark = false;
        }

        private void PictureBox3_Click(object sender, EventArgs e)
        {
            SetColorScheme(Color.FromArgb(235, 187, 82), Color.FromArgb(199, 136, 6), Color.PaleGoldenrod, Color.FromArgb(235, 187, 82), Color.FromArgb(235, 187, 82));
            turquesa = false;
            blue = false;
            gold = true;
            dark = false;
        }

        // Cerrar todos los canales abiertos excepto el inicial
        private void CloseAllChannels()
        {
            try
            {
                // The tabs are gathered into a list first and removed afterwards. Removing by
                // index inside the loop would shift the later tabs down, so every other tab would
                // be skipped.
                var canalesAEliminar = new List<TabPage>();

                // Guardar todas las pestañas excepto la primera (asumiendo que es "Estado")
                for (int i = 1, loopTo = TabControl1.TabPages.Count - 1; i <= loopTo; i++)
                    canalesAEliminar.Add(TabControl1.TabPages[i]);

                // Eliminar las pestañas de los canales
                foreach (var tab in canalesAEliminar)
                    TabControl1.TabPages.Remove(tab);

                // Limpiar los diccionarios relacionados con los canales
                channelRichTextBoxes.Clear();
                channelListBoxes.Clear();
                channelTabs.Clear();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Obtener el numero de usuarios de el canal activo
        private int GetUserCountInActiveListBox()
        {
            int GetUserCountInActiveListBox;
            string activeChannel = GetActiveChannel();

            if (string.IsNullOrEmpty(activeChannel))
            {
                GetUserCountInActiveListBox = 0;
            }
            else if (channelListBoxes.ContainsKey(activeChannel))
            {
                GetUserCountInActiveListBox = channelListBoxes[activeChannel].Items.Count;
            }
            else
            {
                GetUserCountInActiveListBox = 0;
            }

            return GetUserCountInActiveListBox;
        }

        // Eliminar los caracteres de colores e informacion del topic
        public string EliminarCaracteres(string input)
        {
            string pattern = @"\u0003(\d{1,2})(,(\d{1,2}))?|(\x02)(.*?)|(\x0F)|(\x03)";
            string result = Regex.Replace(input, pattern, "");
            return result;
        }

        // Obtener el canal activo
        public string GetActiveChannel()
        {
            // When no tab is selected, SelectedTab is null and the access throws. The exception is
            // swallowed, so callers receive null and must handle it.
            string GetActiveChannel = null;
            try
            {
                GetActiveChannel = TabControl1.SelectedTab.Text;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }

            return GetActiveChannel;
        }

        // Obtener el topic del canal activo
        private string GetCleanTopicForActiveChannel()
        {
            string GetCleanTopicForActiveChannel;
            string activeChannel = GetActiveChannel();

            // Returns null for no active tab or for the placeholder "Ningún canal activo"
            // (compared ignoring case). It also returns null for a channel with no stored topic.
            // Otherwise it returns the stored topic with the formatting codes removed by
            // EliminarCaracteres.
            if (string.IsNullOrEmpty(activeChannel) || Operators.CompareString(activeChannel, "Ningún canal activo", true) == 0)
            {
                GetCleanTopicForActiveChannel = null;
            }

            else if (channelTopics.ContainsKey(activeChannel))
            {
                string topic = channelTopics[activeChannel];

                string cleanTopic = EliminarCaracteres(topic);
                GetCleanTopicForActiveChannel = cleanTopic;
            }
            else
            {
                GetCleanTopicForActiveChannel = null;
            }

            return GetCleanTopicForActiveChannel;
        }

        // Actualizar el titulo superior del formulario principal
        private async void UpdateWindowTitle()
        {
            // Builds the title from the active channel, its user count and its cleaned topic. Any
            // exception is discarded, which leaves the previous title in place.
            try
            {
                string activeChannel = GetActiveChannel();

                // The topic lookup runs on the UI thread, as does the setting of Text.
                string topic = await Task.FromResult(GetCleanTopicForActiveChannel());

                string barDuck;

                if (string.IsNullOrEmpty(activeChannel) || Operators.CompareString(activeChannel, "Ningún canal activo", true) == 0)
                {
                    barDuck = "Mini-CalreRel 2.4";
                }
                else
                {
                    int userCount = GetUserCountInActiveListBox();

                    string titleSuffix;

                    if (string.IsNullOrWhiteSpace(topic))
                        titleSuffix = userCount == 1 ? "usuario" : "usuarios";
                    else
                        titleSuffix = userCount == 1 ? "usuario | " : "usuarios | ";

                    // Topics longer than 250 characters are cut to their first 247 characters plus
                    // "...", so the topic part never exceeds 250. A 300-character topic shows as
                    // 247 characters followed by "...".
                    string topicShort = string.IsNullOrWhiteSpace(topic) ? "" : (topic.Length > 250 ? $"{topic.Substring(0, 247)}..." : topic);
                    // Example title: "Mini-CalreRel 2.4 - #chat - 12 usuarios | topic". The singular
                    // form is used only for exactly one user, so zero users also reads "usuarios".
                    barDuck = $"Mini-CalreRel 2.4 - {activeChannel} - {userCount} {titleSuffix}{topicShort}";
                }

                Text = barDuck;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// The title is rebuilt on every timer tick, so topic, tab and user-count changes show up
        /// within one interval.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            UpdateWindowTitle();
        }

        // Cerrar todos los privados
        public void CloseAllPrivates()
        {
            try
            {
                // ToList takes a snapshot of the forms, so closing a form can change
                // privateChatForms without breaking the loop. Forms that are null or already
                // disposed are skipped.
                foreach (var chatForm in privateChatForms.Values.ToList())
                {
                    if (chatForm is object && !chatForm.IsDisposed)
                    {
                        chatForm.Close();
                    }
                }

                // Limpiar el diccionario si por alguna razón aún contiene entradas
                privateChatForms.Clear();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Solicitar nuevo nick
        private void CambiarNickToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // privFocus is reset only when the dialog returns OK.
            privFocus = true;
            if (Mini_CalreRel.My.MyProject.Forms.frmpass.ShowDialog() == DialogResult.OK)
            {
                newNick = Mini_CalreRel.My.MyProject.Forms.frmpass.nick;
                pass = Mini_CalreRel.My.MyProject.Forms.frmpass.password;

                if (irc.IsConnected)
                {
                    // The new nick and the password are joined with ":" and sent as the single
                    // NICK argument. They are sent only while connected, but newNick and pass are
                    // stored either way.
                    irc.RfcNick(newNick  + ":" + pass);
                }

                privFocus = false;
            }
        }
    
        // Guardar canales para abrir al reconectar
        private void saveChannels()
        {
            try
            {
                var tabNames = new List<string>();

                if (channelTabs.Count > 0)
                {
                    int i = 0;
                    foreach (var kvp in channelTabs)
                    {
                        string key = kvp.Key;
                        if (!string.IsNullOrEmpty(key))
                            tabNames.Add(key);
                        i += 1;
                    }

                    My.MySettingsProperty.Settings.Channels = string.Join(",", tabNames);
                    My.MySettingsProperty.Settings.Save();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Evento que guarda los ajustes al cerrar el programa
        private void Form1_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The flags are checked in the order blue, gold, turquesa, dark, and the first one
                // set names the saved scheme. If none is set, the Color setting keeps its old
                // value.
                if (blue)
                {
                    My.MySettingsProperty.Settings.Color = "blue";
                }
                else if (gold)
                {
                    My.MySettingsProperty.Settings.Color = "gold";
                }
                else if (turquesa)
                {
                    My.MySettingsProperty.Settings.Color = "turquesa";
                }
                else if (dark)
                {
                    My.MySettingsProperty.Settings.Color = "dark";
                }

                // Settings are saved before the channel list and the disconnect, so a failure in
                // those later steps does not lose the colour or window state. saveChannels saves
                // the settings a second time.
                My.MySettingsProperty.Settings.Maxmin = MaxMin;
                My.MySettingsProperty.Settings.Save();
                saveChannels();
                DisconnectFromIrc();
                Application.Exit();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Unirte al canal con doble click en la ventana de estado
        private void StatusTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // On a double click over a channel name in the status box, joins that channel and
            // selects its tab if the tab already exists.
            if (isConnected)
            {
                int pos = StatusTextBox.GetCharIndexFromPosition(e.Location);
                string canal = GetWordAtPosition(pos, "#", StatusTextBox);

                if (IsCursorOnChan(pos, StatusTextBox) && !string.IsNullOrWhiteSpace(canal))
                {
                    // A lone "#" (after trimming) is kept as is. Any other word missing the
                    // leading "#" gets one.
                    if (Operators.CompareString(canal.Trim().ToLower(), "#", true) == 0)
                    {
                        canal = "#";
                    }
                    else if (!canal.StartsWith("#"))
                    {
                        canal = "#" + canal;
                    }

                    // One trailing period is dropped, so "#chat." taken from the end of a sentence
                    // joins "#chat".
                    if (canal.EndsWith("."))
                    {
                        canal = canal.Substring(0, canal.Length - 1);
                    }

                    joinBancanal = canal;
                    irc.RfcJoin(canal);

                    // Buscar la pestaña en el TabControl para seleccionarla automáticamente
                    foreach (TabPage tab in TabControl1.TabPages)
                    {
                        if (tab.Text.Equals(canal, StringComparison.OrdinalIgnoreCase))
                        {
                            TabControl1.SelectedTab = tab;
                            break;
                        }
                    }
                }
            }
        }

        // Cambiar color de canales en la ventana de estado
        private void StatusTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Switches the cursor to a hand over channel names and back to an I-beam elsewhere.
            // isoutC and isonC record the current state, so the cursor is assigned only when the
            // pointer crosses between the two areas, not on every move.
            try
            {
                if (isConnected && sender is RichTextBox rich)
                {
                    int pos = rich.GetCharIndexFromPosition(e.Location);

                    if (IsCursorOnChan(pos, rich))
                    {
                        if (!isoutC)
                        {
                            rich.Cursor = Cursors.Hand;
                            isoutC = true;
                            isonC = false;
                        }
                    }
                    else if (!isonC)
                    {
                        rich.Cursor = Cursors.IBeam;
                        isoutC = false;
                        isonC = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void StatusTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Verifica que el enlace no esté vacío
            if (!string.IsNullOrWhiteSpace(e.LinkText))
            {
                string link = e.LinkText.Trim();
                Uri uri;
                if (!Uri.TryCreate(link, UriKind.Absolute, out uri) && !Uri.TryCreate("http://" + link, UriKind.Absolute, out uri))
                    return;

                // Only http, https and mailto URIs are passed to Process.Start; any other scheme
                // does nothing.
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto)
                {
                    Process.Start(uri.AbsoluteUri);
                }
            }
        }

        // Posicionar barra abajo en la ventana de estado
        private void StatusTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Every text change scrolls the status box to the caret so the newest line stays
                // visible. It also calls HighlightTab for "Estado".
                StatusTextBox.SelectionCharOffset = 4;
                StatusTextBox.ScrollToCaret();
                HighlightTab("Estado");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var err = ex;
                ProjectData.ClearProjectError();
            }
        }

        // No ver anuncio de entradas del resto de usuarios en los canales
        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The status message is written only while connected, but the check box's state
            // changes either way. The text reports the new state: unchecked means entry notices
            // are "DESACTIVADO", checked means "ACTIVADO".
            if (isConnected)
            {
                string time = DateTime.Now.ToString("HH:mm");
                if (!CheckBox1.Checked)
                {
                    AppendText(StatusTextBox, "\r\n" + time + " - Has ", Color.Black);
                    AppendText(StatusTextBox, "DESACTIVADO", Color.Black, true);
                    AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black);
                    AppendText(StatusTextBox, "ENTRADA", Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black);
                }
                else
                {
                    AppendText(StatusTextBox, "\r\n" + time + " - Has ", Color.Black);
                    AppendText(StatusTextBox, "ACTIVADO", Color.Black, true);
                    AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black);
                    AppendText(StatusTextBox, "ENTRADA", Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black);
                }

                TabReset();
            }
        }

        // No ver anuncio de salidas del resto de usuarios en los canales
        private void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as CheckBox1, reporting the state of exit notices instead of entry
            // notices.
            if (isConnected)
            {
                string time = DateTime.Now.ToString("HH:mm");
                if (!CheckBox2.Checked)
                {
                    AppendText(StatusTextBox, "\r\n" + time + " - Has ", Color.Black);
                    AppendText(StatusTextBox, "DESACTIVADO", Color.Black, true);
                    AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black);
                    AppendText(StatusTextBox, "SALIDA", Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black);
                }
                else
                {
                    AppendText(StatusTextBox, "\r\n" + time + " - Has ", Color.Black);
                    AppendText(StatusTextBox, "ACTIVADO", Color.Black, true);
                    AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black);
                    AppendText(StatusTextBox, "SALIDA", Color.Black, true);
                    AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black);
                }

                TabReset();
            }
        }

        // Poner/quitar ignore a un usuario en específico
        private void PonerIgnoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string time = DateTime.Now.ToString("HH:mm");
            string channel = GetActiveChannel();
            // The channelListBoxes indexer throws KeyNotFoundException when the active tab has no
            // nick list, such as the "Estado" tab. The same lookup is used by the other menu
            // handlers below.
            var listBox = channelListBoxes[channel];

            if (listBox.SelectedItem is object)
            {
                string realOp = listBox.SelectedItem.ToString(); // Usar una variable específica para el OP real

                // Quitar cualquier prefijo del nombre
                if (realOp.StartsWith("@") || realOp.StartsWith("+") || realOp.StartsWith("%"))
                {
                    // Only one leading "@", "+" or "%" is removed before the nick is compared or
                    // stored.
                    realOp = realOp.Substring(1);
                }

                // Toggles the nick in the ignore list: it is added when absent and removed when
                // present. The user's own nick, compared ignoring case, is never added or removed.
                if (!GlobalModule.ignoreList.Contains(realOp) && Operators.CompareString(realOp, nick, true) != 0)
                {
                    GlobalModule.ignoreList.Add(realOp);
                    AppendText(StatusTextBox, $"{"\r\n"}{time} - Has añadido al usuario ", Color.Black);
                    AppendText(StatusTextBox, realOp, Color.Black, true);
                    AppendText(StatusTextBox, " en la lista de ", Color.Black);
                    AppendText(StatusTextBox, "Ignores", Color.Black, true);
                    AppendText(StatusTextBox, ". A partir de ahora, no recibirás ni verás sus mensajes.\r\n", Color.Black);
                }
                else if (Operators.CompareString(realOp, nick, true) != 0)
                {
                    GlobalModule.ignoreList.Remove(realOp);
                    AppendText(StatusTextBox, $"{"\r\n"}{time} - Has quitado de la lista de ", Color.Black);
                    AppendText(StatusTextBox, "Ignores", Color.Black, true);
                    AppendText(StatusTextBox, " al usuario ", Color.Black);
                    AppendText(StatusTextBox, realOp + "\r\n", Color.Black, true);
                }

                TabReset();
            }
        }

        // Aparece la opcion de poner o quitar ignore en los let-clicks (en lugar de no poseer menú al no ser OP).
        private void ContextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            AddSubMenuWithOpChannels();

            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            if (listBox.SelectedItem is object)
            {
                string realOp = listBox.SelectedItem.ToString(); // Usar una variable específica para el OP real

                // Quitar cualquier prefijo del nombre
                if ((realOp.StartsWith("@") | realOp.StartsWith("+") | realOp.StartsWith("%")))
                {
                    realOp = realOp.Substring(1);
                }

                if (GlobalModule.ignoreList.Contains(realOp))
                {
                    PonerIgnoreToolStripMenuItem.Text = "Quitar Ignore";
                }

                else
                {
                    PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
                }
            }
        }

        // re-Join al canal
        public async void reJoin()
        {
            try
            {
                string activeChannel = GetActiveChannel();
                if (Operators.CompareString(activeChannel, "Estado", true) != 0)
                {
                    irc.RfcJoin(activeChannel);
                    foreach (string channel in GlobalModule.reJoinMessages)
                    {
                        // Task.Delay does not block the UI. The continuation returns to the UI
                        // context, so each send checks isRejoin again and stops sending once the
                        // flag is cleared elsewhere.
                        await Task.Delay(5000);
                        if (isRejoin)
                        {
                            irc.RfcPrivmsg(activeChannel, channel);
                        }
                    }
                }

                // isRejoin is cleared once all the messages have been processed, including when
                // the active tab is "Estado".
                isRejoin = false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Usar F1 para hacer re-Join al canal
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1 && isConnected)
            {
                // isRejoin must be set before reJoin runs, because reJoin sends each queued
                // message only while the flag is true.
                isRejoin = true;
                reJoin();
            }
        }

        // Solicitar información (WHOIS y WHO) del usuario seleccionado en el canal
        private void InfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];

            if (listBox.SelectedIndex != -1)
            {
                string selectedUser = listBox.SelectedItem.ToString();

                // Quitar cualquier prefijo del nombre
                if ((selectedUser.StartsWith("@") | selectedUser.StartsWith("+") | selectedUser.StartsWith("%")))
                    selectedUser = selectedUser.Substring(1);

                // Realizar un WHOIS sobre el usuario
                Channels = "";
                isReg = "";
                isNickInfo = true;
                irc.RfcWhois(selectedUser);
                irc.RfcWho(selectedUser);
            }
        }

        // Subopciones de info
        private void InfoCanalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only when imReg is set: sends "info <channel>" as a message to "CHaN", clears
            // noChan, logs the request in the status box and switches to tab 0.
            if (imReg)
            {
                string time = DateTime.Now.ToString("HH:mm");
                string channel = GetActiveChannel();
                noChan = false;
                string infoChan = "info " + channel;
                irc.SendMessage(SendType.Message, "CHaN", infoChan);

                AppendText(StatusTextBox, "\r\n" + time + " - Has solicitado información sobre el canal ", Color.Black);
                AppendText(StatusTextBox, channel + "\r\n\r\n", Color.Black, true);
                TabControl1.SelectedIndex = 0;
            }
        }

        // Dar OP a un usuario en específico
        private void DarOPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            if (listBox.SelectedIndex != -1)
            {
                string realOp = listBox.SelectedItem.ToString();

                // A nick already shown with "@" is skipped. A "+" or "%" prefix is removed before
                // the command is sent.
                if (!realOp.StartsWith("@"))
                {
                    // Quitar cualquier prefijo del nombre.
                    if (realOp.StartsWith("+") | realOp.StartsWith("%"))
                        realOp = realOp.Substring(1);

                    // The channelImAccs lookup uses the lowercased channel name and throws if the
                    // key is absent. When the flag is true, "OP <channel> <nick>" is sent to
                    // "CHaN". Otherwise a MODE +o is sent. For "+ana" in "#Chat", the key is
                    // "#chat" and the result is "OP #Chat ana" or MODE #Chat "+o ana".
                    if (channelImAccs[channel.ToLower()])
                    {
                        var cmd1 = "OP " + channel + " " + realOp;
                        irc.SendMessage(SendType.Message, "CHaN", cmd1);
                    }
                    else
                    {
                        irc.RfcMode(channel, "+o " + realOp);
                    }
                }
            }
        }

        // Quitar OP a un usuario en específico
        private void QuitarOPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            if (listBox.SelectedIndex != -1)
            {
                string realOp = listBox.SelectedItem.ToString();

                // Runs only for nicks shown with "@". The prefix is removed and either "DEOP" to
                // "CHaN" or MODE -o is sent, chosen as in DarOP.
                if (realOp.StartsWith("@"))
                {
                    // Quitar cualquier prefijo del nombre.
                    if (realOp.StartsWith("@") | realOp.StartsWith("+") | realOp.StartsWith("%"))
                        realOp = realOp.Substring(1);

                    if (channelImAccs[channel.ToLower()])
                    {
                        var cmd1 = "DEOP " + channel + " " + realOp;
                        irc.SendMessage(SendType.Message, "CHaN", cmd1);
                    }
                    else
                    {
                        irc.RfcMode(channel, "-o " + realOp);
                    }
                }
            }
        }

        // Dar VOZ a un usuario en específico
        private void DarVOZVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            if (listBox.SelectedIndex != -1)
            {
                string realOp = listBox.SelectedItem.ToString();

                // Skipped for nicks already shown with "+". Nicks shown with "@" or "%" still get
                // voice after their prefix is removed.
                if (!realOp.StartsWith("+"))
                {
                    // Quitar cualquier prefijo del nombre
                    if (realOp.StartsWith("@") | realOp.StartsWith("%"))
                        realOp = realOp.Substring(1);

                    if (channelImAccs[channel.ToLower()])
                    {
                        var cmd1 = "VOICE " + channel + " " + realOp;
                        irc.SendMessage(SendType.Message, "CHaN", cmd1);
                    }
                    else
                    {
                        irc.RfcMode(channel, "+v " + realOp);
                    }
                }
            }
        }

        // Quitar VOZ a un usuario en específico
        private void QuitarVOZvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            if (listBox.SelectedIndex != -1)
            {
                // Unlike the other mode actions, there is no prefix check here: any selected nick
                // gets DEVOICE or MODE -v after one prefix character is removed.
                string realOp = listBox.SelectedItem.ToString();

                // Quitar cualquier prefijo del nombre.
                if (realOp.StartsWith("@") | realOp.StartsWith("+") | realOp.StartsWith("%"))
                    realOp = realOp.Substring(1);

                if (channelImAccs[channel.ToLower()])
                {
                    var cmd1 = "DEVOICE " + channel + " " + realOp;
                    irc.SendMessage(SendType.Message, "CHaN", cmd1);
                }
                else
                {
                    irc.RfcMode(channel, "-v " + realOp);
                }
            }
        }

        // Expulsar usuario del canal
        private void EToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            if (listBox.SelectedIndex != -1)
            {
                // The kick targets the bare nick, so one leading prefix is removed first.
                string realOp = listBox.SelectedItem.ToString();

                // Quitar cualquier prefijo del nombre.
                if (realOp.StartsWith("@") | realOp.StartsWith("+") | realOp.StartsWith("%"))
                    realOp = realOp.Substring(1);

                // Every kick carries the fixed reason "Mini-CalreRel 2.4".
                irc.RfcKick(channel, realOp, "Mini-CalreRel 2.4");
            }
        }

        // Baneo + expulsión al nick seleccionado
        private void BanearYExpulsarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // GetActiveChannel is called twice, once for the list lookup and once for the channel
            // used in the commands.
            var listBox = channelListBoxes[GetActiveChannel()];
            string channel = GetActiveChannel();

            if (listBox.SelectedIndex != -1)
            {
                string realOp = listBox.SelectedItem.ToString();

                // Si el nick tiene @, + o %, quitarlos
                if (realOp.StartsWith("@") | realOp.StartsWith("+") | realOp.StartsWith("%"))
                {
                    realOp = realOp.Substring(1);
                }

                // Paso 1: Ejecutar /mode +b nick 
                irc.RfcMode(channel, "+b " + realOp);

                // Paso 2: si el nick no es tuyo, añadirlo a la lista de ignore.
                if (Operators.CompareString(realOp, nick, true) != 0)
                    GlobalModule.ignoreList.Add(realOp);

                // Paso 3: Ejecutar /KICK channel nick 
                irc.RfcKick(channel, realOp, "Mini-CalreRel 2.4");
            }
        }

        // Desbanear a un usuario del canal
        private void QuitarBAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            var listBox = channelListBoxes[channel];
            string time = DateTime.Now.ToString("HH:mm");

            if (listBox.SelectedIndex != -1)
            {
                string realOp = listBox.SelectedItem.ToString();

                if (realOp.StartsWith("@") | realOp.StartsWith("+") | realOp.StartsWith("%"))
                    realOp = realOp.Substring(1);

                // canUnban is set before the unban request is sent.
                canUnban = true;

                // When the channel's channelImAccs flag is true, "UNBAN <channel> <nick>" goes to
                // "CHaN". Otherwise MODE -b is sent with the mask "<nick>!*@*", for example "-b
                // ana!*@*".
                if (channelImAccs[channel.ToLower()])
                {
                    var cmd1 = "UNBAN " + channel + " " + realOp;
                    irc.SendMessage(SendType.Message, "CHaN", cmd1);
                }
                else
                {
                    var cmd1 = "-b " + realOp + "!*@*";
                    irc.RfcMode(channel, cmd1);
                }

                // Unbanning also removes the nick from the ignore list.
                if (GlobalModule.ignoreList.Contains(realOp))
                    GlobalModule.ignoreList.Remove(realOp);

                // Actualizar la TabPage para eliminar el símbolo de interacción
                TabReset();
            }
        }

        // Salir y entrar al canal
        private void SalirYEntrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();

            // Thread.Sleep blocks the calling UI thread for 500 ms between PART and JOIN, so the
            // window does not respond during that pause.
            irc.RfcPart(channel);
            Thread.Sleep(500);
            irc.RfcJoin(channel);
        }

        // Lista de baneos del canal
        private void ListaBaneosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The ban list is requested only when no open form is named "Banlist" (compared
            // ignoring case), so a second window is not opened while one is showing.
            if (!Application.OpenForms
                            .OfType<Form>()
                            .Any(f => Operators.CompareString(f.Name, "Banlist", true) == 0))
            {
                string channel = GetActiveChannel();
                // irc.Ban is called with only the channel, which asks the server for that
                // channel's ban list.
                irc.Ban(channel);
            }
        }
    }
}
