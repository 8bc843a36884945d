/*
 * Shows a channel's bans in a three-column list (Mascara, Autor, Hora) and lifts the selected one
 * through the main form's IRC client. The constructor finds the open form named "Form1" once, and
 * every handler reads the nick, active channel, user lists and client through that reference.
 * AjustarAnchoFormulario widens the window to fit the column widths, and closing the window clears
 * the main form's areBan flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
namespace Mini_CalreRel
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class banlist : System.Windows.Forms.Form
    {
        private IContainer components;
        internal virtual Button Button1 { get; set; }

        internal virtual ListView ListView1 { get; set; }

        internal virtual ColumnHeader Nick { get; set; }

        internal virtual ColumnHeader Mascara { get; set; }

        internal virtual ColumnHeader ColumnHeader1 { get; set; }

        internal virtual ColumnHeader ColumnHeader2 { get; set; }

        /// <summary>
        /// Found by name at construction, so this form should only be created while a form named
        /// "Form1" is open; otherwise the handlers below have no main form to read.
        /// </summary>
        private Form1 mainForm;

        public banlist()
        {
            FormClosing += new FormClosingEventHandler(banlist_FormClosing);
            this.mainForm = (Form1)Application.OpenForms["Form1"];
            this.InitializeComponent();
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
            Button1 = new Button();
            ListView1 = new ListView();
            Nick = new ColumnHeader();
            Mascara = new ColumnHeader();
            ColumnHeader1 = new ColumnHeader();
            ColumnHeader2 = new ColumnHeader();
            SuspendLayout();
            // 
            // Button1
            // 
            Button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            Button1.Location = new System.Drawing.Point(153, 226);
            Button1.Name = "Button1";
            Button1.Size = new System.Drawing.Size(101, 34);
            Button1.TabIndex = 0;
            Button1.Text = "Quitar Ban";
            Button1.UseVisualStyleBackColor = true;
            Button1.Click += new EventHandler(Button1_Click);
            // 
            // ListView1
            // 
            ListView1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            ListView1.Columns.AddRange(new ColumnHeader[] { Mascara, ColumnHeader1, ColumnHeader2 });
            ListView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            ListView1.FullRowSelect = true;
            ListView1.GridLines = true;
            ListView1.HideSelection = false;
            ListView1.Location = new System.Drawing.Point(-1, 0);
            ListView1.Name = "ListView1";
            ListView1.Size = new System.Drawing.Size(409, 215);
            ListView1.TabIndex = 0;
            ListView1.UseCompatibleStateImageBehavior = false;
            ListView1.View = View.Details;
            // 
            // Nick
            // 
            Nick.Text = "Nick";
            Nick.Width = 93;
            // 
            // Mascara
            // 
            Mascara.Text = "Mascara";
            Mascara.Width = 137;
            // 
            // ColumnHeader1
            // 
            ColumnHeader1.Text = "Autor";
            ColumnHeader1.Width = 95;
            // 
            // ColumnHeader2
            // 
            ColumnHeader2.Text = "Hora";
            ColumnHeader2.Width = 79;
            // 
            // banlist
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(120f, 120f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(407, 267);
            Controls.Add(ListView1);
            Controls.Add(Button1);
            this.Name = "banlist";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ShowIcon = false;
            ResumeLayout(false);
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            if (ListView1.SelectedItems.Count == 0)
            {
                MessageBox.Show("Por favor, selecciona un ban de la lista.");
                return;
            }
            // Operators appear in the channel's user list with an "@" prefix, so nick "Ana" must
            // be listed exactly as "@Ana" for the unban to be sent.
            var userMode = "@" + mainForm.nick;
            var channel = mainForm.GetActiveChannel();
            var users = mainForm.channelListBoxes[channel].Items.Cast<string>();
            if (!users.Contains(userMode))
            {
                MessageBox.Show("No puedes quitar el ban porque ya no eres Operador.");
                return;
            }
            var selectedItem = ListView1.SelectedItems[0];
            // Column 0 is Mascara, since the columns are added as Mascara, Autor, Hora.
            var banMask = selectedItem.SubItems[0].Text;
            mainForm.irc.Unban(channel, banMask);
            // The index is read before the row is removed so the selection can move to the row
            // that takes its place; removing index 2 of 3 rows leaves 2, and Math.Min(2, 1)
            // selects the new last row.
            int selectedIndex = ListView1.SelectedItems[0].Index;
            ListView1.Items.Remove(selectedItem);
            if (ListView1.Items.Count > 0)
            {
                int newIndex = Math.Min(selectedIndex, ListView1.Items.Count - 1);
                ListView1.Items[newIndex].Selected = true;
                ListView1.Items[newIndex].Focused = true;
                ListView1.Select();
            }
        }

        /// <summary>
        /// Fits the window to the columns once AjustarColumna has sized them to their text; the
        /// list is anchored left and right, so it follows, and Quitar Ban stays centred under it.
        /// </summary>
        public void AjustarAnchoFormulario()
        {
            // With the columns at 137, 95 and 79, the sum is 311 plus the scrollbar width plus 4;
            // the window never shrinks below the button width plus 20.
            int ancho = ListView1.Columns.Cast<ColumnHeader>().Sum(c => c.Width) + SystemInformation.VerticalScrollBarWidth + 4;
            ClientSize = new Size(Math.Max(ancho, Button1.Width + 20), ClientSize.Height);
            Button1.Left = (ClientSize.Width - Button1.Width) / 2;
        }

        private void banlist_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether by the title bar or by code.
            mainForm.areBan = false;
        }
    }
}
