// Plain stand-in for Microsoft.Xna.Framework.Content (XNA Framework 3.1): ContentManager loads from loose files
// under its root. Art comes back as blank objects (a texture takes its size from its PNG); string tables and curves
// are read from XNA's XML content format.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Load first looks for the asset name in its cache; on a miss it needs some file named after
    /// the asset, with any extension, in that folder, then ReadAsset builds the object by the
    /// requested type from the .png or .xml beside it and caches it under the name.
    /// </summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        private IServiceProvider serviceProvider;
        private Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, string.Empty) { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            this.serviceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        // The same name gives the same object until Unload.
        public virtual T Load<T>(string assetName)
        {
            object asset;
            if (loadedAssets.TryGetValue(assetName, out asset))
                return (T)asset;

            string path = Path.Combine(RootDirectory, assetName.Replace('\\', '/'));
            string directory = Path.GetDirectoryName(path);
            if (directory.Length == 0)
                directory = ".";
            string[] files = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0)
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");

            asset = ReadAsset(typeof(T), path);
            loadedAssets[assetName] = asset;
            return (T)asset;
        }

        public virtual void Unload()
        {
            // The cache is only forgotten here, while XNA's Unload also disposes each asset it
            // loaded.
            loadedAssets.Clear();
        }

        private GraphicsDevice Device
        {
            get { return ((IGraphicsDeviceService)serviceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        private object ReadAsset(Type type, string path)
        {
            if (type == typeof(Texture2D))
            {
                // Width and height are the first fields of the PNG's IHDR chunk.
                byte[] head = new byte[24];
                using (FileStream stream = File.OpenRead(path + ".png"))
                    stream.ReadExactly(head, 0, head.Length);
                // The texture keeps only the PNG's width and height, and no pixel data is read.
                return new Texture2D(Device, BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(20)));
            }
            if (type == typeof(SpriteFont))
                return new SpriteFont();
            if (type == typeof(Model))
                return new Model(Device);
            if (type == typeof(Effect))
                return new Effect(Device);
            if (type == typeof(Texture3D))
                return new Texture3D(Device);
            if (type == typeof(TextureCube))
                return new TextureCube(Device);
            if (type == typeof(Dictionary<int, string>))
            {
                Dictionary<int, string> table = new Dictionary<int, string>();
                foreach (XmlElement item in ReadXmlAsset(path).SelectNodes("Item"))
                    table.Add(int.Parse(item["Key"].InnerText, CultureInfo.InvariantCulture), item["Value"].InnerText);
                return table;
            }
            if (type == typeof(Curve))
            {
                XmlElement element = ReadXmlAsset(path);
                Curve curve = new Curve();
                curve.PreLoop = Enum.Parse<CurveLoopType>(element["PreLoop"].InnerText.Trim());
                curve.PostLoop = Enum.Parse<CurveLoopType>(element["PostLoop"].InnerText.Trim());
                // Keys: position value tangentIn tangentOut continuity, five to a key.
                string[] keys = element["Keys"].InnerText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i + 4 < keys.Length; i += 5)
                {
                    curve.Keys.Add(new CurveKey(ParseFloat(keys[i]), ParseFloat(keys[i + 1]), ParseFloat(keys[i + 2]),
                        ParseFloat(keys[i + 3]), Enum.Parse<CurveContinuity>(keys[i + 4])));
                }
                return curve;
            }
            throw new ContentLoadException("Cannot load " + path + " as " + type.Name + ".");
        }

        // The <Asset> element of <XnaContent> in <path>.xml.
        private static XmlElement ReadXmlAsset(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path + ".xml");
            return document.DocumentElement["Asset"];
        }

        private static float ParseFloat(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
