using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The OnList closure: the 322 entry (os) and the window that receives it (ot).
        /// </summary>
        internal sealed class ListEntryClosure
        {
            public ListEventArgs Args;
            public Form1 MainForm;
        }

        internal sealed partial class ListRowClosure
        {
            public ListEntryClosure Entry;

            public List<ListViewItem> Rows = new List<ListViewItem>();
        }

        // Campos
        internal Label TopText;
        private bool showtopic = true;
        private string lastNickHelp;
        private string tabPageName;
        private Color noReasonColor;
        private Color defaultColor;
        private string CNICK => nick;

        /// <summary>
        /// Channels reJoin has joined again, with whether each was left since.
        /// </summary>
        private Dictionary<string, ChannelStatus> channelStatuses = new Dictionary<string, ChannelStatus>();

        // Not placed on the window: reJoin only disables them once the saved channels are joined.
        private readonly ComboBox ComboBox2 = new ComboBox();
        private readonly ToolStripMenuItem ChatsToolStripMenuItem = new ToolStripMenuItem("Chats");

        /// <summary>
        /// Nicks left out of the clones warning: those alone on their host, so a join warns only when
        /// its host holds another nick too.
        /// </summary>
        private IEnumerable<string> nicksToIgnoreEnd => clones.Values.Where(l => l.Count < 2).SelectMany(l => l);

        private void ListaCanalesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both list flags are reset on every click, even when the list window is already open.
            startlist = false;
            receivedChannels = false;

            // Verificar si la lista de canales ya está abierta
            listchan existingListForm = Application.OpenForms.OfType<listchan>().FirstOrDefault();

            // A window that is already open is brought forward, and no new LIST request is sent.
            if (existingListForm != null)
            {

                existingListForm.BringToFront();
            }
            else
            {
                irc.WriteLine("list");
            }


        }

        private void CreateNewChannelTab(string channel)
        {
            // The tab opens before the JOIN goes out; OnJoin then finds it and only selects it.
            CreateChannelTab(channel);
        }

        /// <summary>
        /// The #channel under the cursor when the text clicked is that channel's own window and we
        /// are no longer in it (a kick leaves the window open): the name links back into it. Any
        /// other #channel, as in Estado, is joined by the click itself (HandleMouseUp): null then.
        /// </summary>
        private string GetChannelLinkAt(int charIndex, RichTextBox richTextBox)
        {
            if (!IsCursorOnChan(charIndex, richTextBox))
            {
                return null;
            }
            string chan = GetWordAtPosition(charIndex, "#", richTextBox);
            if (string.IsNullOrWhiteSpace(chan))
            {
                return null;
            }
            chan = "#" + chan.Trim().TrimStart('#').TrimEnd('.', ':', ',');
            if (channelRichTextBoxes.TryGetValue(chan, out var box) && box == richTextBox && channelTopics.ContainsKey(chan) && !irc.JoinedChannels.Contains(chan, StringComparer.OrdinalIgnoreCase))
            {
                return chan;
            }
            return null;
        }

        private void SelectLastNChars(RichTextBox richTextBox, int count)
        {
            int length = Math.Min(count, richTextBox.TextLength);
            richTextBox.Select(richTextBox.TextLength - length, length);
        }

        private async void DelayedScrollTextBoxToBottom(TextBoxBase textBox)
        {
            // The box is scrolled once the text just appended has been laid out.
            await Task.Delay(100);
            textBox.SelectionStart = textBox.TextLength;
            textBox.ScrollToCaret();
        }

        private void StatusTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                var textBox = StatusTextBox;
                // Only a non-empty selection is copied, because Clipboard.SetText throws on an
                // empty string.
                if (textBox.SelectionLength > 0)
                {
                    Clipboard.SetText(textBox.SelectedText);
                    // Update status to display a message.
                    UpdateStatus($"\r\n{DateTime.Now:HH:mm} - Texto copiado al portapapeles.");


                }
            }
        }

        private void StatusTextBox_Enter(object sender, EventArgs e)
        {
            // Going into the status text counts as having seen it: the Estado tab loses its
            // activity colour, as when the tab is selected.
            if (tabColors.ContainsKey(TabPage1.Text))
            {
                tabColors[TabPage1.Text] = SystemColors.ControlText;
                TabControl1.Invalidate();
            }
        }

        private void StatusTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            HandleMouseUp(sender, e);
        }

        private void StatusTextBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Text held back while a selection was being made is written once the box is clicked.
            ProcessPendingText((RichTextBox)sender);
        }

        private void ContextMenuStrip3_Opening(object sender, CancelEventArgs e)
        {
            // The item offers the opposite of the active channel's state, as "Poner/Quitar Ignore"
            // does in the nick menu.
            string canal = GetActiveChannel();
            bool bloqueado = canal != null && bloquearPrivadosPorCanal.ContainsKey(canal) && bloquearPrivadosPorCanal[canal];
            BloquearPrivadosToolStripMenuItem.Text = bloqueado ? "Desbloquear Privados" : "Bloquear Privados";
        }

        /// <summary>
        /// Readies the nick menu for a nick clicked in the channel text: the menu acts on the nick
        /// list's selection, so that nick becomes the only selected row.
        /// </summary>
        private async Task HelpMenu(string nick, ToolStripMenuItem menu)
        {
            // The double click's mouse-up clears the list's selection (RichTextBox_MouseUp), so the
            // nick is selected once the button is up and that has run.
            while (Control.MouseButtons != MouseButtons.None)
            {
                await Task.Delay(20);
            }
            await Task.Delay(20);
            ListBox listBox = channelListBoxes[GetActiveChannel()];
            int index = listBox.Items.Cast<object>().ToList().FindIndex(item => string.Equals(NickSinPrefijo(item.ToString()), nick, StringComparison.OrdinalIgnoreCase));
            listBox.ClearSelected();
            if (index >= 0)
            {
                listBox.SetSelected(index, true);
                lastNickHelp = nick;
            }
            // Info Usuario asks about the selected rows, so it is offered only when the nick is there.
            menu.Enabled = index >= 0;
        }

        /// <summary>
        /// A nick list entry as the nick reads in the text: without its @, + or % prefix.
        /// </summary>
        private string NickSinPrefijo(string listNick)
        {
            return LimpiarPrefijos(listNick);
        }

        private async Task ReceiveChannelInfoAsync(string channel)
        {
            // MODE brings the modes (324) and creation date (329) written at the head of the
            // channel's text.
            getingModes = true;
            irc.WriteLine("MODE " + channel);
            await Task.Delay(200);
        }

        private async Task GetAcc()
        {
            // The access lists were emptied with the old nick: they are asked again for the new one
            // and the access in each joined channel is worked out anew.
            if (imReg)
            {
                irc.SendMessage(SendType.Message, "NiCK", "LISTCHANS");
            }
            await UpdateChannelLevels();
        }

        private void BloquearPrivadosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string canal = GetActiveChannel();
            if (string.IsNullOrEmpty(canal))
            {
                return;
            }
            // Each click flips the block for the active channel. OnQueryMessage and OnQueryAction drop
            // private messages from its users while it is set, and its tab is painted LightCoral.
            bool bloquear = !(bloquearPrivadosPorCanal.ContainsKey(canal) && bloquearPrivadosPorCanal[canal]);
            bloquearPrivadosPorCanal[canal] = bloquear;
            string nowHHmm = DateTime.Now.ToString("HH:mm");
            AppendText(StatusTextBox, "\r\n" + nowHHmm + (bloquear ? " - ✔ Has " : " - ✘ Has "), Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, bloquear ? "BLOQUEADO" : "DESBLOQUEADO", Color.Black, true, null, false, TabControl1, false);
            AppendText(StatusTextBox, " los mensajes privados de los usuarios del canal ", Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, canal + "\r\n", Color.Black, true, null, false, TabControl1, false);
            TabControl1.Invalidate();
        }

        private void NoMolestarONToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // "No Molestar" sets or clears the private-message block of every open channel at once;
            // the item's text tells which state it is in.
            bool activar = NoMolestarONToolStripMenuItem.Text.EndsWith("OFF");
            foreach (string canal in channelTabs.Keys)
            {
                bloquearPrivadosPorCanal[canal] = activar;
            }
            NoMolestarONToolStripMenuItem.Text = activar ? "No Molestar: ON" : "No Molestar: OFF";
            string nowHHmm = DateTime.Now.ToString("HH:mm");
            AppendText(StatusTextBox, "\r\n" + nowHHmm + (activar ? " - ✔ Has " : " - ✘ Has "), Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, activar ? "ACTIVADO" : "DESACTIVADO", Color.Black, true, null, false, TabControl1, false);
            AppendText(StatusTextBox, " el modo ", Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, "No Molestar", Color.Black, true, null, false, TabControl1, false);
            AppendText(StatusTextBox, ": los mensajes privados de los usuarios de tus canales " + (activar ? "no te llegarán.\r\n" : "vuelven a llegarte.\r\n"), Color.Black, false, null, false, TabControl1, false);
            TabControl1.Invalidate();
        }

        private void InfoNickToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string nickInfo = Interaction.InputBox("Ingresa el nick que deseas consultar:", "Consultar Nick", "", -1, -1).Trim();
            if (string.IsNullOrEmpty(nickInfo))
            {
                return;
            }
            // As with Info Canal, the reply ("Información del nick") is echoed in Estado while
            // rawResponse is set.
            string nowHHmm = DateTime.Now.ToString("HH:mm");
            noChan = false;
            AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ℹ️ Has solicitado información sobre el nick ", Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, nickInfo + "\r\n\r\n", Color.Black, true, null, false, TabControl1, false);
            rawResponse = true;
            irc.SendMessage(SendType.Message, "NiCK", "INFO " + nickInfo);
            TabControl1.SelectedIndex = 0;
        }

        private void ConsultarCanalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string canal = Interaction.InputBox("Ingresa el canal que deseas consultar:", "Consultar Canal", "#", -1, -1).Trim();
            if (string.IsNullOrEmpty(canal))
            {
                return;
            }
            if (!canal.StartsWith("#"))
            {
                canal = "#" + canal;
            }
            // As with Info Canal, but for any channel: CHaN's reply is echoed in Estado.
            string nowHHmm = DateTime.Now.ToString("HH:mm");
            noChan = false;
            AppendText(StatusTextBox, "\r\n" + nowHHmm + " - ℹ️ Has solicitado información sobre el canal ", Color.Black, false, null, false, TabControl1, false);
            AppendText(StatusTextBox, canal + "\r\n\r\n", Color.Black, true, null, false, TabControl1, false);
            rawResponse = true;
            irc.SendMessage(SendType.Message, "CHaN", "INFO " + canal);
            TabControl1.SelectedIndex = 0;
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            // The notice appears only while the setting is true. Setting it to false and saving
            // makes it a one-time notice across runs.
            if (Mini_CalreRel.My.MySettingsProperty.Settings.ShowCopyrightMessage == true)
            {
                MessageBox.Show("Copyright © 2024 quaronex - Mini-CalreRel v2.4\r\n\r\nEste software está protegido por derechos de autor. Está permitido su uso, copia y distribución con fines no comerciales, siempre y cuando se mantenga este aviso de copyright.\r\n\r\nPara usos comerciales o modificaciones, se requiere el permiso del titular de los derechos.", "Información de Copyright", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Mini_CalreRel.My.MySettingsProperty.Settings.ShowCopyrightMessage = false;
                Mini_CalreRel.My.MySettingsProperty.Settings.Save();
            }

            Button4.Select();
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

        //Elemento del ComboBox
        private void ComboBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when the control draws with no item, so nothing is painted then.
            if (e.Index >= 0)
            {
                // texto del elemento e.
                string itemText = ComboBox1.Items[e.Index].ToString();

                // Verificar si el texto comienza con "-".
                bool isTitle = itemText.StartsWith("-");

                //Cambia el color de fondo de la opción seleccionada
                Brush background = Brushes.White;
                Brush text = Brushes.Black;

                // Title items ("-" prefix) never get the selection colour and keep their grey
                // background.
                if (((e.State & DrawItemState.Selected) == DrawItemState.Selected) && !isTitle)
                {
                    background = Brushes.LightBlue;
                    text = Brushes.Black;
                }
                else
                {
                    background = isTitle ? Brushes.LightGray : Brushes.White;
                    text = Brushes.Black;
                }

                e.Graphics.FillRectangle(background, e.Bounds);

                // aplicar negrita a los títulos.
                Font font = isTitle ? titleFont : e.Font;

                // Dibujar el texto
                e.Graphics.DrawString(itemText, font, text, e.Bounds);

                // Dibujar el foco si es una opción no título.
                if (!isTitle)
                {
                    // Only selectable items get a focus rectangle, which keeps titles looking
                    // inert.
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

        private void Button1_Click(object sender, EventArgs e)
        {
            Mini_CalreRel.My.MyProject.Forms.fonts.Show();
            // BringToFront covers the case where the fonts window was already open behind this
            // one.
            Mini_CalreRel.My.MyProject.Forms.fonts.BringToFront();
        }

        /// <summary>
        /// The writing-colour button beside each channel input opens the colour list.
        /// </summary>
        private void Boton_click(object sender, MouseEventArgs e, Form1 form)
        {
            // frmTxtColor gives the focus back to the window named in callerForm when it closes.
            callerForm = form;
            MyProject.Forms.frmTxtColor.Show();
            MyProject.Forms.frmTxtColor.BringToFront();
        }
    }
}
