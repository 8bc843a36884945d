/*
 * A dialog that asks for a nick's password, prefilled from the saved Password setting, and leaves
 * the typed text in password for the opener after Aceptar. The remember box decides whether
 * Aceptar writes the password and RemPass back to settings. Cancelar empties password and clears
 * the saved one unless remember is checked. The Ver box toggles masking. On load the prompt names
 * the nick, and AdjustFormWidth widens the dialog when that prompt is long.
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
public class frmpass : Form
{
	private IContainer components;

	[AccessedThroughProperty("TextBox1")]
	private TextBox _TextBox1;

	[AccessedThroughProperty("Button1")]
	private Button _Button1;

	[AccessedThroughProperty("CheckBox1")]
	private CheckBox _CheckBox1;

	[AccessedThroughProperty("CheckBox2")]
	private CheckBox _CheckBox2;

	[AccessedThroughProperty("Button2")]
	private Button _Button2;

	[AccessedThroughProperty("Label1")]
	private Label _Label1;

	/// <summary>
	/// Starts empty; only Aceptar fills it with the typed text.
	/// </summary>
	public string password;

	public frmpass()
	{
		base.Load += frmpass_Load;
		base.Shown += frmpass_Shown;
		password = "";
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
		CheckBox1 = new CheckBox();
		CheckBox2 = new CheckBox();
		Button2 = new Button();
		Label1 = new Label();
		SuspendLayout();
		TextBox1.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
		TextBox1.Location = new Point(12, 113);
		TextBox1.Name = "TextBox1";
		TextBox1.PasswordChar = '*';
		TextBox1.Size = new Size(397, 24);
		TextBox1.TabIndex = 0;
		Button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		Button1.Location = new Point(393, 12);
		Button1.Name = "Button1";
		Button1.Size = new Size(77, 26);
		Button1.TabIndex = 1;
		Button1.Text = "Aceptar";
		Button1.UseVisualStyleBackColor = true;
		CheckBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		CheckBox1.AutoSize = true;
		CheckBox1.Location = new Point(423, 117);
		CheckBox1.Name = "CheckBox1";
		CheckBox1.Size = new Size(50, 20);
		CheckBox1.TabIndex = 3;
		CheckBox1.Text = "Ver";
		CheckBox1.UseVisualStyleBackColor = true;
		CheckBox2.AutoSize = true;
		CheckBox2.Location = new Point(12, 87);
		CheckBox2.Name = "CheckBox2";
		CheckBox2.Size = new Size(156, 20);
		CheckBox2.TabIndex = 4;
		CheckBox2.Text = "Recordar contraseña";
		CheckBox2.UseVisualStyleBackColor = true;
		Button2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		Button2.Location = new Point(393, 46);
		Button2.Name = "Button2";
		Button2.Size = new Size(77, 26);
		Button2.TabIndex = 2;
		Button2.Text = "Cancelar";
		Button2.UseVisualStyleBackColor = true;
		Label1.AutoEllipsis = true;
		Label1.AutoSize = true;
		Label1.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
		Label1.Location = new Point(12, 14);
		Label1.Name = "Label1";
		Label1.Size = new Size(0, 18);
		Label1.TabIndex = 6;
		AutoScaleDimensions = new SizeF(8f, 16f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(477, 148);
		Controls.Add(Button2);
		Controls.Add(Button1);
		Controls.Add(CheckBox2);
		Controls.Add(CheckBox1);
		Controls.Add(TextBox1);
		Controls.Add(Label1);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "frmpass";
		ShowIcon = false;
		SizeGripStyle = SizeGripStyle.Hide;
		StartPosition = FormStartPosition.CenterScreen;
		Text = "Ingresar contraseña";
		ResumeLayout(false);
		PerformLayout();
	}

	internal virtual TextBox TextBox1
	{
		get
		{
			return _TextBox1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			// Assigning the box wires its KeyDown handler to the new instance and removes it from
			// any previous one.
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

	internal virtual CheckBox CheckBox1
	{
		get
		{
			return _CheckBox1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			// Each check change of the Ver box runs CheckBox1_CheckedChanged to switch masking.
			EventHandler value2 = CheckBox1_CheckedChanged;
			CheckBox val = _CheckBox1;
			if (val != null)
			{
				val.CheckedChanged -= value2;
			}
			_CheckBox1 = value;
			val = _CheckBox1;
			if (val != null)
			{
				val.CheckedChanged += value2;
			}
		}
	}

	internal virtual CheckBox CheckBox2
	{
		get
		{
			return _CheckBox2;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_CheckBox2 = value;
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

	private void AdjustFormWidth()
	{
		int width = Width;
		int width2 = TextBox1.Width;
		// Prompts of at most 65 characters keep the form width and only narrow the box by 2
		// pixels. Longer ones are measured, and when the measured width plus 20 exceeds the form,
		// the form grows to that plus 60 and the box to that minus 10. For example, a prompt
		// measuring 500 gives num 520, so Width becomes 580 and the box 510. If num is not wider
		// than the form, nothing changes.
		if (Label1.Text.Length <= 65)
		{
			Width = width;
			TextBox1.Width = checked(width2 - 2);
		}
		else
		{
			Size size = TextRenderer.MeasureText(Label1.Text, Label1.Font);
			int num = checked(size.Width + 20);
			if (num > Width)
			{
				Width = checked(num + 60);
				TextBox1.Width = checked(num - 10);
			}
		}
	}

	private void frmpass_Load(object sender, EventArgs e)
	{
		// May be null when no form named "Form1" is open; the prompt then stays empty and the
		// width check keeps the form as is.
		Form1 form = (Form1)Application.OpenForms["Form1"];
		TextBox1.Text = MySettingsProperty.Settings.Password;
		if (MySettingsProperty.Settings.RemPass)
		{
			CheckBox2.Checked = true;
		}
		else
		{
			CheckBox2.Checked = false;
		}
		if (form != null)
		{
			// Before connecting, the prompt names nick; once connected, it names tnewNick.
			if (!form.irc.IsConnected)
			{
				// The embedded line break counts toward Length, so the 65-character test covers
				// both lines.
				Label1.Text = "Ingresa la contraseña para el nick " + form.nick + ":\r\n(Opcional)";
			}
			else
			{
				Label1.Text = "Ingresa la contraseña para el nick " + form.tnewNick + ":\r\n(Opcional)";
			}
		}
		AdjustFormWidth();
	}

	private void Button1_Click(object sender, EventArgs e)
	{
		password = TextBox1.Text;
		// Only a checked remember box stores the password; an unchecked one clears any previously
		// saved password and RemPass.
		if (CheckBox2.Checked)
		{
			MySettingsProperty.Settings.Password = password;
			MySettingsProperty.Settings.RemPass = true;
		}
		else
		{
			MySettingsProperty.Settings.Password = "";
			MySettingsProperty.Settings.RemPass = false;
		}
		Close();
	}

	private void TextBox1_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			// Enter is swallowed so it doesn't reach the box, then Aceptar runs as if clicked.
			e.SuppressKeyPress = true;
			Button1.PerformClick();
		}
	}

	private void Button2_Click(object sender, EventArgs e)
	{
		password = "";
		// Cancelar keeps an already saved password when remember is checked and only sets RemPass;
		// unchecked, it wipes the saved password too.
		if (CheckBox2.Checked)
		{
			MySettingsProperty.Settings.RemPass = true;
		}
		else
		{
			MySettingsProperty.Settings.Password = "";
			MySettingsProperty.Settings.RemPass = false;
		}
		Close();
	}

	private void CheckBox1_CheckedChanged(object sender, EventArgs e)
	{
		if (CheckBox1.Checked)
		{
			// '\0' turns masking off so the text shows as typed; '*' masks it again.
			TextBox1.PasswordChar = '\0';
		}
		else
		{
			TextBox1.PasswordChar = '*';
		}
	}

	private void frmpass_Shown(object sender, EventArgs e)
	{
		TextBox1.Focus();
	}
}
