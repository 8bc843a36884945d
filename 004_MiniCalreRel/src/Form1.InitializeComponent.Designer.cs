using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
	public partial class Form1 : Form
	{

		/// <summary>
		/// Builds every control, with layout suspended until all properties are set.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager Resources = new System.ComponentModel.ComponentResourceManager(typeof(Mini_CalreRel.Form1));
			this.TabControl1 = new TabControl();
			this.ContextMenuStrip1 = new ContextMenuStrip(this.components);
			this.CloseToolStripMenuItem = new ToolStripMenuItem();
			this.TabPage1 = new TabPage();
			this.StatusTextBox = new RichTextBox();
			this.ContextMenuStrip4 = new ContextMenuStrip(this.components);
			this.UnbanToolStripMenuItem = new ToolStripMenuItem();
			this.PictureBox4 = new PictureBox();
			this.Button3 = new Button();
			this.Button2 = new Button();
			this.CheckBox2 = new CheckBox();
			this.CheckBox1 = new CheckBox();
			this.PictureBox1 = new PictureBox();
			this.PictureBox3 = new PictureBox();
			this.PictureBox2 = new PictureBox();
			this.Button4 = new Button();
			this.Label1 = new Label();
			this.ComboBox1 = new ComboBox();
			this.Timer1 = new Timer(this.components);
			this.ToolStripDropDownButton1 = new ToolStripDropDownButton();
			this.AbrirSALAToolStripMenuItem1 = new ToolStripMenuItem();
			this.ToolStripSeparator1 = new ToolStripSeparator();
			this.CambiarNickToolStripMenuItem = new ToolStripMenuItem();
			this.ToolStripSeparator5 = new ToolStripSeparator();
			this.ListaCanalesToolStripMenuItem = new ToolStripMenuItem();
			this.ToolStripSeparator4 = new ToolStripSeparator();
			this.EnviarComandoToolStripMenuItem = new ToolStripMenuItem();
			this.StatusStrip1 = new StatusStrip();
			this.ContextMenuStrip2 = new ContextMenuStrip(this.components);
			this.ControlToolStripMenuItem = new ToolStripMenuItem();
			this.DarOPToolStripMenuItem = new ToolStripMenuItem();
			this.QuitarOPToolStripMenuItem = new ToolStripMenuItem();
			this.DarVOZVToolStripMenuItem = new ToolStripMenuItem();
			this.QuitarVOZvToolStripMenuItem = new ToolStripMenuItem();
			this.ToolStripSeparator2 = new ToolStripSeparator();
			this.BanearUsuarioToolStripMenuItem = new ToolStripMenuItem();
			this.EToolStripMenuItem = new ToolStripMenuItem();
			this.BanearYExpulsarToolStripMenuItem = new ToolStripMenuItem();
			this.QuitarBAToolStripMenuItem = new ToolStripMenuItem();
			this.InfoToolStripMenuItem = new ToolStripMenuItem();
			this.PonerIgnoreToolStripMenuItem = new ToolStripMenuItem();
			this.InvitarAToolStripMenuItem = new ToolStripMenuItem();
			this.ToolStripSeparator3 = new ToolStripSeparator();
			this.DarOPToolStripMenuItem1 = new ToolStripMenuItem();
			this.ContextMenuStrip3 = new ContextMenuStrip(this.components);
			this.InfoCanalToolStripMenuItem = new ToolStripMenuItem();
			this.ListaBaneosToolStripMenuItem = new ToolStripMenuItem();
			this.SalirYEntrarToolStripMenuItem = new ToolStripMenuItem();
			this.AutoOPRegToolStripMenuItem = new ToolStripMenuItem();
			this.CheckBox3 = new CheckBox();
			this.Button1 = new Button();
			this.TabControl1.SuspendLayout();
			this.ContextMenuStrip1.SuspendLayout();
			this.TabPage1.SuspendLayout();
			this.ContextMenuStrip4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox2)).BeginInit();
			this.StatusStrip1.SuspendLayout();
			this.ContextMenuStrip2.SuspendLayout();
			this.ContextMenuStrip3.SuspendLayout();
			this.SuspendLayout();
			//
			//TabControl1
			//
			this.TabControl1.Alignment = TabAlignment.Bottom;
			this.TabControl1.AllowDrop = true;
			this.TabControl1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.TabControl1.ContextMenuStrip = this.ContextMenuStrip1;
			this.TabControl1.Controls.Add(this.TabPage1);
			this.TabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
			this.TabControl1.Font = new Font("Tahoma", 10.2f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.TabControl1.HotTrack = true;
			this.TabControl1.Location = new Point(-4, 36);
			this.TabControl1.Margin = new Padding(0);
			this.TabControl1.Name = "TabControl1";
			this.TabControl1.SelectedIndex = 0;
			this.TabControl1.Size = new Size(1546, 518);
			this.TabControl1.SizeMode = TabSizeMode.Fixed;
			this.TabControl1.TabIndex = 0;
			//
			//ContextMenuStrip1
			//
			this.ContextMenuStrip1.AllowMerge = false;
			this.ContextMenuStrip1.BackgroundImageLayout = ImageLayout.Center;
			this.ContextMenuStrip1.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.ContextMenuStrip1.ImageScalingSize = new Size(20, 20);
			this.ContextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.CloseToolStripMenuItem });
			this.ContextMenuStrip1.Name = "ContextMenuStrip1";
			this.ContextMenuStrip1.RenderMode = ToolStripRenderMode.System;
			this.ContextMenuStrip1.ShowImageMargin = false;
			this.ContextMenuStrip1.Size = new Size(102, 28);
			//
			//CloseToolStripMenuItem
			//
			this.CloseToolStripMenuItem.Alignment = ToolStripItemAlignment.Right;
			this.CloseToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.CloseToolStripMenuItem.Name = "CloseToolStripMenuItem";
			this.CloseToolStripMenuItem.Size = new Size(101, 24);
			this.CloseToolStripMenuItem.Text = "Cerrar";
			this.CloseToolStripMenuItem.TextAlign = ContentAlignment.MiddleRight;
			this.CloseToolStripMenuItem.TextDirection = ToolStripTextDirection.Horizontal;
			//
			//TabPage1
			//
			this.TabPage1.BackColor = Color.Transparent;
			this.TabPage1.BackgroundImageLayout = ImageLayout.None;
			this.TabPage1.Controls.Add(this.StatusTextBox);
			this.TabPage1.Location = new Point(4, 4);
			this.TabPage1.Margin = new Padding(4);
			this.TabPage1.Name = "TabPage1";
			this.TabPage1.Padding = new Padding(4);
			this.TabPage1.Size = new Size(1538, 484);
			this.TabPage1.TabIndex = 0;
			this.TabPage1.Text = "Estado";
			//
			//StatusTextBox
			//
			this.StatusTextBox.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.StatusTextBox.BackColor = Color.DarkGray;
			this.StatusTextBox.BorderStyle = BorderStyle.None;
			this.StatusTextBox.ContextMenuStrip = this.ContextMenuStrip4;
			this.StatusTextBox.Font = new Font("Lucida Console", 12f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.StatusTextBox.Location = new Point(0, 1);
			this.StatusTextBox.Name = "StatusTextBox";
			this.StatusTextBox.ReadOnly = true;
			this.StatusTextBox.ScrollBars = RichTextBoxScrollBars.Vertical;
			this.StatusTextBox.Size = new Size(1532, 483);
			this.StatusTextBox.TabIndex = 1;
			this.StatusTextBox.Text = "";
			//
			//ContextMenuStrip4
			//
			this.ContextMenuStrip4.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.ContextMenuStrip4.ImageScalingSize = new Size(20, 20);
			this.ContextMenuStrip4.Items.AddRange(new ToolStripItem[] { this.UnbanToolStripMenuItem });
			this.ContextMenuStrip4.Name = "ContextMenuStrip4";
			this.ContextMenuStrip4.ShowImageMargin = false;
			this.ContextMenuStrip4.Size = new Size(133, 28);
			//
			//UnbanToolStripMenuItem
			//
			this.UnbanToolStripMenuItem.Name = "UnbanToolStripMenuItem";
			this.UnbanToolStripMenuItem.Size = new Size(132, 24);
			this.UnbanToolStripMenuItem.Text = "Auto-Invite";
			//
			//PictureBox4
			//
			this.PictureBox4.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.PictureBox4.BackColor = Color.CadetBlue;
			this.PictureBox4.BorderStyle = BorderStyle.Fixed3D;
			this.PictureBox4.Cursor = Cursors.Hand;
			this.PictureBox4.Location = new Point(1468, 8);
			this.PictureBox4.Margin = new Padding(3, 2, 3, 2);
			this.PictureBox4.Name = "PictureBox4";
			this.PictureBox4.Size = new Size(27, 27);
			this.PictureBox4.TabIndex = 42;
			this.PictureBox4.TabStop = false;
			//
			//Button3
			//
			this.Button3.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.Button3.AutoSize = true;
			this.Button3.Cursor = Cursors.Hand;
			this.Button3.Font = new Font("Tahoma", 10.8f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Button3.Location = new Point(1341, 4);
			this.Button3.Margin = new Padding(3, 2, 3, 2);
			this.Button3.Name = "Button3";
			this.Button3.Size = new Size(35, 32);
			this.Button3.TabIndex = 7;
			this.Button3.Text = " -";
			this.Button3.TextAlign = ContentAlignment.MiddleLeft;
			this.Button3.UseVisualStyleBackColor = true;
			//
			//Button2
			//
			this.Button2.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.Button2.AutoSize = true;
			this.Button2.Cursor = Cursors.Hand;
			this.Button2.Font = new Font("Tahoma", 10.8f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Button2.Location = new Point(1294, 4);
			this.Button2.Margin = new Padding(3, 2, 3, 2);
			this.Button2.Name = "Button2";
			this.Button2.Size = new Size(35, 32);
			this.Button2.TabIndex = 6;
			this.Button2.Text = "+";
			this.Button2.TextAlign = ContentAlignment.MiddleRight;
			this.Button2.UseVisualStyleBackColor = true;
			//
			//CheckBox2
			//
			this.CheckBox2.AutoSize = true;
			this.CheckBox2.BackColor = Color.FromArgb(224, 224, 224);
			this.CheckBox2.Checked = true;
			this.CheckBox2.CheckState = CheckState.Checked;
			this.CheckBox2.Font = new Font("Tahoma", 10.2f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.CheckBox2.Location = new Point(827, 9);
			this.CheckBox2.Margin = new Padding(3, 2, 3, 2);
			this.CheckBox2.Name = "CheckBox2";
			this.CheckBox2.Size = new Size(164, 25);
			this.CheckBox2.TabIndex = 3;
			this.CheckBox2.Text = "Mostrar Salidas";
			this.CheckBox2.UseVisualStyleBackColor = false;
			//
			//CheckBox1
			//
			this.CheckBox1.AutoSize = true;
			this.CheckBox1.BackColor = Color.FromArgb(224, 224, 224);
			this.CheckBox1.Checked = true;
			this.CheckBox1.CheckState = CheckState.Checked;
			this.CheckBox1.Font = new Font("Tahoma", 10.2f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.CheckBox1.Location = new Point(624, 9);
			this.CheckBox1.Margin = new Padding(3, 2, 3, 2);
			this.CheckBox1.Name = "CheckBox1";
			this.CheckBox1.Size = new Size(178, 25);
			this.CheckBox1.TabIndex = 2;
			this.CheckBox1.Text = "Mostrar Entradas";
			this.CheckBox1.UseVisualStyleBackColor = false;
			//
			//PictureBox1
			//
			this.PictureBox1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.PictureBox1.BackColor = Color.DarkGray;
			this.PictureBox1.BorderStyle = BorderStyle.Fixed3D;
			this.PictureBox1.Cursor = Cursors.Hand;
			this.PictureBox1.Location = new Point(1394, 8);
			this.PictureBox1.Margin = new Padding(3, 2, 3, 2);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new Size(27, 27);
			this.PictureBox1.TabIndex = 37;
			this.PictureBox1.TabStop = false;
			//
			//PictureBox3
			//
			this.PictureBox3.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.PictureBox3.BackColor = Color.Goldenrod;
			this.PictureBox3.BorderStyle = BorderStyle.Fixed3D;
			this.PictureBox3.Cursor = Cursors.Hand;
			this.PictureBox3.Location = new Point(1505, 8);
			this.PictureBox3.Margin = new Padding(3, 2, 3, 2);
			this.PictureBox3.Name = "PictureBox3";
			this.PictureBox3.Size = new Size(27, 27);
			this.PictureBox3.TabIndex = 36;
			this.PictureBox3.TabStop = false;
			//
			//PictureBox2
			//
			this.PictureBox2.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.PictureBox2.BackColor = Color.SteelBlue;
			this.PictureBox2.BorderStyle = BorderStyle.Fixed3D;
			this.PictureBox2.Cursor = Cursors.Hand;
			this.PictureBox2.Location = new Point(1431, 8);
			this.PictureBox2.Margin = new Padding(3, 2, 3, 2);
			this.PictureBox2.Name = "PictureBox2";
			this.PictureBox2.Size = new Size(27, 27);
			this.PictureBox2.TabIndex = 35;
			this.PictureBox2.TabStop = false;
			//
			//Button4
			//
			this.Button4.BackColor = SystemColors.ControlLight;
			this.Button4.Cursor = Cursors.Hand;
			this.Button4.Enabled = false;
			this.Button4.Font = new Font("Tahoma", 10.8f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Button4.Location = new Point(413, 4);
			this.Button4.Margin = new Padding(3, 2, 3, 2);
			this.Button4.Name = "Button4";
			this.Button4.Size = new Size(185, 35);
			this.Button4.TabIndex = 0;
			this.Button4.Text = "CONECTAR";
			this.Button4.UseVisualStyleBackColor = true;
			//
			//Label1
			//
			this.Label1.AutoSize = true;
			this.Label1.BackColor = Color.FromArgb(224, 224, 224);
			this.Label1.Font = new Font("Tahoma", 10.2f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label1.Location = new Point(110, 9);
			this.Label1.Name = "Label1";
			this.Label1.Size = new Size(88, 21);
			this.Label1.TabIndex = 32;
			this.Label1.Text = "Servidor:";
			//
			//ComboBox1
			//
			this.ComboBox1.DrawMode = DrawMode.OwnerDrawFixed;
			this.ComboBox1.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.ComboBox1.FormattingEnabled = true;
			this.ComboBox1.Items.AddRange(new object[] { "-Hispano:", "irc.irc-hispano.org", "irc.chathispano.com", "dune.irc-hispano.org", "jupiter.irc-hispano.org", "kalisto.irc-hispano.org", "libres.irc-hispano.org", "omega.irc-hispano.org", "pulsar.irc-hispano.org", "rhea.irc-hispano.org", "-Hispano SSL:", "ssl.chathispano.com", "-ChatZona:", "irc.chatzona.org", "jupiter.chatzona.org", "zonachat.chatzona.org", "-Chateamos:", "irc.chateamos.org" });
			this.ComboBox1.Location = new Point(202, 6);
			this.ComboBox1.Margin = new Padding(3, 2, 3, 2);
			this.ComboBox1.Name = "ComboBox1";
			this.ComboBox1.Size = new Size(182, 25);
			this.ComboBox1.TabIndex = 1;
			//
			//Timer1
			//
			this.Timer1.Enabled = true;
			this.Timer1.Interval = 500;
			//
			//ToolStripDropDownButton1
			//
			this.ToolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] { this.AbrirSALAToolStripMenuItem1, this.ToolStripSeparator1, this.CambiarNickToolStripMenuItem, this.ToolStripSeparator5, this.ListaCanalesToolStripMenuItem, this.ToolStripSeparator4, this.EnviarComandoToolStripMenuItem });
			this.ToolStripDropDownButton1.Enabled = false;
			this.ToolStripDropDownButton1.Font = new Font("Tahoma", 10.2f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.ToolStripDropDownButton1.ForeColor = Color.Black;
			this.ToolStripDropDownButton1.Image = (Image)Resources.GetObject("ToolStripDropDownButton1.Image");
			this.ToolStripDropDownButton1.ImageAlign = ContentAlignment.BottomRight;
			this.ToolStripDropDownButton1.ImageTransparentColor = SystemColors.WindowText;
			this.ToolStripDropDownButton1.Name = "ToolStripDropDownButton1";
			this.ToolStripDropDownButton1.Size = new Size(91, 25);
			this.ToolStripDropDownButton1.Text = "Menu";
			this.ToolStripDropDownButton1.TextAlign = ContentAlignment.BottomCenter;
			this.ToolStripDropDownButton1.TextImageRelation = TextImageRelation.TextBeforeImage;
			//
			//AbrirSALAToolStripMenuItem1
			//
			this.AbrirSALAToolStripMenuItem1.Name = "AbrirSALAToolStripMenuItem1";
			this.AbrirSALAToolStripMenuItem1.Size = new Size(233, 26);
			this.AbrirSALAToolStripMenuItem1.Text = "Abrir Canal";
			//
			//ToolStripSeparator1
			//
			this.ToolStripSeparator1.Name = "ToolStripSeparator1";
			this.ToolStripSeparator1.Size = new Size(230, 6);
			//
			//CambiarNickToolStripMenuItem
			//
			this.CambiarNickToolStripMenuItem.Name = "CambiarNickToolStripMenuItem";
			this.CambiarNickToolStripMenuItem.Size = new Size(233, 26);
			this.CambiarNickToolStripMenuItem.Text = "Cambiar Nick";
			//
			//ToolStripSeparator5
			//
			this.ToolStripSeparator5.Name = "ToolStripSeparator5";
			this.ToolStripSeparator5.Size = new Size(230, 6);
			//
			//ListaCanalesToolStripMenuItem
			//
			this.ListaCanalesToolStripMenuItem.Name = "ListaCanalesToolStripMenuItem";
			this.ListaCanalesToolStripMenuItem.Size = new Size(233, 26);
			this.ListaCanalesToolStripMenuItem.Text = "Listar Canales";
			//
			//ToolStripSeparator4
			//
			this.ToolStripSeparator4.Name = "ToolStripSeparator4";
			this.ToolStripSeparator4.Size = new Size(230, 6);
			//
			//EnviarComandoToolStripMenuItem
			//
			this.EnviarComandoToolStripMenuItem.Name = "EnviarComandoToolStripMenuItem";
			this.EnviarComandoToolStripMenuItem.Size = new Size(233, 26);
			this.EnviarComandoToolStripMenuItem.Text = "Enviar Comando";
			//
			//StatusStrip1
			//
			this.StatusStrip1.BackColor = Color.FromArgb(224, 224, 224);
			this.StatusStrip1.Dock = DockStyle.Top;
			this.StatusStrip1.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.StatusStrip1.ImageScalingSize = new Size(20, 20);
			this.StatusStrip1.Items.AddRange(new ToolStripItem[] { this.ToolStripDropDownButton1 });
			this.StatusStrip1.Location = new Point(0, 0);
			this.StatusStrip1.Name = "StatusStrip1";
			this.StatusStrip1.Padding = new Padding(1, 0, 12, 0);
			this.StatusStrip1.Size = new Size(1542, 27);
			this.StatusStrip1.SizingGrip = false;
			this.StatusStrip1.TabIndex = 29;
			this.StatusStrip1.Text = "Menu";
			//
			//ContextMenuStrip2
			//
			this.ContextMenuStrip2.AllowMerge = false;
			this.ContextMenuStrip2.BackgroundImageLayout = ImageLayout.Center;
			this.ContextMenuStrip2.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.ContextMenuStrip2.ImageScalingSize = new Size(20, 20);
			this.ContextMenuStrip2.Items.AddRange(new ToolStripItem[] { this.ControlToolStripMenuItem, this.InfoToolStripMenuItem, this.PonerIgnoreToolStripMenuItem, this.InvitarAToolStripMenuItem, this.ToolStripSeparator3, this.DarOPToolStripMenuItem1 });
			this.ContextMenuStrip2.Name = "ContextMenuStrip2";
			this.ContextMenuStrip2.RenderMode = ToolStripRenderMode.System;
			this.ContextMenuStrip2.ShowImageMargin = false;
			this.ContextMenuStrip2.Size = new Size(178, 130);
			//
			//ControlToolStripMenuItem
			//
			this.ControlToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.DarOPToolStripMenuItem, this.QuitarOPToolStripMenuItem, this.DarVOZVToolStripMenuItem, this.QuitarVOZvToolStripMenuItem, this.ToolStripSeparator2, this.BanearUsuarioToolStripMenuItem, this.EToolStripMenuItem, this.BanearYExpulsarToolStripMenuItem, this.QuitarBAToolStripMenuItem });
			this.ControlToolStripMenuItem.Enabled = false;
			this.ControlToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
			this.ControlToolStripMenuItem.Name = "ControlToolStripMenuItem";
			this.ControlToolStripMenuItem.Size = new Size(177, 24);
			this.ControlToolStripMenuItem.Text = "Control";
			//
			//DarOPToolStripMenuItem
			//
			this.DarOPToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
			this.DarOPToolStripMenuItem.Name = "DarOPToolStripMenuItem";
			this.DarOPToolStripMenuItem.Size = new Size(229, 26);
			this.DarOPToolStripMenuItem.Text = "Dar OP (@)";
			this.DarOPToolStripMenuItem.TextImageRelation = TextImageRelation.TextBeforeImage;
			//
			//QuitarOPToolStripMenuItem
			//
			this.QuitarOPToolStripMenuItem.Name = "QuitarOPToolStripMenuItem";
			this.QuitarOPToolStripMenuItem.Size = new Size(229, 26);
			this.QuitarOPToolStripMenuItem.Text = "Quitar OP (@)";
			//
			//DarVOZVToolStripMenuItem
			//
			this.DarVOZVToolStripMenuItem.Name = "DarVOZVToolStripMenuItem";
			this.DarVOZVToolStripMenuItem.Size = new Size(229, 26);
			this.DarVOZVToolStripMenuItem.Text = "Dar VOZ (+v)";
			//
			//QuitarVOZvToolStripMenuItem
			//
			this.QuitarVOZvToolStripMenuItem.Name = "QuitarVOZvToolStripMenuItem";
			this.QuitarVOZvToolStripMenuItem.Size = new Size(229, 26);
			this.QuitarVOZvToolStripMenuItem.Text = "Quitar VOZ (-v)";
			//
			//ToolStripSeparator2
			//
			this.ToolStripSeparator2.Name = "ToolStripSeparator2";
			this.ToolStripSeparator2.Size = new Size(226, 6);
			//
			//BanearUsuarioToolStripMenuItem
			//
			this.BanearUsuarioToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.BanearUsuarioToolStripMenuItem.Name = "BanearUsuarioToolStripMenuItem";
			this.BanearUsuarioToolStripMenuItem.Size = new Size(229, 26);
			this.BanearUsuarioToolStripMenuItem.Text = "Banear (+b)";
			//
			//EToolStripMenuItem
			//
			this.EToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.EToolStripMenuItem.Name = "EToolStripMenuItem";
			this.EToolStripMenuItem.Size = new Size(229, 26);
			this.EToolStripMenuItem.Text = "Expulsar (+k)";
			//
			//BanearYExpulsarToolStripMenuItem
			//
			this.BanearYExpulsarToolStripMenuItem.Name = "BanearYExpulsarToolStripMenuItem";
			this.BanearYExpulsarToolStripMenuItem.Size = new Size(229, 26);
			this.BanearYExpulsarToolStripMenuItem.Text = "Banear y Expulsar";
			//
			//QuitarBAToolStripMenuItem
			//
			this.QuitarBAToolStripMenuItem.Name = "QuitarBAToolStripMenuItem";
			this.QuitarBAToolStripMenuItem.Size = new Size(229, 26);
			this.QuitarBAToolStripMenuItem.Text = "Desbanear (-b)";
			//
			//InfoToolStripMenuItem
			//
			this.InfoToolStripMenuItem.Name = "InfoToolStripMenuItem";
			this.InfoToolStripMenuItem.Size = new Size(177, 24);
			this.InfoToolStripMenuItem.Text = "Info Usuario";
			//
			//PonerIgnoreToolStripMenuItem
			//
			this.PonerIgnoreToolStripMenuItem.Name = "PonerIgnoreToolStripMenuItem";
			this.PonerIgnoreToolStripMenuItem.Size = new Size(177, 24);
			this.PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
			//
			//InvitarAToolStripMenuItem
			//
			this.InvitarAToolStripMenuItem.Name = "InvitarAToolStripMenuItem";
			this.InvitarAToolStripMenuItem.Size = new Size(177, 24);
			this.InvitarAToolStripMenuItem.Text = "Invitar al Canal";
			//
			//ToolStripSeparator3
			//
			this.ToolStripSeparator3.Name = "ToolStripSeparator3";
			this.ToolStripSeparator3.Size = new Size(174, 6);
			//
			//DarOPToolStripMenuItem1
			//
			this.DarOPToolStripMenuItem1.Name = "DarOPToolStripMenuItem1";
			this.DarOPToolStripMenuItem1.Size = new Size(177, 24);
			this.DarOPToolStripMenuItem1.Text = "Solicitar OP (@)";
			//
			//ContextMenuStrip3
			//
			this.ContextMenuStrip3.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.ContextMenuStrip3.ImageScalingSize = new Size(20, 20);
			this.ContextMenuStrip3.Items.AddRange(new ToolStripItem[] { this.InfoCanalToolStripMenuItem, this.ListaBaneosToolStripMenuItem, this.SalirYEntrarToolStripMenuItem });
			this.ContextMenuStrip3.Name = "ContextMenuStrip3";
			this.ContextMenuStrip3.ShowImageMargin = false;
			this.ContextMenuStrip3.Size = new Size(153, 76);
			//
			//InfoCanalToolStripMenuItem
			//
			this.InfoCanalToolStripMenuItem.Enabled = false;
			this.InfoCanalToolStripMenuItem.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.InfoCanalToolStripMenuItem.Name = "InfoCanalToolStripMenuItem";
			this.InfoCanalToolStripMenuItem.Size = new Size(152, 24);
			this.InfoCanalToolStripMenuItem.Text = "Info Canal";
			//
			//ListaBaneosToolStripMenuItem
			//
			this.ListaBaneosToolStripMenuItem.Name = "ListaBaneosToolStripMenuItem";
			this.ListaBaneosToolStripMenuItem.Size = new Size(152, 24);
			this.ListaBaneosToolStripMenuItem.Text = "Lista Baneos";
			//
			//SalirYEntrarToolStripMenuItem
			//
			this.SalirYEntrarToolStripMenuItem.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.SalirYEntrarToolStripMenuItem.Name = "SalirYEntrarToolStripMenuItem";
			this.SalirYEntrarToolStripMenuItem.Size = new Size(152, 24);
			this.SalirYEntrarToolStripMenuItem.Text = "Salir y Entrar";
			//
			//AutoOPRegToolStripMenuItem
			//
			this.AutoOPRegToolStripMenuItem.Name = "AutoOPRegToolStripMenuItem";
			this.AutoOPRegToolStripMenuItem.Size = new Size(149, 24);
			this.AutoOPRegToolStripMenuItem.Text = "Ponerme OP";
			//
			//CheckBox3
			//
			this.CheckBox3.AutoSize = true;
			this.CheckBox3.BackColor = Color.FromArgb(224, 224, 224);
			this.CheckBox3.Checked = true;
			this.CheckBox3.CheckState = CheckState.Checked;
			this.CheckBox3.Font = new Font("Tahoma", 10.2f, FontStyle.Bold, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.CheckBox3.Location = new Point(1011, 9);
			this.CheckBox3.Margin = new Padding(3, 2, 3, 2);
			this.CheckBox3.Name = "CheckBox3";
			this.CheckBox3.Size = new Size(209, 25);
			this.CheckBox3.TabIndex = 4;
			this.CheckBox3.Text = "Mostrar Operaciones";
			this.CheckBox3.UseVisualStyleBackColor = false;
			//
			//Button1
			//
			this.Button1.Cursor = Cursors.Hand;
			this.Button1.Font = new Font("Tahoma", 10.8f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Button1.Location = new Point(1238, 4);
			this.Button1.Margin = new Padding(3, 2, 3, 2);
			this.Button1.Name = "Button1";
			this.Button1.RightToLeft = RightToLeft.No;
			this.Button1.Size = new Size(37, 35);
			this.Button1.TabIndex = 5;
			this.Button1.Text = "A";
			this.Button1.TextImageRelation = TextImageRelation.TextBeforeImage;
			this.Button1.UseVisualStyleBackColor = true;
			//
			//Form1
			//
			this.AllowDrop = true;
			this.AutoScaleDimensions = new SizeF(120f, 120f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.AutoValidate = AutoValidate.EnablePreventFocusChange;
			this.BackColor = SystemColors.ControlLight;
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new Size(1542, 553);
			this.Controls.Add(this.Button1);
			this.Controls.Add(this.CheckBox3);
			this.Controls.Add(this.PictureBox4);
			this.Controls.Add(this.Button3);
			this.Controls.Add(this.Button2);
			this.Controls.Add(this.CheckBox2);
			this.Controls.Add(this.CheckBox1);
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.PictureBox3);
			this.Controls.Add(this.PictureBox2);
			this.Controls.Add(this.Button4);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.ComboBox1);
			this.Controls.Add(this.StatusStrip1);
			this.Controls.Add(this.TabControl1);
			this.DoubleBuffered = true;
			this.Font = new Font("Tahoma", 7.8f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Icon = (Icon)Resources.GetObject("$this.Icon");
			this.KeyPreview = true;
			this.Margin = new Padding(4);
			this.Name = "Form1";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Mini-CalreRel 2.4 - Desconectado";
			this.TabControl1.ResumeLayout(false);
			this.ContextMenuStrip1.ResumeLayout(false);
			this.TabPage1.ResumeLayout(false);
			this.ContextMenuStrip4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PictureBox4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox2)).EndInit();
			this.StatusStrip1.ResumeLayout(false);
			this.StatusStrip1.PerformLayout();
			this.ContextMenuStrip2.ResumeLayout(false);
			this.ContextMenuStrip3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
