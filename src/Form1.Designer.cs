namespace Mini_CalreRel
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            TabControl1 = new System.Windows.Forms.TabControl();
            ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            CloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            TabPage1 = new System.Windows.Forms.TabPage();
            Button5 = new System.Windows.Forms.Button();
            TextBox1 = new System.Windows.Forms.TextBox();
            LabelLag = new System.Windows.Forms.Label();
            StatusTextBox = new System.Windows.Forms.RichTextBox();
            ContextMenuStrip4 = new System.Windows.Forms.ContextMenuStrip(components);
            UnbanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ConsultarCanalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            InfoNickToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            NoMolestarONToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            ContextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(components);
            ControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            DarOPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            QuitarOPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            DarVOZVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            QuitarVOZvToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            BanearUsuarioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            BanearYExpulsarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            QuitarBAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            InfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            PonerIgnoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EnviarMenssageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            InvitarAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            DarOPToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ContextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(components);
            InfoCanalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ListaBaneosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            BloquearPrivadosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            SalirYEntrarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AutoOPRegToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            CheckBox3 = new System.Windows.Forms.CheckBox();
            Button1 = new System.Windows.Forms.Button();
            ToolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            AbrirSALAToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            CambiarNickToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            ListaCanalesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            StatusStrip1 = new System.Windows.Forms.StatusStrip();
            TopText = new System.Windows.Forms.Label();
            TabControl1.SuspendLayout();
            ContextMenuStrip1.SuspendLayout();
            TabPage1.SuspendLayout();
            ContextMenuStrip4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)PictureBox4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox2).BeginInit();
            ContextMenuStrip2.SuspendLayout();
            ContextMenuStrip3.SuspendLayout();
            StatusStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // TabControl1
            // 
            TabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            TabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TabControl1.ContextMenuStrip = ContextMenuStrip1;
            TabControl1.Controls.Add(TabPage1);
            TabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            TabControl1.Font = new System.Drawing.Font("Tahoma", 10.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            TabControl1.HotTrack = true;
            TabControl1.Location = new System.Drawing.Point(-4, 64);
            TabControl1.Margin = new System.Windows.Forms.Padding(0);
            TabControl1.Name = "TabControl1";
            TabControl1.SelectedIndex = 0;
            TabControl1.Size = new System.Drawing.Size(1546, 487);
            TabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            TabControl1.TabIndex = 1;
            // 
            // ContextMenuStrip1
            // 
            ContextMenuStrip1.AllowMerge = false;
            ContextMenuStrip1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ContextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { CloseToolStripMenuItem });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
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
            TabPage1.Controls.Add(Button5);
            TabPage1.Controls.Add(TextBox1);
            TabPage1.Controls.Add(LabelLag);
            TabPage1.Controls.Add(StatusTextBox);
            TabPage1.Location = new System.Drawing.Point(4, 4);
            TabPage1.Margin = new System.Windows.Forms.Padding(0);
            TabPage1.Name = "TabPage1";
            TabPage1.Padding = new System.Windows.Forms.Padding(4);
            TabPage1.Size = new System.Drawing.Size(1538, 481);
            TabPage1.TabIndex = 0;
            TabPage1.Text = "Estado";
            // 
            // Button5
            // 
            Button5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            Button5.AutoSize = true;
            Button5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            Button5.Cursor = System.Windows.Forms.Cursors.Hand;
            Button5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            Button5.Font = new System.Drawing.Font("Tahoma", 13.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button5.Image = (System.Drawing.Image)resources.GetObject("Button5.Image");
            Button5.Location = new System.Drawing.Point(1498, 443);
            Button5.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Button5.Name = "Button5";
            Button5.RightToLeft = System.Windows.Forms.RightToLeft.No;
            Button5.Size = new System.Drawing.Size(41, 35);
            Button5.TabIndex = 43;
            Button5.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            Button5.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            Button5.UseVisualStyleBackColor = true;
            Button5.Visible = false;
            // 
            // TextBox1
            // 
            TextBox1.AcceptsReturn = true;
            TextBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TextBox1.Location = new System.Drawing.Point(0, 439);
            TextBox1.Multiline = true;
            TextBox1.Name = "TextBox1";
            TextBox1.Size = new System.Drawing.Size(1538, 28);
            TextBox1.TabIndex = 44;
            TextBox1.Visible = false;
            // 
            // LabelLag
            // 
            LabelLag.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            LabelLag.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0);
            LabelLag.Location = new System.Drawing.Point(1394, 1);
            LabelLag.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            LabelLag.Name = "LabelLag";
            LabelLag.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            LabelLag.Size = new System.Drawing.Size(121, 25);
            LabelLag.TabIndex = 43;
            LabelLag.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            LabelLag.Visible = false;
            // 
            // StatusTextBox
            // 
            StatusTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            StatusTextBox.BackColor = System.Drawing.Color.DarkGray;
            StatusTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            StatusTextBox.ContextMenuStrip = ContextMenuStrip4;
            StatusTextBox.Font = new System.Drawing.Font("Lucida Console", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            StatusTextBox.Location = new System.Drawing.Point(4, 4);
            StatusTextBox.Margin = new System.Windows.Forms.Padding(0);
            StatusTextBox.Name = "StatusTextBox";
            StatusTextBox.ReadOnly = true;
            StatusTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            StatusTextBox.Size = new System.Drawing.Size(1534, 438);
            StatusTextBox.TabIndex = 1;
            StatusTextBox.Text = "";
            // 
            // ContextMenuStrip4
            // 
            ContextMenuStrip4.BackColor = System.Drawing.SystemColors.Control;
            ContextMenuStrip4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ContextMenuStrip4.ImageScalingSize = new System.Drawing.Size(20, 20);
            ContextMenuStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { UnbanToolStripMenuItem, ConsultarCanalToolStripMenuItem, InfoNickToolStripMenuItem, ToolStripSeparator1, NoMolestarONToolStripMenuItem });
            ContextMenuStrip4.Name = "ContextMenuStrip4";
            ContextMenuStrip4.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            ContextMenuStrip4.ShowImageMargin = false;
            ContextMenuStrip4.Size = new System.Drawing.Size(188, 134);
            // 
            // UnbanToolStripMenuItem
            // 
            UnbanToolStripMenuItem.Enabled = false;
            UnbanToolStripMenuItem.Name = "UnbanToolStripMenuItem";
            UnbanToolStripMenuItem.Size = new System.Drawing.Size(187, 24);
            UnbanToolStripMenuItem.Text = "Auto-Invite";
            // 
            // ConsultarCanalToolStripMenuItem
            // 
            ConsultarCanalToolStripMenuItem.Enabled = false;
            ConsultarCanalToolStripMenuItem.Name = "ConsultarCanalToolStripMenuItem";
            ConsultarCanalToolStripMenuItem.Size = new System.Drawing.Size(187, 24);
            ConsultarCanalToolStripMenuItem.Text = "Consultar Canal";
            // 
            // InfoNickToolStripMenuItem
            // 
            InfoNickToolStripMenuItem.Enabled = false;
            InfoNickToolStripMenuItem.Name = "InfoNickToolStripMenuItem";
            InfoNickToolStripMenuItem.Size = new System.Drawing.Size(187, 24);
            InfoNickToolStripMenuItem.Text = "Consultar Nick";
            // 
            // ToolStripSeparator1
            // 
            ToolStripSeparator1.Name = "ToolStripSeparator1";
            ToolStripSeparator1.Size = new System.Drawing.Size(184, 6);
            // 
            // NoMolestarONToolStripMenuItem
            // 
            NoMolestarONToolStripMenuItem.Name = "NoMolestarONToolStripMenuItem";
            NoMolestarONToolStripMenuItem.Size = new System.Drawing.Size(187, 24);
            NoMolestarONToolStripMenuItem.Text = "No Molestar: OFF";
            // 
            // PictureBox4
            // 
            PictureBox4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            PictureBox4.BackColor = System.Drawing.Color.CadetBlue;
            PictureBox4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            PictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
            PictureBox4.Location = new System.Drawing.Point(1469, 9);
            PictureBox4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            PictureBox4.Name = "PictureBox4";
            PictureBox4.Size = new System.Drawing.Size(27, 27);
            PictureBox4.TabIndex = 42;
            PictureBox4.TabStop = false;
            // 
            // Button3
            // 
            Button3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            Button3.AutoSize = true;
            Button3.Cursor = System.Windows.Forms.Cursors.Hand;
            Button3.Font = new System.Drawing.Font("Tahoma", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            Button3.Location = new System.Drawing.Point(1340, 4);
            Button3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Button3.Name = "Button3";
            Button3.Size = new System.Drawing.Size(35, 32);
            Button3.TabIndex = 7;
            Button3.Text = " -";
            Button3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Button3.UseVisualStyleBackColor = true;
            // 
            // Button2
            // 
            Button2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            Button2.AutoSize = true;
            Button2.Cursor = System.Windows.Forms.Cursors.Hand;
            Button2.Font = new System.Drawing.Font("Tahoma", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            Button2.Location = new System.Drawing.Point(1295, 4);
            Button2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Button2.Name = "Button2";
            Button2.Size = new System.Drawing.Size(35, 32);
            Button2.TabIndex = 6;
            Button2.Text = "+";
            Button2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button2.UseVisualStyleBackColor = true;
            // 
            // CheckBox2
            // 
            CheckBox2.AutoSize = true;
            CheckBox2.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            CheckBox2.Checked = true;
            CheckBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBox2.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            CheckBox2.Location = new System.Drawing.Point(826, 9);
            CheckBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            CheckBox2.Name = "CheckBox2";
            CheckBox2.Size = new System.Drawing.Size(164, 25);
            CheckBox2.TabIndex = 3;
            CheckBox2.Text = "Mostrar Salidas";
            CheckBox2.UseVisualStyleBackColor = false;
            // 
            // CheckBox1
            // 
            CheckBox1.AutoSize = true;
            CheckBox1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            CheckBox1.Checked = true;
            CheckBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBox1.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            CheckBox1.Location = new System.Drawing.Point(623, 9);
            CheckBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            CheckBox1.Name = "CheckBox1";
            CheckBox1.Size = new System.Drawing.Size(178, 25);
            CheckBox1.TabIndex = 2;
            CheckBox1.Text = "Mostrar Entradas";
            CheckBox1.UseVisualStyleBackColor = false;
            // 
            // PictureBox1
            // 
            PictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            PictureBox1.BackColor = System.Drawing.Color.DarkGray;
            PictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            PictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            PictureBox1.Location = new System.Drawing.Point(1394, 9);
            PictureBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new System.Drawing.Size(27, 27);
            PictureBox1.TabIndex = 37;
            PictureBox1.TabStop = false;
            // 
            // PictureBox3
            // 
            PictureBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            PictureBox3.BackColor = System.Drawing.Color.Goldenrod;
            PictureBox3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            PictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
            PictureBox3.Location = new System.Drawing.Point(1506, 9);
            PictureBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            PictureBox3.Name = "PictureBox3";
            PictureBox3.Size = new System.Drawing.Size(27, 27);
            PictureBox3.TabIndex = 36;
            PictureBox3.TabStop = false;
            // 
            // PictureBox2
            // 
            PictureBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            PictureBox2.BackColor = System.Drawing.Color.SteelBlue;
            PictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            PictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            PictureBox2.Location = new System.Drawing.Point(1431, 9);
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
            Button4.Font = new System.Drawing.Font("Tahoma", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            Button4.Location = new System.Drawing.Point(411, 4);
            Button4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Button4.Name = "Button4";
            Button4.Size = new System.Drawing.Size(185, 35);
            Button4.TabIndex = 0;
            Button4.Text = "CONECTAR";
            Button4.UseVisualStyleBackColor = true;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            Label1.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            Label1.Location = new System.Drawing.Point(113, 9);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(88, 21);
            Label1.TabIndex = 32;
            Label1.Text = "Servidor:";
            // 
            // ComboBox1
            // 
            ComboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ComboBox1.FormattingEnabled = true;
            ComboBox1.Items.AddRange(new object[] { "-Hispano:", "irc.irc-hispano.org", "irc.chathispano.com", "dune.irc-hispano.org", "jupiter.irc-hispano.org", "kalisto.irc-hispano.org", "libres.irc-hispano.org", "omega.irc-hispano.org", "pulsar.irc-hispano.org", "rhea.irc-hispano.org", "-Hispano SSL:", "ssl.chathispano.com", "-ChatZona:", "irc.chatzona.org", "jupiter.chatzona.org", "zonachat.chatzona.org", "-Chateamos:", "irc.chateamos.org" });
            ComboBox1.Location = new System.Drawing.Point(201, 6);
            ComboBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            ComboBox1.Name = "ComboBox1";
            ComboBox1.Size = new System.Drawing.Size(182, 25);
            ComboBox1.TabIndex = 1;
            // 
            // Timer1
            // 
            Timer1.Enabled = true;
            Timer1.Interval = 500;
            // 
            // ContextMenuStrip2
            // 
            ContextMenuStrip2.AllowMerge = false;
            ContextMenuStrip2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ContextMenuStrip2.ImageScalingSize = new System.Drawing.Size(20, 20);
            ContextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ControlToolStripMenuItem, InfoToolStripMenuItem, PonerIgnoreToolStripMenuItem, EnviarMenssageToolStripMenuItem, InvitarAToolStripMenuItem, ToolStripSeparator3, DarOPToolStripMenuItem1 });
            ContextMenuStrip2.Name = "ContextMenuStrip2";
            ContextMenuStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            ContextMenuStrip2.ShowImageMargin = false;
            ContextMenuStrip2.Size = new System.Drawing.Size(169, 154);
            // 
            // ControlToolStripMenuItem
            // 
            ControlToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DarOPToolStripMenuItem, QuitarOPToolStripMenuItem, DarVOZVToolStripMenuItem, QuitarVOZvToolStripMenuItem, ToolStripSeparator2, BanearUsuarioToolStripMenuItem, EToolStripMenuItem, BanearYExpulsarToolStripMenuItem, QuitarBAToolStripMenuItem });
            ControlToolStripMenuItem.Enabled = false;
            ControlToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            ControlToolStripMenuItem.Name = "ControlToolStripMenuItem";
            ControlToolStripMenuItem.Size = new System.Drawing.Size(168, 24);
            ControlToolStripMenuItem.Text = "Control";
            // 
            // DarOPToolStripMenuItem
            // 
            DarOPToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            DarOPToolStripMenuItem.Name = "DarOPToolStripMenuItem";
            DarOPToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            DarOPToolStripMenuItem.Text = "Dar @/OP";
            DarOPToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            // 
            // QuitarOPToolStripMenuItem
            // 
            QuitarOPToolStripMenuItem.Name = "QuitarOPToolStripMenuItem";
            QuitarOPToolStripMenuItem.RightToLeftAutoMirrorImage = true;
            QuitarOPToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            QuitarOPToolStripMenuItem.Text = "Quitar @/OP";
            QuitarOPToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            // 
            // DarVOZVToolStripMenuItem
            // 
            DarVOZVToolStripMenuItem.Name = "DarVOZVToolStripMenuItem";
            DarVOZVToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            DarVOZVToolStripMenuItem.Text = "Dar +/VOZ ";
            // 
            // QuitarVOZvToolStripMenuItem
            // 
            QuitarVOZvToolStripMenuItem.Name = "QuitarVOZvToolStripMenuItem";
            QuitarVOZvToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            QuitarVOZvToolStripMenuItem.Text = "Quitar +/VOZ ";
            // 
            // ToolStripSeparator2
            // 
            ToolStripSeparator2.Name = "ToolStripSeparator2";
            ToolStripSeparator2.Size = new System.Drawing.Size(229, 6);
            // 
            // BanearUsuarioToolStripMenuItem
            // 
            BanearUsuarioToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            BanearUsuarioToolStripMenuItem.Name = "BanearUsuarioToolStripMenuItem";
            BanearUsuarioToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            BanearUsuarioToolStripMenuItem.Text = "Banear [+b]";
            // 
            // EToolStripMenuItem
            // 
            EToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            EToolStripMenuItem.Name = "EToolStripMenuItem";
            EToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            EToolStripMenuItem.Text = "Expulsar [+k]";
            // 
            // BanearYExpulsarToolStripMenuItem
            // 
            BanearYExpulsarToolStripMenuItem.Name = "BanearYExpulsarToolStripMenuItem";
            BanearYExpulsarToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            BanearYExpulsarToolStripMenuItem.Text = "Banear && Expulsar";
            // 
            // QuitarBAToolStripMenuItem
            // 
            QuitarBAToolStripMenuItem.Name = "QuitarBAToolStripMenuItem";
            QuitarBAToolStripMenuItem.Size = new System.Drawing.Size(232, 26);
            QuitarBAToolStripMenuItem.Text = "Desbanear [-b]";
            // 
            // InfoToolStripMenuItem
            // 
            InfoToolStripMenuItem.Name = "InfoToolStripMenuItem";
            InfoToolStripMenuItem.Size = new System.Drawing.Size(168, 24);
            InfoToolStripMenuItem.Text = "Info Usuario";
            // 
            // PonerIgnoreToolStripMenuItem
            // 
            PonerIgnoreToolStripMenuItem.Name = "PonerIgnoreToolStripMenuItem";
            PonerIgnoreToolStripMenuItem.Size = new System.Drawing.Size(168, 24);
            PonerIgnoreToolStripMenuItem.Text = "Poner Ignore";
            // 
            // EnviarMenssageToolStripMenuItem
            // 
            EnviarMenssageToolStripMenuItem.Name = "EnviarMenssageToolStripMenuItem";
            EnviarMenssageToolStripMenuItem.Size = new System.Drawing.Size(168, 24);
            EnviarMenssageToolStripMenuItem.Text = "Enviar Mensaje";
            // 
            // InvitarAToolStripMenuItem
            // 
            InvitarAToolStripMenuItem.Name = "InvitarAToolStripMenuItem";
            InvitarAToolStripMenuItem.Size = new System.Drawing.Size(168, 24);
            InvitarAToolStripMenuItem.Text = "Invitar al Canal";
            // 
            // ToolStripSeparator3
            // 
            ToolStripSeparator3.Name = "ToolStripSeparator3";
            ToolStripSeparator3.Size = new System.Drawing.Size(165, 6);
            // 
            // DarOPToolStripMenuItem1
            // 
            DarOPToolStripMenuItem1.Name = "DarOPToolStripMenuItem1";
            DarOPToolStripMenuItem1.Size = new System.Drawing.Size(168, 24);
            DarOPToolStripMenuItem1.Text = "Solicitar @/OP";
            // 
            // ContextMenuStrip3
            // 
            ContextMenuStrip3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ContextMenuStrip3.ImageScalingSize = new System.Drawing.Size(20, 20);
            ContextMenuStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { InfoCanalToolStripMenuItem, ListaBaneosToolStripMenuItem, BloquearPrivadosToolStripMenuItem, SalirYEntrarToolStripMenuItem });
            ContextMenuStrip3.Name = "ContextMenuStrip3";
            ContextMenuStrip3.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            ContextMenuStrip3.ShowImageMargin = false;
            ContextMenuStrip3.Size = new System.Drawing.Size(191, 100);
            // 
            // InfoCanalToolStripMenuItem
            // 
            InfoCanalToolStripMenuItem.Enabled = false;
            InfoCanalToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            InfoCanalToolStripMenuItem.Name = "InfoCanalToolStripMenuItem";
            InfoCanalToolStripMenuItem.Size = new System.Drawing.Size(190, 24);
            InfoCanalToolStripMenuItem.Text = "Info Canal";
            // 
            // ListaBaneosToolStripMenuItem
            // 
            ListaBaneosToolStripMenuItem.Name = "ListaBaneosToolStripMenuItem";
            ListaBaneosToolStripMenuItem.Size = new System.Drawing.Size(190, 24);
            ListaBaneosToolStripMenuItem.Text = "Lista Baneos";
            // 
            // BloquearPrivadosToolStripMenuItem
            // 
            BloquearPrivadosToolStripMenuItem.Name = "BloquearPrivadosToolStripMenuItem";
            BloquearPrivadosToolStripMenuItem.Size = new System.Drawing.Size(190, 24);
            BloquearPrivadosToolStripMenuItem.Text = "Bloquear Privados";
            // 
            // SalirYEntrarToolStripMenuItem
            // 
            SalirYEntrarToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            SalirYEntrarToolStripMenuItem.Name = "SalirYEntrarToolStripMenuItem";
            SalirYEntrarToolStripMenuItem.Size = new System.Drawing.Size(190, 24);
            SalirYEntrarToolStripMenuItem.Text = "Salir && Entrar";
            // 
            // AutoOPRegToolStripMenuItem
            // 
            AutoOPRegToolStripMenuItem.Name = "AutoOPRegToolStripMenuItem";
            AutoOPRegToolStripMenuItem.Size = new System.Drawing.Size(149, 24);
            AutoOPRegToolStripMenuItem.Text = "Ponerme OP";
            // 
            // CheckBox3
            // 
            CheckBox3.AutoSize = true;
            CheckBox3.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            CheckBox3.Checked = true;
            CheckBox3.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBox3.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            CheckBox3.Location = new System.Drawing.Point(1011, 9);
            CheckBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            CheckBox3.Name = "CheckBox3";
            CheckBox3.Size = new System.Drawing.Size(209, 25);
            CheckBox3.TabIndex = 4;
            CheckBox3.Text = "Mostrar Operaciones";
            CheckBox3.UseVisualStyleBackColor = false;
            // 
            // Button1
            // 
            Button1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            Button1.AutoSize = true;
            Button1.Cursor = System.Windows.Forms.Cursors.Hand;
            Button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button1.Image = (System.Drawing.Image)resources.GetObject("Button1.Image");
            Button1.Location = new System.Drawing.Point(1239, 4);
            Button1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Button1.Name = "Button1";
            Button1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            Button1.Size = new System.Drawing.Size(37, 35);
            Button1.TabIndex = 5;
            Button1.UseVisualStyleBackColor = true;
            // 
            // ToolStripDropDownButton1
            // 
            ToolStripDropDownButton1.AutoToolTip = false;
            ToolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { AbrirSALAToolStripMenuItem1, ToolStripSeparator5, CambiarNickToolStripMenuItem, ToolStripSeparator4, ListaCanalesToolStripMenuItem });
            ToolStripDropDownButton1.Enabled = false;
            ToolStripDropDownButton1.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            ToolStripDropDownButton1.ForeColor = System.Drawing.Color.Black;
            ToolStripDropDownButton1.Image = (System.Drawing.Image)resources.GetObject("ToolStripDropDownButton1.Image");
            ToolStripDropDownButton1.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            ToolStripDropDownButton1.ImageTransparentColor = System.Drawing.SystemColors.WindowText;
            ToolStripDropDownButton1.Name = "ToolStripDropDownButton1";
            ToolStripDropDownButton1.Size = new System.Drawing.Size(91, 25);
            ToolStripDropDownButton1.Text = "Menu";
            ToolStripDropDownButton1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            ToolStripDropDownButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            // 
            // AbrirSALAToolStripMenuItem1
            // 
            AbrirSALAToolStripMenuItem1.Name = "AbrirSALAToolStripMenuItem1";
            AbrirSALAToolStripMenuItem1.Size = new System.Drawing.Size(213, 26);
            AbrirSALAToolStripMenuItem1.Text = "Abrir Canal";
            // 
            // ToolStripSeparator5
            // 
            ToolStripSeparator5.Name = "ToolStripSeparator5";
            ToolStripSeparator5.Size = new System.Drawing.Size(210, 6);
            // 
            // CambiarNickToolStripMenuItem
            // 
            CambiarNickToolStripMenuItem.Name = "CambiarNickToolStripMenuItem";
            CambiarNickToolStripMenuItem.Size = new System.Drawing.Size(213, 26);
            CambiarNickToolStripMenuItem.Text = "Cambiar Nick";
            // 
            // ToolStripSeparator4
            // 
            ToolStripSeparator4.Name = "ToolStripSeparator4";
            ToolStripSeparator4.Size = new System.Drawing.Size(210, 6);
            // 
            // ListaCanalesToolStripMenuItem
            // 
            ListaCanalesToolStripMenuItem.Name = "ListaCanalesToolStripMenuItem";
            ListaCanalesToolStripMenuItem.Size = new System.Drawing.Size(213, 26);
            ListaCanalesToolStripMenuItem.Text = "Listar Canales";
            // 
            // TopText
            // 
            TopText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TopText.AutoEllipsis = true;
            TopText.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            TopText.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            TopText.Location = new System.Drawing.Point(0, 40);
            TopText.Name = "TopText";
            TopText.Size = new System.Drawing.Size(1542, 24);
            TopText.TabIndex = 45;
            TopText.Text = "<---------|  Tema  |--------->";
            TopText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StatusStrip1
            // 
            StatusStrip1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            StatusStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            StatusStrip1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            StatusStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            StatusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ToolStripDropDownButton1 });
            StatusStrip1.Location = new System.Drawing.Point(0, 0);
            StatusStrip1.Name = "StatusStrip1";
            StatusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 12, 0);
            StatusStrip1.Size = new System.Drawing.Size(1542, 27);
            StatusStrip1.SizingGrip = false;
            StatusStrip1.TabIndex = 29;
            StatusStrip1.Text = "Menu";
            // 
            // Form1
            // 
            AllowDrop = true;
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            BackColor = System.Drawing.SystemColors.ControlLight;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            ClientSize = new System.Drawing.Size(1542, 553);
            Controls.Add(Button2);
            Controls.Add(Button1);
            Controls.Add(PictureBox4);
            Controls.Add(Button3);
            Controls.Add(PictureBox1);
            Controls.Add(PictureBox3);
            Controls.Add(PictureBox2);
            Controls.Add(Button4);
            Controls.Add(Label1);
            Controls.Add(ComboBox1);
            Controls.Add(TabControl1);
            Controls.Add(TopText);
            Controls.Add(CheckBox3);
            Controls.Add(CheckBox2);
            Controls.Add(CheckBox1);
            Controls.Add(StatusStrip1);
            DoubleBuffered = true;
            Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            KeyPreview = true;
            Margin = new System.Windows.Forms.Padding(4);
            Name = "Form1";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Mini-CalreRel 2.5 - Desconectado";
            TabControl1.ResumeLayout(false);
            ContextMenuStrip1.ResumeLayout(false);
            TabPage1.ResumeLayout(false);
            TabPage1.PerformLayout();
            ContextMenuStrip4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)PictureBox4).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox2).EndInit();
            ContextMenuStrip2.ResumeLayout(false);
            ContextMenuStrip3.ResumeLayout(false);
            StatusStrip1.ResumeLayout(false);
            StatusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
