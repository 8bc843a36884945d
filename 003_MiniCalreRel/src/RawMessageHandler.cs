using System.Runtime.CompilerServices;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
    public partial class Form1
    {
        /// <summary>
        /// Every raw line from the server, on the UI thread (OnRawMessage invokes it). The work is
        /// done by the state machine bd.be (Form1.RawReplies.cs), which this starts for the line.
        /// </summary>
        private void OnRawMessageInvoke(object sender, IrcEventArgs e)
        {
            new bd(null) { qj = e, qk = this }.Start();
        }

        internal delegate void a();

        internal sealed partial class bd
        {
            internal void Start()
            {
                be stateMachine = default;
                stateMachine.qo = this;
                stateMachine.qn = AsyncTaskMethodBuilder.Create();
                stateMachine.qm = -1;
                stateMachine.qn.Start(ref stateMachine);
            }

            private partial struct be
            {
                public int qm;
                public AsyncTaskMethodBuilder qn;
                public bd qo;

                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    qn.SetStateMachine(stateMachine);
                }
            }
        }

        /// <summary>
        /// The USERHOST reply for the nick a /query asked about (Form1.RawReplies.cs): opens its private window.
        /// </summary>
        internal sealed class bf
        {
            public string qp;
            public bd qq;

            public bf(bf other)
            {
                if (other != null)
                {
                    qp = other.qp;
                    qq = other.qq;
                }
            }

            internal void qr()
            {
                qq.qk.OpenQuery(qp);
            }
        }
    }
}
