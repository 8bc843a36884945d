using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;
using Mini_CalreRel.My.Resources;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        internal sealed partial class ListRowClosure
        {
            internal void BuildRow()
            {
                // The list window is opened the first time a row arrives, so AddRowsToWindow has a
                // target.
                if (Enumerable.FirstOrDefault<listchan>(Enumerable.OfType<listchan>(Application.OpenForms)) == null)
                {
                    (new listchan()).Show();
                }
                var topic = Entry.Args.ListInfo.Topic;
                var cleanTopic = "";
                // Only the text after the first ']' is kept, e.g. "[+nt] hello" gives "hello". If
                // ']' is the last character, the topic is empty.
                if (topic.Contains("]"))
                {
                    var start = checked(topic.IndexOf("]") + 1);
                    if (start < topic.Length)
                    {
                        cleanTopic = topic.Substring(start).Trim();
                    }
                }
                else
                {
                    cleanTopic = topic.Trim();
                }
                // The "*" entry (in any case) gets no row.
                if (!string.Equals(Entry.Args.ListInfo.Channel, "*", StringComparison.OrdinalIgnoreCase))
                {
                    // A channel name received as "#espaÃ±a" (in any case) is shown as "#españa";
                    // every other name is shown as received.
                    var channel = string.Equals(Entry.Args.ListInfo.Channel, "#espaÃ±a", StringComparison.OrdinalIgnoreCase) ? "#españa" : Entry.Args.ListInfo.Channel;
                    var item = new ListViewItem(channel);
                    item.SubItems.Add(Entry.Args.ListInfo.UserCount.ToString());
                    item.SubItems.Add(Entry.MainForm.EliminarCaracteres(cleanTopic));
                    Rows.Add(item);
                }
            }

            internal void AddRowsToWindow()
            {
                // If no list window is open, nothing is added.
                if (Rows.Any())
                {
                    var listForm = Enumerable.FirstOrDefault<listchan>(Enumerable.OfType<listchan>(Application.OpenForms));

                    if (listForm != null)
                    {
                        // AddRange between BeginUpdate and EndUpdate redraws the list once rather
                        // than once per row.
                        listForm.ListView1.BeginUpdate();
                        listForm.ListView1.Items.AddRange(Rows.ToArray());
                        listForm.ListView1.EndUpdate();
                    }
                }
            }
        }

        internal sealed class QueryActionClosure
        {
            public Meebey.SmartIrc4net.ActionEventArgs Args;

            public Form1 MainForm;

            internal void Run()
            {
                var context = new PrivateActionClosure();
                context.Parent = this;
                context.Nick = Args.Data.Nick;
                var time = System.DateTime.Now.ToString("HH:mm");
                var message = Args.Data.Message;
                // Only one leading prefix character is stripped, e.g. "@bob" gives "bob".
                context.CleanNick = Enumerable.Any<char>("@+%", context.HasPrefix) ? context.Nick.Substring(1) : context.Nick;
                // The user counts as busy if any private chat has unsent text, or the frmpass or
                // frmchan window is open and visible; this is worked out before the lock, and in
                // that case a new message never takes focus.
                bool busyElsewhere = Enumerable.Any<privado>(MainForm.privateChatForms.Values, (Func<privado, bool>)(frm => !string.IsNullOrWhiteSpace(frm.txtSendMessage.Text))) || Mini_CalreRel.My.MyProject.Forms.m_frmpass != null && !Mini_CalreRel.My.MyProject.Forms.frmpass.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmpass.Visible || (Mini_CalreRel.My.MyProject.Forms.m_frmchan != null && !Mini_CalreRel.My.MyProject.Forms.frmchan.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmchan.Visible);
                bool channelTyping = MainForm.TabControl1.SelectedTab != null && MainForm.channelTextBoxes.ContainsKey(MainForm.TabControl1.SelectedTab.Text) && !string.IsNullOrWhiteSpace(MainForm.channelTextBoxes[MainForm.TabControl1.SelectedTab.Text].Text);
                lock (MainForm.privateChatForms)
                {
                    // Actions only filter out these two names, while private messages also filter
                    // out "MeMO" and "CReG".
                    if (MainForm.IgnoreLists.ContainsKey(Conversions.ToString(MainForm.network)) && MainForm.IgnoreLists[Conversions.ToString(MainForm.network)].Contains(context.Nick) || new[] { "CHaN", "NiCK" }.Contains(context.CleanNick))
                    {
                        return;
                    }

                    privado existing;

                    // A null or disposed entry falls through, gets removed and is replaced by a
                    // new window.
                    if (MainForm.privateChatForms.TryGetValue(context.CleanNick, out existing) && MainForm.privateChatForms[context.CleanNick] != null && !MainForm.privateChatForms[context.CleanNick].IsDisposed)
                    {
                        MainForm.privateChatForms[context.CleanNick].AddMessage(message);

                        if (busyElsewhere || channelTyping)
                        {
                            return;
                        }

                        MainForm.privateChatForms[context.CleanNick].BringToFront();
                        MainForm.privateChatForms[context.CleanNick].txtSendMessage.Focus();
                        return;
                    }

                    MainForm.privateChatForms.Remove(context.CleanNick);
                    var zoom = Enumerable.Any<BufferedRichTextBox>(MainForm.channelRichTextBoxes.Values) ? Enumerable.First<BufferedRichTextBox>(MainForm.channelRichTextBoxes.Values).ZoomFactor : 1f;
                    var chatForm = new privado(context.CleanNick, MainForm.irc, MainForm, zoom, true);
                    chatForm.FormClosed += new FormClosedEventHandler(context.OnChatFormClosed);
                    chatForm.Show();
                    // Here the action text goes straight into the new window once it has been
                    // shown.
                    chatForm.AddMessage(message);
                    MainForm.privateChatForms[context.CleanNick] = chatForm;
                    chatForm.Refresh();

                    if (!busyElsewhere && !channelTyping)
                    {
                        chatForm.BringToFront();
                        chatForm.txtSendMessage.Focus();
                    }
                    else
                    {
                        chatForm.SendToBack();

                        if (channelTyping)
                        {
                            MainForm.channelTextBoxes[MainForm.TabControl1.SelectedTab.Text].Focus();
                        }
                    }

                    MainForm.AppendText(MainForm.StatusTextBox, "\r\n" + time + " - ⚙\uFE0F Has recibido una acción en privado de ", Color.Black, false, null, false, MainForm.TabControl1, false);
                    MainForm.AppendText(MainForm.StatusTextBox, context.CleanNick + "\r\n", Color.Black, true, null, false, MainForm.TabControl1, false);
                }
            }
        }

        internal sealed class PrivateActionClosure
        {
            public string Nick;

            public string CleanNick;

            public Form1.QueryActionClosure Parent;

            internal bool HasPrefix(char prefix)
            {
                return Nick.StartsWith(Conversions.ToString(prefix));
            }

            /// <summary>
            /// This removes only the entry under this window's CleanNick.
            /// </summary>
            internal void OnChatFormClosed(object sender, FormClosedEventArgs e)
            {
                lock (Parent.MainForm.privateChatForms)
                {
                    Parent.MainForm.privateChatForms.Remove(CleanNick);
                }
            }
        }

        internal sealed class OpInvokeClosure
        {
            public object Sender;

            public Meebey.SmartIrc4net.OpEventArgs Args;

            public Form1 MainForm;

            /// <summary>
            /// Sender and Args are copied but MainForm is not, so it must be set before Run. With a
            /// null source, all fields stay null.
            /// </summary>
            public OpInvokeClosure(OpInvokeClosure source)
            {
                if (source != null)
                {
                    Sender = source.Sender;
                    Args = source.Args;
                }
            }

            internal void Run()
            {
                MainForm.OnOp(RuntimeHelpers.GetObjectValue(Sender), Args);
            }
        }

        internal sealed class DeopInvokeClosure
        {
            public object Sender;

            public Meebey.SmartIrc4net.DeopEventArgs Args;

            public Form1 MainForm;

            public DeopInvokeClosure(DeopInvokeClosure source)
            {
                if (source != null)
                {
                    Sender = source.Sender;
                    Args = source.Args;
                }
            }

            internal void Run()
            {
                MainForm.OnDEOp(RuntimeHelpers.GetObjectValue(Sender), Args);
            }
        }

        internal sealed class VoiceInvokeClosure
        {
            public object Sender;

            public Meebey.SmartIrc4net.VoiceEventArgs Args;

            public Form1 MainForm;

            public VoiceInvokeClosure(VoiceInvokeClosure source)
            {
                if (source != null)
                {
                    Sender = source.Sender;
                    Args = source.Args;
                }
            }

            internal void Run()
            {
                MainForm.OnVoice(RuntimeHelpers.GetObjectValue(Sender), Args);
            }
        }

        internal sealed class DevoiceInvokeClosure
        {
            public object Sender;

            public Meebey.SmartIrc4net.DevoiceEventArgs Args;

            public Form1 MainForm;

            public DevoiceInvokeClosure(DevoiceInvokeClosure source)
            {
                if (source != null)
                {
                    Sender = source.Sender;
                    Args = source.Args;
                }
            }

            internal void Run()
            {
                MainForm.OnDEVoice(RuntimeHelpers.GetObjectValue(Sender), Args);
            }
        }

        internal sealed class KeyMatchClosure
        {
            public string Key;

            public KeyMatchClosure(KeyMatchClosure source)
            {
                if (source != null)
                {
                    Key = source.Key;
                }
            }

            /// <summary>
            /// This compares ordinally and ignores case, so "#Chan" matches "#chan".
            /// </summary>
            internal bool Matches(string key)
            {
                return string.Equals(key, Key, StringComparison.OrdinalIgnoreCase);
            }
        }

        internal sealed class QueryMessageClosure
        {
            public Meebey.SmartIrc4net.IrcEventArgs Args;

            public Form1 MainForm;

            public QueryMessageClosure(QueryMessageClosure source)
            {
                if (source != null)
                {
                    Args = source.Args;
                }
            }

            internal void Run()
            {
                var context = new PrivateMessageClosure(null);
                context.Parent = this;
                context.Nick = Args.Data.Nick;
                var message = Args.Data.Message;
                // Only one leading '@', '+' or '%' is stripped, e.g. "@bob" gives "bob" and
                // "@+bob" gives "+bob". CleanNick is the key in privateChatForms.
                context.CleanNick = Enumerable.Any<char>("@+%", context.HasPrefix) ? context.Nick.Substring(1) : context.Nick;
                bool busyElsewhere = Enumerable.Any<privado>(MainForm.privateChatForms.Values, (Func<privado, bool>)(frm => !string.IsNullOrWhiteSpace(frm.txtSendMessage.Text))) || Mini_CalreRel.My.MyProject.Forms.m_frmpass != null && !Mini_CalreRel.My.MyProject.Forms.frmpass.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmpass.Visible || (Mini_CalreRel.My.MyProject.Forms.m_frmchan != null && !Mini_CalreRel.My.MyProject.Forms.frmchan.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmchan.Visible);
                bool channelTyping = MainForm.TabControl1.SelectedTab != null && MainForm.channelTextBoxes.ContainsKey(MainForm.TabControl1.SelectedTab.Text) && !string.IsNullOrWhiteSpace(MainForm.channelTextBoxes[MainForm.TabControl1.SelectedTab.Text].Text);
                // This lock matches the one in OnChatFormClosed, so a window closing cannot remove
                // its entry while the lookup and insert run.
                lock (MainForm.privateChatForms)
                {
                    // Nick is checked against the ignore list with its prefix, but CleanNick is
                    // checked against the fixed names. That name check is case-sensitive, so only
                    // these exact spellings are dropped.
                    if (MainForm.IgnoreLists.ContainsKey(Conversions.ToString(MainForm.network)) && MainForm.IgnoreLists[Conversions.ToString(MainForm.network)].Contains(context.Nick) || new[] { "CHaN", "NiCK", "MeMO", "CReG" }.Contains(context.CleanNick))
                    {
                        return;
                    }

                    privado existing;

                    // The fast path applies only to a live window. An entry that is null or
                    // disposed falls through, gets removed and is replaced by a new window.
                    if (MainForm.privateChatForms.TryGetValue(context.CleanNick, out existing) && MainForm.privateChatForms[context.CleanNick] != null && !MainForm.privateChatForms[context.CleanNick].IsDisposed)
                    {
                        MainForm.privateChatForms[context.CleanNick].AddMessage(message);

                        if (busyElsewhere || channelTyping)
                        {
                            return;
                        }

                        MainForm.privateChatForms[context.CleanNick].BringToFront();
                        MainForm.privateChatForms[context.CleanNick].txtSendMessage.Focus();
                        return;
                    }

                    MainForm.privateChatForms.Remove(context.CleanNick);
                    // A new window takes the zoom of the first channel text box, or 1 if no
                    // channel is open.
                    var zoom = Enumerable.Any<BufferedRichTextBox>(MainForm.channelRichTextBoxes.Values) ? Enumerable.First<BufferedRichTextBox>(MainForm.channelRichTextBoxes.Values).ZoomFactor : 1f;
                    var chatForm = new privado(context.CleanNick, MainForm.irc, MainForm, zoom, true);
                    // Closing the window removes its entry under the same lock, so the dictionary
                    // does not keep a disposed form.
                    chatForm.FormClosed += new FormClosedEventHandler(context.OnChatFormClosed);
                    chatForm.Show();
                    // Unlike the action path, the first message is not added to the new window
                    // here. It is left in newmsg with ismsg set.
                    MainForm.newmsg = message;
                    MainForm.ismsg = true;
                    MainForm.privateChatForms[context.CleanNick] = chatForm;
                    chatForm.Refresh();

                    // When the user is busy, the new window goes behind the others. If the user is
                    // typing in the current channel tab, focus goes back to that tab's box.
                    if (!busyElsewhere && !channelTyping)
                    {
                        chatForm.BringToFront();
                        chatForm.txtSendMessage.Focus();
                    }
                    else
                    {
                        chatForm.SendToBack();

                        if (channelTyping)
                        {
                            MainForm.channelTextBoxes[MainForm.TabControl1.SelectedTab.Text].Focus();
                        }
                    }

                    // This is set only when a new window is opened; messages for an open window
                    // return earlier.
                    MainForm.getQuery = true;
                }
            }
        }

        internal sealed class PrivateMessageClosure
        {
            public string Nick;

            public string CleanNick;

            public Form1.QueryMessageClosure Parent;

            /// <summary>
            /// MainForm copies Nick and CleanNick but not Parent, which must be set before the
            /// close handler runs.
            /// </summary>
            public PrivateMessageClosure(PrivateMessageClosure source)
            {
                if (source != null)
                {
                    Nick = source.Nick;
                    CleanNick = source.CleanNick;
                }
            }

            internal bool HasPrefix(char prefix)
            {
                return Nick.StartsWith(Conversions.ToString(prefix));
            }

            internal void OnChatFormClosed(object sender, FormClosedEventArgs e)
            {
                lock (Parent.MainForm.privateChatForms)
                {
                    Parent.MainForm.privateChatForms.Remove(CleanNick);
                }
            }
        }

        internal sealed class CloseFormClosure
        {
            public Form Window;

            public CloseFormClosure(CloseFormClosure source)
            {
                if (source != null)
                {
                    Window = source.Window;
                }
            }

            internal void Close()
            {
                Window.Close();
            }
        }

        internal sealed partial class RawMessageClosure
        {
            public Meebey.SmartIrc4net.IrcEventArgs Args;

            public Form1 MainForm;

            public RawMessageClosure(RawMessageClosure source)
            {
                if (source != null)
                {
                    Args = source.Args;
                }
            }
        }
    }
}
