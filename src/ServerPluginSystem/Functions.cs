using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

namespace ServerPluginSystem
{
    /// <summary>
    /// Collection of function that would be used anywhere and in any situations.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Loads all plugin in a folder
        /// </summary>
        /// <typeparam name="T">Type interface</typeparam>
        /// <param name="folder">Path of the plugin folder</param>
        public static List<T> GetPlugins<T>(string folder)
        {
            string[] dll = Directory.GetFiles(folder, "*.dll");
            List<T> Plugins = new List<T>();

            foreach (string file in dll)
            {
                try
                {
                    Assembly asm = Assembly.LoadFile(file);

                    foreach (Type type in asm.GetTypes())
                    {
                        if (!type.IsClass || type.IsNotPublic) 
                            continue;
 
                        Type[] interfaces = type.GetInterfaces();
                        if (interfaces.Contains(typeof(T)))
                        {
                            Plugins.Add((T)Activator.CreateInstance(type));
                        }
                    }

                }
                catch
                {
                }
            }

            return Plugins;
        }

        /// <summary>
        /// Creates a folder if it doesn't exist.
        /// </summary>
        /// <param name="filepath">Path of the folder</param>
        public static void CreateFolderIfNotExist(string filepath)
        {
            try
            {
                if (! Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads an object from a XML file. If the file doesn't exit, it uses the object in parameter.
        /// </summary>
        public static object LoadSettings(string filepath, object o)
        {
            XmlSerializer Serializer = new XmlSerializer(o.GetType());
            object Settings;
            if (File.Exists(filepath))
            {
                using (TextReader reader = new StreamReader(filepath))
                {
                    Settings = Serializer.Deserialize(reader);
                }
            }
            else
            {
                using (TextWriter writer = new StreamWriter(filepath))
                {
                    Serializer.Serialize(writer, o);
                }
                return o;
            }

            return Settings;
        }

        /// <summary>
        /// Converts an int to an hexadecimal with 2 chars.
        /// </summary>
        public static string IntToHex(int number)
        {
            string hex = string.Format("{0:x}", number);
            if (hex.Length == 1)
                hex = string.Format("0{0}", hex);

            return hex;
        }
    }
}
