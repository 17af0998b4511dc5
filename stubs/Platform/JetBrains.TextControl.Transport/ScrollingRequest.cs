// Stand-in for the platform's request to scroll a text control: to a position, in a way, for a version of the document.
using JetBrains.Application.Changes;

namespace JetBrains.TextControl.Transport
{
  public class ScrollingRequest
  {
    public ScrollingRequest(int position, string scrollType, ModificationStamp modificationStamp)
    {
      Position = position;
      ScrollType = scrollType;
      ModificationStamp = modificationStamp;
    }

    public int Position { get; }

    public string ScrollType { get; }

    public ModificationStamp ModificationStamp { get; }
  }
}
