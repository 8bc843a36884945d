/*
 * Handles the main window's menus, context menus, check boxes, status-box mouse events, timer
 * ticks and closing for an IRC client built on SmartIrc4net. Most user actions read the active
 * channel from GetActiveChannel and the selected entries of that channel's list box in
 * channelListBoxes. They remove the +, % and @ prefixes and send commands through the shared irc
 * connection, then log the action in StatusTextBox or pass it to PublicarActuacion. Flags shared
 * with the rest of Form1 steer the flow: isConnected and imReg gate actions, isRejoin and partJoin
 * mark joins in progress, and whoisQueue with isProcessingWhois paces WHOIS requests. On closing,
 * the colour, lists, window state and open channel tabs go to the application settings before QUIT
 * is queued; reJoin later reads that channel list back and then empties it.
 */
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using Mini_CalreRel.My.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        // Método simple (sin imagen) para usar GetActiveChannel
        private string GetCleanTopicForActiveChannel()
        {
            // Returns null in three cases: there is no active channel, the active channel is the
            // placeholder text, or channelTopics has no entry for it. Otherwise it returns the
            // stored topic after EliminarCaracteres has processed it.
            var activeChannel = GetActiveChannel();
            // The placeholder is compared ignoring case, so "ningún canal activo -" is treated the
            // same as the exact text.
            if (string.IsNullOrEmpty(activeChannel) || string.Equals(activeChannel, "Ningún canal activo -", StringComparison.OrdinalIgnoreCase))
                return null;

            if (channelTopics.ContainsKey(activeChannel))
            {
                string rawTopic = channelTopics[activeChannel];
                // Usar la función EliminarCaracteres
                string cleanTopic = EliminarCaracteres(rawTopic);
                return cleanTopic;
            }

            return null;
        }
        private async void UpdateTopicLabel()
        {
            // Timer ticks and other callers may run off the UI thread, so the call is re-queued on
            // the form's thread with BeginInvoke before TopText is touched. The current call then
            // returns without doing anything else.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateTopicLabel));
                return;
            }
            var activeChannel = GetActiveChannel();

            // With no real active channel, TopText keeps whatever text it already shows.
            if (string.IsNullOrEmpty(activeChannel) || string.Equals(activeChannel, "Ningún canal activo -", StringComparison.OrdinalIgnoreCase))
                return;

            if (channelTopics.ContainsKey(activeChannel))
            {
                string fullTopicWithImage = channelTopics[activeChannel];
                string cleanTopic = EliminarCaracteres(fullTopicWithImage);

                // The topic is shown only when the cleaned text is non-empty and showtopic is set.
                // An empty topic, a hidden topic and a channel with no stored topic all show the
                // same placeholder banner.
                if ((cleanTopic.Length > 0) && showtopic)
                {
                    string displayTopic = cleanTopic;
                    {
                        TopText.Text = displayTopic;
                    }
                    return;
                }
                else
                {
                    TopText.Text = "<---------|  Tema  |--------->";
                    return;
                }
            }
            else
            {
                TopText.Text = "<---------|  Tema  |--------->";
            }
        }
        private void Timer1_Tick(object sender, EventArgs e)
        {
            // Each tick refreshes the window title first and then the topic label, so both follow
            // channel and topic changes without any explicit event.
            UpdateWindowTitle();
            UpdateTopicLabel();
        }
        public void CloseAllPrivates()
        {
            // The loop walks a snapshot of the values, so privateChatForms can change while forms
            // close without breaking the enumeration. Null or already disposed forms are skipped.
            foreach (var frm in privateChatForms.Values.ToList())
            {
                if (frm != null && !frm.IsDisposed)
                    frm.Close();
            }
            // Every entry is removed afterwards, including the skipped null or disposed ones, so
            // the dictionary ends up empty.
            privateChatForms.Clear();
        }
        private void CambiarNickToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // privFocus stays true while frmpass is shown as a modal dialog. It is set back to
            // false only after the dialog returns OK.
            privFocus = true;
            if (My.MyProject.Forms.frmpass.ShowDialog() == DialogResult.OK)
            {
                var nickInput = My.MyProject.Forms.frmpass.nick?.Trim();

                // Text containing a colon is split into nick and password. For example
                // "Pepe:clave" gives cnick "Pepe" and pass "clave". With "a:b:c" only "a" and "b"
                // are used. Input without a colon takes the password from the dialog's separate
                // password field.
                var parts = nickInput.Split(':');
                if (parts.Length >= 2)
                {
                    cnick = parts[0].Trim();
                    pass = parts[1].Trim();
                }
                else
                {
                    cnick = nickInput;
                    pass = My.MyProject.Forms.frmpass.password?.Trim();
                }

                newNick = cnick;
                // NICK is sent as nick:password in one parameter, and only while connected. When
                // offline the new values are only kept in cnick, newNick and pass.
                if (irc.IsConnected)
                {
                    irc.RfcNick(newNick + ":" + pass);
                }
                privFocus = false;
            }
        }
        private void saveChannels()
        {
            // Guardar la lista de canales para futuros inicios de Mini-IRC
            List<string> savedChannels = new List<string>();

            // The Channels setting is written only when at least one channel tab exists. With no
            // tabs, the value saved earlier stays in place.
            if (channelTabs.Count > 0)
            {
                int i = 0;
                foreach (var kvp in channelTabs)
                {
                    string canal = kvp.Key;
                    if (!string.IsNullOrEmpty(canal))
                    {
                        savedChannels.Add(canal);
                    }
                    i += 1;
                }

                // The keys are joined with commas, so tabs "#a" and "#b" are stored as "#a,#b",
                // the format reJoin later splits. Empty keys are left out.
                MySettingsProperty.Settings.Channels = string.Join(",", savedChannels);
                MySettingsProperty.Settings.Save();
            }
        }
        private void Form1_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Texto dinámico según el estado de conexión
                string exitMessage;
                // The question changes with the connection state, so the user is told when closing
                // will also disconnect.
                if (!irc.IsConnected)
                {
                    exitMessage = "¿Deseas cerrar la aplicación?";
                }
                else
                {
                    exitMessage = "¿Deseas desconectarte y cerrar la aplicación?";
                }

                // Desactivar TopMost en formularios distintos a este para que el diálogo se vea
                foreach (Form form in Application.OpenForms)
                {
                    // Other windows may be TopMost and could cover the modal question, so TopMost
                    // is turned off on every open form except this one before the MessageBox is
                    // shown.
                    if (form != this)
                        form.TopMost = false;
                }

                // Mostrar MessageBox con DialogResult
                var result = MessageBox.Show(
                    this,
                    exitMessage,
                    "Mini-CalreRel 2.5 - Confirmar salida",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question
                );

                // Si el usuario elige "No", cancelar el cierre
                if (result == DialogResult.No)
                {
                    // Restaurar TopMost en los formularios
                    foreach (Form form in Application.OpenForms)
                    {
                        // When the user declines, every other open form is set back to TopMost,
                        // whatever its earlier value was, and the close is cancelled.
                        if (form != this)
                            form.TopMost = true;
                    }
                    e.Cancel = true;
                    return;
                }

                // Guardar colores
                if (blue == true)
                {
                    // The colour flags are checked in the order blue, gold, turquesa, dark, and
                    // the first one set decides the saved value. If none is set, the stored Color
                    // is left unchanged.
                    MySettingsProperty.Settings.Color = "blue";
                }
                else if (gold == true)
                {
                    MySettingsProperty.Settings.Color = "gold";
                }
                else if (turquesa == true)
                {
                    MySettingsProperty.Settings.Color = "turquesa";
                }
                else if (dark == true)
                {
                    MySettingsProperty.Settings.Color = "dark";
                }

                // Guardar Listas
                SaveIRCopLists();
                SaveIgnoreLists();

                // Guardar valores y cerrarnos
                MySettingsProperty.Settings.Maxmin = MaxMin;
                // Maxmin and the colour are saved here. saveChannels then saves again, but only
                // when channel tabs exist.
                MySettingsProperty.Settings.Save();
                saveChannels();
                // QUIT is queued with Critical priority after all settings are saved. Any
                // exception inside this block is swallowed and e.Cancel is left false, so the
                // window still closes, and with it the application (ShutdownStyle
                // AfterMainFormCloses) and its other windows; Application.Exit here raised this
                // handler again for the main window, asking once more.
                irc.WriteLine("QUIT :" + tituloquit, Priority.Critical);
            }
            catch (Exception ex)
            {
            }
        }
        private void StatusTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double click does something only while connected. The click position is turned
            // into a character index, and that index is used to look for a channel link under the
            // pointer.
            if (isConnected)
            {
                var rtb = (RichTextBox)sender;
                int index = rtb.GetCharIndexFromPosition(e.Location);
                var clickedLink = GetChannelLinkAt(index, rtb);
                if (!string.IsNullOrEmpty(clickedLink))
                {
                    // Preconditions: channelTopics and channelTextBoxes must already hold the
                    // clicked channel, since their indexers throw on a missing key. The channel is
                    // removed from channelTabs before RfcJoin is sent.
                    rtb.Parent.Text = clickedLink;
                    TopText.Text = channelTopics[clickedLink];
                    var tb = channelTextBoxes[clickedLink];
                    tb.Parent.Focus();
                    channelTabs.Remove(clickedLink);
                    irc.RfcJoin(clickedLink);
                    SelectLastNChars(StatusTextBox, 23);
                    tb.Refresh();
                    TabControl1.Refresh();
                    TextBox1.Focus();
                }
                else
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // A plain left double click outside a link writes the waiting hint to the
                        // server's box, the status text (no channelTextBoxes entry is kept under
                        // the server name).
                        var tb = StatusTextBox;
                        DateTime now = DateTime.Now;
                        // Both shared colour fields are reset to black before the hint is written,
                        // so later AppendText calls that read them start from black.
                        noReasonColor = Color.Black;
                        defaultColor = Color.Black;
                        AppendText(tb, "\n" + now.ToString("HH:mm") + " - ", Color.Black, false);
                        AppendText(tb, "💎 Estamos en tu espera ", Color.FromArgb(64, 78, 255), false);
                        AppendText(tb, CNICK, Color.FromArgb(64, 78, 255), true);
                        AppendText(tb, "... ", Color.FromArgb(64, 78, 255), false);
                        AppendText(tb, "Entra en un canal para poder chatear.", Color.Black, false, null, false, TabControl1, false);
                        DelayedScrollTextBoxToBottom(tb);
                    }
                }
            }
        }
        private void StatusTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (isConnected)
            {
                var rtb = (RichTextBox)sender;
                int index = rtb.GetCharIndexFromPosition(e.Location);
                // The hand cursor marks a channel name under the pointer; anywhere else the normal
                // text beam is used.
                if (IsCursorOnChan(index, rtb))
                {
                    // isoutC and isonC record which cursor was last set, so Cursor is assigned
                    // only when the pointer crosses into or out of a channel name, not on every
                    // move.
                    if (isoutC == false)
                    {
                        rtb.Cursor = Cursors.Hand;
                        isoutC = true;
                        isonC = false;
                    }
                }
                else
                {
                    // Se pone en false para poder variar el raton entre elegida de canal y mirada
                    if (isonC == false)
                    {
                        rtb.Cursor = Cursors.IBeam;
                        isoutC = false;
                        isonC = true;
                    }
                }
            }
        }
        private void StatusTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Blank link text is ignored. Any other text is passed to Process.Start, then the box
            // is redrawn and focus goes back to the input box TextBox1.
            if (!string.IsNullOrWhiteSpace(e.LinkText))
            {
                Process.Start(e.LinkText);
                StatusTextBox.Refresh();
                TextBox1.Focus();
            }
        }
        private void StatusTextBox_TextChanged(object sender, EventArgs e)
        {
            HighlightTab("Estado");
            // The box counts as scrolled to the bottom when the last character's Y position is at
            // most 100 pixels below the client height. For example, Y 480 with height 400 gives 80
            // and scrolls to the end, while Y 600 gives 200 and leaves the view where the user put
            // it.
            int tolerance = 100;
            int lastCharPos = StatusTextBox.GetPositionFromCharIndex(StatusTextBox.TextLength - 1).Y;
            int visibleArea = StatusTextBox.ClientSize.Height;
            isAtBottomMap[StatusTextBox] = (lastCharPos - visibleArea) <= tolerance;

            if (isAtBottomMap[StatusTextBox])
            {
                RichTextBoxHelper.ScrollToEnd(StatusTextBox);
            }
        }
        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            string nowHHmm = DateTime.Now.ToString("HH:mm");

            // This handler only changes the tooltip and logs the new state of the join notice in
            // the status box. The tooltip always describes the action the next click will take.
            if (!CheckBox1.Checked)
            {
                myToolTip.SetToolTip(CheckBox1, "Activa el aviso cuando un usuario entra");
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ✘ Has ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "DESACTIVADO", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "ENTRADA", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black, false, null, false, TabControl1, false);
            }
            else
            {
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ✔ Has ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "ACTIVADO", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "ENTRADA", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black, false, null, false, TabControl1, false);
                myToolTip.SetToolTip(CheckBox1, "Desactiva el aviso cuando un usuario entra");
            }
        }
        private void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            string nowHHmm = DateTime.Now.ToString("HH:mm");

            // Same pattern as CheckBox1, but for the notice shown when a user leaves a channel.
            if (!CheckBox2.Checked)
            {
                myToolTip.SetToolTip(CheckBox2, "Activa el aviso cuando un usuario sale");
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ✘ Has ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "DESACTIVADO", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "SALIDA", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black, false, null, false, TabControl1, false);
            }
            else
            {
                myToolTip.SetToolTip(CheckBox2, "Desactiva el aviso cuando un usuario sale");
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ✔ Has ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "ACTIVADO", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " las notificaciones que anuncian la ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "SALIDA", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " de los usuarios en los canales.\r\n", Color.Black, false, null, false, TabControl1, false);
            }
        }
        private void PonerIgnoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string nowHHmm = DateTime.Now.ToString("HH:mm");

            // 1) Detectar el canal activo
            var activeChannel = GetActiveChannel(); // Ejemplo: "#MiCanal"
            // 2) Obtener el ListBox asociado a ese canal
            var usersBox = channelListBoxes[activeChannel];

            // The active channel must have an entry in channelListBoxes. Each selected user is
            // toggled on its own, so a selection can add some users and remove others in one
            // click.
            if (usersBox.SelectedItem != null)
            {
                foreach (var item in usersBox.SelectedItems)
                {
                    // Suponiendo que cada item es el nick del usuario
                    var userNick = item.ToString().TrimStart('+', '%', '@');
                    // The comparison is a text comparison that ignores case, so the user's own
                    // nick in any casing is never ignored.
                    if (Operators.ConditionalCompareObjectNotEqual(userNick, nick, true))
                    {
                        // 3) Asegurar que exista la lista de ignores para este "network"
                        if (!IgnoreLists.ContainsKey(Conversions.ToString(network)))
                        {
                            // The ignore set for the network is created on first use and ignores
                            // case, so "Pepe" and "pepe" count as the same entry.
                            IgnoreLists[Conversions.ToString(network)] =
                                new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        }

                        if (Operators.ConditionalCompareObjectNotEqual(userNick, nick, true))
                        {
                            // 4) Aplicar o quitar ignore
                            if (!IgnoreLists[Conversions.ToString(network)].Contains(userNick))
                            {
                                // Ignorar
                                AddIgnore(server, userNick);
                                // Refrescar la lista de usuarios para que se pinte en rojo
                                usersBox.Invalidate();
                                AppendText(StatusTextBox, $"{"\r\n"}{nowHHmm} - 😈 Has añadido al usuario ", Color.Black, false, null, false, TabControl1, false);
                                AppendText(StatusTextBox, userNick, Color.Black, true, null, false, TabControl1, false);
                                AppendText(StatusTextBox, " a la ", Color.Black, false, null, false, TabControl1, false);
                                AppendText(StatusTextBox, "Lista de Ignores", Color.Black, true, null, false, TabControl1, false);
                                AppendText(StatusTextBox, ". Este usuario seguirá ignorado hasta que lo elimines de la lista manualmente.\r\n", Color.Black, false, null, false, TabControl1, false);
                            }
                            else
                            {
                                // Quitar ignore
                                IgnoreLists[Conversions.ToString(network)].Remove(userNick);
                                // Adding goes through AddIgnore with the server name and then
                                // redraws the list box, while removing edits the network's set
                                // directly. Both cases write a line to the status box.
                                AppendText(StatusTextBox, $"{"\r\n"}{nowHHmm} - 😇 Has quitado al usuario ", Color.Black, false, null, false, TabControl1, false);
                                AppendText(StatusTextBox, userNick, Color.Black, true, null, false, TabControl1, false);
                                AppendText(StatusTextBox, " de la ", Color.Black, false, null, false, TabControl1, false);
                                AppendText(StatusTextBox, "Lista de Ignores.\r\n", Color.Black, true, null, false, TabControl1, false);
                            }
                        }
                    }
                }
            }
        }
        private void ContextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            // The OP-channel submenu is rebuilt each time the menu opens. The active channel must
            // have a list box entry.
            AddSubMenuWithOpChannels();

            // 1) Detectar el canal activo
            string activeChannel = GetActiveChannel(); // Ejemplo: "#MiCanal"
            // 2) Obtener el ListBox asociado a ese canal
            ListBox usersBox = channelListBoxes[activeChannel];

            // 3) Determinar si el usuario seleccionado está ignorado en ese canal
            if (usersBox.SelectedItem != null)
            {
                // Quita caracteres de prefijo
                var selectedUser = usersBox.SelectedItem.ToString().TrimStart('+', '%', '@');

                // The item's text matches the first selected user: "Quitar Ignore" when that user
                // is already in the network's set, otherwise "Poner Ignore". With nothing
                // selected, the text from the last opening stays.
                if (IgnoreLists.ContainsKey(Conversions.ToString(network)) &&
                    IgnoreLists[Conversions.ToString(network)].Contains(selectedUser))
                {
                    PonerIgnoreToolStripMenuItem.Text = "Quitar Ignore";
                }
                else
                {
                    PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
                }
            }

            // 4) Habilitar/deshabilitar otras opciones según 'imReg'
            if (imReg == true)
            {
                // The seventh item is enabled only when imReg is true, so it follows the
                // registration state each time the menu opens.
                ContextMenuStrip2.Items[6].Enabled = true;
            }
            else
            {
                ContextMenuStrip2.Items[6].Enabled = false;
            }
        }
        public async void reJoin()
        {
            // After a one-second pause, PART is sent for every channel in channelStatuses not
            // marked HasLeft. Channels the user left manually are not touched.
            await Task.Delay(1000);
            foreach (var p in channelStatuses)
            {
                if (!p.Value.HasLeft)
                {
                    // Sólo se procesan canales que NO hayan sido abandonados manualmente
                    irc.WriteLine("PART " + p.Key);
                }
            }

            // Obtener la lista guardada en settings
            string savedChannels = MySettingsProperty.Settings.Channels;
            // An empty or missing saved list ends the rejoin at once, after the PART commands.
            if (string.IsNullOrEmpty(savedChannels))
            {
                // No join will come back to clear the flag, so it is cleared here.
                isRejoin = false;
                return; // No hay canales guardados
            }

            // Convertir a lista quitando espacios
            string[] loadedChannels = savedChannels.Split(',');
            foreach (string saved in loadedChannels)
            {
                // Entries are trimmed and blanks skipped, so a saved value "#a, #b," yields "#a"
                // and "#b".
                string channelName = saved.Trim();
                if (string.IsNullOrEmpty(channelName))
                    continue;

                // Mantener visible en TabControl1 (no borrarlo si lo estaba)
                if (!channelTabs.ContainsKey(channelName))
                {
                    // A tab is created only when none exists, so tabs that stayed open keep their
                    // place.
                    CreateNewChannelTab(channelName);
                }

                // Marcamos que está "Retomado" => OK
                if (!channelStatuses.ContainsKey(channelName))
                    channelStatuses[channelName] = new ChannelStatus();

                // Each saved channel gets a status entry marked as not left, so a later reJoin
                // will PART it again.
                channelStatuses[channelName].HasLeft = false;

                // Volver a unirnos
                // OnJoin clears isRejoin when the join of the last saved channel comes back.
                lastChannelName = channelName;
                // lastChannelName is set before each join, so after the loop it holds the last
                // channel, for example "#b" above. Joins go out one second apart.
                irc.RfcJoin(channelName);
                await Task.Delay(1000);
            }

            // Deshabilitar menús, etc.
            ComboBox2.Enabled = false;
            // These controls are disabled only when the saved list was non-empty and all joins
            // were sent.
            ChatsToolStripMenuItem.Enabled = false;

            // Al final, limpiar la lista
            // Ya que no se pueden ver los canales cerrados
            MySettingsProperty.Settings.Channels = "";
            // The saved list is emptied and saved. A second reJoin finds nothing to join until the
            // list is written again on closing.
            MySettingsProperty.Settings.Save();
        }
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 always starts a rejoin. F9 does so only while ZonaReJoin is true.
            if ((e.KeyCode == Keys.F3) || ((e.KeyCode == Keys.F9) && ZonaReJoin == true))
            {
                if (isConnected)
                {
                    // Cierra la ventana frmchan si está abierta
                    if (Application.OpenForms.OfType<frmchan>().Any())
                    {
                        Application.OpenForms.OfType<frmchan>().First().Close();
                    }

                    // isRejoin is set before reJoin starts. reJoin is not awaited, so this handler
                    // returns while the joins are still being sent.
                    isRejoin = true;
                    reJoin();
                }

                // ZonaReJoin is cleared after either key, connected or not, so F9 works only once
                // per time it is set.
                ZonaReJoin = false;
            }
        }
        private void InfoCanalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Channel info is requested only when imReg is true or the server name contains one of
            // the two network names checked here.
            if ((imReg == true || server.ToLower().Contains("chatzona.org") == true || server.ToLower().Contains("chateamos.org") == true))
            {
                // Por defecto usamos el canal activo
                var nowHHmm = DateTime.Now.ToString("HH:mm");
                var canal = GetActiveChannel();

                noChan = false;

                // Mostrar en status
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ℹ️ Has solicitado información sobre el canal ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, canal + "\r\n\r\n", Color.Black, true, null, false, TabControl1, false);

                // Marcar que ahora mismo esperamos la respuesta en NumericReply
                rawResponse = true;

                // Enviar el comando personalizado
                string msg = "INFO " + canal;
                // rawResponse is set before the request goes out. The "INFO <channel>" text is
                // sent as a private message to CHaN, not as a raw IRC command.
                irc.SendMessage(Meebey.SmartIrc4net.SendType.Message, "CHaN", msg);

                // Forzar que se vea el status
                TabControl1.SelectedIndex = 0;
            }
        }
        private void InfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The whole handler runs inside a try block whose catch is empty, so a missing
                // list box entry or another exception ends it without any message.
                var canal = GetActiveChannel();
                var usersBox = channelListBoxes[canal];

                // Verificar cuántos items seleccionados hay
                int totalSeleccionados = usersBox.SelectedItems.Count;

                // Si se seleccionan más de 3, se bloquea la petición
                if (totalSeleccionados > 3)
                {
                    var timeOnly = (DateTime.Now);
                    string formattedTime = timeOnly.ToString("HH:mm");
                    // More than three selected users blocks the request outright. With 4 selected
                    // nothing is queued and only the warning is shown; with 3 all of them are
                    // queued.
                    UpdateStatus($"\r\n{DateTime.Now:HH:mm} - ⛔ Solo puedes mostrar la información a un máximo de 3 usuarios por ciclo.");
                    TabControl1.SelectedIndex = 0;
                }
                else
                {
                    // With no selection nothing is queued or logged, but ProcessWhoisQueue is
                    // still started when no WHOIS run is in progress.
                    if (usersBox.SelectedIndex != -1)
                    {
                        TabControl1.SelectedIndex = 0;
                        var nicksForLogging = new List<string>();

                        foreach (var item in usersBox.SelectedItems)
                        {
                            string userNick = item.ToString().TrimStart('+', '%', '@');
                            // Prefixes are removed before queueing, so "@Pepe" is queued as
                            // "Pepe".
                            whoisQueue.Enqueue(userNick);
                            nicksForLogging.Add(userNick);
                        }

                        // Mostrar mensaje para el usuario
                        var timeOnly = (DateTime.Now);
                        string formattedTime = timeOnly.ToString("HH:mm");
                        string nickList = string.Join(", ", nicksForLogging);
                        AppendText(StatusTextBox, $"\r\n{formattedTime} - ℹ️ Has solicitado información sobre ", Color.Black, false, null, false, TabControl1, false);
                        AppendText(StatusTextBox, nickList + "\r\n", Color.Black, true, null, false, TabControl1, false);
                    }

                    // Iniciar procesamiento si no está en curso
                    if (!isProcessingWhois)
                    {
                        // isProcessingWhois keeps a second click from starting another run while
                        // the queue is being drained.
                        ProcessWhoisQueue();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private async void ProcessNextWhois()
        {
            // The flag is set before the first WHOIS and stays true until the queue is empty.
            isProcessingWhois = true;

            // Count is checked again after every delay, so nicks added during a wait are sent in
            // the same run. Three nicks take about six seconds, one WHOIS every two seconds.
            while (whoisQueue.Count > 0)
            {
                // Tomar el siguiente usuario en la cola
                string nick = whoisQueue.Dequeue();

                // Enviar el WHOIS a través de SmartIrc4net
                irc.RfcWhois(nick);

                // Respetar retardo de 2s entre whois
                await Task.Delay(2000);
            }

            // Cleared only after the queue is empty; a new click then starts a fresh run.
            isProcessingWhois = false;
        }
        private async void BanearUsuarioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The handler does nothing without an active channel, without a connection or without
            // a selection. The chosen users must confirm the OK/Cancel dialog.
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];
            // Capturamos los usuarios seleccionados en el canal activo
            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                foreach (var item in localUserBox.SelectedItems)
                {
                    // Prefixes are stripped here, so bannedInfo keys and GetAllUserNicks receive
                    // plain nicks such as "Pepe" for "@Pepe".
                    string userNick = LimpiarPrefijos(item.ToString());
                    selectedUsers.Add(userNick);
                }

                string baneados = string.Join(", ", selectedUsers);
                var result = MessageBox.Show($"¿Seguro que quieres banear a {baneados} permanentemente?",
                                             string.Empty,
                                             MessageBoxButtons.OKCancel,
                                             MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return;
                }

                // Guardamos en "bannedInfo" para la lógica actual
                foreach (var user in selectedUsers)
                {
                    // Each user gets a BanData record with the ban time in ticks, the user's own
                    // nick as operator and "Desconocido" as host. A user banned again overwrites
                    // the earlier record.
                    bannedInfo[user] = new BanData
                    {
                        Canal = canal,
                        Operador = nick,
                        UserHost = "Desconocido",
                        Timestamp = DateTime.Now.Ticks,
                        EstablishedTime = 0
                    };
                }

                // Primero aplicamos el ban a todos los usuarios con todos sus nicks
                foreach (var userNick in selectedUsers)
                {
                    // Obtener todos los nicks de este usuario (incluida identificación)
                    var userNicks = GetAllUserNicks(userNick);

                    // Aplicar ban a cada nick encontrado
                    foreach (var targetNick in userNicks)
                    {
                        // Every nick that GetAllUserNicks returns for a user is banned and then
                        // kicked with an empty reason, in that order.
                        irc.Ban(canal, targetNick);
                        irc.RfcKick(canal, targetNick, ""); // razón vacía
                    }
                }

                // The two-second pause comes between sending the bans and publishing them. The
                // status tab is selected afterwards.
                await Task.Delay(2000);

                // Publicar todos los nicks baneados
                var bannedNicks = selectedUsers;
                TabControl1.SelectedIndex = 0;
                foreach (var item in selectedUsers)
                {
                    string userNick = item.ToString();
                    var userNicks = GetAllUserNicks(userNick);

                    foreach (var nick2 in userNicks)
                    {
                        // The user's own nick is lowercased with uiCulture. Each affected nick is
                        // published and then passed to SiRegUserEnListaCerFull.
                        PublicarActuacion(nick.ToLower(uiCulture), nick2, "Ta' baneao'", canal);
                        SiRegUserEnListaCerFull(nick2);
                    }

                }
            }
        }
        private async void DarOPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            // Same gates as the ban handler: an active channel, a connection and at least one
            // selected user.
            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    // nick2 keeps the list prefix and goes to PublicarActuacion. The stripped nick
                    // goes to SiRegUserEnListaCer.
                    var nick2 = item.ToString();
                    string userNick = LimpiarPrefijos(item.ToString());
                    selectedUsers.Add(userNick);
                    SiRegUserEnListaCer(userNick);
                    PublicarActuacion(nick.ToLower(uiCulture), nick2, "Te da OP en " + canal, canal);
                }
                // The handler sends no mode itself; it calls DarOpSeleccionados with the same
                // sender and event arguments after publishing.
                DarOpSeleccionados(sender, e);

                // Mostrar confirmación
                if (selectedUsers.Count > 0)
                {
                    await Task.Delay(5000);
                    string ops = string.Join(", ", selectedUsers);
                }
            }
        }
        private string LimpiarPrefijos(string nick)
        {
            // Limpiar prefijos comunes de IRC (@, +, %)
            return nick.TrimStart('@', '+', '%');
        }
        private async void QuitarOPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    var nick2 = item.ToString();
                    string userNick = LimpiarPrefijos(item.ToString());
                    selectedUsers.Add(userNick);
                    // Removing OP passes the stripped nick to SiRegUserEnLista, and the prefixed
                    // list text goes into the published message.
                    SiRegUserEnLista(userNick);
                    PublicarActuacion(nick.ToLower(uiCulture), nick2, "Quita OP en " + canal, canal);
                }
                QuitarOpSeleccionados(sender, e);

                // Mostrar confirmación
                if (selectedUsers.Count > 0)
                {
                    await Task.Delay(5000);
                    string ops = string.Join(", ", selectedUsers);
                }
            }
        }
        private async void DarVOZVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same flow as giving OP: publish per user, then call DarVozSeleccionados for the
            // actual change.
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    var nick2 = item.ToString();
                    string userNick = LimpiarPrefijos(item.ToString());
                    selectedUsers.Add(userNick);
                    SiRegUserEnLista(userNick);
                    PublicarActuacion(nick.ToLower(uiCulture), nick2, "Te da voz en " + canal, canal);
                }
                DarVozSeleccionados(sender, e);

                // Mostrar confirmación
                if (selectedUsers.Count > 0)
                {
                    await Task.Delay(5000);
                    string voices = string.Join(", ", selectedUsers);
                }
            }
        }
        private async void QuitarVOZvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same flow again, but SiRegUserEnListaCer is called and QuitarVozSeleccionados
            // removes the voice.
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    var nick2 = item.ToString();
                    string userNick = LimpiarPrefijos(item.ToString());
                    selectedUsers.Add(userNick);
                    SiRegUserEnListaCer(userNick);
                    PublicarActuacion(nick.ToLower(uiCulture), nick2, "Quita voz en " + canal, canal);
                }
                QuitarVozSeleccionados(sender, e);

                // Mostrar confirmación
                if (selectedUsers.Count > 0)
                {
                    await Task.Delay(5000);
                    string voices = string.Join(", ", selectedUsers);
                }
            }
        }
        private async void EToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    // Unlike the ban handler, the list text is kept as shown, prefix included. The
                    // confirmation, the names published and the input to GetAllUserNicks all use
                    // that text.
                    selectedUsers.Add(item.ToString());
                }

                string kicked = string.Join(", ", selectedUsers);
                var result = MessageBox.Show($"¿Seguro que quieres expulsar a {kicked} permanentemente?",
                                             string.Empty,
                                             MessageBoxButtons.OKCancel,
                                             MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return;
                }

                // Expulsar a cada usuario seleccionado
                ExpulsarSeleccionados(sender, e);

                // ExpulsarSeleccionados runs before the pause, and publication follows two seconds
                // later from the status tab.
                await Task.Delay(2000);
                TabControl1.SelectedIndex = 0;
                foreach (var item in selectedUsers)
                {
                    string userNick = item.ToString();
                    List<string> userNicks = GetAllUserNicks(userNick);
                    foreach (var nick2 in userNicks)
                    {
                        PublicarActuacion(nick.ToLower(uiCulture), nick2, "Ta' fuera,fuera!", canal);
                    }
                }
            }
        }
        private async void BanearYExpulsarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    // Entries keep their list prefixes here too, so bannedInfo keys and the nicks
                    // passed to GetAllUserNicks can start with @, + or %.
                    selectedUsers.Add(item.ToString());
                }

                string banKick = string.Join(", ", selectedUsers);
                var result = MessageBox.Show($"¿Seguro que quieres banear y expulsar a {banKick} permanentemente?",
                                             string.Empty,
                                             MessageBoxButtons.OKCancel,
                                             MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return;
                }

                // Guardamos en "bannedInfo" para la lógica actual
                foreach (var user in selectedUsers)
                {
                    // The BanData record is built the same way as in the ban handler and
                    // overwrites any earlier entry for the same key.
                    bannedInfo[user] = new BanData
                    {
                        Canal = canal,
                        Operador = nick,
                        UserHost = "Desconocido",
                        Timestamp = DateTime.Now.Ticks,
                        EstablishedTime = 0
                    };
                }

                // Primero aplicamos el ban a todos los usuarios con todas sus variantes
                foreach (var userNick in selectedUsers)
                {
                    List<string> userNicks = GetAllUserNicks(userNick);
                    foreach (var targetNick in userNicks)
                    {
                        irc.Ban(canal, targetNick);
                        irc.RfcKick(canal, targetNick, "");
                    }
                }

                await Task.Delay(2000);

                // Publicar actuación para cada usuario
                TabControl1.SelectedIndex = 0;
                foreach (var item in selectedUsers)
                {
                    string userNick = item.ToString();
                    List<string> userNicks = GetAllUserNicks(userNick);

                    foreach (var nick2 in userNicks)
                    {
                        PublicarActuacion(nick.ToLower(uiCulture), nick2, "Ta' baneao' y expulsao'", canal);
                        SiRegUserEnListaCerFull(nick2);
                    }
                }
            }
        }
        private async void QuitarBAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;
            var localUserBox = channelListBoxes[localCanal];

            if (isConnected && localUserBox.SelectedItems.Count > 0)
            {
                var canal = localCanal;
                var selectedUsers = new List<string>();

                // Procesar usuarios seleccionados
                foreach (var item in localUserBox.SelectedItems)
                {
                    selectedUsers.Add(item.ToString());
                }

                string banKick = string.Join(", ", selectedUsers);
                var result = MessageBox.Show($"¿Seguro que quieres levantar el baneo de {banKick} permanentemente?",
                                             string.Empty,
                                             MessageBoxButtons.OKCancel,
                                             MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return;
                }

                // Levantar ban a cada usuario seleccionado
                foreach (var userNick in selectedUsers)
                {
                    List<string> userNicks = GetAllUserNicks(userNick);
                    foreach (var targetNick in userNicks)
                    {
                        // Only the unbans are sent: nothing is published and no bannedInfo entry
                        // is touched. The status tab is selected two seconds later.
                        irc.Unban(canal, targetNick);
                    }
                }

                await Task.Delay(2000);
                TabControl1.SelectedIndex = 0;
            }
        }
        private async void SalirYEntrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Without an active channel the handler returns. PART is sent, then JOIN follows half
            // a second later.
            var localCanal = GetActiveChannel(); if (string.IsNullOrEmpty(localCanal)) return;

            if (isConnected)
            {
                // Salir y entrar al canal: partJoin keeps the tab in its place.
                partJoin = true;
                irc.RfcPart(localCanal);
                await Task.Delay(500);
                // Estado is shown meanwhile: under Mono a page inserted at the selected index is
                // not drawn when it is selected.
                TabControl1.SelectedIndex = 0;
                irc.RfcJoin(localCanal);
            }
        }
        private void ListaBaneosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Check if chan frm is open
            if (!Application.OpenForms.OfType<Form>().Any(f => f.Name == "frmchan"))
            {
                // When no form named "frmchan" is open, the active channel must have a list box
                // entry. A request is then sent for its ban list.
                var canal = GetActiveChannel();
                var usersBox = channelListBoxes[canal];
                // Calling Ban with only the channel sends a +b mode query without a mask, which
                // asks the server to list the channel's bans.
                irc.Ban(canal);
            }
            else
            {
                // When the window is already open, it is brought to the front instead of sending
                // another request.
                var frm = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Name == "frmchan");
                frm?.BringToFront();
            }
        }
        private void CheckBox3_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the other notice check boxes, here for operator events, nick changes
            // and mode changes.
            string nowHHmm = DateTime.Now.ToString("HH:mm");

            if (!CheckBox3.Checked)
            {
                myToolTip.SetToolTip(CheckBox3, "Activa el aviso sobre cambios y operaciones en los canales");
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ✘ Has ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "DESACTIVADO", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " las notificaciones que anuncian los eventos de ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "OP, DeOP, Baneos, Desbaneos, Expulsiones, Cambios de Nick y Cambios de Modos", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " en los canales.\r\n", Color.Black, false, null, false, TabControl1, false);
            }
            else
            {
                myToolTip.SetToolTip(CheckBox3, "Desactiva el aviso sobre cambios y operaciones en los canales");
                AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ✔ Has ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "ACTIVADO", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " los notificaciones que anuncian los eventos de ", Color.Black, false, null, false, TabControl1, false);
                AppendText(StatusTextBox, "OP, DeOP, Baneos, Desbaneos, Expulsiones, Cambios de Nick y Cambios de Modos", Color.Black, true, null, false, TabControl1, false);
                AppendText(StatusTextBox, " en los canales.\r\n", Color.Black, false, null, false, TabControl1, false);
            }
        }
        private void UnbanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts with "#". An empty or cancelled entry sends nothing. A name
            // without "#" gets one added, so "micanal" becomes "#micanal". The request is a
            // private message to CHaN asking to invite the user's own nick.
            if (isConnected)
            {
                // Mostramos diálogo para ingresar canal
                InviteChan = Interaction.InputBox("Ingresa el canal al que deseas invitarte:",
                                                  "Canal para Auto-invitarte",
                                                  "#",
                                                  -1, -1);

                // Verificamos que no esté vacío
                if (!string.IsNullOrWhiteSpace(InviteChan))
                {
                    // Si no empieza con '#', se lo añadimos
                    if (!InviteChan.StartsWith("#"))
                        InviteChan = "#" + InviteChan;

                    // Enviamos el comando "INVITE #canal <Nick>" a CHaN
                    irc.SendMessage(Meebey.SmartIrc4net.SendType.Message, "CHaN", "INVITE " + InviteChan + " " + nick);
                }
            }
        }
        private void ContextMenuStrip4_Opening(object sender, CancelEventArgs e)
        {
            // Nothing changes while disconnected, so the menu keeps its last state.
            if (isConnected)
            {
                if (imReg == true || server.ToLower().Contains("chatzona.org") == true || server.ToLower().Contains("chateamos.org") == true)
                {
                    this.ContextMenuStrip4.Enabled = true;

                    // Habilitar todos los items
                    foreach (var Item in ContextMenuStrip4.Items)
                    {
                        ((ToolStripItem)Item).Enabled = true;
                    }
                }
                else
                {
                    // Deshabilitar todos los items salvo el último
                    int loopTo = ContextMenuStrip4.Items.Count - 2;
                    // Every item except the last is disabled. With five items, loopTo is 3,
                    // indices 0 to 3 are disabled and item 4 stays usable. The items remain
                    // disabled until an opening with imReg set or a matching server enables them
                    // again.
                    for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
                        ContextMenuStrip4.Items[i].Enabled = false;
                }
            }
        }
        private async void DarOPToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // 1) Obtener canal activo y nick seleccionado
            string canal = GetActiveChannel();
            // The active channel must have a list box entry. Only the first selected user is used,
            // even when several are selected.
            ListBox usersBox = channelListBoxes[canal];
            // Returns when no user is selected. Leading +, % and @ are removed before the OP and
            // the message.
            if (usersBox.SelectedItem == null) return;
            var selectedUser = usersBox.SelectedItem.ToString();
            selectedUser = selectedUser.TrimStart('+', '%', '@');

            // 2) Dar OP en el canal actual
            irc.Op(canal, selectedUser);

            // 3) Mensaje privado al usuario
            string msg = $"Te he dado OP en el canal {canal}, ¡a disfrutar! :-)";
            // The OP mode and the private message go out together, before either window is hidden.
            irc.SendMessage(SendType.Message, selectedUser, msg);

            // Ocultar formulario de privados
            if (Application.OpenForms[nameof(privado)] != null)
            {
                // The private-chat window is found by its form name "privado" and only hidden, not
                // closed.
                Application.OpenForms[nameof(privado)].Visible = false;
            }

            // Ocultar la ventana activa
            if (frmchan.ActiveForm is frmchan)
                frmchan.ActiveForm.Visible = false;

            // frmchan.ActiveForm is the static Form.ActiveForm reached through the frmchan type,
            // so the line above hides the active form only when it is a frmchan. The 500 ms pause
            // runs after both windows are hidden and before the private window is created or
            // focused.
            await Task.Delay(500);

            // Creamos o enfocamos la ventana privado con ese usuario
            CreateAndShowPrivate(selectedUser);
        }
        private void ComboBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to Button4; any other key is left to the combo box.
            if (e.KeyCode == Keys.Return)
            {
                Button4.Focus();
            }
        }
    }
}
