using System;
using System.IO;
using System.Xml.Serialization;

namespace Torritix.Obviria.Update.XmlModels
{
    /// <summary>
    /// Reads the catalog files; their element and attribute names are the names of the model
    /// properties.
    /// </summary>
    public static class XmlSerialized
    {
        /// <summary>
        /// Reads a file, named by its path or by a file URI, into a model of type T.
        /// </summary>
        public static T LoadFromFile<T>(string filePath)
        {
            string path = Uri.TryCreate(filePath, UriKind.Absolute, out Uri uri) && uri.IsFile ? uri.LocalPath : filePath;
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
