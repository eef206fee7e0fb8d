/*
 * Gives the VB-style My helpers: a Computer created on first use and then kept, and the
 * user-scoped settings reached through MySettings.Default or MySettingsProperty.Settings.
 */
using System.Configuration;
using Microsoft.VisualBasic.Devices;

namespace FenroVel.My
{
    internal static class MyProject
    {
        private static Computer computer;

        internal static Computer Computer => computer ??= new Computer();
    }

    internal sealed class MySettings : ApplicationSettingsBase
    {
        public static MySettings Default { get; } = (MySettings)Synchronized(new MySettings());

        /// <summary>True while the Doc/CAD sort-order and key upgrade is still to run.</summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool SortOrderCheckForDocNCAD
        {
            // Reads True for each user until it is set to False and saved.
            get => (bool)this["SortOrderCheckForDocNCAD"];
            set => this["SortOrderCheckForDocNCAD"] = value;
        }
    }

    internal static class MySettingsProperty
    {
        internal static MySettings Settings => MySettings.Default;
    }
}
