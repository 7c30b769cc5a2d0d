using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace WellaTec.Tool
{
    /// <summary>
    /// Reads settings files written by XmlSerializer.
    /// </summary>
    public static class XmlUtils
    {
        // A missing file logs an error and leaves data null.
        public static void Load<T>(string path, ref T data)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Settings file not found: " + path);
                data = default(T);
                return;
            }
            using (var stream = File.OpenRead(path))
            {
                data = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
