using System;
using System.Windows.Forms;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1
    {
        // Incoming private message, already on the UI thread: the closure QueryMessageClosure holds the logic
        // (ignored nicks and services skipped, open window reused or a new one opened).
        private void OnQueryMessageInvoke(object sender, IrcEventArgs e)
        {
            new QueryMessageClosure(null) { Args = e, MainForm = this }.Run();
        }

        // Creates the private window with the nick, or brings back the one already open.
        private void CreateAndShowPrivate(string nick)
        {
            OpenQuery(nick);
        }

        // Nick menu "Enviar Mensaje": a private window for each nick selected in the active
        // channel's list.
        private void EnviarMenssageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var usersBox = channelListBoxes[GetActiveChannel()];
            foreach (var item in usersBox.SelectedItems)
            {
                OpenQuery(item.ToString());
            }
        }
    }
}
