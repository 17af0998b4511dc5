// Stand-in for the language engine's highlighting of the range being formatted (an engine, not rebuilt): the request
// highlighted, until its lifetime ends.
using JetBrains.Annotations;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public class InplaceFormatHighlightingManager
  {
    public static InplaceFormatHighlightingManager Instance { get; } = new InplaceFormatHighlightingManager();

    [CanBeNull] public InplaceFormatHighlightingRequest Current { get; private set; }

    public void InitHighlighting(InplaceFormatHighlightingRequest request)
    {
      Current = request;
      request.Lifetime.OnTermination(() =>
      {
        if (Current == request)
          Current = null;
      });
    }
  }
}
