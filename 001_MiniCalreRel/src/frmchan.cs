/*
 * A fixed dialog that asks for a channel to join and leaves the answer in canal, for whoever
 * opened it to read after it closes. Aceptar copies the text box into canal, Cancelar leaves canal
 * empty, and Enter in the box acts as Aceptar. On load it sets the main form's privFocus flag, and
 * both buttons clear it before closing. When the main form is connected, F1 hides the dialog and
 * calls the main form's reJoin instead of returning a channel.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Mini_CalreRel.My;

namespace Mini_CalreRel;

[DesignerGenerated]
public class frmchan : Form
{
	private IContainer components;

	[AccessedThroughProperty("TextBox1")]
	private TextBox _TextBox1;

	[AccessedThroughProperty("Button1")]
	private Button _Button1;

	[AccessedThroughProperty("Button2")]
	private Button _Button2;

	[AccessedThroughProperty("Label1")]
	private Label _Label1;

	/// <summary>
	/// Starts empty and stays empty unless Aceptar runs.
	/// </summary>
	public string canal;

	private Form1 mainForm;

	public frmchan()
	{
		base.Load += frmchan_Load;
		base.Shown += frmchan_Shown;
		base.KeyDown += frmchan_KeyDown;
		canal = "";
		// Resolved once, at construction, from the forms already open under the name "Form1"; the
		// handlers below assume that lookup found the main form.
		mainForm = (Form1)Application.OpenForms["Form1"];
		InitializeComponent();
	}

	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	[DebuggerStepThrough]
	private void InitializeComponent()
	{
		TextBox1 = new TextBox();
		Button1 = new Button();
		Button2 = new Button();
		Label1 = new Label();
		SuspendLayout();
		TextBox1.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
		TextBox1.Location = new Point(10, 104);
		TextBox1.Name = "TextBox1";
		TextBox1.Size = new Size(441, 24);
		TextBox1.TabIndex = 0;
		TextBox1.Text = "#";
		Button1.Location = new Point(379, 12);
		Button1.Name = "Button1";
		Button1.Size = new Size(77, 26);
		Button1.TabIndex = 1;
		Button1.Text = "Aceptar";
		Button1.UseVisualStyleBackColor = true;
		Button2.Location = new Point(379, 46);
		Button2.Name = "Button2";
		Button2.Size = new Size(77, 26);
		Button2.TabIndex = 2;
		Button2.Text = "Cancelar";
		Button2.UseVisualStyleBackColor = true;
		Label1.AutoSize = true;
		Label1.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
		Label1.Location = new Point(12, 14);
		Label1.Name = "Label1";
		Label1.Size = new Size(300, 16);
		Label1.TabIndex = 3;
		Label1.Text = "Ingresa el nombre del canal al que deseas unirte:";
		AutoScaleDimensions = new SizeF(8f, 16f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(461, 140);
		Controls.Add(Label1);
		Controls.Add(Button2);
		Controls.Add(Button1);
		Controls.Add(TextBox1);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "frmchan";
		ShowIcon = false;
		StartPosition = FormStartPosition.CenterScreen;
		Text = "Unirse a un canal";
		TopMost = true;
		ResumeLayout(false);
		PerformLayout();
	}

	internal virtual TextBox TextBox1
	{
		get
		{
			return _TextBox1;
		}
		// Replacing the box moves the KeyDown handler from the old instance to the new one, so the
		// assignment in InitializeComponent is what wires the event; the button properties below
		// do the same with Click.
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			KeyEventHandler value2 = TextBox1_KeyDown;
			TextBox val = _TextBox1;
			if (val != null)
			{
				val.KeyDown -= value2;
			}
			_TextBox1 = value;
			val = _TextBox1;
			if (val != null)
			{
				val.KeyDown += value2;
			}
		}
	}

	internal virtual Button Button1
	{
		get
		{
			return _Button1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = Button1_Click;
			Button val = _Button1;
			if (val != null)
			{
				val.Click -= value2;
			}
			_Button1 = value;
			val = _Button1;
			if (val != null)
			{
				val.Click += value2;
			}
		}
	}

	internal virtual Button Button2
	{
		get
		{
			return _Button2;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler value2 = Button2_Click;
			Button val = _Button2;
			if (val != null)
			{
				val.Click -= value2;
			}
			_Button2 = value;
			val = _Button2;
			if (val != null)
			{
				val.Click += value2;
			}
		}
	}

	internal virtual Label Label1
	{
		get
		{
			return _Label1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_Label1 = value;
		}
	}

	private void frmchan_Load(object sender, EventArgs e)
	{
		mainForm.privFocus = true;
		// On the first join the box starts at "#"; afterwards it is prefilled with the saved
		// FirstChan setting.
		if (mainForm.First)
		{
			TextBox1.Text = "#";
		}
		else
		{
			TextBox1.Text = MySettingsProperty.Settings.FirstChan;
		}
	}

	private void Button1_Click(object sender, EventArgs e)
	{
		canal = TextBox1.Text;
		mainForm.privFocus = false;
		Close();
	}

	private void TextBox1_KeyDown(object sender, KeyEventArgs e)
	{
		// F1 only acts while connected: the dialog is hidden before reJoin runs, then closes with
		// canal still empty.
		if (e.KeyCode == Keys.F1 && MyProject.Forms.Form1.isConnected)
		{
			Visible = false;
			MyProject.Forms.Form1.reJoin();
			Close();
		}
		if (e.KeyCode == Keys.Return)
		{
			// Suppressing the key stops Enter from reaching the box, then the Aceptar handler runs
			// as if clicked, closing with the typed text.
			e.SuppressKeyPress = true;
			mainForm.privFocus = false;
			Button1.PerformClick();
		}
	}

	private void frmchan_Shown(object sender, EventArgs e)
	{
		TextBox1.Focus();
	}

	private void Button2_Click(object sender, EventArgs e)
	{
		// Cancelar resets canal to the same empty value it started with, so the opener sees no
		// channel.
		canal = "";
		mainForm.privFocus = false;
		Close();
	}

	private void frmchan_KeyDown(object sender, KeyEventArgs e)
	{
		// Same F1 path as in the text box, but it also clears privFocus before closing.
		if (e.KeyCode == Keys.F1 && MyProject.Forms.Form1.isConnected)
		{
			Visible = false;
			MyProject.Forms.Form1.reJoin();
			mainForm.privFocus = false;
			Close();
		}
	}
}
