// Stand-in for the XNA Framework 4.0 content manager: textures are read from PNG files and fonts
// from XNA's XML font descriptions (.spritefont), under RootDirectory beside the program.
using System;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        internal ContentManager()
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory,
                                       assetName.Replace('\\', Path.DirectorySeparatorChar));
            if (typeof(T) == typeof(Texture2D))
                return (T)(object)new Texture2D(path + ".png");
            if (typeof(T) == typeof(SpriteFont))
            {
                XmlDocument description = new XmlDocument();
                description.Load(path + ".spritefont");
                return (T)(object)new SpriteFont(description.SelectSingleNode("//FontName").InnerText,
                    float.Parse(description.SelectSingleNode("//Size").InnerText, System.Globalization.CultureInfo.InvariantCulture));
            }
            throw new NotSupportedException("Cannot load " + assetName + " as " + typeof(T).Name + ".");
        }
    }
}
