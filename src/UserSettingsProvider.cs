using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace TalleZo
{
    /// <summary>
    /// Keeps the roaming user settings in one XML file of names and serialized values in the
    /// version-free data folder, so saved settings outlive an upgrade as the Pending and Logs
    /// folders do. Values not yet stored come back as the property's default.
    /// </summary>
    public class UserSettingsProvider : SettingsProvider
    {
        private const string SETTINGS_FILENAME = "UserSettings.xml";

        public override string ApplicationName
        {
            get { return Application.ProductName; }
            set { }
        }

        public override void Initialize(string Name, NameValueCollection Config)
        {
            // Settings creates the provider from its attribute without a name
            base.Initialize(string.IsNullOrEmpty(Name) ? "UserSettingsProvider" : Name, Config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext Context,
            SettingsPropertyCollection Collection)
        {
            XmlDocument Doc = LoadSettings();
            SettingsPropertyValueCollection Values = new SettingsPropertyValueCollection();

            foreach (SettingsProperty Property in Collection)
            {
                SettingsPropertyValue Value = new SettingsPropertyValue(Property);
                XmlElement Stored = FindSetting(Doc, Property.Name);
                if (Stored != null)
                {
                    Value.SerializedValue = Stored.InnerText;
                    Value.IsDirty = false;
                }
                Values.Add(Value);
            }
            return Values;
        }

        public override void SetPropertyValues(SettingsContext Context, SettingsPropertyValueCollection Collection)
        {
            XmlDocument Doc = LoadSettings();

            foreach (SettingsPropertyValue Value in Collection)
            {
                // Values that were not changed keep what the file already holds
                if (!Value.IsDirty)
                {
                    continue;
                }

                XmlElement Setting = FindSetting(Doc, Value.Name);
                if (Setting == null)
                {
                    Setting = Doc.CreateElement("setting");
                    Setting.SetAttribute("name", Value.Name);
                    Doc.DocumentElement.AppendChild(Setting);
                }
                Setting.InnerText = Convert.ToString(Value.SerializedValue, CultureInfo.InvariantCulture);
            }
            Doc.Save(GetSettingsFilename());
        }

        private static string GetSettingsFilename()
        {
            return Path.Combine(Utils.GetDataDirectory(), SETTINGS_FILENAME);
        }

        private static XmlDocument LoadSettings()
        {
            XmlDocument Doc = new XmlDocument();
            if (File.Exists(GetSettingsFilename()))
            {
                Doc.Load(GetSettingsFilename());
            }
            else
            {
                Doc.AppendChild(Doc.CreateElement("settings"));
            }
            return Doc;
        }

        private static XmlElement FindSetting(XmlDocument Doc, string Name)
        {
            foreach (XmlElement Setting in Doc.DocumentElement.ChildNodes)
            {
                if (Setting.GetAttribute("name") == Name)
                {
                    return Setting;
                }
            }
            return null;
        }
    }
}
