using ActiproSoftware.Text;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.TextControl;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.Standalone.TextControl.TextControl.TextControlComponents
{
  /// <summary>
  /// Converts between the document's offsets and the positions of the editor's view, by line and column (the view's text
  /// may break its lines otherwise than the document). Written from its callers (the gutter marks).
  /// </summary>
  public class SyntaxEditorCoords
  {
    private readonly SyntaxEditorEnvoy myEnvoy;
    private readonly IDocument myDocument;
    private readonly IShellLocks myLocks;

    public SyntaxEditorCoords(SyntaxEditorEnvoy envoy, IDocument document, IShellLocks locks)
    {
      myEnvoy = envoy;
      myDocument = document;
      myLocks = locks;
    }

    public TextPosition DocOffsetToTextPosition(int offset)
    {
      myLocks.AssertReadAccessAllowed();
      var coords = myDocument.GetCoordsByOffset(offset);
      return new TextPosition((int) coords.Line, (int) coords.Column);
    }

    /// <summary>The document's offset of the position; null for a position past the document's lines.</summary>
    public DocOffsetAndVirtual? TextPositionToDocOffset(TextPosition position)
    {
      myLocks.AssertReadAccessAllowed();
      if (position.Line >= myDocument.GetLineCount())
        return null;
      return new DocOffsetAndVirtual(myDocument.GetOffsetByCoords(new DocumentCoords((Int32<DocLine>) position.Line, (Int32<DocColumn>) position.Character)));
    }
  }
}
