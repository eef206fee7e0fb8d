/*
 * Gives the program's settings as properties: one appSettings collection is captured when the
 * instance is created, each property looks its key up through Setting on every get, and the path
 * defaults chain, so DataPath and SubSystemDataPath build on GlobalSettingsPath unless they are
 * set themselves.
 */
using System;
using System.Configuration;

namespace HyDrawLibraryManager_Utility
{
    /// <summary>
    /// The program's settings, read when created from the appSettings of the running program's
    /// configuration file (keys named like the properties), with the defaults of a local Access
    /// installation.
    /// </summary>
    public class CUtility
    {
        /// <summary>
        /// Static and not read from the configuration: every instance shares it, and it stays false
        /// until code sets it.
        /// </summary>
        public static bool DontCopyFiles { get; set; }

        private readonly KeyValueConfigurationCollection settings = ConfigurationManager.OpenMappedExeConfiguration(
            new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
            ConfigurationUserLevel.None).AppSettings.Settings;

        private string Setting(string key, string defaultValue)
        {
            return settings[key]?.Value ?? defaultValue;
        }

        /// <summary>
        /// bool.Parse accepts only true or false, ignoring case and surrounding white space, so a
        /// value such as yes or 1 in the file throws FormatException on each read.
        /// </summary>
        public bool UseSQLLibrary => bool.Parse(Setting("UseSQLLibrary", "false"));
        public string AccessProvider => Setting("AccessProvider", "Microsoft.ACE.OLEDB.12.0");
        public string SQLProvider => Setting("SQLProvider", "MSOLEDBSQL");
        public string SQLServerName => Setting("SQLServerName", "localhost");
        public string SQLUserName => Setting("SQLUserName", "");
        public string SQLPassword => Setting("SQLPassword", "");
        public string SQLComponentData => Setting("SQLComponentData", "ComponentData");
        public string SQLHyDrawData => Setting("SQLHyDrawData", "HyDrawData");
        public string GlobalSettingsPath => Setting("GlobalSettingsPath", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\VEST\\HyDraw Library Manager 2026");
        public string DataPath => Setting("DataPath", GlobalSettingsPath + "\\Data");
        public string SubSystemDataPath => Setting("SubSystemDataPath", GlobalSettingsPath + "\\Subsystems");
        public string ReleaseYear => Setting("ReleaseYear", "2026");
    }
}
