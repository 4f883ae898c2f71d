/*
 * Keeps the application's settings as string key/value pairs in one process-wide instance, loaded
 * from sp_settings.xml under Utils.SPDDir the first time Instance is read. Each typed property
 * converts to and from the stored string with its own default, writes through the private indexer
 * and raises PropertyChanged. Every write through the indexer saves the whole dictionary back to
 * the file, one child element per key under a Settings root. Missing or unparsable values
 * generally fall back to defaults instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SimplePackingDesktop
{
    class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// Stored in the file by member name.
        /// </summary>
        public enum WeightProcessors { Bizerba, ZeroRequeired, LessThanMinimum }

        /// <summary> Настройки </summary>
        static Settings mS_Settings;
        /// <summary>
        /// Keys are XML element names from the settings file and values their text content. A key
        /// exists only if it was in the file or has been written since.
        /// </summary>
        readonly Dictionary<string, string> m_settings = new();

        /// <summary>
        /// Each constant serves as the dictionary key, the XML element name and the name sent with
        /// PropertyChanged. Renaming one moves the value to a new key, so values already saved
        /// under the old name would no longer be read.
        /// </summary>
        public const string ScaleIdName = "ScaleId";
        public const string PrintByStableName = "PrintByStable";
        public const string MinStableWeightName = "MinStableWeight";
        public const string PrintOnScannerName = "PrintOnScanner";
        public const string WeightProcessorName = "WeightProcessor";
        public const string FastBoxClosingName = "FastBoxClosing";
        public const string FastPalletClosingName = "FastPalletClosing";
        public const string AskNumberOfCopiesName = "AskNumberOfCopies";

        /// <summary>
        /// A relative name, combined with Utils.SPDDir in GetSettingsFileName.
        /// </summary>
        private readonly string m_fileSettingsPath = "sp_settings.xml";

        public static Settings Instance
        {
            get
            {
                // Created lazily on first access. The constructor is private, so this is the only
                // instance, and getters that read Instance[...] use the same dictionary as setters
                // that write this[...].
                return mS_Settings ?? (mS_Settings = new Settings());
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Handlers receive only the property name and read the new value from the property itself.
        /// </summary>
        private void OnPropertyChanged(string propertyName, object? newValue)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private Settings()
        {
            string fileName = GetSettingsFileName();
            // With no file, the dictionary stays empty and every property returns its default.
            if (!File.Exists(fileName))
                return;

            XDocument xmlSettings;

            // The file is read completely and closed before its entries are processed, so Save can
            // overwrite it later.
            using (StreamReader sr = File.OpenText(fileName))
            {
                xmlSettings = XDocument.Load(System.Xml.XmlReader.Create(sr));
            }

            // Each child of the root becomes one entry keyed by its local name; Value flattens any
            // nested text into one string. A repeated element name makes Add throw, so
            // construction fails.
            foreach (var element in xmlSettings.Root.Elements().Select(x => new KeyValuePair<string, string>(x.Name.LocalName, x.Value)))
            {
                m_settings.Add(element.Key, element.Value);
            }
        }

        /// <summary>
        /// Besides building the path, creates the SPDDir folder when it is missing; called both on
        /// load and on every Save.
        /// </summary>
        private string GetSettingsFileName()
        {
            string fileName = Path.Combine(Utils.SPDDir, m_fileSettingsPath);

            if (!Directory.Exists(Path.GetDirectoryName(fileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            }

            return fileName;
        }

        private string? this[string key]
        {
            get
            {
                // Returns null for an absent key; the typed getters turn null into their own
                // defaults.
                if (m_settings.ContainsKey(key))
                    return m_settings[key];

                return null;
            }
            set
            {
                if (m_settings.ContainsKey(key))
                {
                    m_settings[key] = value;
                }
                else
                {
                    m_settings.Add(key, value);
                }

                // Each assignment rewrites the whole file, so setting several properties in a row
                // writes it once per property.
                Save();
            }
        }

        #region "SINGLE MODE"

        public bool IsSingleModeSaveCounters
        {
            get
            {
                // A missing key reads as "False", and any stored value bool.TryParse rejects, such
                // as "1" or "yes", also gives false; the other bool properties below follow the
                // same pattern.
                if (!bool.TryParse(Instance["IsSingleModeSaveCounters"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                // bool.ToString writes "True" or "False", which bool.TryParse reads back
                // case-insensitively.
                this["IsSingleModeSaveCounters"] = value.ToString();
                OnPropertyChanged(nameof(IsSingleModeSaveCounters), value);
            }
        }

        #endregion

        #region "PORTION BY AUTOMATIONS"

        public decimal MinStableWeight
        {
            // Parsed with the current culture, allowing only a leading sign and a decimal point,
            // with no spaces or thousand separators. A value written under one culture may fail to
            // parse under another, and it then reads as 0.
            get => decimal.TryParse(Instance[MinStableWeightName] ?? "0.0", NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out var result) ? result : 0.0M;
            set
            {
                // Written in the current culture so the getter's parse matches it.
                this[MinStableWeightName] = value.ToString(CultureInfo.CurrentCulture);
                OnPropertyChanged(MinStableWeightName, value);
            }
        }

        public bool PrintOnScanner
        {
            get
            {
                if (!bool.TryParse(Instance[PrintOnScannerName] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this[PrintOnScannerName] = value.ToString();
                OnPropertyChanged(PrintOnScannerName, value);
            }
        }

        public bool FastBoxClosing
        {
            get
            {
                if (!bool.TryParse(Instance[FastBoxClosingName] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this[FastBoxClosingName] = value.ToString();
                OnPropertyChanged(FastBoxClosingName, value);
            }
        }

        public bool FastPalletClosing
        {
            get
            {
                if (!bool.TryParse(Instance[FastPalletClosingName] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this[FastPalletClosingName] = value.ToString();
                OnPropertyChanged(FastPalletClosingName, value);
            }
        }

        public bool PrintByStable
        {
            get
            {
                if (!bool.TryParse(Instance[PrintByStableName] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this[PrintByStableName] = value.ToString();
                OnPropertyChanged(PrintByStableName, value);
            }
        }
        #endregion

        public string ScaleId
        {
            // Returns null when the scale id was never stored.
            get { return this[ScaleIdName]; }
            set
            {
                this[ScaleIdName] = value;
                OnPropertyChanged(ScaleIdName, value);
            }
        }

        public string PrinterPortionId
        {
            // Printer matches this against printer Ids; null or an unknown id leaves the portion
            // printer unassigned.
            get { return this["PrinterPortionId"]; }
            set
            {
                this["PrinterPortionId"] = value;
                OnPropertyChanged("PrinterPortionId", value);
            }
        }

        public string? CurrentProject
        {
            get { return this["CurrentProject"]; }
            set
            {
                this["CurrentProject"] = value;
                OnPropertyChanged("CurrentProject", value);
            }
        }

        public WeightProcessors WeightProcessor
        {
            get
            {
                try
                {
                    // Enum.Parse throws on a missing (null) or unknown name, and the catch turns
                    // that into Bizerba. A numeric string is accepted as the underlying value, for
                    // example "1" gives ZeroRequeired.
                    return (WeightProcessors)Enum.Parse(typeof(WeightProcessors), this[WeightProcessorName]);
                }
                catch (Exception)
                {
                    return WeightProcessors.Bizerba;
                }
            }
            set
            {
                // Stores the member name, for example "LessThanMinimum", which the getter parses
                // back.
                this[WeightProcessorName] = Enum.GetName(typeof(WeightProcessors), value);
                OnPropertyChanged(WeightProcessorName, value);
            }
        }

        public string? ScalePort
        {
            get { return this["ScalePort"]; }
            set
            {
                this["ScalePort"] = value;
                OnPropertyChanged("ScalePort", value);
            }
        }

        public string? Language
        {
            get { return this["Language"]; }
            set
            {
                this["Language"] = value;
                OnPropertyChanged("Language", value);
            }
        }

        public bool AskNumberOfCopies
        {
            get
            {
                if (!bool.TryParse(Instance[AskNumberOfCopiesName] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this[AskNumberOfCopiesName] = value.ToString();
                OnPropertyChanged(AskNumberOfCopiesName, value);
            }
        }

        public bool CheckUpdates
        {
            get
            {
                if (!bool.TryParse(Instance["CheckUpdates"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["CheckUpdates"] = value.ToString();
                OnPropertyChanged("CheckUpdates", value);
            }
        }

        public int UpdateChannel
        {
            get
            {
                // TryParse leaves result at 0 on failure, so a missing or non-numeric value reads
                // as channel 0.
                int.TryParse(Instance["UpdateChannel"] ?? "0", out var result);
                return result;
            }
            set
            {
                this["UpdateChannel"] = value.ToString(CultureInfo.CurrentCulture);
                OnPropertyChanged("UpdateChannel", value);
            }
        }

        public bool IsUseScanner
        {
            get
            {
                // The initial true is overwritten by TryParse, so missing or invalid values read
                // as false, as in the other flags.
                bool result = true;
                if (!bool.TryParse(Instance["IsUseScanner"] ?? "False", out result))
                    result = false;
                return result;
            }
            set
            {
                this["IsUseScanner"] = value.ToString();
                OnPropertyChanged("IsUseScanner", value);
            }
        }

        public string LogFileName
        {
            get
            {
                var logFileName = this["LogFileName"];
                // A missing or blank value is replaced by simplepacking.log under Utils.SPDDir.
                // The getter stores that default, which saves the file and raises PropertyChanged,
                // so merely reading the property can write to disk.
                if (string.IsNullOrWhiteSpace(logFileName))
                {
                    logFileName = Path.Combine(Utils.SPDDir, "simplepacking.log");
                    this["LogFileName"] = logFileName;
                    OnPropertyChanged("LogFileName", logFileName);
                }
                return logFileName;
            }
            set
            {
                this["LogFileName"] = value;
                OnPropertyChanged("LogFileName", value);
            }
        }

        public string MagazinFileName
        {
            get
            {
                var logFileName = this["MagazinFileName"];
                // Same default-and-store behavior as LogFileName, using log.csv in the SPDDir
                // folder.
                if (string.IsNullOrWhiteSpace(logFileName))
                {
                    logFileName = Path.Combine(Utils.SPDDir, "log.csv");
                    this["MagazinFileName"] = logFileName;
                    OnPropertyChanged("MagazinFileName", logFileName);
                }
                return logFileName;
            }
            set
            {
                this["MagazinFileName"] = value;
                OnPropertyChanged("MagazinFileName", value);
            }
        }

        public string ProductsPrintModeLogFileName
        {
            get
            {
                var logFileName = this["ProductsPrintModeLogFileName"];
                // Same default-and-store behavior, using products_print_mode_log.csv in the SPDDir
                // folder.
                if (string.IsNullOrWhiteSpace(logFileName))
                {
                    logFileName = Path.Combine(Utils.SPDDir, "products_print_mode_log.csv");
                    this["ProductsPrintModeLogFileName"] = logFileName;
                    OnPropertyChanged("ProductsPrintModeLogFileName", logFileName);
                }
                return logFileName;
            }
            set
            {
                this["ProductsPrintModeLogFileName"] = value;
                OnPropertyChanged("ProductsPrintModeLogFileName", value);
            }
        }

        public string PLUKeyboard
        {
            // Null when no keyboard was stored.
            get { return this["PLUKeyboard"]; }
            set
            {
                this["PLUKeyboard"] = value;
                OnPropertyChanged("PLUKeyboard", value);
            }
        }

        public bool IsUsedPLUKeyboard
        {
            get
            {
                if (!bool.TryParse(Instance["IsUsedPLUKeyboard"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["IsUsedPLUKeyboard"] = value.ToString();
                OnPropertyChanged("IsUsedPLUKeyboard", value);
            }
        }

        public string PrinterBoxId
        {
            // Used by Printer to pick the box printer; null or an unknown id leaves it unassigned.
            get { return this["PrinterBoxId"]; }
            set
            {
                this["PrinterBoxId"] = value;
                OnPropertyChanged("PrinterBoxId", value);
            }
        }

        public string PrinterPalletId
        {
            // Used by Printer to pick the pallet printer in the same way.
            get { return this["PrinterPalletId"]; }
            set
            {
                this["PrinterPalletId"] = value;
                OnPropertyChanged("PrinterPalletId", value);
            }
        }

        public bool IsWithoutScale
        {
            get
            {
                if (!bool.TryParse(Instance["IsWithoutScale"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["IsWithoutScale"] = value.ToString();
                OnPropertyChanged("IsWithoutScale", value);
            }
        }

        public decimal Tolerance
        {
            // Parsed under the same culture rules as MinStableWeight; missing or unparsable values
            // read as 0.
            get => decimal.TryParse(Instance["Tolerance"] ?? "0.0", NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out var result) ? result : 0.0M;
            set
            {
                this["Tolerance"] = value.ToString(CultureInfo.CurrentCulture);
                OnPropertyChanged("Tolerance", value);
            }
        }

        public bool IsGroupModeSaveCounters
        {
            get
            {
                if (!bool.TryParse(Instance["IsGroupModeSaveCounters"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["IsGroupModeSaveCounters"] = value.ToString();
                OnPropertyChanged("IsGroupModeSaveCounters", value);
            }
        }

        public bool IsProductModeSaveCounters
        {
            get
            {
                if (!bool.TryParse(Instance["IsProductModeSaveCounters"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["IsProductModeSaveCounters"] = value.ToString();
                OnPropertyChanged("IsProductModeSaveCounters", value);
            }
        }

        public bool ComparatorMode
        {
            get
            {
                if (!bool.TryParse(Instance["ComparatorMode"] ?? "False", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["ComparatorMode"] = value.ToString();
                OnPropertyChanged("ComparatorMode", value);
            }
        }

        public bool IsPrintPortionLabel
        {
            get
            {
                // Unlike the other flags, a missing key reads as true; a stored value that
                // bool.TryParse rejects still gives false.
                if (!bool.TryParse(Instance["IsPrintPortionLabel"] ?? "True", out var result))
                    result = false;
                return result;
            }
            set
            {
                this["IsPrintPortionLabel"] = value.ToString();
                OnPropertyChanged("IsPrintPortionLabel", value);
            }
        }

        public void Save()
        {
            // Builds a new document from the dictionary in its enumeration order and replaces the
            // file. A key set to null is written as an empty element, so after a reload it reads
            // as an empty string rather than null.
            XDocument doc = new XDocument();
            XElement xmlSettings = new XElement("Settings");

            foreach (var setting in m_settings)
            {
                XElement element = new XElement(setting.Key, setting.Value);
                xmlSettings.Add(element);
            }

            doc.Add(xmlSettings);
            try
            {
                // Write errors, such as a locked or read-only file, are logged through
                // ServiceLocator.Logger and not rethrown, so the in-memory value stays changed
                // even when the file was not updated.
                doc.Save(GetSettingsFileName());
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex);
            }
        }
    }
}
