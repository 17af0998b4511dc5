using System.Windows;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Standalone.TextControl.TextControl.GutterMarks
{
  /// <summary>
  /// The margin of an editor's view that shows the gutter marks: while the view has an action margin's session (which
  /// the gutter marks service publishes on it), the margin shows the session's marks. Written from its callers (the
  /// service's session "to be used by the action margin", the margin factory).
  /// </summary>
  public class SyntaxEditorActionMargin : FrameworkElement, IEditorViewMargin
  {
    public SyntaxEditorActionMargin(IEditorView editorView, IUIApplication application)
    {
      SyntaxEditorGutterMarksService.GetLiveSessionProperty(editorView).WhenNotNull(Lifetime.Eternal, (lifetime, session) =>
      {
        var view = new SyntaxEditorGutterMarginView(lifetime, editorView, application, session.GutterMarksTransport, session.LinesSession,
          session.SyntaxEditorCoords);
        MarksView = view;
        lifetime.OnTermination(() =>
        {
          if (MarksView == view)
            MarksView = null;
        });
      });
    }

    /// <summary>The view of the marks while there is a session; null otherwise.</summary>
    public UIElement MarksView { get; private set; }
  }
}
