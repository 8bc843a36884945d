using Mini_CalreRel;
using Mini_CalreRel.My;
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Mini_CalreRel.My
{
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal sealed partial class MySettings : ApplicationSettingsBase
    {
        private static bool addedHandler;


        private static object addedHandlerLockObject = RuntimeHelpers.GetObjectValue(new object());

        public MySettings()
        {
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        private static void AutoSaveSettings(object sender, EventArgs e)
        {
            if (MyProject.Application.SaveMySettingsOnExit)
            {
                MySettingsProperty.Settings.Save();
            }
        }

        public static MySettings Default
        {
            get
            {
                if (!addedHandler)
                {
                    lock (addedHandlerLockObject)
                    {
                        if (!addedHandler)
                        {
                            MyProject.Application.Shutdown += AutoSaveSettings;
                            addedHandler = true;
                        }
                    }
                }
                return defaultInstance;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string FirstNick
        {
            get
            {
                return Conversions.ToString(this["FirstNick"]);
            }
            set
            {
                this["FirstNick"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("#")]
        public string FirstChan
        {
            get
            {
                return Conversions.ToString(this["FirstChan"]);
            }
            set
            {
                this["FirstChan"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("dark")]
        public string Color
        {
            get
            {
                return Conversions.ToString(this["Color"]);
            }
            set
            {
                this["Color"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("0")]
        public int Maxmin
        {
            get
            {
                return Conversions.ToInteger(this["Maxmin"]);
            }
            set
            {
                this["Maxmin"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("irc.irc-hispano.org")]
        public string IRCServer
        {
            get
            {
                return Conversions.ToString(this["IRCServer"]);
            }
            set
            {
                this["IRCServer"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string Channels
        {
            get
            {
                return Conversions.ToString(this["Channels"]);
            }
            set
            {
                this["Channels"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string Password
        {
            get
            {
                return Conversions.ToString(this["Password"]);
            }
            set
            {
                this["Password"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool RemPass
        {
            get
            {
                return Conversions.ToBoolean(this["RemPass"]);
            }
            set
            {
                this["RemPass"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool ShowCopyrightMessage
        {
            get
            {
                return Conversions.ToBoolean(this["ShowCopyrightMessage"]);
            }
            set
            {
                this["ShowCopyrightMessage"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Lucida Console")]
        public string SelectedFontName
        {
            get
            {
                return Conversions.ToString(this["SelectedFontName"]);
            }
            set
            {
                this["SelectedFontName"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        public StringCollection IRCopList
        {
            get
            {
                return (StringCollection)this["IRCopList"];
            }
            set
            {
                this["IRCopList"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("-1")]
        public int TxtColor
        {
            get
            {
                return Conversions.ToInteger(this["TxtColor"]);
            }
            set
            {
                this["TxtColor"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool Blod
        {
            get
            {
                return Conversions.ToBoolean(this["Blod"]);
            }
            set
            {
                this["Blod"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool Italic
        {
            get
            {
                return Conversions.ToBoolean(this["Italic"]);
            }
            set
            {
                this["Italic"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool Underline
        {
            get
            {
                return Conversions.ToBoolean(this["Underline"]);
            }
            set
            {
                this["Underline"] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        public StringCollection IgnoreList
        {
            get
            {
                return (StringCollection)this["IgnoreList"];
            }
            set
            {
                this["IgnoreList"] = value;
            }
        }
    }
}
