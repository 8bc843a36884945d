/*
 * Small predicate holders for Form1, each carrying one value and testing items against it. One
 * matches a string against ln with an optional @ or + prefix. Two match dictionary entries whose
 * RichTextBox value is a given box.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel;

public partial class Form1 : Form
{
	internal sealed partial class ba
	{
		/// <summary>
		/// Copies ln from a given earlier instance; with null, ln keeps its default.
		/// </summary>
		public ba(ba arg0)
		{
			if (arg0 != null)
			{
				ln = arg0.ln;
			}
		}

		internal bool MatchesNick(string item)
		{
			// True when item equals "@"+ln, "+"+ln or ln itself, ignoring case; for example "@Bob"
			// and "bob" both match an ln of "BOB".
			if (!Operators.CompareString(item, checked("@" + ln), TextCompare: true).Equals(0) && !Operators.CompareString(item, checked("+" + ln), TextCompare: true).Equals(0))
			{
				return Operators.CompareString(item, ln, TextCompare: true).Equals(0);
			}
			return true;
		}
	}

	internal sealed class RichTextBoxMatcher
	{
		public RichTextBox rtb;

		/// <summary>
		/// Compares references, so only the very same RichTextBox instance matches, never another
		/// box with equal text.
		/// </summary>
		internal bool Matches(KeyValuePair<string, RichTextBox> kvp)
		{
			return kvp.Value == rtb;
		}
	}

	internal sealed class RichTextBoxMatcherB
	{
		public RichTextBox rtb;

		internal bool Matches(KeyValuePair<string, RichTextBox> kvp)
		{
			return kvp.Value == rtb;
		}
	}
}
