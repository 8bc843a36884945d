using System;

namespace Mini_CalreRel
{
    /// <summary>
    /// One line of a private conversation, as kept per nick in Form1.PrivateHistories.
    /// </summary>
    public class PrivateMessage
    {
        public string Nick;
        public string Message;
        public DateTime Time;
    }
}
