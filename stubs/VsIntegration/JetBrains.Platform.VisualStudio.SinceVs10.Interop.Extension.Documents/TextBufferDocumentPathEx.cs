// Stand-in for the IDE integration's path of the file that a text buffer of Visual Studio's editor holds: that of the
// buffer's text document, null for a buffer of no file.
using Microsoft.VisualStudio.Text;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.Documents
{
  public static class TextBufferDocumentPathEx
  {
    public static string TryGetPathFromTextDocument(this ITextBuffer textBuffer) =>
      textBuffer.Properties.TryGetProperty(typeof(ITextDocument), out ITextDocument document) ? document.FilePath : null;
  }
}
