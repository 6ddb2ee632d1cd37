// Stand-in for AMS.Profile's Xml profile: the values kept in an XML file
// <profile><section name="..."><entry name="...">value</entry></section></profile>,
// written at every change.
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AMS.Profile
{
    public class Xml : Profile
    {
        private readonly object sync = new object();

        public Xml(string fileName)
        {
            Name = fileName;
        }

        public string Name { get; }

        private XDocument Load()
        {
            return File.Exists(Name) ? XDocument.Load(Name) : new XDocument(new XElement("profile"));
        }

        private static XElement Find(XContainer parent, string tag, string name)
        {
            return parent?.Elements(tag).FirstOrDefault(e => (string)e.Attribute("name") == name);
        }

        public override object GetValue(string section, string entry)
        {
            lock (sync)
            {
                return Find(Find(Load().Root, "section", section), "entry", entry)?.Value;
            }
        }

        public override void SetValue(string section, string entry, object value)
        {
            lock (sync)
            {
                XDocument doc = Load();
                XElement sectionElement = Find(doc.Root, "section", section);
                if (sectionElement == null)
                    doc.Root.Add(sectionElement = new XElement("section", new XAttribute("name", section)));
                XElement entryElement = Find(sectionElement, "entry", entry);
                if (entryElement == null)
                    sectionElement.Add(entryElement = new XElement("entry", new XAttribute("name", entry)));
                // A null value is written here as an empty entry, while the AMS.Profile library
                // removes the entry when SetValue gets null.
                entryElement.Value = AsText(value);
                Save(doc);
            }
        }

        public override void RemoveEntry(string section, string entry)
        {
            lock (sync)
            {
                XDocument doc = Load();
                XElement entryElement = Find(Find(doc.Root, "section", section), "entry", entry);
                if (entryElement != null)
                {
                    entryElement.Remove();
                    Save(doc);
                }
            }
        }

        private void Save(XDocument doc)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(Name));
            Directory.CreateDirectory(folder);
            doc.Save(Name);
        }
    }
}
