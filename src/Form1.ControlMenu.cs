/*
 * Event handlers for the channel user-list menu that give or take op and voice, and kick, the
 * users selected in the active channel's list box. Each handler finds the active channel, reads
 * its selected entries and sends IRC commands through the shared irc client, awaiting a short
 * delay between sends. Op, deop, voice and devoice work the same way. When channelImAccs is set
 * for the channel and fewer than four users are selected, one command per user goes by private
 * message to CHaN. Otherwise the nicks are batched into MODE lines of up to maxOps each.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Net.Http;
using Meebey.SmartIrc4net;
    
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        public async void DarOpSeleccionados(object sender, System.EventArgs e)
        {
            // rawResponse is a shared field, and every handler here sets it before sending
            // anything.
            rawResponse = true;
            string channel = GetActiveChannel();
            var channelListBox = channelListBoxes[channel];
            int selectedCount = channelListBox.SelectedItems.Count;
            // Each selected entry goes through the op formatter first, so both paths below send
            // the formatted names.
            var selectedUsers = channelListBox.SelectedItems.Cast<string>().Select(FormatNickForOp).ToList();

            // channelListBoxes is keyed by the channel name as returned, but channelImAccs by its
            // lowercase form. selectedCount counts list selections, so three selections go one by
            // one and four or more are batched.
            if (channelImAccs[channel.ToLower()] && selectedCount < 4)
            {
                foreach (var user in selectedUsers)
                {
                    // Only this per-user path skips names that still begin with "@" after
                    // formatting. The batched path sends every name.
                    if (user.StartsWith("@")) continue;
                    irc.SendMessage(SendType.Message, "CHaN", $"OP {channel} {user}");
                    await Task.Delay(50);
                }
            }
            else
            {
                // Sacamos los usuarios en grupos de 6
                for (int i = 0, loopTo = selectedUsers.Count - 1; i <= loopTo; i += maxOps)
                {
                    // Example: with maxOps at 6 and 14 users, i takes 0, 6 and 12. That gives
                    // chunks of 6, 6 and 2, and mode strings " +oooooo " twice, then " +oo ". An
                    // empty selection runs no iteration.
                    var chunk = selectedUsers.Skip(i).Take(maxOps).ToList();
                    // One mode letter per nick in the chunk, so each letter pairs with the nick in
                    // the same position after it.
                    string modeSymbol = " +" + new string('o', chunk.Count) + " ";
                    string nicks = string.Join(" ", chunk);
                    irc.RfcMode(channel, modeSymbol + nicks);
                    await Task.Delay(50);
                }
            }
        }

        public async void QuitarOpSeleccionados(object sender, System.EventArgs e)
        {
            rawResponse = true;
            string channel = GetActiveChannel();
            var channelListBox = channelListBoxes[channel];
            int selectedCount = channelListBox.SelectedItems.Count;
            var selectedUsers = channelListBox.SelectedItems.Cast<string>().Select(FormatNickForDeop).ToList();

            if (channelImAccs[channel.ToLower()] && selectedCount < 4)
            {
                foreach (var user in selectedUsers)
                {
                    // Unlike the op path, no name is skipped here before sending DEOP.
                    irc.SendMessage(SendType.Message, "CHaN", $"DEOP {channel} {user}");
                    await Task.Delay(50);
                }
            }
            else
            {
                // Sacamos los usuarios en grupos de 6
                for (int i = 0, loopTo1 = selectedUsers.Count - 1; i <= loopTo1; i += maxOps)
                {
                    var chunk = selectedUsers.Skip(i).Take(maxOps).ToList();
                    // Same chunking as the op path, but with a minus sign so the server removes op
                    // from each nick.
                    string modeSymbol = " -" + new string('o', chunk.Count) + " ";
                    string nicks = string.Join(" ", chunk);
                    irc.RfcMode(channel, modeSymbol + nicks);
                    await Task.Delay(50);
                }
            }
        }

        public async void DarVozSeleccionados(object sender, System.EventArgs e)
        {
            rawResponse = true;
            string channel = GetActiveChannel();
            var channelListBox = channelListBoxes[channel];
            int selectedCount = channelListBox.SelectedItems.Count;
            var selectedUsers = channelListBox.SelectedItems.Cast<string>().Select(FormatNickForVoice).ToList();

            if (channelImAccs[channel.ToLower()] && selectedCount < 4)
            {
                foreach (var user in selectedUsers)
                {
                    irc.SendMessage(SendType.Message, "CHaN", $"VOICE {channel} {user}");
                    await Task.Delay(50);
                }
            }
            else
            {
                // Same batching as op, but with 'v' letters, so each chunk becomes one voice MODE
                // line.
                for (int i = 0, loopTo2 = selectedUsers.Count - 1; i <= loopTo2; i += maxOps)
                    {
                        var chunk = selectedUsers.Skip(i).Take(maxOps).ToList();
                        string modeSymbol = " +" + new string('v', chunk.Count) + " ";    // tantos 'v' como usuarios haya
                        string nicks = string.Join(" ", chunk);               // nicks separados por espacio
                        irc.RfcMode(channel, modeSymbol + nicks);                                  // envía el comando
                        await Task.Delay(50);
                    }
            }
        }

        public async void ExpulsarSeleccionados(object sender, System.EventArgs e)
        {
            ListBox channelListBox;
            rawResponse = true;
            string channel = GetActiveChannel();
            channelListBox = channelListBoxes[channel];
            // Nothing is sent when no entry is selected, because SelectedIndex is -1 then.
            if (channelListBox.SelectedIndex != -1)
            {
                foreach (string usuario in channelListBox.SelectedItems)
                {
                    irc.RfcKick(channel, usuario.TrimStart('+', '%', '@'), "\u0002Mini-CalreRel[2.5]\u0002 • [Expulsado por \u0002" + nick + "\u0002]");
                    // Kicks are spaced 30 ms apart, shorter than the 50 ms used between op and
                    // voice commands.
                    await Task.Delay(30);
                }
            }
        }

        public async void QuitarVozSeleccionados(object sender, System.EventArgs e)
        {
            rawResponse = true;
            string channel = GetActiveChannel();
            var channelListBox = channelListBoxes[channel];
            int selectedCount = channelListBox.SelectedItems.Count;
            var selectedUsers = channelListBox.SelectedItems.Cast<string>().Select(FormatNickForDevoice).ToList();

            if (channelImAccs[channel.ToLower()] && selectedCount < 4)
            {
                foreach (var user in selectedUsers)
                {
                    // DEVOICE is sent per user without skipping any name, as in the deop path.
                    irc.SendMessage(SendType.Message, "CHaN", "DEVOICE " + channel + " " + user);
                    await Task.Delay(50);
                }
            }
            else
            {
                for (int i = 0, loopTo4 = selectedUsers.Count - 1; i <= loopTo4; i += maxOps)
                    // Agarramos solo la porción que tenemos que DEVOZ
                    {
                        // Each pass takes the next maxOps nicks, or fewer on the last pass.
                        var chunk = selectedUsers.Skip(i).Take(maxOps).ToList();
                        string modeSymbol = " -" + new string('v', chunk.Count) + " ";    // tantos 'v' como usuarios haya
                        string nicks = string.Join(" ", chunk);               // nicks separados por espacio
                        irc.RfcMode(channel, modeSymbol + nicks);                                  // envía el comando
                        await Task.Delay(50);
                    }
            }
        }
    }
}
