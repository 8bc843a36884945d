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
        internal sealed partial class ar
        {
            internal void ox()
            {
                if (Enumerable.FirstOrDefault<listchan>(Enumerable.OfType<listchan>(Application.OpenForms)) == null)
                {
                    (new listchan()).Show();
                }
                var topic = ow.os.ListInfo.Topic;
                var cleanTopic = "";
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
                if (!string.Equals(ow.os.ListInfo.Channel, "*", StringComparison.OrdinalIgnoreCase))
                {
                    var channel = string.Equals(ow.os.ListInfo.Channel, "#espaÃ±a", StringComparison.OrdinalIgnoreCase) ? "#españa" : ow.os.ListInfo.Channel;
                    var item = new ListViewItem(channel);
                    item.SubItems.Add(ow.os.ListInfo.UserCount.ToString());
                    item.SubItems.Add(ow.ot.EliminarCaracteres(cleanTopic));
                    ov.Add(item);
                }
            }

            internal void oy()
            {
                if (ov.Any())
                {
                    var listForm = Enumerable.FirstOrDefault<listchan>(Enumerable.OfType<listchan>(Application.OpenForms));

                    if (listForm != null)
                    {
                        listForm.ListView1.BeginUpdate();
                        listForm.ListView1.Items.AddRange(ov.ToArray());
                        listForm.ListView1.EndUpdate();
                    }
                }
            }
        }

        internal sealed class at
        {
            public Meebey.SmartIrc4net.ActionEventArgs oz;

            public Form1 pa;

            internal void pb()
            {
                var context = new PrivateActionClosure();
                context.Parent = this;
                context.Nick = oz.Data.Nick;
                var time = System.DateTime.Now.ToString("HH:mm");
                var message = oz.Data.Message;
                context.CleanNick = Enumerable.Any<char>("@+%", context.HasPrefix) ? context.Nick.Substring(1) : context.Nick;
                bool busyElsewhere = Enumerable.Any<privado>(pa.privateChatForms.Values, (Func<privado, bool>)(frm => !string.IsNullOrWhiteSpace(frm.txtSendMessage.Text))) || Mini_CalreRel.My.MyProject.Forms.m_frmpass != null && !Mini_CalreRel.My.MyProject.Forms.frmpass.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmpass.Visible || (Mini_CalreRel.My.MyProject.Forms.m_frmchan != null && !Mini_CalreRel.My.MyProject.Forms.frmchan.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmchan.Visible);
                bool channelTyping = pa.TabControl1.SelectedTab != null && pa.channelTextBoxes.ContainsKey(pa.TabControl1.SelectedTab.Text) && !string.IsNullOrWhiteSpace(pa.channelTextBoxes[pa.TabControl1.SelectedTab.Text].Text);
                lock (pa.privateChatForms)
                {
                    if (pa.IgnoreLists.ContainsKey(Conversions.ToString(pa.network)) && pa.IgnoreLists[Conversions.ToString(pa.network)].Contains(context.Nick) || new[] { "CHaN", "NiCK" }.Contains(context.CleanNick))
                    {
                        return;
                    }

                    privado existing;

                    if (pa.privateChatForms.TryGetValue(context.CleanNick, out existing) && pa.privateChatForms[context.CleanNick] != null && !pa.privateChatForms[context.CleanNick].IsDisposed)
                    {
                        pa.privateChatForms[context.CleanNick].AddMessage(message);

                        if (busyElsewhere || channelTyping)
                        {
                            return;
                        }

                        pa.privateChatForms[context.CleanNick].BringToFront();
                        pa.privateChatForms[context.CleanNick].txtSendMessage.Focus();
                        return;
                    }

                    pa.privateChatForms.Remove(context.CleanNick);
                    var zoom = Enumerable.Any<BufferedRichTextBox>(pa.channelRichTextBoxes.Values) ? Enumerable.First<BufferedRichTextBox>(pa.channelRichTextBoxes.Values).ZoomFactor : 1f;
                    var chatForm = new privado(context.CleanNick, pa.irc, pa, zoom, true);
                    chatForm.FormClosed += new FormClosedEventHandler(context.OnChatFormClosed);
                    chatForm.Show();
                    chatForm.AddMessage(message);
                    pa.privateChatForms[context.CleanNick] = chatForm;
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
                            pa.channelTextBoxes[pa.TabControl1.SelectedTab.Text].Focus();
                        }
                    }

                    pa.AppendText(pa.StatusTextBox, "\r\n" + time + " - ⚙\uFE0F Has recibido una acción en privado de ", Color.Black, false, null, false, pa.TabControl1, false);
                    pa.AppendText(pa.StatusTextBox, context.CleanNick + "\r\n", Color.Black, true, null, false, pa.TabControl1, false);
                }
            }
        }

        internal sealed class PrivateActionClosure
        {
            public string Nick;

            public string CleanNick;

            public Form1.at Parent;

            internal bool HasPrefix(char prefix)
            {
                return Nick.StartsWith(Conversions.ToString(prefix));
            }

            internal void OnChatFormClosed(object sender, FormClosedEventArgs e)
            {
                lock (Parent.pa.privateChatForms)
                {
                    Parent.pa.privateChatForms.Remove(CleanNick);
                }
            }
        }

        internal sealed class av
        {
            public object ph;

            public Meebey.SmartIrc4net.OpEventArgs pi;

            public Form1 pj;

            public av(av source)
            {
                if (source != null)
                {
                    ph = source.ph;
                    pi = source.pi;
                }
            }

            internal void pk()
            {
                pj.OnOp(RuntimeHelpers.GetObjectValue(ph), pi);
            }
        }

        internal sealed class aw
        {
            public object pl;

            public Meebey.SmartIrc4net.DeopEventArgs pm;

            public Form1 pn;

            public aw(aw source)
            {
                if (source != null)
                {
                    pl = source.pl;
                    pm = source.pm;
                }
            }

            internal void po()
            {
                pn.OnDEOp(RuntimeHelpers.GetObjectValue(pl), pm);
            }
        }

        internal sealed class ax
        {
            public object pp;

            public Meebey.SmartIrc4net.VoiceEventArgs pq;

            public Form1 pr;

            public ax(ax source)
            {
                if (source != null)
                {
                    pp = source.pp;
                    pq = source.pq;
                }
            }

            internal void ps()
            {
                pr.OnVoice(RuntimeHelpers.GetObjectValue(pp), pq);
            }
        }

        internal sealed class ay
        {
            public object pt;

            public Meebey.SmartIrc4net.DevoiceEventArgs pu;

            public Form1 pv;

            public ay(ay source)
            {
                if (source != null)
                {
                    pt = source.pt;
                    pu = source.pu;
                }
            }

            internal void pw()
            {
                pv.OnDEVoice(RuntimeHelpers.GetObjectValue(pt), pu);
            }
        }

        internal sealed class az
        {
            public string px;

            public az(az source)
            {
                if (source != null)
                {
                    px = source.px;
                }
            }

            internal bool py(string key)
            {
                return string.Equals(key, px, StringComparison.OrdinalIgnoreCase);
            }
        }

        internal sealed class ba
        {
            public Meebey.SmartIrc4net.IrcEventArgs pz;

            public Form1 qa;

            public ba(ba source)
            {
                if (source != null)
                {
                    pz = source.pz;
                }
            }

            internal void qb()
            {
                var context = new PrivateMessageClosure(null);
                context.Parent = this;
                context.Nick = pz.Data.Nick;
                var message = pz.Data.Message;
                context.CleanNick = Enumerable.Any<char>("@+%", context.HasPrefix) ? context.Nick.Substring(1) : context.Nick;
                bool busyElsewhere = Enumerable.Any<privado>(qa.privateChatForms.Values, (Func<privado, bool>)(frm => !string.IsNullOrWhiteSpace(frm.txtSendMessage.Text))) || Mini_CalreRel.My.MyProject.Forms.m_frmpass != null && !Mini_CalreRel.My.MyProject.Forms.frmpass.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmpass.Visible || (Mini_CalreRel.My.MyProject.Forms.m_frmchan != null && !Mini_CalreRel.My.MyProject.Forms.frmchan.IsDisposed && Mini_CalreRel.My.MyProject.Forms.frmchan.Visible);
                bool channelTyping = qa.TabControl1.SelectedTab != null && qa.channelTextBoxes.ContainsKey(qa.TabControl1.SelectedTab.Text) && !string.IsNullOrWhiteSpace(qa.channelTextBoxes[qa.TabControl1.SelectedTab.Text].Text);
                lock (qa.privateChatForms)
                {
                    if (qa.IgnoreLists.ContainsKey(Conversions.ToString(qa.network)) && qa.IgnoreLists[Conversions.ToString(qa.network)].Contains(context.Nick) || new[] { "CHaN", "NiCK", "MeMO", "CReG" }.Contains(context.CleanNick))
                    {
                        return;
                    }

                    privado existing;

                    if (qa.privateChatForms.TryGetValue(context.CleanNick, out existing) && qa.privateChatForms[context.CleanNick] != null && !qa.privateChatForms[context.CleanNick].IsDisposed)
                    {
                        qa.privateChatForms[context.CleanNick].AddMessage(message);

                        if (busyElsewhere || channelTyping)
                        {
                            return;
                        }

                        qa.privateChatForms[context.CleanNick].BringToFront();
                        qa.privateChatForms[context.CleanNick].txtSendMessage.Focus();
                        return;
                    }

                    qa.privateChatForms.Remove(context.CleanNick);
                    var zoom = Enumerable.Any<BufferedRichTextBox>(qa.channelRichTextBoxes.Values) ? Enumerable.First<BufferedRichTextBox>(qa.channelRichTextBoxes.Values).ZoomFactor : 1f;
                    var chatForm = new privado(context.CleanNick, qa.irc, qa, zoom, true);
                    chatForm.FormClosed += new FormClosedEventHandler(context.OnChatFormClosed);
                    chatForm.Show();
                    qa.newmsg = message;
                    qa.ismsg = true;
                    qa.privateChatForms[context.CleanNick] = chatForm;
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
                            qa.channelTextBoxes[qa.TabControl1.SelectedTab.Text].Focus();
                        }
                    }

                    qa.getQuery = true;
                }
            }
        }

        internal sealed class PrivateMessageClosure
        {
            public string Nick;

            public string CleanNick;

            public Form1.ba Parent;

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
                lock (Parent.qa.privateChatForms)
                {
                    Parent.qa.privateChatForms.Remove(CleanNick);
                }
            }
        }

        internal sealed class bc
        {
            public Form qh;

            public bc(bc source)
            {
                if (source != null)
                {
                    qh = source.qh;
                }
            }

            internal void qi()
            {
                qh.Close();
            }
        }

        internal sealed partial class bd
        {
            public Meebey.SmartIrc4net.IrcEventArgs qj;

            public Form1 qk;

            public bd(bd source)
            {
                if (source != null)
                {
                    qj = source.qj;
                }
            }
        }
    }
}
