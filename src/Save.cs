using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace pencilCity
{
    public class Save
    {
        /// <summary>
        /// This is the world that is currently saved.
        /// </summary>
        public World savedWorld = new World();

        /// <summary>
        /// This is the default constructor of the Save
        /// </summary>
        public Save()
        {
        }

        /// <summary>
        /// This is the constructor of the Save. This creates the save object for the world.
        /// </summary>
        /// <param name="saveWorld">This is the world object to be saved.</param>
        public Save(World saveWorld)
        {
            this.savedWorld = saveWorld;
        }

        /// <summary>
        /// This is the function to save the world as what ever file name. It also serializes the object into an XML file.
        /// </summary>
        /// <param name="fileName">This is the name of the file to save to.</param>
        public void saveAs(string fileName)
        {
            try
            {
                // The Save object itself is serialized, so the XML root is the Save type and the
                // world is nested inside it.
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                using (StreamWriter fileWriter = new StreamWriter(fileName))
                {
                    serializer.Serialize(fileWriter, this);
                }
            }
            catch
            {
                // Any failure only shows a message box. The caller is never told that the save did
                // not happen.
                MessageBox.Show("Save failed.");
            }
        }

        /// <summary>
        /// This is the load function that reads in the serialized xml docoument and loads a save object.
        /// </summary>
        /// <param name="fileName">This is the name of the file to read in.</param>
        public void load(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            // A missing or unreadable file throws here, before the try block, so the caller
            // receives that exception without any message box.
            StreamReader fileReader = new StreamReader(fileName);

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are rejected and no external resolver is used, so the file cannot pull in
                // outside entities or documents.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                Save loadedSave = (Save)serializer.Deserialize(XmlReader.Create(fileReader, settings));
                // The current world is replaced only when the whole file deserializes. On failure
                // the previous world stays as it was.
                this.savedWorld = loadedSave.savedWorld;
            }
            finally
            {
                // A file that is not a save throws on to the caller, which keeps its city.
                fileReader.Close();
            }
        }
    }
}
