/*
 * Collects an optional password and a nick for the main form, with both boxes filled in from the
 * application settings. Aceptar, or Enter in either text box, copies both boxes into password and
 * nick and sets DialogResult to OK. It also updates the stored password and RemPass to match the
 * remember box. Cancelar empties password and sets DialogResult to Cancel. On Load the prompt
 * label names Form1's current nick, and AdjustFormWidth widens the dialog when that prompt is
 * long.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmpass : Form
    {
        private IContainer components;

        /// <summary>
        /// Empty until Aceptar copies TextBox1 into it, and Cancelar sets it back to empty.
        /// </summary>
        public string password;

        // The nick typed in the dialog, or "nick:password" (Form1 splits it).
        public string nick;

        public frmpass()
        {
            Load += frmpass_Load;
            Shown += frmpass_Shown;

            password = "";
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            TextBox1 = new TextBox();
            TextBox2 = new TextBox();
            Button1 = new Button();
            CheckBox1 = new CheckBox();
            CheckBox2 = new CheckBox();
            Button2 = new Button();
            Label1 = new Label();
            SuspendLayout();
            // 
            //TextBox1
            // 
            TextBox1.Font = new Font("Microsoft Sans Serif", 9.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            TextBox1.Location = new Point(12, 113);
            TextBox1.Name = "TextBox1";
            TextBox1.PasswordChar = Conversions.ToChar("*");
            TextBox1.Size = new Size(397, 24);
            TextBox1.TabIndex = 0;
            // 
            //TextBox2
            // 
            TextBox2.Font = new Font("Microsoft Sans Serif", 9.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            TextBox2.Location = new Point(12, 57);
            TextBox2.Name = "TextBox2";
            TextBox2.Size = new Size(370, 24);
            TextBox2.TabIndex = 0;
            TextBox2.KeyDown += TextBox1_KeyDown;
            // 
            // Button1
            // 
            Button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Button1.Location = new Point(393, 12);
            Button1.Name = "Button1";
            Button1.Size = new Size(77, 26);
            Button1.TabIndex = 1;
            Button1.Text = "Aceptar";
            Button1.UseVisualStyleBackColor = true;
            // 
            // CheckBox1
            // 
            CheckBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CheckBox1.AutoSize = true;
            CheckBox1.Location = new Point(423, 117);
            CheckBox1.Name = "CheckBox1";
            CheckBox1.Size = new Size(50, 20);
            CheckBox1.TabIndex = 3;
            CheckBox1.Text = "Ver";
            CheckBox1.UseVisualStyleBackColor = true;
            // 
            // CheckBox2
            // 
            CheckBox2.AutoSize = true;
            CheckBox2.Location = new Point(12, 87);
            CheckBox2.Name = "CheckBox2";
            CheckBox2.Size = new Size(156, 20);
            CheckBox2.TabIndex = 4;
            CheckBox2.Text = "Recordar contraseña";
            CheckBox2.UseVisualStyleBackColor = true;
            // 
            // Button2
            // 
            Button2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Button2.Location = new Point(393, 46);
            Button2.Name = "Button2";
            Button2.Size = new Size(77, 26);
            Button2.TabIndex = 2;
            Button2.Text = "Cancelar";
            Button2.UseVisualStyleBackColor = true;
            // 
            // Label1
            // 
            Label1.AutoEllipsis = true;
            Label1.AutoSize = true;
            Label1.Font = new Font("Microsoft Sans Serif", 9.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            Label1.Location = new Point(12, 14);
            Label1.Name = "Label1";
            Label1.Size = new Size(0, 18);
            Label1.TabIndex = 6;
            // 
            //frmpass
            // 
            AutoScaleDimensions = new SizeF(8.0f, 16.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(477, 148);
            Controls.Add(Button2);
            Controls.Add(Button1);
            Controls.Add(CheckBox2);
            Controls.Add(CheckBox1);
            Controls.Add(TextBox1);
            Controls.Add(TextBox2);
            Controls.Add(Label1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmpass";
            ShowIcon = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Ingresar contraseña";
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBox _TextBox1;

        internal TextBox TextBox1
        {
            get
            {
                return _TextBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler handler = default;
                handler = TextBox1_KeyDown;

                // Detaches TextBox1_KeyDown from the old box before attaching it to the new one,
                // so reassignment keeps exactly one subscription.
                TextBox tb = _TextBox1;
                if (tb != null)
                {
                    tb.KeyDown -= handler;
                }
                _TextBox1 = value;
                tb = _TextBox1;
                if (tb != null)
                {
                    tb.KeyDown += handler;
                }
            }
        }

        /// <summary>
        /// A plain field without the property wrapper. InitializeComponent hooks its KeyDown
        /// directly to TextBox1_KeyDown, so Enter in the nick box also accepts the dialog.
        /// </summary>
        internal TextBox TextBox2;

        private Button _Button1;

        internal Button Button1
        {
            get
            {
                return _Button1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = default;
                handler = Button1_Click;

                Button b = _Button1;
                if (b != null)
                {
                    b.Click -= handler;
                }
                _Button1 = value;
                b = _Button1;
                if (b != null)
                {
                    b.Click += handler;
                }
            }
        }

        private CheckBox _CheckBox1;

        internal CheckBox CheckBox1
        {
            get
            {
                return _CheckBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = default;
                handler = CheckBox1_CheckedChanged;

                CheckBox cb = _CheckBox1;
                if (cb != null)
                {
                    cb.CheckedChanged -= handler;
                }
                _CheckBox1 = value;
                cb = _CheckBox1;
                if (cb != null)
                {
                    cb.CheckedChanged += handler;
                }
            }
        }

        private CheckBox _CheckBox2;

        internal CheckBox CheckBox2
        {
            get
            {
                return _CheckBox2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _CheckBox2 = value;
            }
        }

        private Button _Button2;

        internal Button Button2
        {
            get
            {
                return _Button2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = default;
                handler = Button2_Click;

                Button b = _Button2;
                if (b != null)
                {
                    b.Click -= handler;
                }
                _Button2 = value;
                b = _Button2;
                if (b != null)
                {
                    b.Click += handler;
                }
            }
        }

        private Label _Label1;
        internal Label Label1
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

        /// <summary>
        /// Sizes the form from Label1's text, so it is only meaningful after Load has set that
        /// text.
        /// </summary>
        private void AdjustFormWidth()
        {
            // Store the current form and TextBox widths
            int currentFormWidth = Width;
            int currentTextBoxWidth = TextBox1.Width;

            // Check if the label content length is within a single line width
            if (Label1.Text.Length <= 65)
            {
                // Revert to the original form size
                Width = currentFormWidth;
                // For prompts of 65 characters or fewer the form width stays as it was, and the
                // password box is only narrowed by 2 pixels.
                TextBox1.Width = currentTextBoxWidth - 2;
            }
            else
            {
                // Calculate the label's required width
                var measuredWidth = TextRenderer.MeasureText(Label1.Text, Label1.Font);
                // Example: a measured width of 500 gives newWidth 520. If the form is narrower
                // than that, it becomes 580 wide and the password box 510, and the right-anchored
                // buttons and Ver box move with the new edge. A form already wider than newWidth
                // is left unchanged.
                var newWidth = measuredWidth.Width + 20;
                // Add a buffer for padding

                // Update the form and TextBox width if necessary
                if (newWidth > Width)
                {
                    Width = newWidth + 60;
                    TextBox1.Width = newWidth - 10;
                }
            }
        }

        private void frmpass_Load(object sender, EventArgs e)
        {
            // This is null when no form named Form1 is open. The label then keeps its empty
            // designer text, and AdjustFormWidth takes the short-prompt branch.
            var mainForm = (Form1)Application.OpenForms["Form1"];
            // Both boxes start from the stored settings. The stored password is whatever the last
            // Aceptar or Cancelar left there, which is empty whenever remembering was off.
            TextBox1.Text = My.MySettingsProperty.Settings.Password;
            TextBox2.Text = My.MySettingsProperty.Settings.FirstNick;
            if (My.MySettingsProperty.Settings.RemPass)
            {
                CheckBox2.Checked = true;
            }
            else
            {
                CheckBox2.Checked = false;
            }

            if (mainForm != null)
            {
                // The prompt names the nick in use, connected or not.
                Label1.Text = "Ingresa la contraseña para el nick " + mainForm.nick + ":\r\n(Opcional)";
            }
            AdjustFormWidth();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            password = TextBox1.Text;
            nick = TextBox2.Text;
            // Setting DialogResult before Close lets a ShowDialog caller read OK. With the
            // remember box unchecked, the stored password is cleared instead of kept.
            DialogResult = DialogResult.OK;
            if (CheckBox2.Checked)
            {
                My.MySettingsProperty.Settings.Password = password;
                My.MySettingsProperty.Settings.RemPass = true;
            }
            else
            {
                My.MySettingsProperty.Settings.Password = "";
                My.MySettingsProperty.Settings.RemPass = false;
            }
            Close();
        }

        private void TextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Presionar Enter (aceptar la contraseña)
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                Button1.PerformClick();
            }
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            password = "";
            DialogResult = DialogResult.Cancel;
            // Cancel leaves nick unassigned and keeps any stored password while remembering stays
            // checked. If the box is unchecked, the stored password is cleared just as Aceptar
            // would clear it.
            if (CheckBox2.Checked)
            {
                My.MySettingsProperty.Settings.RemPass = true;
            }
            else
            {
                My.MySettingsProperty.Settings.Password = "";
                My.MySettingsProperty.Settings.RemPass = false;
            }

            Close();
        }

        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckBox1.Checked)
            {
                TextBox1.PasswordChar = Conversions.ToChar("");
            }
            else
            {
                // Unchecking Ver restores the "*" mask that the designer set on the password box.
                TextBox1.PasswordChar = Conversions.ToChar("*");
            }
        }

        private void frmpass_Shown(object sender, EventArgs e)
        {
            // Focus starts in the nick box, which sits above the password box.
            TextBox2.Focus();
        }
    }
}
