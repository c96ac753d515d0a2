// Stand-in for Redemption, the Windows COM library that reaches Outlook's MAPI and PST files; it
// cannot run here. A PST store is a plain XML file of nested <folder name="..."> elements holding
// <item> elements, an item's text being its subject. There is no MAPI profile, so logons do nothing.
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Redemption
{
    public class RDOSession
    {
        public RDOStores Stores = new RDOStores();

        public void Logon(object profileName, object password, object showDialog, object newSession, object parentWindowHandle, object noMailIntegration) { }

        public void LogonExchangeMailbox(string user, string serverName) { }

        public void Logoff() { }
    }

    public class RDOStores
    {
        public RDOPstStore AddPSTStore(string path, object format, object displayName)
        {
            return new RDOPstStore(path);
        }
    }

    public interface IRDOPstStore
    {
        RDOFolder IPMRootFolder { get; }
        void Save();
        void Remove();
    }

    public class RDOPstStore : IRDOPstStore
    {
        string path;

        public RDOPstStore(string path)
        {
            this.path = path;
            IPMRootFolder = new RDOFolder(File.Exists(path) ? XElement.Load(path) : new XElement("folder"));
        }

        public RDOFolder IPMRootFolder { get; private set; }

        public void Save()
        {
            IPMRootFolder.Element.Save(path);
        }

        public void Remove() { }
    }

    public class RDOFolder
    {
        internal XElement Element;

        internal RDOFolder(XElement element)
        {
            Element = element;
        }

        public string Name { get { return (string)Element.Attribute("name"); } }

        public RDOFolders Folders { get { return new RDOFolders(Element); } }

        public RDOItems Items { get { return new RDOItems(Element); } }
    }

    public class RDOFolders
    {
        XElement parent;

        internal RDOFolders(XElement parent)
        {
            this.parent = parent;
        }

        public int Count { get { return parent.Elements("folder").Count(); } }

        // Numbered from 1, as in the COM library.
        public RDOFolder this[int index] { get { return new RDOFolder(parent.Elements("folder").ElementAt(index - 1)); } }

        public RDOFolder Add(string name)
        {
            XElement folder = new XElement("folder", new XAttribute("name", name));
            parent.Add(folder);
            return new RDOFolder(folder);
        }
    }

    public class RDOItems
    {
        XElement parent;

        internal RDOItems(XElement parent)
        {
            this.parent = parent;
        }

        public int Count { get { return parent.Elements("item").Count(); } }

        // Numbered from 1, as in the COM library.
        public RDOMail this[int index] { get { return new RDOMail(parent.Elements("item").ElementAt(index - 1)); } }
    }

    public class RDOMail
    {
        XElement element;

        internal RDOMail(XElement element)
        {
            this.element = element;
        }

        public string Subject { get { return element.Value; } }

        public void CopyTo(RDOFolder folder)
        {
            folder.Element.Add(new XElement(element));
        }
    }
}
