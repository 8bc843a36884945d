using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Mini_CalreRel.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    [DesignerGenerated()]
    public partial class Form1 : Form
    {
        /// <summary>
        /// WM_SETREDRAW: a wParam of 0 stops the control from repainting and 1 turns repainting
        /// back on. BeginUpdate and EndUpdate send these two values.
        /// </summary>
        private const int WM_SETREDRAW = 0xB;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        private System.ComponentModel.IContainer components;
    
        private string titulo = "\u0003" + "8,1★\u0003" + "8,14☆\u0003" + "8,15★\u0003" + "8,0☆\u0003" + "8,15★\u0003" + "8,14☆\u0003" + "8,1★*** ● Mini-CalreRel 2.2 ***\u0003" + "8,1★\u0003" + "8,14☆\u0003" + "8,15★\u0003" + "8,0☆\u0003" + "8,15★\u0003" + "8,14☆\u0003" + "8,1★" + "\u000F";
        public string appname = "Mini-CalreRel 2.2 -";
        private string discmsg = "Desconectando...(Por favor espera)";
        private frmpass frmpass = new frmpass();
        public IrcClient irc;
        private List<string> canales = new List<string>();
        private Dictionary<string, string> channelTopics = new Dictionary<string, string>();
        private Dictionary<string, Color> tabColors = new Dictionary<string, Color>();
        private Dictionary<string, RichTextBox> channelRichTextBoxes = new Dictionary<string, RichTextBox>();
        private Dictionary<string, TextBox> channelTextBoxes = new Dictionary<string, TextBox>();
        public Dictionary<string, ListBox> channelListBoxes = new Dictionary<string, ListBox>();
        private Dictionary<string, TabPage> channelTabs = new Dictionary<string, TabPage>();
        public Dictionary<string, privado> privateChatForms = new Dictionary<string, privado>();
        private HashSet<string> shownReconnectMessage = new HashSet<string>();
        private TabPage clickedTab = null;
        public string isreg;
        public string channels;
        /// <summary>
        /// Each zoom step changes the factor by 0.05, so going from 1.0 to the 3.0 maximum takes 40
        /// steps, and going down to the 0.1 minimum takes 18 steps.
        /// </summary>
        private const float ZoomIncrement = 0.05f; // 5% de zoom por pulsación
        private const float MinZoomFactor = 0.1f; // Zoom mínimo permitido
        private const float MaxZoomFactor = 3.0f; // Zoom máximo permitido
        private float currentZoomFactor; // Factor de zoom actual
        private string lastSentMessage = string.Empty;
        private bool useDataMessage = false;
        private bool Inetdown = false;
        private bool isFirstTabHighlighted = false;
        private bool isDisconnecting = false;
        private bool isonC = false;
        private bool isoutC = false;
        private bool imreg = false;
        private bool isonN = false;
        private bool isoutN = false;
        private bool containsMinick = false;
        private bool imin = false;
        public bool privFocus = false;
        public int maxmin = 0;
        public bool turquesa = false;
        public bool blue = false;
        public bool dark = false;
        public bool gold = false;
        public Dictionary<string, bool> OP = new Dictionary<string, bool>();
        public Dictionary<string, bool> deOP = new Dictionary<string, bool>();
        public Dictionary<string, bool> Voice = new Dictionary<string, bool>();
        public Dictionary<string, bool> deVoice = new Dictionary<string, bool>();
        public bool f1 = false;
        private bool conError = true;
        private bool canj = false;
        private string server;
        private int port;
        public string tnewNick;
        private string newNick;
        public string joinBancanal;
        public string nick;
        private string pass;
        public bool First = false;
        public bool isConnected = false;
        private string mymask;
        private bool txtselected = false;

        public Form1()
        {
            // The handlers are attached before InitializeComponent, so they are in place before
            // the form first loads.
            Load += Form1_Load;
            Closing += Form1_Closing;
            KeyDown += Form1_KeyDown;
            Resize += Form1_Resize;
            InitializeComponent();
        }

        /// <summary>
        /// Stops painting so that a run of appends shows up as a single redraw. Every call must be
        /// paired with EndUpdate, or the box stays frozen on screen.
        /// </summary>
        private void BeginUpdate(RichTextBox rtb)
        {
            SendMessage(rtb.Handle, WM_SETREDRAW, (IntPtr)0, IntPtr.Zero);
        }

        /// <summary>
        /// Turns painting back on. The Refresh is needed because re-enabling redraw does not by
        /// itself repaint the changes made while it was off.
        /// </summary>
        private void EndUpdate(RichTextBox rtb)
        {
            SendMessage(rtb.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            rtb.Refresh();
        }

        private void irc_OnWhois(object sender, WhoEventArgs e)
        {
            // SmartIrc4net raises its events on the thread that runs Listen, so the handler
            // marshals to the UI thread. Invoke blocks that thread until the UI has run the
            // delegate.
            this.Invoke(new Action(() =>
            {
                // Verificar si el mensaje es para uno de los nicks los valores devueltos son el host y el caracter @ en gamesurge
                if (e == null)
                    return;
                string randomNick = e.Data.Nick;

                // Verificar si el usuario es un nick registrado
                string messageText = $"El usuario {randomNick} está registrado.";

                // Mostrar o procesar el mensaje según corresponda
                if (channelRichTextBoxes.TryGetValue(randomNick, out RichTextBox privateTextBox))
                {
                    // Verificar si hay un formulario privado abierto para ese nick
                    if (privateChatForms.TryGetValue(randomNick, out privado privForm) && !privForm.IsDisposed)
                    {
                        privForm.AppendText(messageText); // Mostrar el mensaje en ventana privada
                    }
                    else
                    {
                        // Si no hay formulario abierto, mostrar como notificación
                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");
                        AppendText(StatusTextBox, "\r\n" + formattedTime + " - " + messageText, System.Drawing.Color.Black, true);
                    }
                }
                else
                {
                    // Mostrar en la consola si no hay ventana privada
                    System.DateTime currentTime = System.DateTime.Now;
                    string formattedTime = currentTime.ToString("HH:mm");
                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - " + messageText, System.Drawing.Color.Black, true);
                }
            }));
        }

        private void TabControl1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Iterar sobre todos los tabs
                    for (int i = 0, loopTo = TabControl1.TabPages.Count - 1; i <= loopTo; i++)
                    {
                        // Finds the tab under the cursor; the break keeps only the first hit.
                        if (TabControl1.GetTabRect(i).Contains(e.Location))
                        {
                            // Guardar el tab que fue clickeado
                            clickedTab = TabControl1.TabPages[i];                          

                            // Si es el primer tab (StatusTextBox), ocultar el menú
                            if (i == 0)
                            {
                                // Para ocultar, se establece la opacidad a 0
                                ContextMenuStrip1.Opacity = 0;
                            }
                            else
                            {
                                ContextMenuStrip1.Opacity = 100;
                            }

                            // Mostrar el ContextMenuStrip en la ubicación del cursor
                            ContextMenuStrip1.Show(TabControl1, e.Location);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Ignorar cualquier error
            }
        }

        private void TabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                var graphics = e.Graphics;
                TabPage tabPage = TabControl1.TabPages[e.Index];
                Rectangle bounds = e.Bounds;

                string tabText = tabPage.Text;
                Color tabTextColor = SystemColors.ControlText;
                System.Drawing.Brush bColor = new SolidBrush(SystemColors.Control);

                // Determinar si la pestaña está seleccionada
                if (e.Index == TabControl1.SelectedIndex)
                {
                    bColor = new SolidBrush(SystemColors.InactiveCaption);
                }
                else
                {
                    bColor = new SolidBrush(SystemColors.ControlLight);
                    // The unread colour is applied only to tabs that are not selected. The
                    // selected tab is always drawn with the default text colour.
                    if (tabColors.ContainsKey(tabText))
                    {
                        tabTextColor = tabColors[tabText];
                    }
                }

                graphics.FillRectangle(bColor, e.Bounds);

                // Dibujar solo el nombre del tab
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;

                // When the text is wider than the tab, centring is dropped so the ellipsis trims
                // the end and the start of the name stays visible.
                if (TextRenderer.MeasureText(tabText, tabPage.Font).Width > bounds.Width)
                {
                    flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                }

                TextRenderer.DrawText(graphics, tabText, tabPage.Font, bounds, tabTextColor, flags);

                // The brush is disposed only on the normal path; an exception skips it.
                bColor.Dispose();
            }
            catch (Exception ex)
            {
                // Ignorar cualquier error
            }
        }


        // Método para resaltar la pestaña si hay mensajes nuevos en otros canales
        private void HighlightTab(string channel)
        {
            try
            {
                // Verificar si la pestaña del canal existe
                if (channelTabs.ContainsKey(channel))
                {
                    var tabPage = channelTabs[channel];

                    // Si la pestaña no está seleccionada, resaltarla
                    if (TabControl1.SelectedTab == null || !TabControl1.SelectedTab.Text.Equals(channel, StringComparison.OrdinalIgnoreCase))
                    {
                        // The colour is keyed by the tab's Text, the same key DrawItem looks up,
                        // not by the channel dictionary key.
                        tabColors[tabPage.Text] = Color.Red;
                    }
                }

                // Verificar si el mensaje es en la primera pestaña (status)
                var firstTab = TabControl1.TabPages[0];
                // The status tab at index 0 is marked only when the argument equals its text,
                // ignoring case.
                if (firstTab != null && firstTab.Text.Equals(channel, StringComparison.OrdinalIgnoreCase))
                {
                    tabColors[firstTab.Text] = Color.Red;
                }

                // Invalidate forces DrawItem to run again so the new colour shows.
                TabControl1.Invalidate(); // Redibujar las pestañas
            }
            catch (Exception ex)
            {
                // Ignorar cualquier error
            }
        }

        private void MeAction(object sender, IrcEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (e == null)
                    return;
                string canal = e.Data.Channel;
                string nick = e.Data.Nick;
                string action = e.Data.Message;

                // Obtener el color del usuario que hizo la acción
                Color userColor;

                // Si el nick es el tuyo (f1 es true), usamos tu color
                if (f1 == true)
                {
                    userColor = GetUserColor();  // Llama a la función para obtener tu color

                    // Después de usar tu color, restablecemos f1 a false para las siguientes acciones
                    f1 = false;
                }
                else
                {
                    // Si no es tu nick, asignamos el color negro
                    userColor = Color.Black;  // O el color que desees por defecto para otros usuarios
                }

                // Verificar si el mensaje es en el canal de estado (StatusTextBox) o en los canales
                if ((canal.StartsWith("#") || canal.StartsWith("~")) && channelRichTextBoxes.TryGetValue(canal, out RichTextBox rtb))
                {
                    // Mostrar la acción en el canal
                    System.DateTime nowTime = System.DateTime.Now;
                    string time = nowTime.ToString("HH:mm");
                    AppendText(rtb, "\r\n" + time + " - * **** " + nick + " " + action + " **** *", userColor, true);

                    // Resaltar la pestaña si es necesario
                    if (rtb != StatusTextBox)
                    {
                        HighlightTab(canal);
                    }
                }
                else
                {
                    // Si es un mensaje para el canal de estado o algún nick no relacionado con canal
                    if (StatusTextBox != null && canal.StartsWith("Status"))
                    {
                        System.DateTime nowTime = System.DateTime.Now;
                        string time = nowTime.ToString("HH:mm");
                        AppendText(StatusTextBox, "\r\n" + time + " - * **** " + nick + " " + action + " **** *", userColor, true);

                        // Resaltar la pestaña si no estamos viendo el canal de estado
                        if (TabControl1.SelectedTab != null && !TabControl1.SelectedTab.Text.Equals(StatusTextBox.Text, StringComparison.OrdinalIgnoreCase))
                        {
                            HighlightTab(StatusTextBox.Text);
                        }
                    }
                }
            }));
        }




        /// <summary>
        /// Tries an ICMP ping first, then an HTTPS request with a 5-second timeout. Only
        /// PingException and WebException are caught; any other exception reaches the caller.
        /// </summary>
        public bool IsConnectedToInternet()
        {
            try
            {
                // Primera opción: Ping a Google
                using (Ping ping = new Ping())
                {
                    // A ping that completes without Success falls through to the HTTP check
                    // instead of returning false.
                    if (ping.Send("8.8.8.8").Status == IPStatus.Success)
                    {
                        return true; // Si el ping es exitoso, estamos conectados
                    }
                }
            }
            catch (PingException ex)
            {
                // El ping falló, intentamos la segunda opción
            }

            try
            {
                // Segunda opción: Intentar acceder a la página de google.com
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://www.google.com");
                request.Timeout = 5000; // Establece un tiempo de espera de 5 segundos
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Any status other than 200 counts as offline; a redirect that is followed and
                    // ends in 200 counts as online.
                    return response.StatusCode == HttpStatusCode.OK; // Si la respuesta es 200 OK, estamos conectados
                }
            }
            catch (WebException ex)
            {
                // Si ocurre un error al acceder a Google, asumimos que no estamos conectados
                return false;
            }
        }



        private void Form1_Load(object sender, EventArgs e)
        {
            // The minimum width is locked to the width the form has at load, and the minimum
            // height is 200.
            MinimumSize = new System.Drawing.Size(Width, 200);

            // Usar el último servidor seleccionado como predeterminado
            ComboBox1.Text = Mini_CalreRel.My.MySettingsProperty.Settings.IRCServer;

            // Aplicar color y color de texto predeterminado en una sola línea
            string Color = Mini_CalreRel.My.MySettingsProperty.Settings.Color;

            // The stored colour name is matched ignoring case. An unknown or empty name leaves the
            // default colours.
            if (string.Equals(Color, "blue", StringComparison.OrdinalIgnoreCase))
            {
                // Cambia los chats privados al color preferido
                PictureBox2_Click(sender, e);
            }
            else if (string.Equals(Color, "gold", StringComparison.OrdinalIgnoreCase))
            {
                // Cambia los chats privados al color preferido
                PictureBox3_Click(sender, e);

            }
            else if (string.Equals(Color, "turquesa", StringComparison.OrdinalIgnoreCase))
            {
                // Cambia los chats privados al color preferido
                PictureBox4_Click(sender, e);
            }

            // Para el color negro
            else if (string.Equals(Color, "dark", StringComparison.OrdinalIgnoreCase))
            {
                // Cambia los chats privados al color preferido
                PictureBox1_Click(sender, e);
            }

            // Mostrar Título
            DecodeAndDisplayColors("\r\n\r\n" + titulo + "\r\n", StatusTextBox);

            // Inicializar eventos del servidor IRC
            irc = new IrcClient();
            irc.OnConnected += OnConnected;
            irc.OnDisconnected += OnDisconnected;
            irc.OnRawMessage += OnRawMessage;
            irc.OnChannelMessage += OnChannelMessage;
            irc.OnQueryMessage += OnQueryMessage;
            irc.OnNames += OnNames;
            irc.OnJoin += OnJoin;
            irc.OnPart += OnPart;
            irc.OnQuit += OnQuit;
            irc.OnTopic += OnTopic;
            irc.OnNickChange += OnNick;
            irc.OnOp += OnOp;
            irc.OnDeop += OnDEOp;
            irc.OnVoice += OnVoice;
            irc.OnDevoice += OnDEVoice;
            irc.OnKick += OnKick;
            irc.OnBan += OnBan;
            irc.OnChannelAction += MeAction; // Acción del usuario en canal
            irc.OnInvite += OnInvite; // Invitación
            irc.OnWho += irc_OnWhois;
            irc.OnUnban += irc_Onunban;

            // Configurar eventos del formulario
            FormClosing += Form1_Closing;

            // Establecer la opción de maximización/minimización
            maxmin = Mini_CalreRel.My.MySettingsProperty.Settings.Maxmin;

            // Restaurar configuración de zoom inicial
            AjustarZoomInicial();

            // Focus
            Button4.Select();
        }

      

        private void OnInvite(object sender, InviteEventArgs e)
        {               
                string canal = e.Data.Channel;
                DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");

                AppendText(StatusTextBox, string.Format("{0}{1} - El usuario ", "\r\n", formattedTime), System.Drawing.Color.Black, false);
                AppendText(StatusTextBox, e.Who, System.Drawing.Color.Black, true);
                AppendText(StatusTextBox, " te ha invitado al canal ", System.Drawing.Color.Black, false);
                AppendText(StatusTextBox, canal, System.Drawing.Color.Black, true);
                AppendText(StatusTextBox, " (Doble click para entrar)\r\n", System.Drawing.Color.Black, false);
                // Switches to the status tab so the invite line, which says to double-click to
                // join, is in view.
                TabControl1.SelectedIndex = 0;
            
        }

        private void irc_Onunban(object sender, UnbanEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                string canal = e.Channel;
                string baneador = e.Who;
                string banned = e.Hostmask;

                // The unban mask is compared with the user's own nick ignoring case. Only an exact
                // match is skipped; a full nick!user@host mask never equals a bare nick.
                if (banned.Equals(nick, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Obtener la hora actual
                DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");
                string channelNick = canal + "NICKS";

                string unbanMessage = $"\r\n{formattedTime} -  El usuario {baneador} ha desbaneado a {banned}";

                // Si el canal está abierto, buscar el RichTextBox correspondiente y añadir el mensaje
                RichTextBox targetRichTextBox = null;

                // Lookup order: the open channel tab first, then a private window keyed by the
                // channel name, then the status tab.
                if (channelRichTextBoxes.TryGetValue(canal, out targetRichTextBox))
                {
                    AppendText(targetRichTextBox, unbanMessage, System.Drawing.Color.Black, true);
                    // Resaltar la pestaña si es un canal
                    HighlightTab(canal);
                }
                // Si el nick es un privado abierto, mostrar el mensaje en la ventana privada
                else if (privateChatForms.TryGetValue(canal, out privado privForm) && !privForm.IsDisposed)
                {
                    privForm.AppendText(unbanMessage); // Mostrar el mensaje en ventana privada
                }
                else
                {
                    // Si el mensaje es para el canal de estado (para cualquier cosa que no sea un canal, por ejemplo, mensajes privados)
                    System.DateTime statusTime = System.DateTime.Now;
                    string statusFormattedTime = statusTime.ToString("HH:mm");

                    // Escribir en el canal de estado
                    AppendText(StatusTextBox, "\r\n" + statusFormattedTime + " - " + unbanMessage, System.Drawing.Color.Black, true);
                }  
            }));
        }

        private void OnKick(object sender, KickEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                string channel = e.Data.Channel;
                string nick = e.Whom;
                string who = e.Who;
                string reason = e.KickReason;

                // A kick of the user's own nick is reported only in the status tab and returns
                // early, so the channel's nick list and topic are left untouched.
                if (nick.Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                {
                    System.DateTime currentTime = System.DateTime.Now;
                    string formattedTime = currentTime.ToString("HH:mm");

                    if (string.IsNullOrWhiteSpace(e.KickReason))
                    {
                        AppendText(StatusTextBox, "\r\n" + formattedTime + " - ", System.Drawing.Color.Black, false);
                        AppendText(StatusTextBox, who, System.Drawing.Color.Maroon, true);
                        AppendText(StatusTextBox, " te ha expulsado del canal, por favor espera", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, "\r\n", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, channel, System.Drawing.Color.DarkMagenta, true);
                        AppendText(StatusTextBox, " La paciencia es la madre de la ciencia", System.Drawing.Color.Maroon, false);
                    }
                    else
                    {
                        AppendText(StatusTextBox, "\r\n" + formattedTime + " - ", System.Drawing.Color.Black, false);
                        AppendText(StatusTextBox, who, System.Drawing.Color.Maroon, true);
                        AppendText(StatusTextBox, " te ha expulsado del canal ", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, channel, System.Drawing.Color.DarkMagenta, true);
                        AppendText(StatusTextBox, ", por favor espera", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, "\r\n", System.Drawing.Color.Maroon, false);
                        AppendText(StatusTextBox, "Razón: " + reason, System.Drawing.Color.Maroon, true);
                        AppendText(StatusTextBox, " La paciencia es la madre de la ciencia", System.Drawing.Color.Maroon, false);
                    }

                    irc.RfcJoin("|" + channel);

                    return;
                }

                // Verifica si hay canales disponibles en channelRichTextBoxes
                if (channelRichTextBoxes.Count > 0)
                {
                    // Si el canal está registrado en channelRichTextBoxes
                    if (channelRichTextBoxes.TryGetValue(channel, out var channelRtb))
                    {
                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        if (string.IsNullOrWhiteSpace(e.KickReason))
                        {
                            AppendText(channelRtb, "\r\n" + formattedTime + " -  *** ", System.Drawing.Color.Black, false);
                            AppendText(channelRtb, who, System.Drawing.Color.Maroon, true);
                            AppendText(channelRtb, " expulsó a ", System.Drawing.Color.Maroon, false);
                            AppendText(channelRtb, nick, System.Drawing.Color.DarkMagenta, true);
                            AppendText(channelRtb, " ***", System.Drawing.Color.Maroon, false);
                        }
                        else
                        {
                            AppendText(channelRtb, "\r\n" + formattedTime + " -  *** ", System.Drawing.Color.Black, false);
                            AppendText(channelRtb, who, System.Drawing.Color.Maroon, true);
                            AppendText(channelRtb, " expulsó a ", System.Drawing.Color.Maroon, false);
                            AppendText(channelRtb, nick, System.Drawing.Color.DarkMagenta, true);
                            AppendText(channelRtb, " (" + reason + ") ***", System.Drawing.Color.Maroon, false);
                        }

                        // Resaltar la pestaña si es un canal
                        HighlightTab(channel);

                        // Eliminar el nick del ListBox del canal correspondiente
                        if (channelListBoxes.TryGetValue(channel, out ListBox lstbx))
                        {
                            // Removes only the first entry whose trimmed text equals the nick
                            // exactly, case included. An entry shown with a prefix, such as
                            // "@nick", does not match and stays in the list.
                            for (int i = 0; i < lstbx.Items.Count; i++)
                            {
                                if (lstbx.Items[i].ToString().Trim() == nick)
                                {
                                    lstbx.Items.RemoveAt(i);
                                    System.Diagnostics.Debug.WriteLine("Canal: " + nick + " Eliminado de " + channel);
                                    break; // Salir del bucle cuando se haya encontrado y eliminado el nick
                                }
                            }
                            lstbx.Invalidate(); // Redibujar el ListBox para reflejar los cambios
                        }

                        // Limpiar el topic del usuario expulsado si existe
                        if (channelTopics.ContainsKey(nick))
                        {
                            channelTopics.Remove(nick); // Eliminamos el topic del diccionario
                        }
                    }
                }
                else
                {
                    // Si no tienes ningún canal disponible, puedes manejar el mensaje de forma alternativa
                    System.DateTime currentTime = System.DateTime.Now;
                    string formattedTime = currentTime.ToString("HH:mm");
                    AppendText(StatusTextBox, "\r\n" + formattedTime + " - " + nick + " ha sido expulsado del canal " + channel + " por " + who, System.Drawing.Color.Black, true);
                }
            }));
        }

        private void OnBan(object sender, BanEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                string canal = e.Channel;
                string nick = e.Hostmask;
                string who = e.Who;

                if (nick.Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Obtener la hora actual
                DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");
                string channelNick = canal + "NICKS";

                string banMessage = $"\r\n{formattedTime} -  *** El usuario {nick} ha sido baneado por {who}";

                // Si el canal está abierto, buscar el RichTextBox correspondiente y añadir el mensaje
                RichTextBox targetRichTextBox = null;

                if (channelRichTextBoxes.TryGetValue(canal, out targetRichTextBox))
                {
                    AppendText(targetRichTextBox, banMessage, System.Drawing.Color.Black, true);
                    // Resaltar la pestaña si es un canal
                    HighlightTab(canal);
                }
                // Si el nick es un privado abierto, mostrar el mensaje en la ventana privada
                else if (privateChatForms.TryGetValue(nick, out privado privForm) && !privForm.IsDisposed)
                {
                    privForm.AppendText(banMessage); // Mostrar el mensaje en ventana privada
                }
                else
                {
                    // Si el mensaje es para el canal de estado (para cualquier cosa que no sea un canal, por ejemplo, mensajes privados)
                    DateTime statusTime = System.DateTime.Now;
                    string statusFormattedTime = statusTime.ToString("HH:mm");

                    // Escribir en el canal de estado
                    AppendText(StatusTextBox, "\r\n" + statusFormattedTime + " - " + banMessage, System.Drawing.Color.Black, true);
                }
            }));
        }

        /// <summary>
        /// Seeds the per-channel flags with false, so later reads by key do not throw
        /// KeyNotFoundException.
        /// </summary>
        private void InicializarCanal(string canal)
        {
            if (!OP.ContainsKey(canal))
                OP[canal] = false;

            if (!deOP.ContainsKey(canal))
                deOP[canal] = false;

            if (!Voice.ContainsKey(canal))
                Voice[canal] = false;

            if (!OP.ContainsKey(canal))
                deVoice[canal] = false;
        }

        private void OnOp(object sender, IrcEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (e == null)
                    return;
                string canal = e.Data.Channel;
                // The raw MODE line is read by position: index 3 is taken as the mode string and
                // 4 as the target nick; the setter is the message source. A line with fewer than
                // five tokens throws inside the Invoke.
                var mode = e.Data.RawMessageArray[3];
                var who = e.Data.Nick;
                var user = e.Data.RawMessageArray[4];

                // Inicializar los diccionarios del canal
                InicializarCanal(canal);

                // Verificar si el mensaje es para uno de los nicks privados
                if (privateChatForms.TryGetValue(user, out privado privForm) && !privForm.IsDisposed)
                {
                    // Si el nick existe en un formulario de chat privado, mostrar el mensaje en ese formulario
                    if (mode == "+o" && user.Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                    {
                        // Gaining +o sets OP and clears both deOP and deVoice for the channel, so
                        // a later mode change starts from a known state.
                        OP[canal] = true;
                        deOP[canal] = false;
                        deVoice[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText("\r\n" + formattedTime + " - Ahora tienes OP en " + canal + " por " + who);
                    }
                    else if (mode == "-o")
                    {
                        OP[canal] = false;
                        deOP[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText("\r\n" + formattedTime + " - Acabas de perder OP en " + canal + " por " + who);
                    }
                }
                else
                {
                    // Si el nick no está abierto en un formulario privado, manejarlo en el canal correspondiente
                    if (mode == "+o" && user.Equals(this.nick, StringComparison.OrdinalIgnoreCase))
                    {
                        OP[canal] = true;
                        deOP[canal] = false;
                        deVoice[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb3) && rtb3 != null)
                        {
                            AppendText(rtb3, string.Format("{0}{1} - Ahora tienes OP por ", "\r\n", formattedTime), System.Drawing.Color.Black, false);
                            AppendText(rtb3, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            AppendText(StatusTextBox, string.Format("{0}{1} - Ahora tienes OP por ", "\r\n", formattedTime), System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                    else if (mode == "-o")
                    {
                        OP[canal] = false;
                        deOP[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb3) && rtb3 != null)
                        {
                            AppendText(rtb3, string.Format("{0}{1} - Acabas de perder OP por ", "\r\n", formattedTime), System.Drawing.Color.Black, false);
                            AppendText(rtb3, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            AppendText(StatusTextBox, string.Format("{0}{1} - Acabas de perder OP por ", "\r\n", formattedTime), System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                }
            }));
        }

        private void OnDEOp(object sender, IrcEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (e == null)
                    return;
                string canal = e.Data.Channel;
                var mode = e.Data.RawMessageArray[3];
                var who = e.Data.Nick;
                var user = e.Data.RawMessageArray[4];

                // Inicializar los diccionarios del canal
                InicializarCanal(canal);

                // Verificar si el usuario existe en una ventana privada
                if (privateChatForms.TryGetValue(user, out privado privForm) && !privForm.IsDisposed)
                {
                    // Mostrar el mensaje en el formulario privado correspondiente
                    if (mode == "+o")
                    {
                        OP[canal] = true;
                        deOP[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText($"\r\n{formattedTime} - {who} te ha quitado OP en {canal}");
                    }
                    else if (mode == "-o")
                    {
                        OP[canal] = false;
                        deOP[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText($"\r\n{formattedTime} - {who} te ha quitado OP en {canal}");
                    }
                }
                else
                {
                    // Manejar el mensaje en el canal correspondiente si no está en privado
                    if (mode == "+o")
                    {
                        OP[canal] = true;
                        deOP[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb2) && rtb2 != null)
                        {
                            // Si el canal está disponible, escribir en el canal
                            AppendText(rtb2, $"\r\n{formattedTime} - *** {user} te ha quitado OP por ", System.Drawing.Color.Maroon, false);
                            AppendText(rtb2, who, System.Drawing.Color.Maroon, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            // Si no hay canal disponible, escribir en el canal de estado
                            AppendText(StatusTextBox, $"\r\n{formattedTime} - {user} te ha quitado OP por ", System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                    else if (mode == "-o")
                    {
                        OP[canal] = false;
                        deOP[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb2) && rtb2 != null)
                        {
                            // Si el canal está disponible, escribir en el canal
                            AppendText(rtb2, $"\r\n{formattedTime} - {user} te ha quitado OP por ", System.Drawing.Color.Black, false);
                            AppendText(rtb2, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            // Si no hay canal disponible, escribir en el canal de estado
                            AppendText(StatusTextBox, $"\r\n{formattedTime} - {user} te ha quitado OP por ", System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                }
            }));
        }

        private void OnVoice(object sender, IrcEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (e == null)
                    return;
                string canal = e.Data.Channel;
                var mode = e.Data.RawMessageArray[3];
                var who = e.Data.Nick;
                var user = e.Data.RawMessageArray[4];

                // Inicializar los diccionarios del canal
                InicializarCanal(canal);

                // Verificar si el usuario existe en una ventana privada
                if (privateChatForms.TryGetValue(user, out privado privForm) && !privForm.IsDisposed)
                {
                    // Mostrar el mensaje en el formulario privado correspondiente
                    if (mode == "+v")
                    {
                        Voice[canal] = true;
                        deVoice[canal] = false;
                        deOP[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText($"\r\n{formattedTime} - Ahora tienes Voz en {canal} por {who}");
                    }
                    else if (mode == "-v")
                    {
                        Voice[canal] = false;
                        deVoice[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText($"\r\n{formattedTime} - Acabas de perder Voz en {canal} por {who}");
                    }
                }
                else
                {
                    // Manejar el mensaje en el canal correspondiente si no está en privado
                    if (mode == "+v")
                    {
                        Voice[canal] = true;
                        deVoice[canal] = false;
                        deOP[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb2) && rtb2 != null)
                        {
                            // Si el canal está disponible, escribir en el canal
                            AppendText(rtb2, $"\r\n{formattedTime} - Ahora tienes Voz por ", System.Drawing.Color.Black, false);
                            AppendText(rtb2, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            // Si no hay canal disponible, escribir en el canal de estado
                            AppendText(StatusTextBox, $"\r\n{formattedTime} - Ahora tienes Voz por ", System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                    else if (mode == "-v")
                    {
                        Voice[canal] = false;
                        deVoice[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb2) && rtb2 != null)
                        {
                            // Si el canal está disponible, escribir en el canal
                            AppendText(rtb2, $"\r\n{formattedTime} - Acabas de perder Voz por ", System.Drawing.Color.Black, false);
                            AppendText(rtb2, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            // Si no hay canal disponible, escribir en el canal de estado
                            AppendText(StatusTextBox, $"\r\n{formattedTime} - Acabas de perder Voz por ", System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                }
            }));
        }

        private void OnDEVoice(object sender, IrcEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (e == null)
                    return;
                string canal = e.Data.Channel;
                var mode = e.Data.RawMessageArray[3];
                var who = e.Data.Nick;
                var user = e.Data.RawMessageArray[4];

                // Inicializar los diccionarios del canal
                InicializarCanal(canal);

                // Verificar si el usuario existe en una ventana privada
                if (privateChatForms.TryGetValue(user, out privado privForm) && !privForm.IsDisposed)
                {
                    // Mostrar el mensaje en el formulario privado correspondiente
                    if (mode == "+v")
                    {
                        Voice[canal] = true;
                        deVoice[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText($"\r\n{formattedTime} - {who} te ha quitado Voz en {canal}");
                    }
                    else if (mode == "-v")
                    {
                        Voice[canal] = false;
                        deVoice[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        privForm.AppendText($"\r\n{formattedTime} - {who} te ha quitado Voz en {canal}");
                    }
                }
                else
                {
                    // Manejar el mensaje en el canal correspondiente si no está en privado
                    if (mode == "+v")
                    {
                        Voice[canal] = true;
                        deVoice[canal] = false;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb2) && rtb2 != null)
                        {
                            // Si el canal está disponible, escribir en el canal
                            AppendText(rtb2, $"\r\n{formattedTime} - {user} te ha quitado Voz por ", System.Drawing.Color.Black, false);
                            AppendText(rtb2, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            // Si no hay canal disponible, escribir en el canal de estado
                            AppendText(StatusTextBox, $"\r\n{formattedTime} - {user} te ha quitado Voz por ", System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                    else if (mode == "-v")
                    {
                        Voice[canal] = false;
                        deVoice[canal] = true;

                        System.DateTime currentTime = System.DateTime.Now;
                        string formattedTime = currentTime.ToString("HH:mm");

                        // Verificar si channelRichTextBoxes está disponible
                        if (channelRichTextBoxes.TryGetValue(canal ?? "", out RichTextBox rtb2) && rtb2 != null)
                        {
                            // Si el canal está disponible, escribir en el canal
                            AppendText(rtb2, $"\r\n{formattedTime} - {user} te ha quitado Voz por ", System.Drawing.Color.Black, false);
                            AppendText(rtb2, who, System.Drawing.Color.Black, true);
                            // Resaltar la pestaña si es un canal
                            HighlightTab(canal);
                        }
                        else
                        {
                            // Si no hay canal disponible, escribir en el canal de estado
                            AppendText(StatusTextBox, $"\r\n{formattedTime} - {user} te ha quitado Voz por ", System.Drawing.Color.Black, false);
                            AppendText(StatusTextBox, who, System.Drawing.Color.Black, true);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Maps IRC colour codes 0 to 15 to display colours; any other number falls back to Black.
        /// For example, code 4 gives Crimson and code 12 gives RoyalBlue.
        /// </summary>
        public Color GetIRCColor(int colorCode)
        {
            switch (colorCode)
            {
                case 0:
                    return Color.White;
                case 1:
                    return Color.Black;
                case 2:
                    return Color.MidnightBlue;
                case 3:
                    return Color.Green;
                case 4:
                    return Color.Crimson;
                case 5:
                    return Color.Maroon;
                case 6:
                    return Color.Purple;
                case 7:
                    return Color.Orange;
                case 8:
                    return Color.Yellow;
                case 9:
                    return Color.Lime;
                case 10:
                    return Color.Teal;
                case 11:
                    return Color.Aqua;
                case 12:
                    return Color.RoyalBlue;
                case 13:
                    return Color.Magenta;
                case 14:
                    return Color.Gray;
                case 15:
                    return Color.LightGray;
                default:
                    return Color.Black;
            }
        }

        private void OnQueryMessage(object sender, IrcEventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (e == null)
                    return;
                string nick = e.Data.Nick;
                string canal = e.Data.Channel;
                string message = e.Data.Message.Trim();

                string channelNick = canal + "NICKS";

                // Messages with no nick are dropped before any window is touched.
                if (string.IsNullOrEmpty(nick))
                    return;

                // Verificar si el nick es el propio usuario
                bool comparision = false;
                // The length test is only a shortcut. Nicks of equal length are then compared
                // ignoring case, so "Foo" and "foo" count as the user's own nick.
                if (nick.Trim().Length == this.nick.Trim().Length)
                {
                    comparision = nick.Trim().Equals(this.nick.Trim(), StringComparison.OrdinalIgnoreCase);
                }

                // Si el nick es el propio usuario, usar el nick propio
                if (comparision == true)
                {
                    // Replaces the incoming spelling with the stored one, so the private-window
                    // lookup below uses the same key the window was opened under.
                    nick = this.nick;
                    tnewNick = this.nick;
                }

                // Mostrar el mensaje en el formulario de ventana privada si está abierto
                if (privateChatForms.TryGetValue(nick, out privado privForm) && !privForm.IsDisposed)
                {
                    privForm.AppendText($"\r\n{message}", privForm.privColor); // Mostrar el mensaje en la ventana privada
                }
                else
                {
                    // Mostrar el mensaje en el canal de estado si no hay formulario privado abierto
                    AppendText(StatusTextBox, $"\r\n{nick}: {message}", GetColorFromNick(nick), true);
                }
            }));
        }

        /// <summary>
        /// Returns the first value in the dictionary's enumeration order, or null when no channel
        /// box exists.
        /// </summary>
        public RichTextBox FirstmessageRichTextBox
        {
            get
            {
                try
                {
                    // Verifica si el diccionario no está vacío y obtiene el primer RichTextBox
                    if (channelRichTextBoxes.Values.Any())
                    {
                        return channelRichTextBoxes.Values.First();
                    }
                    else
                    {
                        return null;  // Si no hay RichTextBox, devuelve null
                    }
                }
                catch (Exception ex)
                {
                    // Ignorar cualquier error
                }

                // Retorna null si no se encuentra un RichTextBox válido
                return null;
            }
        }

        private void ConnectToIrc()
        {
            // The button caption selects connect or disconnect, compared ignoring case. Any other
            // caption does nothing.
            if (Button4.Text.Equals("CONECTAR", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // When Inetdown is set the method returns without any message and leaves the
                    // button as it is.
                    if (!Inetdown)
                    {
                        conError = false;
                        Button4.Enabled = false;

                        // InputBox returns an empty string on Cancel, so a cancel and a blank
                        // entry take the same path.
                        nick = Microsoft.VisualBasic.Interaction.InputBox("Ingresa tu nick:", "Ingresar nick", Mini_CalreRel.My.MySettingsProperty.Settings.FirstNick, -1, -1);

                        // Si el usuario decide cancelar el InputBox
                        if (string.IsNullOrWhiteSpace(nick))
                        {
                            MessageBox.Show("Debes ingresar un nick.", "Operación cancelada", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            Button4.Enabled = true;
                            conError = true;
                            return;
                        }

                        // The nick is trimmed once here; later comparisons with this.nick rely on
                        // it having no surrounding spaces.
                        nick = nick.Trim();

                        // Mostrar el formulario para la contraseña
                        frmpass.ShowDialog();
                        string pass = frmpass.password;

                        // Reads the combo text through Invoke when called off the UI thread.
                        if (ComboBox1.InvokeRequired)
                            ComboBox1.Invoke(new Action(() => { server = ComboBox1.Text; }));
                        else
                            server = ComboBox1.Text;

                        // Only this host gets SSL on port 6697; every other server uses plain text
                        // on 6667.
                        if (ComboBox1.Text.Equals("ssl.chathispano.com", StringComparison.OrdinalIgnoreCase))
                        {
                            irc.UseSsl = true;
                            port = 6697;
                        }
                        else
                        {
                            irc.UseSsl = false;
                            port = 6667;
                        }

                        // Establecer la codificación para mostrar carácteres especiales
                        irc.Encoding = System.Text.Encoding.Default; // Codificación para caracteres especiales
                        irc.EnableUTF8Recode = true;

                        // Conectar al servidor con el nick indicado
                        irc.Connect(server, port);
                        irc.Login(nick, nick, 0, nick, pass);
                        // Listen keeps reading from the server on the calling thread until the
                        // connection ends. That is why every IRC handler must reach the controls
                        // through Invoke.
                        irc.Listen();
                    }
                    return;
                }
                catch (Exception ex)
                {
                    // Manejar errores de conexión
                    Interaction.MsgBox("Error en la conexión.", MsgBoxStyle.OkOnly);
                    Button4.Enabled = true;
                    conError = true;

                    // After a failed connect, a disconnect is attempted only if the client had
                    // already reported a connection.
                    if (isConnected)
                    {
                        DisconnectFromIrc();
                    }
                }
            }
            else if (Button4.Text.Equals("DESCONECTAR", StringComparison.OrdinalIgnoreCase))
            {
                DisconnectFromIrc();
            }
        }

        private void DisconnectFromIrc()
        {
            try
            {
                System.DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");
                UpdateStatus("\r\n" + formattedTime + " - " + discmsg);

                if (isConnected)
                {
                    // Sends QUIT with the title as the quit message before closing the socket.
                    // When not connected, only the status line is written.
                    irc.RfcQuit(titulo);
                    irc.Disconnect();
                }
            }
            catch (Exception ex)
            {
                // Manejar errores de desconexión
                System.DateTime currentTime = System.DateTime.Now;
                string formattedTime = currentTime.ToString("HH:mm");

                UpdateStatus("\r\n" + formattedTime + " - " + "Error al desconectar: " + ex.Message);
            }
        }

        private void OnConnected(object sender, EventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                try
                {
                    System.DateTime currentTime = System.DateTime.Now;
                    // Only the connection notice carries the date; other lines show just HH:mm.
                    string formattedTime = currentTime.ToString("dd/MM/yyyy HH:mm");

                    if (irc.UseSsl == true)
                    {
                        AppendText(StatusTextBox, "\r\n\r\n" + formattedTime + " - ", System.Drawing.Color.Black, false);
                        DecodeAndDisplayColors("\u00030,3" + "\u0002" + " Conectando al servidor...", StatusTextBox);
                        DecodeAndDisplayColors("\u00030,3" + "(Conxeión cifrada SSL)" + "\r\n\r\n", StatusTextBox);
                    }
                    else
                    {
                        AppendText(StatusTextBox, "\r\n\r\n" + formattedTime + " - ", System.Drawing.Color.Black, false);
                        DecodeAndDisplayColors("\u00030,3" + "\u0002" + " Conectando al servidor..." + "\r\n\r\n", StatusTextBox);
                    }
                }
                catch (Exception ex)
                {
                    // Ignorar cualquier error
                }
            }));
        }
    }
}
