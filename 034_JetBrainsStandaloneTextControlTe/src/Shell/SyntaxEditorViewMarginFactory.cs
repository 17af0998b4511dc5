using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using JetBrains.Application;
using JetBrains.Application.UI.Components;
using JetBrains.Standalone.TextControl.TextControl.GutterMarks;
using JetBrains.Standalone.TextControl.TextControl.Internal;

namespace JetBrains.Standalone.TextControl.TextControl.Shell
{
  /// <summary>
  /// Makes the margins of each view of the editor: the margin of the gutter marks and that of the text control's error
  /// stripe. Written from its
  /// callers (the view factory gives it to the editor; the text control puts its stripe in its margin).
  /// </summary>
  [ShellComponent]
  public class SyntaxEditorViewMarginFactory : IEditorViewMarginFactory
  {
    private readonly IUIApplication myApplication;

    public SyntaxEditorViewMarginFactory(IUIApplication application)
    {
      myApplication = application;
    }

    public IEnumerable<IEditorViewMargin> CreateMargins(IEditorView view)
    {
      yield return new SyntaxEditorActionMargin(view, myApplication);
      yield return new ActiproEditorViewErrorStripeMargin();
    }
  }
}
