// Stand-in for NetOffice's Word documents: no office suite here, so a document is read with the Open XML SDK, which
// gives a .docx's text (its paragraphs, one a line); a file that is no Word document fails to open.
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace NetOffice.WordApi
{
    public class Documents
    {
        public Document Open(string fileName, object confirmConversions, object readOnly)
        {
            using (var document = WordprocessingDocument.Open(fileName, false))
            {
                var paragraphs = document.MainDocumentPart?.Document?.Body?.Descendants<Paragraph>().Select(p => p.InnerText) ?? Enumerable.Empty<string>();
                return new Document(new Range(string.Join("\n", paragraphs)));
            }
        }
    }
}
