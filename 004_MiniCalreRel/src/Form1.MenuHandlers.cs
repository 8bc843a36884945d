/*
 * Event handlers for an IRC client's main form. Most user-list actions read the selected entry in
 * the active channel's ListBox and strip its leading mode sign. They then send either a mode
 * change through irc or a text command to the nick CHaN, and they share state such as nick,
 * noInvite, channelImAccs, isConnected and GlobalModule.ignoreList. Other handlers cover raw
 * command entry, the channel list request, drawing the ComboBox with "-" title rows that cannot
 * stay selected, copying from the status box and a notice shown once on first display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        private void BanearUsuarioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string CHAN = GetActiveChannel();
            ListBox lst = channelListBoxes[CHAN];
            var currentTime = DateTime.Now.ToString("HH:mm");
            if (lst.SelectedIndex != -1)
            {
                bool userHasOp = false;
                string item = lst.SelectedItem.ToString();

                // Op status must be read here, before the prefix is cut off below, because the "@"
                // is gone afterwards.
                if (item.StartsWith("@"))
                {
                    userHasOp = true;
                }

                // Only one leading sign is removed. The single "|" evaluates all three tests,
                // which gives the same result as "||" here.
                if (item.StartsWith("%") | item.StartsWith("@") | item.StartsWith("+"))
                {
                    item = item.Substring(1);
                }

                if (userHasOp)
                {
                    if (channelImAccs[CHAN])
                    {
                        irc.SendMessage(SendType.Message, "CHaN", $"DEOP {CHAN} {item}");
                    }
                    else
                    {
                        irc.RfcMode(CHAN, $"-o {item}");
                    }
                }

                userHasOp = false;
                // The mask nick!*@* matches that nick from any user name and host.
                irc.RfcMode(CHAN, $"+b {item}!*@*");

                // The banned nick is added to the ignore list unless it equals our own nick,
                // ignoring case.
                if (!string.Equals(item, nick, StringComparison.OrdinalIgnoreCase))
                {
                    GlobalModule.ignoreList.Add(item);
                }
            }
        }

        /// <summary>
        /// Only reports the change in the status box while connected. The checkbox state is read
        /// after the change, so unchecked prints DESACTIVADO and checked prints ACTIVADO.
        /// </summary>
        private void CheckBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (isConnected)
            {
                var currentTime = DateTime.Now.ToString("HH:mm");
                if (!CheckBox3.Checked)
                {
                    AppendText(StatusTextBox, $"\r\n{currentTime} - Has ", Color.Black, false);
                    AppendText(StatusTextBox, "DESACTIVADO", Color.Black, true);
                    AppendText(StatusTextBox, " las notificaciones que anuncian los eventos de ", Color.Black, false);
                    AppendText(StatusTextBox, "OP, DeOP, Baneos, Desbaneos, Expulsiones y Cambios de Nick", Color.Black, true);
                    AppendText(StatusTextBox, " en los canales.\r\n", Color.Black, false);
                }
                else
                {
                    AppendText(StatusTextBox, $"\r\n{currentTime} - Has ", Color.Black, false);
                    AppendText(StatusTextBox, "ACTIVADO", Color.Black, true);
                    AppendText(StatusTextBox, " los notificaciones que anuncian los eventos de ", Color.Black, false);
                    AppendText(StatusTextBox, "OP, DeOP, Baneos, Desbaneos, Expulsiones y Cambios de Nick", Color.Black, true);
                    AppendText(StatusTextBox, " en los canales.\r\n", Color.Black, false);
                }

                // Called after the status text is written, in the same way as after a raw command
                // is sent.
                TabReset();
            }
        }

        /// <summary>
        /// Asks for a channel name and sends an INVITE request for our own nick to CHaN.
        /// </summary>
        private void UnbanToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (@isConnected)
            {
                InviteChan = Interaction.InputBox("Ingresa el canal al que deseas invitarte:", "Canal Auto-invite", "#");
                // Interaction.InputBox returns an empty string on Cancel, so this test also covers
                // a cancelled dialog.
                if (!string.IsNullOrWhiteSpace(InviteChan))
                {
                    if (!InviteChan.StartsWith("#"))
                    {
                        // A missing "#" is added, so "sala" becomes "#sala".
                        InviteChan = "#" + InviteChan;
                    }
                    // Set before the request is sent, as in the op handler below.
                    noInvite = true;
                    irc.SendMessage(SendType.Message, "CHaN", $"INVITE {InviteChan} {nick}");
                }


            }
        }

        private void ContextMenuStrip4_Opening(object sender, CancelEventArgs e)
        {
            // The menu is usable only while imReg is true, and it is re-evaluated each time the
            // menu opens.
            if (imReg)
            {
                ContextMenuStrip4.Enabled = true;
            }
            else
            {
                ContextMenuStrip4.Enabled = false;
            }

        }

        /// <summary>
        /// Asks CHaN to op the selected user. Entries already starting with "@" are skipped. "+" or
        /// "%" is stripped, so "+Ana" becomes "OP #canal Ana".
        /// </summary>
        private void DarOPToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            string CHAN = GetActiveChannel();
            var lst = channelListBoxes[CHAN];
            var currentTime = DateTime.Now.ToString("HH:mm");
            if (lst.SelectedIndex != -1)
            {
                string item = lst.SelectedItem.ToString();
                if (!item.StartsWith("@"))
                {

                    if (item.StartsWith("+") | item.StartsWith("%"))
                    {
                        item = item.Substring(1);
                    }

                    noInvite = true;
                    irc.SendMessage(SendType.Message, "CHaN", $"OP {CHAN} {item}");
                }

            }
        }

        private void ComboBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter moves focus to Button4 instead of acting on the ComboBox text.
            if (e.KeyCode == Keys.Return)
            {
                Button4.Focus();
            }
        }

        /// <summary>
        /// Sends the typed line to the server as a raw IRC line. Only input that starts with "/" is
        /// trimmed, so "/join #a " becomes "join #a". Input without a slash is sent exactly as
        /// typed.
        /// </summary>
        private void EnviarComandoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Solicitar al usuario que ingrese un comando
            string command = Interaction.InputBox("Por favor, ingrese el comando que desea ejecutar:", "Ingresar Comando", "");

            // Verificar si se ingresó algún texto y si no está vacío
            if (!string.IsNullOrWhiteSpace(command))
            {
                // Verificar si el comando comienza con "/"
                if (command.StartsWith("/"))
                {
                    // Remover el carácter "/" del comando y realizar un trim para el posible exceso de espacios.
                    command = command.Substring(1).Trim();
                }

                // Enviar mensaje a irc como un comando al cliente IRC
                irc.WriteLine(command);
                // The timestamp uses 24-hour hours and minutes, for example "14:05".
                var currentTime = DateTime.Now.ToString("HH:mm");

                // Mostrar en el estado que el comando fue enviado
                UpdateStatus("\r\n" + currentTime + " - Comando enviado.");
                TabReset();
            }
            else
            {

                // Mostrar un mensaje de advertencia
                Interaction.MsgBox("No ingresaste ningún comando.");
            }
        }

        //Elemento del ComboBox
        private void ComboBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            // DrawItem can arrive with Index -1 when there is no item to draw, so nothing is
            // painted in that case.
            if (e.Index >= 0)
            {
                // texto del elemento e.
                string itemText = ComboBox1.Items[e.Index].ToString();

                // Verificar si el texto comienza con "-".
                bool isTitle = itemText.StartsWith("-");

                //Cambia el color de fondo de la opción seleccionada
                Brush background = Brushes.White;
                Brush text = Brushes.Black;

                // Title rows are never shown as highlighted, even when they are the selected item.
                if (((e.State & DrawItemState.Selected) == DrawItemState.Selected) && !isTitle)
                {
                    background = Brushes.LightBlue;
                    text = Brushes.Black;
                }
                else
                {
                    // Unselected titles get a gray background so they read as section headers.
                    background = isTitle ? Brushes.LightGray : Brushes.White;
                    text = Brushes.Black;
                }

                // The background is filled before the text because DrawString does not clear the
                // area behind it.
                e.Graphics.FillRectangle(background, e.Bounds);

                // aplicar negrita a los títulos.
                Font font = isTitle ? titleFont : e.Font;

                // Dibujar el texto
                e.Graphics.DrawString(itemText, font, text, e.Bounds);

                // Dibujar el foco si es una opción no título.
                if (!isTitle)
                {
                    // Title rows get no focus rectangle, which matches their lack of a highlight.
                    e.DrawFocusRectangle();
                }
            }
        }

        // Evento SelectionChangeCommitted para saltar automáticamente los títulos.
        private void ComboBox1_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // El índice de la selección actual del ComboBox.
            int currentIndex = ComboBox1.SelectedIndex;

            // Comprobar si el índice seleccionado es válido y si el texto del elemento comienza con "-".
            if (currentIndex >= 0 && ComboBox1.Items[currentIndex].ToString().StartsWith("-"))
            {
                // Mover la selección al siguiente elemento si el elemento seleccionado es un título.
                ComboBox1.SelectedIndex = currentIndex + 1;
            }
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            // The notice appears only while the setting is true. It is then set to false and
            // saved, so later starts skip it.
            if (Mini_CalreRel.My.MySettingsProperty.Settings.ShowCopyrightMessage == true)
            {
                MessageBox.Show("Copyright © 2024 quaronex - Mini-CalreRel v2.4\r\n\r\nEste software está protegido por derechos de autor. Está permitido su uso, copia y distribución con fines no comerciales, siempre y cuando se mantenga este aviso de copyright.\r\n\r\nPara usos comerciales o modificaciones, se requiere el permiso del titular de los derechos.", "Información de Copyright", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Mini_CalreRel.My.MySettingsProperty.Settings.ShowCopyrightMessage = false;
                Mini_CalreRel.My.MySettingsProperty.Settings.Save();
            }

            // Puts initial focus on Button4 after the form is shown.
            Button4.Select();
        }

        /// <summary>
        /// Clears startlist and receivedChannels before either reusing an open listchan form or
        /// requesting a new list.
        /// </summary>
        private void ListaCanalesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startlist = false;
            receivedChannels = false;

            // Verificar si la lista de canales ya está abierta
            listchan existingListForm = Application.OpenForms.OfType<listchan>().FirstOrDefault();

            if (existingListForm != null)
            {

                // An open list window is brought forward instead of sending another LIST request.
                existingListForm.BringToFront();
            }
            else
            {
                irc.WriteLine("list");
            }


        }

        private void StatusTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies only when text is selected. Otherwise nothing is copied and nothing is
            // reported.
            if (e.Control && e.KeyCode == Keys.C)
            {
                var textBox = StatusTextBox;
                if (textBox.SelectionLength > 0)
                {
                    Clipboard.SetText(textBox.SelectedText);
                    // Update status to display a message.
                    UpdateStatus($"\r\n{DateTime.Now:HH:mm} - Texto copiado al portapapeles.");


                }
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // Shows the default fonts form instance. BringToFront raises it if it was already open
            // behind other windows.
            Mini_CalreRel.My.MyProject.Forms.fonts.Show();
            Mini_CalreRel.My.MyProject.Forms.fonts.BringToFront();
        }
    }

}
