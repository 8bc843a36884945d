/*
 * Shows a channel list in an owner-drawn ListView and lets the user join a channel from it. The
 * form looks up the open "Form1" and uses it for the header font, the IRC connection and the
 * channel tabs. A column click sorts the list by creating a second, comparer-only instance of this
 * class that holds the column and sort order. Double-click or Enter joins the selected row. Letter
 * keys and mouse clicks share lastSearchIndex, which sorting resets.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;

namespace Mini_CalreRel {
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class listchan : System.Windows.Forms.Form {
        /// <summary>
        /// Compares the text in column col of both items. Column 1 holds user counts and is
        /// compared as integers, so "9" sorts before "10"; other columns use a culture string
        /// compare. For any order other than Ascending the sign is flipped: 9 vs 10 gives -1, which
        /// becomes 1 when descending. A user count that isn't an integer makes int.Parse throw.
        /// </summary>
        public int Compare(object x, object y) {
            string textX = ((System.Windows.Forms.ListViewItem)x).SubItems[this.col].Text;
            string textY = ((System.Windows.Forms.ListViewItem)y).SubItems[this.col].Text;
            int result;
            if (this.col == 1) {
                result = int.Parse(textX).CompareTo(int.Parse(textY));
            }
            else {
                result = string.Compare(textX, textY);
            }
            if (this.order != System.Windows.Forms.SortOrder.Ascending) {
                return checked(-result);
            }
            return result;
        }

        /// <summary>
        /// mainForm is null if no form named "Form1" is open, and header drawing and joining both
        /// use it.
        /// </summary>
        public listchan() : base() {
            this.Load += new System.EventHandler(this.listchan_Load);
            this.lastSearchIndex = -1;
            this.mainForm = (Form1)System.Windows.Forms.Application.OpenForms["Form1"];
            this.InitializeComponent();
        }

        /// <summary>
        /// Used only as the sort comparer: InitializeComponent is not called, so no ListView is
        /// built, and only col and order matter.
        /// </summary>
        public listchan(int column, System.Windows.Forms.SortOrder sort) : base() {
            this.Load += new System.EventHandler(this.listchan_Load);
            this.lastSearchIndex = -1;
            this.mainForm = (Form1)System.Windows.Forms.Application.OpenForms["Form1"];

            this.col = column;
            this.order = sort;
        }

        /// <summary>
        /// On a list that was never sorted, Sorting is None, so the first click sorts ascending and
        /// later clicks alternate. Item positions change, so the letter search restarts from the
        /// top.
        /// </summary>
        private void ListView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
            if (this.ListView1.Sorting == System.Windows.Forms.SortOrder.Ascending) {
                this.ListView1.Sorting = System.Windows.Forms.SortOrder.Descending;
            }
            else {
                this.ListView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            }
            this.ListView1.ListViewItemSorter = new listchan(e.Column, this.ListView1.Sorting);
            this.lastSearchIndex = -1;
        }

        /// <summary>
        /// Uses the first column's text as the channel name. MODE goes out first, and the JOIN
        /// follows after a 200 ms wait. The tab is switched only if channelTabs already holds that
        /// name when RfcJoin returns.
        /// </summary>
        private async void JoinList() {
            if (this.ListView1.SelectedItems.Count > 0) {
                string channel = this.ListView1.SelectedItems[0].Text;
                
                this.mainForm.irc.WriteLine("MODE " + channel);
                
                // Esperar un breve momento para que se procese el MODE
                await System.Threading.Tasks.Task.Delay(200);
                
                this.mainForm.irc.RfcJoin(channel);
                
                // Después de enviar el JOIN, activar y seleccionar la pestaña del canal
                if (this.mainForm.channelTabs.ContainsKey(channel))
                {
                    this.mainForm.TabControl1.SelectedTab = this.mainForm.channelTabs[channel];
                }
            }
        }

        private void ListView1_DoubleClick(object sender, System.EventArgs e) {
            this.JoinList();
        }

        /// <summary>
        /// Paints a light gray header with centered text in the main form's title font and a gray
        /// border.
        /// </summary>
        private void ListView1_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e) {
            e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, e.Bounds);
            System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat {
                Alignment = System.Drawing.StringAlignment.Center,
                LineAlignment = System.Drawing.StringAlignment.Center
            };
            System.Drawing.Font headerFont = this.mainForm.titleFont;
            e.Graphics.DrawString(e.Header.Text, headerFont, System.Drawing.Brushes.Black, e.Bounds, stringFormat);
            e.Graphics.DrawRectangle(System.Drawing.Pens.Gray, e.Bounds);
        }

        /// <summary>
        /// Selected rows are painted by hand with a light blue background. All other rows use
        /// default drawing.
        /// </summary>
        private void ListView1_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e) {
            if (e.Item.Selected) {
                e.Graphics.FillRectangle(System.Drawing.Brushes.LightBlue, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Item.Text, this.ListView1.Font, e.Bounds, System.Drawing.Color.Black, TextFormatFlags.Default);
            }
            else {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Does per cell what DrawItem does per row, so the sub-item cells of a selected row also
        /// show light blue.
        /// </summary>
        private void ListView1_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e) {
            if (e.Item.Selected) {
                e.Graphics.FillRectangle(System.Drawing.Brushes.LightBlue, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, this.ListView1.Font, e.Bounds, System.Drawing.Color.Black, TextFormatFlags.Default);
            }
            else {
                e.DrawDefault = true;
            }
        }

        private void listchan_Load(object sender, System.EventArgs e) {
            this.Icon = My.Resources.Resources.ico14;
            this.ListView1.View = System.Windows.Forms.View.Details;
            // Column 1 ("Usuarios") is the one Compare parses as an integer.
            this.ListView1.Columns.Add("Canales", 125);
            this.ListView1.Columns.Add("Usuarios", 65);
            this.ListView1.Columns.Add("Topic", 400);
            this.ListView1.FullRowSelect = true;
            this.ListView1.GridLines = true;
            this.Text = "Mini-CalreRel - Cargando Canales...";
        }

        private void ListView1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Return) {
                this.JoinList();
            }
            else {
                int startIndex;
                // Keys other than Enter and A to Z are ignored.
                if (e.KeyCode < System.Windows.Forms.Keys.A || e.KeyCode > System.Windows.Forms.Keys.Z) {
                    return;
                }
                // The name of a key from A to Z is its capital letter, so Keys.M becomes 'm'.
                this.pressedKey = char.ToLower(e.KeyCode.ToString()[0]);
                // Starts after the last match and wraps to 0 past the end.
                if ((this.lastSearchIndex + 1) >= this.ListView1.Items.Count) {
                    startIndex = 0;
                }
                else {
                    startIndex = this.lastSearchIndex + 1;
                }
                int index = startIndex;
                int i = 0;
                int count = this.ListView1.Items.Count - 1;
                // Checks each item once, wrapping modulo the item count. With 5 items and
                // lastSearchIndex 3, it checks 4, 0, 1, 2 and 3. With no match, the selection
                // stays as it was. With an empty list, count is -1 and the loop does not run.
                while (i <= count) {
                    int itemIndex = checked(index + i) % this.ListView1.Items.Count;
                    // Leading '#' characters are ignored, so "#madrid" matches 'm'.
                    bool result = this.ListView1.Items[itemIndex].Text.TrimStart('#').ToLower().StartsWith(Conversions.ToString(this.pressedKey));
                    if (result) {
                        this.ListView1.Items[itemIndex].Selected = true;
                        this.ListView1.Items[itemIndex].EnsureVisible();
                        this.lastSearchIndex = itemIndex;
                        break;
                    }
                    i = checked(i + 1);
                }
            }
        }

        private void ListView1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (this.ListView1.SelectedItems.Count > 0) {
                string text = this.ListView1.SelectedItems[0].Text;
                string canal = text.ToLower().Substring(1);
                // Keeps the letter search in step with the clicked row, so the next key press
                // searches from the row after it.
                this.lastSearchIndex = this.ListView1.SelectedItems[0].Index;
            }
        }
    }
}
