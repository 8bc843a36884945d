using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Mini_CalreRel
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		
		internal virtual System.Windows.Forms.TabControl TabControl1
		{
			get
			{
				return _TabControl1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				MouseEventHandler value_MouseDown = new MouseEventHandler(TabControl1_MouseDown);
				DrawItemEventHandler value_DrawItem = new DrawItemEventHandler(TabControl1_DrawItem);
				EventHandler value_SelectedIndexChanged = new EventHandler(TabControl1_SelectedIndexChanged);
				MouseEventHandler value_MouseUp = new MouseEventHandler(TabControl1_MouseUp);
				LayoutEventHandler value_Layout = new LayoutEventHandler(TabControl1_Layout);
				var withEventsField__TabControl1 = _TabControl1;
				if (withEventsField__TabControl1 != null)
				{
					withEventsField__TabControl1.MouseDown -= value_MouseDown;
					withEventsField__TabControl1.DrawItem -= value_DrawItem;
					withEventsField__TabControl1.SelectedIndexChanged -= value_SelectedIndexChanged;
					withEventsField__TabControl1.MouseUp -= value_MouseUp;
					withEventsField__TabControl1.Layout -= value_Layout;
				}

				_TabControl1 = value;
				withEventsField__TabControl1 = _TabControl1;
				if (withEventsField__TabControl1 != null)
				{
					withEventsField__TabControl1.MouseDown += value_MouseDown;
					withEventsField__TabControl1.DrawItem += value_DrawItem;
					withEventsField__TabControl1.SelectedIndexChanged += value_SelectedIndexChanged;
					withEventsField__TabControl1.MouseUp += value_MouseUp;
					withEventsField__TabControl1.Layout += value_Layout;
				}
			}
		}

		internal virtual ContextMenuStrip ContextMenuStrip1
		{
			get
			{
				return _ContextMenuStrip1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ContextMenuStrip1 = value;
			}
		}

		internal virtual ToolStripMenuItem CloseToolStripMenuItem
		{
			get
			{
				return _CloseToolStripMenuItem;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_Click = new EventHandler(CloseToolStripMenuItem_Click);
				var withEventsField__CloseToolStripMenuItem = _CloseToolStripMenuItem;
				if (withEventsField__CloseToolStripMenuItem != null)
				{
					withEventsField__CloseToolStripMenuItem.Click -= value_Click;
				}

				_CloseToolStripMenuItem = value;
				withEventsField__CloseToolStripMenuItem = _CloseToolStripMenuItem;
				if (withEventsField__CloseToolStripMenuItem != null)
				{
					withEventsField__CloseToolStripMenuItem.Click += value_Click;
				}
			}
		}

		internal virtual CheckBox CheckBox1
		{
			get
			{
				return _CheckBox1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_CheckedChanged = new EventHandler(CheckBox1_CheckedChanged);
				var withEventsField__CheckBox1 = _CheckBox1;
				if (withEventsField__CheckBox1 != null)
				{
					withEventsField__CheckBox1.CheckedChanged -= value_CheckedChanged;
				}

				_CheckBox1 = value;
				withEventsField__CheckBox1 = _CheckBox1;
				if (withEventsField__CheckBox1 != null)
				{
					withEventsField__CheckBox1.CheckedChanged += value_CheckedChanged;
				}
			}
		}

		internal virtual CheckBox CheckBox2
		{
			get
			{
				return _CheckBox2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_CheckedChanged = new EventHandler(CheckBox2_CheckedChanged);
				var withEventsField__CheckBox2 = _CheckBox2;
				if (withEventsField__CheckBox2 != null)
				{
					withEventsField__CheckBox2.CheckedChanged -= value_CheckedChanged;
				}

				_CheckBox2 = value;
				withEventsField__CheckBox2 = _CheckBox2;
				if (withEventsField__CheckBox2 != null)
				{
					withEventsField__CheckBox2.CheckedChanged += value_CheckedChanged;
				}
			}
		}

		internal virtual PictureBox PictureBox1
		{
			get
			{
				return _PictureBox1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_Click = new EventHandler(PictureBox1_Click);
				var withEventsField__PictureBox1 = _PictureBox1;
				if (withEventsField__PictureBox1 != null)
				{
					withEventsField__PictureBox1.Click -= value_Click;
				}

				_PictureBox1 = value;
				withEventsField__PictureBox1 = _PictureBox1;
				if (withEventsField__PictureBox1 != null)
				{
					withEventsField__PictureBox1.Click += value_Click;
				}
			}
		}

		internal virtual TabPage TabPage1
		{
			get
			{
				return _TabPage1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TabPage1 = value;
			}
		}

		internal virtual Button Button2
		{
			get
			{
				return _Button2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_Click = new EventHandler(Button2_Click);
				var withEventsField__Button2 = _Button2;
				if (withEventsField__Button2 != null)
				{
					withEventsField__Button2.Click -= value_Click;
				}

				_Button2 = value;
				withEventsField__Button2 = _Button2;
				if (withEventsField__Button2 != null)
				{
					withEventsField__Button2.Click += value_Click;
				}
			}
		}

		internal virtual Button Button3
		{
			get
			{
				return _Button3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_Click = new EventHandler(Button3_Click);
				var withEventsField__Button3 = _Button3;
				if (withEventsField__Button3 != null)
				{
					withEventsField__Button3.Click -= value_Click;
				}

				_Button3 = value;
				withEventsField__Button3 = _Button3;
				if (withEventsField__Button3 != null)
				{
					withEventsField__Button3.Click += value_Click;
				}
			}
		}

		internal virtual PictureBox PictureBox4
		{
			get
			{
				return _PictureBox4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value_Click = new EventHandler(PictureBox4_Click);
				var withEventsField__PictureBox4 = _PictureBox4;
				if (withEventsField__PictureBox4 != null)
				{
					withEventsField__PictureBox4.Click -= value_Click;
				}

				_PictureBox4 = value;
				withEventsField__PictureBox4 = _PictureBox4;
				if (withEventsField__PictureBox4 != null)
				{
					withEventsField__PictureBox4.Click += value_Click;
				}
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			TabControl1 = new System.Windows.Forms.TabControl();
			ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
			CloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			TabPage1 = new System.Windows.Forms.TabPage();
			StatusTextBox = new System.Windows.Forms.RichTextBox();
			PictureBox4 = new System.Windows.Forms.PictureBox();
			Button3 = new System.Windows.Forms.Button();
			Button2 = new System.Windows.Forms.Button();
			CheckBox2 = new System.Windows.Forms.CheckBox();
			CheckBox1 = new System.Windows.Forms.CheckBox();
			PictureBox1 = new System.Windows.Forms.PictureBox();
			PictureBox3 = new System.Windows.Forms.PictureBox();
			PictureBox2 = new System.Windows.Forms.PictureBox();
			Button4 = new System.Windows.Forms.Button();
			Label1 = new System.Windows.Forms.Label();
			ComboBox1 = new System.Windows.Forms.ComboBox();
			Timer1 = new System.Windows.Forms.Timer(components);
			ToolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
			AbrirSALAToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			CambiarNickToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			StatusStrip1 = new System.Windows.Forms.StatusStrip();
			ContextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(components);
			PonerIgnoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			InfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			ContextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(components);
			InfoCanalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			TabControl1.SuspendLayout();
			ContextMenuStrip1.SuspendLayout();
			TabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)PictureBox4).BeginInit();
			((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
			((System.ComponentModel.ISupportInitialize)PictureBox3).BeginInit();
			((System.ComponentModel.ISupportInitialize)PictureBox2).BeginInit();
			StatusStrip1.SuspendLayout();
			ContextMenuStrip2.SuspendLayout();
			ContextMenuStrip3.SuspendLayout();
			this.SuspendLayout();
			// 
			// TabControl1
			// 
			TabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			TabControl1.AllowDrop = true;
			TabControl1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			TabControl1.ContextMenuStrip = ContextMenuStrip1;
			TabControl1.Controls.Add(TabPage1);
			TabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			TabControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			TabControl1.HotTrack = true;
			TabControl1.Location = new System.Drawing.Point(-4, 36);
			TabControl1.Margin = new System.Windows.Forms.Padding(0);
			TabControl1.Name = "TabControl1";
			TabControl1.SelectedIndex = 0;
			TabControl1.Size = new System.Drawing.Size(1326, 518);
			TabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			TabControl1.TabIndex = 0;
			// 
			// ContextMenuStrip1
			// 
			ContextMenuStrip1.AllowMerge = false;
			ContextMenuStrip1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			ContextMenuStrip1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			ContextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			ContextMenuStrip1.Items.AddRange(new ToolStripItem[] { CloseToolStripMenuItem });
			ContextMenuStrip1.Name = "ContextMenuStrip1";
			ContextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			ContextMenuStrip1.ShowImageMargin = false;
			ContextMenuStrip1.Size = new System.Drawing.Size(102, 28);
			// 
			// CloseToolStripMenuItem
			// 
			CloseToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			CloseToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			CloseToolStripMenuItem.Name = "CloseToolStripMenuItem";
			CloseToolStripMenuItem.Size = new System.Drawing.Size(101, 24);
			CloseToolStripMenuItem.Text = "Cerrar";
			CloseToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			CloseToolStripMenuItem.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
			// 
			// TabPage1
			// 
			TabPage1.BackColor = System.Drawing.Color.Transparent;
			TabPage1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			TabPage1.Controls.Add(StatusTextBox);
			TabPage1.Location = new System.Drawing.Point(4, 4);
			TabPage1.Margin = new System.Windows.Forms.Padding(4);
			TabPage1.Name = "TabPage1";
			TabPage1.Padding = new System.Windows.Forms.Padding(4);
			TabPage1.Size = new System.Drawing.Size(1318, 483);
			TabPage1.TabIndex = 0;
			TabPage1.Text = "Estado";
			// 
			// StatusTextBox
			// 
			StatusTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			StatusTextBox.BackColor = System.Drawing.Color.DarkGray;
			StatusTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			StatusTextBox.Font = new System.Drawing.Font("Lucida Console", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			StatusTextBox.Location = new System.Drawing.Point(4, 1);
			StatusTextBox.Name = "StatusTextBox";
			StatusTextBox.ReadOnly = true;
			StatusTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			StatusTextBox.Size = new System.Drawing.Size(1312, 482);
			StatusTextBox.TabIndex = 1;
			StatusTextBox.Text = "";
			// 
			// PictureBox4
			// 
			PictureBox4.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			PictureBox4.BackColor = System.Drawing.Color.CadetBlue;
			PictureBox4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			PictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
			PictureBox4.Location = new System.Drawing.Point(1248, 7);
			PictureBox4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			PictureBox4.Name = "PictureBox4";
			PictureBox4.Size = new System.Drawing.Size(27, 27);
			PictureBox4.TabIndex = 42;
			PictureBox4.TabStop = false;
			// 
			// Button3
			// 
			Button3.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			Button3.AutoSize = true;
			Button3.Cursor = System.Windows.Forms.Cursors.Hand;
			Button3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			Button3.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			Button3.Location = new System.Drawing.Point(1106, 4);
			Button3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			Button3.Name = "Button3";
			Button3.Size = new System.Drawing.Size(32, 32);
			Button3.TabIndex = 41;
			Button3.Text = "-";
			Button3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			Button3.UseVisualStyleBackColor = true;
			// 
			// Button2
			// 
			Button2.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			Button2.AutoSize = true;
			Button2.Cursor = System.Windows.Forms.Cursors.Hand;
			Button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			Button2.Location = new System.Drawing.Point(1060, 4);
			Button2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			Button2.Name = "Button2";
			Button2.Size = new System.Drawing.Size(32, 32);
			Button2.TabIndex = 40;
			Button2.Text = "+";
			Button2.UseVisualStyleBackColor = true;
			// 
			// CheckBox2
			// 
			CheckBox2.AutoSize = true;
			CheckBox2.BackColor = System.Drawing.Color.FromArgb(Conversions.ToInteger(224), Conversions.ToInteger(224), Conversions.ToInteger(224));
			CheckBox2.Checked = true;
			CheckBox2.CheckState = System.Windows.Forms.CheckState.Checked;
			CheckBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			CheckBox2.Location = new System.Drawing.Point(858, 8);
			CheckBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			CheckBox2.Name = "CheckBox2";
			CheckBox2.Size = new System.Drawing.Size(164, 24);
			CheckBox2.TabIndex = 39;
			CheckBox2.Text = "Mostrar Salidas";
			CheckBox2.UseVisualStyleBackColor = false;
			// 
			// CheckBox1
			// 
			CheckBox1.AutoSize = true;
			CheckBox1.BackColor = System.Drawing.Color.FromArgb(Conversions.ToInteger(224), Conversions.ToInteger(224), Conversions.ToInteger(224));
			CheckBox1.Checked = true;
			CheckBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			CheckBox1.Location = new System.Drawing.Point(656, 8);
			CheckBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			CheckBox1.Name = "CheckBox1";
			CheckBox1.Size = new System.Drawing.Size(177, 24);
			CheckBox1.TabIndex = 38;
			CheckBox1.Text = "Mostrar Entradas";
			CheckBox1.UseVisualStyleBackColor = false;
			// 
			// PictureBox1
			// 
			PictureBox1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			PictureBox1.BackColor = System.Drawing.Color.DarkGray;
			PictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			PictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
			PictureBox1.Location = new System.Drawing.Point(1174, 7);
			PictureBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			PictureBox1.Name = "PictureBox1";
			PictureBox1.Size = new System.Drawing.Size(27, 27);
			PictureBox1.TabIndex = 37;
			PictureBox1.TabStop = false;
			// 
			// PictureBox3
			// 
			PictureBox3.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			PictureBox3.BackColor = System.Drawing.Color.Goldenrod;
			PictureBox3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			PictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
			PictureBox3.Location = new System.Drawing.Point(1285, 7);
			PictureBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			PictureBox3.Name = "PictureBox3";
			PictureBox3.Size = new System.Drawing.Size(27, 27);
			PictureBox3.TabIndex = 36;
			PictureBox3.TabStop = false;
			// 
			// PictureBox2
			// 
			PictureBox2.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			PictureBox2.BackColor = System.Drawing.Color.SteelBlue;
			PictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			PictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
			PictureBox2.Location = new System.Drawing.Point(1211, 7);
			PictureBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			PictureBox2.Name = "PictureBox2";
			PictureBox2.Size = new System.Drawing.Size(27, 27);
			PictureBox2.TabIndex = 35;
			PictureBox2.TabStop = false;
			// 
			// Button4
			// 
			Button4.BackColor = System.Drawing.SystemColors.ControlLight;
			Button4.Cursor = System.Windows.Forms.Cursors.Hand;
			Button4.Enabled = false;
			Button4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			Button4.Location = new System.Drawing.Point(434, 4);
			Button4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			Button4.Name = "Button4";
			Button4.Size = new System.Drawing.Size(189, 35);
			Button4.TabIndex = 0;
			Button4.Text = "CONECTAR";
			Button4.UseVisualStyleBackColor = true;
			// 
			// Label1
			// 
			Label1.AutoSize = true;
			Label1.BackColor = System.Drawing.Color.FromArgb(Conversions.ToInteger(224), Conversions.ToInteger(224), Conversions.ToInteger(224));
			Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			Label1.Location = new System.Drawing.Point(119, 8);
			Label1.Name = "Label1";
			Label1.Size = new System.Drawing.Size(85, 20);
			Label1.TabIndex = 32;
			Label1.Text = "Servidor:";
			// 
			// ComboBox1
			// 
			ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			ComboBox1.FormattingEnabled = true;
			ComboBox1.Items.AddRange(new object[] { "irc.irc-hispano.org", "irc.chathispano.com", "dune.irc-hispano.org", "jupiter.irc-hispano.org", "kalisto.irc-hispano.org", "libres.irc-hispano.org", "omega.irc-hispano.org", "pulsar.irc-hispano.org", "rhea.irc-hispano.org", "ssl.chathispano.com" });
			ComboBox1.Location = new System.Drawing.Point(212, 5);
			ComboBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			ComboBox1.Name = "ComboBox1";
			ComboBox1.Size = new System.Drawing.Size(182, 26);
			ComboBox1.TabIndex = 30;
			// 
			// Timer1
			// 
			Timer1.Enabled = true;
			Timer1.Interval = 500;
			// 
			// ToolStripDropDownButton1
			// 
			ToolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] { AbrirSALAToolStripMenuItem1, ToolStripSeparator1, CambiarNickToolStripMenuItem });
			ToolStripDropDownButton1.Enabled = false;
			ToolStripDropDownButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			ToolStripDropDownButton1.ForeColor = System.Drawing.Color.Black;
			ToolStripDropDownButton1.Image = (System.Drawing.Image)resources.GetObject("ToolStripDropDownButton1.Image");
			ToolStripDropDownButton1.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			ToolStripDropDownButton1.ImageTransparentColor = System.Drawing.SystemColors.WindowText;
			ToolStripDropDownButton1.Name = "ToolStripDropDownButton1";
			ToolStripDropDownButton1.Size = new System.Drawing.Size(88, 24);
			ToolStripDropDownButton1.Text = "Menu";
			ToolStripDropDownButton1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			ToolStripDropDownButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			// 
			// AbrirSALAToolStripMenuItem1
			// 
			AbrirSALAToolStripMenuItem1.Name = "AbrirSALAToolStripMenuItem1";
			AbrirSALAToolStripMenuItem1.Size = new System.Drawing.Size(205, 26);
			AbrirSALAToolStripMenuItem1.Text = "Abrir Canal";
			// 
			// ToolStripSeparator1
			// 
			ToolStripSeparator1.Name = "ToolStripSeparator1";
			ToolStripSeparator1.Size = new System.Drawing.Size(202, 6);
			// 
			// CambiarNickToolStripMenuItem
			// 
			CambiarNickToolStripMenuItem.Name = "CambiarNickToolStripMenuItem";
			CambiarNickToolStripMenuItem.Size = new System.Drawing.Size(205, 26);
			CambiarNickToolStripMenuItem.Text = "Cambiar Nick";
			// 
			// StatusStrip1
			// 
			StatusStrip1.BackColor = System.Drawing.Color.FromArgb(Conversions.ToInteger(224), Conversions.ToInteger(224), Conversions.ToInteger(224));
			StatusStrip1.Dock = System.Windows.Forms.DockStyle.Top;
			StatusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			StatusStrip1.Items.AddRange(new ToolStripItem[] { ToolStripDropDownButton1 });
			StatusStrip1.Location = new System.Drawing.Point(0, 0);
			StatusStrip1.Name = "StatusStrip1";
			StatusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 12, 0);
			StatusStrip1.Size = new System.Drawing.Size(1322, 26);
			StatusStrip1.SizingGrip = false;
			StatusStrip1.TabIndex = 29;
			StatusStrip1.Text = "Menu";
			// 
			// ContextMenuStrip2
			// 
			ContextMenuStrip2.AllowMerge = false;
			ContextMenuStrip2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			ContextMenuStrip2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			ContextMenuStrip2.ImageScalingSize = new System.Drawing.Size(20, 20);
			ContextMenuStrip2.Items.AddRange(new ToolStripItem[] { PonerIgnoreToolStripMenuItem, InfoToolStripMenuItem });
			ContextMenuStrip2.Name = "ContextMenuStrip2";
			ContextMenuStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			ContextMenuStrip2.ShowImageMargin = false;
			ContextMenuStrip2.Size = new System.Drawing.Size(149, 52);
			// 
			// PonerIgnoreToolStripMenuItem
			// 
			PonerIgnoreToolStripMenuItem.Name = "PonerIgnoreToolStripMenuItem";
			PonerIgnoreToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
			PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
			// 
			// InfoToolStripMenuItem
			// 
			InfoToolStripMenuItem.Name = "InfoToolStripMenuItem";
			InfoToolStripMenuItem.Size = new System.Drawing.Size(148, 24);
			InfoToolStripMenuItem.Text = "Info Usuario";
			// 
			// ContextMenuStrip3
			// 
			ContextMenuStrip3.ImageScalingSize = new System.Drawing.Size(20, 20);
			ContextMenuStrip3.Items.AddRange(new ToolStripItem[] { InfoCanalToolStripMenuItem });
			ContextMenuStrip3.Name = "ContextMenuStrip3";
			ContextMenuStrip3.ShowImageMargin = false;
			ContextMenuStrip3.Size = new System.Drawing.Size(129, 28);
			// 
			// InfoCanalToolStripMenuItem
			// 
			InfoCanalToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			InfoCanalToolStripMenuItem.Name = "InfoCanalToolStripMenuItem";
			InfoCanalToolStripMenuItem.Size = new System.Drawing.Size(128, 24);
			InfoCanalToolStripMenuItem.Text = "Info Canal";
			// 
			// Form1
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(1322, 553);
			this.Controls.Add(PictureBox4);
			this.Controls.Add(Button3);
			this.Controls.Add(Button2);
			this.Controls.Add(CheckBox2);
			this.Controls.Add(CheckBox1);
			this.Controls.Add(PictureBox1);
			this.Controls.Add(PictureBox3);
			this.Controls.Add(PictureBox2);
			this.Controls.Add(Button4);
			this.Controls.Add(Label1);
			this.Controls.Add(ComboBox1);
			this.Controls.Add(StatusStrip1);
			this.Controls.Add(TabControl1);
			this.DoubleBuffered = true;
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.KeyPreview = true;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Mini-CalreRel 2.2 - Desconectado";
			TabControl1.ResumeLayout(false);
			ContextMenuStrip1.ResumeLayout(false);
			TabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)PictureBox4).EndInit();
			((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
			((System.ComponentModel.ISupportInitialize)PictureBox3).EndInit();
			((System.ComponentModel.ISupportInitialize)PictureBox2).EndInit();
			StatusStrip1.ResumeLayout(false);
			StatusStrip1.PerformLayout();
			ContextMenuStrip2.ResumeLayout(false);
			ContextMenuStrip3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
