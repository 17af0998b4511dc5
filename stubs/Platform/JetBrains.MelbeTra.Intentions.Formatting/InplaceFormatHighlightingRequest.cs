// Stand-in for the language engine's request to highlight the range being formatted while its settings are configured
// (an engine, not rebuilt).
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public class InplaceFormatHighlightingRequest
  {
    public InplaceFormatHighlightingRequest(Lifetime lifetime, DocumentRange range)
    {
      Lifetime = lifetime;
      Range = range;
    }

    public Lifetime Lifetime { get; }

    public DocumentRange Range { get; }
  }
}
