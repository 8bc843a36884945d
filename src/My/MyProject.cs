/*
 * Provides the VB-style My objects to C#: one MyApplication, one Computer and one table of default
 * forms. The Application and Computer getters each build their object on first read and hand back
 * that same object afterwards. The forms table holds one field per form type and builds each form
 * lazily through Create__Instance__. MySettingsProperty exposes the settings as My.Settings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;

namespace Mini_CalreRel.My
{
    /// <summary>
    /// The "My" module that VB generates for a Windows Forms project: the application, the computer
    /// and the default instance of each form. C# has to be given it explicitly.
    /// </summary>
    [HideModuleName]
    internal static class MyProject
    {
        /// <summary>
        /// Stays null until Application is first read; Program.Main's call to Run is such a read.
        /// </summary>
        private static MyApplication m_application;
        private static Computer m_computer;
        /// <summary>
        /// Built once, when the type is initialized; its fields, not this reference, change over
        /// time.
        /// </summary>
        private static readonly MyForms m_forms = new MyForms();

        internal static MyApplication Application
        {
            [DebuggerHidden]
            get
            {
                if (m_application == null)
                {
                    m_application = new MyApplication();
                }
                return m_application;
            }
        }

        internal static Computer Computer
        {
            [DebuggerHidden]
            get
            {
                if (m_computer == null)
                {
                    m_computer = new Computer();
                }
                return m_computer;
            }
        }

        internal static MyForms Forms
        {
            [DebuggerHidden]
            get { return m_forms; }
        }

        /// <summary>
        /// Default form instances, created on first use and created again once disposed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed class MyForms
        {
            public Form1 m_Form1;
            public frmchan m_frmchan;
            public frmpass m_frmpass;
            public frmTxtColor m_frmTxtColor;
            public fonts m_fonts;

            /// <summary>
            /// The new() constraint lets the helper build any of the forms through its
            /// parameterless constructor. A form that is still alive is returned unchanged. A form
            /// that is disposed is replaced by a new one; WinForms disposes a form closed after
            /// Show, so reopening a window after closing it gets a fresh instance.
            /// </summary>
            private static T Create__Instance__<T>(T instance) where T : Form, new()
            {
                if (instance == null || instance.IsDisposed)
                {
                    return new T();
                }
                return instance;
            }

            /// <summary>
            /// The getter writes the helper's result back into the field, so every read returns the
            /// same window until it is disposed. Assigning null makes the next read build a new
            /// one.
            /// </summary>
            public Form1 Form1
            {
                [DebuggerHidden]
                get { return m_Form1 = Create__Instance__(m_Form1); }
                [DebuggerHidden]
                set { m_Form1 = value; }
            }

            public frmchan frmchan
            {
                [DebuggerHidden]
                get { return m_frmchan = Create__Instance__(m_frmchan); }
                [DebuggerHidden]
                set { m_frmchan = value; }
            }

            public frmpass frmpass
            {
                [DebuggerHidden]
                get { return m_frmpass = Create__Instance__(m_frmpass); }
                [DebuggerHidden]
                set { m_frmpass = value; }
            }

            public frmTxtColor frmTxtColor
            {
                [DebuggerHidden]
                get { return m_frmTxtColor = Create__Instance__(m_frmTxtColor); }
                [DebuggerHidden]
                set { m_frmTxtColor = value; }
            }

            public fonts fonts
            {
                [DebuggerHidden]
                get { return m_fonts = Create__Instance__(m_fonts); }
                [DebuggerHidden]
                set { m_fonts = value; }
            }
        }
    }

    /// <summary>
    /// VB's My.Settings.
    /// </summary>
    [HideModuleName]
    internal static class MySettingsProperty
    {
        internal static MySettings Settings
        {
            get { return MySettings.Default; }
        }
    }
}
