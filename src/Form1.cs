/*
 * The main window of an IRC client, built on the SmartIrc4net IrcClient, keeps its shared state
 * here: per-channel lookups of tabs, text boxes, nick lists, buttons and histories, plus many
 * connection and mode flags read and written across the partial class. The constructor wires the
 * form's lifecycle events and creates a 4.5-second ping timer before the designer builds the
 * controls. The timer's property setter moves the Elapsed handler whenever the timer is replaced.
 * Small user32 wrappers suspend and resume repainting of a RichTextBox while connected, and flash
 * the taskbar button.
 */
#pragma warning disable 
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Meebey.SmartIrc4net;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;
using Task = System.Threading.Tasks.Task;
using System.Collections;


using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using static System.Net.WebRequestMethods;

namespace Mini_CalreRel
{
	[DesignerGenerated]
	public partial class Form1 : Form
    {
        /// <summary>
        /// Standard Win32 message values: WM_VSCROLL with SB_BOTTOM as wParam scrolls a control to
        /// its end, and WM_SETREDRAW turns a window's painting off or on.
        /// </summary>
        private const int WM_VSCROLL = 0x0115;
        private const int SB_BOTTOM = 7;
        private const int WM_SETREDRAW = 0x0B;

        /// <summary>
        /// List box messages that set or read the index of the first visible item, so a list's
        /// scroll position can be kept across a refill.
        /// </summary>
        private const int LB_SETTOPINDEX = 0x197;
        private const int LB_GETTOPINDEX = 0x18E;



        private string titulo = "\u00038,1★\u00038,14☆\u00038,15★\u00038,0☆\u00038,15★\u00038,14☆\u00038,1★*** ● Mini-CalreRel 2.5 ● ***\u00038,1★\u00038,14☆\u00038,15★\u00038,0☆\u00038,15★\u00038,14☆\u00038,1★\u000F";
		private string tituloquit = "✨ Mini-CalreRel[2.5] ✨\u0002 •  www.chatclient.example";
		public Button botonPersonalizado;
		public Dictionary<string, string> PrivateRichTextCache = new Dictionary<string, string>();
		/// <summary>
		/// Case-insensitive set, so "Nick" and "nick" count as one entry.
		/// </summary>
		public HashSet<string> CabeceraMostrada = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public string appname = "Mini-CalreRel 2.5 -";
		/// <summary>
		/// Holds a boxed bool typed as object, so any reader must cast it back to bool before
		/// testing it.
		/// </summary>
		private object getmaskzona = true;
		public readonly Font titleFont = new Font("Tahoma", 10f, FontStyle.Bold);
		/// <summary>
		/// Marks _irc as the backing field of the irc property; code should go through the property
		/// so that its synchronized setter is used.
		/// </summary>
		[System.Runtime.CompilerServices.AccessedThroughProperty("irc")]
		private IrcClient _irc;

        /// <summary>
        /// Uses the default ordinal, case-sensitive comparer, unlike the case-insensitive
        /// dictionaries below, so two channel keys that differ only in case are stored as separate
        /// entries.
        /// </summary>
        private Dictionary<string, bool> bloquearPrivadosPorCanal = new Dictionary<string, bool>();

        // Campos
        private Dictionary<string, Font> fontCache = new Dictionary<string, Font>();

        // Dentro de la clase Form1:
        public Font currentFont = new Font("Lucida Console", 12f);

        /// <summary>
        /// Per-channel control lookups keyed by channel name with the default case-sensitive
        /// comparer; the exact key casing used to add an entry must also be used to find it.
        /// </summary>
        public Dictionary<string, BufferedRichTextBox> channelRichTextBoxes = new Dictionary<string, BufferedRichTextBox>();

        public Dictionary<string, ListBox> channelListBoxes = new Dictionary<string, ListBox>();
        public Dictionary<string, TextBox> channelTextBoxes = new Dictionary<string, TextBox>();
        public Dictionary<string, privado> privateChatForms = new Dictionary<string, privado>();

        /// <summary>
        /// Case-insensitive keys, so "#Canal" and "#canal" share one stored position.
        /// </summary>
        private Dictionary<string, int> posicionesCanales = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        // Lista temporal para almacenar nicks seleccionados (soporta multi-selección)
        private List<string> listaSeleccionadaTemporal = new List<string>();


        public string Channels;
		public string isReg;
		public bool joinname;
		public bool privFocus;

		public int MaxMin;
		public bool turquesa;
        public bool blue;
        public bool dark;
        public bool gold;
		public string newNick;
		public string joinBancanal;
		public string nick;
		public bool First = false;

        public bool isConnected;
		public bool areBan;
		public bool isNickInfo = false;
		public bool isRejoin;
		public bool QueryAcc;
		public string SelectedFontName;
		public string tiempo;
		public string timeoutput;
		public bool getQuery;


		public bool ZonaReJoin;


        /// <summary>
        /// Case-insensitive count per nick.
        /// </summary>
        private Dictionary<string, int> nicksConectadosGlobal = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, BufferedRichTextBox> channelTimeZone = new Dictionary<string, BufferedRichTextBox>();


        public int count = 0;

        private int previousTabIndex = 0;
		// Variable para almacenar la selección anterior del TabControl
		private int previousIndex = 1;

  
        public DateTime FechaCreacionCanal;




		public object network;
		public string newmsg = "";


        // Diccionario para mantener el historial de cada privado
        public Dictionary<string, List<PrivateMessage>> PrivateHistories = new Dictionary<string, List<PrivateMessage>>();


        // Variable para almacenar la pestaña que se está arrastrando
        private TabPage draggingTab = null;

		// Variable para mantener la posición inicial del arrastre
		private int dragStartIndex = -1;
		private int pos;

        /// <summary>
        /// Only the channel keys are compared ignoring case; the nick sets stored as values keep
        /// whatever comparer they are created with.
        /// </summary>
        private Dictionary<string, HashSet<string>> usuariosPorCanal = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);






        public bool ismsg;

        /// <summary>
        /// A cap of 800 lines and a batch size of 275; removing one batch from an 800-line buffer
        /// leaves 525 lines.
        /// </summary>
        private const int maxLines = 800;
        private const int linesToRemove = 275;
		private bool partJoin = false;

        // Usar ToolTip para desplegar información detallada
        public ToolTip myToolTip = new ToolTip();


        public bool IsBold = false;
        public bool IsItalic = false;
        public bool IsUnderline = false;
        /// <summary>
        /// FromArgb with three arguments gives an opaque colour (alpha 255), here a dark grey.
        /// </summary>
        public Color selectedColor = Color.FromArgb(45, 50, 55);


        public Dictionary<string, Button> channelButtons = new Dictionary<string, Button>();

        private bool fullignore = false;

        // Variable para almacenar el nick pendiente de obtener su ident
        private string pendingUserhostNick = null;



        // Lista para almacenar las coincidencias del BANLIST
        private List<string> currentMatches = new List<string>();
		/// <summary>
		/// -1 means no BANLIST match is currently selected; any valid position is 0 or greater.
		/// </summary>
		private int currentMatchIndex = -1;
		private bool isSelectionActive = false;


        // Listas para almacenar usuarios IRC Operators y usuarios ignorados
        private Dictionary<string, HashSet<string>> IRCopLists = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Ignore sets per channel, with channel keys compared ignoring case.
        /// </summary>
        public Dictionary<string, HashSet<string>> IgnoreLists = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);


        private Dictionary<string, List<string>> clones = new Dictionary<string, List<string>>();
		/// <summary>
		/// Keyed by the control instance itself, so each RichTextBox has its own entry regardless
		/// of its name or text.
		/// </summary>
		private Dictionary<RichTextBox, bool> isAtBottomMap = new Dictionary<RichTextBox, bool>();     // Para cada RichTextBox, si está al fondo o no



        // Variable para almacenar los temas del canal
        private Dictionary<string, string> channelTopics = new Dictionary<string, string>();



        // Almacena el último color asignado a cada pestaña
        private Dictionary<string, Color> tabColors = new Dictionary<string, Color>();    






        private bool canInv = false;

        public Dictionary<string, TabPage> channelTabs = new Dictionary<string, TabPage>();


        private bool isMouseDown = false;

        /// <summary>
        /// The zoom factor moves in steps of 0.1 from 1.0; for example three steps up give about
        /// 1.3 (130%), with small float rounding.
        /// </summary>
        private const float ZoomIncrement = 0.1f; // Incremento de zoom en fracción
        private float currentZoomFactor = 1.0f; // Zoom actual, 1.0f = 100%




        private bool useDataMessage;
		private bool Inetdown;
		private bool startlist = false;
		private bool receivedChannels;

        // Variables para almacenar el historial de mensajes y el índice actual por canal
        private Dictionary<string, List<string>> channelMessageHistories = new Dictionary<string, List<string>>();
        /// <summary>
        /// Keyed by channel and used together with channelMessageHistories to track the position
        /// within that channel's history list.
        /// </summary>
        private Dictionary<string, int> currentChannelHistoryIndexes = new Dictionary<string, int>();
        /// <summary>
        /// Default comparer, so message text is matched exactly, case included.
        /// </summary>
        private HashSet<string> processedMessages = new HashSet<string>(); // Almacenamos los mensajes procesados

        private bool verificacionMostrada = false;

        /// <summary>
        /// Nicks waiting for a WHOIS, with the isProcessingWhois flag marking whether one is in
        /// progress.
        /// </summary>
        private Queue<string> whoisQueue = new Queue<string>();
        private bool isProcessingWhois = false;
        /// <summary>
        /// Deferred actions per RichTextBox, keyed by control instance.
        /// </summary>
        private Dictionary<RichTextBox, List<Action>> pendingText = new Dictionary<RichTextBox, List<Action>>();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless SynchronizingObject is
        /// set, so its handler runs off the UI thread.
        /// </summary>
        [System.Runtime.CompilerServices.AccessedThroughProperty("TimerPing")]
        private System.Timers.Timer _TimerPing;


        /// <summary>
        /// Created stopped; elapsed time counts only after Start is called.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, unlike TimerPing; it is created here
        /// with its default interval and disabled.
        /// </summary>
        [System.Runtime.CompilerServices.AccessedThroughProperty("rawResponseTimer")]
        private System.Windows.Forms.Timer _rawResponseTimer = new System.Windows.Forms.Timer();

        public Color SelectedTextColor = System.Drawing.Color.Black;
        public int SelectedIRCColorCode = 0;
        private bool One = true;
		private string currentPingToken = "";
		// Variables para almacenar el canal actual durante la consulta CTCP
		private string currentChannel = "";
		private Dictionary<string, string> channelModes = new Dictionary<string, string>();
		/// <summary>
		/// -1 means no item has been ctrl-clicked.
		/// </summary>
		private int ctrlClickedIndex = -1;
		private string setBy;
		private string setAtUnix;
		private DateTime setAt;

        private int whoisBatchCounter;

        /// <summary>
        /// Null until assigned, so callers awaiting its Task need an instance created first.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<bool> whoisCompletionSource;

        public List<string> usershosts = new List<string>();

        private int maxOps = 6;

		private string serverNum;
		public string server;
		private string topic = null;
		private int port;
		private string lastdate;
		private string InviteChan;

        public bool getingModes;
		/// <summary>
		/// Another boxed bool typed as object, to be cast back to bool before use.
		/// </summary>
		private object NoticeOK = false;
		private bool meTxt = false;
		private bool onemode = false;
		private bool modeon = false;
		private bool imReg;
		private bool isonC;
		private bool isoutC;
		private bool isonN;
		private bool isoutN;
		private bool conError;
		private bool canJ;
		private bool noChan = false;
		private bool showerror;
		private string pass;
		private string cpass;
		private string cnick;
		private string myMask;

		private int LVLAutoOP;
		private int LVLUnBan;
		private bool isAccessListActive = false;
		private bool isChanInfo = false;

		private bool rawResponse = false;

		private bool isFundadorIniciado = false;
		private bool isSucesorIniciado = false;
		private bool isRegistroIniciado = false;

        private string lastChannelName = "";

        private string largeNick = "";


        private bool stopInvites = false;


		public Dictionary<string, bool> channelImAccs = new Dictionary<string, bool>();

		public HashSet<string> canalesFundador = new HashSet<string>();
		public HashSet<string> canalesSucesor = new HashSet<string>();

		private Dictionary<string, int> nivelAutoOPPorCanal = new Dictionary<string, int>();

		private Dictionary<string, int> canalesRegistro = new Dictionary<string, int>();

		// Diccionario para mapear cada canal a su estado
		private Dictionary<string, bool> userStatus = new Dictionary<string, bool>();

		private bool lisfound = false;

		private bool lissucc = false;
		private bool lisreg = false;
		private string[] AccChanel;

		private bool boolpass;
		private bool isOnNick = false;

		private bool showchan = false;
		private bool stopRaw = false;
		private bool clossing = false;


		private int numCanales = 0;

        public Form callerForm;

        /// <summary>
        /// Static, so one colour-dialog reference is shared by every Form1 instance.
        /// </summary>
        private static frmTxtColor frmColor = null;

        /// <summary>
        /// Handlers are subscribed before InitializeComponent runs. Assigning TimerPing goes
        /// through its setter, which attaches TimerPing_Tick. A System.Timers.Timer created with an
        /// interval starts disabled, so 4500 ms ticks begin only once it is enabled.
        /// </summary>
        public Form1()
        {
            Load += Form1_Load;
            Closing += Form1_Closing;
            KeyDown += Form1_KeyDown;
            Shown += Form1_Shown;
            Resize += Form1_Resize;
            Activated += Form1_Activated;

            TimerPing = new System.Timers.Timer(4500.0);

            InitializeComponent();
        }

        /// <summary>
        /// The setter is marked Synchronized, which for an instance member locks on this form; the
        /// getter takes no lock.
        /// </summary>
        public virtual IrcClient irc
        {
            get { return _irc; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _irc = value; }
        }

        /// <summary>
        /// The setter detaches TimerPing_Tick from the old timer before swapping and attaches it to
        /// the new one, so a replaced timer no longer calls the handler and the handler is never
        /// attached twice. A null value is accepted and simply leaves no timer wired.
        /// </summary>
        public virtual System.Timers.Timer TimerPing
        {
            get { return _TimerPing; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.Timers.ElapsedEventHandler handler = TimerPing_Tick;
                if (_TimerPing != null)
                    _TimerPing.Elapsed -= handler;
                _TimerPing = value;
                if (_TimerPing != null)
                    _TimerPing.Elapsed += handler;
            }
        }

        /// <summary>
        /// Private wrapper around the UI-thread raw-response timer, with the same
        /// synchronized-setter pattern as irc.
        /// </summary>
        private System.Windows.Forms.Timer rawResponseTimer
        {
            get { return _rawResponseTimer; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _rawResponseTimer = value; }
        }



        /// <summary>
        /// Two overloads of the same user32 export; the bool/int one below is the one BeginUpdate
        /// and EndUpdate use, and by default the bool is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);



        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int msg, bool wParam, int lParam);


        /// <summary>
        /// Stops the box from painting while text is added, but only when isConnected is true;
        /// otherwise nothing is sent and the box repaints after each change. Reading rtb.Handle
        /// creates the window handle if the control has none yet.
        /// </summary>
        public void BeginUpdate(RichTextBox rtb)
        {
            if(isConnected)
            SendMessage(rtb.Handle, WM_SETREDRAW, false, 0);
        }

        /// <summary>
        /// Turns painting back on, then Invalidate marks the whole box dirty and Update paints it
        /// at once; without these, changes made while redraw was off stay unpainted until some
        /// later repaint. Like BeginUpdate, it does nothing when isConnected is false.
        /// </summary>
        public void EndUpdate(RichTextBox rtb)
        {
            if(isConnected)
            {
                SendMessage(rtb.Handle, WM_SETREDRAW, true, 0);
                rtb.Invalidate();
                rtb.Update();
            }
        }







        [DllImport("user32.dll")]
        public static extern bool FlashWindowEx(ref FLASHWINFO pfwi);

        /// <summary>
        /// cbSize must hold the struct's marshalled size or the call fails. The flags combine
        /// FLASHW_ALL (3) with FLASHW_TIMERNOFG (0xC) to give 0xF: caption and taskbar button flash
        /// continuously until the window comes to the foreground. uCount at its maximum and
        /// dwTimeout 0 (the system's cursor blink rate) leave stopping to that foreground rule.
        /// </summary>
        public static void FlashTaskbarIcon(IntPtr hwnd)
        {
            FLASHWINFO info = new FLASHWINFO();
            info.cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
            info.hwnd = hwnd;
            info.dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG; // Flashea la ventana y el icono en la barra de tareas (se detiene al llegar al frente)
            info.uCount = uint.MaxValue;
            info.dwTimeout = 0;
            FlashWindowEx(ref info);
        }

        /// <summary>
        /// Flag values for FLASHWINFO.dwFlags; FLASHW_TIMERNOFG includes the FLASHW_TIMER bit (0x4)
        /// plus 0x8, so setting it alone already gives continuous flashing.
        /// </summary>
        private const uint FLASHW_STOP = 0;
        private const uint FLASHW_CAPTION = 0x00000001;
        private const uint FLASHW_TRAY = 0x00000002;
        private const uint FLASHW_ALL = 0x00000003;
        private const uint FLASHW_TIMER = 0x00000004;
        private const uint FLASHW_TIMERNOFG = 0x0000000C;


        /// <summary>
        /// Container the designer uses for components such as timers and context menus, so they are
        /// disposed together with the form.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Designer control fields, each exposed through the property named in its attribute; event
        /// wiring follows those properties.
        /// </summary>
        [AccessedThroughProperty("TabControl1")]
        private TabControl _TabControl1;
        [AccessedThroughProperty("TabPage1")]
        private TabPage _TabPage1;
        [AccessedThroughProperty("ContextMenuStrip1")]
        private ContextMenuStrip _ContextMenuStrip1;
        [AccessedThroughProperty("CloseToolStripMenuItem")]
        private ToolStripMenuItem _CloseToolStripMenuItem;
        [AccessedThroughProperty("PictureBox4")]
        private PictureBox _PictureBox4;
        [AccessedThroughProperty("Button3")]
        private Button _Button3;
        [AccessedThroughProperty("Button2")]
        private Button _Button2;
        [AccessedThroughProperty("CheckBox2")]
        private CheckBox _CheckBox2;
        [AccessedThroughProperty("CheckBox1")]
        private CheckBox _CheckBox1;
        [AccessedThroughProperty("PictureBox1")]
        private PictureBox _PictureBox1;
        [AccessedThroughProperty("PictureBox3")]
        private PictureBox _PictureBox3;
        [AccessedThroughProperty("PictureBox2")]
        private PictureBox _PictureBox2;
        [AccessedThroughProperty("Button4")]
        private Button _Button4;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("ComboBox1")]
        private ComboBox _ComboBox1;
        /// <summary>
        /// Windows Forms timer, so its Tick runs on the UI thread and may touch controls directly.
        /// </summary>
        [AccessedThroughProperty("Timer1")]
        private System.Windows.Forms.Timer _Timer1;
        /// <summary>
        /// Status output box, distinct from the per-channel boxes held in channelRichTextBoxes.
        /// </summary>
        [AccessedThroughProperty("StatusTextBox")]
        private RichTextBox _StatusTextBox;
        [AccessedThroughProperty("ContextMenuStrip2")]
        private ContextMenuStrip _ContextMenuStrip2;
        [AccessedThroughProperty("PonerIgnoreToolStripMenuItem")]
        private ToolStripMenuItem _PonerIgnoreToolStripMenuItem;
        [AccessedThroughProperty("InfoToolStripMenuItem")]
        private ToolStripMenuItem _InfoToolStripMenuItem;
        [AccessedThroughProperty("ContextMenuStrip3")]
        private ContextMenuStrip _ContextMenuStrip3;
        [AccessedThroughProperty("InfoCanalToolStripMenuItem")]
        private ToolStripMenuItem _InfoCanalToolStripMenuItem;
        [AccessedThroughProperty("ControlToolStripMenuItem")]
        private ToolStripMenuItem _ControlToolStripMenuItem;
        [AccessedThroughProperty("DarOPToolStripMenuItem")]
        private ToolStripMenuItem _DarOPToolStripMenuItem;
        [AccessedThroughProperty("QuitarVOZvToolStripMenuItem")]
        private ToolStripMenuItem _QuitarVOZvToolStripMenuItem;
        [AccessedThroughProperty("ToolStripSeparator2")]
        private ToolStripSeparator _ToolStripSeparator2;
        [AccessedThroughProperty("BanearUsuarioToolStripMenuItem")]
        private ToolStripMenuItem _BanearUsuarioToolStripMenuItem;
        [AccessedThroughProperty("EToolStripMenuItem")]
        private ToolStripMenuItem _EToolStripMenuItem;
        [AccessedThroughProperty("BanearYExpulsarToolStripMenuItem")]
        private ToolStripMenuItem _BanearYExpulsarToolStripMenuItem;
        [AccessedThroughProperty("QuitarBAToolStripMenuItem")]
        private ToolStripMenuItem _QuitarBAToolStripMenuItem;
        [AccessedThroughProperty("SalirYEntrarToolStripMenuItem")]
        private ToolStripMenuItem _SalirYEntrarToolStripMenuItem;
        [AccessedThroughProperty("ListaBaneosToolStripMenuItem")]
        private ToolStripMenuItem _ListaBaneosToolStripMenuItem;
        [AccessedThroughProperty("AutoOPRegToolStripMenuItem")]
        private ToolStripMenuItem _AutoOPRegToolStripMenuItem;
        [AccessedThroughProperty("InvitarAToolStripMenuItem")]
        private ToolStripMenuItem _InvitarAToolStripMenuItem;
        [AccessedThroughProperty("CheckBox3")]
        private CheckBox _CheckBox3;
        [AccessedThroughProperty("ContextMenuStrip4")]
        private ContextMenuStrip _ContextMenuStrip4;
        [AccessedThroughProperty("UnbanToolStripMenuItem")]
        private ToolStripMenuItem _UnbanToolStripMenuItem;
        [AccessedThroughProperty("ToolStripSeparator3")]
        private ToolStripSeparator _ToolStripSeparator3;
        [AccessedThroughProperty("DarOPToolStripMenuItem1")]
        private ToolStripMenuItem _DarOPToolStripMenuItem1;
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [AccessedThroughProperty("EnviarMenssageToolStripMenuItem")]
        private ToolStripMenuItem _EnviarMenssageToolStripMenuItem;
        [AccessedThroughProperty("LabelLag")]
        private Label _LabelLag;
        [AccessedThroughProperty("TextBox1")]
        private TextBox _TextBox1;
        [AccessedThroughProperty("QuitarOPToolStripMenuItem")]
        private ToolStripMenuItem _QuitarOPToolStripMenuItem;
        [AccessedThroughProperty("DarVOZVToolStripMenuItem")]
        private ToolStripMenuItem _DarVOZVToolStripMenuItem;
        [AccessedThroughProperty("Button5")]
        private Button _Button5;
        [AccessedThroughProperty("ToolStripDropDownButton1")]
        private ToolStripDropDownButton _ToolStripDropDownButton1;
        [AccessedThroughProperty("AbrirSALAToolStripMenuItem1")]
        private ToolStripMenuItem _AbrirSALAToolStripMenuItem1;
        [AccessedThroughProperty("ToolStripSeparator5")]
        private ToolStripSeparator _ToolStripSeparator5;
        [AccessedThroughProperty("CambiarNickToolStripMenuItem")]
        private ToolStripMenuItem _CambiarNickToolStripMenuItem;
        [AccessedThroughProperty("ToolStripSeparator4")]
        private ToolStripSeparator _ToolStripSeparator4;
        [AccessedThroughProperty("ListaCanalesToolStripMenuItem")]
        private ToolStripMenuItem _ListaCanalesToolStripMenuItem;
        [AccessedThroughProperty("StatusStrip1")]
        private StatusStrip _StatusStrip1;
        [AccessedThroughProperty("BloquearPrivadosToolStripMenuItem")]
        private ToolStripMenuItem _BloquearPrivadosToolStripMenuItem;
        [AccessedThroughProperty("InfoNickToolStripMenuItem")]
        private ToolStripMenuItem _InfoNickToolStripMenuItem;
        [AccessedThroughProperty("ConsultarCanalToolStripMenuItem")]
        private ToolStripMenuItem _ConsultarCanalToolStripMenuItem;
        [AccessedThroughProperty("ToolStripSeparator1")]
        private ToolStripSeparator _ToolStripSeparator1;
        /// <summary>
        /// Last designer field; like the others it is filled in by InitializeComponent, so it is
        /// null until the constructor has called it.
        /// </summary>
        [AccessedThroughProperty("NoMolestarONToolStripMenuItem")]
        private ToolStripMenuItem _NoMolestarONToolStripMenuItem;

    }
}
