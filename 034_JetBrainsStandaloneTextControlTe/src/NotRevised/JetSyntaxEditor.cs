using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace JetBrains.Standalone.TextControl.TextControl.NotRevised
{
  /// <summary>The editor control that the view factory makes for a document. Written from its caller.</summary>
  public class JetSyntaxEditor : SyntaxEditor
  {
  }
}
