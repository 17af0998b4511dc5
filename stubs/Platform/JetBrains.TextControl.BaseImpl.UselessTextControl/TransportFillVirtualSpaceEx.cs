// Stand-in for the platform's filling of a text control's virtual space up to the caret with real spaces: the
// stand-ins' offsets have no virtual space (a caret stands in the text), so nothing is left to fill.
using JetBrains.DocumentModel;
using JetBrains.TextControl.Transport;

namespace JetBrains.TextControl.BaseImpl.UselessTextControl
{
  public static class TransportFillVirtualSpaceEx
  {
    public static void FillVirtualSpaceUntilCaret(this TransportTextControl transport, IDocument document)
    {
    }
  }
}
