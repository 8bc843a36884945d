using System.Runtime.CompilerServices;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1
    {
        /// <summary>
        /// Every raw line from the server, on the UI thread (OnRawMessage invokes it). The work is
        /// done by the state machine RawMessageClosure.RawMessageStateMachine
        /// (Form1.RawReplies.cs), which this starts for the line.
        /// </summary>
        private void OnRawMessageInvoke(object sender, IrcEventArgs e)
        {
            new RawMessageClosure(null) { Args = e, MainForm = this }.Start();
        }

        internal delegate void UiCallback();

        internal sealed partial class RawMessageClosure
        {
            internal void Start()
            {
                RawMessageStateMachine stateMachine = default;
                stateMachine.Closure = this;
                stateMachine.Builder = AsyncTaskMethodBuilder.Create();
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
            }

            private partial struct RawMessageStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder Builder;
                public RawMessageClosure Closure;

                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }
        }

        /// <summary>
        /// The USERHOST reply for the nick a /query asked about (Form1.RawReplies.cs): opens its private window.
        /// </summary>
        internal sealed class UserhostReplyClosure
        {
            public string Nick;
            public RawMessageClosure Parent;

            public UserhostReplyClosure(UserhostReplyClosure other)
            {
                if (other != null)
                {
                    Nick = other.Nick;
                    Parent = other.Parent;
                }
            }

            internal void OpenQuery()
            {
                Parent.MainForm.OpenQuery(Nick);
            }
        }
    }
}
