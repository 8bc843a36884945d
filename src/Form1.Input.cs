/*
 * Turns user actions in an IRC client form into IRC traffic: it invites users selected in the
 * active channel's list in timed batches, and parses typed input into local actions, service
 * messages or raw protocol lines sent through irc. The two paths share form state: /stopin sets
 * stopInvites, which the invite loop checks before each batch, and several commands set
 * rawResponse (some also start rawResponseTimer) so other handlers know a reply is expected. /join
 * sets getingModes, which a background thread clears later. RequestChannelLevels asks the CHaN
 * service for a channel's level list only when the user is registered and no levels are cached.
 */
using Meebey.SmartIrc4net;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Menu handler that sends INVITEs to the selected nicks in batches of four, with 4 s
        /// between single invites and 8 s between batches. The clicked item's Text is passed as the
        /// second argument of RfcInvite, which in SmartIrc4net is the channel parameter. Because it
        /// is async void, any exception after the first await is caught only by the outer try.
        /// </summary>
        private async void InviteSelectedUsers(object sender, EventArgs e)
        {
            try
            {
                string mode = ((ToolStripMenuItem)sender).Text;
                string activeChannel = GetActiveChannel();
                // The list box for the active channel; a failing lookup or cast ends in the outer
                // catch with the generic error message.
                BufferedListBox users = (BufferedListBox)channelListBoxes[activeChannel];
                if (users.SelectedItems.Count == 0)
                {
                    MessageBox.Show("No hay usuarios seleccionados para invitar.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    List<string> invitees = new List<string>();
                    bool containsOp = false;
                    foreach (object i in users.SelectedItems)
                    {
                        if (i != null)
                        {
                            string nick = i.ToString().Trim();
                            if (!string.IsNullOrWhiteSpace(nick))
                            {
                                // In IRC name lists '@' marks a channel operator and '%' a
                                // half-operator, so either prefix triggers the confirmation below.
                                if (nick.StartsWith("@") || nick.StartsWith("%"))
                                {
                                    containsOp = true;
                                }
                                // Stripping the mode prefixes makes "@Ana" and "Ana" the same
                                // nick, so the duplicate check below keeps one entry.
                                nick = nick.TrimStart(new char[]
                                {
                                    '@',
                                    '%',
                                    '+'
                                });
                                if (!invitees.Contains(nick))
                                {
                                    invitees.Add(nick);
                                }
                            }
                        }
                    }
                    if (containsOp)
                    {
                        DialogResult dialogResult = MessageBox.Show("Hay Operadores del canal seleccionados. ¿Deseas continuar?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dialogResult == DialogResult.No)
                        {
                            return;
                        }
                    }
                    // More than three invitees are refused unless Shift is held while the item is
                    // clicked. For example, five selected nicks without Shift send nothing; the
                    // status tab is shown instead.
                    if (invitees.Count > 3 && (Control.ModifierKeys & Keys.Shift) == Keys.None)
                    {
                        UpdateStatus(string.Format("{0}{1:HH:mm} - ⛔ Solo puedes invitar a un máximo de 3 usuarios por ciclo.", "\r\n", DateTime.Now));
                        TabControl1.SelectedIndex = 0;
                    }
                    else
                    {
                        // canInv is cleared before sending starts.
                        canInv = false;
                        UpdateStatus(string.Format("{0}{1:HH:mm} - Iniciando invitaciones a: {2}", "\r\n", DateTime.Now, string.Join(", ", invitees)));
                        int total = invitees.Count;
                        // The index steps by 4. With total = 10, batchStart takes 0, 4 and 8,
                        // giving batches of 4, 4 and 2 nicks.
                        for (int batchStart = 0; batchStart <= total - 1; batchStart = checked(batchStart + 4))
                        {
                            // The stop flag is read only at a batch boundary, so a batch already
                            // being sent always finishes. Resetting the flag keeps it from
                            // stopping the next run.
                            if (stopInvites)
                            {
                                UpdateStatus(string.Format("{0}{1:HH:mm} - 🚫 Invitaciones detenidas por el usuario.", "\r\n", DateTime.Now));
                                stopInvites = false;
                                break;
                            }
                            List<string> batch = invitees.Skip(batchStart).Take(4).ToList<string>();
                            using (List<string>.Enumerator enumerator2 = batch.GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    string nick2 = enumerator2.Current;
                                    try
                                    {
                                        // A failure for one nick is reported in crimson and the
                                        // loop moves on to the next nick.
                                        irc.RfcInvite(nick2, mode);
                                    }
                                    catch (Exception ex)
                                    {
                                        ProjectData.SetProjectError(ex);
                                        Exception ex2 = ex;
                                        AppendText(StatusTextBox, string.Format("{0}{1:HH:mm} - ⚠️ Error al invitar a {2}: {3} {4}", new object[]
                                        {
                                            "\r\n",
                                            DateTime.Now,
                                            nick2,
                                            ex2.Message,
                                            "\r\n"
                                        }), Color.Crimson, false, null, false, TabControl1, false);
                                        ProjectData.ClearProjectError();
                                    }
                                    // The 4 s wait follows every invite, including failed ones and
                                    // the last one in a batch.
                                    await Task.Delay(4000);
                                }
                            }
                            // The 8 s pause is skipped after the final batch. With total = 10: 0+4
                            // < 10 and 4+4 < 10 pause, 8+4 = 12 does not, so ten invites take
                            // about 10×4 + 2×8 = 56 s.
                            if (checked(batchStart + 4) < total)
                            {
                                Task task = Task.Delay(8000);
                                await task;
                            }
                        }
                    }
                }
            }
            catch (Exception ex3)
            {
                ProjectData.SetProjectError(ex3);
                Exception ex4 = ex3;
                AppendText(StatusTextBox, string.Format("{0}{1:HH:mm} - ⚠️ Error al enviar las invitaciones. {2}", "\r\n", DateTime.Now, "\r\n"), Color.Crimson, false, null, false, TabControl1, false);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Dispatches typed input by prefix on its lowercase form, so order matters: specific
        /// prefixes such as "/msg ipvirtual" must be tested before the catch-all "/" branch. Text
        /// not starting with "/" matches no branch here and is only added to history. As async
        /// void, exceptions are not returned to the caller.
        /// </summary>
        private async void ProcessInput(string input)
        {
            string activeChannel = GetActiveChannel();
            DateTime now = DateTime.Now;
            string timestamp = now.ToString("HH:mm");
            string lowerInput = input.ToLowerInvariant();
            // Branches that reject input clear this flag; branches that return early skip the
            // history step at the end.
            bool addToHistory = true;
            if (channelRichTextBoxes.ContainsKey(activeChannel))
            {
                RichTextBox richTextBox = channelRichTextBoxes[activeChannel];
                if (richTextBox != null)
                {
                    // The comparison is case-insensitive, and the input is lowercased anyway, so
                    // "/CLEAR" also matches.
                    if (Operators.CompareString(lowerInput, "/clear", true) == 0)
                    {
                        richTextBox.Clear();
                        addToHistory = false;
                        return;
                    }
                    // /clearall empties every channel's text box, not only the active one.
                    if (Operators.CompareString(lowerInput, "/clearall", true) == 0)
                    {
                        foreach (KeyValuePair<string, BufferedRichTextBox> entry in channelRichTextBoxes)
                        {
                            entry.Value.Clear();
                        }
                        addToHistory = false;
                        return;
                    }
                    // /me is handled here only when the active channel has a text box. The action
                    // is echoed locally, sent as a CTCP ACTION, and added to history directly
                    // because this branch returns before the end.
                    if (lowerInput.StartsWith("/me"))
                    {
                        // Substring(3) drops the "/me" prefix; "/me waves" gives "waves", and an
                        // empty remainder sends nothing.
                        string actionText = input.Substring(3).Trim();
                        if (string.IsNullOrWhiteSpace(actionText))
                        {
                            addToHistory = false;
                            return;
                        }
                        msgChan(nick, actionText, timestamp, Color.Maroon, Color.Maroon, Color.Black, richTextBox, selectedColor, true);
                        irc.SendMessage(SendType.Action, activeChannel, actionText);
                        AddToChannelHistory(activeChannel, input);
                        return;
                    }
                }
            }
            if (lowerInput.StartsWith("/amsg"))
            {
                // Substring(5) removes "/amsg"; the original input keeps the message's case.
                string message = input.Substring(5).Trim();
                if (string.IsNullOrWhiteSpace(message))
                {
                    addToHistory = false;
                }
                else
                {
                    List<string> joinedChannels = Enumerable.ToList<string>(Enumerable.Cast<string>(irc.JoinedChannels));
                    int groupSize = 5;
                    // Channels are grouped by index / 5. Twelve joined channels give groups for
                    // indices 0–4, 5–9 and 10–11, with a 500 ms wait after each group, including
                    // the last.
                    List<List<string>> groupedChannels = joinedChannels
                        .Select((ch, index) => new { Channel = ch, Index = index })
                        .GroupBy(x => x.Index / groupSize)
                        .Select(g => g.Select(x => x.Channel).ToList())
                        .ToList();
                    foreach (List<string> group in groupedChannels)
                    {
                        foreach (string channel in group)
                        {
                            // A channel with no text box is skipped entirely: nothing is echoed
                            // and nothing is sent to it.
                            if (channelRichTextBoxes.ContainsKey(channel))
                            {
                                msgChan(nick, message, timestamp, Color.Black, Color.Maroon, Color.Maroon, channelRichTextBoxes[channel], selectedColor, false);
                                irc.SendMessage(SendType.Message, channel, message);
                            }
                        }
                        await Task.Delay(500);
                    }
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - 💬 Has enviado el mensaje \"" + message + "\" a todos los canales activos.\r\n", Color.Black, false, null, false, TabControl1, false);
                    TabControl1.SelectedIndex = 0;
                }
            }
            else if (lowerInput.StartsWith("/stopin"))
            {
                // Only sets the flag. InviteSelectedUsers reads it before its next batch; if no
                // invite run is active, the flag stays set until a run begins.
                stopInvites = true;
            }
            else if (lowerInput.StartsWith("/j ") || lowerInput.StartsWith("/join "))
            {
                // Takes everything after the first space, strips leading '#', and keeps the first
                // word. "/join ##foo bar" gives "foo bar", then "foo", then "#foo".
                string chanName = input.Substring(checked(input.IndexOf(' ') + 1)).TrimStart(new char[]
                {
                    '#'
                }).Trim();
                chanName = Enumerable.FirstOrDefault<string>(chanName.Split(new char[]
                {
                    ' '
                }, StringSplitOptions.RemoveEmptyEntries));
                if (string.IsNullOrWhiteSpace(chanName))
                {
                    addToHistory = false;
                }
                else
                {
                    string fullChan = "#" + chanName;
                    // getingModes is raised before the MODE request. ClearGetingModesAfterJoin,
                    // started on a background thread below, is what clears it.
                    getingModes = true;
                    // The channel's MODE is requested first, then JOIN is sent after a 400 ms
                    // pause.
                    irc.WriteLine("MODE " + fullChan);
                    await Task.Delay(400);
                    irc.WriteLine("JOIN " + fullChan);
                    // Tab names are matched case-insensitively. When nothing matches,
                    // FirstOrDefault returns a default pair whose Value is null, so the tab
                    // selection is skipped.
                    KeyValuePair<string, TabPage> existingTab = Enumerable.FirstOrDefault<KeyValuePair<string, TabPage>>(channelTabs, (KeyValuePair<string, TabPage> kv) => string.Equals(kv.Key, fullChan, StringComparison.OrdinalIgnoreCase));
                    if (existingTab.Value != null)
                    {
                        TabControl1.SelectedTab = existingTab.Value;
                    }
                    Thread thread = new Thread(new ThreadStart(ClearGetingModesAfterJoin));
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            else if (lowerInput.StartsWith("/q ") || lowerInput.StartsWith("/query "))
            {
                // Only the first word after the command is used; "/q Ana hello" targets "Ana".
                string target = Enumerable.FirstOrDefault<string>(input.Substring(checked(input.IndexOf(' ') + 1)).Trim().Split(new char[]
                {
                    ' '
                }, StringSplitOptions.RemoveEmptyEntries));
                if (string.IsNullOrWhiteSpace(target))
                {
                    addToHistory = false;
                }
                else
                {
                    // The nick is stored lowercased before USERHOST is sent, so a later reply
                    // handler can compare it with the pending request.
                    pendingUserhostNick = target.ToLowerInvariant();
                    irc.RfcUserhost(target);
                }
            }
            else if (lowerInput.StartsWith("/msg ipvirtual"))
            {
                // Tokens are split on spaces: "/msg IPVirtual ACTIVATE x" gives index 2 =
                // "ACTIVATE" and index 3 = "x". Tokens after the fourth are ignored.
                string[] splitInput = input.Split(new char[]
                {
                    ' '
                }, StringSplitOptions.RemoveEmptyEntries);
                if (splitInput.Length >= 3)
                {
                    string action = splitInput[2].ToUpperInvariant();
                    string ip;
                    if (splitInput.Length >= 4)
                    {
                        ip = splitInput[3];
                    }
                    else
                    {
                        ip = string.Empty;
                    }
                    string virtualIp = ip;
                    string text = action;
                    // ACTIVATE and CHECK need an address and send "ACTION address". CANCEL is sent
                    // alone. Any other word is reported as unknown and left out of history.
                    if (!(Operators.CompareString(text, "ACTIVATE", true) == 0 || Operators.CompareString(text, "CHECK", true) == 0))
                    {
                        if (Operators.CompareString(text, "CANCEL", true) == 0)
                        {
                            irc.SendMessage(SendType.Message, "IPVirtual", "CANCEL");
                        }
                        else
                        {
                            AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Comando IPVirtual desconocido: " + action + "\r\n", Color.Crimson, false, null, false, TabControl1, false);
                            addToHistory = false;
                            return;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(virtualIp))
                        {
                            AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Falta la dirección IP virtual para el comando " + action + "\r\n", Color.Crimson, false, null, false, TabControl1, false);
                            addToHistory = false;
                            return;
                        }
                        irc.SendMessage(SendType.Message, "IPVirtual", string.Format("{0} {1}", action, virtualIp));
                    }
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ✔ Comando para IPVirtual enviado.\r\n", Color.Black, false, null, false, TabControl1, false);
                }
                else
                {
                    // Fewer than three tokens, for example "/msg IPVirtual" alone, is a syntax
                    // error and is left out of history.
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Sintaxis inválida para /msg IPVirtual. Usa ACTIVATE, CHECK o CANCEL.\r\n", Color.Crimson, false, null, false, TabControl1, false);
                    addToHistory = false;
                    return;
                }
            }
            else if (lowerInput.StartsWith("/msg nick"))
            {
                // Substring(9) is the length of "/msg nick", so the rest of the line is forwarded
                // to NiCK as typed.
                string cmd = input.Substring(9).Trim();
                if (!string.IsNullOrWhiteSpace(cmd))
                {
                    // rawResponse marks that a service reply is expected, and rawResponseTimer
                    // starts timing it. The CHaN, CReG and MeMO branches below do the same.
                    rawResponse = true;
                    rawResponseTimer.Start();
                    irc.SendMessage(SendType.Message, "NiCK", cmd);
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ✔ Comando para NiCK enviado.\r\n", Color.Black, false, null, false, TabControl1, false);
                }
                else
                {
                    // An empty command only reports an error; unlike the IPVirtual errors, the
                    // input is still added to history.
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Insuficientes parámetros para NiCK.\r\n", Color.Crimson, false, null, false, TabControl1, false);
                }
            }
            else if (lowerInput.StartsWith("/msg chan"))
            {
                string cmd2 = input.Substring(9).Trim();
                if (!string.IsNullOrWhiteSpace(cmd2))
                {
                    rawResponse = true;
                    rawResponseTimer.Start();
                    irc.SendMessage(SendType.Message, "CHaN", cmd2);
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ✔ Comando para CHaN enviado.\r\n", Color.Black, false, null, false, TabControl1, false);
                }
                else
                {
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Insuficientes parámetros para CHaN.\r\n", Color.Crimson, false, null, false, TabControl1, false);
                }
            }
            else if (lowerInput.StartsWith("/msg creg"))
            {
                string cmd3 = input.Substring(9).Trim();
                if (!string.IsNullOrWhiteSpace(cmd3))
                {
                    rawResponse = true;
                    rawResponseTimer.Start();
                    irc.SendMessage(SendType.Message, "CReG", cmd3);
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ✔ Comando para CReG enviado.\r\n", Color.Black, false, null, false, TabControl1, false);
                }
                else
                {
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Insuficientes parámetros para CReG.\r\n", Color.Crimson, false, null, false, TabControl1, false);
                }
            }
            else if (lowerInput.StartsWith("/msg memo"))
            {
                string cmd4 = input.Substring(9).Trim();
                if (!string.IsNullOrWhiteSpace(cmd4))
                {
                    rawResponse = true;
                    rawResponseTimer.Start();
                    irc.SendMessage(SendType.Message, "MeMO", cmd4);
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ✔ Comando para MeMO enviado.\r\n", Color.Black, false, null, false, TabControl1, false);
                }
                else
                {
                    AppendText(StatusTextBox, "\r\n" + timestamp + " - ⚠️ [ERROR] Insuficientes parámetros para MeMO.\r\n", Color.Crimson, false, null, false, TabControl1, false);
                }
            }
            else if (lowerInput.StartsWith("/ns"))
            {
                // /ns and /cs send a raw PRIVMSG to NickServ or ChanServ. They set rawResponse but
                // do not start rawResponseTimer, and empty text is silently ignored.
                string cmd5 = input.Substring(3).Trim();
                if (!string.IsNullOrWhiteSpace(cmd5))
                {
                    rawResponse = true;
                    irc.WriteLine("PRIVMSG NickServ :" + cmd5);
                }
            }
            else if (lowerInput.StartsWith("/cs"))
            {
                string cmd6 = input.Substring(3).Trim();
                if (!string.IsNullOrWhiteSpace(cmd6))
                {
                    rawResponse = true;
                    irc.WriteLine("PRIVMSG ChanServ :" + cmd6);
                }
            }
            else if (input.StartsWith("/"))
            {
                // Any other slash command is sent raw without the "/", so "/whois Ana" becomes
                // "whois Ana". LIST resets the list-tracking flags, PING clears rawResponse, and
                // every other command sets it.
                string cmd7 = input.Substring(1).Trim();
                if (!string.IsNullOrWhiteSpace(cmd7))
                {
                    if (cmd7.StartsWith("list", StringComparison.OrdinalIgnoreCase))
                    {
                        startlist = false;
                        receivedChannels = false;
                    }
                    else if (cmd7.StartsWith("ping", StringComparison.OrdinalIgnoreCase))
                    {
                        rawResponse = false;
                    }
                    else
                    {
                        rawResponse = true;
                    }
                    irc.WriteLine(cmd7);
                    UpdateStatus("\r\n" + timestamp + " - ✔ Comando enviado.");
                }
            }
            // Reached by every path that does not return early, including rejected input, which is
            // skipped here because its flag was cleared.
            if (addToHistory)
            {
                AddToChannelHistory(activeChannel, input);
            }
        }

        /// <summary>
        /// Sends "LEVELS channel LIST" to CHaN unless levels for the lowercased channel are already
        /// cached or the user is not registered (imReg). The 300 ms delay after sending means
        /// callers that await each request are spaced at least that far apart.
        /// </summary>
        private async Task RequestChannelLevels(string channel)
        {
            if (nivelAutoOPPorCanal.ContainsKey(channel.ToLower()) || !imReg)
            {
                return;
            }
            irc.SendMessage(SendType.Message, "CHaN", "LEVELS " + channel + " LIST");
            await Task.Delay(300);
        }
    }
}
