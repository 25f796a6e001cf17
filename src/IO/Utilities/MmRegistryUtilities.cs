using System;
using System.Reflection;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Elnerex.IO.Log;

namespace Elnerex.IO.Utilities
{
    /// <summary>
    /// MindManager registry
    /// </summary>
    public static class MmRegistryUtilities
    {
        /// <summary>
        /// Gets the major component of the executing version number.
        /// </summary>
        public static Int32 AssemblyMajorVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.Major; }
        }

        /// <summary>
        /// Gets the key that contains the MindManager applicable version specific subkeys.
        /// </summary>
        public static String MmRegistrySoftwareLocation
        {
            get { return $"SOFTWARE\\Elnerex\\MindManager\\{AssemblyMajorVersion}"; }
        }

        /// <summary>
        /// Gets the MindManager applicable version specific registry key.
        /// </summary>
        public static String MmRegistryLocation
        {
            get { return @"HKEY_CURRENT_USER\" + MmRegistrySoftwareLocation; }
        }

        /// <summary>
        /// Gets the MindManager applicable version machine wide specific registry key.
        /// </summary>
        public static String MmGlobalRegistryLocation
        {
            get { return @"HKEY_LOCAL_MACHINE\" + MmRegistrySoftwareLocation; }
        }

        /// <summary>
        /// Gets the MindManager applicable version specific registry keys for the settings..
        /// </summary>
        public static String MmRegistrySettingsLocation
        {
            get { return MmRegistryLocation + @"\Settings"; }
        }

        /// <summary>
        /// Gets the MindManager applicable version machine wide specific registry keys for the settings.
        /// </summary>
        public static String MmGlobalRegistrySettingsLocation
        {
            get { return MmGlobalRegistryLocation + @"\Settings"; }
        }

        public static String EncodeSecureMmRegistryValue(string value, string entropy)
        {
            return new SoapHexBinary(EncodeSecureBytesMmRegistryValue(Encoding.ASCII.GetBytes(value), entropy)).ToString();
        }

        public static byte[] EncodeSecureBytesMmRegistryValue(byte[] bytes, string entropy)
        {
            return ProtectedData.Protect(bytes, Encoding.ASCII.GetBytes(entropy), DataProtectionScope.CurrentUser);
        }

        public static string DecodeSecureMmRegistryValue(string encodedValue, string entropy)
        {
            string value = String.Empty;

            try
            {
                if (!String.IsNullOrEmpty(encodedValue))
                {
                    byte[] bytes = DecodeSecureBytesMmRegistryValue(SoapHexBinary.Parse(encodedValue).Value, entropy);

                    if (bytes.Length > 0)
                    {
                        value = Encoding.ASCII.GetString(bytes);
                    }
                }
            }
            catch (Exception)
            {
                // The user has tampered with the setting.
                // Pretend we never saw it, which will lead to reentry.
            }

            return value;
        }

        public static byte[] DecodeSecureBytesMmRegistryValue(byte[] encodedValue, string entropy)
        {
            byte[] bytes = Array.Empty<byte>();

            try
            {
                if (encodedValue.Length > 0)
                {
                    bytes = ProtectedData.Unprotect(encodedValue, Encoding.ASCII.GetBytes(entropy), DataProtectionScope.CurrentUser);
                }
            }
            catch (Exception)
            {
                // The user has tampered with the setting.
                // Pretend we never saw it, which will lead to reentry.
            }

            return bytes;
        }

        /// <summary>
        /// Read an unencrypted generic setting from the registry
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyName">key for the generic setting.</param>
        /// <param name="defaultValue">value to return if the setting doesn't exist or cannot be read.</param>
        /// <param name="fallbackGlobalSetting">lookup the setting from global settings when a local user specific setting is not set.</param>
        /// <returns></returns>
        public static T ReadMmRegistrySetting<T>(string keyName, T defaultValue, bool fallbackGlobalSetting = false)
        {
            T value = defaultValue;

            try
            {
                var setting = Registry.GetValue(MmRegistrySettingsLocation, keyName, null);
                if ((setting == null) && fallbackGlobalSetting)
                {
                    setting = Registry.GetValue(MmGlobalRegistrySettingsLocation, keyName, null);
                }

                if (setting == null)
                {
                    value = defaultValue;
                }
                else if (setting is T)
                {
                    value = (T)setting;
                }
                else
                {
                    setting = Convert.ChangeType(setting, typeof(T));
                    value = (T)setting;
                }
            }
            catch (Exception exception)
            {
                ClientLogManager.LogWriter?.LogException(exception, LogLevel.LogError);
                // Pretend we never saw it, which will lead to reentry.
            }

            return value;
        }

        public static T? ReadMmRegistrySetting<T>(string keyName, T? defaultValue, bool fallbackGlobalSetting = false) where T : struct
        {
            T? value = defaultValue;

            try
            {
                var setting = ReadMmRegistrySetting<object>(keyName, null, fallbackGlobalSetting);

                if (setting == null)
                {
                    value = defaultValue;
                }
                else if (setting is T)
                {
                    value = (T)setting;
                }
                else
                {
                    setting = Convert.ChangeType(setting, typeof(T));
                    value = (T)setting;
                }
            }
            catch (Exception exception)
            {
                ClientLogManager.LogWriter?.LogException(exception, LogLevel.LogError);
                // Pretend we never saw it, which will lead to reentry.
            }

            return value;
        }

        public static String ReadSecureMmRegistrySetting(string keyName, string entropy)
        {
            String value = String.Empty;

            try
            {
                String encodedValue = Registry.GetValue(MmRegistrySettingsLocation, keyName, String.Empty) as String;
                value = DecodeSecureMmRegistryValue(encodedValue, entropy);
            }
            catch (Exception)
            {
                // Do nothing
            }

            return value;
        }

        public static void WriteSecureMmRegistrySetting(string keyName, string entropy, String value)
        {
            try
            {
                var encodedValue = EncodeSecureMmRegistryValue(value, entropy);
                Registry.SetValue(MmRegistrySettingsLocation, keyName, encodedValue);
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        public static String ReadCloudUrl()
        {
            var cloudUrl = String.Empty;

            try
            {
                String keyName = "ElnerexCloudUrl";
                var mmVersionAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
                var globalRegistrySettingsLocation =
                    $@"HKEY_LOCAL_MACHINE\SOFTWARE\Elnerex\MindManager\{mmVersionAssemblyVersion}\Settings";

                object mmAddressKeyValue = Registry.GetValue(globalRegistrySettingsLocation, keyName, null);
                if (mmAddressKeyValue == null)
                {
                    var globalWow6432RegistrySettingsLocation =
                        $@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Elnerex\MindManager\{mmVersionAssemblyVersion}\Settings";
                    mmAddressKeyValue = Registry.GetValue(globalWow6432RegistrySettingsLocation, keyName, String.Empty);
                }

                if (mmAddressKeyValue != null)
                {
                    cloudUrl = mmAddressKeyValue.ToString();
                }
            }
            catch (Exception)
            {
                // Do nothing
            }

            return cloudUrl;
        }
    }
}
