// Stand-in for iTextSharp's PDF reader: opens the file with PdfPig.
using System;
using UglyToad.PdfPig;

namespace iTextSharp.text.pdf
{
    public class PdfReader : IDisposable
    {
        public PdfReader(string filename)
        {
            Document = PdfDocument.Open(filename);
        }

        internal PdfDocument Document { get; }

        public int NumberOfPages => Document.NumberOfPages;

        public void Dispose()
        {
            Document.Dispose();
        }
    }
}
