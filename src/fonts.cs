/*
 * Lists the installed font families so the user can choose one. Choosing it restyles the main
 * form's text and list controls and saves the name to the settings. The main form is taken from
 * Application.OpenForms when this window is constructed. Double-click and Enter both go through
 * ApplyFont, which writes a note in the status text and closes the window.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mini_CalreRel.My;

namespace Mini_CalreRel
{
    /// <summary>
    /// "Tipografías": the font families installed. Double-click or Enter on one puts it on the
    /// channel and private texts and on the nick lists, and saves it as SelectedFontName, which new
    /// channel tabs take.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class fonts : Form
    {
        private ListBox lstFonts;
        /// <summary>
        /// Set once in the constructor and used only by ApplyFont.
        /// </summary>
        private Form1 mainForm;

        public fonts() : base()
        {
            this.Load += fonts_Load;
            // The main form is found by its form name, as the other windows of the program do.
            this.mainForm = (Form1)Application.OpenForms["Form1"];
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            lstFonts = new ListBox();
            SuspendLayout();
            // 
            // lstFonts
            // 
            lstFonts.Dock = DockStyle.Fill;
            lstFonts.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lstFonts.IntegralHeight = false;
            lstFonts.Location = new Point(0, 0);
            lstFonts.Name = "lstFonts";
            lstFonts.Size = new Size(300, 332);
            lstFonts.TabIndex = 0;
            lstFonts.DoubleClick += lstFonts_DoubleClick;
            lstFonts.KeyDown += lstFonts_KeyDown;
            // 
            // fonts
            // 
            AutoScaleDimensions = new SizeF(120.0F, 120.0F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(300, 332);
            Controls.Add(lstFonts);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "fonts";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Mini-CalreRel - Tipografías";
            TopMost = true;
            ResumeLayout(false);
        }

        private void fonts_Load(object sender, EventArgs e)
        {
            // Distinct is there because FontFamily.Families can return the same family name more
            // than once.
            Icon = My.Resources.Resources.ico14;
            // Each family once, in alphabetical order.
            foreach (string name in FontFamily.Families.Select(f => f.Name).Distinct().OrderBy(n => n))
            {
                lstFonts.Items.Add(name);
            }
            // The saved font, when installed, opens selected.
            lstFonts.SelectedItem = MySettingsProperty.Settings.SelectedFontName;
        }

        private void lstFonts_DoubleClick(object sender, EventArgs e)
        {
            ApplyFont();
        }

        private void lstFonts_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ApplyFont();
            }
        }

        private void ApplyFont()
        {
            // A double-click or Enter with nothing selected does nothing: no font is applied,
            // saved or reported.
            if (lstFonts.SelectedItem == null)
            {
                return;
            }
            string fontName = lstFonts.SelectedItem.ToString();
            mainForm.ChangeRichTextBoxFont(fontName);
            mainForm.ChangeListBoxFont(fontName);
            // The name is saved only after both controls of the main form have taken it, and Save
            // then writes it out at once.
            MySettingsProperty.Settings.SelectedFontName = fontName;
            MySettingsProperty.Settings.Save();

            // 24-hour clock, so a change at 9:05 pm shows as 21:05.
            string timestamp = DateTime.Now.ToString("HH:mm");
            mainForm.AppendText(mainForm.StatusTextBox, "\r\n" + timestamp + " - 🔤 Has cambiado la tipografía a ", Color.Black);
            mainForm.AppendText(mainForm.StatusTextBox, "[" + fontName + "]", Color.Black, true);
            mainForm.AppendText(mainForm.StatusTextBox, ".\r\n", Color.Black);
            mainForm.HighlightTab("Estado");
            Close();
        }
    }
}
