using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Mini_CalreRel.My;
using Mini_CalreRel.My.Resources;
using Meebey.SmartIrc4net;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        private void OnDisconnected(object sender, EventArgs e)
        {
            try
            {
                // OnDisconnected cleans up after a lost or closed connection. Channels are saved
                // before their tabs are closed, and saveChannels reads them from the open state.
                var timeString = DateTime.Now.ToString("HH:mm");
                UpdateStatus("\r\n" + timeString + " - Desconectado del servidor.");
                CloseAllPrivates();
                saveChannels();
                CloseAllChannels();
                Button4.Text = "CONECTAR";
                conError = true;
                // The nick is stored only if the session was connected, so a failed connection
                // attempt does not overwrite the saved first nick.
                if (isConnected == true)
                {
                    My.MySettingsProperty.Settings.FirstNick = nick;
                    My.MySettingsProperty.Settings.Save();
                }

                isConnected = false;
                ToolStripDropDownButton1.Enabled = false;
                useDataMessage = false;
                isDisconnecting = false;
                // These flags are cleared so that the next connection starts its first-run and
                // network-check logic again.
                f1 = false;    // tema revisado, hace falta esto  * necesario * 
                First = false; // tema revisado, hace falta esto  * necesario * 
                Inetdown = false; // tema revisado, hace falta esto  * necesario * 
                // Only the value is assigned here; it is stored when Settings.Save is next called.
                My.MySettingsProperty.Settings.Maxmin = maxmin; // y esto tmbien...
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void OnRawMessage(object sender, IrcEventArgs e)
        {
            // The raw handler runs on the IRC thread and blocks until the UI thread has handled
            // the reply.
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    switch (e.Data.ReplyCode)
                    {
                        case ReplyCode.Banlist:
                            {
                                // Ban list replies are expected as prefix, code, target, channel
                                // or nick, then mask. Index 4 is the mask.
                                if (e.Data.RawMessageArray.Length > 4)
                                {
                                    // Only the part before '!' is shown, so "nick!user@host"
                                    // displays as "nick". A mask without '!' is shown whole.
                                    string[] rawData = e.Data.RawMessageArray[4].Split('!');
                                    // When field 3 equals the user's nick, the entry goes to the
                                    // status box; otherwise it goes to that channel's tab, if one
                                    // exists.
                                    if (irc.Nickname == e.Data.RawMessageArray[3])
                                    {
                                        if (rawData.Length > 0 && !string.IsNullOrEmpty(rawData[0]))
                                        {
                                            string banListData = rawData[0].Trim(); // NICKA Obtener el primer elemento, que contiene la parte antes de '!'
                                            string message = $"\u0003{ColorTranslator.ToOle(Color.White)}\u0002 BAN -> {banListData}"; // Utilizar el formateo con la máscara extraída
                                            AppendText(StatusTextBox, "\r\n" + message, Color.White);
                                        }
                                        else
                                        {
                                            AppendText(StatusTextBox, "No hay elementos en la lista.", Color.White);
                                        }
                                    }
                                    else
                                    {
                                        string channel = e.Data.RawMessageArray[3];
                                        // Replies for channels without an input box are dropped.
                                        if (channelTextBoxes.ContainsKey(channel))
                                        {
                                            if (rawData.Length > 0 && !string.IsNullOrEmpty(rawData[0]))
                                            {
                                                {
                                                    string banListData = rawData[0].Trim(); // NICKA Obtener el primer elemento, que contiene la parte antes de '!'
                                                    string message = $"\u0003{ColorTranslator.ToOle(Color.White)}\u0002 BAN -> {banListData}"; // Utilizar el formateo con la máscara extraída
                                                    AppendText(channelRichTextBoxes[channel], "\r\n" + message, Color.White);
                                                }
                                            }
                                            else
                                            {
                                                AppendText(channelRichTextBoxes[channel], "No hay elementos en la lista.", Color.White);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    UpdateStatus("Formato inesperado en la respuesta del comando /banlist");
                                }

                                {
                                    break;
                                }
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    var exception = ex;
                    ProjectData.ClearProjectError();
                }
            }));
        }

        private void UpdateStatus(string message)
        {
            try
            {
                // Calls from IRC threads are re-sent to the UI thread.
                if (StatusTextBox.InvokeRequired)
                {
                    Action<string> updateStatusDelegate = UpdateStatus;
                    StatusTextBox.Invoke(updateStatusDelegate, message);
                }
                else
                {
                    StatusTextBox.AppendText(message + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void ChannelRichTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Obtener la posición del clic en coordenadas del control de texto
                var richTextBox = (RichTextBox)sender;
                // GetCharIndexFromPosition returns the nearest character even past the end of a
                // line, so the hand cursor can appear beside a nick as well as over it.
                int charIndex = richTextBox.GetCharIndexFromPosition(e.Location);

                // Verificar si el clic está sobre un nick
                if (charIndex >= 0 && charIndex < richTextBox.TextLength)
                {
                    // Obtener la palabra en la posición del clic
                    string word;
                    // Expresión para extraer la palabra antes del cursor
                    int spaceIndexBefore = richTextBox.Text.LastIndexOf(" ", charIndex);

                    // Expresión para extraer la palabra después del cursor
                    int spaceIndexAfter = richTextBox.Text.IndexOf(" ", charIndex);

                    // Manejar casos límite al inicio y al final del texto
                    if (spaceIndexBefore == -1)
                        spaceIndexBefore = 0;
                    if (spaceIndexAfter == -1)
                        spaceIndexAfter = richTextBox.TextLength;
                    // Extraer la palabra
                    word = richTextBox.Text.Substring(spaceIndexBefore, spaceIndexAfter - spaceIndexBefore).Trim();

                    // Verificar si la palabra está en la lista de ListBox del canal actual
                    string activeChannel = GetActiveChannel();
                    // The indexer throws if the active channel has no list box, for example on a
                    // tab without one. The catch below then leaves the cursor as it was.
                    var listBoxItems = channelListBoxes[activeChannel];
                    if (IsCursorOnNick(charIndex, richTextBox) || listBoxItems.Items.Cast<string>().Any(it => it.TrimStart('@', '+').ToLower() == word.ToLower()))
                    {
                        // Cambiar el puntero del mouse si la palabra está en la lista de ListBox
                        if (!isoutN) // Verificar si el cursor es el hand desde el chan text
                        {
                            richTextBox.Cursor = Cursors.Hand;
                            isoutN = true;
                            isonN = false;
                        }
                    }
                    else
                    {
                        // Restablecer el puntero del mouse si no está sobre un nick
                        if (!isonN)
                        {
                            richTextBox.Cursor = Cursors.IBeam;
                            isoutN = false;
                            isonN = true;
                        }
                    }
                }

                // Verificar si el cursor está sobre una palabra que comienza con '#'
                if (IsCursorOnChan(charIndex, richTextBox))
                {
                    if (!isoutC) // Verificar si el cursor es el hand desde el chan text
                    {
                        richTextBox.Cursor = Cursors.Hand;
                        isoutC = true;
                        isonC = false;
                    }
                }
                else
                {
                    // Restablecer el puntero del mouse si no está sobre una palabra que comienza con '#'
                    if (!isonC)
                    {
                        richTextBox.Cursor = Cursors.IBeam;
                        isoutC = false;
                        isonC = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }
        private string GetNickAtPosition(int charIndex, RichTextBox richTextBox)
        {
            try
            {
                var text = richTextBox.Text;
                // Expresión para extraer el nick completo
                int spaceIndexBefore = text.LastIndexOf("<", charIndex);
                if (spaceIndexBefore == -1)
                    return null;

                int spaceIndexAfter = text.IndexOf(">", spaceIndexBefore);
                if (spaceIndexAfter == -1)
                    return null;

                // If there is no '<' or no '>', null is returned rather than an empty string.
                // Callers test with IsNullOrEmpty.
                return text.Substring(spaceIndexBefore + 1, spaceIndexAfter - spaceIndexBefore - 1);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }

            return null;
        }

        private string GetWordAtPosition(int charIndex, string wordDelimiter, RichTextBox richTextBox)
        {
            try
            {
                var text = richTextBox.Text;
                // Finds the last delimiter at or before the cursor, then reads up to the next
                // space or line break. With "#" as the delimiter, "join #abc now" under the cursor
                // yields "abc", without the '#'.
                int spaceIndex = text.LastIndexOf(wordDelimiter, charIndex);

                if (spaceIndex == -1)
                {
                    // Si spaceIndex es -1 y charIndex está al inicio, devuelve '#'
                    if (charIndex == 0)
                    {
                        // A missing delimiter with the cursor at position 0 still returns "#", so
                        // a click at the very start is treated as the bare "#" channel.
                        return "#";
                    }
                    // De lo contrario, devuelve null
                    return null;
                }

                int nextSpaceIndex = text.IndexOfAny(new char[] { ' ', '\n', '\r' }, spaceIndex);
                if (nextSpaceIndex == -1)
                    nextSpaceIndex = text.Length;

                string result = text.Substring(spaceIndex + wordDelimiter.Length, nextSpaceIndex - spaceIndex - wordDelimiter.Length).Trim();

                // Verifica si el resultado está vacío y el carácter en spaceIndex es '#'
                if (string.IsNullOrWhiteSpace(result) && Operators.CompareString(Conversions.ToString(text[spaceIndex]), "#", true) == 0)
                {
                    return "#";
                }

                return result;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }

            return null;
        }


        private void ChannelRichTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var richTextBox = (RichTextBox)sender;
            int charIndex = richTextBox.GetCharIndexFromPosition(e.Location);
            string word = GetWordAtPosition(charIndex, "#", richTextBox);

            if (IsCursorOnChan(charIndex, richTextBox)) // Aqui direcciono al canal de doble click
            {
                // Salir si la palabra está en blanco o solo contiene espacios
                if (string.IsNullOrWhiteSpace(word))
                {
                    return;
                }

                // Verificar si la palabra es igual a "#" (case-insensitive)
                if (Operators.CompareString(word.Trim().ToLower(), "#", true) == 0)
                {
                    word = "#";
                }
                else
                {
                    // Verificar si la palabra comienza con '#'
                    if (!word.StartsWith("#"))
                    {
                        word = "#" + word;
                    }

                    word = word.Split(' ')[0];
                }

                // Verificar si la pestaña ya está abierta
                bool isChannelOpen = false;
                // Enumerar las pestañas existentes para encontrarla por nombre
                foreach (TabPage existingTabPage in TabControl1.TabPages)
                {
                    // The tab text is lowercased and compared case-insensitively, so an already
                    // open tab is selected instead of joining again.
                    if (Operators.CompareString(existingTabPage.Text.ToLower(), word, true) == 0)
                    {
                        TabControl1.SelectedTab = existingTabPage;
                        isChannelOpen = true;
                        break;
                    }
                }

                if (!isChannelOpen)
                {
                    // Guardar el canal al que se va a entrar
                    joinBancanal = word;
                    irc.RfcJoin(word);
                }
            }

            // This block and the one below both may call OpenQuery. A double click on a plain-text
            // nick that is also inside "<...>" can open the query twice.
            if (charIndex >= 0 && charIndex < richTextBox.TextLength)
            {
                string clickedWord;
                // Expresión para extraer la palabra antes del cursor
                int spaceIndexBefore = richTextBox.Text.LastIndexOf(" ", charIndex);

                // Expresión para extraer la palabra después del cursor
                int spaceIndexAfter = richTextBox.Text.IndexOf(" ", charIndex);

                // Manejar casos límite al inicio y al final del texto
                if (spaceIndexBefore == -1)
                    spaceIndexBefore = 0;
                if (spaceIndexAfter == -1)
                    spaceIndexAfter = richTextBox.TextLength;

                // Extraer la palabra
                clickedWord = richTextBox.Text.Substring(spaceIndexBefore, spaceIndexAfter - spaceIndexBefore).Trim();


                // Verificar si la palabra está en la lista de ListBox del canal actual
                string activeChannel = GetActiveChannel();
                var listBoxItems = channelListBoxes[activeChannel];
                // List entries carry '@' or '+' mode prefixes, which are stripped before the
                // case-insensitive comparison with the clicked word.
                if (listBoxItems.Items.Cast<string>().Any(it => it.TrimStart('@', '+').ToLower() == clickedWord.ToLower()))
                {
                    // Realizar acciones si la palabra está en la lista de ListBox
                    OpenQuery(clickedWord);
                }
            }

            if (IsCursorOnNick(charIndex, richTextBox))
            {
                // Obtener el nick del mensaje en la posición del clic
                string clickedNick = GetNickAtPosition(charIndex, richTextBox);
                // Verificar si el nick existe
                if (!string.IsNullOrEmpty(clickedNick))
                {
                    // Manejar el evento de doble clic para el nick
                    OpenQuery(clickedNick);
                }
            }
        }
        private bool IsCursorOnNick(int charIndex, RichTextBox richTextBox)
        {
            try
            {
                var text = richTextBox.Text;

                // Expresión para extraer el nick completo
                int spaceIndexBefore = text.LastIndexOf("<", charIndex);
                string activeChannel = GetActiveChannel();
                var listBoxItems = channelListBoxes[activeChannel];

                if (spaceIndexBefore == -1)
                    return false;

                int spaceIndexAfter = text.IndexOf(">", spaceIndexBefore);

                if (spaceIndexAfter == -1)
                    return false;

                // Extraer el nick completo
                string extractedNick = text.Substring(spaceIndexBefore + 1, spaceIndexAfter - spaceIndexBefore - 1);

                // El nick no será clickable si es el propio nick
                if (Operators.CompareString(extractedNick, nick, true) == 0)
                {
                    return false;
                }

                // verificar si el nick explusado esta en la lista
                containsMinick = false;
                foreach (string item in listBoxItems.Items)
                {
                    string cleanedItem = item.Trim('+', '@');
                    if (Operators.CompareString(extractedNick, cleanedItem, true) == 0)
                    {
                        containsMinick = true;
                        break;
                    }
                }
                if (!containsMinick)
                {
                    return false;
                }

                // Verificar si el índice está dentro del rango del nick completo
                return charIndex >= spaceIndexBefore && charIndex <= spaceIndexAfter;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }

            return false;
        }

        private bool IsCursorOnChan(int charIndex, RichTextBox richTextBox)
        {
            try
            {
                var text = richTextBox.Text;

                // Expresión para extraer la palabra que comienza con '#'
                int spaceIndex = text.LastIndexOf("#", charIndex);
                if (spaceIndex == -1)
                    return false;

                // Verificar si el carácter anterior es un espacio, salto de línea, "@" o "+"
                if (spaceIndex > 0)
                {
                    char prevChar = text[spaceIndex - 1];
                    if (prevChar != ' ' && prevChar != '\n' && prevChar != '\r' && prevChar != '@' && prevChar != '+')
                        return false;
                }

                // Buscar el siguiente carácter de espacio o salto de línea después de '#'
                int nextSpaceIndex = text.IndexOfAny(new char[] { ' ', '\n', '\r' }, spaceIndex);
                if (nextSpaceIndex == -1)
                    nextSpaceIndex = text.Length;

                // Verificar si el índice está dentro del rango de la palabra que comienza con '#'
                return charIndex == spaceIndex || (charIndex > spaceIndex && charIndex < nextSpaceIndex);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }

            return false;
        }

        private void richText_mouseup(object sender, EventArgs e)
        {
            try
            {
                txtselected = false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void richText_mousedown(object sender, EventArgs e)
        {
            try
            {
                txtselected = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void RichTextBox_doubleClick(object sender, EventArgs e)
        {
            try
            {
                var clickedRichTextBox = (RichTextBox)sender;
                // Assigning e has no effect outside this handler.
                e = default;

                foreach (var pair in channelRichTextBoxes)
                {
                    if (pair.Value == clickedRichTextBox)
                    {
                        string channel = pair.Key;
                        channelTextBoxes[channel].Focus();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void RichTextBox_Click(object sender, EventArgs e)
        {
            try
            {
                var clickedRichTextBox = (RichTextBox)sender;
                e = default;

                string channel = null;
                foreach (var pair in channelRichTextBoxes)
                {
                    if (pair.Value == clickedRichTextBox)
                    {
                        // Da de baja todos los items de listbox si se clickleo en la richtext
                        channel = pair.Key;
                        channelListBoxes[channel].ClearSelected();
                        break;
                    }
                }

                // Luego, ponle el foco a la caja de texto.
                channelTextBoxes[channel].Focus();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void listBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).ContextMenuStrip = ContextMenuStrip2;
            }
        }

        private void richtext_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control && e.KeyCode == Keys.C)
                {
                    var richTextBox = (RichTextBox)sender;
                    // Clipboard.SetText throws on an empty string, so Ctrl+C with nothing selected
                    // ends in the catch.
                    Clipboard.SetText(richTextBox.SelectedText);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex; // Excepción manejada, ignoramos la variable exception
                ProjectData.ClearProjectError();
            }
        }

        private void richtext_textchanged(object sender, EventArgs e)
        {
            try
            {
                RichTextBox richTextBox = (RichTextBox)sender;

                // Número máximo de líneas permitidas
                int maxLines = 1000;

                // Número de líneas a eliminar cuando se supera el máximo
                int linesToRemove = 200;

                // Verificar si hay demasiadas líneas en el RichTextBox
                if (richTextBox.Lines.Length > (maxLines - 1))
                {
                    // Eliminar líneas si es necesario
                    TrimLinesIfNecessary(richTextBox, maxLines, linesToRemove);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        public void CreateChannelTab(string channel)
        {
            try
            {
                // Tabs can be requested from IRC event threads, so the call re-enters itself on
                // the UI thread.
                if (InvokeRequired)
                {
                    Action<string> createChannelTabDelegate = CreateChannelTab;
                    Invoke(createChannelTabDelegate, channel);
                }
                else
                {
                    // A channel that already has a tab is ignored, so joining twice does not
                    // create duplicate controls or dictionary entries.
                    if (!channelTabs.ContainsKey(channel))
                    {
                        // Crear un nuevo TabPage para el canal
                        var newTab = new TabPage(channel);

                        // Crear el RichTextBox del chat del canal y sus eventos
                        var chatRichTextBox = new RichTextBox
                        {
                            Font = new Font(Font.FontFamily, 13.5f, FontStyle.Regular),
                            Multiline = true,
                            Dock = DockStyle.Fill,
                            BackColor = StatusTextBox.BackColor,
                            BorderStyle = BorderStyle.Fixed3D,
                            ReadOnly = true,
                            ScrollBars = RichTextBoxScrollBars.Vertical,
                            ContextMenuStrip = ContextMenuStrip3,
                            ShortcutsEnabled = true
                        };
                        chatRichTextBox.Click += new EventHandler(RichTextBox_Click);
                        chatRichTextBox.DoubleClick += new EventHandler(RichTextBox_doubleClick);
                        chatRichTextBox.MouseMove += new MouseEventHandler(ChannelRichTextBox_MouseMove);
                        chatRichTextBox.MouseDoubleClick += new MouseEventHandler(ChannelRichTextBox_MouseDoubleClick);
                        chatRichTextBox.LinkClicked += new LinkClickedEventHandler(RichTextBox_LinkClicked);
                        chatRichTextBox.KeyDown += new KeyEventHandler(richtext_KeyDown);
                        chatRichTextBox.TextChanged += new EventHandler(richtext_textchanged);
                        chatRichTextBox.MouseDown += new MouseEventHandler(richText_mousedown);
                        chatRichTextBox.MouseUp += new MouseEventHandler(richText_mouseup);

                        // Crear el TextBox del canal y sus eventos
                        var inputTextBox = new TextBox
                        {
                            Font = new Font("Microsoft Sans Serif", 13.0f, FontStyle.Regular),
                            Dock = DockStyle.Bottom,
                            BackColor = !dark ? !blue ? !gold
                            ? !turquesa ? Color.Gainsboro : Color.FromArgb(201, 233, 233)
                            : Color.PaleGoldenrod : Color.FromArgb(206, 223, 240) : Color.Gainsboro,
                            Multiline = true,
                            BorderStyle = BorderStyle.Fixed3D,
                            Height = 26
                        };
                        inputTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(InputTextBox_PreKeyDown);
                        inputTextBox.KeyDown += new KeyEventHandler(InputTextBox_KeyDown);

                        // Crear el ListBox del canal y sus eventos
                        var listBox = new BufferedListBox
                        {
                            Font = new Font(Font.FontFamily, 14.5f, FontStyle.Regular),
                            Dock = DockStyle.Right,
                            Width = 280,
                            BackColor = !dark ? !blue ? !gold
                            ? !turquesa ? Color.Black : Color.DarkCyan
                            : Color.FromArgb(209, 144, 6) : Color.FromArgb(61, 105, 162) : Color.Black,
                            ForeColor = Color.White,
                            Sorted = true,
                            DrawMode = DrawMode.OwnerDrawVariable,
                            IntegralHeight = false,
                            AllowDrop = true,
                            BorderStyle = BorderStyle.None,
                            HorizontalScrollbar = true
                        };
                        listBox.DoubleClick += new EventHandler(ListBox_DoubleClick);
                        listBox.KeyDown += new KeyEventHandler(ListBox_keydown);
                        listBox.DrawItem += new DrawItemEventHandler(listBox_DrawItem);
                        listBox.MeasureItem += new MeasureItemEventHandler(listBox_MeasureItem);
                        listBox.MouseDown += new MouseEventHandler(listBox_MouseDown);

                        // Agregar los eventos al nuevo TabPage
                        newTab.Controls.Add(chatRichTextBox);
                        newTab.Controls.Add(inputTextBox);
                        newTab.Controls.Add(listBox);

                        // Agregar el nuevo TabPage al TabControl
                        TabControl1.TabPages.Add(newTab);

                        // Asociar los controles creados a sus respectivos diccionarios
                        channelTextBoxes[channel] = inputTextBox;
                        channelRichTextBoxes[channel] = chatRichTextBox;
                        channelListBoxes[channel] = listBox;
                        channelTabs[channel] = newTab;
                        newTab.ContextMenuStrip = ContextMenuStrip1;

                        // Seleccionar el nuevo TabPage
                        TabControl1.SelectedTab = newTab;
                        AjustarZoomInicial();

                        // Enfocar el nuevo TabPage
                        inputTextBox.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                // Abrir el enlace en el navegador predeterminado del usuario
                if (!string.IsNullOrWhiteSpace(e.LinkText) && IsWebLink(e.LinkText))
                {
                    Process.Start(e.LinkText);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private static bool IsWebLink(string link)
        {
            Uri uri;
            if (Uri.TryCreate(link, UriKind.Absolute, out uri))
            {
                return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps
                    || uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto;
            }

            return link.StartsWith("www.", StringComparison.OrdinalIgnoreCase);
        }

        private void listBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            try
            {
                ListBox listBox = (ListBox)sender;

                // Verify checkee que el indice este dentro de los bounds del listbox
                if (e.Index >= 0 && e.Index < listBox.Items.Count)
                {
                    string itemText = listBox.Items[e.Index].ToString();

                    // Ajustar el ancho del item si es necesario
                    int itemWidth = listBox.Width;

                    // Calcular el tamaño del texto
                    SizeF textSize = e.Graphics.MeasureString(itemText, listBox.Font, itemWidth);

                    // Establecer la altura del item, el +1 aplica UNA sola línea completa
                    e.ItemHeight = (int)Math.Round(textSize.Height) + 1;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                ListBox listBox = (ListBox)sender;

                // Verificar que el índice esté dentro de los límites del ListBox
                if (e.Index >= 0 && e.Index < listBox.Items.Count)
                {
                    string itemText = listBox.Items[e.Index].ToString();
                    var font = listBox.Font;

                    // Inicializar la variable 'brush' fuera de los bloques condicionales
                    Brush brush = Brushes.White;

                    // Preparar el buffered graphics para el item
                    BufferedGraphics bufferedGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, e.Bounds);
                    Graphics g = bufferedGraphics.Graphics;

                    // Limpiar el fondo del item
                    g.Clear(listBox.BackColor);

                    // Determinar el color del texto del item bajo ciertas condiciones
                    if (Operators.CompareString(itemText, nick, false) == 0 || ((itemText.StartsWith("@") && Operators.CompareString(itemText.Substring(1), nick, false) == 0) || (itemText.StartsWith("+") && Operators.CompareString(itemText.Substring(1), nick, false) == 0)))
                    {
                        brush = Brushes.Lime; // Color verde para "nick"
                    }

                    // Determinar el color del item si está en la lista de ignorados
                    string itemTextWithoutSymbol = itemText.TrimStart('@', '+');
                    // An ignored user is drawn in dark red unless the entry is the user's bare
                    // nick. The selection check below then overrides both colors with white on
                    // red.
                    if ((Operators.CompareString(itemText, nick, false) != 0) && (GlobalModule.ignoreList.Contains(itemTextWithoutSymbol)))
                    {
                        brush = Brushes.DarkRed;
                    }

                    // Seleccionar el rectángulo del item para el texto
                    RectangleF rect = new RectangleF(0, e.Bounds.Y, listBox.Width, e.Bounds.Height);

                    // Verificar si el item está seleccionado
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        g.FillRectangle(System.Drawing.Brushes.Red, rect);
                        brush = Brushes.White; // Cambiar el color del texto a blanco en caso freaky
                    }

                    // Dibujar el texto con la variante de color
                    g.DrawString(itemText, font, brush, rect, new StringFormat { FormatFlags = StringFormatFlags.LineLimit });

                    // Renderizar el buffered graphics
                    bufferedGraphics.Render(e.Graphics);
                    bufferedGraphics.Dispose();
                    e.DrawFocusRectangle();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        private void OnTopic(object sender, TopicEventArgs e)
        {
            try
            {
                // Topics for channels without a tab are dropped and not stored.
                if (channelRichTextBoxes.ContainsKey(e.Channel))
                {
                    // Almacenar el tópico en el diccionario
                    channelTopics[e.Channel] = e.Topic;

                    // Mostrar el tópico en el RichTextBox del canal
                    var chatRichTextBox = channelRichTextBoxes[e.Channel];
                    chatRichTextBox.Invoke(new MethodInvoker(() =>
                    {
                        chatRichTextBox.SelectionStart = chatRichTextBox.TextLength;
                        chatRichTextBox.SelectionLength = 0;
                        chatRichTextBox.SelectionColor = Color.DarkOliveGreen;
                        // The elapsed time is measured from the topic date reported by the server
                        // up to local now, so a skewed clock changes the age shown.
                        var elapsedTime = DateTime.Now - e.TopicDate;
                        string australianTimeUnits = GetTimeUnits(elapsedTime);
                        AppendText(chatRichTextBox, "\r\nEl tópico de " + e.Channel + " es: " + e.Topic + " | (Seteado por: " + e.TopicSetter + " hace " + australianTimeUnits + ")", Color.DarkOliveGreen, true);
                    }));
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
                return;
            }
        }

        /// <summary>
        ///     AppendText para usar en RichTextBox.
        /// </summary>
        public void AppendText(RichTextBox richTextBox, string message, Color color, bool isBold = false)
        {
            try
            {
                // Si el mensaje es visible, verificar si el scroll está al final
                var lastCharPos = richTextBox.GetPositionFromCharIndex(richTextBox.TextLength);
                // The check is taken before appending. It lets the box auto-scroll only when the
                // end was already in view, so a user reading older lines is not pulled down.
                var isScrollAtEnd = (lastCharPos.Y <= (richTextBox.ClientSize.Height + richTextBox.AutoScrollOffset.Y));

                // Posicionar al final y aplicar el color del mensaje
                richTextBox.SelectionStart = richTextBox.TextLength;
                richTextBox.SelectionLength = 0;
                richTextBox.SelectionColor = color;

                // Aplicar negrita si se solicita
                FontStyle style = isBold ? FontStyle.Bold : FontStyle.Regular;
                // Builds a new Font from the current selection font so bold applies only to this
                // message; line 906 restores only the color.
                richTextBox.SelectionFont = new Font(richTextBox.SelectionFont, style);
                richTextBox.AppendText(message);
                richTextBox.SelectionColor = richTextBox.ForeColor;

                // Scrollear al fondo si estaba al fondo antes de que se añadiera el mensaje
                if (isScrollAtEnd && !txtselected)
                {
                    richTextBox.ScrollToCaret();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                ProjectData.ClearProjectError();
            }
        }

        public void DecodeAndDisplayColors(string input, RichTextBox richTextBox)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                // Remover las marcas de párrafo
                input = input.Replace("§", "");

                // Tamaño de fuente para todos los mensaje que puedan surgir
                // En caso de necesitar un uso dinamico del modo mostrar mayus o minus
                var applyLargeFont = true;

                // Colors are kept as OLE values here, the same form the translator returns, and
                // are turned back into Color with FromArgb when appended.
                int currentColor = ColorTranslator.ToOle(dark ? Color.Gainsboro : Color.Black); // Color predeterminado (negro)
                int currentBackColor = richTextBox.BackColor.ToArgb();  // Color de fondo predeterminado
                bool isBold = false;

                int index = 0;
                while (index < input.Length)
                {
                    char currentChar = input[index];

                    // Verificar próximos caracteres, si es un código especial
                    if ((currentChar == '\u0002' || currentChar == '\u0003') && index + 1 < input.Length)
                    {
                        char nextChar = input[index + 1];

                        if (currentChar == '\u0002')
                        {
                            // El siguiente carácter indica si alternar el modo negrita
                            isBold = !isBold;

                            index++;
                        }
                        else
                        {
                            // El siguiente carácter indica el cambio de color (código de color de mIRC)
                            // Leer los próximos dos dígitos (si hay), para el color de texto
                            if (!char.IsDigit(nextChar))
                            {
                                index++;
                                continue;
                            }

                            string colorCode = nextChar.ToString();
                            if (index + 2 < input.Length && char.IsDigit(input[index + 2]))
                            {
                                colorCode += input[index + 2].ToString();
                                index++;
                            }

                            int textColor = GlobalModule.ColorTranslator(int.Parse(colorCode));
                            if (textColor != -1)
                            {
                                currentColor = textColor;
                            }

                            index += 2;

                            // Verificar si hay un código de fondo y los dígitos seguidos
                            if (index < input.Length && input[index] == ',' && index + 1 < input.Length && char.IsDigit(input[index + 1]))
                            {
                                string backColorCode = input[index + 1].ToString();
                                if (index + 2 < input.Length && char.IsDigit(input[index + 2]))
                                {
                                    // El código de fondo tiene dos dígitos
                                    backColorCode += input[index + 2];
                                    index++;
                                }

                                // The background color is taken from the translator without the -1
                                // check used for the text color. An unmapped code therefore
                                // becomes Color.FromArgb(-1), which is opaque white.
                                currentBackColor = GlobalModule.ColorTranslator(int.Parse(backColorCode));

                                // Advances by two only when a background code followed. With ",5"
                                // this skips the comma and the digit.
                                index += 2;
                            }
                        }
                    }
                    else
                    {
                        // Se encontró un carácter de texto regular

                        string textSegment = currentChar.ToString();
                        index++;

                        // Verificar si hay un código de control "\u0001" y agregarlo al segmento de texto
                        if (index < input.Length && input[index] == '\u0001')
                        {
                            textSegment += input[index].ToString();
                            index++;
                        }

                        // Agregar el segmento con el formato actual
                        AppendTextWithFormat(richTextBox, textSegment, Color.FromArgb(currentColor), Color.FromArgb(currentBackColor), isBold, applyLargeFont);
                    }
                }

                // Restablecer los cambios importantes hechos de arriba
                ResetFormatting(richTextBox, dark ? Color.Gainsboro : Color.Black, richTextBox.BackColor);
            }));
        }

        public void AppendTextWithFormat(RichTextBox richTextBox, string text, Color color, Color backColor, bool isBold, bool applyLargeFont)
        {
            richTextBox.SelectionStart = richTextBox.TextLength;
            richTextBox.SelectionLength = 0;
            richTextBox.SelectionColor = color;
            richTextBox.SelectionBackColor = backColor;

            // Configurar el estilo de fuente según los valores proporcionados
            var fontStyle = isBold ? FontStyle.Bold : FontStyle.Regular;

            // Usar la fuente grande si se solicita
            if (applyLargeFont)
            {
                richTextBox.SelectionFont = new Font(richTextBox.Font.FontFamily, 14.5f, fontStyle);
            }
            else
            {
                richTextBox.SelectionFont = new Font(richTextBox.Font, fontStyle); // Utiliza la fuente actual
            }

            // Agregar el texto al RichTextBox
            richTextBox.AppendText(text);
        }

        public void ResetFormatting(RichTextBox richTextBox, Color defaultColor, Color defaultBackColor)
        {
            richTextBox.SelectionStart = richTextBox.TextLength;
            richTextBox.SelectionLength = 0;

            // Restablecer la fuente, el color del texto y el color de fondo al valor predeterminado
            richTextBox.SelectionFont = new Font(richTextBox.Font, FontStyle.Regular);
            richTextBox.SelectionColor = defaultColor;
            richTextBox.SelectionBackColor = defaultBackColor;
        }

        private void OnChannelMessage(object sender, IrcEventArgs e)
        {
            try
            {
                var timeString = DateTime.Now.ToString("HH:mm");
                string channel = e.Data.Channel;

                // Ignorar mensajes de usuarios en la lista de ignorados
                if (GlobalModule.ignoreList.Contains(e.Data.Nick))
                {
                    return;
                }

                // Buscar el RichTextBox correspondiente al canal por su nombre
                if (channelRichTextBoxes.ContainsKey(channel))
                {
                    var chatRichTextBox = channelRichTextBoxes[channel];
                    if (chatRichTextBox != null)
                    {
                        // Realizar las operaciones en el hilo de la interfaz de usuario
                        if (chatRichTextBox.InvokeRequired)
                        {
                            MethodInvoker method = () => ProcessMessage(e, chatRichTextBox, timeString);
                            chatRichTextBox.Invoke(method);
                        }
                        else
                        {
                            ProcessMessage(e, chatRichTextBox, timeString);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var exception = ex;
                // Unlike the other handlers, this one reports the error text in the status box
                // instead of discarding it silently.
                UpdateStatus($"{Environment.NewLine}Error al procesar ciertos mensajes: {exception.Message}");
                ProjectData.ClearProjectError();
            }
        }
    }
}
