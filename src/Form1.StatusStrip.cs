/*
 * Keeps the form's menu items, text box, label and status strip in backing fields, and hands back
 * the internal helpers used during an IRC session. Each setter that carries a handler first
 * unhooks it from the old control and then hooks it to the new one, so swapping a control never
 * leaves a handler on both. The helpers check a nick against the shared nicksConectadosGlobal
 * table, clear the getingModes flag after a delay, test internet access over HTTP, and choose,
 * save and join a first channel. The pong handler turns a running stopwatch into a lag reading on
 * LabelLag, sends extra pings, and at 60 seconds quits and closes the form.
 */
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using System;
using System.Drawing;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mini_CalreRel
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Its setter removes EnviarMenssageToolStripMenuItem_Click from the old item before
		/// storing the new one and then adds it to the new one. A null value leaves the field empty
		/// with no handler attached, and setting the same item again ends with exactly one
		/// subscription.
		/// </summary>
		internal virtual ToolStripMenuItem EnviarMenssageToolStripMenuItem
		{
			get
			{
				return _EnviarMenssageToolStripMenuItem;
			}
			// Synchronized makes the setter lock the form instance, so two setters cannot
			// interleave their unhook, store and hook steps.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = EnviarMenssageToolStripMenuItem_Click;
				ToolStripMenuItem enviarMenssageToolStripMenuItem = _EnviarMenssageToolStripMenuItem;
				if (enviarMenssageToolStripMenuItem != null)
				{
					enviarMenssageToolStripMenuItem.Click -= handler;
				}
				_EnviarMenssageToolStripMenuItem = value;
				enviarMenssageToolStripMenuItem = _EnviarMenssageToolStripMenuItem;
				if (enviarMenssageToolStripMenuItem != null)
				{
					enviarMenssageToolStripMenuItem.Click += handler;
				}
			}
		}

		/// <summary>
		/// Has no event wiring; the pong handler writes the lag text and color to this label.
		/// </summary>
		internal virtual Label LabelLag
		{
			get
			{
				return _LabelLag;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_LabelLag = value;
			}
		}

		internal virtual TextBox TextBox1
		{
			get
			{
				return _TextBox1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// TextBox1 carries two handlers, KeyDown and MouseDown, and both move together so
				// neither is left on a replaced text box.
				KeyEventHandler handler = TextBox1_KeyDown;
				MouseEventHandler mouseHandler = TextBox1_MouseDown;
				TextBox textBox = _TextBox1;
				if (textBox != null)
				{
					textBox.KeyDown -= handler;
					textBox.MouseDown -= mouseHandler;
				}
				_TextBox1 = value;
				textBox = _TextBox1;
				if (textBox != null)
				{
					textBox.KeyDown += handler;
					textBox.MouseDown += mouseHandler;
				}
			}
		}

		internal virtual ToolStripMenuItem QuitarOPToolStripMenuItem
		{
			get
			{
				return _QuitarOPToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = QuitarOPToolStripMenuItem_Click;
				ToolStripMenuItem quitarOPToolStripMenuItem = _QuitarOPToolStripMenuItem;
				if (quitarOPToolStripMenuItem != null)
				{
					quitarOPToolStripMenuItem.Click -= handler;
				}
				_QuitarOPToolStripMenuItem = value;
				quitarOPToolStripMenuItem = _QuitarOPToolStripMenuItem;
				if (quitarOPToolStripMenuItem != null)
				{
					quitarOPToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual ToolStripMenuItem DarVOZVToolStripMenuItem
		{
			get
			{
				return _DarVOZVToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = DarVOZVToolStripMenuItem_Click;
				ToolStripMenuItem darVOZVToolStripMenuItem = _DarVOZVToolStripMenuItem;
				if (darVOZVToolStripMenuItem != null)
				{
					darVOZVToolStripMenuItem.Click -= handler;
				}
				_DarVOZVToolStripMenuItem = value;
				darVOZVToolStripMenuItem = _DarVOZVToolStripMenuItem;
				if (darVOZVToolStripMenuItem != null)
				{
					darVOZVToolStripMenuItem.Click += handler;
				}
			}
		}

		/// <summary>
		/// Plain store with no handlers attached.
		/// </summary>
		internal virtual Button Button5
		{
			get
			{
				return _Button5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button5 = value;
			}
		}

		internal virtual ToolStripDropDownButton ToolStripDropDownButton1
		{
			get
			{
				return _ToolStripDropDownButton1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripDropDownButton1 = value;
			}
		}

		internal virtual ToolStripMenuItem AbrirSALAToolStripMenuItem1
		{
			get
			{
				return _AbrirSALAToolStripMenuItem1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = AbrirSALAToolStripMenuItem1_Click;
				ToolStripMenuItem abrirSALAToolStripMenuItem = _AbrirSALAToolStripMenuItem1;
				if (abrirSALAToolStripMenuItem != null)
				{
					abrirSALAToolStripMenuItem.Click -= handler;
				}
				_AbrirSALAToolStripMenuItem1 = value;
				abrirSALAToolStripMenuItem = _AbrirSALAToolStripMenuItem1;
				if (abrirSALAToolStripMenuItem != null)
				{
					abrirSALAToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual ToolStripSeparator ToolStripSeparator5
		{
			get
			{
				return _ToolStripSeparator5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator5 = value;
			}
		}

		internal virtual ToolStripMenuItem CambiarNickToolStripMenuItem
		{
			get
			{
				return _CambiarNickToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = CambiarNickToolStripMenuItem_Click;
				ToolStripMenuItem cambiarNickToolStripMenuItem = _CambiarNickToolStripMenuItem;
				if (cambiarNickToolStripMenuItem != null)
				{
					cambiarNickToolStripMenuItem.Click -= handler;
				}
				_CambiarNickToolStripMenuItem = value;
				cambiarNickToolStripMenuItem = _CambiarNickToolStripMenuItem;
				if (cambiarNickToolStripMenuItem != null)
				{
					cambiarNickToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual ToolStripSeparator ToolStripSeparator4
		{
			get
			{
				return _ToolStripSeparator4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator4 = value;
			}
		}

		internal virtual ToolStripMenuItem ListaCanalesToolStripMenuItem
		{
			get
			{
				return _ListaCanalesToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = ListaCanalesToolStripMenuItem_Click;
				ToolStripMenuItem listaCanalesToolStripMenuItem = _ListaCanalesToolStripMenuItem;
				if (listaCanalesToolStripMenuItem != null)
				{
					listaCanalesToolStripMenuItem.Click -= handler;
				}
				_ListaCanalesToolStripMenuItem = value;
				listaCanalesToolStripMenuItem = _ListaCanalesToolStripMenuItem;
				if (listaCanalesToolStripMenuItem != null)
				{
					listaCanalesToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual StatusStrip StatusStrip1
		{
			get
			{
				return _StatusStrip1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_StatusStrip1 = value;
			}
		}

		internal virtual ToolStripMenuItem BloquearPrivadosToolStripMenuItem
		{
			get
			{
				return _BloquearPrivadosToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = BloquearPrivadosToolStripMenuItem_Click;
				ToolStripMenuItem bloquearPrivadosToolStripMenuItem = _BloquearPrivadosToolStripMenuItem;
				if (bloquearPrivadosToolStripMenuItem != null)
				{
					bloquearPrivadosToolStripMenuItem.Click -= handler;
				}
				_BloquearPrivadosToolStripMenuItem = value;
				bloquearPrivadosToolStripMenuItem = _BloquearPrivadosToolStripMenuItem;
				if (bloquearPrivadosToolStripMenuItem != null)
				{
					bloquearPrivadosToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual ToolStripMenuItem InfoNickToolStripMenuItem
		{
			get
			{
				return _InfoNickToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = InfoNickToolStripMenuItem_Click;
				ToolStripMenuItem infoNickToolStripMenuItem = _InfoNickToolStripMenuItem;
				if (infoNickToolStripMenuItem != null)
				{
					infoNickToolStripMenuItem.Click -= handler;
				}
				_InfoNickToolStripMenuItem = value;
				infoNickToolStripMenuItem = _InfoNickToolStripMenuItem;
				if (infoNickToolStripMenuItem != null)
				{
					infoNickToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual ToolStripMenuItem ConsultarCanalToolStripMenuItem
		{
			get
			{
				return _ConsultarCanalToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = ConsultarCanalToolStripMenuItem_Click;
				ToolStripMenuItem consultarCanalToolStripMenuItem = _ConsultarCanalToolStripMenuItem;
				if (consultarCanalToolStripMenuItem != null)
				{
					consultarCanalToolStripMenuItem.Click -= handler;
				}
				_ConsultarCanalToolStripMenuItem = value;
				consultarCanalToolStripMenuItem = _ConsultarCanalToolStripMenuItem;
				if (consultarCanalToolStripMenuItem != null)
				{
					consultarCanalToolStripMenuItem.Click += handler;
				}
			}
		}

		internal virtual ToolStripSeparator ToolStripSeparator1
		{
			get
			{
				return _ToolStripSeparator1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator1 = value;
			}
		}

		internal virtual ToolStripMenuItem NoMolestarONToolStripMenuItem
		{
			get
			{
				return _NoMolestarONToolStripMenuItem;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = NoMolestarONToolStripMenuItem_Click;
				ToolStripMenuItem noMolestarONToolStripMenuItem = _NoMolestarONToolStripMenuItem;
				if (noMolestarONToolStripMenuItem != null)
				{
					noMolestarONToolStripMenuItem.Click -= handler;
				}
				_NoMolestarONToolStripMenuItem = value;
				noMolestarONToolStripMenuItem = _NoMolestarONToolStripMenuItem;
				if (noMolestarONToolStripMenuItem != null)
				{
					noMolestarONToolStripMenuItem.Click += handler;
				}
			}
		}

		/// <summary>
		/// True when the nick is not a key in nicksConectadosGlobal. The lookup follows that
		/// table's key comparer, so a nick that still has a mode prefix may not match a stored
		/// cleaned nick.
		/// </summary>
		private bool NickNoConectado(string wnick)
		{
			return !nicksConectadosGlobal.ContainsKey(wnick);
		}

		/// <summary>
		/// Both UnirPrimerCanal wrappers only forward to JoinFirstChannel and add no behavior of
		/// their own.
		/// </summary>
		private void UnirPrimerCanal1()
		{
			JoinFirstChannel();
		}

		private void UnirPrimerCanal2()
		{
			JoinFirstChannel();
		}

		/// <summary>
		/// Thread.Sleep blocks whichever thread calls this for 10 seconds before clearing
		/// getingModes. On the UI thread the form would stop responding for that long. The three
		/// TerminarGetingModes methods have the same body.
		/// </summary>
		private void TerminarGetingModes1()
		{
			Thread.Sleep(10000);
			getingModes = false;
		}

		private void TerminarGetingModes2()
		{
			Thread.Sleep(10000);
			getingModes = false;
		}

		private void TerminarGetingModes3()
		{
			Thread.Sleep(10000);
			getingModes = false;
		}

		/// <summary>
		/// All seven LimpiarNick methods return LimpiarPrefijos(n) unchanged, so a change to nick
		/// cleaning belongs in LimpiarPrefijos.
		/// </summary>
		private string LimpiarNick1(string n)
		{
			return LimpiarPrefijos(n);
		}

		private string LimpiarNick2(string n)
		{
			return LimpiarPrefijos(n);
		}

		private string LimpiarNick3(string n)
		{
			return LimpiarPrefijos(n);
		}

		private string LimpiarNick4(string n)
		{
			return LimpiarPrefijos(n);
		}

		private string LimpiarNick5(string n)
		{
			return LimpiarPrefijos(n);
		}

		private string LimpiarNick6(string n)
		{
			return LimpiarPrefijos(n);
		}

		private string LimpiarNick7(string n)
		{
			return LimpiarPrefijos(n);
		}

		/// <summary>
		/// Returns true only when a GET to the endpoint answers with a 2xx status. A timeout, DNS
		/// failure or any other exception is caught and reported as false.
		/// </summary>
		private async Task<bool> HayConexionInternet()
		{
			try
			{
				using HttpClient httpClient = new HttpClient();
				// Caps the wait at 2 seconds, so an offline check costs at most about that long
				// instead of the client's default timeout.
				httpClient.Timeout = TimeSpan.FromSeconds(2.0);
				HttpResponseMessage response = await httpClient.GetAsync("http://clients3.google.com/generate_204");
				return response.IsSuccessStatusCode;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Ignores the pong unless the stopwatch is running, so a pong with no timed ping open
		/// changes nothing. Stop and Reset come before any UI work, so the next measurement starts
		/// from zero even when the form has no handle yet.
		/// </summary>
		private async void irc_OnPong(object sender, PongEventArgs e)
		{
			if (!this.stopwatch.IsRunning)
				return;
			this.stopwatch.Stop();
			// For example, 1500 ms elapsed gives 1.5 seconds.
			double lagSeconds = (double)this.stopwatch.ElapsedMilliseconds / 1000.0;
			this.stopwatch.Reset();
			// Invoke needs a window handle. Returning here skips the display when the form has not
			// been created yet.
			if (!this.IsHandleCreated)
				return;
			// The pong event is handled off the UI thread, so updates to the label and calls that
			// close the form are marshalled through Invoke.
			this.Invoke((MethodInvoker)(() =>
			{
				// The "00.000s" format pads to two integer digits and three decimals and keeps the
				// trailing s as a literal, so 0.5 shows as "00.500s".
				this.LabelLag.Text = lagSeconds.ToString("00.000s");
				if (lagSeconds == 0.0)
					this.LabelLag.ForeColor = Color.FromArgb(244, 67, 54);
				// The checks are not exclusive, and a later match overwrites an earlier color. Any
				// lag below 0.3 seconds stays red (244,67,54), and any lag from 0.3 seconds up
				// ends orange (255,152,0). For example, 0.25 gives red and 1.5 gives orange.
				if (lagSeconds >= 0.0)
					this.LabelLag.ForeColor = Color.FromArgb(244, 67, 54);
				if (lagSeconds >= 0.300 && lagSeconds <= 0.600)
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				if (lagSeconds >= 0.600 && lagSeconds <= 1.200)
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				if (lagSeconds >= 1.200 && lagSeconds <= 1.800)
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				if (lagSeconds >= 1.800)
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				if (lagSeconds >= 3.0)
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				// The 5, 10, 20 and 60 second blocks add up. A 12 second lag sends two RfcPing
				// calls, 25 seconds sends three, and 60 or more sends four before quitting.
				if (lagSeconds >= 5.0)
				{
					this.irc.RfcPing(nick);
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				}
				if (lagSeconds >= 10.0)
				{
					this.irc.RfcPing(nick);
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				}
				if (lagSeconds >= 20.0)
				{
					this.irc.RfcPing(nick);
					this.LabelLag.ForeColor = Color.FromArgb(255, 152, 0);
				}
				// Sends the quit message before Disconnect so the server receives it. Close then
				// ends the form from the UI thread.
				if (lagSeconds >= 60.0)
				{
					this.irc.RfcPing(nick);
					this.irc.RfcQuit("Lag > 60s");
					this.irc.Disconnect();
					Close();
				}
			}));
		}

		/// <summary>
		/// async void, so a caller cannot await it or catch its exceptions. Nothing happens unless
		/// the frmchan dialog returns OK.
		/// </summary>
		private async void ElegirPrimerCanal()
		{
			if (MyProject.Forms.frmchan.ShowDialog() == DialogResult.OK)
			{
				string c = MyProject.Forms.frmchan.canal;
				// currentChannel and getingModes are set before the join is sent, so code that
				// reacts to the join sees the new channel and the raised flag.
				currentChannel = c;
				getingModes = true;
				// Task.Delay waits 200 ms without blocking the UI thread, unlike the Thread.Sleep
				// used in TerminarGetingModes.
				await Task.Delay(200);
				// The chosen channel is saved as FirstChan before joining, so it is kept even if
				// the join fails.
				MySettingsProperty.Settings.FirstChan = c;
				MySettingsProperty.Settings.Save();
				irc.RfcJoin(c);
			}
		}
	}
}
