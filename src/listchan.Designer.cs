namespace Mini_CalreRel {
    partial class listchan : System.Windows.Forms.Form, System.Collections.IComparer {
        private System.ComponentModel.IContainer components;
        [System.Runtime.CompilerServices.AccessedThroughProperty("ListView1")]
        private System.Windows.Forms.ListView _ListView1;
        private int col;
        private System.Windows.Forms.SortOrder order;
        private char pressedKey;
        private int lastSearchIndex;
        private Form1 mainForm;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components != null) {
                    components.Dispose();
                }
            }
            finally {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() {
            ListView1 = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // ListView1
            // 
            this.ListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ListView1.HideSelection = false;
            this.ListView1.Location = new System.Drawing.Point(0, 0);
            this.ListView1.MultiSelect = false;
            this.ListView1.Name = "ListView1";
            this.ListView1.OwnerDraw = true;
            this.ListView1.Size = new System.Drawing.Size(545, 631);
            this.ListView1.TabIndex = 0;
            this.ListView1.UseCompatibleStateImageBehavior = false;
            this.ListView1.View = System.Windows.Forms.View.Details;
            // 
            // listchan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(545, 631);
            this.Controls.Add(this.ListView1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "listchan";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mini-CalreRel - Cargando canales...";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        internal virtual System.Windows.Forms.ListView ListView1 {
            get => _ListView1;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                System.Windows.Forms.ColumnClickEventHandler columnClickEventHandler = ListView1_ColumnClick;
                System.EventHandler eventHandler1 = ListView1_DoubleClick;
                System.Windows.Forms.DrawListViewColumnHeaderEventHandler drawListViewColumnHeaderEventHandler = ListView1_DrawColumnHeader;
                System.Windows.Forms.DrawListViewItemEventHandler drawListViewItemEventHandler = ListView1_DrawItem;
                System.Windows.Forms.DrawListViewSubItemEventHandler drawListViewSubItemEventHandler = ListView1_DrawSubItem;
                System.Windows.Forms.KeyEventHandler keyEventHandler = ListView1_KeyDown;
                System.Windows.Forms.MouseEventHandler mouseEventHandler = ListView1_MouseClick;
                var tmp = _ListView1;
                if (tmp != null) {
                    tmp.ColumnClick -= columnClickEventHandler;
                    tmp.DoubleClick -= eventHandler1;
                    tmp.DrawColumnHeader -= drawListViewColumnHeaderEventHandler;
                    tmp.DrawItem -= drawListViewItemEventHandler;
                    tmp.DrawSubItem -= drawListViewSubItemEventHandler;
                    tmp.KeyDown -= keyEventHandler;
                    tmp.MouseClick -= mouseEventHandler;
                }
                _ListView1 = value;
                tmp = _ListView1;
                if (tmp != null) {
                    tmp.ColumnClick += columnClickEventHandler;
                    tmp.DoubleClick += eventHandler1;
                    tmp.DrawColumnHeader += drawListViewColumnHeaderEventHandler;
                    tmp.DrawItem += drawListViewItemEventHandler;
                    tmp.DrawSubItem += drawListViewSubItemEventHandler;
                    tmp.KeyDown += keyEventHandler;
                    tmp.MouseClick += mouseEventHandler;
                }
            }
        }
    }
}
