// Stand-in for the Microsoft Word interop members the report calls: Word can't run here, so a
// document is the text of its word/document.xml, edited in place and written into a copy of the .docx.
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();
    }

    public class Documents
    {
        public Document Open(ref object FileName, params object[] options) => new Document((string)FileName);
    }

    public class Document
    {
        private const string Body = "word/document.xml";
        private readonly string path;
        internal string xml;

        internal Document(string path)
        {
            this.path = path;
            using (var zip = ZipFile.OpenRead(path))
            using (var reader = new StreamReader(zip.GetEntry(Body).Open()))
                xml = reader.ReadToEnd();
        }

        public Range Content => new Range(this);

        public void SaveAs2(ref object FileName, params object[] options)
        {
            var copy = Path.GetFullPath((string)FileName);
            File.Copy(path, copy, true);
            using (var zip = ZipFile.Open(copy, ZipArchiveMode.Update))
            {
                zip.GetEntry(Body).Delete();
                using (var writer = new StreamWriter(zip.CreateEntry(Body).Open(), new UTF8Encoding(false)))
                    writer.Write(xml);
            }
        }
    }

    public class Range
    {
        internal Range(Document document)
        {
            Find = new Find(document);
        }

        public Find Find { get; }
    }

    public class Find
    {
        private readonly Document document;

        internal Find(Document document)
        {
            this.document = document;
        }

        public void ClearFormatting() { }

        // Replaces the first occurrence; "\r" in the new text starts a new line.
        public bool Execute(string FindText, string ReplaceWith)
        {
            var found = SecurityElement.Escape(FindText);
            // Matches the raw XML only, so text split across runs is missed, unlike Word, which
            // searches the document's text.
            var at = document.xml.IndexOf(found, System.StringComparison.Ordinal);
            if (at < 0)
                return false;
            var text = SecurityElement.Escape(ReplaceWith).Replace("\r", "</w:t><w:br/><w:t xml:space=\"preserve\">");
            document.xml = document.xml.Remove(at, found.Length).Insert(at, text);
            return true;
        }
    }
}
