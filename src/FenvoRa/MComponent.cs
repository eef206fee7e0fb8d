/*
 * Shared static helpers for a library-manager component. They hold folder paths and SQL connection
 * settings copied from a CUtility instance, and lazily create one HyDrawGenData that serves
 * application-name and property-type lookups. They also translate flag values and column type
 * names between two conventions chosen by UseSQLLibrary, and encrypt or decrypt strings as Base64.
 * UseSQLLibrary starts false, so GetUtility must run before GetBooleanValue, GetYesNoValue or
 * GetDataType give SQL-mode results. The cipher state is built on first use and then shared by
 * every later call.
 */
using Microsoft.VisualBasic;
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using HyDrawLibraryManager_Utility;
using FenroVel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using My = FenroVel.My;

namespace FenvoRa
{
    public static class MComponent
    {
        /// <summary>
        /// An empty string means the path is unset; the getters call Trim on these fields, so they
        /// are expected to hold a non-null string.
        /// </summary>
        public static string mvarSubSystemFolderPath = String.Empty;
        public static string mvarDataFolderPath = String.Empty;
        public static bool ConnErrorMsgShown = false;

        /// <summary>
        /// Created eagerly; GetUtility reads the SQL settings from this instance.
        /// </summary>
        public static HyDrawLibraryManager_Utility.CUtility outility = new HyDrawLibraryManager_Utility.CUtility();
        /// <summary>
        /// Cached instance handed out by GetHyDrawObject; null until the first call.
        /// </summary>
        private static HyDrawGenData dataHyDraw = null;
        /// <summary>
        /// Selects which value and type-name convention the conversion helpers use, and stays false
        /// until GetUtility copies the setting from outility.
        /// </summary>
        public static bool UseSQLLibrary = false;
        public static string SQLServerName;
        public static string SQLUserName;
        public static string SQLPassword;

        public static bool is64BitProcess
        {
            get
            {
                // Marshal.SizeOf gives the pointer size in bytes, so an 8-byte pointer yields 8 *
                // 8 = 64 and the property returns true.
                int bits = Marshal.SizeOf(typeof(System.IntPtr)) * 8;
                if (bits == 64)        //it is 64 bit-   
                {
                    return true;
                }

                return false;

            }
        }


        /// <summary>
        /// Returns true only when the named key exists under the WOW6432Node branch of
        /// HKEY_LOCAL_MACHINE; a missing key gives false, and any exception from the lookup still
        /// passes out after the finally block runs.
        /// </summary>
        public static bool Is32BitAccess()
        {
            bool blnIs32bit = false;
            try
            {
                if (My.MyProject.Computer.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Office\14.0\Access") != null)
                {
                    blnIs32bit = true;
                }
            }
            finally
            {
                My.MyProject.Computer.Registry.CurrentUser.Close();
            }

            return blnIs32bit;
        }





        public static HyDrawGenData GetHyDrawObject()
        {
            // The first caller creates the instance and every later call returns that same object.
            if (dataHyDraw == null)
            {
                if (outility == null)
                    outility = new HyDrawLibraryManager_Utility.CUtility();
                dataHyDraw = new FenroVel.HyDrawGenData("", null, 0);
            }
            return dataHyDraw;
        }

        public static string AddQuotes(string oStr)
        {
            // Doubles each single quote and wraps the result in single quotes, so it's becomes
            // 'it''s'; a null input concatenates as nothing and yields ''.
            return "'" + (oStr == null ? null : oStr.Replace("'", "''")) + "'";
        }

        public static string GetApplicationName(int ApplicationID)
        {
            HyDrawGenData objHyDraw = MComponent.GetHyDrawObject();
            return objHyDraw.GetApplicationName(ApplicationID);
        }

        public static void SetDataFodlerPath(string DataFodlerPath)
        {
            MComponent.mvarDataFolderPath = DataFodlerPath;
        }

        public static string DataFodlerPath
        {
            get
            {
                // When no path has been set, a fresh CUtility is created on every read and its
                // DataPath is returned; that fallback is not stored in the field.
                if (String.IsNullOrEmpty(MComponent.mvarDataFolderPath.Trim()))
                {
                    CUtility cUtility = new CUtility();
                    string DataFolderLocation = cUtility.DataPath;
                    cUtility = null;
                    return DataFolderLocation;
                }
                else
                    return MComponent.mvarDataFolderPath;
            }
            set
            {
                MComponent.mvarDataFolderPath = value;
            }
        }
        public static string SubSystemFodlerPath
        {
            get
            {
                // Unlike DataFodlerPath there is no fallback here, so an unset path shows a modal
                // message box and the caller receives an empty string.
                if (String.IsNullOrEmpty(MComponent.mvarSubSystemFolderPath.Trim()))
                {
                    Interaction.MsgBox("Data folder path must be provided.", MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    return string.Empty;
                }
                else
                    return MComponent.mvarSubSystemFolderPath;
            }
            set
            {
                MComponent.mvarSubSystemFolderPath = value;
            }
        }
        public static bool IsYesNoDataType(int PropertyDataTypeID)
        {

            // Lower-casing both sides with a fixed culture makes the match case-insensitive and
            // independent of the machine's current culture.
            CultureInfo USCulture = new CultureInfo("en-US");

            string CompareWith = "Yes/No";
            HyDrawGenData objHyDraw = MComponent.GetHyDrawObject();
            if (objHyDraw.GetPropertyTypeByID(PropertyDataTypeID).ToLower(USCulture) == CompareWith.ToLower(USCulture))
            {
                return true;
            }
            else
                return false;
        }
        public static bool IsNumericDataType(int PropertyDataTypeID)
        {
            {

                // Same lookup and comparison as IsYesNoDataType, matched against "Number" instead.
                CultureInfo USCulture = new CultureInfo("en-US");

                string CompareWith = "Number";
                HyDrawGenData objHyDraw = MComponent.GetHyDrawObject();
                if (objHyDraw.GetPropertyTypeByID(PropertyDataTypeID).ToLower(USCulture) == CompareWith.ToLower(USCulture))
                {
                    return true;
                }
                else
                    return false;

            }
        }
        /// <summary>
        /// Copies all four SQL settings only when outility exists, leaving the previous values in
        /// place otherwise.
        /// </summary>
        public static void GetUtility()
        {
            if (outility != null)
            {
                UseSQLLibrary = outility.UseSQLLibrary;
                SQLServerName = outility.SQLServerName;
                SQLUserName = outility.SQLUserName;
                SQLPassword = outility.SQLPassword;
            }
        }
        /// <summary>
        /// False maps to 0 in both modes, while true maps to 1 in SQL mode and -1 otherwise.
        /// </summary>
        public static int GetBooleanValue(bool Value)
        {
            if (Value == false)
            {
                return 0;
            }
            else
            {
                if (MComponent.UseSQLLibrary == true)
                    return 1;
                else
                    return -1;
            }
        }
        public static string GetYesNoValue(string value)
        {
            if (MComponent.UseSQLLibrary == true)
            {

                // In SQL mode "yes" in any case gives "1" and every other string gives "0"; a null
                // value would throw here, though outside SQL mode it is returned unchanged.
                if (value.ToUpper() == "YES")
                    return "1";
                else
                    return "0";
            }
            else
            {
                return value;
            }
        }


        public static string GetDataType(string dataType)
        {
            // Outside SQL mode the type name is returned untouched, as is any name that matches
            // none of the branches below.
            if (MComponent.UseSQLLibrary == true)
            {
                // Each ToUpper comparison is exact, so "Long", "integer" and "NUMBER" all become
                // INT, but "Numbers" falls through to the next check.
                if (dataType.ToUpper() == "LONG" | dataType.ToUpper() == "INTEGER" | dataType.ToUpper() == "NUMBER")
                {
                    dataType = "INT";
                }
                else
                {
                    if (dataType.ToUpper().Contains("TEXT"))
                    {
                        // Only the substring is swapped and the whole name comes back upper-cased,
                        // so "Text(50)" becomes "NVARCHAR(50)".
                        dataType = dataType.ToUpper().Replace("TEXT", "NVARCHAR");
                    }
                    else
                    {
                        if (dataType.ToUpper() == "LOGICAL" | dataType.ToUpper() == "YESNO")
                        {
                            dataType = "BIT";
                        }
                        else
                        {
                            if (dataType.ToUpper() == "COUNTER" | dataType.ToUpper() == "AUTONUMBER")
                            {
                                // Declares an identity column that starts at 1 and increases by 1
                                // for each row.
                                dataType = "INT IDENTITY(1,1)";
                            }
                            else
                            {
                                if (dataType.ToUpper() == "DOUBLE")
                                {
                                    dataType = "FLOAT";
                                }
                                else
                                {
                                    if (dataType.ToUpper() == "GUID")
                                    {
                                        dataType = "UNIQUEIDENTIFIER";
                                    }
                                    else
                                    {
                                        if (dataType.ToUpper() == "DATE")
                                        {
                                            dataType = "DATETIME";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return dataType;
        }


        #region "Encryption Code"
        /// <summary>
        /// Built together by SetEncryptor; EncryptText and DecryptText call it whenever any of the
        /// three is still null.
        /// </summary>
        static UTF8Encoding enc = null;
        static ICryptoTransform encryptor = null;
        static ICryptoTransform decryptor = null;

        internal static void SetEncryptor()
        {
            //the Key (32 bytes = 256 bits), placeholder value
            if (enc == null)
            {
                byte[] key = new byte[32];
                //the IV (16 bytes = 128 bits), placeholder value
                byte[] iv = new byte[16];
                // Create a new RijndaelManaged object
                // and set the key and IV
                RijndaelManaged rm = new RijndaelManaged();
                // CBC chains each 16-byte block to the previous one, and the default padding fills
                // out the final block.
                rm.Mode = CipherMode.CBC;
                enc = new UTF8Encoding();
                // Both transforms come from the same key and IV, which is what lets DecryptText
                // reverse EncryptText.
                encryptor = rm.CreateEncryptor(key, iv);
                decryptor = rm.CreateDecryptor(key, iv);
            }
        }

        internal static string EncryptText(string sPlainText)
        {
            //declare buffer and other objects
            if (sPlainText == null || sPlainText.Trim() == "")
            {
                return String.Empty;
            }
            if (encryptor == null || decryptor == null || enc == null)
            {
                SetEncryptor();
            }
            // Create the streams used for encryption.
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                // The inner usings must close first: closing the StreamWriter flushes the text,
                // then closing the CryptoStream writes the final padded block, and only after that
                // does ToArray hold the complete ciphertext.
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt, enc))
                    {
                        //Write all data to the stream.
                        swEncrypt.Write(sPlainText);
                    }
                }
                //Convert to base64 string for readable text
                return Convert.ToBase64String(msEncrypt.ToArray());
            }

        }

        internal static string DecryptText(string cipherText)
        {
            // Blank input returns an empty string; text that is not valid Base64 makes
            // Convert.FromBase64String throw a FormatException.
            if (cipherText == null || cipherText.Trim() == "")
            {
                return String.Empty;
            }
            if (encryptor == null || decryptor == null || enc == null)
            {
                SetEncryptor();
            }
            // convert from base64 string to byte array
            var cipherBytes = Convert.FromBase64String(cipherText);
            // Create the streams used for decryption.
            using (MemoryStream msDecrypt = new MemoryStream(cipherBytes))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    // The decrypted bytes are read as UTF-8, matching the encoding EncryptText
                    // used when writing them.
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt, enc))
                    {
                        //return the string
                        return srDecrypt.ReadToEnd();
                    }
                }
            }

        }
        #endregion

    }
}
