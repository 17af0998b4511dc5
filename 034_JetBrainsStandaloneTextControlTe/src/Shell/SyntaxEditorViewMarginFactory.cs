using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using JetBrains.Application;
using JetBrains.Standalone.TextControl.TextControl.Internal;

namespace JetBrains.Standalone.TextControl.TextControl.Shell
{
  /// <summary>
  /// Makes the margins of each view of the editor: the margin of the text control's error stripe. Written from its
  /// callers (the view factory gives it to the editor; the text control puts its stripe in the margin).
  /// </summary>
  [ShellComponent]
  public class SyntaxEditorViewMarginFactory : IEditorViewMarginFactory
  {
    public IEnumerable<IEditorViewMargin> CreateMargins(IEditorView view)
    {
      yield return new ActiproEditorViewErrorStripeMargin();
    }
  }
}
