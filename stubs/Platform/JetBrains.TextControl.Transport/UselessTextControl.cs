// Stand-in for the platform's text control of the backend that has no view of its own (the IDE's editor shows it): its
// services to the IDE's side.
using JetBrains.DocumentModel;
using JetBrains.TextControl.BaseImpl.UselessTextControl;

namespace JetBrains.TextControl.Transport
{
  public static class UselessTextControl
  {
    public static class FrontendServices
    {
      public static void FillVirtualSpaceUntilCaret(TransportTextControl transport, IDocument document) =>
        transport.FillVirtualSpaceUntilCaret(document);
    }
  }
}
