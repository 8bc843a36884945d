#pragma warning disable CA1822, 0168, IDE0060, IDE0044, IDE0051, IDE1006, MSTEST0037
namespace Mini_CalreRel
{
    public partial class Form1 : global::System.Windows.Forms.Form
    {

        internal virtual global::System.Windows.Forms.TabControl TabControl1
        {
            get
            {
                return this._TabControl1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.Windows.Forms.MouseEventHandler eventHandler = this.TabControl1_MouseDown;
                global::System.Windows.Forms.DrawItemEventHandler eventHandler1 = this.TabControl1_DrawItem;
                global::System.Windows.Forms.TabControlCancelEventHandler eventHandler2 = this.TabControl1_Selecting;
                global::System.EventHandler eventHandler3 = this.TabControl1_SelectedIndexChanged;
                global::System.Windows.Forms.MouseEventHandler eventHandler4 = this.TabControl1_MouseUp;

                if (this._TabControl1 != null)
                {
                    this._TabControl1.MouseDown -= eventHandler;
                    this._TabControl1.DrawItem -= eventHandler1;
                    this._TabControl1.Selecting -= eventHandler2;
                    this._TabControl1.SelectedIndexChanged -= eventHandler3;
                    this._TabControl1.MouseUp -= eventHandler4;
                }

                this._TabControl1 = value;

                if (this._TabControl1 != null)
                {
                    this._TabControl1.MouseDown += eventHandler;
                    this._TabControl1.DrawItem += eventHandler1;
                    this._TabControl1.Selecting += eventHandler2;
                    this._TabControl1.SelectedIndexChanged += eventHandler3;
                    this._TabControl1.MouseUp += eventHandler4;
                }
            }
        }

        internal virtual global::System.Windows.Forms.TabPage TabPage1
        {
            get
            {
                return this._TabPage1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._TabPage1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip1
        {
            get
            {
                return this._ContextMenuStrip1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ContextMenuStrip1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem CloseToolStripMenuItem
        {
            get
            {
                return this._CloseToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.CloseToolStripMenuItem_Click;

                if (this._CloseToolStripMenuItem != null)
                {
                    this._CloseToolStripMenuItem.Click -= eventHandler;
                }

                this._CloseToolStripMenuItem = value;

                if (this._CloseToolStripMenuItem != null)
                {
                    this._CloseToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.PictureBox PictureBox4
        {
            get
            {
                return this._PictureBox4;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.PictureBox4_Click;

                if (this._PictureBox4 != null)
                {
                    this._PictureBox4.Click -= eventHandler;
                }

                this._PictureBox4 = value;

                if (this._PictureBox4 != null)
                {
                    this._PictureBox4.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Button Button3
        {
            get
            {
                return this._Button3;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.Button3_Click;

                if (this._Button3 != null)
                {
                    this._Button3.Click -= eventHandler;
                }

                this._Button3 = value;

                if (this._Button3 != null)
                {
                    this._Button3.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Button Button2
        {
            get
            {
                return this._Button2;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.Button2_Click;

                if (this._Button2 != null)
                {
                    this._Button2.Click -= eventHandler;
                }

                this._Button2 = value;

                if (this._Button2 != null)
                {
                    this._Button2.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox CheckBox2
        {
            get
            {
                return this._CheckBox2;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.CheckBox2_CheckedChanged;

                if (this._CheckBox2 != null)
                {
                    this._CheckBox2.CheckedChanged -= eventHandler;
                }

                this._CheckBox2 = value;

                if (this._CheckBox2 != null)
                {
                    this._CheckBox2.CheckedChanged += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox CheckBox1
        {
            get
            {
                return this._CheckBox1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.CheckBox1_CheckedChanged;

                if (this._CheckBox1 != null)
                {
                    this._CheckBox1.CheckedChanged -= eventHandler;
                }

                this._CheckBox1 = value;

                if (this._CheckBox1 != null)
                {
                    this._CheckBox1.CheckedChanged += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.PictureBox PictureBox1
        {
            get
            {
                return this._PictureBox1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.PictureBox1_Click;

                if (this._PictureBox1 != null)
                {
                    this._PictureBox1.Click -= eventHandler;
                }

                this._PictureBox1 = value;

                if (this._PictureBox1 != null)
                {
                    this._PictureBox1.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.PictureBox PictureBox3
        {
            get
            {
                return this._PictureBox3;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.PictureBox3_Click;

                if (this._PictureBox3 != null)
                {
                    this._PictureBox3.Click -= eventHandler;
                }

                this._PictureBox3 = value;

                if (this._PictureBox3 != null)
                {
                    this._PictureBox3.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.PictureBox PictureBox2
        {
            get
            {
                return this._PictureBox2;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.PictureBox2_Click;

                if (this._PictureBox2 != null)
                {
                    this._PictureBox2.Click -= eventHandler;
                }

                this._PictureBox2 = value;

                if (this._PictureBox2 != null)
                {
                    this._PictureBox2.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Button Button4
        {
            get
            {
                return this._Button4;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.Button4_Click;

                if (this._Button4 != null)
                {
                    this._Button4.Click -= eventHandler;
                }

                this._Button4 = value;

                if (this._Button4 != null)
                {
                    this._Button4.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Label Label1
        {
            get
            {
                return this._Label1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ComboBox ComboBox1
        {
            get
            {
                return this._ComboBox1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.Windows.Forms.KeyEventHandler eventHandler = this.ComboBox1_KeyDown;
                global::System.Windows.Forms.DrawItemEventHandler eventHandler1 = this.ComboBox1_DrawItem;
                global::System.EventHandler eventHandler2 = this.ComboBox1_SelectionChangeCommitted;

                if (this._ComboBox1 != null)
                {
                    this._ComboBox1.KeyDown -= eventHandler;
                    this._ComboBox1.DrawItem -= eventHandler1;
                    this._ComboBox1.SelectionChangeCommitted -= eventHandler2;
                }

                this._ComboBox1 = value;

                if (this._ComboBox1 != null)
                {
                    this._ComboBox1.KeyDown += eventHandler;
                    this._ComboBox1.DrawItem += eventHandler1;
                    this._ComboBox1.SelectionChangeCommitted += eventHandler2;
                }
            }
        }

        internal virtual global::System.Windows.Forms.Timer Timer1
        {
            get
            {
                return this._Timer1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.Timer1_Tick;

                if (this._Timer1 != null)
                {
                    this._Timer1.Tick -= eventHandler;
                }

                this._Timer1 = value;

                if (this._Timer1 != null)
                {
                    this._Timer1.Tick += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.RichTextBox StatusTextBox
        {
            get
            {
                return this._StatusTextBox;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.Windows.Forms.MouseEventHandler eventHandler = this.StatusTextBox_MouseDoubleClick;
                global::System.Windows.Forms.MouseEventHandler eventHandler1 = this.StatusTextBox_MouseMove;
                global::System.Windows.Forms.LinkClickedEventHandler eventHandler2 = this.StatusTextBox_LinkClicked;
                global::System.EventHandler eventHandler3 = this.StatusTextBox_TextChanged;
                global::System.Windows.Forms.KeyEventHandler eventHandler4 = this.StatusTextBox_KeyDown;

                if (this._StatusTextBox != null)
                {
                    this._StatusTextBox.MouseDoubleClick -= eventHandler;
                    this._StatusTextBox.MouseMove -= eventHandler1;
                    this._StatusTextBox.LinkClicked -= eventHandler2;
                    this._StatusTextBox.TextChanged -= eventHandler3;
                    this._StatusTextBox.KeyDown -= eventHandler4;
                }

                this._StatusTextBox = value;

                if (this._StatusTextBox != null)
                {
                    this._StatusTextBox.MouseDoubleClick += eventHandler;
                    this._StatusTextBox.MouseMove += eventHandler1;
                    this._StatusTextBox.LinkClicked += eventHandler2;
                    this._StatusTextBox.TextChanged += eventHandler3;
                    this._StatusTextBox.KeyDown += eventHandler4;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripDropDownButton ToolStripDropDownButton1
        {
            get
            {
                return this._ToolStripDropDownButton1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripDropDownButton1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem AbrirSALAToolStripMenuItem1
        {
            get
            {
                return this._AbrirSALAToolStripMenuItem1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.AbrirSALAToolStripMenuItem1_Click;

                if (this._AbrirSALAToolStripMenuItem1 != null)
                {
                    this._AbrirSALAToolStripMenuItem1.Click -= eventHandler;
                }

                this._AbrirSALAToolStripMenuItem1 = value;

                if (this._AbrirSALAToolStripMenuItem1 != null)
                {
                    this._AbrirSALAToolStripMenuItem1.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return this._ToolStripSeparator1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripSeparator1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem CambiarNickToolStripMenuItem
        {
            get
            {
                return this._CambiarNickToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.CambiarNickToolStripMenuItem_Click;

                if (this._CambiarNickToolStripMenuItem != null)
                {
                    this._CambiarNickToolStripMenuItem.Click -= eventHandler;
                }

                this._CambiarNickToolStripMenuItem = value;

                if (this._CambiarNickToolStripMenuItem != null)
                {
                    this._CambiarNickToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.StatusStrip StatusStrip1
        {
            get
            {
                return this._StatusStrip1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._StatusStrip1 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip2
        {
            get
            {
                return this._ContextMenuStrip2;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.ComponentModel.CancelEventHandler eventHandler = this.ContextMenuStrip2_Opening;

                if (this._ContextMenuStrip2 != null)
                {
                    this._ContextMenuStrip2.Opening -= eventHandler;
                }

                this._ContextMenuStrip2 = value;

                if (this._ContextMenuStrip2 != null)
                {
                    this._ContextMenuStrip2.Opening += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem PonerIgnoreToolStripMenuItem
        {
            get
            {
                return this._PonerIgnoreToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.PonerIgnoreToolStripMenuItem_Click;

                if (this._PonerIgnoreToolStripMenuItem != null)
                {
                    this._PonerIgnoreToolStripMenuItem.Click -= eventHandler;
                }

                this._PonerIgnoreToolStripMenuItem = value;

                if (this._PonerIgnoreToolStripMenuItem != null)
                {
                    this._PonerIgnoreToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem InfoToolStripMenuItem
        {
            get
            {
                return this._InfoToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.InfoToolStripMenuItem_Click;

                if (this._InfoToolStripMenuItem != null)
                {
                    this._InfoToolStripMenuItem.Click -= eventHandler;
                }

                this._InfoToolStripMenuItem = value;

                if (this._InfoToolStripMenuItem != null)
                {
                    this._InfoToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip3
        {
            get
            {
                return this._ContextMenuStrip3;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ContextMenuStrip3 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem InfoCanalToolStripMenuItem
        {
            get
            {
                return this._InfoCanalToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.InfoCanalToolStripMenuItem_Click;

                if (this._InfoCanalToolStripMenuItem != null)
                {
                    this._InfoCanalToolStripMenuItem.Click -= eventHandler;
                }

                this._InfoCanalToolStripMenuItem = value;

                if (this._InfoCanalToolStripMenuItem != null)
                {
                    this._InfoCanalToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem ControlToolStripMenuItem
        {
            get
            {
                return this._ControlToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ControlToolStripMenuItem = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem DarOPToolStripMenuItem
        {
            get
            {
                return this._DarOPToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.DarOPToolStripMenuItem_Click;

                if (this._DarOPToolStripMenuItem != null)
                {
                    this._DarOPToolStripMenuItem.Click -= eventHandler;
                }

                this._DarOPToolStripMenuItem = value;

                if (this._DarOPToolStripMenuItem != null)
                {
                    this._DarOPToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem QuitarOPToolStripMenuItem
        {
            get
            {
                return this._QuitarOPToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.QuitarOPToolStripMenuItem_Click;

                if (this._QuitarOPToolStripMenuItem != null)
                {
                    this._QuitarOPToolStripMenuItem.Click -= eventHandler;
                }

                this._QuitarOPToolStripMenuItem = value;

                if (this._QuitarOPToolStripMenuItem != null)
                {
                    this._QuitarOPToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem DarVOZVToolStripMenuItem
        {
            get
            {
                return this._DarVOZVToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.DarVOZVToolStripMenuItem_Click;

                if (this._DarVOZVToolStripMenuItem != null)
                {
                    this._DarVOZVToolStripMenuItem.Click -= eventHandler;
                }

                this._DarVOZVToolStripMenuItem = value;

                if (this._DarVOZVToolStripMenuItem != null)
                {
                    this._DarVOZVToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem QuitarVOZvToolStripMenuItem
        {
            get
            {
                return this._QuitarVOZvToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.QuitarVOZvToolStripMenuItem_Click;

                if (this._QuitarVOZvToolStripMenuItem != null)
                {
                    this._QuitarVOZvToolStripMenuItem.Click -= eventHandler;
                }

                this._QuitarVOZvToolStripMenuItem = value;

                if (this._QuitarVOZvToolStripMenuItem != null)
                {
                    this._QuitarVOZvToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripSeparator ToolStripSeparator2
        {
            get
            {
                return this._ToolStripSeparator2;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._ToolStripSeparator2 = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem BanearUsuarioToolStripMenuItem
        {
            get
            {
                return this._BanearUsuarioToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.BanearUsuarioToolStripMenuItem_Click;

                if (this._BanearUsuarioToolStripMenuItem != null)
                {
                    this._BanearUsuarioToolStripMenuItem.Click -= eventHandler;
                }

                this._BanearUsuarioToolStripMenuItem = value;

                if (this._BanearUsuarioToolStripMenuItem != null)
                {
                    this._BanearUsuarioToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem EToolStripMenuItem
        {
            get
            {
                return this._EToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.EToolStripMenuItem_Click;

                if (this._EToolStripMenuItem != null)
                {
                    this._EToolStripMenuItem.Click -= eventHandler;
                }

                this._EToolStripMenuItem = value;

                if (this._EToolStripMenuItem != null)
                {
                    this._EToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem BanearYExpulsarToolStripMenuItem
        {
            get
            {
                return this._BanearYExpulsarToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.BanearYExpulsarToolStripMenuItem_Click;

                if (this._BanearYExpulsarToolStripMenuItem != null)
                {
                    this._BanearYExpulsarToolStripMenuItem.Click -= eventHandler;
                }

                this._BanearYExpulsarToolStripMenuItem = value;

                if (this._BanearYExpulsarToolStripMenuItem != null)
                {
                    this._BanearYExpulsarToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem QuitarBAToolStripMenuItem
        {
            get
            {
                return this._QuitarBAToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.QuitarBAToolStripMenuItem_Click;

                if (this._QuitarBAToolStripMenuItem != null)
                {
                    this._QuitarBAToolStripMenuItem.Click -= eventHandler;
                }

                this._QuitarBAToolStripMenuItem = value;

                if (this._QuitarBAToolStripMenuItem != null)
                {
                    this._QuitarBAToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem SalirYEntrarToolStripMenuItem
        {
            get
            {
                return this._SalirYEntrarToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.SalirYEntrarToolStripMenuItem_Click;

                if (this._SalirYEntrarToolStripMenuItem != null)
                {
                    this._SalirYEntrarToolStripMenuItem.Click -= eventHandler;
                }

                this._SalirYEntrarToolStripMenuItem = value;

                if (this._SalirYEntrarToolStripMenuItem != null)
                {
                    this._SalirYEntrarToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem ListaBaneosToolStripMenuItem
        {
            get
            {
                return this._ListaBaneosToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.ListaBaneosToolStripMenuItem_Click;

                if (this._ListaBaneosToolStripMenuItem != null)
                {
                    this._ListaBaneosToolStripMenuItem.Click -= eventHandler;
                }

                this._ListaBaneosToolStripMenuItem = value;

                if (this._ListaBaneosToolStripMenuItem != null)
                {
                    this._ListaBaneosToolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem AutoOPRegToolStripMenuItem
        {
            get
            {
                return this._AutoOPRegToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._AutoOPRegToolStripMenuItem = value;
            }
        }

        internal virtual global::System.Windows.Forms.ToolStripMenuItem InvitarAToolStripMenuItem
        {
            get
            {
                return this._InvitarAToolStripMenuItem;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._InvitarAToolStripMenuItem = value;
            }
        }

        internal virtual global::System.Windows.Forms.CheckBox CheckBox3
        {
            get
            {
                return this._CheckBox3;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler eventHandler = this.CheckBox3_CheckedChanged;

                if (this._CheckBox3 != null)
                {
                    this._CheckBox3.CheckedChanged -= eventHandler;
                }

                this._CheckBox3 = value;

                if (this._CheckBox3 != null)
                {
                    this._CheckBox3.CheckedChanged += eventHandler;
                }
            }
        }
    }
}
#pragma warning restore CA1822, 0168, IDE0060, IDE0044, IDE0051, IDE1006, MSTEST0037
