// Stand-in for the platform's transport of a text control between the backend and the IDE's editor: one for each text
// control, kept here for the stand-ins' text controls.
using System.Runtime.CompilerServices;
using JetBrains.TextControl.Transport;

namespace JetBrains.TextControl
{
  public static class TextControlTransportEx
  {
    private static readonly ConditionalWeakTable<ITextControl, TransportTextControl> ourTransports =
      new ConditionalWeakTable<ITextControl, TransportTextControl>();

    extension(ITextControl textControl)
    {
      public TransportTextControl Transport => ourTransports.GetValue(textControl, _ => new TransportTextControl());
    }
  }
}
