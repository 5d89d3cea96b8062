/*
 * Holds server settings that are serialized to XML under a ServerSettings root: default port and
 * per-IP connection limit, plus a list of named custom settings that can be looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ServerPluginSystem
{
    [XmlRoot("ServerSettings")]
    public class ServerSettings
    {
        public int Port = 9367;
        public int MaxConnectionsPerIP = 50;

        object objLockThis = new object();
        /// <summary>
        /// Serialized as a CustomSettings element with one Setting child per list entry.
        /// </summary>
        [XmlArray("CustomSettings"), XmlArrayItem("Setting")]
        public List<CustomSetting> Settings
        {
            get { return CustomSettings; }
            set
            {
                lock (objLockThis)
                {
                    CustomSettings = value;
                }
            }
        }
        private List<CustomSetting> CustomSettings = new List<CustomSetting>();

        /// <summary>
        /// Get a CustomSetting from a name.
        /// </summary>
        public CustomSetting FindSettings(string name)
        {
            // A null or empty name returns null without searching the list.
            if (String.IsNullOrEmpty(name))
                return null;

            // Returns the first entry whose name matches exactly, with a case-sensitive
            // comparison, or null if none matches.
            CustomSetting t = Settings.Find(delegate(CustomSetting u) { return u.Name == name; });
            return t;
        }
    }

    public class CustomSetting
    {
        public string Name;
        public object Value;
    }
}
