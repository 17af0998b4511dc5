using JetBrains.DataFlow;

namespace JetBrains.Standalone.TextControl.TextControl.TextControlComponents
{
  /// <summary>
  /// The part of a text control's transport that only a text control over the editor has, kept in the transport's
  /// property bag under its id. Written from its caller (the view factory).
  /// </summary>
  public class SyntaxEditorSpecificTransport
  {
    public static readonly PropertyId<SyntaxEditorSpecificTransport> PropertyBagId = PropertyId.Create<SyntaxEditorSpecificTransport>("SyntaxEditorSpecificTransport");
  }
}
