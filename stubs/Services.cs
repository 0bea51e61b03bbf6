// Stand-in for the host program's services to its plug-ins: localized strings, settings, the
// browser, usage metrics, view model bases, encryption and the host's paths and facts.
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using System.Xml.Linq;
using PELVOVANCareToolkit.APIs;

namespace PELVOVANCareToolkit.Localization
{
    public interface ILocalizationService
    {
        string GetLocalizedResource(string pluginName, string key);
        T GetLocalizedResource<T>(string pluginName, string key);
    }

    /// <summary>
    /// Reads each plug-in's string table, Strings/(plug-in name).txt beside the program, which holds
    /// one "key=text" a line. A key that the table lacks, or a plug-in with no table, gives null.
    /// </summary>
    [Export(typeof(ILocalizationService))]
    public class LocalizationService : ILocalizationService
    {
        public string GetLocalizedResource(string pluginName, string key)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strings", pluginName + ".txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.StartsWith(key + "=", StringComparison.Ordinal))
                    {
                        return line.Substring(key.Length + 1);
                    }
                }
            }

            return null;
        }

        public T GetLocalizedResource<T>(string pluginName, string key)
        {
            return (T)(object)GetLocalizedResource(pluginName, key);
        }
    }
}

namespace PELVOVANCareToolkit.APIs
{
    public interface IConfigManager
    {
        string GetConfig(string pluginName, string key, string defaultValue);
        void SetConfig(string pluginName, string key, string value);
    }

    /// <summary>
    /// Keeps settings by plug-in and key in one XML file: the ConfigFilePath app setting, else
    /// Config.xml beside the program.
    /// </summary>
    [Export(typeof(IConfigManager))]
    public class ConfigManager : IConfigManager
    {
        public static string FilePath { get; set; } = ConfigurationManager.AppSettings["ConfigFilePath"]
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml");

        public string GetConfig(string pluginName, string key, string defaultValue)
        {
            XElement setting = Find(Load(), pluginName, key);
            return setting == null ? defaultValue : (string)setting.Attribute("Value");
        }

        public void SetConfig(string pluginName, string key, string value)
        {
            XDocument doc = Load();
            XElement setting = Find(doc, pluginName, key);
            if (setting == null)
            {
                setting = new XElement("Setting", new XAttribute("Plugin", pluginName), new XAttribute("Key", key));
                doc.Root.Add(setting);
            }

            setting.SetAttributeValue("Value", value);
            doc.Save(FilePath);
        }

        private static XDocument Load()
        {
            return File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement("Config"));
        }

        private static XElement Find(XDocument doc, string pluginName, string key)
        {
            return doc.Root.Elements("Setting").FirstOrDefault(
                s => (string)s.Attribute("Plugin") == pluginName && (string)s.Attribute("Key") == key);
        }
    }

    public interface ILaunchBrowser
    {
        void LaunchBrowser(string url);
    }

    /// <summary>
    /// Opens a URL with the shell, in the user's browser.
    /// </summary>
    [Export(typeof(ILaunchBrowser))]
    public class LaunchBrowserService : ILaunchBrowser
    {
        public void LaunchBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}

namespace PELVOVANCareToolkit.Metrics
{
    public enum ApplicationIDEnum
    {
        VCC
    }

    /// <summary>
    /// Writes each usage item to the trace log.
    /// </summary>
    public static class MetricsController
    {
        public static void LogItem(string category, string item, string action, string value = null, string[] details = null)
        {
            Trace.WriteLine(string.Join(", ", new[] { category, item, action, value }.Concat(details ?? new string[0])), "Metrics");
        }

        public static void LogItem(ApplicationIDEnum application, string buildVersion, string item, string action, string value, string[] details)
        {
            LogItem(application + " " + buildVersion, item, action, value, details);
        }
    }
}

namespace PELVOVANCareToolkit.BaseClasses
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}

namespace PELVOVANCareToolkit.Encryption
{
    public static class KeyUtilities
    {
        /// <summary>
        /// AES over Base64 text: the random IV first, then the cipher text. The key is this
        /// stand-in's own.
        /// </summary>
        public static class Aes
        {
            private static readonly byte[] Key = System.Security.Cryptography.SHA256.Create()
                .ComputeHash(Encoding.UTF8.GetBytes("PELVOVANCare.Common stand-in"));

            public static bool EncryptString(string plainText, out string cipherText)
            {
                using (var aes = System.Security.Cryptography.Aes.Create())
                {
                    aes.Key = Key;
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                    cipherText = Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                }

                return true;
            }

            public static bool DecryptString(string cipherText, out string plainText)
            {
                try
                {
                    byte[] data = Convert.FromBase64String(cipherText);
                    using (var aes = System.Security.Cryptography.Aes.Create())
                    {
                        aes.Key = Key;
                        aes.IV = data.Take(16).ToArray();
                        plainText = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
                    }

                    return true;
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is System.Security.Cryptography.CryptographicException)
                {
                    plainText = string.Empty;
                    return false;
                }
            }
        }
    }
}

namespace PELVOVANCare.Utilities
{
    public static class VCPathManager
    {
        /// <summary>
        /// The message file: the VCMessageXmlFilePath app setting, else Message.xml beside the program.
        /// </summary>
        public static string VCMessageXmlFilePath { get; set; } = ConfigurationManager.AppSettings["VCMessageXmlFilePath"]
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Message.xml");
    }
}

namespace PELVOVANCare.Utilities.VCUtilities
{
    public class VCCommonFunc
    {
        public static readonly VCCommonFunc Instance = new VCCommonFunc();

        /// <summary>
        /// Whether the host shows hot topics: its own EnableHotTopics setting.
        /// </summary>
        public bool SupportHotTopics()
        {
            return "True".Equals(new ConfigManager().GetConfig(string.Empty, "EnableHotTopics", "False"), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The host program's version.
        /// </summary>
        public string GetBuildVersion()
        {
            return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
        }
    }
}
