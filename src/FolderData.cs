using System.Xml;

namespace Dk_ExchangeObjects.Dk_ExchangeObjects
{
    /// <summary>
    /// A backup folder's sync data, read from its plain XML .DK_ExchSyncData file.
    /// </summary>
    public class FolderData
    {
        string fileName;
        public string DataFullName;

        public FolderData(string fileName)
        {
            this.fileName = fileName;
        }

        public void Desrialize()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            DataFullName = doc.SelectSingleNode("/FolderData/DataFullName").InnerText;
        }
    }
}
