// Stand-in for the platform's root of the text controls' transport: the transports of the running text controls by
// their ids; its owner on the IDE's side hands it out.
using System.Collections.Generic;

namespace JetBrains.TextControl.Transport
{
  public class TextControlTransportRoot
  {
    public IDictionary<RunningTextControlId, TransportTextControl> TransportTextControls { get; } =
      new Dictionary<RunningTextControlId, TransportTextControl>();

    /// <summary>The owner of the root on the IDE's side.</summary>
    public class OnFrontend
    {
      public TextControlTransportRoot Root { get; } = new TextControlTransportRoot();
    }
  }
}
