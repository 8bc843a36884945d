/*
 * Asks for a channel name in a small always-on-top dialog and leaves the answer in canal for
 * whoever opened it. Aceptar or Enter puts the typed text there, while Cancelar and the F1 rejoin
 * leave it empty. While the dialog is open it sets privFocus on the main Form1 to true, and each
 * exit path, plus FormClosed, sets it back to false. The control properties hook their click and
 * key handlers when InitializeComponent assigns the controls, so no handler is wired before that
 * call.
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
    public class frmchan : Form
    {
        private IContainer components;

        //Form reference 
        public string canal;
        /// <summary>
        /// Looked up by name among the open forms when the dialog is built, so a form named Form1
        /// must already be open. Load, both buttons, the Enter key and FormClosed all dereference
        /// it.
        /// </summary>
        private Form1 mainForm;

        public frmchan()
        {
            Load += frmchan_Load;
            Shown += frmchan_Shown;
            FormClosed += frmchan_FormClosed;

            // Esto es nuevo (para forzar el cierre)
            this.KeyDown += frmchan_KeyDown;

            // An empty canal is the cancel result, and only Button1_Click replaces it with the
            // typed text.
            canal = "";
            mainForm = (Form1)Application.OpenForms["Form1"];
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
            Button1 = new Button();
            Button2 = new Button();
            Label1 = new Label();
            SuspendLayout();
            //
            //TextBox1
            //
            TextBox1.Font = new Font("Microsoft Sans Serif", 9.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            TextBox1.Location = new Point(10, 104);
            TextBox1.Name = "TextBox1";
            TextBox1.Size = new Size(441, 24);
            TextBox1.TabIndex = 0;
            TextBox1.Text = "#";
            // 
            // Button1
            //
            Button1.Location = new Point(379, 12);
            Button1.Name = "Button1";
            Button1.Size = new Size(77, 26);
            Button1.TabIndex = 1;
            Button1.Text = "Aceptar";
            Button1.UseVisualStyleBackColor = true;
            // 
            // Button2
            // 
            Button2.Location = new Point(379, 46);
            Button2.Name = "Button2";
            Button2.Size = new Size(77, 26);
            Button2.TabIndex = 2;
            Button2.Text = "Cancelar";
            Button2.UseVisualStyleBackColor = true;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            Label1.Location = new Point(12, 14);
            Label1.Name = "Label1";
            Label1.Size = new Size(300, 16);
            Label1.TabIndex = 3;
            Label1.Text = "Ingresa el nombre del canal al que deseas unirte:";
            // 
            //frmchan
            // 
            AutoScaleDimensions = new SizeF(8.0f, 16.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(461, 140);
            Controls.Add(Label1);
            Controls.Add(Button2);
            Controls.Add(Button1);
            Controls.Add(TextBox1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmchan";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Unirse a un canal";
            TopMost = true;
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
                // so assigning the property again keeps exactly one subscription and leaves none
                // on a discarded control.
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

                // Same detach-then-attach pattern as TextBox1, here for Click.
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

        private void frmchan_Load(object sender, EventArgs e)
        {
            mainForm.privFocus = true;
            // Replaces the designer's "#" text with the stored first channel before the dialog
            // appears.
            TextBox1.Text = My.MySettingsProperty.Settings.FirstChan;
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            canal = TextBox1.Text;
            mainForm.privFocus = false;
            Close();
        }

        private void TextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 acts only while Form1 reports a connection. The dialog hides, Form1 rejoins, and
            // the dialog closes with canal still empty, so the caller gets no new channel from
            // this path.
            if (e.KeyCode == Keys.F1 && My.MyProject.Forms.Form1.isConnected == true)
            {
                Visible = false;
                My.MyProject.Forms.Form1.reJoin();
                Close();
            }
            // Presionar Enter (aceptar el canal)
            if (e.KeyCode == Keys.Return)
            {
                // Suppressing the key press keeps the Enter from reaching the text box.
                // PerformClick then runs Button1_Click, so Enter and Aceptar give the same result.
                e.SuppressKeyPress = true;
                mainForm.privFocus = false;
                Button1.PerformClick();
            }
        }

        private void frmchan_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, including the window's close box, so privFocus is reset even
            // when no button was used.
            mainForm.privFocus = false;
        }

        private void frmchan_Shown(object sender, EventArgs e)
        {
            //Focus on the data textbox
            TextBox1.Focus();
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            canal = "";
            mainForm.privFocus = false;
            Close();
        }

        private void frmchan_KeyDown(object sender, KeyEventArgs e)
        {
            // Same F1 rejoin as in TextBox1_KeyDown, reached through the form's own KeyDown and
            // clearing privFocus before the close.
            if (e.KeyCode == Keys.F1 && My.MyProject.Forms.Form1.isConnected == true)
            {
                Visible = false;
                My.MyProject.Forms.Form1.reJoin();
                mainForm.privFocus = false;
                Close();
            }
        }
    }
}
