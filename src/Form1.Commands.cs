using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1 : Form
    {
        // Typed "/..." commands from a channel input (SendMessagePart) and from the Estado input
        // line all go through the command parser.
        private void SendCommand(string command)
        {
            ProcessInput(command);
        }

        // Enter in the Estado input line sends its text to the command parser.
        private void TextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                string message = TextBox1.Text.Trim();
                if (!string.IsNullOrEmpty(message))
                {
                    SendCommand(message);
                    TextBox1.Clear();
                }
            }
        }

        // Same right-click menu handling as the channel inputs (Copiar, Cortar, Eliminar).
        private void TextBox1_MouseDown(object sender, MouseEventArgs e)
        {
            InputTextBox_MouseDown(sender, e);
        }

        // Thread body started after "/j": clears getingModes 10 s later.
        private void ClearGetingModesAfterJoin()
        {
            TerminarGetingModes1();
        }

        // Thread body started after a double-clicked channel join: clears getingModes 10 s later.
        private void ClearGetingModesAfterChannelClick()
        {
            TerminarGetingModes2();
        }

        // Started after the chatzona verification is done.
        private void JoinFirstChannelAfterVerification()
        {
            UnirPrimerCanal1();
        }

        // Started once the connection is complete.
        private void JoinFirstChannelAfterConnect()
        {
            UnirPrimerCanal2();
        }

        // Selector for the selected nick list items: the nick without its prefix.
        private string NickWithoutPrefix(string n)
        {
            return LimpiarNick1(n);
        }
    }
}
