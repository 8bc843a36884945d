/*
 * A private chat window with one nick. It shows that nick's messages and sends the user's typed
 * lines to it through the shared IrcClient. The constructor stores the nick, client and main form
 * before InitializeComponent, because the layout copies colours, the font and a button image from
 * Form1. On Load, the opening status line is deferred with BeginInvoke. On close, the window
 * removes its nick from Form1.privateChatForms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class privado : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        // Form1 reaches these directly (colours, fonts, zoom, focus), so they are public fields
        // and direct children of the form.
        public RichTextBox RichTextBox1;
        public TextBox txtSendMessage;
        public Button botonPrivado;

        private string nick;
        private IrcClient irc;
        private Form1 mainForm;
        /// <summary>
        /// Only chooses between the "iniciado" and "re-iniciado" wording in ShowOpening.
        /// </summary>
        private bool isNew;

        public privado(string nick, IrcClient irc, Form1 owner, float zoomFactor, bool isNew)
        {
            this.Load += new EventHandler(privado_Load);
            this.FormClosed += new FormClosedEventHandler(privado_FormClosed);
            this.nick = nick;
            this.irc = irc;
            // Must come before InitializeComponent, which reads mainForm's controls and fields;
            // with mainForm still null, it would throw.
            this.mainForm = owner;
            this.isNew = isNew;
            this.InitializeComponent();
            this.Text = "Privado con " + nick;
            // Set after InitializeComponent, the only place RichTextBox1 is created.
            this.RichTextBox1.ZoomFactor = zoomFactor;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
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

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            RichTextBox1 = new RichTextBox();
            txtSendMessage = new TextBox();
            botonPrivado = new Button();
            SuspendLayout();
            // 
            // RichTextBox1
            // 
            RichTextBox1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            RichTextBox1.BackColor = mainForm.StatusTextBox.BackColor;
            RichTextBox1.BorderStyle = BorderStyle.None;
            RichTextBox1.Font = mainForm.currentFont;
            RichTextBox1.Location = new System.Drawing.Point(0, 0);
            RichTextBox1.Name = "RichTextBox1";
            RichTextBox1.ReadOnly = true;
            RichTextBox1.Size = new System.Drawing.Size(600, 370);
            RichTextBox1.TabIndex = 1;
            RichTextBox1.TabStop = false;
            // 
            // txtSendMessage
            // 
            txtSendMessage.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            txtSendMessage.BackColor = mainForm.TextBox1.BackColor;
            txtSendMessage.Font = mainForm.currentFont;
            txtSendMessage.Location = new System.Drawing.Point(0, 372);
            txtSendMessage.Name = "txtSendMessage";
            txtSendMessage.Size = new System.Drawing.Size(569, 28);
            txtSendMessage.TabIndex = 0;
            txtSendMessage.KeyDown += new KeyEventHandler(txtSendMessage_KeyDown);
            // 
            // botonPrivado
            // 
            botonPrivado.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            botonPrivado.BackColor = mainForm.SelectedTextColor;
            botonPrivado.Cursor = Cursors.Hand;
            botonPrivado.FlatStyle = FlatStyle.Popup;
            botonPrivado.ForeColor = mainForm.SelectedTextColor;
            botonPrivado.Image = mainForm.Button5.Image;
            botonPrivado.Location = new System.Drawing.Point(569, 372);
            botonPrivado.Name = "botonPrivado";
            botonPrivado.Size = new System.Drawing.Size(31, 28);
            botonPrivado.TabStop = false;
            botonPrivado.UseVisualStyleBackColor = false;
            botonPrivado.Click += new EventHandler(botonPrivado_Click);
            // 
            // privado
            // 
            BackColor = mainForm.StatusTextBox.BackColor;
            ClientSize = new System.Drawing.Size(600, 400);
            Controls.Add(RichTextBox1);
            Controls.Add(txtSendMessage);
            Controls.Add(botonPrivado);
            this.Name = "privado";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }

        private void privado_Load(object sender, EventArgs e)
        {
            this.Icon = My.Resources.Resources.ico14;
            // Form1 stores the first message of a window opened by an incoming private
            // (newmsg/ismsg) only after Show returns, so it is read once the opening code is done.
            this.BeginInvoke(new MethodInvoker(ShowOpening));
        }

        private void ShowOpening()
        {
            string time = DateTime.Now.ToString("HH:mm");
            // The flag lives on Form1 and is cleared before the message is shown, so only this
            // window replays newmsg and a later window takes the else branch.
            if (mainForm.ismsg)
            {
                mainForm.ismsg = false;
                AddMessage(mainForm.newmsg);
                mainForm.AppendText(mainForm.StatusTextBox, "\r\n" + time + " - Has recibido un privado de ", Color.Black, false, null, false, mainForm.TabControl1, false);
            }
            else
            {
                // A window reopened after its previous one was closed comes with isNew false.
                mainForm.AppendText(mainForm.StatusTextBox, "\r\n" + time + (isNew ? " - Has iniciado un privado con " : " - Has re-iniciado el privado con "), Color.Black, false, null, false, mainForm.TabControl1, false);
            }
            mainForm.AppendText(mainForm.StatusTextBox, nick + "\r\n", Color.Black, true, null, false, mainForm.TabControl1, false);
        }

        /// <summary>
        /// Shows a message received from the nick of this window.
        /// </summary>
        public void AddMessage(string message)
        {
            string time = DateTime.Now.ToString("HH:mm");
            // The received text goes into this window's own RichTextBox1, then the helper scrolls
            // it to the bottom without touching the caret.
            mainForm.msgChan(nick, message, time, Color.DimGray, Color.Navy, Color.Black, RichTextBox1, Color.Black);
            Form1.RichTextBoxHelper.ScrollToEnd(RichTextBox1);
        }

        private void txtSendMessage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Stops Enter from going on to the text box as a key press; this holds even for
                // blank input.
                e.SuppressKeyPress = true;
                // Input that is only spaces trims to empty, so nothing is shown or sent.
                string message = txtSendMessage.Text.Trim();
                if (!string.IsNullOrEmpty(message))
                {
                    // The writing colour and bold/italic/underline are applied as in the channel
                    // input.
                    string time = DateTime.Now.ToString("HH:mm");
                    string outputMessage = mainForm.ApplyWritingFormat(message, new Random(), new System.Text.RegularExpressions.Regex("\u0002.*?\u000F"));
                    // The local echo and the IRC line use the same formatted string, so both sides
                    // see the same text.
                    mainForm.msgChan(mainForm.nick, outputMessage, time, Color.Black, Color.Maroon, Color.Black, RichTextBox1, mainForm.selectedColor, false);
                    irc.SendMessage(SendType.Message, nick, outputMessage);
                    // The box is cleared only once the message has been sent.
                    txtSendMessage.Clear();
                    Form1.RichTextBoxHelper.ScrollToEnd(RichTextBox1);
                }
            }
        }

        private void botonPrivado_Click(object sender, EventArgs e)
        {
            // frmTxtColor gives the focus back to the window named in Form1.callerForm when it
            // closes.
            mainForm.callerForm = this;
            // The default frmTxtColor instance, created again if it was closed and disposed.
            My.MyProject.Forms.frmTxtColor.Show();
            My.MyProject.Forms.frmTxtColor.BringToFront();
        }

        /// <summary>
        /// Follows the zoom of the main window's text.
        /// </summary>
        public void SincronizarTamaño(Form1 form)
        {
            // Copies the value as it is, so a status zoom of 1.5 gives this window 1.5 as well.
            RichTextBox1.ZoomFactor = form.StatusTextBox.ZoomFactor;
        }

        private void privado_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Entries are removed under a lock on the collection itself; after this, the nick no
            // longer maps to this closed window.
            lock (mainForm.privateChatForms)
            {
                mainForm.privateChatForms.Remove(nick);
            }
        }
    }
}
