// Stand-in for the platform's component of the protocol of this process and of its side of the connection.
using JetBrains.DataFlow;

namespace JetBrains.Platform.RdFramework
{
  public class ProtocolComponent
  {
    public ProtocolComponent(bool isBackend)
    {
      IsBackend = new Property<bool>("IsBackend", isBackend);
    }

    /// <summary>Whether this process is the backend of the connection.</summary>
    public IProperty<bool> IsBackend { get; }
  }
}
