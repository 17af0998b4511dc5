// Stand-in for the coverage tool's state of the highlighting of one snapshot's coverage: on as the settings say when the
// snapshot opens.
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model
{
  public sealed class SnapshotHighlightingState : ISnapshotHighlightingState
  {
    public SnapshotHighlightingState(Lifetime lifetime, bool enabled)
    {
      HighlightingEnabled = new Property<bool>(lifetime, "SnapshotHighlightingState.HighlightingEnabled", enabled);
    }

    public IProperty<bool> HighlightingEnabled { get; }
  }
}
