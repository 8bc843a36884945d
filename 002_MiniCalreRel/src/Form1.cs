/*
 * Main window of an IRC client built on SmartIrc4net. ConnectToIrc asks for a nick and password,
 * picks TLS and port from the server box, connects, logs in and calls Listen. Library events are
 * passed to the UI thread through Invoke wrappers such as OnRawMessage and OnQueryMessage.
 * CreateChannelTab gives each channel tab a chat box, an input box and a nick list, kept in
 * dictionaries keyed by the channel name, and most mouse handlers find these controls again
 * through GetActiveChannel. Text under the mouse is classed as a channel (#word) or a nick
 * (<nick>, or a name in the nick list), which sets the cursor shape and, on double-click, joins a
 * channel or opens a query. OnDisconnected clears the connection flags, saves the nick and closes
 * tabs, and most handlers catch exceptions and drop them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class Form1 : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Sent as the QUIT message in DisconnectFromIrc.
        /// </summary>
        private string titulo;
        /// <summary>
        /// Written to the status box, after an HH:mm time, each time DisconnectFromIrc runs,
        /// whether or not a connection exists.
        /// </summary>
        private string discmsg;
        /// <summary>
        /// Shared client: ConnectToIrc sets its SSL flag and encoding before connecting,
        /// OnConnected reads UseSsl back, and the double-click handler sends JOIN through it.
        /// </summary>
        public global::Meebey.SmartIrc4net.IrcClient irc;
        private string server;
        private int port;
        /// <summary>
        /// This and the next three dictionaries are filled together in CreateChannelTab under the
        /// exact channel string it was given, so every lookup by channel name must use that same
        /// key.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<string, global::System.Windows.Forms.RichTextBox> channelRichTextBoxes;
        private global::System.Collections.Generic.Dictionary<string, global::System.Windows.Forms.TextBox> channelTextBoxes;
        public global::System.Collections.Generic.Dictionary<string, global::System.Windows.Forms.ListBox> channelListBoxes;
        private global::System.Collections.Generic.Dictionary<string, global::System.Windows.Forms.TabPage> channelTabs;
        private bool useDataMessage;
        /// <summary>
        /// While true, ConnectToIrc does nothing on CONECTAR and leaves the button enabled;
        /// OnDisconnected resets it to false.
        /// </summary>
        private bool Inetdown;
        private bool isDisconnecting;
        /// <summary>
        /// The isonC/isoutC pair records which cursor the channel check last set, so the Cursor
        /// property is only assigned when the hover state changes, not on every mouse move.
        /// </summary>
        private bool isonC;
        private bool isoutC;
        private bool imReg;
        /// <summary>
        /// Same pair as isonC/isoutC, but for the nick check in RichTextBox_MouseMove.
        /// </summary>
        private bool isonN;
        private bool isoutN;
        /// <summary>
        /// Set only inside IsCursorOnNick, true when the text between angle brackets matched a
        /// nick-list entry.
        /// </summary>
        private bool containsMinick;
        /// <summary>
        /// Copied into the Maxmin setting at the end of OnDisconnected.
        /// </summary>
        public int MaxMin;
        /// <summary>
        /// Colour flags read by CreateChannelTab: dark wins over the rest, then blue, gold and
        /// turquesa are tried in that order, with Gainsboro/Black as the fallback.
        /// </summary>
        public bool turquesa;
        public bool blue;
        public bool dark;
        public bool gold;
        public bool f1;
        /// <summary>
        /// Cleared when a connect attempt starts; set again on a blank nick, on a connect
        /// exception, and on every disconnect.
        /// </summary>
        private bool conError;
        /// <summary>
        /// Read by ListBox_MouseDown through the indexer, so the active channel must already have
        /// an entry here before the nick list is right-clicked.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, bool> channelImAccs;
        /// <summary>
        /// Holds the last channel joined by double-clicking a #name in a chat box.
        /// </summary>
        public string joinBancanal;
        /// <summary>
        /// Trimmed nick from the InputBox; compared with nick-list items (as "@" + nick) and with
        /// the &lt;nick&gt; prefix of messages, and stored as FirstNick on disconnect.
        /// </summary>
        public string nick;
        public bool First;
        /// <summary>
        /// Checked on the connect-error path and in DisconnectFromIrc before sending QUIT;
        /// OnDisconnected clears it only after saving the nick.
        /// </summary>
        public bool isConnected;
        /// <summary>
        /// Together with imReg, decides whether the first chat-box menu entry is enabled on
        /// right-click.
        /// </summary>
        private bool infostop;

        /// <summary>
        /// Designer-style control property; MethodImplOptions.Synchronized makes each get and set
        /// lock on the form instance.
        /// </summary>
        internal virtual global::System.Windows.Forms.TabControl TabControl1 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Attached to every channel TabPage created by CreateChannelTab.
        /// </summary>
        internal virtual global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip1 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Its caption, compared case-insensitively with "CONECTAR" or "DESCONECTAR", selects which
        /// action ConnectToIrc takes.
        /// </summary>
        internal virtual global::System.Windows.Forms.Button Button4 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Its text is the host name that ConnectToIrc connects to.
        /// </summary>
        internal virtual global::System.Windows.Forms.ComboBox ComboBox1 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        internal virtual global::System.Windows.Forms.RichTextBox StatusTextBox {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Disabled in OnDisconnected.
        /// </summary>
        internal virtual global::System.Windows.Forms.ToolStripDropDownButton ToolStripDropDownButton1 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Assigned to whichever nick list gets a mouse-down; ListBox_MouseDown enables its first
        /// item and the last four sub-items of that item.
        /// </summary>
        internal virtual global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip2 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Context menu of every chat box; RichTextBox_MouseDown enables items 0 and 1, so it needs
        /// at least two items.
        /// </summary>
        internal virtual global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip3 {[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Invoke runs HandleQueryMessage on the UI thread and blocks the library's calling thread
        /// until it finishes, so messages are handled one at a time and in order.
        /// </summary>
        private void OnQueryMessage(object sender, global::Meebey.SmartIrc4net.IrcEventArgs e)
        {
            this.Invoke(new Action(() => HandleQueryMessage(e)));
        }

        /// <summary>
        /// Connects or disconnects depending on Button4's caption; the connect path disables the
        /// button until it fails or a blank nick cancels it.
        /// </summary>
        private void ConnectToIrc()
        {
            // Passing true makes this a text compare that ignores case, so "conectar" also
            // matches.
            if (global::Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Button4.Text, "CONECTAR",
                    true) == 0)
            {
                try
                {
                    if (!Inetdown)
                    {
                        conError = false;
                        Button4.Enabled = false;
                        // The default answer is the saved FirstNick; a cancelled InputBox returns
                        // an empty string, which the blank check below rejects.
                        nick = Interaction.InputBox(
                            "Ingresa tu nick:", "Ingresar nick",
                            global::Mini_CalreRel.My.MySettingsProperty.Settings.FirstNick.ToString(),
                            -1, -1);

                        // A blank nick stops here before any network call and undoes the button
                        // and error state set above.
                        if (string.IsNullOrWhiteSpace(nick))
                        {
                            MessageBox.Show(
                                "Debes ingresar un nick.",
                                "Operación cancelada",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                            Button4.Enabled = true;
                            conError = true;
                            return;
                        }

                        nick = nick.Trim();

                        // frmpass is shown modally, and its password field is only read after the
                        // dialog closes; that value goes to Login as the server password.
                        global::Mini_CalreRel.My.MyProject.Forms.frmpass.ShowDialog();
                        var text = global::Mini_CalreRel.My.MyProject.Forms.frmpass.password;

                        // The server name is read on the UI thread when this method runs on
                        // another thread.
                        if (ComboBox1.InvokeRequired)
                        {
                            ComboBox1.Invoke(new Action(() => { server = ComboBox1.Text; }));
                        }
                        else
                        {
                            server = ComboBox1.Text;
                        }

                        // Only that host (any case) gets TLS on 6697; any other host, such as a
                        // name typed by hand, gets a plain connection on 6667.
                        if (Operators.CompareString(ComboBox1.Text, "ssl.chathispano.com", true) == 0)
                        {
                            irc.UseSsl = true;
                            port = 6697;
                        }
                        else
                        {
                            irc.UseSsl = false;
                            port = 6667;
                        }

                        // Encoding and recode must be set before Connect so the first lines from
                        // the server are decoded with them.
                        irc.Encoding = System.Text.Encoding.Default;
                        irc.EnableUTF8Recode = true;

                        // Order matters: Connect opens the socket, Login sends the password and
                        // registration with the nick used for nick, real name and user name (user
                        // mode 0), and Listen then reads incoming lines and raises the event
                        // handlers.
                        irc.Connect(server, port);
                        irc.Login(nick, nick, 0, nick, text);
                        irc.Listen();
                    }
                }
                catch (global::System.Exception exMain)
                {
                    var ex = exMain;
                    // Any failure in the dialog, connect or login lands here: the user is told,
                    // the button comes back, and an existing connection is torn down.
                    Interaction.MsgBox("Error en la conexión.", MsgBoxStyle.OkOnly);
                    Button4.Enabled = true;
                    conError = true;
                    if (isConnected)
                    {
                        DisconnectFromIrc();
                    }
                }
            }
            else
            {
                // Any caption other than the two known ones does nothing.
                if (global::Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Button4.Text, "DESCONECTAR",
                        true) == 0)
                {
                    DisconnectFromIrc();
                }
            }
        }

        /// <summary>
        /// Logs the disconnect message first, then sends QUIT and closes the socket only when
        /// isConnected is true; the reset of flags and tabs is left to OnDisconnected.
        /// </summary>
        private void DisconnectFromIrc()
        {
            DateTime now;
            try
            {
                now = DateTime.Now;
                var currentTime = now.ToString("HH:mm");
                UpdateStatus("\r\n" + currentTime + " - " + discmsg);

                if (isConnected)
                {
                    irc.RfcQuit(titulo);
                    irc.Disconnect();
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
                // A failure in QUIT or Disconnect is reported in the status box with the time and
                // the exception text.
                now = DateTime.Now;
                var currentTime2 = now.ToString("HH:mm");
                UpdateStatus("\r\n" + currentTime2 + " - Error al desconectar: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke; writes a date-time prefix in black and then a
        /// banner carrying mIRC control codes (colour 0,3 and bold) for DecodeAndDisplayColors to
        /// render.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                try
                {
                    var now = DateTime.Now;
                    var currentTime = now.ToString("dd/MM/yyyy HH:mm");
                    // TLS connections add a second banner line noting the encrypted link.
                    if (irc.UseSsl == true)
                    {
                        AppendText(StatusTextBox, "\r\n\r\n" + currentTime + " - ", Color.Black, false);
                        DecodeAndDisplayColors("\x0003" + "0,3" + "\x0002" + " Conectando al servidor...", StatusTextBox);
                        DecodeAndDisplayColors("\x0003" + "0,3" + "(Conxeión cifrada SSL)\r\n\r\n", StatusTextBox);
                    }
                    else
                    {
                        AppendText(StatusTextBox, "\r\n\r\n" + currentTime + " - ", Color.Black, false);
                        DecodeAndDisplayColors("\x0003" + "0,3" + "\x0002" + " Conectando al servidor...\r\n\r\n",
                            StatusTextBox);
                    }
                }
                catch (global::System.Exception exMain)
                {
                    var ex = exMain;
                }
            }));
        }

        /// <summary>
        /// Resets the client to the not-connected state: logs the event, closes private and channel
        /// tabs, restores the CONECTAR caption and clears the session flags.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            try
            {
                // update UI to reflect connection is completely disconnected
                var now = DateTime.Now;
                var currentTime = now.ToString("HH:mm");
                UpdateStatus("\r\n" + currentTime + " - Desconectado del servidor.");
                CloseAllPrivates();
                saveChannels();
                CloseAllChannels();
                Button4.Text = "CONECTAR";
                conError = true;
                // This check must run before isConnected is cleared below, otherwise the nick
                // would never be saved as the next default.
                if (isConnected)
                {
                    global::Mini_CalreRel.My.MySettingsProperty.Settings.FirstNick = nick;
                    global::Mini_CalreRel.My.MySettingsProperty.Settings.Save();
                }

                isConnected = false;
                ToolStripDropDownButton1.Enabled = false;
                useDataMessage = false;
                isDisconnecting = false;
                f1 = false;
                First = false;
                Inetdown = false;
                global::Mini_CalreRel.My.MySettingsProperty.Settings.Maxmin = MaxMin;
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /// <summary>
        /// Compares each open form's Name (not its caption) ignoring case, and returns true on the
        /// first match.
        /// </summary>
        public bool IsFormOpen(string formName)
        {
            foreach (Form openForm in Application.OpenForms)
            {
                if (string.Equals(openForm.Name, formName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends one ban row to the first open banlist form, opening a new one if none exists;
        /// only a new form gets its caption set to this channel.
        /// </summary>
        private void MostrarBanEnFormulario(string canal, string mascaraBan)
        {
            // Obtener el formulario de baneos
            var banListForm =
                Application.OpenForms
                    .OfType<banlist>()
                    .FirstOrDefault();

            // Si no está abierto, crear y mostrar
            if (banListForm == null)
            {
                banListForm = new banlist();
                banListForm.Text = "Baneos del canal " + canal;
                banListForm.Show();
            }

            // Extraer el nick de la máscara de ban (todo lo que va antes de '!')
            var nickBaneado = "";
            // For a mask "nick!user@host" the row's first column gets "nick"; a mask without '!'
            // is shown whole in both columns.
            var exclIndex = mascaraBan.IndexOf('!');
            if (exclIndex >= 0)
                nickBaneado = mascaraBan.Substring(0, exclIndex);
            else
                nickBaneado = mascaraBan; // Máscara extraña; mostrarla como tal

            // Crear la fila y agregarla al ListView
            var item = new ListViewItem(nickBaneado);
            item.SubItems.Add(mascaraBan);
            // Rows are appended with no duplicate check, so the same mask sent twice shows twice.
            banListForm.ListView1.Items.Add(item);

            // Ajustar anchura de la segunda columna (índice 1) si hiciera falta
            AjustarAnchoColumna(banListForm.ListView1, 1);
        }

        /// <summary>
        /// Sets a column to its widest measured text plus 10 px; an empty ListView gives width 10,
        /// and every item must have a sub-item at colIndex.
        /// </summary>
        private void AjustarAnchoColumna(ListView lv, int colIndex)
        {
            int maxWidth = 0;

            foreach (ListViewItem it in lv.Items)
            {
                // Medir el texto en pixeles
                var size = TextRenderer.MeasureText(it.SubItems[colIndex].Text, lv.Font);
                var w = size.Width;
                maxWidth = Math.Max(maxWidth, w);
            }

            // +10 píxeles de margen interior
            lv.Columns[colIndex].Width = maxWidth + 10;
        }

        /// <summary>
        /// Same pattern as OnQueryMessage: HandleRawMessage runs on the UI thread while the
        /// library's thread waits.
        /// </summary>
        private void OnRawMessage(object sender, global::Meebey.SmartIrc4net.IrcEventArgs e)
        {
            this.Invoke(new Action(() => HandleRawMessage(e)));
        }

        /// <summary>
        /// Calls itself again through Invoke when off the UI thread, so the AppendText branch
        /// always runs on the thread that owns the box.
        /// </summary>
        private void UpdateStatus(string message)
        {
            try
            {
                if (StatusTextBox.InvokeRequired)
                {
                    // Si se invoca desde otro hilo, programa la actualización en el hilo de la UI.
                    StatusTextBox.Invoke(new Action<string>(UpdateStatus), message);
                }
                else
                {
                    // Realiza la actualización.
                    StatusTextBox.AppendText(message + Environment.NewLine);
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /// <summary>
        /// Switches the chat box cursor between Hand and IBeam as the mouse moves over nicks and
        /// channel names.
        /// </summary>
        private void RichTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                var richTextBox = (RichTextBox)sender;
                var charIndex = richTextBox.GetCharIndexFromPosition(e.Location);
                // The word under the cursor runs between the nearest spaces; in "hola pepe adios"
                // with the cursor on index 5, start is 4 and end is 9, giving "pepe".
                if (charIndex >= 0 & charIndex < richTextBox.TextLength)
                {
                    var word = default(string);
                    var positionStartWord = richTextBox.Text.LastIndexOf(" ", charIndex);
                    var positionEndWord = richTextBox.Text.IndexOf(" ", charIndex);
                    if (positionStartWord == -1)
                    {
                        positionStartWord = 0; /* no contiene.. */
                    }

                    if (positionEndWord == -1)
                    {
                        positionEndWord = richTextBox.TextLength; /* no contiene espacios.. */
                    }

                    word = richTextBox.Text.Substring(positionStartWord, positionEndWord - positionStartWord).Trim();
                    var activeChan = GetActiveChannel();
                    // The active tab must have a nick list; if not, the indexer throws, the catch
                    // ends the handler, and the cursor stays as it was.
                    var nickChan = channelListBoxes[activeChan];
                    if (IsCursorOnNick(charIndex, richTextBox) |
                        nickChan.Items.Cast<string>().Any(q => string.Equals(q, word, StringComparison.OrdinalIgnoreCase)))
                    {
                        // The word test compares against whole list items, so an item stored as
                        // "@pepe" only matches the word "@pepe"; IsCursorOnNick strips the prefix
                        // instead.
                        if (!isoutN)
                        {
                            richTextBox.Cursor = Cursors.Hand;
                            isoutN = true;
                            isonN = false;
                        }
                    }
                    else
                    {
                        if (!isonN)
                        {
                            richTextBox.Cursor = Cursors.IBeam;
                            isoutN = false;
                            isonN = true;
                        }
                    }
                }

                // The channel test runs with its own flag pair even when charIndex is out of
                // range; whichever test assigns Cursor last in a call decides the shape.
                if (IsCursorOnChan(charIndex, richTextBox))
                {
                    if (!isoutC)
                    {
                        richTextBox.Cursor = Cursors.Hand;
                        isoutC = true;
                        isonC = false;
                    }
                }
                else
                {
                    if (!isonC)
                    {
                        richTextBox.Cursor = Cursors.IBeam;
                        isoutC = false;
                        isonC = true;
                    }
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /// <summary>
        /// Returns the text between the last '&lt;' at or before charIndex and the next '&gt;',
        /// e.g. "&lt;ana&gt; hola" at index 7 gives "ana"; it returns null if either bracket is
        /// missing and does not check that charIndex lies inside the brackets.
        /// </summary>
        private string GetNickAtPosition(int charIndex, RichTextBox richTextBox)
        {
            var rt = default(string);
            try
            {
                var text = richTextBox.Text;
                var ltLimit = text.LastIndexOf("<", charIndex);
                if (ltLimit == -1)
                {
                    rt = null;
                }
                else
                {
                    var gtLimit = text.IndexOf(">", ltLimit);
                    if (gtLimit == -1)
                    {
                        rt = null;
                    }
                    else
                    {
                        rt = text.Substring(ltLimit + 1, (gtLimit - ltLimit) - 1);
                    }
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }

            return rt;
        }

        /// <summary>
        /// Returns the text after the last delimiter at or before charIndex, up to the next space
        /// or line break; in "entra a #sala ya" at index 10 it finds '#' at 8 and the space at 13,
        /// returning "sala" without the '#'.
        /// </summary>
        private string GetWordAtPosition(int charIndex, string wordDelimiter, RichTextBox richTextBox)
        {
            var result = default(string);
            try
            {
                var text = richTextBox.Text;
                var wordLimit = text.LastIndexOf(wordDelimiter, charIndex);
                if (wordLimit == -1)
                {
                    if (charIndex == 0)
                    {
                        result = "#"; /* # contemplado */
                        return result;
                    }

                    result = null;
                    return result;
                }

                // Only a space, CR or LF ends the word, so trailing punctuation such as "sala,"
                // stays in it.
                var wordPartLimit = text.IndexOfAny(new[] { ' ', '\n', '\r' }, wordLimit);
                if (wordPartLimit == -1)
                {
                    wordPartLimit = text.Length;
                }

                var wordFull = text.Substring(wordLimit + wordDelimiter.Length,
                    wordPartLimit - wordLimit - wordDelimiter.Length).Trim();
                // A lone '#' gives an empty word; "#" is returned so the caller can join the bare
                // channel name. With a one-character delimiter, text[wordLimit] is always '#'.
                if (string.IsNullOrWhiteSpace(wordFull) &&
                    string.Equals(text[wordLimit].ToString(), "#", StringComparison.OrdinalIgnoreCase))
                {
                    result = "#"; /* # contemplado */
                    return result;
                }

                result = wordFull;
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }

            return result;
        }

        /// <summary>
        /// Double-click joins a channel or opens a query; the channel block and both nick blocks
        /// run in turn, so one click can trigger more than one action.
        /// </summary>
        private void RichTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var richTextBox = (RichTextBox)sender;
            var charIndex = richTextBox.GetCharIndexFromPosition(e.Location);
            var word = GetWordAtPosition(charIndex, "#", richTextBox);
            /* DOUBLECLICK CHANNEL */

            if (IsCursorOnChan(charIndex, richTextBox))
            {
                // An empty result on a channel position ends the handler before the nick checks.
                if (!string.IsNullOrWhiteSpace(word))
                {
                    if (string.Equals(word.Trim().ToLower(), "#", StringComparison.OrdinalIgnoreCase))
                    {
                        word = "#";
                    }
                    else if (!word.StartsWith("#"))
                    {
                        word = "#" + word;
                    }

                    // Only the text up to the first space is joined; the '#' dropped by
                    // GetWordAtPosition is restored above.
                    word = word.Split(new[] { ' ' })[0];
                    joinBancanal = word;
                    // JOIN is sent even when the channel is already open; the loop then selects
                    // its tab only if one with that caption already exists.
                    irc.RfcJoin(word);

                    foreach (TabPage tabpage in TabControl1.TabPages)
                    {
                        if (tabpage.Text.Equals(word, StringComparison.OrdinalIgnoreCase))
                        {
                            TabControl1.SelectedTab = tabpage;
                            break;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            /* DOUBLECLICK NICK */

            if (charIndex >= 0 & charIndex < richTextBox.TextLength)
            {
                // Same space-bounded word as in RichTextBox_MouseMove, matched against whole
                // nick-list items, so prefixed entries only match their prefixed form.
                var wordquery = default(string);
                var startIndex = richTextBox.Text.LastIndexOf(" ", charIndex);
                var endIndex = richTextBox.Text.IndexOf(" ", charIndex);
                if (startIndex == -1)
                {
                    startIndex = 0; /* no contiene.. */
                }

                if (endIndex == -1)
                {
                    endIndex = richTextBox.TextLength; /* no contiene espacios.. */
                }

                wordquery = richTextBox.Text.Substring(startIndex, endIndex - startIndex).Trim();
                var nickChan = channelListBoxes[GetActiveChannel()];
                if (nickChan.Items.Cast<string>().Any(q => string.Equals(q, wordquery, StringComparison.OrdinalIgnoreCase)))
                {
                    OpenQuery(wordquery);
                }
            }

            // Covers clicks inside a "<nick>" prefix, where IsCursorOnNick has already checked the
            // nick against the list and excluded the user's own nick.
            if (IsCursorOnNick(charIndex, richTextBox))
            {
                var nickQ = GetNickAtPosition(charIndex, richTextBox);
                if (!string.IsNullOrEmpty(nickQ))
                {
                    OpenQuery(nickQ);
                }
            }
        }

        private bool IsCursorOnNick(int charIndex, RichTextBox richTextBox)
        {
            var rt = default(bool);
            try
            {
                var text = richTextBox.Text;
                var ltLimit = text.LastIndexOf("<", charIndex);
                var channeLActive = GetActiveChannel();
                var nickChan = channelListBoxes[channeLActive];
                if (ltLimit == -1)
                {
                    rt = false;
                    return rt;
                }

                var gtLimit = text.IndexOf(">", ltLimit);
                if (gtLimit == -1)
                {
                    rt = false;
                    return rt;
                }

                var nickCur = text.Substring(ltLimit + 1, (gtLimit - ltLimit) - 1);
                if (string.Equals(nickCur, nick, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                containsMinick = false;
                foreach (var q in nickChan.Items)
                {
                    var current = Conversions.ToString(q).Trim('+', '@');
                    if (string.Equals(nickCur, current, StringComparison.OrdinalIgnoreCase))
                    {
                        containsMinick = true;
                        break;
                    }
                }

                if (!containsMinick)
                {
                    return false;
                }

                // Both bounds are inclusive, so the '<' and '>' characters themselves count as
                // part of the nick.
                if (charIndex >= ltLimit & charIndex <= gtLimit)
                {
                    rt = true;
                }
                else
                {
                    rt = false;
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }

            return rt;
        }

        /// <summary>
        /// True when charIndex is on a word that starts with '#', from the '#' up to, but not
        /// including, the next space or line break.
        /// </summary>
        private bool IsCursorOnChan(int charIndex, RichTextBox richTextBox)
        {
            var rt = default(bool);
            try
            {
                var text = richTextBox.Text;
                var canalLimit = text.LastIndexOf("#", charIndex);
                if (canalLimit == -1)
                {
                    rt = false;
                    return rt;
                }

                /* CONTEMPLANDO OPERACIONES OP VOICE */
                if (canalLimit > 0)
                {
                    // The '#' must start the text or follow a space, line break, '@' or '+', so
                    // "a#b" is rejected while "+#sala" from mode lines is accepted.
                    var charBefore = text[canalLimit - 1];

                    if (charBefore != ' ' && charBefore != '\n' && charBefore != '\r' && charBefore != '@' &&
                        charBefore != '+')
                    {
                        rt = false;
                        return rt;
                    }
                }

                var gtLimit = text.IndexOfAny(new[] { ' ', '\n', '\r' }, canalLimit);
                if (gtLimit == -1)
                {
                    gtLimit = text.Length;
                }

                // In "ver #sala ya", '#' is at 4 and the end at 9, so index 6 gives true and index
                // 10 (past the end, looking back to the same '#') gives false.
                rt = charIndex == canalLimit ? true : charIndex > canalLimit ? (charIndex < gtLimit ? true : false) : false;
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }

            return rt;
        }

        /// <summary>
        /// Finds the channel by searching the dictionary values for this rich box, clears the
        /// nick-list selection and moves focus to that channel's input box.
        /// </summary>
        private void RichTextBox_Click(object sender, EventArgs e)
        {
            try
            {
                var textBoxInput = default(TextBox);
                e = null;
                var rtb = (RichTextBox)sender;
                // If the box is not registered, Key is null, the ClearSelected step is skipped,
                // and the null lookup that follows throws into the catch.
                var val = channelRichTextBoxes.FirstOrDefault(q => q.Value == rtb);
                var chan = val.Key;
                if (!string.IsNullOrEmpty(chan))
                {
                    channelListBoxes[chan].ClearSelected();
                }

                textBoxInput = channelTextBoxes[chan];
                textBoxInput.Focus();
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /// <summary>
        /// Binds ContextMenuStrip2 to the clicked list on every mouse-down, then on a right-click
        /// with a nick selected sets which entries are enabled, based on op status and
        /// channelImAccs.
        /// </summary>
        private void ListBox_MouseDown(object sender, MouseEventArgs e)
        {
            ((ListBox)sender).ContextMenuStrip = ContextMenuStrip2;
            // Being an operator means the list contains exactly "@" + nick;
            // ObjectCollection.Contains uses string equality, so case must match.
            if (e.Button == MouseButtons.Right)
            {
                var chan = GetActiveChannel();
                var lb = channelListBoxes[chan];
                if (lb.SelectedIndex != -1)
                {
                    if (lb.Items.Contains("@" + nick))
                    {
                        lb.ContextMenuStrip.Items[0].Enabled = true;
                    }

                    // The last four sub-items of item 0 are enabled only when the user is an
                    // operator and channelImAccs is true, and disabled when channelImAccs is true
                    // without op; item 0 must be a ToolStripMenuItem with at least four sub-items.
                    if (channelImAccs[chan] && lb.Items.Contains("@" + nick))
                    {
                        lb.ContextMenuStrip.Items[0].Enabled = true;
                        var menuItem = (ToolStripMenuItem)lb.ContextMenuStrip.Items[0];
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 1].Enabled = true;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 2].Enabled = true;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 3].Enabled = true;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 4].Enabled = true;
                    }

                    if (channelImAccs[chan] && !lb.Items.Contains("@" + nick))
                    {
                        lb.ContextMenuStrip.Items[0].Enabled = true;
                        var menuItem = (ToolStripMenuItem)lb.ContextMenuStrip.Items[0];
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 1].Enabled = false;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 2].Enabled = false;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 3].Enabled = false;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 4].Enabled = false;
                    }
                    else if (channelImAccs[chan] && lb.Items.Contains("@" + nick))
                    {
                        lb.ContextMenuStrip.Items[0].Enabled = true;
                        var menuItem = (ToolStripMenuItem)lb.ContextMenuStrip.Items[0];
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 1].Enabled = true;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 2].Enabled = true;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 3].Enabled = true;
                        menuItem.DropDownItems[menuItem.DropDownItems.Count - 4].Enabled = true;
                    }

                    // With neither condition, item 0 is disabled; an operator with channelImAccs
                    // false gets item 0 enabled and the sub-items left as they were.
                    if (!lb.Items.Contains("@" + nick) && !channelImAccs[chan])
                    {
                        lb.ContextMenuStrip.Items[0].Enabled = false;
                    }

                    lb.ContextMenuStrip.Refresh();
                }
            }
        }

        /// <summary>
        /// Ctrl+C copies the selection; with nothing selected, Clipboard.SetText throws on the
        /// empty string and the catch drops it.
        /// </summary>
        private void RichTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control && e.KeyCode == Keys.C)
                {
                    Clipboard.SetText(((RichTextBox)sender).SelectedText);
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        private void RichTextBox_Textchanged(object sender, EventArgs e)
        {
            try
            {
                var richText = (RichTextBox)sender;
                /* CHECK MAX LINES ON RICHTEXTBOX */
                if (richText.Lines.Length > 999)
                {
                    // Runs on every text change once the box holds 1000 lines or more; reading
                    // Lines builds the full line array each time.
                    TrimLinesIfNecessary(richText, 1000, 200);
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /// <summary>
        /// Builds a channel tab with chat box, input box and nick list, wires their handlers and
        /// registers them in the four dictionaries; a channel already in channelTabs is left
        /// unchanged.
        /// </summary>
        public void CreateChannelTab(string channel)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action<string>(CreateChannelTab), channel);
                }
                else if (!channelTabs.ContainsKey(channel))
                {
                    // The tab caption is the channel string, which the double-click handler later
                    // compares ignoring case to select the tab.
                    var tabPage = new TabPage(channel);

                    var richTextBox = new RichTextBox
                    {
                        Font = new Font("Tahoma", 13.5f, FontStyle.Regular),
                        Multiline = true,
                        Dock = DockStyle.Fill,
                        BackColor = StatusTextBox.BackColor,
                        BorderStyle = BorderStyle.Fixed3D,
                        ReadOnly = true,
                        ScrollBars = RichTextBoxScrollBars.Vertical,
                        /* clipboard */
                        ContextMenuStrip = ContextMenuStrip3,
                        ShortcutsEnabled = true
                    };
                    {
                        var withBlock = richTextBox;
                        withBlock.Click += RichTextBox_Click;
                        withBlock.MouseMove += RichTextBox_MouseMove;
                        withBlock.MouseDoubleClick += RichTextBox_MouseDoubleClick;
                        withBlock.LinkClicked += RichTextBox_LinkClicked;
                        withBlock.KeyDown += RichTextBox_KeyDown;
                        withBlock.TextChanged += RichTextBox_Textchanged;
                        withBlock.MouseDown += RichTextBox_MouseDown;

                    }

                    // Colour choice, e.g. dark false and blue true gives RGB 206,223,240 here and
                    // 61,105,162 for the list, whatever gold or turquesa hold.
                    var inputTextBox = new TextBox
                    {
                        Font = new Font("Tahoma", 13f, FontStyle.Regular),
                        Dock = DockStyle.Bottom,
                        BackColor = !dark
                            ? (blue
                                ? Color.FromArgb(206, 223, 240)
                                : (gold ? Color.PaleGoldenrod : (turquesa ? Color.FromArgb(201, 233, 233) : Color.Gainsboro)))
                            : Color.Gainsboro,
                        Multiline = true,
                        BorderStyle = BorderStyle.Fixed3D,
                        Height = 26
                    };
                    {
                        var withBlock1 = inputTextBox;
                        withBlock1.PreviewKeyDown += InputTextBox_PreKeyDown;
                        withBlock1.KeyDown += InputTextBox_KeyDown;
                    }

                    // OwnerDrawVariable makes the list depend on ListBox_MeasureItem for each row
                    // height and ListBox_DrawItem for painting.
                    var listBox = new BufferedListBox
                    {
                        Font = new Font("Tahoma", 14.5f, FontStyle.Regular),
                        Dock = DockStyle.Right,
                        Width = 280,
                        BackColor = !dark
                            ? (blue
                                ? Color.FromArgb(61, 105, 162)
                                : (gold ? Color.FromArgb(209, 144, 6) : (turquesa ? Color.DarkCyan : Color.Black)))
                            : Color.Black,
                        ForeColor = Color.White,
                        Sorted = true,
                        DrawMode = DrawMode.OwnerDrawVariable,
                        IntegralHeight = false,
                        /* drag/drop */
                        AllowDrop = true,
                        BorderStyle = BorderStyle.None,
                        HorizontalScrollbar = true
                    };
                    {
                        var withBlock2 = listBox;
                        withBlock2.DoubleClick += ListBox_DoubleClick;
                        withBlock2.KeyDown += ListBox_Keydown;
                        withBlock2.DrawItem += ListBox_DrawItem;
                        withBlock2.MeasureItem += ListBox_MeasureItem;
                        withBlock2.MouseDown += ListBox_MouseDown;
                    }

                    // WinForms docks children from the last added to the first, so the list takes
                    // the right edge, the input box the bottom of what is left, and the chat box
                    // fills the rest.
                    tabPage.Controls.Add(richTextBox);
                    tabPage.Controls.Add(inputTextBox);
                    tabPage.Controls.Add(listBox);
                    TabControl1.TabPages.Add(tabPage);
                    // Registered only after the tab is added, using the same key for all four
                    // dictionaries, which the click and mouse handlers rely on.
                    channelTextBoxes[channel] = inputTextBox;
                    channelRichTextBoxes[channel] = richTextBox;
                    channelListBoxes[channel] = listBox;
                    channelTabs[channel] = tabPage;
                    tabPage.ContextMenuStrip = ContextMenuStrip1;
                    TabControl1.SelectedTab = tabPage;

                    /* fuerzo zoom para guardar fuente */
                    AjustarZoomInicial();

                    inputTextBox.Focus();
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /* HANDLER CLICK DERECHO */

        private void RichTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            // On right-click, item 0 of the chat menu follows imReg and infostop, and item 1
            // follows whether "@" + nick is in the active channel's list, which that channel must
            // have.
            if (e.Button == MouseButtons.Right)
            {
                if (imReg && !infostop)
                {
                    ContextMenuStrip3.Items[0].Enabled = true;
                }
                else
                {
                    ContextMenuStrip3.Items[0].Enabled = false;
                }

                var chan = GetActiveChannel();
                if (channelListBoxes[chan].Items.Contains("@" + nick))
                {
                    ContextMenuStrip3.Items[1].Enabled = true;
                }
                else
                {
                    ContextMenuStrip3.Items[1].Enabled = false;
                }
            }
        }

        private void RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(e.LinkText))
                {
                    var linkText = e.LinkText.Trim();
                    Uri uri;
                    if (!Uri.TryCreate(linkText, UriKind.Absolute, out uri) &&
                        !Uri.TryCreate(Uri.UriSchemeHttp + Uri.SchemeDelimiter + linkText, UriKind.Absolute, out uri))
                    {
                        return;
                    }

                    // Only http, https, ftp and mailto are passed to Process.Start; other schemes,
                    // such as file, are ignored.
                    if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps ||
                        uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto)
                    {
                        Process.Start(uri.AbsoluteUri);
                    }
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }

        /// <summary>
        /// Sets each row's height to its text wrapped at the list width, rounded to whole pixels,
        /// so a nick wider than the list takes more than one line.
        /// </summary>
        private void ListBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            try
            {
                var lb = (ListBox)sender;

                if (e.Index >= 0 && e.Index < lb.Items.Count)
                {
                    string text = lb.Items[e.Index].ToString();

                    int maxWidth = lb.Width;
                    SizeF measured = e.Graphics.MeasureString(text, lb.Font, maxWidth);
                    e.ItemHeight = (int)Math.Round(measured.Height);
                }
            }
            catch (global::System.Exception exMain)
            {
                var ex = exMain;
            }
        }
    }
}
