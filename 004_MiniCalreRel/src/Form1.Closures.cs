/*
 * Nested helper objects that each carry a few captured values and expose one method, used as
 * predicates, UI writers or deferred calls into the main form. The matchers compare nicknames
 * against channel user list entries that may carry an "@", "+" or "%" status prefix. The dispatch
 * classes bundle an IRC event's sender and arguments so the matching Form1 handler (OnJoin,
 * OnNick, OnPart, OnQuit) can be run later. The channel list dispatch marshals onto the UI thread
 * and fills the channel list window. Every public field must be assigned before the method that
 * reads it is called.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Meebey.SmartIrc4net;

namespace Mini_CalreRel
{
	public partial class Form1 : Form
	{
		internal sealed class ChannelNickMatcher
		{
			public string nick;

			internal bool Matches(string item)
			{
				return Operators.CompareString(item, "@" + this.nick, true) == 0 || Operators.CompareString(item, "+" + this.nick, true) == 0 || Operators.CompareString(item, "%" + this.nick, true) == 0 || Operators.CompareString(item, this.nick, true) == 0;
			}
		}

		internal sealed class ChannelNickFinder
		{
			public string nick;

			/// <summary>
			/// Copies only nick; a null argument leaves nick null.
			/// </summary>
			public ChannelNickFinder(ChannelNickFinder other)
			{
				if (other != null)
				{
					this.nick = other.nick;
				}
			}

			internal bool Matches(string item)
			{
				return Operators.CompareString(item, "@" + this.nick, true) == 0 || Operators.CompareString(item, "+" + this.nick, true) == 0 || Operators.CompareString(item, "%" + this.nick, true) == 0 || Operators.CompareString(item, this.nick, true) == 0;
			}
		}

		internal sealed class ChatBoxMatcher
		{
			public RichTextBox box;

			/// <summary>
			/// Reference comparison, so this finds the dictionary entry holding this exact box, not
			/// one with equal content.
			/// </summary>
			internal bool Matches(KeyValuePair<string, RichTextBox> kvp)
			{
				return kvp.Value == this.box;
			}
		}

		internal sealed class TopicDisplay
		{
			public RichTextBox box;

			public Form1.TopicContext context;

			/// <summary>
			/// The label is appended first, then the topic text plus a newline goes through
			/// DecodeAndDisplayColors so colour codes in the topic are rendered.
			/// </summary>
			internal void Show()
			{
				this.context.form.AppendText(this.box, "Topic: ", Color.Black, false);
				this.context.form.DecodeAndDisplayColors(this.context.args.Topic + Environment.NewLine, this.box);
				// Set after the topic is written, so it applies to text inserted afterwards.
				this.box.SelectionCharOffset = 5;
			}
		}

		internal sealed class TopicContext
		{
			public TopicEventArgs args;

			public Form1 form;
		}

		internal sealed class NickCompletion
		{
			public string prefix;

			public List<string> candidates;

			public Form1 form;

			internal bool StartsWithPrefix(string item)
			{
				// Strips leading status prefixes, so a prefixed entry such as "@bob" starts with
				// "bo".
				return item.TrimStart(new char[]
				{
					'@',
					'+',
					'%'
				}).StartsWith(this.prefix, StringComparison.OrdinalIgnoreCase);
			}

			internal bool MatchesCurrent(string item)
			{
				// form.currentIndex must be a valid index into candidates, otherwise the indexer
				// throws.
				return item.TrimStart(new char[]
				{
					'@',
					'+',
					'%'
				}).Equals(this.candidates[this.form.currentIndex], StringComparison.OrdinalIgnoreCase);
			}
		}

		internal sealed class BareNickMatcher
		{
			public string nick;

			/// <summary>
			/// TrimStart removes any run of prefix characters, so unlike ChannelNickMatcher "@+bob"
			/// matches nick "bob".
			/// </summary>
			internal bool Matches(string item)
			{
				return item.TrimStart(new char[]
				{
					'@',
					'+',
					'%'
				}).Equals(this.nick, StringComparison.OrdinalIgnoreCase);
			}
		}

		internal sealed class JoinDispatch
		{
			public object sender;

			public JoinEventArgs args;

			public Form1 form;

			internal void Run()
			{
				this.form.OnJoin(this.sender, this.args);
			}
		}

		internal sealed class NickChangeDispatch
		{
			public object sender;

			public NickChangeEventArgs args;

			public Form1 form;

			/// <summary>
			/// Copies sender and args but not form, which must be set before Run.
			/// </summary>
			public NickChangeDispatch(NickChangeDispatch other)
			{
				if (other != null)
				{
					this.sender = other.sender;
					this.args = other.args;
				}
			}

			internal void Run()
			{
				this.form.OnNick(this.sender, this.args);
			}
		}

		internal sealed class PartDispatch
		{
			public object sender;

			public PartEventArgs args;

			public Form1 form;

			internal void Run()
			{
				this.form.OnPart(this.sender, this.args);
			}
		}

		internal sealed class QuitDispatch
		{
			public object sender;

			public QuitEventArgs args;

			public Form1 form;

			/// <summary>
			/// As with NickChangeDispatch, form is not copied and must be assigned separately.
			/// </summary>
			public QuitDispatch(QuitDispatch other)
			{
				if (other != null)
				{
					this.sender = other.sender;
					this.args = other.args;
				}
			}

			internal void Run()
			{
				this.form.OnQuit(this.sender, this.args);
			}
		}

		internal sealed class NameMatcher
		{
			public string name;

			internal bool Matches(string item)
			{
				return string.Equals(item, this.name, StringComparison.OrdinalIgnoreCase);
			}
		}

		internal sealed class ChannelListDispatch
		{
			public ListEventArgs args;

			public Form1 form;

			public MethodInvoker cachedInvoker;

			internal void Run()
			{
				// The MethodInvoker is created on the first call and reused afterwards; Invoke
				// blocks until AddToList has run on the form's UI thread.
				Form1 target = this.form;
				MethodInvoker invoker;
				if (this.cachedInvoker != null)
				{
					invoker = this.cachedInvoker;
				}
				else
				{
					invoker = this.cachedInvoker = new MethodInvoker(this.AddToList);
				}
				target.Invoke(invoker);
			}

			internal void AddToList()
			{
				// Reuses the first open listchan window and creates one only when none is open, so
				// successive list replies add rows to the same window.
				listchan listchan = Enumerable.FirstOrDefault<listchan>(Enumerable.OfType<listchan>(Application.OpenForms));
				if (listchan == null)
				{
					listchan = new listchan();
					listchan.Show();
				}
				listchan.AddChannelToListView(this.args.ListInfo.Channel, this.args.ListInfo.UserCount, this.args.ListInfo.Topic);
			}
		}

		internal sealed class PrivateChatCloser
		{
			public string nick;

			public Form1 form;

			internal void OnFormClosed(object s, FormClosedEventArgs ea)
			{
				// Locks the shared privateChatForms collection so this removal does not overlap
				// other code that locks it; the entry is keyed by nick.
				lock (this.form.privateChatForms)
				{
					this.form.privateChatForms.Remove(this.nick);
				}
			}
		}
	}
}
