// Stand-in for the IDE integration's transport of a text control between the backend and Visual Studio's editor: the
// bag of values that either side puts there for the text control (the IntelliSense transport, say).
using JetBrains.DataFlow;

namespace JetBrains.TextControl.Transport
{
  public class TransportTextControl
  {
    public PropertyBag PropertyBag { get; } = new PropertyBag();
  }
}
