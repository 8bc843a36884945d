/*
 * Handles the IRC client's events and the main form's start-up, turning server traffic into
 * timestamped lines in the per-channel text boxes (looked up in channelRichTextBoxes) or in
 * StatusTextBox. Form1_Load must run first: it creates the IrcClient, subscribes every handler,
 * applies the saved color theme and wires rawResponseTimer and the tooltips. Several handlers
 * share form state: rawResponse and rawResponseTimer track a pending server reply,
 * currentPingToken and stopwatch measure lag, processedMessages stops op and deop lines being
 * handled twice, and tabColors with draggingTab and dragStartIndex drive tab highlighting and
 * reordering. Handlers that may run off the UI thread (OnOp, OnDEOp, OnList, OnQueryAction,
 * OnPong) go through Invoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Meebey.SmartIrc4net;
using Mini_CalreRel.My;
using Mini_CalreRel.My.Resources;

namespace Mini_CalreRel
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Tick handler for rawResponseTimer, set to 4600 ms in Form1_Load. The timer is stopped
        /// first so it fires at most once for each start, and rawResponse is cleared. The timeout
        /// line is printed to the status box only while imReg is false. OnChanChange also stops the
        /// timer and clears the flag, so a mode reply that arrives in time prevents this message.
        /// </summary>
        private void RawResponseTimeout(object sender, EventArgs e)
        {
            rawResponseTimer.Stop();
            rawResponse = false;

            if (!imReg)
            {
                string hora = DateTime.Now.ToString("HH:mm");
                AppendText(StatusTextBox, "\r\n" + hora + " - ", Color.Black, false, null, false, TabControl1);
                AppendText(StatusTextBox, "⏱️ [TIMEOUT] Sin respuesta del servidor.\r\n", Color.Crimson, false, null, false, TabControl1);
            }
        }

        /// <summary>
        /// DoubleBuffered is a protected property of Control, so it is found and set through
        /// reflection to reduce flicker while repainting. If the lookup returns null, the control
        /// is left as it is.
        /// </summary>
        private void ActivarDobleBuffer(Control control)
        {
            var prop = control.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (prop != null)
            {
                prop.SetValue(control, true, null);
            }
        }


        /// <summary>
        /// Starts a drag only when a tab was recorded in draggingTab and the left button is still
        /// down. DoDragDrop does not return until the drop ends.
        /// </summary>
        private void TabControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (draggingTab != null && e.Button == MouseButtons.Left)
            {
                TabControl1.DoDragDrop(draggingTab, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Every drag over the tab strip is accepted as a move, so DragDrop is raised on release.
        /// </summary>
        private void TabControl1_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// The drop point comes in screen coordinates and is converted to client coordinates before
        /// it is tested against each tab rectangle. The first tab never moves: nothing is dragged
        /// from index 0 and nothing is dropped onto it. For example, with tabs [S,A,B,C], dragging
        /// A (index 1) onto index 3 removes it, giving [S,B,C], then inserts it at 3, giving
        /// [S,B,C,A]. The drag state is always reset, even when the drop misses every tab.
        /// </summary>
        private void TabControl1_DragDrop(object sender, DragEventArgs e)
        {
            Point p = TabControl1.PointToClient(new Point(e.X, e.Y));
            for (int i = 0; i <= TabControl1.TabPages.Count - 1; i++)
            {
                if (TabControl1.GetTabRect(i).Contains(p))
                {
                    if (draggingTab != null && dragStartIndex != 0 && i > 0 && i != dragStartIndex)
                    {
                        TabControl1.TabPages.Remove(draggingTab);
                        TabControl1.TabPages.Insert(i, draggingTab);
                        TabControl1.SelectedTab = draggingTab;
                    }
                    break;
                }
            }
            draggingTab = null;
            dragStartIndex = -1;
        }


        /// <summary>
        /// Sets up the form once: icon, minimum size and saved server first, then the theme, the
        /// banner, double buffering, the IRC client with its handlers, the tooltips, zoom, the
        /// timers and focus.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            Icon = Resources.ico14;
            MinimumSize = new Size(this.Width, 200);
            ComboBox1.Text = MySettingsProperty.Settings.IRCServer;

            // Applies the saved theme by calling the same click handler as the matching color
            // swatch. If the setting matches none of the four names, the designer colors stay in
            // place.
            switch (My.MySettingsProperty.Settings.Color.ToLower().ToString())
            {
                case "blue":
                    PictureBox2_Click(sender, e);
                    break;
                case "gold":
                    PictureBox3_Click(sender, e);
                    break;
                case "turquesa":
                    PictureBox4_Click(sender, e);
                    break;
                case "dark":
                    PictureBox1_Click(sender, e);
                    break;
            }

            StatusTextBox.Clear();
            StatusTextBox.SelectionIndent = 5;
            // The banner is passed through DecodeAndDisplayColors, so any color codes in titulo
            // are rendered instead of shown as text.
            DecodeAndDisplayColors("\r\n\r\n" + titulo + "\r\n", StatusTextBox, null, TabControl1);

            ActivarDobleBuffer(TabControl1);
            ActivarDobleBuffer(TabPage1);
            ActivarDobleBuffer(StatusTextBox.Parent);
            ActivarDobleBuffer(StatusTextBox);

            // The client and its subscriptions are created here and nowhere else in this code, so
            // no IRC event reaches the form before Load has run.
            irc = new IrcClient();
            irc.OnConnecting += OnConnecting;
            irc.OnDisconnected += OnDisconnected;
            irc.OnRawMessage += OnRawMessage;
            irc.OnPong += OnPong;
            irc.OnChannelMessage += OnChannelMessage;
            irc.OnQueryMessage += OnQueryMessage;
            irc.OnChannelModeChange += OnChanChange;
            irc.OnNames += OnNames;
            irc.OnJoin += OnJoin;
            irc.OnPart += OnPart;
            irc.OnChannelNotice += OnChanNot;
            irc.OnQuit += OnQuit;
            irc.OnTopic += OnTopic;
            irc.OnTopicChange += OnTopicChange;
            irc.OnNickChange += OnNick;
            irc.OnOp += OnOp;
            irc.OnDeop += OnDEOp;
            irc.OnVoice += OnVoice;
            irc.OnDevoice += OnDEVoice;
            irc.OnKick += OnKick;
            irc.OnBan += OnBan;
            irc.OnChannelAction += OnAction;
            irc.OnQueryAction += OnQueryAction;
            irc.OnInvite += OnInvite;
            irc.OnWho += OnWho;
            irc.OnUnban += OnUnban;
            irc.OnList += OnList;
            irc.OnError += OnError;

            // AutoReset keeps the ping timer repeating. TimerPing_Tick sets the interval to 15 s
            // on every tick, whatever the first interval was.
            TimerPing.AutoReset = true;
            myToolTip.SetToolTip(Button4, "Conectar al Servidor");
            myToolTip.SetToolTip(Button1, "Tipografías");
            myToolTip.SetToolTip(Button2, "Aumentar Texto");
            myToolTip.SetToolTip(Button3, "Reducir Texto");
            myToolTip.SetToolTip(PictureBox1, "Gris-Negro");
            myToolTip.SetToolTip(PictureBox2, "Azul-Acero");
            myToolTip.SetToolTip(PictureBox3, "Marrón-Café");
            myToolTip.SetToolTip(PictureBox4, "Verde-Azulado");
            myToolTip.SetToolTip(CheckBox1, "Desactiva el aviso cuando un usuario entra");
            myToolTip.SetToolTip(CheckBox2, "Desactiva el aviso cuando un usuario sale");
            myToolTip.SetToolTip(CheckBox3, "Desactiva el aviso sobre cambios y operaciones en los canales");

            // MaxMin is read from settings before AjustarZoomInicial and UpdateZoomButtons run.
            MaxMin = My.MySettingsProperty.Settings.Maxmin;
            AjustarZoomInicial();
            UpdateZoomButtons();
            // RawResponseTimeout is attached to Tick here. The 4600 ms interval applies each time
            // another part of the form starts the timer.
            rawResponseTimer.Tick += RawResponseTimeout;
            rawResponseTimer.Interval = 4600;
            LabelLag.Text = "Lag: 0.000s";
            LabelLag.ForeColor = Color.White;

            // Without AllowDrop, the DragOver and DragDrop handlers for reordering tabs would
            // never be raised.
            TabControl1.AllowDrop = true;
            ComboBox1.TabStop = false;
            ComboBox1.SelectionLength = 0;
            Button4.Focus();
        }

        /// <summary>
        /// Server errors whose text contains "Closing link" are dropped. Every other error is sent
        /// as a timestamped line to UpdateStatus.
        /// </summary>
        private void OnError(object sender, ErrorEventArgs e)
        {
            if (!e.Data.Message.Contains("Closing link"))
            {
                string time = DateTime.Now.ToString("HH:mm");
                UpdateStatus("\r\n" + time + " - " + "⚠️" + " " + "Error: " + e.Data.Message);
            }
        }

        /// <summary>
        /// Topic changes are shown only for channels that have a text box. The setter's nick and
        /// the word TOPIC are written in bold, and the new topic goes through
        /// DecodeAndDisplayColors so any color codes in it are rendered.
        /// </summary>
        private void OnTopicChange(object sender, TopicChangeEventArgs e)
        {
            string channel = e.Channel;
            string newTopic = e.NewTopic;
            string who = e.Who;
            string time = DateTime.Now.ToString("HH:mm");
            if (channelRichTextBoxes.ContainsKey(channel))
            {
                RichTextBox rtb = channelRichTextBoxes[channel];
                AppendText(rtb, string.Format("{0}             *** ", time), Color.Black, false, currentFont);
                AppendText(rtb, string.Format("{0}", who), Color.Black, true, currentFont);
                AppendText(rtb, " pone ", Color.Black, false, currentFont);
                AppendText(rtb, "TOPIC", Color.Black, true, currentFont);
                DecodeAndDisplayColors(string.Format(": {0}", newTopic) + "\r\n", rtb, currentFont);
            }
        }


        /// <summary>
        /// The token is the current Unix time in milliseconds, as text. The stopwatch is restarted
        /// just before the PING is sent, so the elapsed time covers only the round trip. OnPong
        /// accepts only a PONG that carries this token.
        /// </summary>
        private void TimerPing_Tick(object sender, EventArgs e)
        {
            currentPingToken = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            stopwatch.Restart();
            irc.WriteLine($"PING :{currentPingToken}");
            TimerPing.Interval = 15000;
        }

        /// <summary>
        /// A PONG without the current token is ignored, so server-initiated or stale pongs do not
        /// stop the stopwatch. The lag is shown in seconds with three decimals; for example, 245 ms
        /// gives "Lag: 0.245s" in lime. After 3 s the label goes back to "Lag: 0.000s" in white.
        /// </summary>
        private async void OnPong(object sender, PongEventArgs e)
        {
            if (currentPingToken == null || e.Data.RawMessage.IndexOf(currentPingToken, StringComparison.Ordinal) < 0)
            {
                return;
            }

            stopwatch.Stop();
            var lag = TimeSpan.FromMilliseconds(stopwatch.Elapsed.TotalMilliseconds);
            LabelLag.Invoke(new Action(() =>
            {
                LabelLag.Text = $"Lag: {lag.TotalMilliseconds / 1000.0:F3}s";
                LabelLag.ForeColor = Color.Lime;
                LabelLag.Refresh();
            }));

            // After the delay, the reset is marshalled through Invoke, just like the first update.
            await Task.Delay(3000);
            LabelLag.Invoke(new Action(() =>
            {
                LabelLag.Text = "Lag: 0.000s";
                LabelLag.ForeColor = Color.White;
                LabelLag.Refresh();
            }));
        }

        /// <summary>
        /// Reports channel mode changes other than op, voice and ban. The pending raw-reply timer
        /// is cancelled before anything else, so any mode reply counts as an answer even when
        /// nothing is printed.
        /// </summary>
        public void OnChanChange(object sender, ChannelModeChangeEventArgs e)
        {
            var modeUser = e.Data.Channel;
            var nick = e.Data.Nick;

            List<string> modos = new List<string>();
            int altern = 0;

            rawResponseTimer.Stop();
            rawResponse = false;

            foreach (var modeChange in e.ModeChanges)
            {
                // If any change in the batch involves o, v or b, the whole batch is skipped here.
                // Those are left to OnOp, OnDEOp, OnVoice, OnDEVoice, OnBan and OnUnban, which are
                // subscribed in Form1_Load.
                if (modeChange.ModeChar.ToString().Contains('o') ||
                    modeChange.ModeChar.ToString().Contains('v') ||
                    modeChange.ModeChar.ToString().Contains('b'))
                {
                    return;
                }
                else
                {
                    // Each change becomes its sign, its mode letter and then its parameter, with
                    // no space between them. For example, a set +l with parameter 50 gives "+l50",
                    // and a removed m gives "-m". After the loop, onemode describes only the last
                    // change in the batch.
                    string accion = modeChange.Action != ChannelModeChangeAction.Set ? "-" : "+";
                    string modeString;

                    if (!string.IsNullOrEmpty(modeChange.Parameter))
                    {
                        modeString = $"{accion}{modeChange.ModeChar}{modeChange.Parameter}";
                        onemode = false;
                    }
                    else
                    {
                        onemode = true;
                        modeString = $"{accion}{modeChange.ModeChar}";
                        altern = altern + 1;
                    }
                    modos.Add(modeString);
                }
            }

            string cambios = string.Join(" ", modos);

            // The line is printed only when CheckBox3 is checked and the channel has a text box. A
            // mode set by the server has no nick, so "IRC-Hispano" is shown as the setter.
            if (CheckBox3.Checked == true)
            {
                string time = DateTime.Now.ToString("HH:mm");
                if (channelRichTextBoxes.ContainsKey(modeUser))
                {
                    RichTextBox rtb = channelRichTextBoxes[modeUser];
                    if (string.IsNullOrWhiteSpace(nick))
                        nick = "IRC-Hispano";
                    AppendText(rtb, string.Format("{0}             *** ", time), Color.DarkViolet, false, currentFont);
                    AppendText(rtb, string.Format("{0}", nick), Color.DarkViolet, true, currentFont);
                    AppendText(rtb, " ha puesto modo ", Color.DarkViolet, false, currentFont);
                    AppendText(rtb, string.Format("[{0}]", cambios), Color.DarkViolet, true, currentFont);
                    AppendText(rtb, " en el canal\r\n", Color.DarkViolet, false, currentFont);
                }
            }
        }

        /// <summary>
        /// Shows a channel notice in that channel's box as "AVISO nick: message". A notice whose
        /// text contains "invite" goes to the status box instead, with the channel name appended.
        /// Any exception while handling the notice is swallowed, and the notice is lost.
        /// </summary>
        public void OnChanNot(object sender, IrcEventArgs e)
        {
            try
            {
                string channel = e.Data.Channel;
                string nick = e.Data.Nick;
                string message = e.Data.Message;
                string host = e.Data.From;
                string ident = e.Data.Ident;
                string time = DateTime.Now.ToString("HH:mm");

                if (channelRichTextBoxes.ContainsKey(channel))
                {
                    RichTextBox rtb = channelRichTextBoxes[channel];
                    string avisos = string.Format("AVISO {0}: {1}", nick, message);
                    if (message.Contains("invite"))
                    {
                        AppendText(StatusTextBox, "\r\n" + message + " " + channel + "\r\n", Color.Black, false, null, false, TabControl1);
                        return;
                    }
                    else
                    {
                        AppendText(rtb, string.Format("{0} {1} ", time, avisos) + "\r\n", Color.Navy, false, currentFont);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void OnList(object sender, ListEventArgs e)
        {
            // A new pair of closure objects is built for each LIST reply row. They carry the event
            // arguments and this form into the row-building code.
            void addChan()
            {
                // ox opens the list window if none is open and builds the row (entries named "*"
                // are not added); oy adds it to the window.
                var row = new ListRowClosure { Entry = new ListEntryClosure { Args = e, MainForm = this } };
                row.BuildRow();
                row.AddRowsToWindow();
            }

            // The list is modified only on the UI thread, through Invoke, which returns once the
            // row is in, so the end of the list (323) finds every row in the window.
            Invoke(new Action(addChan));
        }

        private void OnQueryAction(object sender, ActionEventArgs e)
        {
            // Private actions are dropped when the sender is in a channel whose block flag is set,
            // as OnQueryMessage drops private messages.
            bool bloqPriv = PrivadoBloqueado(e.Data.Nick);
            if (bloqPriv == false)
            {
                // QueryAcc is set on the calling thread before the UI work is queued.
                QueryAcc = true;
                Invoke(new Action(() =>
                {
                    string query = e.Data.Nick;
                    string Acc = "* " + e.Who + " " + e.ActionMessage + " *** [" + DateTime.Now.ToString("HH:mm") + "]";
                    bool tabExists = false;

                    // The private tab is found by comparing its text with the sender's nick,
                    // ignoring case. Its text box is looked up by the name "Query_" plus the nick,
                    // which is the name given when the tab is created below. While the tab is not
                    // selected, it is marked blue in tabColors, the taskbar icon flashes and the
                    // strip is repainted.
                    foreach (TabPage tab in TabControl1.TabPages)
                    {
                        if (tab.Text != null &&
                            tab.Text.Equals(query, StringComparison.OrdinalIgnoreCase))
                        {
                            tabExists = true;

                            AppendText((RichTextBox)tab.Controls["Query_" + query], Acc + "\r\n", Color.Blue, false, null, false, TabControl1, true);

                            if (TabControl1.SelectedTab != tab)
                            {
                                tabColors[query] = Color.Blue;
                                FlashTaskbarIcon(this.Handle);
                                TabControl1.Invalidate();
                            }

                            break;
                        }
                    }


                    // A new private tab is opened only when none exists and CheckBox1 is
                    // unchecked. Both parts of the inner condition test the same thing.
                    if (!tabExists &&
                        (CheckBox1.Checked == false ||
                         !CheckBox1.Checked))
                    {
                        // The tab and the text box are named after the nick so later actions and
                        // messages find them. The first action in a new tab is written in red, and
                        // a system sound plays.
                        TabPage newTab = new TabPage(query);
                        newTab.BringToFront();

                        RichTextBox rtb = new RichTextBox();
                        newTab.Name = query;
                        ActivarDobleBuffer(newTab);

                        rtb.Name = "Query_" + query;
                        rtb.Dock = DockStyle.Fill;
                        rtb.BackColor = SystemColors.Window;
                        rtb.Font = currentFont;
                        rtb.ReadOnly = true;
                        rtb.Multiline = true;
                        rtb.DetectUrls = true;
                        rtb.WordWrap = true;
                        rtb.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
                        rtb.BorderStyle = BorderStyle.FixedSingle;
                        rtb.MouseClick += StatusTextBox_MouseClick;
                        TabControl1.TabPages.Add(newTab);
                        newTab.Controls.Add(rtb);
                        AppendText(rtb, Acc + "\r\n", Color.Red, false, currentFont, false, TabControl1, true);
                        System.Media.SystemSounds.Exclamation.Play();
                    }
                }));
            }
        }

        /// <summary>
        /// Shows an invitation in the status box, with the inviter and the channel in bold. It then
        /// switches to the first tab, where the status box is, and flashes the taskbar icon.
        /// </summary>
        private void OnInvite(object sender, InviteEventArgs e)
        {
            string channel = e.Data.Channel;
            string time = DateTime.Now.ToString("HH:mm");
            AppendText(StatusTextBox, string.Format("{0}{1} - ", "\r\n", time), Color.Black, false, null, false, TabControl1);
            AppendText(StatusTextBox, e.Who, Color.Black, true, null, false, TabControl1);
            AppendText(StatusTextBox, " te ha invitado 🏷️" + " al canal ", Color.Black, false, null, false, TabControl1);
            AppendText(StatusTextBox, channel, Color.Black, true, null, false, TabControl1);
            AppendText(StatusTextBox, " (Doble click 🖱️ para entrar)." + "\r\n", Color.Black, false, null, false, TabControl1);
            TabControl1.SelectedIndex = 0;
            FlashTaskbarIcon(this.Handle);
        }

        /// <summary>
        /// Selects the first tab whose text matches chan, ignoring case. If none matches, the
        /// current selection is kept.
        /// </summary>
        public void SelectTabByChannelName(string chan)
        {
            for (int i = 0; i <= TabControl1.TabPages.Count - 1; i++)
            {
                if (string.Equals(TabControl1.TabPages[i].Text, chan, StringComparison.OrdinalIgnoreCase))
                {
                    TabControl1.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Resets only the first tab's highlight, and only when it has an entry in tabColors. The
        /// strip is then repainted, as after other tabColors changes.
        /// </summary>
        public void TabReset()
        {
            string ActualTab = TabControl1.TabPages[0].Text;
            if (tabColors.ContainsKey(ActualTab))
            {
                tabColors[ActualTab] = SystemColors.ControlText;
            }
            TabControl1.Invalidate();
        }

        /// <summary>
        /// When the event arrives off the UI thread, the handler re-enters itself through Invoke
        /// and the off-thread call returns.
        /// </summary>
        private void OnOp(object sender, OpEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => OnOp(sender, e)));
                return;
            }
            string me = irc.Nickname;
            string channel = e.Data.Channel;
            string op = !string.IsNullOrEmpty(e.Who) ? e.Who : "IRC-Hispano";
            string whom = e.Whom;
            string time = DateTime.Now.ToString("HH:mm");
            string timeWithSeconds = DateTime.Now.ToString("HH:mm:ss");
            string rawMessage = e.Data.RawMessage;
            // The key joins the raw line to the time to the second. If this event is raised again
            // for the same raw line within that second, it is skipped, because the first pass has
            // already handled every target in the line.
            string messageKey = $"{rawMessage} | {timeWithSeconds}";
            if (!processedMessages.Contains(messageKey))
            {
                processedMessages.Add(messageKey);
                var data = rawMessage.Split(new[] { ' ' });
                List<string> opedUsers = new List<string>();
                string lastOpped = null;
                var channelListBox = (BufferedListBox)channelListBoxes[channel];

                // Targets are read from the raw line. The first token that starts with "+o" is
                // found, the letters o in it are counted, and that many tokens after it are taken.
                // For example, "... MODE #c +oo ana bob" gives ana and bob, while "+ov ana bob"
                // counts one o and gives only ana. Each target's plain and "+" entries are removed
                // from the nick list.
                int opIndex = Array.FindIndex(data, p => p.StartsWith("+o"));
                if (opIndex > -1)
                {
                    var opModes = data[opIndex];
                    int countOps = opModes.Count(c => string.Equals(c.ToString(), "o", StringComparison.OrdinalIgnoreCase));

                    for (int i = 1; i <= countOps; i++)
                    {
                        if (opIndex + i < data.Length)
                        {
                            string opped = data[opIndex + i].TrimStart(':');
                            lastOpped = opped;
                            if (!string.IsNullOrWhiteSpace(opped))
                            {
                                opedUsers.Add(opped);
                                channelListBox.Items.Remove(opped);
                                channelListBox.Items.Remove("+" + opped);
                            }
                        }
                    }
                }

                Dictionary<string, string> symbols = new Dictionary<string, string>();
                foreach (var u in opedUsers)
                {
                    symbols[u] = "@";
                }

                // A leading colon is removed from whom before it is printed.
                if (whom.StartsWith(":"))
                    whom = whom.Substring(1);

                if (channelRichTextBoxes.ContainsKey(channel))
                {
                    RichTextBox rtb = channelRichTextBoxes[channel];

                    // There are three cases. If you set the mode, the message lists every target
                    // and modeon is set. If the last target is you, the message appears in the
                    // status box and in the channel, and your old entries are removed. Otherwise
                    // the line is printed only when CheckBox3 is checked.
                    if (string.Equals(op, me, StringComparison.OrdinalIgnoreCase))
                    {
                        modeon = true;
                        AppendText(rtb, string.Format("{0}             *** Has dado @/OP a ", time), Color.ForestGreen, false, currentFont);
                        AppendText(rtb, string.Format("[+o {0}] ", string.Join(", ", opedUsers)) + "\r\n", Color.ForestGreen, true, currentFont);
                    }
                    else if (string.Equals(lastOpped, me, StringComparison.OrdinalIgnoreCase))
                    {
                        AppendText(StatusTextBox, string.Format("{0}{1} - ", "\r\n", time), Color.Black, false, null, false, TabControl1);
                        AppendText(StatusTextBox, op, Color.Black, true, null, false, TabControl1);
                        AppendText(StatusTextBox, " te ha dado [@/OP] 🎖️" + " en ", Color.Black, false, null, false, TabControl1);
                        AppendText(StatusTextBox, channel + "\r\n", Color.Black, true, null, false, TabControl1);
                        AppendText(rtb, string.Format("{0}             *** ", time), Color.ForestGreen, false, currentFont);
                        AppendText(rtb, string.Format("{0}", op), Color.ForestGreen, true, currentFont);
                        AppendText(rtb, " te ha dado @/OP ", Color.ForestGreen, false, currentFont);
                        AppendText(rtb, "[+o " + whom + "] " + "\r\n", Color.ForestGreen, true, currentFont);
                        channelListBox.Items.Remove(lastOpped);
                        channelListBox.Items.Remove("+" + lastOpped);
                    }
                    else
                    {
                        if (CheckBox3.Checked == true)
                        {
                            AppendText(rtb, string.Format("{0}             *** ", time), Color.ForestGreen, false, currentFont);
                            AppendText(rtb, string.Format("{0}", op), Color.ForestGreen, true, currentFont);
                            AppendText(rtb, " ha dado @/OP a ", Color.ForestGreen, false, currentFont);
                            AppendText(rtb, string.Format("[+o {0}] ", string.Join(", ", opedUsers)) + "\r\n", Color.ForestGreen, true, currentFont);
                        }
                    }
                }
                // After the changed nicks are removed, a NAMES request is sent for the channel so
                // the list can be rebuilt from the server's reply. joinname is cleared just before
                // the request.
                joinname = false;
                irc.RfcNames(channel);
            }
        }

        /// <summary>
        /// Mirrors OnOp for removing op: the same thread hop, the same duplicate check by raw line
        /// and second, and the same parsing starting from the first "-o" token.
        /// </summary>
        private void OnDEOp(object sender, DeopEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => OnDEOp(sender, e)));
                return;
            }
            string me = irc.Nickname;
            string channel = e.Data.Channel;
            string op = e.Who;
            string time = DateTime.Now.ToString("HH:mm");
            string timeWithSeconds = DateTime.Now.ToString("HH:mm:ss");
            string message = e.Data.RawMessage;
            string messageKey = $"{message} | {timeWithSeconds}";
            if (!processedMessages.Contains(messageKey))
            {
                processedMessages.Add(messageKey);
                // The empty-setter check runs only after the duplicate check. A server-side deop
                // is shown as coming from "IRC-Hispano".
                if (string.IsNullOrEmpty(op))
                    op = "IRC-Hispano";
                var data = message.Split(new[] { ' ' });
                List<string> opedUsers = new List<string>();
                string lastDeopped = null;
                var channelListBox = (BufferedListBox)channelListBoxes[channel];

                int opIndex = Array.FindIndex(data, p => p.StartsWith("-o"));
                if (opIndex > -1)
                {
                    var opModes = data[opIndex];
                    int countOps = opModes.Count(c => string.Equals(c.ToString(), "o", StringComparison.OrdinalIgnoreCase));

                    for (int i = 1; i <= countOps; i++)
                    {
                        if (opIndex + i < data.Length)
                        {
                            // Only the "@" entry of each target is removed. For example, "-o ana"
                            // removes "@ana" and leaves any other entry for ana in place.
                            string opped = data[opIndex + i].TrimStart(':');
                            lastDeopped = opped;
                            if (!string.IsNullOrWhiteSpace(opped))
                            {
                                opedUsers.Add(opped);
                                channelListBox.Items.Remove("@" + opped);
                            }
                        }
                    }
                }

                Dictionary<string, string> symbols = new Dictionary<string, string>();
                foreach (var u in opedUsers)
                {
                    symbols[u] = "";
                }

                if (channelRichTextBoxes.ContainsKey(channel))
                {
                    RichTextBox rtb = channelRichTextBoxes[channel];

                    // When you lose op, the message goes to both the status box and the channel,
                    // the channel's tab is brought forward and the taskbar icon flashes. Deops
                    // between other users are printed only when CheckBox3 is checked.
                    if (string.Equals(op, me, StringComparison.OrdinalIgnoreCase))
                    {
                        modeon = true;
                        AppendText(rtb, string.Format("{0}             *** Has quitado @/OP a ", time), Color.Red, false, currentFont);
                        AppendText(rtb, string.Format("[-o {0}] ", string.Join(", ", opedUsers)) + "\r\n", Color.Red, true, currentFont);
                    }
                    else if (string.Equals(lastDeopped, me, StringComparison.OrdinalIgnoreCase))
                    {
                        AppendText(StatusTextBox, string.Format("{0}{1} - ", "\r\n", time), Color.Black, false, null, false, TabControl1);
                        AppendText(StatusTextBox, op, Color.Black, true, null, false, TabControl1);
                        AppendText(StatusTextBox, " te ha quitado [@/OP] 🎖️" + " en ", Color.Black, false, null, false, TabControl1);
                        AppendText(StatusTextBox, channel + "\r\n", Color.Black, true, null, false, TabControl1);
                        AppendText(rtb, string.Format("{0}             *** ", time), Color.Red, false, currentFont);
                        AppendText(rtb, string.Format("{0}", op), Color.Red, true, currentFont);
                        AppendText(rtb, " te ha quitado @/OP ", Color.Red, false, currentFont);
                        AppendText(rtb, "[-o " + lastDeopped + "] " + "\r\n", Color.Red, true, currentFont);
                        channelListBox.Items.Remove("@" + lastDeopped);
                        SelectTabByChannelName(channel);
                        FlashTaskbarIcon(this.Handle);
                    }
                    else
                    {
                        if (CheckBox3.Checked == true)
                        {
                            AppendText(rtb, string.Format("{0}             *** ", time), Color.Red, false, currentFont);
                            AppendText(rtb, string.Format("{0}", op), Color.Red, true, currentFont);
                            AppendText(rtb, " ha quitado @/OP a ", Color.Red, false, currentFont);
                            AppendText(rtb, string.Format("[-o {0}] ", string.Join(", ", opedUsers)) + "\r\n", Color.Red, true, currentFont);
                        }
                    }
                }
                // As in OnOp, a NAMES request refreshes the channel list after the "@" entries are
                // removed, with joinname cleared first.
                joinname = false;
                irc.RfcNames(channel);
            }
        }
    }
}
