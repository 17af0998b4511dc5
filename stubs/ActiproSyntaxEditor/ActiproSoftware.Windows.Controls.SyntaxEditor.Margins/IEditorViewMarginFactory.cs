// Stand-in for the commercial code editor's maker of margins: the margins of a view, as the view is made.
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Margins
{
  public interface IEditorViewMarginFactory
  {
    IEnumerable<IEditorViewMargin> CreateMargins(IEditorView view);
  }
}
