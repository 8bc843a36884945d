using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        // Funcion para obtener la palabra de debajo del puntero, sea nick o canal.

        private string GetWordAtPosition(int charIndex, string wordDelimiter, RichTextBox richTextBox)
        {
            // Finds the last delimiter at or before charIndex and returns the trimmed text after
            // it, up to the next space, CR or LF. Example with "#": in "entra en #sala ya", a
            // click in "sala" gives "sala". No delimiter gives "#" at index 0 and null elsewhere,
            // and a bare "#" gives "#".
            string text = richTextBox.Text;
            int lastIndex = text.LastIndexOf(wordDelimiter, charIndex);
            if (lastIndex == -1)
            {
                if (charIndex == 0)
                {
                    return "#";
                }

                return null;
            }

            int spaceIndex = text.IndexOfAny(new[] { ' ', '\n', '\r' }, lastIndex);
            if (spaceIndex == -1)
            {
                spaceIndex = text.Length;
            }

            string word = text.Substring(lastIndex + wordDelimiter.Length, spaceIndex - lastIndex - wordDelimiter.Length).Trim();
            // text[lastIndex] is the delimiter's first character, so this only applies to '#'.
            if (string.IsNullOrWhiteSpace(word) && text[lastIndex] == '#')
            {
                return "#";
            }

            return word;
        }

        /// <summary>
        /// A nick in angle brackets takes priority and opens the user menu; otherwise the word
        /// after '#' or '&lt;' opens a query. A null word compares equal to "" under VB rules, so
        /// nothing opens.
        /// </summary>
        private async void RichTextBox_DoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                var richTextBox = (RichTextBox)sender;
                int charIndex = richTextBox.GetCharIndexFromPosition(e.Location);
                string wordDelimiter = "<";

                if (IsCursorOnNick(charIndex, richTextBox))
                {
                    // The menu is addressed by position: item 0 is the control submenu and item 1
                    // the info item.
                    var infoMenuItem = ContextMenuStrip2.Items[1] as ToolStripMenuItem;
                    ContextMenuStrip2.Items[0].Enabled = true;
                    await HelpMenu(largeNick ?? string.Empty, infoMenuItem);
                    ContextMenuStrip2.Show(Cursor.Position);
                    return;
                }

                if (IsCursorOnChan(charIndex, richTextBox))
                {
                    wordDelimiter = "#";
                }

                string word = GetWordAtPosition(charIndex, wordDelimiter, richTextBox);
                if (Operators.CompareString(word, string.Empty, false) != 0)
                {
                    if (Operators.CompareString(word, "#", false) != 0)
                    {
                        // Remembers at most 12 characters, e.g. "abcdefghijklmnop" gives
                        // "abcdefghijkl".
                        lastNickHelp = word.Trim().Substring(0, Math.Min(12, word.Trim().Length));
                    }
                    else
                    {
                        // A bare "#" opens tabPageName instead.
                        word = tabPageName;
                        lastNickHelp = "";
                    }

                    OpenQuery(word);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        // Funcion para saber si el puntero en el momento de doble click, esta posicionado en un nick.
        private bool IsCursorOnNick(int charIndex, RichTextBox richTextBox)
        {
            // Returns true only when the pointer lies between a '<' and the '>' after it, and the
            // bracketed nick matches a user in the active list other than the user's own nick.
            // List entries are compared case-insensitively on their leading characters after
            // stripping '+', '@' and '%'. The first match sets largeNick to that entry's full name
            // without prefixes.
            string text = richTextBox.Text;
            int start = text.LastIndexOf("<", charIndex);
            string activeChannel = GetActiveChannel();
            // Throws KeyNotFoundException when the active tab has no user list, before the bracket
            // search. The caller's catch absorbs it.
            BufferedListBox listboxUsers = (BufferedListBox)channelListBoxes[activeChannel];
            if (start == -1)
            {
                return false;
            }

            int end = text.IndexOf(">", start);
            if (end == -1)
            {
                return false;
            }

            string bracketNick = text.Substring(start + 1, end - start - 1);
            if (Operators.CompareString(bracketNick, nick, true) == 0)
            {
                return false;
            }

            string searchNick = bracketNick.Substring(0, Math.Min(13, bracketNick.Length));
            foreach (object user in listboxUsers.Items)
            {
                string currentUser = Conversions.ToString(user).Trim('+', '@', '%');
                string userCut = currentUser.Substring(0, Math.Min(12, currentUser.Length));
                if (Operators.CompareString(searchNick, userCut, true) == 0)
                {
                    largeNick = currentUser;
                    return charIndex >= start && charIndex <= end;
                }
            }

            return false;
        }

        // Funcion para saber si el puntero en el momento de doble click, esta posicionado en un canal.
        private bool IsCursorOnChan(int charIndex, RichTextBox richTextBox)
        {
            // A '#' counts as a channel only at the start of the text or after a space, CR, LF or
            // a '@', '+' or '%' prefix, so "a#b" is not a channel. Example: in "entra en #sala ya"
            // the '#' is at 9 and the following space at 14, so indices 9 to 13 are on the channel
            // and 14 is not.
            string text = richTextBox.Text;
            int start = text.LastIndexOf("#", charIndex);
            if (start == -1)
            {
                return false;
            }

            if (start > 0)
            {
                char prev_char = text[start - 1];
                if (prev_char != ' ' && prev_char != '\n' && prev_char != '\r' && prev_char != '@' && prev_char != '+' &&
                    prev_char != '%')
                {
                    return false;
                }
            }

            int end = text.IndexOfAny(new[] { ' ', '\n', '\r' }, start);
            if (end == -1)
            {
                end = text.Length;
            }

            // && binds tighter than ||, so this reads as start <= charIndex < end.
            return charIndex == start || charIndex > start && charIndex < end;
        }

        // Funcion para ejecutar menu de ayuda con Click Derecho ó Left Click con Ctrl
        private void ListBox_MouseDown(object sender, MouseEventArgs e)
        {
            // A Ctrl+left click records the clicked row in ctrlClickedIndex; every other click
            // resets it to -1.
            var listBox = (BufferedListBox)sender;
            string currentChannel = GetActiveChannel().ToLower();
            if (e.Button == MouseButtons.Left && Mini_CalreRel.My.MyProject.Computer.Keyboard.CtrlKeyDown)
            {
                ctrlClickedIndex = listBox.IndexFromPoint(e.Location);
            }
            else
            {
                ctrlClickedIndex = -1;
            }

            listBox.ContextMenuStrip = ContextMenuStrip2;
            var controlMenuItem = (ToolStripMenuItem)listBox.ContextMenuStrip.Items[0];
            if (controlMenuItem.DropDown is ToolStripDropDownMenu dropDown)
            {
                dropDown.ShowImageMargin = false;
            }

            if (e.Button == MouseButtons.Right)
            {
                int index = listBox.IndexFromPoint(e.Location);
                // Right-clicking an unselected row makes it the only selection. Right-clicking
                // inside a multi-selection keeps it, so the menu acts on all selected nicks.
                if (index != -1 && !listBox.SelectedIndices.Contains(index))
                {
                    listBox.SelectedItems.Clear();
                    listBox.SelectedIndex = index;
                }

                if (listBox.SelectedIndex != -1)
                {
                    // Items are addressed by position: 0 is the control submenu, and 5 follows
                    // imReg.
                    listBox.ContextMenuStrip.Items[5].Enabled = imReg;
                    // Op status is read from the user's own entry, with "@" or "@+" in front of
                    // the nick.
                    bool isChanOp = listBox.Items.Contains("@" + nick) | listBox.Items.Contains("@+" + nick);
                    // channelImAccs is looked up with the lowercased channel name.
                    bool hasChannelAccess = channelImAccs.ContainsKey(currentChannel) && channelImAccs[currentChannel];
                    listBox.ContextMenuStrip.Items[0].Enabled = false;
                    foreach (ToolStripItem item in controlMenuItem.DropDownItems)
                    {
                        item.Enabled = false;
                    }

                    // Ops get the first four and the last four submenu items; users with channel
                    // access get only the first four. Example: with 10 items, ops get 0 to 3 and 6
                    // to 9. With an empty submenu both loops are skipped.
                    int itemsCount = controlMenuItem.DropDownItems.Count;
                    if (isChanOp)
                    {
                        listBox.ContextMenuStrip.Items[0].Enabled = true;
                        int maxStart = Math.Min(3, itemsCount - 1);
                        for (int j = 0; j <= maxStart; j = checked(j + 1))
                        {
                            controlMenuItem.DropDownItems[j].Enabled = true;
                        }

                        int minStart = Math.Max(0, itemsCount - 4);
                        for (int j = itemsCount - 1; j >= minStart; j = checked(j + -1))
                        {
                            controlMenuItem.DropDownItems[j].Enabled = true;
                        }
                    }
                    else if (hasChannelAccess)
                    {
                        listBox.ContextMenuStrip.Items[0].Enabled = true;
                        int maxStart = Math.Min(3, itemsCount - 1);
                        for (int j = 0; j <= maxStart; j = checked(j + 1))
                        {
                            controlMenuItem.DropDownItems[j].Enabled = true;
                        }
                    }

                    // Rebuilt on every right-click with a selection, holding the trimmed texts
                    // with their prefixes.
                    listaSeleccionadaTemporal.Clear();
                    foreach (object selectedItem in listBox.SelectedItems)
                    {
                        if (selectedItem != null)
                        {
                            var selectedNick = selectedItem.ToString().Trim();
                            if (!string.IsNullOrWhiteSpace(selectedNick))
                            {
                                listaSeleccionadaTemporal.Add(selectedNick);
                            }
                        }
                    }

                    listBox.ContextMenuStrip.Refresh();
                }
            }
        }

        // Funcion para realizar el scroll down automatico en las RichtextBox hasta donde sea posible.
        private void RichTextBox_TextChanged(object sender, EventArgs e)
        {
            // Trims the log first, so the bottom is measured on the final text. The box counts as
            // at the bottom when the last character's Y is at most 100 px beyond the client
            // height; e.g. Y 480 with height 400 gives 80, still at the bottom. It does not scroll
            // while the mouse is down or a selection is active.
            const int threshold = 100; 
            var richTextBox = (BufferedRichTextBox)sender;
            if (richTextBox.GetLineCountFast() > maxLines)
            {
                TrimLinesIfNecessary(richTextBox, maxLines, linesToRemove);
            }

            int endPosition = richTextBox.GetPositionFromCharIndex(checked(richTextBox.TextLength - 1)).Y;
            int clientHeight = richTextBox.ClientSize.Height;
            isAtBottomMap[richTextBox] = checked(endPosition - clientHeight) <= threshold;
            if (isAtBottomMap[richTextBox] && !isSelectionActive && !isMouseDown)
            {
                RichTextBoxHelper.ScrollToEnd(richTextBox);
            }
        }

        // Funcion para abrir ventana privado seleccionando un nick y pulsando Enter.
        private void Listbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens a query for each selected nick, up to ten; eleven or more only posts a
            // status message. The guarded case must stay above the plain Keys.Return case. F1
            // selects the first tab, F2 the last.
            switch (e.KeyCode)
            {
                case Keys.Return when ((ListBox)sender).SelectedIndices.Count < 11:
                    {
                        var listbox = (ListBox)sender;
                        if (listbox == null || listbox.SelectedIndex < 0)
                        {
                            break;
                        }

                        foreach (object item in listbox.SelectedItems)
                        {
                            OpenQuery(Conversions.ToString(item));
                        }

                        break;
                    }
                case Keys.Return:
                    {
                        string text = System.DateTime.Now.ToString("HH:mm");
                        UpdateStatus("\r\n" + text + " - ⛔ No puedes abrir mas de diez privados a la vez.");
                        break;
                    }
                case Keys.F1:
                    TabControl1.SelectedIndex = 0;
                    break;
                case Keys.F2:
                    TabControl1.SelectedIndex = TabControl1.TabPages.Count - 1;
                    break;
            }
        }

        // Funciones para interceptar los comandos ctrl+c/Ctrl+C, y copiar texto plano con seleccion previa de parte del usuario.
        private void RichTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C is suppressed and the selection copied through SelectedText, which gives
            // plain text without formatting. The copy uses the active channel's log box, not the
            // sender. The confirmation box is shown from a pool thread, so the key handler does
            // not wait for it.
            if (e.Control && e.KeyCode == Keys.C)
            {
                e.SuppressKeyPress = true;
                string activeChannel = GetActiveChannel();
                if (channelRichTextBoxes.ContainsKey(activeChannel))
                {
                    RichTextBox richTextBox = channelRichTextBoxes[activeChannel];
                    if (richTextBox.SelectionLength > 0)
                    {
                        Clipboard.SetText(richTextBox.SelectedText);
                        richTextBox.BeginInvoke(new Action(() =>
                        {
                            Task.Run(new Action(() => { MessageBox.Show("Texto copiado correctamente", "Mini-CalreRel 2.5", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }));
                        }));
                    }
                }

                Refresh();
                channelRichTextBoxes[activeChannel].Refresh();
                channelTextBoxes[activeChannel].Focus();
                // DoEvents processes pending messages here, so other handlers may run before this
                // one returns.
                Application.DoEvents();
            }
        }

        // Funcion con todas las especificaciones de la caja superior de  estado.
        private void CreateInputStatus()
        {
            // Sets up the status tab's input box with the status font, the theme's color and the
            // same four-item edit menu as the channel inputs.
            TextBox textBox = TextBox1;
            textBox.Font = StatusTextBox.Font;
            textBox.ShortcutsEnabled = true;
            textBox.AcceptsReturn = true;
            TextBox textBox2 = textBox;
            textBox2.BackColor = (dark ? Color.Gainsboro : (blue ? Color.FromArgb(206, 223, 240) : (gold ? Color.PaleGoldenrod : (turquesa ? Color.FromArgb(201, 233, 233) : Color.Gainsboro))));
            textBox2.BorderStyle = BorderStyle.Fixed3D;
            textBox2.Multiline = true;
            textBox2.WordWrap = false;
            textBox2.Height = 31;
            textBox2.Visible = true;
            textBox2.BringToFront();

            ContextMenuStrip contextMenu = new ContextMenuStrip();
            contextMenu.ShowImageMargin = false;
            contextMenu.Font = new Font("Sans Serif", 10.2f);
            ContextMenuStrip contextMenuStrip2 = contextMenu;
            ToolStripMenuItem copyItem = new ToolStripMenuItem("Copiar");
            ToolStripMenuItem cutItem = new ToolStripMenuItem("Cortar");
            ToolStripMenuItem pasteItem = new ToolStripMenuItem("Pegar");
            // The paste handler picks its target from the selected tab, not from this Tag.
            pasteItem.Tag = TextBox1;
            ToolStripMenuItem deleteItem = new ToolStripMenuItem("Eliminar");
            ToolStripItemCollection items = contextMenuStrip2.Items;
            items.AddRange(new ToolStripItem[]
            {
                copyItem,
                cutItem,
                pasteItem,
                deleteItem
            });
            TextBox1.ContextMenuStrip = contextMenu;
            copyItem.Click += CopyItem_Click;
            cutItem.Click += CutItem_Click;
            pasteItem.Click += PasteItem_Click;
            deleteItem.Click += DeleteItem_Click;
        }

        // Funcion para la creacion de las pestañas de los canales y privados.

        public void CreateChannelTab(string channel, int insertIndex = -1)
        {
            // Marshals to the UI thread, so this can be called from other threads.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { CreateChannelTab(channel, insertIndex); }));
                return;
            }

            // A channel that already has a tab is only selected, so a repeated call never creates
            // a second set of controls or dictionary entries.
            if (channelTabs.ContainsKey(channel))
            {
                TabControl1.SelectedTab = channelTabs[channel];
                return;
            }

            // Text and Name are both the channel, and the text is what GetActiveChannel returns as
            // the dictionary key.
            TabPage tabPage = new TabPage(channel);
            tabPage.Name = channel;
            TabPage tabPage2 = tabPage;
            var font = new Font("Lucida Console", 12f);
            var richHistoric = new BufferedRichTextBox();
            richHistoric.Font = font;
            richHistoric.Multiline = true;
            richHistoric.WordWrap = true;
            richHistoric.EnableAutoDragDrop = false;
            richHistoric.Dock = DockStyle.Fill;
            richHistoric.AllowDrop = false;
            // Copies the status box's current color, so a new tab matches the active theme.
            richHistoric.BackColor = StatusTextBox.BackColor;
            richHistoric.BorderStyle = BorderStyle.None;
            richHistoric.ReadOnly = true;
            richHistoric.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            richHistoric.SelectionIndent = 5;
            richHistoric.AutoWordSelection = false;
            richHistoric.HideSelection = true;
            richHistoric.ShortcutsEnabled = true;
            BufferedRichTextBox historicRichTextBox = richHistoric;
            var typeBox = new TextBox();
            typeBox.Font = font;
            typeBox.Dock = DockStyle.Bottom;
            typeBox.ShortcutsEnabled = true;
            typeBox.AcceptsReturn = true;
            var typeTextBox = typeBox;
            typeTextBox.BackColor = dark ? Color.Gainsboro : blue ? Color.FromArgb(206, 223, 240) : gold ? Color.FromArgb(255, 230, 170) : turquesa ? Color.FromArgb(201, 233, 233) : Color.Gainsboro;
            typeTextBox.BorderStyle = BorderStyle.Fixed3D;
            typeTextBox.AllowDrop = false;
            typeTextBox.Multiline = true;
            typeTextBox.WordWrap = false;
            typeTextBox.Height = 31;
            typeTextBox.ScrollBars = ScrollBars.None;
            var inputMenu = new ContextMenuStrip();
            inputMenu.ShowImageMargin = false;
            inputMenu.Font = new Font("Sans Serif", 10.2f);
            var contextMenuStrip = inputMenu;
            var copyItem = new ToolStripMenuItem("Copiar");
            var cutItem = new ToolStripMenuItem("Cortar");
            var pasteItem = new ToolStripMenuItem("Pegar");
            pasteItem.Tag = typeTextBox;
            var deleteItem = new ToolStripMenuItem("Eliminar");
            ToolStripItemCollection items = contextMenuStrip.Items;
            items.AddRange(new ToolStripItem[]
            {
                copyItem,
                cutItem,
                pasteItem,
                deleteItem
            });
            typeTextBox.ContextMenuStrip = contextMenuStrip;
            copyItem.Click += CopyItem_Click;
            cutItem.Click += CutItem_Click;
            pasteItem.Click += PasteItem_Click;
            deleteItem.Click += DeleteItem_Click;

            // Botonera


            // Crear el botón personalizado


            botonPersonalizado = new Button();
            botonPersonalizado.Width = 31;
            botonPersonalizado.Height = typeTextBox.Height;
            botonPersonalizado.Dock = DockStyle.Right;
            botonPersonalizado.FlatStyle = FlatStyle.Popup;
            botonPersonalizado.UseVisualStyleBackColor = false;
            botonPersonalizado.AllowDrop = false;
            botonPersonalizado.Image = Button5.Image;
            botonPersonalizado.Cursor = Cursors.Hand;
            botonPersonalizado.ForeColor = SelectedTextColor;
            botonPersonalizado.BackColor = SelectedTextColor;
            botonPersonalizado.AutoSize = false;
            botonPersonalizado.Visible = true;
            botonPersonalizado.TabStop = false;
            botonPersonalizado.Name = "Boton_" + channel;

            // TxtColor values 99 to 106 each pick a matching image; any other value keeps
            // Button5's image.
            if (My.MySettings.Default.TxtColor == 99)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.multicolor;
            }

            else if (My.MySettings.Default.TxtColor == 100)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.fuego;
            }

            else if (My.MySettings.Default.TxtColor == 101)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.cielo;
            }

            else if (My.MySettings.Default.TxtColor == 102)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.lacasitos;
            }

            else if (My.MySettings.Default.TxtColor == 103)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.Alerta;
            }

            else if (My.MySettings.Default.TxtColor == 104)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.Matrix;
            }

            else if (My.MySettings.Default.TxtColor == 105)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.SolEnCielo;
            }

            else if (My.MySettings.Default.TxtColor == 106)
            {
                botonPersonalizado.Image = Mini_CalreRel.My.Resources.Resources.CocaCola;
            }


            botonPersonalizado.Width = 31;
            botonPersonalizado.MouseClick += (sender, e) => Boton_click(sender, e, this);
            botonPersonalizado.Enter += botonPersonalizado_Enter;

            // The button sits inside the input box, docked to its right edge. The right padding is
            // its width plus 50: 31 + 50 = 81 px.
            botonPersonalizado.Parent = typeTextBox;

            channelButtons[channel] = botonPersonalizado;

            myToolTip.SetToolTip(channelButtons[channel], "Colores de Escritura");


            int extraPadding = botonPersonalizado.Width + 50;
            typeTextBox.Padding = new Padding(0, 0, extraPadding, 0);

            var listboxUsers = new BufferedListBox();
            listboxUsers.Font = font;
            listboxUsers.Dock = DockStyle.Right;
            listboxUsers.Width = 290;
            BufferedListBox listboxBuffered = listboxUsers;
            listboxBuffered.BackColor = (dark ? Color.Black : blue ? Color.FromArgb(43, 74, 113) : gold ? Color.FromArgb(110, 65, 10) : turquesa ? Color.FromArgb(0, 97, 97) : Color.Black);
            listboxBuffered.ForeColor = Color.White;
            listboxBuffered.Sorted = true;
            listboxBuffered.SelectionMode = SelectionMode.MultiExtended;
            // OwnerDrawVariable leaves item height to ListBox_MeasureItem and painting to
            // ListBox_DrawItem. Sorted keeps the nicks ordered by their full text, prefixes
            // included, whatever order they arrive in.
            listboxBuffered.DrawMode = DrawMode.OwnerDrawVariable;
            listboxBuffered.IntegralHeight = false;
            listboxBuffered.AllowDrop = false;
            listboxBuffered.BorderStyle = BorderStyle.None;
            listboxBuffered.HorizontalScrollbar = true;
            BufferedListBox usersListBox = listboxBuffered;
            AssignEventHandlers(historicRichTextBox);
            AssignEventHandlers(typeTextBox);
            AssignEventHandlers(usersListBox);
            // WinForms docks in reverse z-order, and the first control added ends up on top. The
            // Fill log box must therefore come first, so it takes the space left once the Bottom
            // input and the Right user list are placed.
            Control[] controlsToAdd = new Control[]
            {
                historicRichTextBox,
                typeTextBox,
                usersListBox
            };
            tabPage2.Controls.AddRange(controlsToAdd);
            historicRichTextBox.ContextMenuStrip = ContextMenuStrip3;
            // All four dictionaries are filled under the same key before the tab is inserted and
            // selected.
            channelTextBoxes[channel] = typeTextBox; 
            channelRichTextBoxes[channel] = historicRichTextBox;
            channelListBoxes[channel] = usersListBox;
            channelTabs[channel] = tabPage2;
            // The insertIndex argument is always replaced: by pos when partJoin is set, which is
            // consumed once, otherwise by the end of the tab strip.
            if (partJoin)
            {
                insertIndex = pos;
                partJoin = false;
            }
            else
            {
                insertIndex = TabControl1.TabPages.Count;
            }

            TabControl1.TabPages.Insert(insertIndex, tabPage2);
            tabPage2.ContextMenuStrip = ContextMenuStrip1;
            TabControl1.SelectedTab = tabPage2;
            // A saved font replaces the family only, and each control keeps its size. currentFont
            // also keeps its style.
            if (!string.IsNullOrEmpty(My.MySettings.Default.SelectedFontName))
            {
                historicRichTextBox.Font = new Font(My.MySettings.Default.SelectedFontName, historicRichTextBox.Font.Size);
                usersListBox.Font = new Font(My.MySettings.Default.SelectedFontName, usersListBox.Font.Size);
                typeTextBox.Font = new Font(My.MySettings.Default.SelectedFontName, usersListBox.Font.Size);
                // The text itself is written in currentFont, so the saved font is taken there too.
                currentFont = new Font(My.MySettings.Default.SelectedFontName, currentFont.Size, currentFont.Style);
            }

            AjustarZoomInicial();

            // Focus goes to the input last, so the new tab is ready for typing.
            typeTextBox.Focus();
        }

        // Funcion base de los click derechos en las box de texto, llama a las funciones cut,copy... copy

        private void CopyItem_Click(object sender, EventArgs e)
        {
            // Tab index 0 targets the status input TextBox1, and any other tab targets the active
            // channel's input. Nothing happens without a selection.
            if (Operators.ConditionalCompareObjectNotEqual(TabControl1.SelectedIndex, 0, false))
            {
                string activeChannel = GetActiveChannel();
                if (channelTextBoxes.ContainsKey(activeChannel))
                {
                    TextBox typeTextBox = channelTextBoxes[activeChannel];
                    if (Operators.CompareString(typeTextBox.SelectedText, string.Empty, false) != 0)
                    {
                        typeTextBox.Copy();
                    }
                }
            }
            else if (Operators.CompareString(TextBox1.SelectedText, string.Empty, false) != 0)
            {
                TextBox1.Copy();
            }
        }

        // cut

        private void CutItem_Click(object sender, EventArgs e)
        {
            if (Operators.ConditionalCompareObjectNotEqual(TabControl1.SelectedIndex, 0, false))
            {
                string activeChannel = GetActiveChannel();
                if (channelTextBoxes.ContainsKey(activeChannel))
                {
                    TextBox typeTextBox = channelTextBoxes[activeChannel];
                    if (Operators.CompareString(typeTextBox.SelectedText, string.Empty, false) != 0)
                    {
                        typeTextBox.Cut();
                    }
                }
            }
            else if (Operators.CompareString(TextBox1.SelectedText, string.Empty, false) != 0)
            {
                TextBox1.Cut();
            }
        }

        // paste

        private void PasteItem_Click(object sender, EventArgs e)
        {
            // Pastes, then strips every CR and LF from the whole box so the input stays on one
            // line, e.g. "hola\r\nmundo" becomes "holamundo". Assigning Text resets the caret, so
            // it is moved to the end again. Only text on the clipboard is pasted.
            if (Clipboard.ContainsText())
            {
                if (!Operators.ConditionalCompareObjectNotEqual(TabControl1.SelectedIndex, 0, false))
                {
                    {
                        TextBox1.Paste();
                        TextBox1.SelectionStart = TextBox1.TextLength;
                        TextBox1.ScrollToCaret();
                        TextBox1.Text = TextBox1.Text.Replace("\r", "").Replace("\n", "");
                        TextBox1.SelectionStart = TextBox1.Text.Length;
                        TextBox1.ScrollToCaret();
                        return;
                    }
                    
                }

                string activeChannel = GetActiveChannel();
                if (channelTextBoxes.ContainsKey(activeChannel))
                {
                    TextBox typeTextBox = channelTextBoxes[activeChannel];
                    typeTextBox.Paste();
                    typeTextBox.SelectionStart = typeTextBox.TextLength;
                    typeTextBox.ScrollToCaret();
                    typeTextBox.Text = typeTextBox.Text.Replace("\r", "").Replace("\n", "");
                    typeTextBox.SelectionStart = typeTextBox.Text.Length;
                    typeTextBox.ScrollToCaret();
                }
            }
        }

        // clear
        private void DeleteItem_Click(object sender, EventArgs e)
        {
            // Removes the selection without touching the clipboard.
            if (Operators.ConditionalCompareObjectNotEqual(TabControl1.SelectedIndex, 0, false))
            {
                string activeChannel = GetActiveChannel();
                if (channelTextBoxes.ContainsKey(activeChannel))
                {
                    TextBox typeTextBox = channelTextBoxes[activeChannel];
                    if (Operators.CompareString(typeTextBox.SelectedText, string.Empty, false) != 0)
                    {
                        typeTextBox.SelectedText = string.Empty;
                        return;
                    }
                }
            }
            else if (Operators.CompareString(TextBox1.SelectedText, string.Empty, false) != 0)
            {
                TextBox1.SelectedText = string.Empty;
            }
        }

        // Funcon que asigna eventos a los diferentes box.
        private void AssignEventHandlers(Control control)
        {
            // The casts require a BufferedRichTextBox or a BufferedListBox; a plain RichTextBox or
            // ListBox throws InvalidCastException.
            switch (control)
            {
                case RichTextBox _:
                    {
                        var richTextBox = (BufferedRichTextBox)control;
                        richTextBox.MouseMove += RichTextBox_MouseMove;
                        // WinForms raises DoubleClick from mouse messages with MouseEventArgs, and
                        // the cast relies on that.
                        richTextBox.DoubleClick += (clickSender, clickArgs) => RichTextBox_DoubleClick(clickSender, (MouseEventArgs)clickArgs);
                        richTextBox.LinkClicked += RichTextBox_LinkClicked;
                        richTextBox.KeyDown += RichTextBox_KeyDown;
                        richTextBox.TextChanged += RichTextBox_TextChanged;
                        richTextBox.MouseDown += RichTextBox_MouseDown;
                        richTextBox.MouseUp += RichTextBox_MouseUp;
                        break;
                    }
                case TextBox _:
                    {
                        var textBox = (TextBox)control;
                        textBox.PreviewKeyDown += InputTextBox_PreKeyDown;
                        textBox.KeyDown += InputTextBox_KeyDown;
                        textBox.MouseDown += InputTextBox_MouseDown;
                        textBox.TextChanged += InputTextBox_TextChanged;
                        break;
                    }
                case ListBox _:
                    {
                        var listBox = (BufferedListBox)control;
                        listBox.DoubleClick += ListBox_DoubleClick;
                        listBox.DrawItem += ListBox_DrawItem;
                        listBox.MeasureItem += ListBox_MeasureItem;
                        listBox.MouseDown += ListBox_MouseDown;
                        listBox.KeyDown += Listbox_KeyDown;
                        break;
                    }
            }
        }

        // Funcion para procesar el texto pendiente de imprimir.

        public void ProcessPendingText(RichTextBox richTextBox)
        {
            // Runs the queued actions in order, then empties the list but keeps the key. An action
            // that queues onto the same list while it runs makes the foreach throw.
            if (pendingText.ContainsKey(richTextBox))
            {
                foreach (var action in pendingText[richTextBox])
                {
                    action.Invoke();
                }

                pendingText[richTextBox].Clear();
            }
        }

        // Funcion para verificar en click si el raton esta en medio de seleccion o no.
        private void RichTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a selection and flushes text held back while the mouse was down. The input is
            // refocused only while this form is active, so focus is not taken from private
            // windows.
            var richTextBox = (BufferedRichTextBox)sender;
            if (isMouseDown)
            {
                isMouseDown = false;
                isSelectionActive = false;
                ProcessPendingText(richTextBox);
            }

            string activeChannel = GetActiveChannel();
            if (!string.IsNullOrEmpty(activeChannel))
            {
                channelListBoxes[activeChannel].ClearSelected();
                if (Form.ActiveForm == this)
                {
                    channelTextBoxes[activeChannel].Focus();
                }
            }
        }

        // Funcion para verificar si el raton esta sobre los richtextbox o no.
        private void RichTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
            isSelectionActive = true;
            if (e.Button == MouseButtons.Right)
            {
                // Item 0 of the log menu is enabled when the user is registered or the lowercased
                // server name contains either listed host.
                if (imReg || server.ToLower().Contains("chatzona.org") || server.ToLower().Contains("chateamos.org"))
                {
                    ContextMenuStrip3.Items[0].Enabled = true;
                }
                else
                {
                    ContextMenuStrip3.Items[0].Enabled = false;
                }
            }

            GetActiveChannel();
        }

        // Funcion para cuando pulsas en un enlace.
        private void RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate { RichTextBox_LinkClicked(sender, e); }));
                return;
            }

            string activeChannel = GetActiveChannel();
            // EndUpdate sits in finally, so redraw resumes even if starting the process throws.
            BeginUpdate(channelRichTextBoxes[activeChannel]);
            try
            {
                if (!string.IsNullOrWhiteSpace(e.LinkText))
                {
                    Uri linkUri = GetOpenableLink(e.LinkText);
                    if (linkUri != null)
                    {
                        Process.Start(linkUri.AbsoluteUri);
                    }
                }
            }
            finally
            {
                EndUpdate(channelRichTextBoxes[activeChannel]);
            }
            Refresh();
            channelRichTextBoxes[activeChannel].Refresh();
            channelTextBoxes[activeChannel].Focus();
            Application.DoEvents();
        }

        // Funcion para obtener la direccion web de un enlace (http, https, ftp o mailto).
        private static Uri GetOpenableLink(string linkText)
        {
            string link = linkText.Trim();
            if (!Uri.TryCreate(link, UriKind.Absolute, out Uri uri) &&
                link.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                Uri.TryCreate("http://" + link, UriKind.Absolute, out uri);
            }

            if (uri != null &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps ||
                 uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto))
            {
                return uri;
            }

            return null;
        }

        // Funcion para calcular la altura de cada nick en las listbox de usuarios, de modo que los nicks largos
        // se muestren completos.

        private void ListBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Height is the text measured wrapped to the client width less 4 px, rounded up, plus
            // 6. Example: 18.3 px for one line gives 25, and 36.6 px for two lines gives 43. An
            // out-of-range index leaves the default height.
            var listBox = (BufferedListBox)sender;
            if (e.Index >= 0 && e.Index < listBox.Items.Count)
            {
                string text = listBox.Items[e.Index].ToString();
                const int minPadding = 4;
                int availableWidth = listBox.ClientSize.Width - minPadding;
                using (Graphics graphics = listBox.CreateGraphics())
                {
                    StringFormat sf = new StringFormat
                    {
                        FormatFlags = StringFormatFlags.MeasureTrailingSpaces
                    };
                    SizeF textSize = graphics.MeasureString(text, listBox.Font, availableWidth, sf);
                    e.ItemHeight = checked((int)Math.Ceiling(textSize.Height) + 6);
                }
            }
        }
    }
}
