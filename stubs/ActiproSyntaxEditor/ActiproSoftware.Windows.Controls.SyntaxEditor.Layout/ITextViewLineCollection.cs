// Stand-in for the commercial code editor's laid-out lines of a view, from the top.
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Layout
{
  public interface ITextViewLineCollection : IReadOnlyList<ITextViewLine>
  {
  }
}
