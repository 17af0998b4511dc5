using System.Windows;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;

namespace JetBrains.Standalone.TextControl.TextControl.Internal
{
  /// <summary>
  /// The margin of an editor's view that holds the text control's error stripe. Written from its caller (the text
  /// control, which puts its stripe in it).
  /// </summary>
  public class ActiproEditorViewErrorStripeMargin : FrameworkElement, IEditorViewMargin
  {
    public SyntaxEditorErrorStripeControl VisualElement { get; set; }
  }
}
