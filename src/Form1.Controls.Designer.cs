using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        [DebuggerNonUserCode()]
        internal virtual TabControl TabControl1
        {
            get
            {
                return _TabControl1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_TabControl1 != null)
                {
                    _TabControl1.MouseDown -= TabControl1_MouseDown;
                    _TabControl1.DrawItem -= TabControl1_DrawItem;
                    _TabControl1.MouseMove -= TabControl1_MouseMove;
                    _TabControl1.DragOver -= TabControl1_DragOver;
                    _TabControl1.DragDrop -= TabControl1_DragDrop;
                    _TabControl1.Selecting -= TabControl1_Selecting;
                    _TabControl1.SelectedIndexChanged -= TabControl1_SelectedIndexChanged;
                    _TabControl1.MouseUp -= TabControl1_MouseUp;
                }

                _TabControl1 = value;
                if (_TabControl1 != null)
                {
                    this.TabControl1.MouseDown += TabControl1_MouseDown;
                    this.TabControl1.DrawItem += TabControl1_DrawItem;
                    this.TabControl1.MouseMove += TabControl1_MouseMove;
                    this.TabControl1.DragOver += TabControl1_DragOver;
                    this.TabControl1.DragDrop += TabControl1_DragDrop;
                    this.TabControl1.Selecting += TabControl1_Selecting;
                    this.TabControl1.SelectedIndexChanged += TabControl1_SelectedIndexChanged;
                    this.TabControl1.MouseUp += TabControl1_MouseUp;
                }
            }
        }

        [DebuggerNonUserCode()]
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

        [DebuggerNonUserCode()]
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

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem CloseToolStripMenuItem
        {
            get
            {
                return _CloseToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = CloseToolStripMenuItem_Click;
                if (_CloseToolStripMenuItem != null)
                {
                    _CloseToolStripMenuItem.Click -= handler;
                }

                _CloseToolStripMenuItem = value;
                if (_CloseToolStripMenuItem != null)
                {
                    _CloseToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual PictureBox PictureBox4
        {
            get
            {
                return _PictureBox4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = PictureBox4_Click;
                if (_PictureBox4 != null)
                {
                    _PictureBox4.Click -= handler;
                }

                _PictureBox4 = value;
                if (_PictureBox4 != null)
                {
                    _PictureBox4.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual Button Button3
        {
            get
            {
                return _Button3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button3_Click;
                if (_Button3 != null)
                {
                    _Button3.Click -= handler;
                }

                _Button3 = value;
                if (_Button3 != null)
                {
                    _Button3.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual Button Button2
        {
            get
            {
                return _Button2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button2_Click;
                if (_Button2 != null)
                {
                    _Button2.Click -= handler;
                }

                _Button2 = value;
                if (_Button2 != null)
                {
                    _Button2.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual CheckBox CheckBox2
        {
            get
            {
                return _CheckBox2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = CheckBox2_CheckedChanged;
                if (_CheckBox2 != null)
                {
                    _CheckBox2.CheckedChanged -= handler;
                }

                _CheckBox2 = value;
                if (_CheckBox2 != null)
                {
                    _CheckBox2.CheckedChanged += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual CheckBox CheckBox1
        {
            get
            {
                return _CheckBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = CheckBox1_CheckedChanged;
                if (_CheckBox1 != null)
                {
                    _CheckBox1.CheckedChanged -= handler;
                }

                _CheckBox1 = value;
                if (_CheckBox1 != null)
                {
                    _CheckBox1.CheckedChanged += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual PictureBox PictureBox1
        {
            get
            {
                return _PictureBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = PictureBox1_Click;
                if (_PictureBox1 != null)
                {
                    _PictureBox1.Click -= handler;
                }

                _PictureBox1 = value;
                if (_PictureBox1 != null)
                {
                    _PictureBox1.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual PictureBox PictureBox3
        {
            get
            {
                return _PictureBox3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = PictureBox3_Click;
                if (_PictureBox3 != null)
                {
                    _PictureBox3.Click -= handler;
                }

                _PictureBox3 = value;
                if (_PictureBox3 != null)
                {
                    _PictureBox3.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual PictureBox PictureBox2
        {
            get
            {
                return _PictureBox2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = PictureBox2_Click;
                if (_PictureBox2 != null)
                {
                    _PictureBox2.Click -= handler;
                }

                _PictureBox2 = value;
                if (_PictureBox2 != null)
                {
                    _PictureBox2.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual Button Button4
        {
            get
            {
                return _Button4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button4_Click;
                if (_Button4 != null)
                {
                    _Button4.Click -= handler;
                }

                _Button4 = value;
                if (_Button4 != null)
                {
                    _Button4.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ComboBox ComboBox1
        {
            get
            {
                return _ComboBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_ComboBox1 != null)
                {
                    _ComboBox1.KeyDown -= ComboBox1_KeyDown;
                    _ComboBox1.DrawItem -= ComboBox1_DrawItem;
                    _ComboBox1.SelectionChangeCommitted -= ComboBox1_SelectionChangeCommitted;
                }

                _ComboBox1 = value;
                if (_ComboBox1 != null)
                {
                    this.ComboBox1.KeyDown += ComboBox1_KeyDown;
                    this.ComboBox1.DrawItem += ComboBox1_DrawItem;
                    this.ComboBox1.SelectionChangeCommitted += ComboBox1_SelectionChangeCommitted;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual Timer Timer1
        {
            get
            {
                return _Timer1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Timer1_Tick;
                if (_Timer1 != null)
                {
                    _Timer1.Tick -= handler;
                }

                _Timer1 = value;
                if (_Timer1 != null)
                {
                    _Timer1.Tick += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual RichTextBox StatusTextBox
        {
            get
            {
                return _StatusTextBox;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_StatusTextBox != null)
                {
                    _StatusTextBox.MouseDoubleClick -= StatusTextBox_MouseDoubleClick;
                    _StatusTextBox.MouseMove -= StatusTextBox_MouseMove;
                    _StatusTextBox.LinkClicked -= StatusTextBox_LinkClicked;
                    _StatusTextBox.TextChanged -= StatusTextBox_TextChanged;
                    _StatusTextBox.KeyDown -= StatusTextBox_KeyDown;
                    _StatusTextBox.Enter -= StatusTextBox_Enter;
                    _StatusTextBox.MouseUp -= StatusTextBox_MouseUp;
                }

                _StatusTextBox = value;
                if (_StatusTextBox != null)
                {
                    this.StatusTextBox.MouseDoubleClick += StatusTextBox_MouseDoubleClick;
                    this.StatusTextBox.MouseMove += StatusTextBox_MouseMove;
                    this.StatusTextBox.LinkClicked += StatusTextBox_LinkClicked;
                    this.StatusTextBox.TextChanged += StatusTextBox_TextChanged;
                    this.StatusTextBox.KeyDown += StatusTextBox_KeyDown;
                    this.StatusTextBox.Enter += StatusTextBox_Enter;
                    this.StatusTextBox.MouseUp += StatusTextBox_MouseUp;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ContextMenuStrip ContextMenuStrip2
        {
            get
            {
                return _ContextMenuStrip2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                CancelEventHandler handler = ContextMenuStrip2_Opening;
                if (_ContextMenuStrip2 != null)
                {
                    _ContextMenuStrip2.Opening -= handler;
                }

                _ContextMenuStrip2 = value;
                if (_ContextMenuStrip2 != null)
                {
                    _ContextMenuStrip2.Opening += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem PonerIgnoreToolStripMenuItem
        {
            get
            {
                return _PonerIgnoreToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = PonerIgnoreToolStripMenuItem_Click;
                if (_PonerIgnoreToolStripMenuItem != null)
                {
                    _PonerIgnoreToolStripMenuItem.Click -= handler;
                }

                _PonerIgnoreToolStripMenuItem = value;
                if (_PonerIgnoreToolStripMenuItem != null)
                {
                    _PonerIgnoreToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem InfoToolStripMenuItem
        {
            get
            {
                return _InfoToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = InfoToolStripMenuItem_Click;
                if (_InfoToolStripMenuItem != null)
                {
                    _InfoToolStripMenuItem.Click -= handler;
                }

                _InfoToolStripMenuItem = value;
                if (_InfoToolStripMenuItem != null)
                {
                    _InfoToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ContextMenuStrip ContextMenuStrip3
        {
            get
            {
                return _ContextMenuStrip3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                CancelEventHandler handler = ContextMenuStrip3_Opening;
                if (_ContextMenuStrip3 != null)
                {
                    _ContextMenuStrip3.Opening -= handler;
                }

                _ContextMenuStrip3 = value;
                if (_ContextMenuStrip3 != null)
                {
                    _ContextMenuStrip3.Opening += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem InfoCanalToolStripMenuItem
        {
            get
            {
                return _InfoCanalToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = InfoCanalToolStripMenuItem_Click;
                if (_InfoCanalToolStripMenuItem != null)
                {
                    _InfoCanalToolStripMenuItem.Click -= handler;
                }

                _InfoCanalToolStripMenuItem = value;
                if (_InfoCanalToolStripMenuItem != null)
                {
                    _InfoCanalToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem ControlToolStripMenuItem
        {
            get
            {
                return _ControlToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ControlToolStripMenuItem = value;
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem DarOPToolStripMenuItem
        {
            get
            {
                return _DarOPToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = DarOPToolStripMenuItem_Click;
                if (_DarOPToolStripMenuItem != null)
                {
                    _DarOPToolStripMenuItem.Click -= handler;
                }

                _DarOPToolStripMenuItem = value;
                if (_DarOPToolStripMenuItem != null)
                {
                    _DarOPToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem QuitarVOZvToolStripMenuItem
        {
            get
            {
                return _QuitarVOZvToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = QuitarVOZvToolStripMenuItem_Click;
                if (_QuitarVOZvToolStripMenuItem != null)
                {
                    _QuitarVOZvToolStripMenuItem.Click -= handler;
                }

                _QuitarVOZvToolStripMenuItem = value;
                if (_QuitarVOZvToolStripMenuItem != null)
                {
                    _QuitarVOZvToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripSeparator ToolStripSeparator2
        {
            get
            {
                return _ToolStripSeparator2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator2 = value;
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem BanearUsuarioToolStripMenuItem
        {
            get
            {
                return _BanearUsuarioToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = BanearUsuarioToolStripMenuItem_Click;
                if (_BanearUsuarioToolStripMenuItem != null)
                {
                    _BanearUsuarioToolStripMenuItem.Click -= handler;
                }

                _BanearUsuarioToolStripMenuItem = value;
                if (_BanearUsuarioToolStripMenuItem != null)
                {
                    _BanearUsuarioToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem EToolStripMenuItem
        {
            get
            {
                return _EToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = EToolStripMenuItem_Click;
                if (_EToolStripMenuItem != null)
                {
                    _EToolStripMenuItem.Click -= handler;
                }

                _EToolStripMenuItem = value;
                if (_EToolStripMenuItem != null)
                {
                    _EToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem BanearYExpulsarToolStripMenuItem
        {
            get
            {
                return _BanearYExpulsarToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = BanearYExpulsarToolStripMenuItem_Click;
                if (_BanearYExpulsarToolStripMenuItem != null)
                {
                    _BanearYExpulsarToolStripMenuItem.Click -= handler;
                }

                _BanearYExpulsarToolStripMenuItem = value;
                if (_BanearYExpulsarToolStripMenuItem != null)
                {
                    _BanearYExpulsarToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem QuitarBAToolStripMenuItem
        {
            get
            {
                return _QuitarBAToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = QuitarBAToolStripMenuItem_Click;
                if (_QuitarBAToolStripMenuItem != null)
                {
                    _QuitarBAToolStripMenuItem.Click -= handler;
                }

                _QuitarBAToolStripMenuItem = value;
                if (_QuitarBAToolStripMenuItem != null)
                {
                    _QuitarBAToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem SalirYEntrarToolStripMenuItem
        {
            get
            {
                return _SalirYEntrarToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = SalirYEntrarToolStripMenuItem_Click;
                if (_SalirYEntrarToolStripMenuItem != null)
                {
                    _SalirYEntrarToolStripMenuItem.Click -= handler;
                }

                _SalirYEntrarToolStripMenuItem = value;
                if (_SalirYEntrarToolStripMenuItem != null)
                {
                    _SalirYEntrarToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem ListaBaneosToolStripMenuItem
        {
            get
            {
                return _ListaBaneosToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = ListaBaneosToolStripMenuItem_Click;
                if (_ListaBaneosToolStripMenuItem != null)
                {
                    _ListaBaneosToolStripMenuItem.Click -= handler;
                }

                _ListaBaneosToolStripMenuItem = value;
                if (_ListaBaneosToolStripMenuItem != null)
                {
                    _ListaBaneosToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem AutoOPRegToolStripMenuItem
        {
            get
            {
                return _AutoOPRegToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _AutoOPRegToolStripMenuItem = value;
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem InvitarAToolStripMenuItem
        {
            get
            {
                return _InvitarAToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _InvitarAToolStripMenuItem = value;
            }
        }

        [DebuggerNonUserCode()]
        internal virtual CheckBox CheckBox3
        {
            get
            {
                return _CheckBox3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = CheckBox3_CheckedChanged;
                if (_CheckBox3 != null)
                {
                    _CheckBox3.CheckedChanged -= handler;
                }

                _CheckBox3 = value;
                if (_CheckBox3 != null)
                {
                    _CheckBox3.CheckedChanged += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ContextMenuStrip ContextMenuStrip4
        {
            get
            {
                return _ContextMenuStrip4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                CancelEventHandler handler = ContextMenuStrip4_Opening;
                if (_ContextMenuStrip4 != null)
                {
                    _ContextMenuStrip4.Opening -= handler;
                }

                _ContextMenuStrip4 = value;
                if (_ContextMenuStrip4 != null)
                {
                    _ContextMenuStrip4.Opening += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem UnbanToolStripMenuItem
        {
            get
            {
                return _UnbanToolStripMenuItem;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = UnbanToolStripMenuItem_Click;
                if (_UnbanToolStripMenuItem != null)
                {
                    _UnbanToolStripMenuItem.Click -= handler;
                }

                _UnbanToolStripMenuItem = value;
                if (_UnbanToolStripMenuItem != null)
                {
                    _UnbanToolStripMenuItem.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripSeparator ToolStripSeparator3
        {
            get
            {
                return _ToolStripSeparator3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator3 = value;
            }
        }

        [DebuggerNonUserCode()]
        internal virtual ToolStripMenuItem DarOPToolStripMenuItem1
        {
            get
            {
                return _DarOPToolStripMenuItem1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = DarOPToolStripMenuItem1_Click;
                if (_DarOPToolStripMenuItem1 != null)
                {
                    _DarOPToolStripMenuItem1.Click -= handler;
                }

                _DarOPToolStripMenuItem1 = value;
                if (_DarOPToolStripMenuItem1 != null)
                {
                    _DarOPToolStripMenuItem1.Click += handler;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal virtual Button Button1
        {
            get
            {
                return _Button1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Button1_Click;
                if (_Button1 != null)
                {
                    _Button1.Click -= handler;
                }

                _Button1 = value;
                if (_Button1 != null)
                {
                    _Button1.Click += handler;
                }
            }
        }
    }
}
