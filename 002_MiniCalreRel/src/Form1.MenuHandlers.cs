namespace Mini_CalreRel
{
    using global::Meebey.SmartIrc4net;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.CompilerServices;
    using global::Mini_CalreRel.My;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Drawing;
    using global::System.Linq;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Windows.Forms;

    public partial class Form1 : Form
    {
        private void PonerIgnoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");

            // Obtener el canal activo
            string activeChannel = GetActiveChannel();

            // Obtener el ListBox para el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel];

            if (channelListBox.SelectedItem != null)
            {
                string itemNick = channelListBox.SelectedItem.ToString();
                // Only the first mode prefix is removed: "@Pepe" becomes "Pepe". The stripped nick
                // is the key used in the ignore list and in every command below.
                if (itemNick.StartsWith("@") | itemNick.StartsWith("+") | itemNick.StartsWith("%"))
                {
                    itemNick = itemNick.Substring(1);
                }

                // The else branch runs both when the nick is already ignored and when it is our
                // own nick, so our own nick is never added.
                if (!GlobalModule.ignoreList.Contains(itemNick) && string.Compare(itemNick, nick, ignoreCase: true) != 0)
                {
                    GlobalModule.ignoreList.Add(itemNick);
                    AppendText(StatusTextBox, $"{Constants.vbCrLf}{formattedTime} - Has puesto a ", Color.Black, iHTML: false);
                    AppendText(StatusTextBox, itemNick, Color.Black, iHTML: true);
                    AppendText(StatusTextBox, " en la lista de Ignores. A partir de ahora, no recibirás ni verás sus mensajes." + Constants.vbCrLf, Color.Black, iHTML: false);
                }
                else
                {
                    GlobalModule.ignoreList.Remove(itemNick);
                    AppendText(StatusTextBox, $"{Constants.vbCrLf}{formattedTime} - Has quitado de la lista de Ignores al usuario ", Color.Black, iHTML: false);
                    AppendText(StatusTextBox, itemNick + Constants.vbCrLf, Color.Black, iHTML: true);
                }
            }
        }

        // Evento de apertura del ContextMenuStrip2
        private void ContextMenuStrip2_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Obtener el canal activo
                string activeChannel = GetActiveChannel();

                // Obtener la ListBox del canal activo
                ListBox channelListBox = channelListBoxes[activeChannel];

                if (channelListBox.SelectedItem != null)
                {
                    string itemNick = channelListBox.SelectedItem.ToString();
                    // This must strip prefixes the same way as PonerIgnoreToolStripMenuItem_Click,
                    // or the label would not match what a click does.
                    if (itemNick.StartsWith("@") | itemNick.StartsWith("+") | itemNick.StartsWith("%"))
                    {
                        itemNick = itemNick.Substring(1);
                    }

                    // The menu text is set each time the menu opens so it shows whether a click
                    // will add or remove the ignore.
                    if (GlobalModule.ignoreList.Contains(itemNick))
                    {
                        PonerIgnoreToolStripMenuItem.Text = "Quitar Ignore";
                    }
                    else
                    {
                        PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is recorded and cleared, which closes the menu without a message.
                // One example is the active channel having no list.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        public void reJoin()
        {
            // Runs on the UI thread through BeginInvoke. Everything inside reads and changes form
            // state, so it must not run on the caller's thread.
            _ = BeginInvoke(new d(delegate
            {
                // f1 lets the rejoin run only once. It is set to true at the end whether or not
                // any channel loaded, so later F1 presses do nothing until f1 is cleared again.
                if (!f1)
                {
                    First = true;
                    // Unirse a los canales guardados en la configuración
                    string channelSetting = MySettingsProperty.Settings.Channels;
                    if (!string.IsNullOrEmpty(channelSetting))
                    {
                        string[] joinChannels = channelSetting.Split(',');
                        foreach (string newChannel in joinChannels)
                        {
                            string trimmedNewChannel = newChannel.Trim();
                            // The tab lookup uses the lowercased name, but OP and
                            // CreateTabForChannel get the name as written in the setting.
                            if (!string.IsNullOrEmpty(trimmedNewChannel) && !channelListBoxes.ContainsKey(trimmedNewChannel.ToLower()))
                            {
                                // This catch only covers starting the task. Exceptions thrown
                                // inside the queued async delegate do not reach it.
                                try
                                {
                                    Task.Run(delegate
                                    {
                                        // The work goes back to the UI thread through BeginInvoke
                                        // because CreateTabForChannel builds controls.
                                        _ = BeginInvoke(new d(async delegate
                                        {
                                            // The entry is removed before the tab is created, so
                                            // the loop repeats only if OP holds the channel again
                                            // after the one-second delay.
                                            while (OP.ContainsKey(trimmedNewChannel))
                                            {
                                                OP.Remove(trimmedNewChannel);
                                                CreateTabForChannel(trimmedNewChannel);
                                                string nickToIgnore = MySettingsProperty.Settings.NickServ;
                                                if (!string.IsNullOrEmpty(nickToIgnore))
                                                {

                                                    // Agregar '╛' antes y después del nick
                                                    nickToIgnore = "╛" + nickToIgnore + "╛";

                                                    // Formar el mensaje completo
                                                    string notifyMessage = $"{Constants.vbSoh}NOTIFY {nickToIgnore} {trimmedNewChannel}{Constants.vbSoh}";

                                                    // Enviar el mensaje
                                                    irc.SendMessage(SendType.Message, "CHaN", notifyMessage);
                                                }

                                                // Awaiting here frees the UI thread between passes
                                                // instead of blocking it.
                                                await Task.Delay(1000);
                                            }
                                        }));
                                    });
                                }
                                catch (Exception ex)
                                {
                                    ProjectData.SetProjectError(ex);
                                    Exception ex2 = ex;
                                    f1 = true;
                                    UpdateStatus($"Error al cargar el canal {trimmedNewChannel}");
                                    ProjectData.ClearProjectError();
                                }
                            }
                        }
                    }

                    f1 = true;
                }
            }));
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // F1 only rejoins while connected.
                if (e.KeyCode == Keys.F1 && isConnected)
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

        private void InfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string activeChannel = GetActiveChannel();
                ListBox channelListBox = channelListBoxes[activeChannel];
                if (channelListBox.SelectedIndex != -1)
                {
                    string itemNick = channelListBox.SelectedItem.ToString();
                    if (itemNick.StartsWith("@") | itemNick.StartsWith("+") | itemNick.StartsWith("%"))
                    {
                        itemNick = itemNick.Substring(1);
                    }

                    // Both are cleared before the WHOIS and WHO queries are sent, so values from
                    // an earlier lookup are not carried into this one.
                    channels = "";
                    isReg = "";
                    irc.RfcWhois(itemNick);
                    irc.RfcWho(itemNick);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            try
            {
                string canalActivo = GetActiveChannel();
                RichTextBox richTextBox = channelRichTextBoxes[canalActivo];
                // The view scrolls to the end only when the window is visible, not when it is
                // minimized. The refresh below runs in every state.
                if (base.WindowState == FormWindowState.Normal | base.WindowState == FormWindowState.Maximized)
                {
                    richTextBox.SelectionStart = richTextBox.Text.Length;
                    richTextBox.ScrollToCaret();
                }

                richTextBox.Refresh();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void InfoCanalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Channel info is requested only when imReg is true. Otherwise the click does nothing.
            if (imReg)
            {
                DateTime now = DateTime.Now;
                string formattedTime = now.ToString("HH:mm");

                // Obtener el canal activo
                string activeChannel = GetActiveChannel();

                // noChan is reset before the request is sent.
                noChan = false;

                string message = $"info {activeChannel}";
                irc.SendMessage(SendType.Message, "CHaN", message);

                AppendText(StatusTextBox, $"\r\n{formattedTime} - Has solicitado información sobre el canal ", Color.Black, iHTML: false);
                AppendText(StatusTextBox, activeChannel + "\r\n\r\n", Color.Black, iHTML: true);

                // Switches to the first tab, where the confirmation lines were written.
                TabControl1.SelectedIndex = 0;
            }
        }

        private void DarOPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string selectedItem = channelListBox.SelectedItem.ToString();
                // Users already shown with "@" are skipped. "+" and "%" users lose their prefix
                // and are promoted.
                if (!selectedItem.StartsWith("@")) // Si no es otro administrador
                {
                    if (selectedItem.StartsWith("+") | selectedItem.StartsWith("%")) // Si tiene modo de voz o es HelpOP
                    {
                        // Eliminar el primer carácter (voz o HelpOP)
                        selectedItem = selectedItem.Substring(1);
                    }

                    // Verificar si tenemos rango necesario en el canal activo
                    if (channelImAccs[activeChannel])
                    {
                        // Utilizar el servicio CHaN si tenemos rango
                        string message = $"OP {activeChannel} {selectedItem}"; // Utilizamos el canal activo
                        irc.SendMessage(SendType.Message, "CHaN", message);
                    }
                    else
                    {
                        // Utilizar el comando del IRC si no tenemos rango
                        irc.RfcMode(activeChannel, "+o " + selectedItem); // Utilizamos el comando del IRC directamente para otorgar el OP
                    }
                }
            }
        }

        private void QuitarOPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string selectedItem = channelListBox.SelectedItem.ToString();
                // Only "@" users are demoted, so the prefix removed below is always "@".
                if (selectedItem.StartsWith("@")) // Si es administrador
                {
                    if (selectedItem.StartsWith("@") | selectedItem.StartsWith("+") | selectedItem.StartsWith("%")) // Si tiene algún prefijo de modo
                    {
                        // Eliminar el primer carácter del modo
                        selectedItem = selectedItem.Substring(1);
                    }

                    // Verificar si tenemos rango en el canal activo
                    if (channelImAccs[activeChannel])
                    {
                        // Utilizar el servicio CHaN si tenemos rango
                        string message = $"DEOP {activeChannel} {selectedItem}"; // Utilizamos el canal activo
                        irc.SendMessage(SendType.Message, "CHaN", message);
                    }
                    else
                    {
                        // Utilizar el comando del IRC si no tenemos rango
                        irc.RfcMode(activeChannel, "-o " + selectedItem); // Utilizamos el comando del IRC directamente para quitar el OP
                    }
                }
            }
        }

        private void DarVOZVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string selectedItem = channelListBox.SelectedItem.ToString();
                // "@" and "%" users also get voice after losing their prefix. Only users already
                // shown with "+" are skipped.
                if (!selectedItem.StartsWith("+")) // Si no tiene modo de voz
                {
                    if (selectedItem.StartsWith("@") | selectedItem.StartsWith("+") | selectedItem.StartsWith("%")) // Si es OP o HelpOP
                    {
                        // Eliminar el primer carácter (OP o HelpOP)
                        selectedItem = selectedItem.Substring(1);
                    }

                    // Verificar si tenemos rango en el canal activo
                    if (channelImAccs[activeChannel])
                    {
                        // Utilizar el servicio CHaN si tienes rango
                        string message = $"VOICE {activeChannel} {selectedItem}"; // Utilizamos el canal activo
                        irc.SendMessage(SendType.Message, "CHaN", message);
                    }
                    else
                    {
                        // Utilizar el comando del IRC si no tenemos rango
                        irc.RfcMode(activeChannel, "+v " + selectedItem); // Utilizamos el comando del IRC directamente para dar voz
                    }
                }
            }
        }

        private void QuitarVOZvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string selectedItem = channelListBox.SelectedItem.ToString();
                // Only "+" users lose voice, so the prefix removed below is always "+".
                if (selectedItem.StartsWith("+")) // Si tiene modo de voz
                {
                    if (selectedItem.StartsWith("@") | selectedItem.StartsWith("+") | selectedItem.StartsWith("%")) // Si tiene modo de voz o es HelpOP
                    {
                        // Eliminar el primer carácter (voz o HelpOP)
                        selectedItem = selectedItem.Substring(1);
                    }

                    // Verificar si tenemos rango en el canal activo
                    if (channelImAccs[activeChannel])
                    {
                        // Utilizar el servicio CHaN si tienes rango
                        string message = $"DEVOICE {activeChannel} {selectedItem}"; // Utilizamos el canal activo
                        irc.SendMessage(SendType.Message, "CHaN", message);
                    }
                    else
                    {
                        // Utilizar el comando del IRC si no tenemos rango
                        irc.RfcMode(activeChannel, "-v " + selectedItem); // Utilizamos el comando del IRC directamente para quitar la voz
                    }
                }
            }
        }

        private void EToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string selectedItem = channelListBox.SelectedItem.ToString();
                if (selectedItem.StartsWith("@") | selectedItem.StartsWith("+") | selectedItem.StartsWith("%"))
                {
                    // Eliminar el primer carácter (voz o HelpOP)
                    selectedItem = selectedItem.Substring(1);
                }

                // The third argument is the kick reason shown to the channel.
                irc.RfcKick(activeChannel, selectedItem, "Mini-CalreRel 2.3");
            }
        }

        private void BanearYExpulsarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string originalItem = channelListBox.SelectedItem.ToString();
                if (originalItem.StartsWith("@") | originalItem.StartsWith("+") | originalItem.StartsWith("%"))
                {
                    // Eliminar el primer carácter (voz o HelpOP)
                    originalItem = originalItem.Substring(1);
                }
                // The ban is set before the kick so the user cannot rejoin in between. This mask
                // is the bare nick, without "!*@*".
                irc.RfcMode(activeChannel, "+b " + originalItem);
                // Banned users are also ignored, except our own nick.
                if (string.Compare(originalItem, nick, ignoreCase: true) != 0)
                {
                    GlobalModule.ignoreList.Add(originalItem);
                }

                irc.RfcKick(activeChannel, originalItem, "Mini-CalreRel 2.3");
            }
        }

        private void QuitarBAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                string itemAdmin = channelListBox.SelectedItem.ToString();
                if (itemAdmin.StartsWith("@") | itemAdmin.StartsWith("+") | itemAdmin.StartsWith("%"))
                {
                    // Eliminar el primer carácter (voz o HelpOP)
                    itemAdmin = itemAdmin.Substring(1);
                }

                // Verificar si tenemos rango en el canal activo
                if (channelImAccs[activeChannel])
                {
                    // Unbanning through CHaN also takes the user off the ignore list. The MODE
                    // branch leaves the list unchanged.
                    irc.SendMessage(SendType.Message, "CHaN", "UNBAN " + activeChannel + " " + itemAdmin);
                    GlobalModule.ignoreList.Remove(itemAdmin);
                }
                else
                {
                    // This removes a mask of the form "nick!*@*". It matches the ban set by
                    // BanearUsuarioToolStripMenuItem_Click, not the bare-nick ban from
                    // BanearYExpulsarToolStripMenuItem_Click.
                    irc.RfcMode(activeChannel, "-b " + itemAdmin + "!*@*");
                }
            }
        }

        private void SalirYEntrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            irc.RfcPart(activeChannel);
            // Pauses the UI thread for half a second between PART and JOIN.
            Thread.Sleep(500);
            irc.RfcJoin(activeChannel);
        }


        private void ListaBaneosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Verificar si el Form "Banlist" ya está abierto
            if (!Application.OpenForms.OfType<Form>().Any(f => string.Compare(f.Name, "Banlist", ignoreCase: true) == 0))
            {
                string activeChannel = GetActiveChannel(); // Obtener el canal activo
                // Ban with only a channel asks the server for the channel's ban list rather than
                // setting a ban.
                irc.Ban(activeChannel);
            }
        }

        private void BanearUsuarioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string activeChannel = GetActiveChannel(); // Obtener el canal activo
            ListBox channelListBox = channelListBoxes[activeChannel]; // Obtener la ListBox del canal activo

            DateTime now = DateTime.Now;
            string formattedTime = now.ToString("HH:mm");
            if (channelListBox.SelectedIndex != -1)
            {
                bool flag = false;
                string selectedItemAdmin = channelListBox.SelectedItem.ToString();
                // Operator status must be read before the prefix is stripped, because afterwards
                // the "@" is gone.
                if (selectedItemAdmin.StartsWith("@"))
                {
                    flag = true;
                }

                if (selectedItemAdmin.StartsWith("@") | selectedItemAdmin.StartsWith("+") | selectedItemAdmin.StartsWith("%"))
                {
                    // Eliminar el primer carácter (voz, OP o HelpOP)
                    selectedItemAdmin = selectedItemAdmin.Substring(1);
                }

                // Operators are deopped before the ban is set. This goes through CHaN when
                // channelImAccs is true, otherwise through MODE -o.
                if (flag)
                {
                    if (channelImAccs[activeChannel])
                    {
                        irc.SendMessage(SendType.Message, "CHaN", "DEOP " + activeChannel + " " + selectedItemAdmin);
                    }
                    else
                    {
                        irc.RfcMode(activeChannel, "-o " + selectedItemAdmin);
                    }
                }

                flag = false;
                // Bans every host for that nick. Unlike BanearYExpulsarToolStripMenuItem_Click,
                // the user is not kicked.
                irc.RfcMode(activeChannel, "+b " + selectedItemAdmin + "!*@*");
                if (string.Compare(selectedItemAdmin, nick, ignoreCase: true) != 0)
                {
                    GlobalModule.ignoreList.Add(selectedItemAdmin);
                }
            }
        }

        private void RegistrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Abre el enlace en el navegador por defecto
            Process.Start("https://chathispano.com/regnick");
        }

        private void Form1_Activated(object sender, EventArgs e)
        {
            try
            {
                // The RichTextBox lookup is attempted only while connected. Any failure is dropped
                // silently.
                if (isConnected)
                {
                    string activeChannel = GetActiveChannel(); // Obtener el canal activo
                    RichTextBox activeRichTextBox = channelRichTextBoxes[activeChannel];

                    // Refrescar el RichTextBox activo
                    activeRichTextBox.Refresh();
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
}
