/*
 * Shows a dialog that lists text colour codes and lets the user pick one for outgoing text,
 * together with bold, italic and underline check boxes. The list holds "no colour" (-1), the solid
 * codes 0–15 and the themed codes 99–106, and every row is owner-drawn with a swatch and a label.
 * IRCColorMap links codes to Color values, and GetIRCColor is the lookup that both drawing and
 * applying use, with black as the fallback. A double-click pushes the choice to the main window:
 * code and style flags, channel and private-window button colours and images, and a coloured
 * confirmation line in the status box. It then saves the choice to user settings and closes. The
 * main window is looked up once in the constructor, so Form1 must already be open, and closing
 * saves the style flags and returns focus to the window the main form records as its caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.MyServices;
using System.Windows.Forms;
using Mini_CalreRel.My;
using Mini_CalreRel.My.Resources;

namespace Mini_CalreRel
{
    /// <summary>
    /// Form whose controls are created in InitializeComponent and exposed through properties. Each
    /// property setter keeps the event handlers attached to whichever control instance is current.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmTxtColor : Form
    {

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The try/finally makes sure the base Dispose still runs even if disposing the
            // component list throws.
            try
            {
                // Components are released only on an explicit dispose (disposing true), and are
                // left alone when called from finalization.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            lstColors = new ListBox();
            CheckBox1 = new CheckBox();
            CheckBox2 = new CheckBox();
            CheckBox3 = new CheckBox();
            SuspendLayout();
            // 
            // lstColors
            // 
            lstColors.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lstColors.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lstColors.FormattingEnabled = true;
            lstColors.ItemHeight = 18;
            lstColors.Location = new Point(1, 0);
            lstColors.Name = "lstColors";
            lstColors.Size = new Size(298, 274);
            lstColors.TabIndex = 0;
            // 
            // CheckBox1
            // 
            CheckBox1.AutoSize = true;
            CheckBox1.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            CheckBox1.Location = new Point(104, 297);
            CheckBox1.Name = "CheckBox1";
            CheckBox1.Size = new Size(80, 20);
            CheckBox1.TabIndex = 1;
            CheckBox1.Text = "Negrita";
            CheckBox1.UseVisualStyleBackColor = true;
            // 
            // CheckBox2
            // 
            CheckBox2.AutoSize = true;
            CheckBox2.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Italic, GraphicsUnit.Point, 0);
            CheckBox2.Location = new Point(18, 297);
            CheckBox2.Name = "CheckBox2";
            CheckBox2.Size = new Size(74, 20);
            CheckBox2.TabIndex = 2;
            CheckBox2.Text = "Cursiva";
            CheckBox2.UseVisualStyleBackColor = true;
            // 
            // CheckBox3
            // 
            CheckBox3.AutoSize = true;
            CheckBox3.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Underline, GraphicsUnit.Point, 0);
            CheckBox3.Location = new Point(196, 297);
            CheckBox3.Name = "CheckBox3";
            CheckBox3.Size = new Size(96, 20);
            CheckBox3.TabIndex = 3;
            CheckBox3.Text = "Subrayado";
            CheckBox3.UseVisualStyleBackColor = true;
            // 
            // frmTxtColor
            // 
            AutoScaleDimensions = new SizeF(120.0F, 120.0F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(300, 332);
            Controls.Add(CheckBox3);
            Controls.Add(CheckBox2);
            Controls.Add(CheckBox1);
            Controls.Add(lstColors);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmTxtColor";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Mini-CalreRel - Lista de Colores";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Every assignment goes through this setter, including the one in InitializeComponent, and
        /// that is how DrawItem and DoubleClick get wired to the list.
        /// </summary>
        internal virtual ListBox lstColors
        {
            get
            {
                return _lstColors;
            }

            // Synchronized locks on the form instance during the swap, so two assignments cannot
            // interleave their unhook and hook steps.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Bei verwandten Ereignishandlern Ereignisbindung aufheben
                DrawItemEventHandler cc = new DrawItemEventHandler(lstColors_DrawItem);
                // Removing newly created delegates still detaches the earlier ones, because
                // delegates compare equal by target and method.
                EventHandler continueEvent = new EventHandler(lstColors_DoubleClick);

                ListBox objList = _lstColors;

                // On the first assignment the backing field is null, so there is nothing to
                // unhook.
                if (objList != null)
                {
                    objList.DrawItem -= cc;
                    objList.DoubleClick -= continueEvent;
                }

                _lstColors = value;

                objList = _lstColors;

                // Assigning null leaves the form with no list and no handlers attached.
                if (objList != null)
                {
                    // Bei verwandten Ereignishandlern Ereignisbindung hinzufügen
                    objList.DrawItem += cc;
                    objList.DoubleClick += continueEvent;
                }
            }
        }

        /// <summary>
        /// Uses the same unhook-then-hook pattern to route CheckedChanged to
        /// CheckBox1_CheckedChanged, which copies the bold flag to the main form.
        /// </summary>
        internal virtual CheckBox CheckBox1
        {
            get
            {
                return _CheckBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler continueEvent = new EventHandler(CheckBox1_CheckedChanged);

                CheckBox objCheckBox = _CheckBox1;

                if (objCheckBox != null)
                {
                    objCheckBox.CheckedChanged -= continueEvent;
                }

                _CheckBox1 = value;

                objCheckBox = _CheckBox1;

                if (objCheckBox != null)
                {
                    objCheckBox.CheckedChanged += continueEvent;
                }
            }
        }

        /// <summary>
        /// Same pattern as CheckBox1; it feeds the italic flag.
        /// </summary>
        internal virtual CheckBox CheckBox2
        {
            get
            {
                return _CheckBox2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler continueEvent = new EventHandler(CheckBox2_CheckedChanged);

                CheckBox objCheckBox = _CheckBox2;

                if (objCheckBox != null)
                {
                    objCheckBox.CheckedChanged -= continueEvent;
                }

                _CheckBox2 = value;

                objCheckBox = _CheckBox2;

                if (objCheckBox != null)
                {
                    objCheckBox.CheckedChanged += continueEvent;
                }
            }
        }

        /// <summary>
        /// Same pattern as CheckBox1; it feeds the underline flag.
        /// </summary>
        internal virtual CheckBox CheckBox3
        {
            get
            {
                return _CheckBox3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler continueEvent = new EventHandler(CheckBox3_CheckedChanged);

                CheckBox objCheckBox = _CheckBox3;

                if (objCheckBox != null)
                {
                    objCheckBox.CheckedChanged -= continueEvent;
                }

                _CheckBox3 = value;

                objCheckBox = _CheckBox3;

                if (objCheckBox != null)
                {
                    objCheckBox.CheckedChanged += continueEvent;
                }
            }
        }

        /// <summary>
        /// A plain stored reference with no side effects. Focus restoration on close reads the main
        /// form's callerForm, not this one.
        /// </summary>
        public Form callerForm
        {
            get
            {
                return _callerForm;
            }

            set
            {
                _callerForm = value;
            }
        }

        /// <summary>
        /// The reference is set once in the constructor. Keys 0–15 are solid colours, and keys
        /// 99–107 all map to Color.Transparent, which marks entries drawn as patterns instead of
        /// one colour. -1 is absent, so GetIRCColor returns black for it.
        /// </summary>
        public readonly Dictionary<int, Color> IRCColorMap;

        /// <summary>
        /// The map is built before InitializeComponent, so it already exists when the list first
        /// paints. The form lookups also happen here, once, before the form is shown.
        /// </summary>
        public frmTxtColor() : base()
        {

            // Cargar los eventos
            this.Load += frmTxtColor_Load;
            // The closing handler saves the style flags and hands focus back, whichever way the
            // form is closed.
            this.FormClosing += frmTxtColor_FormClosing;

            // These 17 codes (-1 through 15) are the first rows Load adds. The themed codes are
            // appended separately.
            ircColorCodes = new int[] {
                -1,
                0,
                1,
                2,
                3,
                4,
                5,
                6,
                7,
                8,
                9,
                10,
                11,
                12,
                13,
                14,
                15
            };

            // OpenForms indexed by name returns null when no form has that name, and the cast
            // throws if the form found has another type. The reference reflects the forms that are
            // open at construction time only.
            mainForm = (Form1)Application.OpenForms["Form1"];
            // Looked up the same way. It stays null when no window named "privado" is open.
            privForm = (privado)Application.OpenForms["privado"];

            // Codes 7 and 13 are built from ARGB components instead of named colours. That affects
            // how their names come out in DrawItem and in the status message.
            IRCColorMap = new Dictionary<int, Color>
            {
                // ÍNDICES 0–15
                {
                    0,
                    Color.White
                },
                {
                    1,
                    Color.Black
                },
                {
                    2,
                    Color.MidnightBlue
                },
                {
                    3,
                    Color.Green
                },
                {
                    4,
                    Color.Crimson
                },
                {
                    5,
                    Color.Maroon
                },
                {
                    6,
                    Color.Purple
                },
                {
                    7,
                    Color.FromArgb(225, 110, 0)
                },
                {
                    8,
                    Color.Yellow
                },
                {
                    9,
                    Color.Lime
                },
                {
                    10,
                    Color.Teal
                },
                {
                    11,
                    Color.Aqua
                },
                {
                    12,
                    Color.RoyalBlue
                },
                {
                    13,
                    Color.FromArgb(255, 10, 100)
                },
                {
                    14,
                    Color.Gray
                },
                {
                    15,
                    Color.LightGray
                },
                {
                    99,
                    Color.Transparent
                },
                {
                    100,
                    Color.Transparent
                },
                {
                    101,
                    Color.Transparent
                },
                {
                    102,
                    Color.Transparent
                },
                {
                    103,
                    Color.Transparent
                },
                {
                    104,
                    Color.Transparent
                },
                {
                    105,
                    Color.Transparent
                },
                {
                    106,
                    Color.Transparent
                },
                {
                    107,
                    Color.Transparent
                }

            };

            // Initialize the components of the form
            this.InitializeComponent();
        }

        private ListBox _lstColors;
        private CheckBox _CheckBox1;
        private CheckBox _CheckBox2;
        private CheckBox _CheckBox3;
        /// <summary>
        /// Filled by the constructor and read only by Load to build the first 17 rows.
        /// </summary>
        private int[] ircColorCodes;
        /// <summary>
        /// Every applied setting, style flag and status message goes to this window.
        /// </summary>
        private Form1 mainForm;
        private privado privForm;
        private Form _callerForm;

        /// <summary>
        /// Sets the icon and fonts and switches the list to owner drawing. It then fills 25 items,
        /// preselects the saved code and restores the check boxes from settings.
        /// </summary>
        private void frmTxtColor_Load(object sender, EventArgs e)
        {
            Icon = My.Resources.Resources.ico14;

            // Replaces the designer fonts with 8.2-point fonts that keep the same style, so each
            // box shows its own effect in its caption.
            CheckBox1.Font = new Font("Microsoft Sans Serif", 8.2f, FontStyle.Bold);
            CheckBox2.Font = new Font("Microsoft Sans Serif", 8.2f, FontStyle.Italic);
            CheckBox3.Font = new Font("Microsoft Sans Serif", 8.2f, FontStyle.Underline);


            // OwnerDrawFixed sends every row through lstColors_DrawItem with one fixed row height.
            // The items themselves are plain ints.
            lstColors.DrawMode = DrawMode.OwnerDrawFixed;
            lstColors.Items.Clear();

            // Rows 0–16 hold codes -1 to 15 in order, so row i holds code i-1.
            foreach (int code in ircColorCodes)
                lstColors.Items.Add(code);

            // The themed codes follow as rows 17–24, giving 25 items in total.
            lstColors.Items.Add(99);
            lstColors.Items.Add(100);
            lstColors.Items.Add(101);
            lstColors.Items.Add(102);
            lstColors.Items.Add(103);
            lstColors.Items.Add(104);
            lstColors.Items.Add(105);
            lstColors.Items.Add(106);

            // A linear scan picks the first row whose int equals the saved TxtColor. For example,
            // a saved 100 selects row 18. If the saved code is not in the list, nothing is
            // selected.
            int savedColorIndex = MySettingsProperty.Settings.TxtColor;
            for (int i = 0, loopTo = lstColors.Items.Count - 1; i <= loopTo; i++)
            {
                // Items are boxed ints, and Conversions.ToInteger unboxes each one for the
                // comparison.
                if (Conversions.ToInteger(lstColors.Items[i]) == savedColorIndex)
                {
                    lstColors.SelectedIndex = i;
                    break;
                }
            }

            // Setting Checked fires CheckedChanged only when the value changes. Opening the dialog
            // can therefore copy the saved flags onto the main form before the user touches
            // anything.
            CheckBox1.Checked = MySettingsProperty.Settings.Blod;
            CheckBox2.Checked = MySettingsProperty.Settings.Italic;
            CheckBox3.Checked = MySettingsProperty.Settings.Underline;

        }

        /// <summary>
        /// Reverse lookup by ARGB value, so a named colour and an ARGB-built colour with equal
        /// components match. For example, Color.FromArgb(255, 255, 255) gives 0. Transparent is
        /// shared by codes 99–107, so it returns whichever of those keys the dictionary enumerates
        /// first.
        /// </summary>
        public int MapColorToIRCCode(Color selectedColor)
        {
            foreach (var pair in IRCColorMap)
            {
                if (pair.Value.ToArgb() == selectedColor.ToArgb())
                    return pair.Key;
            }

            // The not-found result is the same value the list uses for "no colour".
            return -1; // Default color Not Found
        }

        /// <summary>
        /// Unknown codes, including -1 and anything above 107, return black without throwing. The
        /// swatch drawing, the label names and the applied colour all depend on this fallback.
        /// </summary>
        public Color GetIRCColor(int code)
        {
            if (!IRCColorMap.ContainsKey(code))
                return System.Drawing.Color.Black;

            return IRCColorMap[code];
        }

        /// <summary>
        /// Clears the list and rebuilds it with 17 items: -1 followed by 0–15. The themed codes are
        /// not included.
        /// </summary>
        private void FillColorList()
        {
            lstColors.Items.Clear();

            // Agrega "sin color" (-1) al principio de la lista de colores.
            lstColors.Items.Add(-1);

            // Agrega los colores IRC
            for (int i = 0; i <= 15; i++)
                lstColors.Items.Add(i);
        }

        /// <summary>
        /// Paints one row in this order: background, swatch, red cross for -1, label, then the
        /// focus rectangle. The swatch is striped for 99–102, two-tone for 103–106 and solid
        /// otherwise.
        /// </summary>
        private void lstColors_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Layout: the swatch starts 18 px from the row's left edge, is 52 px wide and sits 2
            // px below the row top. The label starts 18 + 52 + 8 = 78 px in.
            const int previewWidth = 18;
            const int squareWidth = 52;
            const int ringThickness = 2;

            // An index of -1 arrives when the list has no items but still gets a paint request, so
            // there is nothing to draw.
            if (e.Index < 0)
                return;

            var g = e.Graphics;
            var code = Conversions.ToInteger(lstColors.Items[e.Index]);
            var color = GetIRCColor(code);

            // Selected rows get a light blue background, and other rows get the list's own
            // BackColor. This clears the previous paint of the row.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                g.FillRectangle(Brushes.LightBlue, e.Bounds);
            else
                g.FillRectangle(new SolidBrush(lstColors.BackColor), e.Bounds);

            // For an 18-pixel row the swatch is 18 - 4 = 14 px tall.
            int squareHeight = e.Bounds.Height - (ringThickness * 2);

            // ----------------------------------------------------------
            // CASO ESPECIAL: {99, 100, 101, 102}
            // ----------------------------------------------------------
            if (code == 99 || code == 100 || code == 101 || code == 102)
            {
                // Code 99 uses every solid code, 0 to 15, in order.
                var multiColourPreset = Enumerable.Range(0, 16).ToList();
                // Code 100 uses four codes, so each stripe is 52 / 4 = 13 px wide.
                List<int> fireColourPreset = new List<int> { 4, 5, 7, 8 };
                List<int> skyColourPreset = new List<int> { 2, 10, 11, 12 };

                // Patrón Lacasitos
                List<int> candyColours = new List<int>
                {
                    3, 14, 1, 13, 9, 6, 0, 12, 15, 2, 5, 7, 11, 4, 8, 10
                };

                // The switch always sets cached, because the enclosing if admits only 99–102.
                List<int> cached = null;
                int totalWidth = squareWidth;
                int selectedHeight = squareHeight;
                int topOffset = 0;

                switch (code)
                {
                    case 99: // Multicolor original
                        {
                            cached = multiColourPreset;
                            selectedHeight = squareHeight;
                            topOffset = 0;
                            break;
                        }

                    case 100: // Fuego
                        {
                            cached = fireColourPreset;
                            selectedHeight = squareHeight;
                            topOffset = 0;
                            break;
                        }

                    case 101: // Cielo
                        {
                            cached = skyColourPreset;
                            selectedHeight = squareHeight;
                            topOffset = 0;
                            break;
                        }

                    case 102: // Lacasitos
                        {
                            cached = candyColours;
                            // For a 14-px swatch, 14 × 1.15 = 16.1 rounds to 16. With topOffset 2,
                            // baseY comes to Y + 2 + 2 + (14 - 16 - 2) / 2 = Y + 2. The strip
                            // therefore starts at the same top as other swatches but is 2 px
                            // taller.
                            selectedHeight = (int)Math.Round(squareHeight * 1.15);
                            topOffset = 2;      // su top original
                            break;
                        }
                }

                List<int> palette = cached;
                int colorsUsed = palette.Count;

                // Reparto equitativo de píxeles totales entre todos los colores
                int basePixels = totalWidth / colorsUsed;
                // Example with 16 colours: 52 / 16 = 3 with remainder 4, so the first four stripes
                // are 4 px and the other twelve are 3 px (16 + 36 = 52).
                int remainder = totalWidth % colorsUsed; // píxeles que no caben, se reparten

                // Posición vertical del bloque multicolor
                int baseY = e.Bounds.Y + ringThickness + topOffset
                            + ((squareHeight - selectedHeight - topOffset) / 2);

                // x advances by each stripe's width, so the stripes abut exactly and end at the
                // swatch's left edge plus 52.
                int x = e.Bounds.X + previewWidth;

                int i = 0;
                int lastRect = palette.Count - 1;

                while (i <= lastRect)
                {
                    // The test i < remainder gives the extra pixel to the leading stripes.
                    int segmentWidth = basePixels + (i < remainder ? 1 : 0);
                    var segRect = new Rectangle(x, baseY, segmentWidth, selectedHeight);

                    Color colorApplied = GetIRCColor(palette[i]);
                    using (var b = new SolidBrush(colorApplied))
                        g.FillRectangle(b, segRect);

                    // Lacasitos: puntito central contrastado
                    if (code == 102)
                    {
                        // The dot alternates white on even stripes and black on odd ones. For a
                        // 3-px stripe, cx = X + (3 - 3) / 2 = X, so the 3-px dot fills the stripe
                        // width; a gray outline keeps it visible on matching colours.
                        var dotColor = (i % 2 == 0) ? Color.White : Color.Black;
                        int dotSize = 3;
                        int cx = segRect.X + ((segRect.Width - dotSize) / 2);
                        int cy = segRect.Y + ((segRect.Height - dotSize) / 2);
                        using (var bb = new SolidBrush(dotColor))
                            g.FillEllipse(bb, new Rectangle(cx, cy, dotSize, dotSize));
                        using (var p = new Pen(Color.Gray))
                            g.DrawEllipse(p, new Rectangle(cx, cy, dotSize, dotSize));
                    }

                    x += segmentWidth;
                    i += 1;
                }

                // -----------------------------
                // Anillo colorido solo en Lacasitos
                // -----------------------------
                if (code == 102)
                {
                    // Code 102 gets a 1-px frame instead of a black border, using codes 9, 14, 8
                    // and 3 for the top, right, bottom and left edges. The right and bottom lines
                    // use Right - 1 and Bottom - 1 because Right and Bottom lie one pixel past the
                    // strip.
                    int penThick = 1;
                    List<Color> ringColors = new List<Color>
                    {
                        GetIRCColor(9),   // Lime
                        GetIRCColor(14),  // Gray
                        GetIRCColor(8),   // Yellow
                        GetIRCColor(3)    // Green
                    };

                    // franja Lacasitos (anillo único)
                    var ringRect = new Rectangle(e.Bounds.X + previewWidth, baseY, squareWidth, selectedHeight);

                    using (var pTop = new Pen(ringColors[0], penThick))
                        g.DrawLine(pTop, ringRect.Left, ringRect.Top, ringRect.Right, ringRect.Top);

                    using (var pRight = new Pen(ringColors[1], penThick))
                        g.DrawLine(pRight, ringRect.Right - 1, ringRect.Top, ringRect.Right - 1, ringRect.Bottom);

                    using (var pBottom = new Pen(ringColors[2], penThick))
                        g.DrawLine(pBottom, ringRect.Right, ringRect.Bottom - 1, ringRect.Left, ringRect.Bottom - 1);

                    using (var pLeft = new Pen(ringColors[3], penThick))
                        g.DrawLine(pLeft, ringRect.Left, ringRect.Bottom, ringRect.Left, ringRect.Top);
                }
                else
                {
                    // The other striped codes get a plain black outline around the standard 52 ×
                    // 14 box. GDI+ DrawRectangle covers one pixel more than the given width and
                    // height.
                    g.DrawRectangle(Pens.Black, e.Bounds.X + previewWidth, e.Bounds.Y + ringThickness, squareWidth, squareHeight);
                }
            }
            else
            {
                // Codes 103–106 get a two-tone swatch: the whole square in one colour with a
                // horizontal stripe of another. Each case picks its pair from the solid codes.
                if (code >= 103 && code <= 106)
                {
                    // ==== A. Colores PREFERIDOS para cada tema (para fondo) ====
                    Color themeBg;
                    Color themeFg;
                    switch (code)
                    {
                        case 103:       // FuegoNegro
                            {
                                themeBg = GetIRCColor(4);  // Crimson
                                themeFg = GetIRCColor(1);  // Black
                                break;
                            }

                        case 104:       // Matrix
                            {
                                themeBg = GetIRCColor(3);  // Green
                                themeFg = GetIRCColor(1);  // Black
                                break;
                            }

                        case 105:       // SolEnCielo
                            {
                                themeBg = GetIRCColor(8);  // Yellow
                                themeFg = GetIRCColor(12);  // RoyalBlue
                                break;
                            }

                        case 106:      // Coca-Cola
                            {
                                themeBg = GetIRCColor(0);  // White
                                themeFg = GetIRCColor(4);  // Crimson (rojo coca)
                                break;
                            }

                        default:
                            {
                                themeBg = Color.Silver;
                                themeFg = Color.Black;
                                break;
                            }
                    }

                    // ==== B. PINTAR FONDO (pequeño, sin franja) ====
                    using (var bgBrush = new SolidBrush(themeFg))
                        g.FillRectangle(bgBrush,
                            e.Bounds.X + previewWidth,
                            e.Bounds.Y + ringThickness,
                            squareWidth,
                            squareHeight);

                    // ==== C. FRANJA CENTRADA (un tercio del alto) ====
                    int franjaHeight = squareHeight / 3;
                    // The square is first filled with themeFg, then its middle third is
                    // overpainted with themeBg. For 14 px: franjaHeight = 4 and franjaY = Y + 2 +
                    // 5 = Y + 7. Code 103 thus shows a black square with a crimson stripe.
                    int franjaY = e.Bounds.Y + ringThickness + ((squareHeight - franjaHeight) / 2);

                    var franjaRect = new Rectangle(
                        e.Bounds.X + previewWidth,
                        franjaY,
                        squareWidth,
                        franjaHeight);

                    // This brush carries themeBg, the stripe colour chosen in the switch above.
                    using (var textBrush = new SolidBrush(themeBg))
                        g.FillRectangle(textBrush, franjaRect);

                    // Borde negro
                    g.DrawRectangle(Pens.Black,
                        e.Bounds.X + previewWidth,
                        e.Bounds.Y + ringThickness,
                        squareWidth,
                        squareHeight);
                }
                else
                {
                    // ==== COLORES NORMALES ====
                    using (var brush = new SolidBrush(color))
                    {
                        // Codes 0–15 and -1 get a solid fill. For -1 the lookup falls back to
                        // black, and the cross drawn below goes over it.
                        g.FillRectangle(brush,
                            e.Bounds.X + previewWidth,
                            e.Bounds.Y + ringThickness,
                            squareWidth,
                            squareHeight);

                        g.DrawRectangle(Pens.Black,
                            e.Bounds.X + previewWidth,
                            e.Bounds.Y + ringThickness,
                            squareWidth,
                            squareHeight);
                    }
                }
            }

            // -1 gets two red 2-px diagonals from corner to corner of the swatch. Despite their
            // names, centerX and centerY are the far right and bottom edges, not the centre.
            if (code == -1)
            {
                // Cuadrado tachado para "No color"
                int noColorSize = squareWidth;
                int nx = e.Bounds.X + previewWidth;
                int ny = e.Bounds.Y + ringThickness;
                int nsize = noColorSize;
                int centerX = nx + nsize;
                int centerY = ny + squareHeight;
                using (var p = new Pen(Color.Red, 2f))
                {
                    g.DrawLine(p, nx, ny, centerX, centerY);
                    g.DrawLine(p, centerX, ny, nx, centerY);
                }
            }

            string name;
            // Codes 4, 7 and 13 get explicit names. Color.Name of an ARGB-built colour (7, 13) is
            // a hex string, and 4 is Crimson but is shown as Red. The default uses the map's
            // colour name, for example 2 gives "MidnightBlue", and a code not in the map gives
            // "Black".
            switch (code)
            {
                case -1:
                    {
                        name = "NoColor";
                        break;
                    }

                case 4:
                    {
                        name = "Red";
                        break;
                    }

                case 7:
                    {
                        name = "Orange";
                        break;
                    }

                case 13:
                    {
                        name = "Pink";
                        break;
                    }

                // Códigos 99-106
                case 99:
                    {
                        name = "MultiColor";
                        break;
                    }

                case 100:
                    {
                        name = "Fuego";
                        break;
                    }

                case 101:
                    {
                        name = "Cielo";
                        break;
                    }

                case 102:
                    {
                        name = "Lacasitos";
                        break;
                    }

                case 103:
                    {
                        name = "FuegoNegro";
                        break;
                    }

                case 104:
                    {
                        name = "Matrix";
                        break;
                    }

                case 105:
                    {
                        name = "SolEnCielo";
                        break;
                    }

                case 106:
                    {
                        name = "Coca-Cola";
                        break;
                    }

                default:
                    {
                        var c = GetIRCColor(code);
                        name = c.Name;
                        break;
                    }
            }

            string displayText;
            if (code != -1)
            {
                // Codes below 99 are padded to two digits, for example 5 becomes "05"; themed
                // codes print as they are, for example "100". -1 uses its own fixed text with two
                // leading spaces instead of three.
                string codeNum = (code < 99) ? code.ToString("00") : code.ToString();
                displayText = $"   {codeNum} - {name}";
            }
            else
            {
                displayText = "  -01 - NoColor";
            }

            // Labels are always black, including on the light blue selected row, starting 78 px in
            // and 2 px below the row top.
            using (var textBrush = new SolidBrush(Color.Black))
                g.DrawString(
                    displayText,
                    e.Font,
                    textBrush,
                    e.Bounds.X + previewWidth + squareWidth + 8,
                    e.Bounds.Y + ringThickness
                );

            // Draws the dotted rectangle only when the row's state includes focus.
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Applies the selected code: updates the main form fields and buttons, writes a status
        /// message, saves settings and closes. If the code equals the saved one, it only shows a
        /// notice.
        /// </summary>
        private void lstColors_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // With no row selected, a double-click does nothing.
                if (lstColors.SelectedIndex >= 0)
                {
                    int code = Conversions.ToInteger(lstColors.SelectedItem);
                    // For themed codes c is Transparent, and for -1 it is black, from the lookup
                    // fallback.
                    var c = GetIRCColor(code);
                    mainForm.GetActiveChannel();

                    // Re-choosing the saved code shows a notice and returns with the dialog still
                    // open. Style changes are not saved on this path, but FormClosing saves them
                    // when the dialog later closes.
                    if (code == MySettingsProperty.Settings.TxtColor)
                    {
                        MessageBox.Show("Selecciona un color nuevo.", "Color ya seleccionado",
                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    else
                    {
                        // The main form gets both the numeric code and a Color: black for -1,
                        // otherwise c, which is Transparent for themed codes.
                        mainForm.SelectedIRCColorCode = code;
                        mainForm.SelectedTextColor = code != -1 ? c : Color.Black;
                        mainForm.IsBold = CheckBox1.Checked;
                        mainForm.IsItalic = CheckBox2.Checked;

                        // For themed codes the button's BackColor and ForeColor become Transparent
                        // and the image carries the theme. For other codes the image is copied
                        // from Button5. Every button ends 31 px wide.
                        foreach (string channel in mainForm.irc.JoinedChannels)
                        {
                            // Only the recolouring is guarded by ContainsKey. The image
                            // assignments below index channelButtons directly, so they expect a
                            // button for every joined channel.
                            if (mainForm.channelButtons.ContainsKey(channel))
                            {
                                mainForm.channelButtons[channel].BackColor = c;
                                mainForm.channelButtons[channel].ForeColor = c;
                                mainForm.channelButtons[channel].Width = 31;
                            }

                            // Asigna la imagen del tema al botón del canal
                            if (code == 99)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.multicolor;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 100)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.fuego;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 101)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.cielo;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 102)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.lacasitos;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 103)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.Alerta;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 104)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.Matrix;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 105)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.SolEnCielo;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else if (code == 106)
                            {
                                mainForm.channelButtons[channel].Image = My.Resources.Resources.CocaCola;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                            else
                            {
                                mainForm.channelButtons[channel].Image = mainForm.Button5.Image;
                                mainForm.channelButtons[channel].Width = 31;
                            }
                        }

                        // Every open window of type privado gets the same colour and image, not
                        // only the one looked up in the constructor.
                        foreach (Form form in Application.OpenForms)
                        {
                            if (form is privado prwin)
                            {
                                prwin.botonPrivado.BackColor = c;
                                prwin.botonPrivado.ForeColor = c;
                                switch (code)
                                {
                                    case 99:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.multicolor;
                                            break;
                                        }

                                    case 100:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.fuego;
                                            break;
                                        }

                                    case 101:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.cielo;
                                            break;
                                        }

                                    case 102:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.lacasitos;
                                            break;
                                        }

                                    case 103:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.Alerta;
                                            break;
                                        }

                                    case 104:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.Matrix;
                                            break;
                                        }

                                    case 105:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.SolEnCielo;
                                            break;
                                        }

                                    case 106:
                                        {
                                            prwin.botonPrivado.Image = My.Resources.Resources.CocaCola;
                                            break;
                                        }

                                    default:
                                        {
                                            prwin.botonPrivado.Image = mainForm.Button5.Image;
                                            break;
                                        }
                                }
                            }
                        }

                        // 24-hour time, such as "14:05", used as the prefix of the status line.
                        string timestamp = DateTime.Now.ToString("HH:mm");
                        // Color.ToString gives "Color [Name]" for named colours, so stripping
                        // "Color " leaves for example "[MidnightBlue]". ARGB-built colours would
                        // list their components instead, which is why 7 and 13 are overridden
                        // below; -1 and 4 are renamed as well.
                        string colorName = c.ToString().Replace("Color ", "");
                        switch (code)
                        {
                            case -1:
                                {
                                    colorName = "[Black / NoColor]";
                                    break;
                                }

                            case 4:
                                {
                                    colorName = "[Red]";
                                    break;
                                }

                            case 7:
                                {
                                    colorName = "[Orange]";
                                    break;
                                }

                            case 13:
                                {
                                    colorName = "[Pink]";
                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                        }

                        // Y en el append:
                        mainForm.AppendText(mainForm.StatusTextBox, "\r\n" + timestamp + " - 🎨 Has cambiado el color de escritura a ", Color.Black);

                        // Muestra correctamente el nombre según tipo
                        if (code == 99)
                        {
                            // "[Multicolor]" has 12 characters and the palette has 12 entries, so
                            // each character gets a different colour. The modulo keeps the index
                            // in range for any text length.
                            var letterPalette = new List<int> { 2, 3, 4, 5, 6, 7, 8, 10, 11, 12, 13, 14 };
                            string text = "[Multicolor]";
                            int colorIdx = 0;
                            foreach (var ch in text)
                            {
                                int useCode = letterPalette[colorIdx % letterPalette.Count];
                                var col = GetIRCColor(useCode);
                                mainForm.AppendText(mainForm.StatusTextBox, Conversions.ToString(ch), col, mainForm.IsBold, null, mainForm.IsItalic, null, mainForm.IsUnderline);
                                colorIdx += 1;
                            }
                        }
                        else if (code == 100)
                        {
                            // 7 characters against 7 entries. Unlike code 99, underline is passed
                            // as false here and for code 101.
                            var firePalette = new List<int> { 4, 5, 7, 8, 4, 5, 7 };
                            string text = "[Fuego]";

                            int savedIndex = 0;
                            foreach (var ch in text)
                            {
                                int useCode = firePalette[savedIndex % firePalette.Count];
                                var col = GetIRCColor(useCode);

                                mainForm.AppendText(mainForm.StatusTextBox, Conversions.ToString(ch), col, mainForm.IsBold, null, mainForm.IsItalic, null, false);
                                savedIndex += 1;
                            }
                        }
                        else if (code == 101)
                        {
                            // Same scheme as code 100, using the blue codes for the 7 characters
                            // of "[Cielo]".
                            var skyPalette = new List<int> { 2, 10, 11, 12, 2, 10, 11 };
                            string text = "[Cielo]";
                            int colorIdx = 0;
                            foreach (var ch in text)
                            {
                                int useCode = skyPalette[colorIdx % skyPalette.Count];
                                var col = GetIRCColor(useCode);
                                mainForm.AppendText(mainForm.StatusTextBox, Conversions.ToString(ch), col, mainForm.IsBold, null, mainForm.IsItalic, null, false);
                                colorIdx += 1;
                            }
                        }
                        // LACASITOS
                        else if (code == Conversions.ToInteger(102))
                        {
                            // Paleta de colores extraída del dibujo
                            List<int> candyColours = new List<int>
                            {
                            3,    // verde oscuro
                            14,   // gris
                            1,    // negro
                            13,   // rosa mexicano
                            9,    // verde lima
                            6,    // púrpura
                            0,    // blanco
                            12,    // azul real
                            15,  // Gris Claro
                            2,    // azul marino
                            5,    // Marron
                            7,    // naranja
                            11,   // cian
                            4,    // crimson
                            8,    // amarillo
                            10    // teal
                            };

                            // The 11 characters use only the first 11 of the 16 colours. Each
                            // character's background is the candy colour, and its text colour
                            // comes from the main form.
                            string text = "[Lacasitos]";
                            int colorIdx = 0;

                            foreach (var ch in text)
                            {
                                int bgCode = candyColours[colorIdx % candyColours.Count];
                                // Returns a colour code, which GetIRCColor converts like any other
                                // code.
                                int fgCode = mainForm.GetContrastingTextColor(bgCode);

                                Color fgColor = GetIRCColor(fgCode);
                                Color bgColor = GetIRCColor(bgCode);

                                InsertTextWithColor(
                                    mainForm.StatusTextBox,
                                    ch.ToString(),
                                    fgColor,
                                    bgColor,
                                    mainForm.IsBold,
                                    mainForm.IsItalic,
                                    mainForm.IsUnderline
                                );

                                colorIdx += 1;
                            }
                        }
                        // FUEGO NEGRO
                        else if (code == Conversions.ToInteger(103))
                        {
                            // Every character gets the same pair: text in code 13 over a
                            // background in code 1.
                            int originalBackgroundCode = 1;  // negro de fondo
                            int originalTextCode = 13;       // rosa en texto
                            string text = "[FuegoNegro]";

                            foreach (var ch in text)
                            {
                                // texto rosa sobre fondo negro
                                Color fgColor = GetIRCColor(originalTextCode);
                                Color bgColor = GetIRCColor(originalBackgroundCode);

                                InsertTextWithColor(
                                    mainForm.StatusTextBox,
                                    ch.ToString(),
                                    fgColor,
                                    bgColor,
                                    mainForm.IsBold,
                                    mainForm.IsItalic,
                                    mainForm.IsUnderline
                                );
                            }
                        }
                        // MATRIX
                        else if (code == Conversions.ToInteger(104))
                        {
                            // Every character gets text in code 9 over a background in code 1.
                            int originalBackgroundCode = 1;  // negro de fondo
                            int originalTextCode = 9;        // verde lima en texto
                            string text = "[Matrix]";

                            foreach (var ch in text)
                            {
                                // texto verde lima sobre fondo negro
                                Color fgColor = GetIRCColor(originalTextCode);
                                Color bgColor = GetIRCColor(originalBackgroundCode);

                                InsertTextWithColor(
                                    mainForm.StatusTextBox,
                                    ch.ToString(),
                                    fgColor,
                                    bgColor,
                                    mainForm.IsBold,
                                    mainForm.IsItalic,
                                    mainForm.IsUnderline
                                );
                            }
                        }
                        // SOL EN CIELO
                        else if (code == Conversions.ToInteger(105))
                        {
                            // Every character gets text in code 8 over a background in code 12.
                            int originalBackgroundCode = 12;  // RoyalBlue fondo
                            int originalTextCode = 8;         // Yellow texto
                            string text = "[SolEnCielo]";

                            foreach (var ch in text)
                            {
                                // texto amarillo sobre fondo RoyalBlue
                                Color fgColor = GetIRCColor(originalTextCode);
                                Color bgColor = GetIRCColor(originalBackgroundCode);

                                InsertTextWithColor(
                                    mainForm.StatusTextBox,
                                    ch.ToString(),
                                    fgColor,
                                    bgColor,
                                    mainForm.IsBold,
                                    mainForm.IsItalic,
                                    mainForm.IsUnderline
                                );
                            }
                        }
                        // COCA COLA
                        else if (code == Conversions.ToInteger(106))
                        {
                            // Every character gets text in code 0 over a background in code 4,
                            // because the two variables are used crosswise below.
                            int originalTextCode = 4;         // Crimson/Rojo texto
                            int originalBackgroundCode = 0;   // Blanco fondo
                            string text = "[Coca-Cola]";

                            foreach (var ch in text)
                            {
                                // INVERTIDO: texto blanco sobre fondo Crimson
                                Color fgColor = GetIRCColor(originalBackgroundCode);
                                Color bgColor = GetIRCColor(originalTextCode);

                                InsertTextWithColor(
                                    mainForm.StatusTextBox,
                                    ch.ToString(),
                                    fgColor,
                                    bgColor,
                                    mainForm.IsBold,
                                    mainForm.IsItalic,
                                    mainForm.IsUnderline
                                );
                            }
                        }
                        else
                        {
                            // Covers -1 and 0–15: the name is written once in the chosen colour,
                            // which is black for -1.
                            mainForm.AppendText(mainForm.StatusTextBox, colorName, c, mainForm.IsBold, null, mainForm.IsItalic, null, mainForm.IsUnderline);
                        }

                        // The closing warning is always written in black, after which the status
                        // tab is highlighted.
                        mainForm.AppendText(mainForm.StatusTextBox, ". ⚠️ AVISO: Algunos canales no permiten el uso de colores, o bien los restringen según el criterio de sus administradores, a ciertos momentos u ocasiones.\r\n", Color.Black);
                        mainForm.HighlightTab("Estado");
                        // Settings are saved only on a successful change. Storing the code in
                        // TxtColor makes the next Load preselect it, and Close then runs
                        // FormClosing, which saves the style flags again.
                        MySettingsProperty.Settings.Blod = CheckBox1.Checked;
                        MySettingsProperty.Settings.Italic = CheckBox2.Checked;
                        MySettingsProperty.Settings.Underline = CheckBox3.Checked;
                        MySettingsProperty.Settings.TxtColor = code;
                        MySettingsProperty.Settings.Save();
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above ends here with a message box and the dialog
                // left open. Changes made before the failure stay applied, and settings are not
                // saved.
                MessageBox.Show("Error al establecer el formato: " + ex.Message);
            }
        }

        /// <summary>
        /// Appends text at the end of the box with the given colours and styles, then resets the
        /// selection colours.
        /// </summary>
        private void InsertTextWithColor(RichTextBox rtb, string text, Color foreColor, Color backColor, bool isBold = false, bool isItalic = false, bool isUnderline = false)
        {
            // Putting a zero-length selection at the end makes the selection formatting apply to
            // the text appended next.
            rtb.SelectionStart = rtb.TextLength;
            rtb.SelectionLength = 0;
            rtb.SelectionColor = foreColor;
            rtb.SelectionBackColor = backColor;

            var style = FontStyle.Regular;

            if (isBold)
                style |= FontStyle.Bold;

            if (isItalic)
                style |= FontStyle.Italic;

            if (isUnderline)
                style |= FontStyle.Underline;

            // Builds on the box's base font with only the requested styles, or Regular when none
            // are set.
            rtb.SelectionFont = new Font(rtb.Font, style);

            rtb.AppendText(text);

            // Restaurar configuración
            rtb.SelectionColor = rtb.ForeColor;
            // Only the two colours are put back. SelectionFont stays as set above.
            rtb.SelectionBackColor = rtb.BackColor;
        }

        /// <summary>
        /// Runs on every close, including Close() after a double-click and the title bar button,
        /// and saves the three style flags each time.
        /// </summary>
        private void frmTxtColor_FormClosing(object sender, FormClosingEventArgs e)
        {
            MySettingsProperty.Settings.Blod = CheckBox1.Checked;
            MySettingsProperty.Settings.Italic = CheckBox2.Checked;
            MySettingsProperty.Settings.Underline = CheckBox3.Checked;
            MySettingsProperty.Settings.Save();
            // The main form gets this dialog's own BackColor, not the chosen text colour.
            mainForm.selectedColor = this.BackColor;
            var ircForm = mainForm;

            // The focus target comes from the main form's callerForm, not from this form's
            // callerForm property.
            if (ircForm.callerForm is privado)
            {
                var tr = (privado)ircForm.callerForm;
                tr.Show();
                // Setting TopMost briefly lifts the window above this dialog, which is itself
                // TopMost.
                tr.TopMost = true;
                tr.BringToFront(); // evita z-order basura
                tr.Activate(); // entrega pseudofoco
                // BeginInvoke delays the focus call and the TopMost reset until the current
                // message is handled, after the close has gone through.
                tr.BeginInvoke((System.Windows.Forms.MethodInvoker) delegate
                {
                    tr.txtSendMessage.Select();
                    tr.txtSendMessage.Focus();
                    tr.TopMost = false;
                });
            }
            else if (ircForm.callerForm is Form1)
            {
                // On tab 0 focus goes to TextBox1. On any other tab it goes to the active
                // channel's text box, found by the name GetActiveChannel returns, so that name
                // must be a key in channelTextBoxes.
                if (ircForm.TabControl1.SelectedIndex != 0)
                {
                    string channelName = ircForm.GetActiveChannel();
                    ircForm.channelTextBoxes[channelName].Focus();
                }
                else
                {
                    ircForm.TextBox1.Focus();
                }
            }
        }

        /// <summary>
        /// Each toggle updates the main form's flag at once, before any double-click, including
        /// toggles made by Load.
        /// </summary>
        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            mainForm.IsBold = CheckBox1.Checked;
        }

        /// <summary>
        /// Same pattern as CheckBox1, for the italic flag.
        /// </summary>
        private void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            mainForm.IsItalic = CheckBox2.Checked;
        }

        /// <summary>
        /// Same pattern as CheckBox1, for the underline flag.
        /// </summary>
        private void CheckBox3_CheckedChanged(object sender, EventArgs e)
        {
            mainForm.IsUnderline = CheckBox3.Checked;
        }
    }
}
