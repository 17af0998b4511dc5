// Stand-in for the IDE's window frame of a document view (the host's; the IDE shows it): open or not, and its closing,
// which the host signals.
using JetBrains.DataFlow;

namespace JetBrains.UI.PersistableDocument
{
  public class PersistableViewFrame
  {
    public bool IsOpen { get; private set; }

    public SimpleSignal Closed { get; } = new SimpleSignal("PersistableViewFrame.Closed");

    public void Open() => IsOpen = true;

    public void Close()
    {
      IsOpen = false;
      Closed.Fire();
    }
  }
}
