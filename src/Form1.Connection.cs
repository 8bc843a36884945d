using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading.Tasks;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        private void OnVoice(object sender, VoiceEventArgs e)
        {
            // The handler re-enters itself on the UI thread, because list and text boxes may only
            // be touched from the thread that created them.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate () { OnVoice(sender, e); }));
                return;
            }

            string nickname = irc.Nickname;
            Color myColor = System.Drawing.Color.FromArgb(255, 119, 255, 51);
            string channel = e.Data.Channel;
            string setterNick = e.Who;
            string timestamp = DateTime.Now.ToString("HH:mm");
            string timestamp2 = DateTime.Now.ToString("HH:mm:ss");
            string rawLine = e.Data.RawMessage;

            // The key is the raw line plus the time to the second, so an identical MODE line
            // within the same second is dropped as a repeat. Example: ":x MODE #c +v ana |
            // 14:03:07". The same line one second later gets a new key and is applied again.
            string messageKey = string.Format("{0} | {1}", rawLine, timestamp2);

            if (processedMessages.Contains(messageKey))
            {
                // Ya procesado recientemente, ignorar (NO agregar ni volver a aplicar nada)
                return;
            }

            // Si no existe, lo agregamos
            processedMessages.Add(messageKey);

            // A MODE with no setter, such as one set by the server, is shown under this fixed
            // label.
            if (string.IsNullOrEmpty(setterNick))
                setterNick = "IRC-Hispano";

            string[] parts = rawLine.Split(' ');

            List<string> receiverNicks = new List<string>();
            object receiverNick = null;
            BufferedListBox channelUsers = (BufferedListBox)channelListBoxes[channel];

            // Buscar la posición de "+v" en los parámetros del mensaje
            int vIndex = Array.FindIndex(parts, p => p.StartsWith("+v"));
            if (vIndex > -1)
            {
                string modeFlag = parts[vIndex];
                // Each 'v' in the flag, upper or lower case, consumes one following token as a
                // nick. Example: "+vv ana luis" gives vCount 2, reading parts[vIndex+1] "ana" and
                // parts[vIndex+2] "luis". Only the first token that starts with "+v" is looked at.
                int vCount = modeFlag.Count(c => char.ToLowerInvariant(c) == 'v');

                for (int i = 1; i <= vCount; i++)
                {
                    // A flag with more v's than nick tokens stops at the end of the line instead
                    // of indexing past it.
                    if (vIndex + i < parts.Length)
                    {
                        // The last parameter of a raw line may carry a leading ':', so ":ana"
                        // becomes "ana".
                        string nickSinSimbolo = parts[vIndex + i].TrimStart(':');
                        // receiverNick ends up holding only the last token read, even a blank one.
                        // The check against our own nick further down compares just that last
                        // receiver.
                        receiverNick = nickSinSimbolo;

                        if (!string.IsNullOrWhiteSpace(nickSinSimbolo))
                        {
                            receiverNicks.Add(nickSinSimbolo);

                            // Eliminar la forma sin símbolo
                            channelUsers.Items.Remove(nickSinSimbolo);

                            // Agregar con prefijo correcto SOLO para este servidor
                            if (server.ToLower().Contains("chateamos.org"))
                            {
                                // On this server an operator keeps '@' first and gains '+', so
                                // "@ana" becomes "@+ana". On other servers "+ana" is added even if
                                // "@ana" is already listed.
                                if (channelUsers.Items.Contains("@" + nickSinSimbolo))
                                {
                                    channelUsers.Items.Remove("@" + nickSinSimbolo);
                                    channelUsers.Items.Add("@+" + nickSinSimbolo);
                                }
                                else
                                {
                                    channelUsers.Items.Add("+" + nickSinSimbolo);
                                }
                            }
                            else
                            {
                                channelUsers.Items.Add("+" + nickSinSimbolo);
                            }
                        }
                    }
                }
            }

            // Actualiza el diccionario con todos los receptores
            var updatedReceivers = new Dictionary<string, string>();
            foreach (var nick in receiverNicks)
                updatedReceivers[nick] = "+";

            // The nick list above is updated even when the channel has no text box. Only the
            // printed messages depend on this lookup.
            if (channelRichTextBoxes.ContainsKey(channel))
            {
                BufferedRichTextBox richTextBox = channelRichTextBoxes[channel];

                // The comparison ignores case, so our own change is recognised whatever casing the
                // server sends back.
                if (string.Compare(setterNick, nickname, true) == 0)
                {
                    modeon = true;
                    AppendText(richTextBox, $"{timestamp}", Color.ForestGreen, false, currentFont);
                    AppendText(richTextBox, $"             *** Has dado +/VOZ a ", Color.ForestGreen, false, currentFont);
                    AppendText(richTextBox, $"[+v {string.Join(", ", receiverNicks)}] " + "\r\n", Color.ForestGreen, true, currentFont);
                }
                else if (Operators.ConditionalCompareObjectEqual(receiverNick, nickname, true))
                {
                    // Reached when the last receiver equals our nick, compared case-insensitively.
                    // The notice goes to the status tab as well as to the channel.
                    AppendText(StatusTextBox, $"{Constants.vbCrLf}{timestamp} - ", Color.Black, false, null, false, TabControl1);
                    AppendText(StatusTextBox, setterNick, Color.Black, true, null, false, TabControl1);
                    AppendText(StatusTextBox, $" te ha dado [+/VOZ] 📣 en ", Color.Black, false, null, false, TabControl1);
                    AppendText(StatusTextBox, channel + "\r\n", Color.Black, true, null, false, TabControl1);

                    AppendText(richTextBox, $"{timestamp}             *** ", Color.ForestGreen, false, currentFont);
                    AppendText(richTextBox, $"{setterNick}", Color.ForestGreen, true, currentFont);
                    AppendText(richTextBox, $" te ha dado +/VOZ ", Color.ForestGreen, false, currentFont);
                    AppendText(richTextBox, $"{Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("[+v ", receiverNick), "] "), "\r\n")}", Color.ForestGreen, true, currentFont);
                    channelUsers.Items.Remove(RuntimeHelpers.GetObjectValue(receiverNick));
                }
                else if (CheckBox3.Checked)
                {
                    // Voice changes between other users are printed only while CheckBox3 is
                    // checked.
                    AppendText(richTextBox, $"{timestamp}             *** ", Color.ForestGreen, false, currentFont);
                    AppendText(richTextBox, $"{setterNick}", Color.ForestGreen, true, currentFont);
                    AppendText(richTextBox, $" ha dado +/VOZ a ", Color.ForestGreen, false, currentFont);
                    AppendText(richTextBox, $"[+v {string.Join(", ", receiverNicks)}] " + "\r\n", Color.ForestGreen, true, currentFont);
                }
            }

            // joinname is cleared before NAMES is requested. JoinFirstChannel polls this flag and
            // acts only once it is true.
            joinname = false;
            irc.RfcNames(channel);

        }
        private void OnDEVoice(object sender, DevoiceEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate () { OnDEVoice(sender, e); }));
                return;
            }

            string nickname = irc.Nickname;
            Color myColor = System.Drawing.Color.FromArgb(255, 119, 255, 51);
            string channel = e.Data.Channel;
            string setterNick = e.Who;
            string timestamp = DateTime.Now.ToString("HH:mm");
            string timestamp2 = DateTime.Now.ToString("HH:mm:ss");
            string rawLine = e.Data.RawMessage;

            // The key is built the same way as in OnVoice. The same raw line within the same
            // second is ignored.
            string messageKey = string.Format("{0} | {1}", rawLine, timestamp2);

            if (processedMessages.Contains(messageKey))
            {
                // Ya procesado recientemente, ignorar (NO agregar ni volver a aplicar nada)
                return;
            }

            // Si no existe, lo agregamos
            processedMessages.Add(messageKey);

            if (string.IsNullOrEmpty(setterNick))
                setterNick = "IRC-Hispano";

            string[] parts = rawLine.Split(' ');

            List<string> receiverNicks = new List<string>();
            object receiverNick = null;
            BufferedListBox channelUsers = (BufferedListBox)channelListBoxes[channel];
            // Buscar la posición de "-v"
            int vIndex = Array.FindIndex(parts, p => p.StartsWith("-v"));
            if (vIndex > -1)
            {
                // Nick tokens follow the first token starting with "-v", one per 'v'. Example:
                // "-vv ana luis" removes voice from both.
                string modeFlag = parts[vIndex]; // Ejemplo: "-v" o "-vvv"

                // Contar cuántos 'v' hay en la cadena "-vvv"
                int vCount = modeFlag.Count(c => char.ToLowerInvariant(c) == 'v');

                // Ahora, los receptores empiezan justo después de la bandera "-v..."
                for (int i = 1; i <= vCount; i++)
                {
                    if (vIndex + i < parts.Length)
                    {
                        string nickSinSimbolo = parts[vIndex + i].TrimStart(':');
                        receiverNick = (object)nickSinSimbolo;

                        if (!string.IsNullOrWhiteSpace(nickSinSimbolo))
                        {
                            receiverNicks.Add(nickSinSimbolo);
                            // Both voiced forms are removed, but neither the bare nor the '@' form
                            // is added back here. The NAMES request at the end is what can list
                            // the nick again.
                            channelUsers.Items.Remove("+" + nickSinSimbolo);
                            channelUsers.Items.Remove("@+" + nickSinSimbolo);
                        }
                    }
                }
            }

            // Actualiza el diccionario con todos los receptores
            var updatedReceivers = new Dictionary<string, string>();
            foreach (var nick in receiverNicks)
                updatedReceivers[nick] = "";

            if (channelRichTextBoxes.ContainsKey(channel))
            {
                BufferedRichTextBox richTextBox = channelRichTextBoxes[channel];

                if (string.Compare(setterNick, nickname, true) == 0)
                {
                    modeon = true;
                    AppendText(richTextBox, $"{timestamp}             *** Has quitado +/VOZ a ", Color.Red, false, currentFont);
                    AppendText(richTextBox, $"[-v {string.Join(", ", receiverNicks)}] " + "\r\n", Color.Red, true, currentFont);
                }
                else if (Operators.ConditionalCompareObjectEqual(receiverNick, nickname, true))
                {
                    // Reached when the last receiver in the flag is our own nick.
                    AppendText(StatusTextBox, $"{Constants.vbCrLf}{timestamp} - ", Color.Black, false, null, false, TabControl1);
                    AppendText(StatusTextBox, setterNick, Color.Black, true, null, false, TabControl1);
                    AppendText(StatusTextBox, $" te ha quitado [+/VOZ] 📣 en ", Color.Black, false, null, false, TabControl1);
                    AppendText(StatusTextBox, channel + "\r\n", Color.Black, true, null, false, TabControl1);

                    AppendText(richTextBox, $"{timestamp}             *** ", Color.Red, false, currentFont);
                    AppendText(richTextBox, $"{setterNick}", Color.Red, true, currentFont);
                    AppendText(richTextBox, $" te ha quitado +/VOZ ", Color.Red, false, currentFont);
                    AppendText(richTextBox, $"{Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("[-v ", receiverNick), "] "), "\r\n")}", Color.Red, true, currentFont);
                    // This removes "+nick" for the last receiver only. The loop above has already
                    // removed it along with "@+nick".
                    channelUsers.Items.Remove(Operators.ConcatenateObject(Operators.ConcatenateObject("", "+"), receiverNick));
                }
                else if (CheckBox3.Checked)
                {
                    AppendText(richTextBox, $"{timestamp}             *** ", Color.Red, false, currentFont);
                    AppendText(richTextBox, $"{setterNick}", Color.Red, true, currentFont);
                    AppendText(richTextBox, $" ha quitado +/VOZ a ", Color.Red, false, currentFont);
                    AppendText(richTextBox, $"[-v {string.Join(", ", receiverNicks)}] " + "\r\n", Color.Red, true, currentFont);
                }
            }

            joinname = false;
            irc.RfcNames(channel);

        }


        public Color GetIRCColor(int colorCode)
        {
            // The table covers codes 0 to 15. Any other code, such as 16 or -1, returns Black. The
            // table is rebuilt on every call.
            Dictionary<int, Color> dictionary = new Dictionary<int, Color>
        {
            { 0, Color.White },
            { 1, Color.Black },
            { 2, Color.MidnightBlue },
            { 3, Color.Green },
            { 4, Color.Crimson},
            { 5, Color.Maroon },
            { 6, Color.Purple },
            { 7, Color.FromArgb(225, 110, 0) },
            { 8, Color.Yellow },
            { 9, Color.Lime },
            { 10, Color.Teal },
            { 11, Color.Aqua },
            { 12, Color.RoyalBlue },
            { 13, Color.FromArgb(255, 10, 100) },
            { 14, Color.Gray },
            { 15, Color.LightGray }
        };

            Dictionary<int, Color> colorDictionary = dictionary;

            if (!colorDictionary.ContainsKey(colorCode))
                return Color.Black; // Color por defecto

            return colorDictionary[colorCode];
        }


        // Revisar si alguno de los canales bloquea privados y el usuario está en ese canal
        private bool PrivadoBloqueado(string nickOrigen)
        {
            // A nick is blocked if it is in the user set of any channel whose flag is true. An
            // empty dictionary blocks nothing.
            foreach (var canal in bloquearPrivadosPorCanal.Keys)
            {
                if (bloquearPrivadosPorCanal[canal] && usuariosPorCanal.ContainsKey(canal) &&
                    usuariosPorCanal[canal].Contains(nickOrigen))
                {
                    return true;
                }
            }
            return false;
        }

        private void OnQueryMessage(object sender, IrcEventArgs e)
        {
            string nickOrigen = e.Data.Nick;

            // The check runs on the calling thread, so blocked private messages are dropped before
            // any UI dispatch.
            if (PrivadoBloqueado(nickOrigen))
            {
                return;
            }
            foreach (var entry in bloquearPrivadosPorCanal)
            {
                var canal = entry.Key;
                if (entry.Value && channelTabs.Keys.Any(c => string.Equals(c, canal, StringComparison.OrdinalIgnoreCase)) &&
                    usuariosPorCanal.ContainsKey(canal) && usuariosPorCanal[canal].Contains(nickOrigen))
                {
                    return;
                }
            }
            // Invoke waits for the UI handler to finish, so queries are handled one at a time in
            // arrival order.
            Invoke(new MethodInvoker(delegate () { OnQueryMessageInvoke(this, e); }));
        }

        private void ConnectToIrc()
        {
            // The button caption acts as the connection state. "CONECTAR" starts a connection and
            // "DESCONECTAR" sends QUIT. Both comparisons ignore case.
            if (Operators.CompareString(Button4.Text, "CONECTAR", true) == 0)
            {
                try
                {
                    // With Inetdown set, nothing is attempted and conError is left true.
                    if (!Inetdown)
                    {
                        ToolStripDropDownButton1.Enabled = false;
                        showerror = false;   // no mostrar errores de momento
                        stopRaw = false;     // habilitar raw
                        // conError stays true until the nick dialog succeeds. Every cancel path
                        // below sets it back to false, so a cancel is not reported as an error,
                        // and re-enables Button4.
                        conError = true;     // por defecto hay error hasta que todo está confirmado
                        Button4.Enabled = false;

                        // --- Verificar si el servidor y el puerto están configurados ---
                        if (string.IsNullOrEmpty(ComboBox1.Text))
                        {
                            // Preguntar por el servidor si no está configurado
                            ComboBox1.Text = Microsoft.VisualBasic.Interaction.InputBox("Ingresa la direccion del servidor:", "Configurar Servidor", "");

                            if (string.IsNullOrEmpty(ComboBox1.Text))
                            {
                                Button4.Enabled = true;
                                conError = false;
                                return;
                            }

                            // Preguntar por el puerto si no está configurado
                            string portInput = Microsoft.VisualBasic.Interaction.InputBox("Ingresa el puerto para " + ComboBox1.Text, "Configurar Puerto", "");

                            if (string.IsNullOrEmpty(portInput))
                            {
                                Button4.Enabled = true;
                                conError = false;
                                return;
                            }

                            if (!Microsoft.VisualBasic.Information.IsNumeric(portInput))
                            {
                                MessageBox.Show("Por favor, ingresa un número válido para el puerto.", "Entrada no válida", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                Button4.Enabled = true;
                                conError = false;
                                return;
                            }

                            // A numeric input beyond the Int32 range throws here and is handled by
                            // the catch below.
                            port = Conversions.ToInteger(portInput);

                            if (port == 6697)
                            {
                                irc.UseSsl = true;
                            }
                            else if (port == Microsoft.VisualBasic.Conversion.Val(""))
                            {
                                Button4.Enabled = true;
                                conError = false;
                                return;
                            }
                        }
                        // Mostrar ventana para introducir Nick
                        // The dialog is shown on the UI thread: the default instance is reused by
                        // Cambiar Nick, and a form must stay on the thread that created it.
                        if ((DialogResult)Invoke(new Func<DialogResult>(() => My.MyProject.Forms.frmpass.ShowDialog())) == System.Windows.Forms.DialogResult.OK)
                        {
                            conError = false;
                            nick = My.MyProject.Forms.frmpass.nick;

                            // --- Procesar Nick y Contraseña en una sola entrada ---
                            if (nick.Contains(":"))
                            {
                                // Se ingresó en formato "Nick:Contraseña"
                                string[] parts = nick.Split(':');
                                // Only the first two ':' pieces are used. "ana:se:cr" gives nick
                                // "ana" and pass "se". ":pw" gives an empty nick, which the check
                                // below rejects.
                                nick = parts[0]; // Extrae el Nick
                                pass = parts[1]; // Asigna la Contraseña automáticamente
                            }
                            else
                            {
                                // Si el usuario no ingresó ":", tomar la Contraseña desde la ventana frmpass
                                pass = My.MyProject.Forms.frmpass.password;
                            }


                        }
                        else
                        {
                            Button4.Enabled = true;
                            conError = false;
                            return;
                        }


                        server = ComboBox1.Text;

                        // Determinar el puerto al que conectar
                        if (server.ToLower().StartsWith("ssl"))
                        {
                            // The port and SSL are set from the server name alone. A name starting
                            // with "ssl" in any case gives 6697 with SSL; anything else gives 6667
                            // without. This replaces any port typed above.
                            irc.UseSsl = true;
                            port = 6697; // Puerto seguro
                        }
                        else
                        {
                            irc.UseSsl = false;
                            port = 6667; // Puerto predeterminado
                        }

                        if (string.IsNullOrEmpty(nick))
                        {
                            MessageBox.Show("Por favor, ingresa un nick antes de continuar.", "Campo requerido", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            Button4.Enabled = true;
                            conError = false;
                            return; // Salir del método para que el usuario pueda corregirlo
                        }

                        // Login is always given a string, never null, for the password.
                        if (pass == null)
                        {
                            pass = "";

                        }

                        // Realizar la conexión al servidor
                        // Solo habilitar la recodificación si no es chateamos.org
                        if (server.ToLower().Contains("chateamos.org"))
                        {
                            // The recode flag is set on every connect, so switching servers never
                            // inherits the previous setting.
                            irc.EnableUTF8Recode = false; // Evitar la recodificación UTF-8 para chateamos.org
                        }
                        else
                        {
                            irc.EnableUTF8Recode = true;  // Activar la recodificación UTF-8 para otros servidores
                        }
                        irc.Encoding = System.Text.Encoding.Default;
                        irc.Connect(server, port);
                        irc.Login(nick, "\u0002✨ Mini-CalreRel[2.5] ✨\u0002 • www.chat-client.example", 0, nick, pass);
                        // Listen keeps reading until the connection ends, so this call returns
                        // only after a disconnect, and events raised in the meantime arrive on
                        // this thread rather than the UI thread.
                        irc.Listen();


                    }
                    else
                    {
                        conError = true;
                    }
                    return;
                }
                catch (Exception ex)
                {
                    // A failed connect is logged to the status tab, then QUIT and the disconnect
                    // cleanup are attempted. Failures there are swallowed, so the UI still returns
                    // to the disconnected state when possible.
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    conError = true;
                    string timestamp = DateTime.Now.ToString("HH:mm");
                    AppendText(StatusTextBox, Constants.vbCrLf + timestamp + " - ⚠️ Error en la conexión. " + ex2.Message.ToString() + "\r\n", Color.Black, false, null, false, TabControl1);
                    RichTextBoxHelper.ScrollToEnd(StatusTextBox);
                    Button4.Enabled = true;
                    try
                    {
                        irc.WriteLine("QUIT :" + tituloquit, Priority.Critical);
                        OnDisconnected(this, new EventArgs());
                        TabControl1.SelectedIndex = 0;
                    }
                    catch (Exception ex3)
                    {
                        ProjectData.SetProjectError(ex3);
                        Exception ex4 = ex3;
                        ProjectData.ClearProjectError();
                    }

                    ProjectData.ClearProjectError();
                    return;
                }
            }

            if (Operators.CompareString(Button4.Text, "DESCONECTAR", true) == 0)
            {
                // conError is set before QUIT is sent.
                conError = true;
                irc.WriteLine("QUIT :" + tituloquit, Priority.Critical);
            }
        }
        private void OnConnecting(object sender, EventArgs e)
        {

            string timestamp = DateTime.Now.ToString("dd/MM/yyyy HH:mm");

            if (irc.UseSsl)
            {
                AppendText(StatusTextBox, "\r\n\r\n" + timestamp + " - ", Color.Black, false, null, false, TabControl1);
                DecodeAndDisplayColors("\u00030,3\u0002 Conectando al servidor...📡 ", StatusTextBox, null, TabControl1);
                DecodeAndDisplayColors("\u00030,3(Conxeión cifrada SSL)\r\n\r\n", StatusTextBox, null, TabControl1);
            }
            else
            {
                AppendText(StatusTextBox, "\r\n\r\n" + timestamp + " - ", Color.Black, false, null, false, TabControl1);
                DecodeAndDisplayColors("\u00030,3\u0002 Conectando al servidor...📡 \r\n\r\n", StatusTextBox, null, TabControl1);
            }
            // The network key and the ping timer are set up on every connect attempt.
            network = GetNetworkKey(server);
            TimerPing.Enabled = true;
            TimerPing.Start();

        }
        private void OnDisconnected(object sender, EventArgs e)
        {
            string timestamp = DateTime.Now.ToString("HH:mm");
            UpdateStatus("\r\n" + timestamp + " - 🔌 Desconectado del servidor.");
            Timer1.Enabled = false;
            Timer1.Stop();
            Text = string.Format("{0} Desconectado", appname);
            LabelLag.Visible = false;

            TimerPing.Stop();
            TimerPing.Enabled = false;
            CloseAllPrivates();
            // saveChannels runs while the channels are still open; CloseAllChannels comes after
            // it.
            saveChannels();

            CloseAllChannels();           // Cerrar todos los canales abiertos

            Button4.Text = "CONECTAR";
            myToolTip.SetToolTip(Button4, "Conectar al Servidor");
            Button4.Enabled = true;
            isChanInfo = false;
            getmaskzona = false;
            isConnected = false;
            isReg = "";
            verificacionMostrada = false;
            noChan = true;

            // Guardar las listas de IRCops antes de borrar
            SaveIRCopLists();

            SaveIgnoreLists();




            ToolStripDropDownButton1.Enabled = false;
            // Per-connection state is cleared so the next connection starts with no modes,
            // captures or nick audit data.
            channelModes.Clear();
            useDataMessage = false;
            First = false;
            One = true;
            conError = false;
            showchan = false;
            Inetdown = false;
            imReg = false;

            // Save Form size
            My.MySettingsProperty.Settings.Maxmin = MaxMin;
            My.MySettingsProperty.Settings.Save();
            ResetCapturas();  // Resetear todos las capturas.
            LabelLag.Visible = false;

            //Auditoria de nicks
            canalesFundador.Clear();
            canalesSucesor.Clear();
            canalesRegistro.Clear();
            nivelAutoOPPorCanal.Clear();
            clones.Clear();

            // Lista de formularios a excluir
            var formulariosExcluidos = new List<Form>();

            // Obtener la lista de formularios a cerrar (copiando el IEnumerable en una lista)
            var formulariosActivos = Application.OpenForms.Cast<Form>().ToList();

            // Iterar sobre la lista copiada para evitar modificar la colección original
            foreach (Form frm in formulariosActivos)
            {
                // Only the forms named listchan, frmtxtcolor and fonts are closed, matched without
                // regard to case.
                if (new string[] { "listchan", "frmtxtcolor", "fonts" }.Contains(frm.Name.ToLower()) && frm.Name.ToLower() != "mainform")
                {
                    if (frm.InvokeRequired)
                    {
                        frm.Invoke(new MethodInvoker(delegate () { frm.Close(); }));
                    }
                    else
                    {
                        frm.Close();
                    }
                }
            }

            TextBox1.Visible = false;
            StatusTextBox.Dock = DockStyle.None;
            StatusTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            StatusTextBox.Location = new Point(0, 0);
            // With TextBox1 hidden, the status box grows into its space: client height plus
            // TextBox1.Height minus 30.
            StatusTextBox.Size = new Size(TabPage1.ClientSize.Width, TabPage1.ClientSize.Height + TextBox1.Height - 30);

            RichTextBoxHelper.ScrollToEnd(StatusTextBox);
        }
        private void MostrarBanEnFormulario(string canal, string mascaraBan, string autor, string fecha)
        {
            // One banlist window is shared by all channels. Its title is rebuilt below with the
            // channel of each incoming entry.
            banlist frmBanList = Application.OpenForms.OfType<banlist>().FirstOrDefault();
            if (frmBanList == null)
            {
                frmBanList = new banlist();
                frmBanList.Name = "Banlist";
                frmBanList.Text = string.Format("Mini-CalreRel - Baneos de {0}" + "", canal);
                frmBanList.Show();
            }
            else
            {
                frmBanList.BringToFront();
            }

            // Agregar datos al ListView
            frmBanList.ListView1.BeginUpdate();
            // Crear el item y agregarlo manualmente
            var item = new ListViewItem(mascaraBan);
            item.SubItems.Add(autor);
            item.SubItems.Add(fecha);
            // Masks already listed are skipped, compared without regard to case, so a repeated ban
            // reply adds no row. The count in the title is still refreshed.
            if (!ExisteBan(frmBanList.ListView1, mascaraBan))
            {
                frmBanList.ListView1.Items.Add(item);
                AjustarColumna(frmBanList.ListView1);
                frmBanList.AjustarAnchoFormulario();
            }
            frmBanList.ListView1.EndUpdate();

            // Reconstruir el título con la cantidad de baneos recibidos en tiempo real
            string baseTitle = string.Format("Mini-CalreRel - Baneos de {0}", canal);
            // count reflects the rows in the list, not the number of replies received.
            count = frmBanList.ListView1.Items.Count;  // Cuenta el número de entradas en el ListView
            frmBanList.Text = string.Format("{0} [{1}]", baseTitle, count);  // Actualiza el título con el número actual de baneos

        }
        private bool ExisteBan(ListView listView, string mascaraBan)
        {
            foreach (ListViewItem item in listView.Items)
            {
                if (string.Compare(item.SubItems[0].Text, mascaraBan, true) == 0) // Índice 0 es la máscara
                {
                    return true;
                }
            }
            return false;
        }
        private void AjustarColumna(ListView lv)
        {
            // Verificar si hay columnas antes de continuar
            if (lv.Columns.Count == 0)
                return;

            // Ajustar columnas basadas en el contenido de cada fila
            for (int i = 0; i < lv.Columns.Count; i++)
            {
                // Medir el ancho del título de la columna
                int maxWidth = TextRenderer.MeasureText(lv.Columns[i].Text, lv.Font).Width;

                // Medir el ancho de cada fila de la columna, excepto la columna 1 si contiene una IP
                foreach (ListViewItem item in lv.Items)
                {
                    // Every item must have at least as many subitems as the list has columns. Ban
                    // rows have three: mask, author and date.
                    string itemText = item.SubItems[i].Text;

                    // No considerar el ancho de la columna 1 si contiene una IP
                    if (i == 1 && itemText.Contains("."))
                        continue;

                    int itemWidth = TextRenderer.MeasureText(itemText, lv.Font).Width;
                    maxWidth = Math.Max(maxWidth, itemWidth);
                }

                // Aplicar ancho basado en el contenido de la columna
                lv.Columns[i].Width = maxWidth + 10; // Añade un pequeño relleno
            }
        }

        private void ResetCapturas()
        {
            // Resetear captura ISON
            lisfound = false;
            lissucc = false;
            lisreg = false;
            isFundadorIniciado = false;
            isSucesorIniciado = false;
            isRegistroIniciado = false;


        }

        /// <summary>
        /// This polls joinname once a second on the UI context. After each set it fetches info for
        /// the first channel text box in TabPage1. The loop ends only when TabPage1 has no
        /// controls.
        /// </summary>
        private async void JoinFirstChannel()
        {
            while (true)
            {
                // Esperar hasta que joinname sea true
                while (!joinname)
                {
                    await Task.Delay(1000);  // 1000 milisegundos = 1 segundo
                }

                // Al llegar aquí, joinname es true
                joinname = false;

                if (TabPage1.Controls.Count > 0)
                {
                    foreach (Control control in TabPage1.Controls)
                    {
                        if (control is BufferedRichTextBox richBufferedTextBox)
                        {
                            string channelName = richBufferedTextBox.Tag.ToString();
                            await ReceiveChannelInfoAsync(channelName);
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }

        private void OnRawMessage(object sender, IrcEventArgs e)
        {
            // Invoke blocks the listener until the UI has processed the raw line, which keeps raw
            // lines in order.
            Invoke(new MethodInvoker(delegate () { OnRawMessageInvoke(this, e); }));
        }
        public void UpdateStatus(string message)
        {
            StatusTextBox.AppendText(message + "\r\n");
        }

        private void RichTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                BufferedRichTextBox richTextBox = (BufferedRichTextBox)sender;
                int index = richTextBox.GetCharIndexFromPosition(e.Location);

                if (index >= 0 && index < richTextBox.TextLength)
                {
                    // Obtiene el texto de la línea más cercana al cursor
                    int lineStart = richTextBox.Text.LastIndexOf(" ", index);
                    int lineEnd = richTextBox.Text.IndexOf(" ", index);

                    if (lineStart == -1) lineStart = 0;
                    if (lineEnd == -1) lineEnd = richTextBox.TextLength;

                    // Extrae el texto de la línea actual
                    string currentLine = richTextBox.Text.Substring(lineStart, lineEnd - lineStart).Trim();
                    // Obtener el canal activo correcto
                    string foundChannel = GetActiveChannel();

                    // Obtener la lista de usuarios del canal actual
                    var currentListBox = (BufferedListBox)channelListBoxes[foundChannel];

                    string clickedNick = currentLine.TrimEnd('.');
                    // Verificar si termina con "]" y eliminar si es el caso:
                    if (clickedNick.EndsWith("]"))
                    {
                        clickedNick = clickedNick.TrimEnd(']');
                    }

                    // Verificar si el texto subrayado corresponde a un nick en la channelListBox
                    if (IsCursorOnNick(index, richTextBox) || Enumerable.Cast<string>((IEnumerable)currentListBox.Items).Any((p => NickSinPrefijo(p) == clickedNick)))
                    {
                        // The isoutN/isonN pair changes the cursor only on transitions, not on
                        // every mouse move.
                        if (!isoutN)
                        {
                            richTextBox.Cursor = System.Windows.Forms.Cursors.Hand; // Texto subrayado
                            isoutN = true;
                            isonN = false;
                        }
                    }
                    else if (!isonN)
                    {
                        richTextBox.Cursor = Cursors.IBeam;    //texto normal;
                        isoutN = false;
                        isonN = true;
                    }
                }

                // PROCESO PARA VERIFICAR SI HAY UN CANAL SUBRAYADO
                if (IsCursorOnChan(index, richTextBox))
                {
                    if (!isoutC)
                    {
                        richTextBox.Cursor = Cursors.Hand;
                        isoutC = true;
                        isonC = false;
                    }
                }
                else if (!isonC)
                {
                    richTextBox.Cursor = Cursors.IBeam;
                    isoutC = false;
                    isonC = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as the active channel having no list box, is swallowed so
                // that mouse movement never raises an error.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
        }
    }
}
