/*
 * Dialog that asks for the name of a channel to join and leaves the answer in the public canal
 * field: the typed text after Accept or Enter, an empty string after Cancel or F1. It looks up the
 * open form named "Form1" when constructed, so that form must already be open. It sets the main
 * form's privFocus to true on load and resets it to false on the Accept, Cancel and F1 paths. F1
 * instead hides the dialog, sets isRejoin and runs the main form's reJoin on a thread-pool task.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
	[DesignerGenerated]
	public class frmchan : Form
	{
		private IContainer components;

		[AccessedThroughProperty("TextBox1")]
		private TextBox _TextBox1;

		[AccessedThroughProperty("Button1")]
		private Button _Button1;

		[AccessedThroughProperty("Button2")]
		private Button _Button2;

		[AccessedThroughProperty("Label1")]
		private Label _Label1;

		/// <summary>
		/// Result read by the caller after the dialog closes; empty means no channel was chosen.
		/// </summary>
		public string canal;

		private Form1 mainForm;

		internal virtual TextBox TextBox1
		{
			get
			{
				return this._TextBox1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Detaches the handler from the old control before attaching it to the new one, so
				// reassigning the property never leaves the handler on two text boxes.
				KeyEventHandler handler = new KeyEventHandler(this.TextBox1_KeyDown);
				TextBox textBox = this._TextBox1;
				if (textBox != null)
				{
					textBox.KeyDown -= handler;
				}
				this._TextBox1 = value;
				textBox = this._TextBox1;
				if (textBox != null)
				{
					textBox.KeyDown += handler;
				}
			}
		}

		internal virtual Button Button1
		{
			get
			{
				return this._Button1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.Button1_Click);
				Button button = this._Button1;
				if (button != null)
				{
					button.Click -= handler;
				}
				this._Button1 = value;
				button = this._Button1;
				if (button != null)
				{
					button.Click += handler;
				}
			}
		}

		internal virtual Button Button2
		{
			get
			{
				return this._Button2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.Button2_Click);
				Button button = this._Button2;
				if (button != null)
				{
					button.Click -= handler;
				}
				this._Button2 = value;
				button = this._Button2;
				if (button != null)
				{
					button.Click += handler;
				}
			}
		}

		internal virtual Label Label1
		{
			get
			{
				return this._Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label1 = value;
			}
		}

		public frmchan()
		{
			base.Load += new EventHandler(this.frmchan_Load);
			base.Shown += new EventHandler(this.frmchan_Shown);
			base.KeyDown += new KeyEventHandler(this.frmchan_KeyDown);
			this.canal = "";
			// Cast of the form registered under the name "Form1"; it is null when no such form is
			// open, and the handlers below would then throw.
			this.mainForm = (Form1)Application.OpenForms["Form1"];
			this.InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && this.components != null)
				{
					this.components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.TextBox1 = new TextBox();
			this.Button1 = new Button();
			this.Button2 = new Button();
			this.Label1 = new Label();
			base.SuspendLayout();

			this.TextBox1.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.TextBox1.Location = new Point(13, 110);
			this.TextBox1.Name = "TextBox1";
			this.TextBox1.Size = new Size(444, 22);
			this.TextBox1.TabIndex = 0;
			this.TextBox1.Text = "#";

			this.Button1.Location = new Point(388, 15);
			this.Button1.Name = "Button1";
			this.Button1.Size = new Size(77, 26);
			this.Button1.TabIndex = 1;
			this.Button1.Text = "Aceptar";
			this.Button1.UseVisualStyleBackColor = true;

			this.Button2.Location = new Point(388, 49);
			this.Button2.Name = "Button2";
			this.Button2.Size = new Size(77, 26);
			this.Button2.TabIndex = 2;
			this.Button2.Text = "Cancelar";
			this.Button2.UseVisualStyleBackColor = true;

			this.Label1.AutoSize = true;
			this.Label1.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label1.Location = new Point(13, 13);
			this.Label1.Name = "Label1";
			this.Label1.Size = new Size(300, 16);
			this.Label1.TabIndex = 3;
			this.Label1.Text = "Ingresa el nombre del canal al que deseas unirte:";

			base.AutoScaleDimensions = new SizeF(120f, 120f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.ClientSize = new Size(470, 147);
			base.Controls.Add(this.Label1);
			base.Controls.Add(this.Button2);
			base.Controls.Add(this.Button1);
			base.Controls.Add(this.TextBox1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmchan";
			base.ShowIcon = false;
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Unirse a un canal";
			base.TopMost = true;
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void frmchan_Load(object sender, EventArgs e)
		{
			this.mainForm.privFocus = true;
			// Replaces the "#" set in InitializeComponent with the saved FirstChan setting.
			this.TextBox1.Text = Mini_CalreRel.My.MySettingsProperty.Settings.FirstChan;
			this.TextBox1.Font = new Font("Microsoft Sans Serif", 8.2f, FontStyle.Regular);
			this.Label1.Font = new Font("Microsoft Sans Serif", 8.2f, FontStyle.Regular);
		}

		private void Button1_Click(object sender, EventArgs e)
		{
			// Stored exactly as typed, without trimming or checking for a leading "#".
			this.canal = this.TextBox1.Text;
			this.mainForm.privFocus = false;
			base.Close();
		}

		private void TextBox1_KeyDown(object sender, KeyEventArgs e)
		{
			// Suppressing the key keeps spaces out of the typed channel name.
			if (e.KeyCode == Keys.Space)
			{
				e.SuppressKeyPress = true;
			}
			// Same F1 path as frmchan_KeyDown; it is repeated here because key events go to the
			// focused text box, and KeyPreview is not enabled.
			if (e.KeyCode == Keys.F1)
			{
				base.Visible = false;
				this.mainForm.isRejoin = true;
				// reJoin runs off the UI thread; canal is cleared so the caller does not also join
				// by name.
				Task.Run(delegate
				{
					this.mainForm.reJoin();
				});
				this.canal = "";
				this.mainForm.privFocus = false;
				base.Close();
			}
			if (e.KeyCode == Keys.Return)
			{
				// Suppressing Enter keeps it from reaching the text box, and PerformClick sends it
				// through the same Accept path as the button.
				e.SuppressKeyPress = true;

				this.mainForm.privFocus = false;
				Button1.PerformClick();
			}
		}

		private void frmchan_Shown(object sender, EventArgs e)
		{
			// Focus is set on Shown rather than Load because the control can only take focus once
			// the form is visible.
			this.TextBox1.Focus();
		}

		private void Button2_Click(object sender, EventArgs e)
		{
			// An empty canal tells the caller nothing should be joined.
			this.canal = "";
			this.mainForm.privFocus = false;
			base.Close();

		}

		private void frmchan_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				base.Visible = false;
				this.mainForm.isRejoin = true;
				Task.Run(delegate
				{
					this.mainForm.reJoin();
				});
				this.canal = "";
				this.mainForm.privFocus = false;
				base.Close();
			}
		}
	}
}
