using ActiproSoftware.Text;

namespace JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo
{
  /// <summary>The hints of a document's highlightings, written from its caller (the quick info provider): the hint at a position, or null.</summary>
  public interface ISyntaxEditorHintContainer
  {
    SyntaxEditorHint GetHint(TextPosition position, ITextSnapshot snapshot);
  }
}
