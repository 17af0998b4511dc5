// Stand-in for the coverage tool's state of the highlighting of coverage in the editor: on or off, whatever snapshot is
// shown.
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface
{
  public interface IGlobalHighlightingState
  {
    IProperty<bool> HighlightingEnabled { get; }
  }
}
