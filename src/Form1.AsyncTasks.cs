/*
 * Runs the form's timed IRC work as async methods that space their commands out with Task.Delay.
 * It refreshes channel levels, auto-joins saved channels, joins a channel clicked in the status
 * text, and drains the WHOIS queue one target per call. It also deops and bans selected nicks in
 * batches. These methods share form fields such as isConnected, joinBancanal, getingModes,
 * whoisQueue and usershosts with the rest of the class. Each Operativo_Tick batch waits on
 * whoisCompletionSource, which nothing in these methods completes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        private async Task UpdateChannelLevels()
        {
            // One second passes before the first check. CheckLvl is then called for each joined
            // channel in order.
            await Task.Delay(1000);
            int channelIndex = 0;
            foreach (string channel in irc.JoinedChannels)
            {
                CheckLvl(channel);
                // Channels at indices 0 to 8 are spaced 300 ms apart and later ones 600 ms. Twelve
                // channels take 9×300 + 3×600 = 4500 ms after the first second.
                if (channelIndex < 9)
                {
                    await Task.Delay(300);
                }
                else
                {
                    await Task.Delay(600);
                }
                channelIndex = checked(channelIndex + 1);
            }
        }

        private async void UpdateWindowTitle()
        {
            // There is no await here, so the method runs synchronously, and any exception is
            // swallowed so a caption refresh never fails its caller.
            try
            {
                if (isConnected)
                {
                    Inetdown = false;
                    string text = GetActiveChannel();
                    int userCountInActiveListBox = GetUserCountInActiveListBox();
                    string cleanTopicForActiveChannel = GetCleanTopicForActiveChannel();
                    if (!string.IsNullOrEmpty(cleanTopicForActiveChannel))
                    {
                        cleanTopicForActiveChannel = "- " + cleanTopicForActiveChannel;
                    }
                    else
                    {
                        cleanTopicForActiveChannel = string.Empty;
                    }
                    // With no active channel, or an active name containing "Estado", the count
                    // becomes the tab count minus one (5 tabs give 4). The topic slot then shows
                    // how many privado forms are open.
                    if (string.IsNullOrEmpty(text) || text.Contains("Estado"))
                    {
                        text = "Ningún canal activo";
                        userCountInActiveListBox = checked(TabControl1.TabPages.Count - 1);
                        int value = Enumerable.Count(Enumerable.Cast<Form>(Application.OpenForms), (Form f) => f is privado);
                        cleanTopicForActiveChannel = "| Privados [" + Conversions.ToString(value) + "]";
                    }
                    // For example: "<appname> Nick: nick │ Canal: #canal [12] - topic".
                    Text = string.Format("{0} Nick: {1} │ Canal: {2} [{3}] {4}", appname, nick, text, userCountInActiveListBox, cleanTopicForActiveChannel);
                }
            }
            catch (Exception)
            {
            }
        }

        private async void HandleMouseUp(object sender, MouseEventArgs e)
        {
            if (!isConnected)
            {
                return;
            }
            int index = StatusTextBox.GetCharIndexFromPosition(e.Location);
            // The word under the mouse is taken using "#" and only used if IsCursorOnChan confirms
            // the position.
            string chan = GetWordAtPosition(index, "#", StatusTextBox);
            if (IsCursorOnChan(index, StatusTextBox))
            {
                if (string.IsNullOrWhiteSpace(chan))
                {
                    return;
                }
                // A bare "#" is kept as is. Otherwise a missing prefix is added, so "canal"
                // becomes "#canal".
                if (Operators.CompareString(chan.Trim().ToLower(), "#", true) == 0)
                {
                    chan = "#";
                }
                else if (!chan.StartsWith("#"))
                {
                    chan = "#" + chan;
                }
                // Only one trailing period or colon is removed, so "#canal." becomes "#canal".
                if (chan.EndsWith(".") || chan.EndsWith(":"))
                {
                    chan = chan.Substring(0, checked(chan.Length - 1));
                }
                // Both flags are set before MODE is sent, so they are already in place when its
                // reply arrives. The 200 ms pause keeps MODE ahead of JOIN.
                joinBancanal = chan;
                getingModes = true;
                irc.WriteLine("MODE " + chan);
                await Task.Delay(200);
                irc.WriteLine("JOIN " + chan);
                // The match ignores case. If no tab exists yet for the channel, the default pair
                // has a null Value and nothing is selected.
                KeyValuePair<string, TabPage> keyValuePair = Enumerable.FirstOrDefault(channelTabs, (KeyValuePair<string, TabPage> kvp) => string.Equals(kvp.Key, chan, StringComparison.OrdinalIgnoreCase));
                if (keyValuePair.Value != null)
                {
                    TabControl1.SelectedTab = keyValuePair.Value;
                }
                // A background thread does not keep the process alive on exit.
                Thread thread = new Thread(ClearGetingModesAfterChannelClick);
                thread.IsBackground = true;
                thread.Start();
            }
            // Runs on every mouse-up while connected, whether or not a channel was clicked.
            StatusTextBox.Refresh();
            ActiveControl = null;
        }

        private async void AutoJoinChannels()
        {
            string channels = Mini_CalreRel.My.MySettingsProperty.Settings.Channels;
            // Runs only when isRejoin is set. The flag is cleared before the loop, so a second
            // call during the joins returns at once.
            if (string.IsNullOrEmpty(channels) || !isRejoin)
            {
                return;
            }
            string[] array = channels.Split(new char[1] { ',' });
            isRejoin = false;
            int i = 0;
            while (i < array.Length)
            {
                string text = array[i].Trim();
                // Blank entries and channels that already have a list box (keys are lowercase) are
                // skipped. "#a, ,#B" tries "#a" and "#B".
                if (!string.IsNullOrEmpty(text) && !channelListBoxes.ContainsKey(text.ToLower()))
                {
                    try
                    {
                        joinBancanal = text;
                        currentChannel = text;
                        getingModes = true;
                        irc.WriteLine("MODE " + text);
                        await Task.Delay(200);
                        irc.RfcJoin(text);
                        await Task.Delay(400);
                    }
                    catch (Exception)
                    {
                        // A failure is logged for that channel and the loop moves on to the next
                        // entry.
                        AppendText(StatusTextBox, string.Format("{0:HH:mm} - ✘ Error al unirse a {1}", DateTime.Now, text) + '\r' + '\n', Color.Crimson, false, null, false, TabControl1, false);
                    }
                }
                checked { i++; }
            }
        }

        /// <summary>
        /// Each call handles one target. With an empty queue it only clears isProcessingWhois, so
        /// further targets need further calls.
        /// </summary>
        private async void ProcessWhoisQueue()
        {
            if (whoisQueue.Count == 0)
            {
                isProcessingWhois = false;
                return;
            }
            isProcessingWhois = true;
            string target = whoisQueue.Dequeue();
            // Fields that collect reply data are reset before the new target's requests go out.
            Channels = "";
            isReg = "";
            timeoutput = "";
            tiempo = "";
            isNickInfo = true;
            try
            {
                // When one or two targets remain after dequeuing, an extra 750 ms wait comes
                // first.
                if (whoisQueue.Count == 2 || whoisQueue.Count == 1)
                {
                    await Task.Delay(750);
                }
                // WHOWAS, WHOIS and WHO go out 400 ms and 400 ms apart, followed by a final 600 ms
                // pause.
                irc.RfcWhowas(target, target);
                await Task.Delay(400);
                irc.RfcWhois(target, target);
                await Task.Delay(400);
                irc.RfcWho(target);
                await Task.Delay(600);
            }
            catch (Exception)
            {
                string time = DateTime.Now.ToString("HH:mm");
                AppendText(StatusTextBox, "\r\n" + time + " - ⚠\uFE0F Error al procesar WHOIS sobre " + target + "\r\n", Color.Crimson, false, null, false, TabControl1, false);
            }
        }

        private async void Operativo_Tick(object sender, EventArgs e)
        {
            string channel = GetActiveChannel();
            ListBox lb = channelListBoxes[channel];
            // Selected nicks are passed through NickWithoutPrefix before they are used in
            // commands.
            List<string> list = Enumerable.ToList(Enumerable.Select<string, string>(Enumerable.Cast<string>(lb.SelectedItems), NickWithoutPrefix));
            // usershosts is cleared once for the whole run, not per batch. bannedHosts therefore
            // keeps later batches from banning a host twice.
            usershosts.Clear();
            HashSet<string> bannedHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int lastIndex = checked(list.Count - 1);
            int step = maxOps;
            // Batches are maxOps users wide. For example, 7 selected users with maxOps 3 give
            // batches starting at 0, 3 and 6, of sizes 3, 3 and 1. An empty selection makes lastIndex
            // -1, so no batch runs.
            for (int batchStart = 0; batchStart <= lastIndex; batchStart = checked(batchStart + step))
            {
                List<string> usersToProcess = Enumerable.ToList(Enumerable.Take(Enumerable.Skip<string>(list, batchStart), maxOps));
                // whoisBatchCounter is set to this batch's size, which is below maxOps only for
                // the last batch.
                whoisBatchCounter = usersToProcess.Count;
                whoisCompletionSource = new TaskCompletionSource<bool>();
                foreach (string current in usersToProcess)
                {
                    irc.RfcUserhost(current);
                    await Task.Delay(20);
                }
                // The batch stays suspended until whoisCompletionSource is completed.
                await whoisCompletionSource.Task;
                rawResponse = true;
                IEnumerable<string> selectedItems = Enumerable.Cast<string>(lb.SelectedItems);
                // When any selected item starts with "@", every nick in the batch gets -o. Three
                // nicks give " -ooo a b c".
                if (Enumerable.Any(selectedItems, (string x) => x.StartsWith("@")))
                {
                    string deopModes = " -" + new string('o', usersToProcess.Count) + ' ';
                    string deopNicks = string.Join(" ", usersToProcess);
                    irc.RfcMode(channel, deopModes + deopNicks);
                    await Task.Delay(50);
                }
                // Only hosts not banned earlier in this run are kept. Two new hosts give " +bb h1
                // h2".
                List<string> hosts = Enumerable.ToList(Enumerable.Distinct(Enumerable.Where(usershosts, (string h) => !bannedHosts.Contains(h))));
                if (Enumerable.Any(hosts))
                {
                    foreach (string host in hosts)
                    {
                        bannedHosts.Add(host);
                    }
                    string banModes = " +" + new string('b', hosts.Count) + ' ';
                    string banMasks = string.Join(" ", hosts);
                    irc.RfcMode(channel, banModes + banMasks);
                    await Task.Delay(50);
                }
            }
        }
    }
}
