using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Mini_CalreRel.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Meebey.SmartIrc4net;
namespace Mini_CalreRel
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class Form1 : System.Windows.Forms.Form
	{
		private string titulo;
		public string appname;
		private string discmsg;
		public IrcClient irc;
		private string server;
		private int port;
		private Dictionary<string, string> channelTopics;
		private Dictionary<string, Color> tabColors;
		public Dictionary<string, RichTextBox> channelRichTextBoxes;
		private Dictionary<string, TextBox> channelTextBoxes;
		public Dictionary<string, ListBox> channelListBoxes;
		private Dictionary<string, TabPage> channelTabs;
		public Dictionary<string, privado> privateChatForms;
		public Dictionary<string, bool> OP;
		public Dictionary<string, bool> deOP;
		public Dictionary<string, bool> Voice;
		public Dictionary<string, bool> deVoice;
		private const float ZoomIncrement = 0.05f;
		private const float MinZoomFactor = 0.1f;
		private const float MaxZoomFactor = 3f;
		private float currentZoomFactor;
		private string lastSentMessage;
		private bool useDataMessage;
		private bool Inetdown;
		private bool isFirstTabHighlighted;
		private bool isDisconnecting;
		public string isReg;
		public string channels;
		private bool isonC;
		private bool isoutC;
		private bool imReg;
		private bool isonN;
		private bool isoutN;
		private bool containsMinick;
		private bool Imin;
		public bool privFocus;
		public int MaxMin;
		public bool turquesa;
		public bool blue;
		public bool dark;
		public bool gold;
		public bool f1;
		private bool conError;
		private bool canJ;
		private bool noChan;
		private Dictionary<string, bool> channelImAccs;
		public string tnewNick;
		public string joinBancanal;
		public string nick;
		public bool First;
		public bool isConnected;
		private string myMask;
		public bool areBan;
		private int LVLAutoOP;
		private bool isAccessListActive;
		private bool isAccessListActive0;
		private bool isInfo;
		private string infcanal;
		private string[] infpalabras;
		private bool infostop;
		private const int WM_SETREDRAW = 11;

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		private TabControl _TabControl1;
		private TabPage _TabPage1;
		private System.Windows.Forms.ContextMenuStrip _ContextMenuStrip1;
		private ToolStripMenuItem _CloseToolStripMenuItem;
		private PictureBox _PictureBox4;
		private Button _Button3;
		private Button _Button2;
		private CheckBox _CheckBox2;
		private CheckBox _CheckBox1;
		private PictureBox _PictureBox1;
		private PictureBox _PictureBox3;
		private PictureBox _PictureBox2;
		private Button _Button4;
		private Label _Label1;
		private ComboBox _ComboBox1;
		private System.Windows.Forms.Timer _Timer1;
		private RichTextBox _StatusTextBox;
		private ToolStripDropDownButton _ToolStripDropDownButton1;
		private ToolStripMenuItem _AbrirSALAToolStripMenuItem1;
		private ToolStripSeparator _ToolStripSeparator1;
		private ToolStripMenuItem _CambiarNickToolStripMenuItem;
		private StatusStrip _StatusStrip1;
		private System.Windows.Forms.ContextMenuStrip _ContextMenuStrip2;
		private ToolStripMenuItem _PonerIgnoreToolStripMenuItem;
		private ToolStripMenuItem _InfoToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip _ContextMenuStrip3;
		private ToolStripMenuItem _InfoCanalToolStripMenuItem;
		private ToolStripMenuItem _ControlToolStripMenuItem;
		private ToolStripMenuItem _DarOPToolStripMenuItem;
		private ToolStripMenuItem _QuitarOPToolStripMenuItem;
		private ToolStripMenuItem _DarVOZVToolStripMenuItem;
		private ToolStripMenuItem _QuitarVOZvToolStripMenuItem;
		private ToolStripSeparator _ToolStripSeparator2;
		private ToolStripMenuItem _BanearUsuarioToolStripMenuItem;
		private ToolStripMenuItem _EToolStripMenuItem;
		private ToolStripMenuItem _BanearYExpulsarToolStripMenuItem;
		private ToolStripMenuItem _QuitarBAToolStripMenuItem;
		private ToolStripMenuItem _SalirYEntrarToolStripMenuItem;
		private ToolStripMenuItem _ListaBaneosToolStripMenuItem;
		private ToolStripMenuItem _AutoOPRegToolStripMenuItem;
		private ToolStripMenuItem _RegistrarToolStripMenuItem;

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

		public Form1()
		{
			Load += new EventHandler(Form1_Load);
			Closing += new System.ComponentModel.CancelEventHandler(Form1_Closing);
			KeyDown += new KeyEventHandler(Form1_KeyDown);
			Resize += new EventHandler(Form1_Resize);
			Activated += new EventHandler(Form1_Activated);

			titulo = "\u00038,1★\u00038,14☆\u00038,15★\u00038,0☆\u00038,15★\u00038,14☆\u00038,1★*** ● Mini-CalreRel 2.3 ● ***\u00038,1★\u00038,14☆\u00038,15★\u00038,0☆\u00038,15★\u00038,14☆\u00038,1★\u000F";
			appname = "Mini-CalreRel 2.3 -";
			discmsg = "Desconectando...(Por favor espera)";
			channelTopics = new Dictionary<string, string>();
			tabColors = new Dictionary<string, Color>();
			channelRichTextBoxes = new Dictionary<string, RichTextBox>();
			channelTextBoxes = new Dictionary<string, TextBox>();
			channelListBoxes = new Dictionary<string, ListBox>();
			channelTabs = new Dictionary<string, TabPage>();
			privateChatForms = new Dictionary<string, privado>();
			OP = new Dictionary<string, bool>();
			deOP = new Dictionary<string, bool>();
			Voice = new Dictionary<string, bool>();
			deVoice = new Dictionary<string, bool>();
			lastSentMessage = string.Empty;
			useDataMessage = false;
			Inetdown = false;
			isFirstTabHighlighted = false;
			isDisconnecting = false;
			isonC = false;
			isoutC = false;
			imReg = false;
			isonN = false;
			isoutN = false;
			Imin = false;
			privFocus = false;
			turquesa = false;
			blue = false;
			dark = false;
			gold = false;
			f1 = false;
			conError = true;
			canJ = false;
			noChan = false;
			channelImAccs = new Dictionary<string, bool>();
			First = false;
			isConnected = false;
			areBan = false;
			isAccessListActive = false;
			isAccessListActive0 = false;
			isInfo = false;
			infostop = false;

			// Esta llamada es exigida por el diseñador de Windows Forms.
			InitializeComponent();
		}

		private void BeginUpdate(RichTextBox rtb)
		{
			SendMessage(rtb.Handle, WM_SETREDRAW, new IntPtr(0), IntPtr.Zero);
		}

		private void EndUpdate(RichTextBox rtb)
		{
			SendMessage(rtb.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			rtb.Refresh();
		}

		private void OnWhois(object sender, WhoEventArgs e)
		{
			// 'Invoque this because Who is running in a different thread
			this.Invoke(new d(delegate()
			{
				string Nick = Strings.Split(e.Data.Nick, "@")[0];
				string Ident = e.Data.Ident;
				string Host = e.Data.Host;
				string realname = e.Data.Realname;

				AppendText(StatusTextBox, "\r\n[", Color.Black, false);
				AppendText(StatusTextBox, Nick, Color.Black, false);
				AppendText(StatusTextBox, "] - [", Color.Black, false);
				if (Ident.Contains("x"))
				{
					string cadena = Ident;
					int indice = Strings.InStr(cadena, "x");
					if (indice > 1)
					{
						cadena = Strings.Left(cadena, indice - 1);
					}
					AppendText(StatusTextBox, cadena + "@Cloacked IP", Color.Black, false);
				}
				else
				{
					AppendText(StatusTextBox, Ident + "@" + Host.Substring(Host.IndexOf('@') + 1), Color.Black, false);
				}
				AppendText(StatusTextBox, "]\r\n", Color.Black, false);
				AppendText(StatusTextBox, " [", Color.Black, false);
				AppendText(StatusTextBox, realname, Color.Black, false);
				AppendText(StatusTextBox, "]", Color.Black, false);
			}));
		}

		private void TabControl1_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				if ((e.Button == System.Windows.Forms.MouseButtons.Right))
				{
					// Determina si el clic fue en un TabPage
					var tabPages = TabControl1.TabPages.Count - 1;
					for (int i = 0; i <= tabPages; i++)
					{
						if (TabControl1.GetTabRect(i).Contains(e.Location))
						{
							if (i == 0)
							{
								ContextMenuStrip1.Opacity = 0;
							}
							else if (areBan == false)
							{
								ContextMenuStrip1.Opacity = 100;
								ContextMenuStrip1.Show(TabControl1, e.Location);
								break;
							}
							else
							{
								ContextMenuStrip1.Opacity = 0;
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception bug = ex;
				ProjectData.ClearProjectError();
			}
		}

		private void TabControl1_DrawItem(object sender, DrawItemEventArgs e)
		{
			try
			{
				System.Drawing.Graphics g = e.Graphics;
				System.Windows.Forms.TabPage tabPage = TabControl1.TabPages[e.Index];
				Rectangle tabBounds = e.Bounds;
				string tabText = tabPage.Text;
				Color textColor = System.Drawing.SystemColors.ControlText;
				Brush backgroundBrush = new SolidBrush(SystemColors.Control);

				if ((e.Index == TabControl1.SelectedIndex))
				{
					backgroundBrush = new SolidBrush(SystemColors.InactiveCaption);
				}
				else
				{
					backgroundBrush = new SolidBrush(SystemColors.ControlLight);
					if (tabColors.ContainsKey(tabText))
					{
						textColor = tabColors[tabText];
					}
				}

				// Dibujar el fondo
				g.FillRectangle(backgroundBrush, tabBounds);

				// Ajustar el tamaño del texto
				TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
				Size textSize = TextRenderer.MeasureText(tabText, tabPage.Font);
				bool textTooWide = textSize.Width > tabBounds.Width;
				if (textTooWide)
				{
					// Ajustar la división de líneas para texto más largo
					flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
				}

				// Dibujar el texto
				TextRenderer.DrawText(g, tabText, tabPage.Font, tabBounds, textColor, flags);
				backgroundBrush.Dispose();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception bug = ex;
				ProjectData.ClearProjectError();
			}
		}

		// Method to highlight a tab
		private void HighlightTab(string channel)
		{
			try
			{
                if (channelTabs.ContainsKey(channel))
				{
					var tabPage = channelTabs[channel];

                    // Solo resaltar la pestaña si no es la pestaña actualmente seleccionada
                    if (TabControl1.SelectedTab == null || Operators.CompareString(TabControl1.SelectedTab.Text, channel, true) != 0)
					{
                        tabColors[tabPage.Text] = Color.Red;
					}
				}

				// Resaltar la primera pestaña si el canal coincide
                var mainTab = TabControl1.TabPages[0];
				if (mainTab != null && Operators.CompareString(mainTab.Text, channel, true) == 0)
				{
					tabColors[mainTab.Text] = Color.Red;
				}

				// Forzar que se vuelva a dibujar la TabControl para reflejar el resaltado
				TabControl1.Invalidate();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception bug = ex;
				ProjectData.ClearProjectError();
			}
		}
		private void MeAction(object sender, IrcEventArgs e)
		{
			// Invocar este porque WhoIsIdle se ejecuta en un subproceso diferente
			this.Invoke(new d(delegate()
			{
				string actionData = e.Data.Message.ToString();
				string channel = e.Data.Channel; // Extraer el canal
				int flood = e.Data.Message.Length - e.Data.Message.ToLower().Replace("\x1", "Dos \x1").Length;

				if (flood >= 2)
					return;

				// Verificar si el botón ignorar está activado y si el usuario está en la lista de ignorados
				if (MyMethods.ignoreActive && MyMethods.IgnoreManager.IsUserIgnored(e.Data.Nick))
				{
					return; // Salir de la función si el usuario está ignorado
				}

				// Crear o usar el TextBox y ListBox asociados con el canal
				if (!channelRichTextBoxes.ContainsKey(channel))
				{
					var newRichTextBox = new RichTextBox
					{
						BorderStyle = BorderStyle.FixedSingle,
						ContextMenuStrip = ContextMenuStrip2,
						EnableAutoDragDrop = true,
						ReadOnly = true,
						Location = new Point(5, 5),
						Size = new Size(520, 380),
						BackColor = Color.White,
						Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0)
					};
                    newRichTextBox.ShowSelectionMargin = true;

                    channelRichTextBoxes[channel] = newRichTextBox;
                    BeginUpdate(newRichTextBox);
				}

				// Crear o usar el TextBox y ListBox asociados con el canal para los usuarios
				if (!channelTextBoxes.ContainsKey(channel))
				{
					var newTextBox = new TextBox
					{
						ReadOnly = true,
						BorderStyle = BorderStyle.FixedSingle,
						Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0),
						Location = new Point(530, 5),
						Size = new Size(QuitBoton.Width - 710, 29)
					};
					channelTextBoxes[channel] = newTextBox;
				}

				if (!channelListBoxes.ContainsKey(channel))
				{
					var newListBox = new ListBox
					{
						ScrollAlwaysVisible = true,
						Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0),
						Location = new Point(530, 38),
						Items = { },
						Size = new Size(QuitBoton.Width - 709, QuitBoton.Height - 50)
					};
					channelListBoxes[channel] = newListBox;
				}

				// Hacer la pestaña seleccionada si esta curriendo el doble click
				foreach (var entry in channelTabs)
				{
					var tab = entry.Value;
					if (tab.Text == channel)
					{
						TabControl1.SelectTab(tab);
						break;
					}
				}

				// Aseguramos que el TextBox activo es el correcto
				string activeChannel = TabControl1.SelectedTab.Text;
				RichTextBox activeRichTextBox = channelRichTextBoxes[activeChannel];
				TextBox activeTextBox = channelTextBoxes[activeChannel];
				ListBox activeListBox = channelListBoxes[activeChannel];

				if (string.Compare(activeRichTextBox.Text, "", true) == 0)
				{
					activeTextBox.Visible = false;
					channelListBoxes[activeChannel].Visible = false;
				}

				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x95' + "Enter-> " + '\x9' + e.Data.Nick, Color.Black, false);

				AppendText(activeRichTextBox, " " + actionData, Color.Black, false);

				HighlightTab(channel);

				// Si es diferente deja el indicador en rojo
				if (!activeRichTextBox.Focused)
				{
					TabControl1.TabPages[0].ImageIndex = 0;
				}
			}));
		}

		public bool IsConnectedToInternet()
		{
			// Intento 1: Ping a un servidor conocido (Google DNS)
			try
			{
				using (Ping ping = new Ping())
				{
					PingReply reply = ping.Send("8.8.8.8");
					if (reply.Status == IPStatus.Success)
					{
						return true;
					}
				}
			}
			catch (PingException ex)
			{
				// Si falla el ping, continuamos con el siguiente intento
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}

			// Intento 2: Prueba de conexión HTTP a un servidor conocido (Google)
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://www.google.com");
				request.Timeout = 5000; // 5 segundos de timeout
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					return response.StatusCode == HttpStatusCode.OK;
				}
			}
			catch (WebException ex)
			{
				ProjectData.SetProjectError(ex);
				Exception bug = ex;
				ProjectData.ClearProjectError();
				return false;
			}
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			MinimumSize = new Size(this.Width, 200);
			ComboBox1.Text = My.MySettings.Default.IRCServer;

			string clr = My.MySettings.Default.Color;
			if (Operators.CompareString(clr, "blue", true) == 0)
			{
				PictureBox2_Click(sender, e); // Smoke aka bluesmoke
			}
			else if (Operators.CompareString(clr, "gold", true) == 0)
			{
				PictureBox3_Click(sender, e); // Black Gold
			}
			else if (Operators.CompareString(clr, "turquesa", true) == 0)
			{
				PictureBox4_Click(sender, e); // iGreen
			}
			else if (Operators.CompareString(clr, "dark", true) == 0)
			{
				PictureBox1_Click(sender, e); // DarkSpace
			}

			DecodeAndDisplayColors("\r\n\r\n" + titulo + "\r\n", StatusTextBox);

			irc = new IrcClient();

			// Configurar eventos del cliente IRC
			irc.OnConnected += new EventHandler(OnConnected);
			irc.OnDisconnected += new EventHandler(OnDisconnected);
			irc.OnRawMessage += new IrcEventHandler(OnRawMessage);
			irc.OnChannelMessage += new IrcEventHandler(OnChannelMessage);
			irc.OnQueryMessage += new IrcEventHandler(OnQueryMessage);
			irc.OnNames += new NamesEventHandler(OnNames);
			irc.OnJoin += new JoinEventHandler(OnJoin);
			irc.OnPart += new PartEventHandler(OnPart);
			irc.OnQuit += new QuitEventHandler(OnQuit);
			irc.OnTopic += new TopicEventHandler(OnTopic);
			irc.OnNickChange += new NickChangeEventHandler(OnNick);
			irc.OnOp += new OpEventHandler(OnOp);
			irc.OnDeop += new DeopEventHandler(OnDEOp);
			irc.OnVoice += new VoiceEventHandler(OnVoice);
			irc.OnDevoice += new DevoiceEventHandler(OnDEVoice);
			irc.OnKick += new KickEventHandler(OnKick);
			irc.OnBan += new BanEventHandler(OnBan);
			irc.OnChannelAction += new ActionEventHandler(MeAction);
			irc.OnInvite += new InviteEventHandler(OnInvite);
			irc.OnWho += new WhoEventHandler(OnWhois);
			irc.OnUnban += new UnbanEventHandler(Onunban);

			// Manejar el evento de cierre para desconectar correctamente
			FormClosing += new FormClosingEventHandler(Form1_Closing);

			MaxMin = My.MySettings.Default.Maxmin;

			// Ajustar el zoom inicial
			AjustarZoomInicial();

			Button4.Select();
		}

		private void OnInvite(object sender, InviteEventArgs e)
		{
			// 'Invoke this because OnInvite is running in a different thread
			this.Invoke(new d(delegate()
			{
				string channel = e.Data.Channel;
				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				AppendText(StatusTextBox, $"{Constants.vbCrLf}{hours} - El usuario ", Color.Black, false);
				AppendText(StatusTextBox, e.Who, Color.Black, true);
				AppendText(StatusTextBox, " te ha invitado al canal ", Color.Black, false);
				AppendText(StatusTextBox, channel, Color.Black, true);
				AppendText(StatusTextBox, " (Doble click para entrar)\r\n", Color.Black, false);
				// Selecciona la tab status por si se esta curreando otro tab mostrando el mensaje
				TabControl1.SelectedIndex = 0;
			}));
		}

		private void OnKick(object sender, KickEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string kickedUser = e.Data.Nick;
				string kickedby = e.Data.Who;

				if (Operators.CompareString(kickedUser + irc.Nickname, nick, true) == 0)
				{
					isAccessListActive = false;
				}
				if (Operators.CompareString(kickedUser, nick, true) == 0)
				{
					areBan = false;
				}

				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					RichTextBox activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + kickedUser + '\x14' + " ha sido Kickeado por " + kickedby, Color.Black, false);
					HighlightTab(techannel);
					//Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "No estás en un canal actualmente", Color.Black, false);
				}
			}));
		}

		private void OnBan(object sender, BanEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string kickedby = e.Data.From;
				string banmask = e.Ban;
				string nickbanned = Strings.Split(banmask, "!")[0];
				if (string.Compare(nickbanned, nick, true) == 0)
				{
					areBan = true;
				}
				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					RichTextBox activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + nickbanned + " " + '\x14' + "Baneado en " + techannel + " por " + kickedby + " (" + banmask + ")", Color.Black, false);
					HighlightTab(techannel);
					//Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "No estás en un canal actualmente", Color.Black, false);
				}
			}));
		}

		private void InicializarCanal(string canal)
		{
			if (!OP.ContainsKey(canal))
			{
				OP[canal] = false;
			}
			if (!deOP.ContainsKey(canal))
			{
				deOP[canal] = false;
			}
			if (!Voice.ContainsKey(canal))
			{
				Voice[canal] = false;
			}
			if (!deVoice.ContainsKey(canal))
			{
				deVoice[canal] = false;
			}
		}

		private void Onunban(object sender, UnbanEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string kickedby = e.Data.From;
				string banmask = e.Data.RawMessageArray[4];
				string nickunbanned = Strings.Split(banmask, "!")[0];

				if (string.Compare(nickunbanned, nick, true) == 0)
				{
					areBan = false;
				}
				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					RichTextBox activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + nickunbanned + " " + '\x14', Color.Black, false);
					AppendText(activeRichTextBox, "Desbaneado en " + techannel + " por " + kickedby, Color.Black, false);
					HighlightTab(techannel);
					// Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "No estás en un canal actualmente", Color.Black, false);
				}
			}));
		}

		private void UpdateUserList(string channel, string usernick, string mode)
		{
			if (channelListBoxes.ContainsKey(channel))
			{
				var ListaBox = channelListBoxes[channel];
				string prefix = mode == "+o" ? "@" : mode == "+v" ? "+" : "";
				bool userFound = false;
				int userIndex = -1;

				// Remover el "@" o el "+" y comprobar si el usuario ya está en la lista
				for (int j = 0; j <= ListaBox.Items.Count - 1; j++)
				{
					if (Operators.CompareString(ListaBox.Items[j].ToString().TrimStart(new char[] { '@', '+' }), usernick, true) == 0)
					{
						userFound = true;
						userIndex = j;
						break;
					}
				}

				// +o cambia a cualquiera; -o solo a un usuario con "@"; +v y -v solo a uno sin "@"
				if (userFound == true && ListaBox.Items[userIndex].ToString() != prefix + usernick && (mode == "+o" || (Strings.InStr(ListaBox.Items[userIndex].ToString(), "@") == 1) == (mode == "-o")))
				{
					// Actualizar el usuario en la lista si es necesario
					ListaBox.Items[userIndex] = prefix + usernick;
				}
				else if (userFound == false)
				{
					// Agregar el usuario a la lista con el formato adecuado
					ListaBox.SuspendLayout(); // Usado para dejar de actualizar el listbox y hacerlo al final
					ListaBox.Items.Add(prefix + usernick);
					ListaBox.ResumeLayout();
				}

				// Ordenar la lista de usuarios por modo
				SortUserList(ListaBox);
			}
		}

		private void SortUserList(ListBox listBox)
		{
			var users = new List<string>();
			foreach (var item in listBox.Items)
			{
				users.Add(item.ToString());
			}

			// Ordenar los usuarios por modo
			users.Sort(delegate (string a, string b)
			{
				return CompareUsers(a, b);
			});

			// Limpiar y volver a agregar los usuarios en el orden ordenado
			listBox.Items.Clear();
			listBox.Items.AddRange(users.ToArray());
		}

		private int CompareUsers(string user1, string user2)
		{
			// Determina el nivel de privilegio de cada usuario
			int priority1 = GetPrefixPriority(user1);
			int priority2 = GetPrefixPriority(user2);

			if (priority1 != priority2)
			{
				return priority1.CompareTo(priority2);
			}
			else
			{
				return string.Compare(user1.TrimStart(new char[] { '@', '+' }), user2.TrimStart(new char[] { '@', '+' }));
			}
		}

		private int GetPrefixPriority(string user)
		{
			if (user.StartsWith("@"))
			{
				return 1;
			}
			else if (user.StartsWith("+"))
			{
				return 2;
			}
			else
			{
				return 3;
			}
		}

		public void UpdateUsers(string channel, string usernick)
		{
			if (channelListBoxes.ContainsKey(channel))
			{
				var listBox = channelListBoxes[channel];
				listBox.SuspendLayout();
				irc.RfcNames(channel);

				// Remover el usuario si ya está en la lista
				for (int i = listBox.Items.Count - 1; i >= 0; i += -1)
				{
					if (listBox.Items[i].ToString().TrimStart(new char[] { '@', '+' }).Equals(usernick, StringComparison.OrdinalIgnoreCase))
					{
						listBox.Items.RemoveAt(i);
						break;
					}
				}
				listBox.ResumeLayout();
			}
		}

		private void OnOp(object sender, IrcEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string deopby = e.Data.Nick;
				string deoped = e.Data.RawMessageArray[4];

				UpdateUserList(techannel, deoped, "+o");

				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					RichTextBox activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + "Modo +o " + '\x14' + "(OP) del canal ", Color.Black, false);
					AppendText(activeRichTextBox, techannel + " por " + deopby, Color.Black, false);
					HighlightTab(techannel);
					// Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
					if (isAccessListActive)
					{
						irc.RfcNames(techannel);
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "Modo +o " + '\x14' + "(OP) del canal ", Color.Black, false);
					AppendText(StatusTextBox, techannel + " por " + deopby, Color.Black, false);
				}
			}));
		}

		private void OnDEOp(object sender, IrcEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string deopby = e.Data.Nick;
				string deoped = e.Data.RawMessageArray[4];

				UpdateUserList(techannel, deoped, "-o");

				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					var activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + "Modo -o" + '\x14', Color.Black, false);
					AppendText(activeRichTextBox, " (Quitar OP) del canal " + techannel + " por " + deopby, Color.Black, false);
					HighlightTab(techannel);
					// Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
					if (isAccessListActive)
					{
						irc.RfcNames(techannel);
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "Modo -o" + '\x14', Color.Black, false);
					AppendText(StatusTextBox, " (Quitar OP) del canal " + techannel + " por " + deopby, Color.Black, false);
				}
			}));
		}

		private void OnVoice(object sender, IrcEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string voiceby = e.Data.Nick;
				string voiced = e.Data.RawMessageArray[4];

				UpdateUserList(techannel, voiced, "+v");

				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					var activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + "Modo +v" + '\x14', Color.Black, false);
					AppendText(activeRichTextBox, " (Voz) del canal " + techannel + " por " + voiceby, Color.Black, false);
					HighlightTab(techannel);
					//Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
					if (isAccessListActive)
					{
						irc.RfcNames(techannel);
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "Modo +v" + '\x14', Color.Black, false);
					AppendText(StatusTextBox, " (Voz) del canal " + techannel + " por " + voiceby, Color.Black, false);
				}
			}));
		}

		private void OnDEVoice(object sender, IrcEventArgs e)
		{
			// 'Invoke this because OnWhois is running in a different thread
			this.Invoke(new d(delegate()
			{
				string techannel = e.Data.Channel;
				string deVoiceby = e.Data.Nick;
				string deVoiced = e.Data.RawMessageArray[4];

				UpdateUserList(techannel, deVoiced, "-v");

				System.DateTime currentTime = System.DateTime.Now;
				string hours = currentTime.ToString("HH:mm");
				if (channelRichTextBoxes.ContainsKey(techannel))
				{
					RichTextBox activeRichTextBox = channelRichTextBoxes[techannel];
					AppendText(activeRichTextBox, "\r\n" + hours + " - " + '\x9' + "Modo -v" + '\x14', Color.Black, false);
					AppendText(activeRichTextBox, " (Quitar Voz) del canal " + techannel + " por " + deVoiceby, Color.Black, false);
					HighlightTab(techannel);
					// Si es diferente deja el indicador en rojo
					if (!activeRichTextBox.Focused)
					{
						TabControl1.TabPages[0].ImageIndex = 0;
					}
					if (isAccessListActive)
					{
						irc.RfcNames(techannel);
					}
				}
				else
				{
					AppendText(StatusTextBox, "\r\n" + hours + " - " + '\x9' + "Modo -v" + '\x14', Color.Black, false);
					AppendText(StatusTextBox, " (Quitar Voz) del canal " + techannel + " por " + deVoiceby, Color.Black, false);
				}
			}));
		}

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
					return Color.FromArgb(220, 5, 220);
				case 14:
					return Color.Gray;
				case 15:
					return Color.LightGray;
				default:
					return Color.Black; // Default to Black if the code is unknown
			}
		}
	}
}
