/*
 * Handles the main window's events for an IRC client built on SmartIrc4net: colour themes, the
 * status window, the nick-list context menu, joining channels, and saving settings on close. Most
 * handlers use GetActiveChannel, which returns the selected tab's caption, as the key into the
 * channelListBoxes, channelRichTextBoxes, channelTopics and channelTabs dictionaries, so those
 * dictionaries must be keyed by the exact tab text. The four theme handlers set the blue, gold,
 * turquesa and dark flags, and Form1_Closing saves the first one that is true. saveChannels writes
 * a comma-separated list that reJoin later splits to rejoin the same channels. Almost every
 * handler records any exception in the Visual Basic error object and clears it at once, so
 * failures are dropped silently.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using Mini_CalreRel.My.Resources;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        // Ventana azul
        private void PictureBox2_Click(object sender, EventArgs e)
        {
            try
            {
                // Only direct children of each tab page are recoloured. Controls nested inside
                // panels or other containers keep their colours.
                foreach (TabPage tabPage in TabControl1.TabPages)
                {
                    tabPage.BackColor = SystemColors.ActiveCaption;
                    foreach (Control control in tabPage.Controls)
                    {
                        // Each control is tested by type: RichTextBox, then ListBox, then TextBox.
                        // RichTextBox derives from TextBoxBase, not TextBox, so every control gets
                        // at most one colour.
                        if (control is RichTextBox)
                            ((RichTextBox)control).BackColor = SystemColors.ActiveCaption;
                        else if (control is ListBox)
                            ((ListBox)control).BackColor = Color.FromArgb(61, 105, 162);
                        else if (control is TextBox)
                            ((TextBox)control).BackColor = Color.FromArgb(206, 223, 240);
                    }
                }
                // The status box and the open private windows are recoloured separately, so that
                // they match the tab pages.
                StatusTextBox.BackColor = SystemColors.ActiveCaption;
                foreach (privado privateForm in privateChatForms.Values)
                {
                    privateForm.RichTextBox1.BackColor = SystemColors.ActiveCaption;
                    privateForm.txtSendMessage.BackColor = Color.FromArgb(206, 223, 240);
                }
                // Exactly one theme flag is left true. Form1_Closing reads these flags to choose
                // the colour name it saves.
                this.turquesa = false;
                this.blue = true;
                this.gold = false;
                this.dark = false;
            }
            catch (Exception ex)
            {
                // The Visual Basic error-object pattern: the exception is recorded and cleared
                // right away, so the handler ends with no message and whatever colours were
                // already applied stay in place.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        //Ventana negra
        private void PictureBox1_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (TabPage tabPage in TabControl1.TabPages)
                {
                    // Dark theme: dark-gray text areas, black lists and gainsboro input boxes.
                    tabPage.BackColor = Color.DarkGray;
                    foreach (Control control in tabPage.Controls)
                    {
                        if (control is RichTextBox)
                            ((RichTextBox)control).BackColor = Color.DarkGray;
                        else if (control is ListBox)
                            ((ListBox)control).BackColor = Color.Black;
                        else if (control is TextBox)
                            ((TextBox)control).BackColor = Color.Gainsboro;
                    }
                }
                StatusTextBox.BackColor = Color.DarkGray;
                foreach (privado privateForm in privateChatForms.Values)
                {
                    privateForm.RichTextBox1.BackColor = Color.DarkGray;
                    privateForm.txtSendMessage.BackColor = Color.Gainsboro;
                }
                this.turquesa = false;
                this.blue = false;
                this.gold = false;
                this.dark = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Applies the turquoise theme with the same three colours as the picture box handlers:
        /// teal-gray text areas, dark-cyan lists, pale cyan inputs. It marks turquesa as the active
        /// theme.
        /// </summary>
        private void PictureBox4_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (TabPage tabPage in TabControl1.TabPages)
                {
                    tabPage.BackColor = Color.FromArgb(115, 178, 180);
                    foreach (Control control in tabPage.Controls)
                    {
                        if (control is RichTextBox)
                            ((RichTextBox)control).BackColor = Color.FromArgb(115, 178, 180);
                        else if (control is ListBox)
                            ((ListBox)control).BackColor = Color.DarkCyan;
                        else if (control is TextBox)
                            ((TextBox)control).BackColor = Color.FromArgb(201, 233, 233);
                    }
                }
                StatusTextBox.BackColor = Color.FromArgb(115, 178, 180);
                foreach (privado privateForm in privateChatForms.Values)
                {
                    privateForm.RichTextBox1.BackColor = Color.FromArgb(115, 178, 180);
                    privateForm.txtSendMessage.BackColor = Color.FromArgb(201, 233, 233);
                }
                this.turquesa = true;
                this.blue = false;
                this.gold = false;
                this.dark = false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Applies the gold theme and marks gold as the active theme. The hex value 0xEB,0xBB,0x52
        /// equals 235,187,82, the decimal form used for the private windows, so every text area
        /// gets the same colour.
        /// </summary>
        private void PictureBox3_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (TabPage tabPage in TabControl1.TabPages)
                {
                    tabPage.BackColor = Color.FromArgb(0xEB, 0xBB, 0x52);
                    foreach (Control control in tabPage.Controls)
                    {
                        if (control is RichTextBox)
                            ((RichTextBox)control).BackColor = Color.FromArgb(0xEB, 0xBB, 0x52);
                        else if (control is ListBox)
                            ((ListBox)control).BackColor = Color.FromArgb(199, 136, 6);
                        else if (control is TextBox)
                            ((TextBox)control).BackColor = Color.PaleGoldenrod;
                    }
                }
                StatusTextBox.BackColor = Color.FromArgb(0xEB, 0xBB, 0x52);
                foreach (privado privateForm in privateChatForms.Values)
                {
                    privateForm.RichTextBox1.BackColor = Color.FromArgb(235, 187, 82);
                    privateForm.txtSendMessage.BackColor = Color.PaleGoldenrod;
                }
                this.turquesa = false;
                this.blue = false;
                this.gold = true;
                this.dark = false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Para cerrar todos los canales que no sea el de estado
        private void CloseAllChannels()
        {
            // Invoke runs the removal on the UI thread and blocks until it finishes, so this
            // method can be called from a thread that is not the UI thread, such as an IRC event
            // thread.
            Invoke(new Action(() =>
            {
                try
                {
                    var tabsToRemove = new List<TabPage>();
                    // The tab at index 0 is kept. Only indexes 1 through Count-1 are collected.
                    // With a single tab, num is 0 and nothing is removed. With no tabs, num is -1
                    // and nothing is removed either.
                    int num = TabControl1.TabPages.Count - 1;
                    for (int i = 1; i <= num; i++)
                    {
                        tabsToRemove.Add(TabControl1.TabPages[i]);
                    }

                    // The tabs are collected first and removed afterwards. Removing them while
                    // indexing would shift the later tabs down and skip every other one.
                    foreach (var tab in tabsToRemove)
                    {
                        TabControl1.TabPages.Remove(tab);
                    }

                    // All three lookup tables are emptied along with the tabs, so no key still
                    // points at a removed tab.
                    channelRichTextBoxes.Clear();
                    channelListBoxes.Clear();
                    channelTabs.Clear();
                    First = true;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    ProjectData.ClearProjectError();
                }
            }));
        }

        // Para el contador de usuarios del canal activo
        private int GetUserCountInActiveListBox()
        {
            // Returns the number of entries in the active channel's nick list. It returns 0 when
            // there is no caption, when the caption has no list (the status tab, for example) or
            // when the lookup throws.
            int result;
            try
            {
                string activeChannel = GetActiveChannel();
                if (string.IsNullOrEmpty(activeChannel))
                {
                    result = 0;
                }
                else if (channelListBoxes.ContainsKey(activeChannel))
                {
                    result = channelListBoxes[activeChannel].Items.Count;
                }
                else
                {
                    result = 0;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
                result = 0;
            }
            return result;
        }


        // Para el topic del canal
        public string EliminarCaracteres(string input)
        {
            string result = null;
            try
            {
                // Strips IRC formatting codes. The first part matches a colour code (0x03)
                // followed by a foreground of one or two digits and an optional comma and
                // background. Then come bold (0x02), reset (0x0F) and a bare colour code. Because
                // .*? is lazy it matches nothing, so only the 0x02 byte itself is removed.
                // Example: 0x03 "4,12Hola" 0x02 "mundo" 0x0F becomes "Holamundo".
                string pattern = "\\u0003(\\d{1,2})(,(\\d{1,2}))?|(\\x02)(.*?)|(\\x0F)|(\\x03)";
                // On null input Replace throws. The catch then leaves result as null, and null is
                // returned.
                result = new Regex(pattern).Replace(input, "");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        // Para obtener el canal activo
        public string GetActiveChannel()
        {
            string result = null;
            try
            {
                // With at least one tab and a selection, the caption is returned as it is, for
                // example "#canal" or "Estado".
                if (TabControl1.TabPages.Count > 0)
                {
                    TabPage selectedTab = TabControl1.SelectedTab;
                    if (selectedTab != null)
                    {
                        result = selectedTab.Text;
                        return result;
                    }
                }
                // Placeholder caption returned when there are no tabs or nothing is selected.
                // Callers compare against this exact text, so it must stay in step with
                // GetCleanTopicForActiveChannel. The method returns null only if an exception was
                // swallowed.
                result = "Ningún canal activo";
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        // Mostrar topic
        private string GetCleanTopicForActiveChannel()
        {
            string result;
            try
            {
                string activeChannel = GetActiveChannel();
                // The placeholder is rejected case-insensitively, so no topic is looked up under
                // it.
                if (string.IsNullOrEmpty(activeChannel) || Operators.CompareString(activeChannel, "Ningún canal activo", true) == 0)
                {
                    result = null;
                }
                else if (channelTopics.ContainsKey(activeChannel))
                {
                    string value = channelTopics[activeChannel];
                    // The stored topic keeps its raw IRC formatting. It is cleaned only when it is
                    // read here.
                    result = EliminarCaracteres(value);
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
                result = null;
            }
            return result;
        }

        // Método temporizador
        private void Timer1_Tick(System.Object sender, System.EventArgs e)
        {
            // Each timer tick refreshes the window title.
            UpdateWindowTitle();
        }

        // Cerrar las ventanas privadas al desconectarse
        public void CloseAllPrivates()
        {
            try
            {
                // The loop works on a copy of the values, so any change to the dictionary while
                // the windows close cannot break the enumeration.
                foreach (var window in privateChatForms.Values.ToList())
                {
                    // Windows already disposed or null are skipped, because calling Close on a
                    // disposed form would throw.
                    if (window != null && !window.IsDisposed)
                    {
                        window.Close();
                    }
                }
                // Cleared after the loop, so later lookups by nick open new windows instead of
                // finding closed ones.
                privateChatForms.Clear();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Cambiar de nick
        private void CambiarNickToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.privFocus = true;
            // InputBox returns an empty string when the dialog is cancelled, and the check below
            // then ends the handler without doing anything.
            this.tnewNick = Interaction.InputBox("Ingresa tu nuevo nick:", "Cambiar nick", "", -1, -1);
            if (Operators.CompareString(this.tnewNick, "", true) != 0)
            {
                // Only a non-empty entry gets here, so this catches entries that are all
                // whitespace, such as "   ".
                if (string.IsNullOrWhiteSpace(this.tnewNick))
                {
                    MessageBox.Show("Tu nuevo nick no puede estar vacío.", "Operación cancelada");
                    return;
                }
                // The comparison ignores case, so typing "NICK" when the current nick is "nick" is
                // refused as the same nick.
                if (Operators.CompareString(this.tnewNick, this.nick, true) == 0)
                {
                    MessageBox.Show("Tu nuevo nick debe ser diferente del actual.", "Operación cancelada");
                    return;
                }
                // A modal password dialog. Its password property is read after the dialog closes.
                this.frmpass.ShowDialog();
                string text = this.frmpass.password;
                if (this.irc.IsConnected)
                {
                    this.tnewNick = this.tnewNick.Trim();
                    // Sends a NICK command whose argument is the new nick and the password joined
                    // by a colon, for example "nuevo:clave". Nothing is sent while disconnected.
                    this.irc.RfcNick(this.tnewNick + ":" + text);
                }
                privFocus = false;
            }
        }

        // Método para guardar los canales
        private void saveChannels()
        {
            try
            {
                // Builds the list of joined channel names from the channelTabs keys, in the order
                // the dictionary returns them.
                var channelNames = new List<string>();
                if (channelTabs.Count > 0)
                {
                    int num = 0;
                    foreach (var channel in channelTabs)
                    {
                        // The counter starts at 0 and only goes up, so every key with text is
                        // kept. Empty keys are skipped.
                        if (num >= 0)
                        {
                            string key = channel.Key;
                            if (!string.IsNullOrEmpty(key))
                            {
                                channelNames.Add(key);
                            }
                        }
                        num++;
                    }
                    // The names are saved as one comma-separated string, such as "#a,#b". reJoin
                    // splits on commas to read them back. With no channels the block is skipped,
                    // and the previously saved list is left unchanged.
                    MySettingsProperty.Settings.Channels = string.Join(",", channelNames);
                    MySettingsProperty.Settings.Save();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Para el cerrado del programa     
        private void Form1_Closing(object sender, CancelEventArgs e)
        {
            // The shutdown steps run on the UI thread through Invoke. The handler does not cancel
            // the closing.
            Invoke(new Action(() =>
            {
                try
                {
                    // Saving the channels is in its own try block, so a failure here does not stop
                    // the colour and window-state settings from being saved below.
                    saveChannels();
                }
                catch (InvalidOperationException ex1)
                {
                    ProjectData.SetProjectError(ex1);
                    InvalidOperationException ex = ex1;
                    ProjectData.ClearProjectError();
                }
                catch (Exception ex2)
                {
                    ProjectData.SetProjectError(ex2);
                    Exception ex = ex2;
                    ProjectData.ClearProjectError();
                }

                try
                {
                    // The flags are tested in the order blue, gold, turquesa, dark, and the first
                    // true one is saved. If none is true, the saved colour is left as it was.
                    if (blue == true)
                    {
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

                    // The window-state value is saved together with the colour in the same Save
                    // call.
                    MySettingsProperty.Settings.Maxmin = maxmin;
                    MySettingsProperty.Settings.Save();

                    // The IRC connection is closed before the application exits. If Save throws,
                    // neither the disconnect nor the exit happens.
                    DisconnectFromIrc();
                    Application.Exit();
                }
                catch (InvalidOperationException ex1)
                {
                    ProjectData.SetProjectError(ex1);
                    InvalidOperationException ex = ex1;
                    ProjectData.ClearProjectError();
                }
                catch(Exception ex2)
                {
                    ProjectData.SetProjectError(ex2);
                    Exception ex = ex2;
                    ProjectData.ClearProjectError();
                }
            }));
        }

        // Al hacer doble clic en un #canal se carga/sale
        private void StatusTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicks are ignored while disconnected.
            if (this.isConnected)
            {
                int charIndexFromPosition = this.StatusTextBox.GetCharIndexFromPosition(e.Location);
                // Takes the word under the click point, with "#" as the marker passed to
                // GetWordAtPosition.
                string text = this.GetWordAtPosition(charIndexFromPosition, "#", this.StatusTextBox);
                // Acts only when IsCursorOnChan reports a channel at that character and the word
                // has text.
                if (this.IsCursorOnChan(charIndexFromPosition, this.StatusTextBox) && !string.IsNullOrWhiteSpace(text))
                {
                    // A lone "#" is kept as "#". A word without the prefix gets one, so "canal"
                    // becomes "#canal".
                    if (Operators.CompareString(text.Trim().ToLower(), "#", true) == 0)
                    {
                        text = "#";
                    }
                    else if (!text.StartsWith("#"))
                    {
                        text = "#" + text;
                    }
                    // Only the text before the first space is used as the channel name. For
                    // example, "#canal abc" becomes "#canal".
                    text = text.Split(new char[]
                    {
                        ' '
                    })[0];
                    bool flag = false;
                    foreach (object obj in this.TabControl1.TabPages)
                    {
                        TabPage tabPage = (TabPage)obj;
                        // The comparison ignores case, so "#Canal" matches an open tab captioned
                        // "#canal". The open tab is then selected instead of joining again.
                        if (Operators.CompareString(tabPage.Text.ToLower(), text, true) == 0)
                        {
                            this.TabControl1.SelectedTab = tabPage;
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        // The name is stored in joinBancanal before the JOIN is sent, but only
                        // when the channel has no tab yet.
                        this.joinBancanal = text;
                        this.irc.RfcJoin(text);
                    }
                }
            }
        }

        // Parpadeo del cursor sobre canales cuando queremos cargarlos/salir
        private void StatusTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isConnected)
                {
                    // The sender is cast to RichTextBox, so this handler must only be attached to
                    // RichTextBox controls. Any other sender throws inside the try and is ignored.
                    RichTextBox richTextBox = (RichTextBox)sender;
                    int charIndexFromPosition = richTextBox.GetCharIndexFromPosition(e.Location);
                    if (IsCursorOnChan(charIndexFromPosition, richTextBox))
                    {
                        // isoutC and isonC record the cursor already shown, so the cursor is
                        // changed only when the pointer crosses between channel text and other
                        // text, not on every move.
                        if (!isoutC)
                        {
                            // Pointer over a channel name: show the hand cursor.
                            richTextBox.Cursor = Cursors.Hand;
                            isoutC = true;
                            isonC = false;
                        }
                    }
                    else if (!isonC)
                    {
                        // Pointer off a channel name: go back to the text I-beam cursor.
                        richTextBox.Cursor = Cursors.IBeam;
                        isoutC = false;
                        isonC = true;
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

        // Para abrir un link
        private void StatusTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(e.LinkText))
                {
                    // Only links that GetWebLink accepts are opened, in the program the system
                    // associates with them.
                    Uri link = GetWebLink(e.LinkText);
                    if (link != null)
                    {
                        System.Diagnostics.Process.Start(link.AbsoluteUri);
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

        // Solo se abren enlaces web (http, https) y de correo (mailto)
        private static Uri GetWebLink(string linkText)
        {
            string text = linkText.Trim();
            Uri uri;
            if (!Uri.TryCreate(text, UriKind.Absolute, out uri))
            {
                Uri.TryCreate("http://" + text, UriKind.Absolute, out uri);
            }
            // Only http, https and mailto pass. Other schemes, such as file or ftp, and text that
            // still does not parse give null.
            if (uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
            {
                return uri;
            }
            return null;
        }

        // Para el highlight
        private void StatusTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Any text added to the status box marks the "Estado" tab, then scrolls so the
                // newest line is visible.
                HighlightTab("Estado");
                StatusTextBox.ScrollToCaret();
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex = ex2;
                ProjectData.ClearProjectError();
            }
        }

        // Mensaje al desactivar/activar el mensaje de entrada de usuario
        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The notice is written only while connected. Toggling the box while disconnected
            // changes the setting silently.
            if (isConnected)
            {
                DateTime now = DateTime.Now;
                // The time uses the 24-hour clock, for example "21:05", and starts the new line
                // written to the status box.
                string timestamp = now.ToString("HH:mm");

                if (!CheckBox1.Checked)
                {
                    // The box's checked state decides which notice is written. Unchecked means
                    // join notices are now off.
                    UpdateStatus("\r\n" + timestamp + " - Has DESACTIVADO los mensajes que anuncian la ENTRADA de los usuarios.");
                }
                else
                {
                    UpdateStatus("\r\n" + timestamp + " - Has ACTIVADO los mensajes que anuncian la ENTRADA de los usuarios.");
                }
            }
        }

        // Mensaje al desactivar/activar el mensaje de salida de usuario
        private void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as CheckBox1, for notices about users leaving.
            if (isConnected)
            {
                DateTime now = DateTime.Now;
                string timestamp = now.ToString("HH:mm");

                if (!CheckBox2.Checked)
                {
                    UpdateStatus("\r\n" + timestamp + " - Has DESACTIVADO los mensajes que anuncian la SALIDA de los usuarios.");
                }
                else
                {
                    UpdateStatus("\r\n" + timestamp + " - Has ACTIVADO los mensajes que anuncian la SALIDA de los usuarios.");
                }
            }
        }

        // Para poner a ignorar usuarios
        private void PonerIgnoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            string timestamp = now.ToString("HH:mm");

            string activeChannel = GetActiveChannel();
            // The indexer throws if the active caption has no nick list, such as on the status
            // tab.
            ListBox activeListBox = channelListBoxes[activeChannel];

            if (activeListBox.SelectedItem != null)
            {
                string selectedUser = activeListBox.SelectedItem.ToString();

                // A single mode prefix (@, + or %) is removed, so "@nick" is stored as "nick".
                // ContextMenuStrip2_Opening strips the same way, so its label matches this toggle.
                if (selectedUser.StartsWith("@") || selectedUser.StartsWith("+") || selectedUser.StartsWith("%"))
                {
                    selectedUser = selectedUser.Substring(1);
                }

                // Works as a toggle: a nick not in the ignore list is added, and a nick already in
                // it is removed.
                if (!GlobalModule.ignoreList.Contains(selectedUser))
                {

                    GlobalModule.ignoreList.Add(selectedUser);
                    // The notice is written in three parts so that only the nick appears in bold.
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - Has puesto a ", Color.Black, false);
                    AppendText(StatusTextBox, selectedUser, Color.Black, true);
                    AppendText(StatusTextBox, " en la lista de Ignores. A partir de ahora, no recibirás ni verás sus mensajes." + "\r\n", Color.Black, false);
                }

                else
                {
                    GlobalModule.ignoreList.Remove(selectedUser);
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - Has quitado de la lista de Ignores al usuario ", Color.Black, false);
                    AppendText(StatusTextBox, selectedUser + "\r\n", Color.Black, true);
                }

            }
        }

        /// <summary>
        /// Sets the label of the ignore menu item before the menu opens, so it reads "Quitar
        /// Ignore" or "Poner Ignore" to match the click handler's toggle. With nothing selected,
        /// the label is left as it was.
        /// </summary>
        private void ContextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                string activeChannel = GetActiveChannel();
                // The lookup throws when the active tab has no nick list. The exception is caught
                // below and the menu still opens.
                ListBox activeListBox = channelListBoxes[activeChannel];

                // Verificar si un elemento está seleccionado
                if (activeListBox.SelectedItem != null)
                {
                    string selectedUser = activeListBox.SelectedItem.ToString();

                    // Limpiar el nick del usuario
                    if (selectedUser.StartsWith("@") || selectedUser.StartsWith("+") || selectedUser.StartsWith("%"))
                    {
                        selectedUser = selectedUser.Substring(1);
                    }

                    // Actualizar el texto del ToolStripMenuItem basado en el estado de ignore del usuario
                    if (GlobalModule.ignoreList.Contains(selectedUser))
                    {
                        PonerIgnoreToolStripMenuItem.Text = "Quitar Ignore";
                    }
                    else
                    {
                        PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
                    }
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex = ex2;
                ProjectData.ClearProjectError();
            }
        }

        // Para resetear todo/ y hacer /join #canales configurados
        public void reJoin()
        {
            // BeginInvoke posts the work to the UI thread and returns at once. The f1 flag lets
            // the block run only once, because it is set to true at the end.
            BeginInvoke(new Action(() =>
            {
                if (!f1)
                {
                    // First is reset to true, the same as in CloseAllChannels.
                    First = true;

                    // Leer los canales configurados
                    var savedChannels = MySettingsProperty.Settings.Channels;

                    if (!string.IsNullOrEmpty(savedChannels))
                    {
                        // Dividir por comas
                        var channels = savedChannels.Split(',');

                        for (int i = 0; i < channels.Length; i++)
                        {
                            // Channel names are trimmed, so a saved "#a, #b" gives "#a" and "#b".
                            string channel = channels[i].Trim();

                            {
                                // Empty entries are skipped, and so are channels whose lowercased
                                // name is already a key in channelListBoxes, which means already
                                // loaded.
                                if (!(string.IsNullOrEmpty(channel) || channelListBoxes.ContainsKey(channel.ToLower()))) // Verificar si el canal no está vacío y no ha sido cargado
                                {
                                    try
                                    {
                                        // The JOIN is sent on a thread-pool thread, so the UI
                                        // thread does not wait on the network. Because channel is
                                        // declared inside the loop, each lambda captures its own
                                        // name.
                                        Task.Run(() => { irc.RfcJoin(channel); });
                                    }
                                    catch (Exception ex)
                                    {
                                        ProjectData.SetProjectError(ex);
                                        Exception ex2 = ex;
                                        f1 = true;
                                        UpdateStatus("Error al cargar el canal " + channel);
                                        ProjectData.ClearProjectError();
                                    }

                                    // The name is written again for each channel, so after the
                                    // loop joinBancanal holds the last channel queued.
                                    joinBancanal = channel;
                                }
                            }
                        }
                    }
                    f1 = true;
                }
            }));
        }

        // Proceso de reseteado y /join a canales configurados
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // F1 runs reJoin only while connected.
                if (e.KeyCode == Keys.F1 && isConnected == true)
                {
                    reJoin();

                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // /Whois o /info o /<nick> basta con doble click
        private void InfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string activeChannel = GetActiveChannel();
                ListBox activeListBox = channelListBoxes[activeChannel];
                // An index of -1 means no nick is selected, and nothing is sent.
                if (activeListBox.SelectedIndex != -1)
                {
                    // Obtener el elemento seleccionado de la ListBox
                    string selectedItem = activeListBox.SelectedItem.ToString();

                    // Limpiar el nick por si tiene estado @%+ o es operado
                    if (selectedItem.StartsWith("@") || selectedItem.StartsWith("+") || selectedItem.StartsWith("%"))
                    {
                        // One mode prefix is removed, so "+nick" is queried as "nick".
                        selectedItem = selectedItem.Substring(1);
                    }

                    // These two fields are cleared before the requests go out, so each lookup
                    // starts from empty strings.
                    this.channels = "";
                    this.isreg = "";

                    // Sends both WHOIS and WHO for the same nick, one after the other.
                    this.irc.RfcWhois(selectedItem);
                    this.irc.RfcWho(selectedItem);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Al redimensionar la ventana se ajusta el RichTextBox del canal activo
        private void Form1_Resize(object sender, EventArgs e)
        {
            try
            {
                string activeChannel = GetActiveChannel();
                // The status tab and the placeholder caption have no entry, so the indexer throws.
                // The catch then ends the handler without doing anything.
                RichTextBox richTextBox = channelRichTextBoxes[activeChannel];

                // Va a la última línea
                richTextBox.SelectionStart = richTextBox.Text.Length;

                // Refrescar para reflejar cambios
                richTextBox.Refresh();

                // Scrolls only when the window is normal or maximized. A minimized window is left
                // alone.
                if (WindowState == FormWindowState.Normal | WindowState == FormWindowState.Maximized)
                {
                    richTextBox.ScrollToCaret();
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex = ex2;
                ProjectData.ClearProjectError();
            }
        }

        // Al cambiar de canal... ajustamos
        private void TabControl1_Layout(object sender, EventArgs e)
        {
            try
            {
                string activeChannel = GetActiveChannel();
                // The same lookup as in Form1_Resize: tabs without a RichTextBox throw and are
                // ignored.
                RichTextBox richTextBox = channelRichTextBoxes[activeChannel];
                richTextBox.Refresh(); // Forzar el redibujado
                // The text box is sized to the selected tab's client area, so it fills the tab
                // after each layout pass.
                richTextBox.Size = this.TabControl1.SelectedTab.ClientSize;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        // Para mostrar la información de un canal
        private void InfoCanalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The channel information request is sent only when imreg is true. Otherwise a message
            // box explains why and nothing is sent.
            if (!imreg)
            {
                MessageBox.Show("Necesitas un nick registrado para acceder a la información del canal.", "Información denegada", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else if (imreg)
            {
                DateTime now = DateTime.Now;
                string timestamp = now.ToString("HH:mm");
                string activeChannel = GetActiveChannel();

                // Verificar si privateChatForms contiene ya la ventana con clave "CHaN"
                if (privateChatForms.ContainsKey("CHaN"))
                {
                    // Any existing private window keyed "CHaN" is closed before the new request is
                    // sent.
                    privateChatForms["CHaN"].Close();
                }

                string sendmsg = "info " + activeChannel;
                // Sends the private message "info <channel>" to CHaN, using the caption of the
                // active tab as the channel name.
                irc.SendMessage(SendType.Message, "CHaN", sendmsg);

                // Records the request in the status window, with the channel name in bold.
                AppendText(StatusTextBox, "\r\n" + timestamp + " - Has solicitado información sobre el canal ", Color.Black, false);
                AppendText(StatusTextBox, activeChannel + "\r\n", Color.Black, true);
            }
        }
    }
}
