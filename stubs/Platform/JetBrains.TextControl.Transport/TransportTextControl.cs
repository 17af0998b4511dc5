// Stand-in for the IDE integration's transport of a text control between the backend and Visual Studio's editor: the
// bag of values that either side puts there for the text control (the IntelliSense transport, say).
using JetBrains.DataFlow;

namespace JetBrains.TextControl.Transport
{
  public class TransportTextControl
  {
    public PropertyBag PropertyBag { get; } = new PropertyBag();

    /// <summary>The options of the text control that both sides share.</summary>
    public TransportTextControlOptions Options { get; } = new TransportTextControlOptions();

    /// <summary>The key under which the synchronous calls of the IDE's side may share one transaction.</summary>
    public static readonly object TmpAllSyncCallsTransactionReuseKey = new object();

    /// <summary>The selection that the backend tells the IDE's side: the ranges of the text control's selection.</summary>
    public Property<DocOffsetAndVirtualRange[]> AwdSelection { get; } =
      new Property<DocOffsetAndVirtualRange[]>("TransportTextControl.AwdSelection", new DocOffsetAndVirtualRange[0]);

    /// <summary>The scroll that the backend asks of the IDE's side, with the number of the request.</summary>
    public Property<(ScrollingRequest, int)> FwdScrollTo { get; } =
      new Property<(ScrollingRequest, int)>("TransportTextControl.FwdScrollTo");

    /// <summary>The IDE's side asks the backend to fill the virtual space up to the caret.</summary>
    public TransportSyncCall<System.Reflection.Missing> FwdFillVirtualSpaceUntilCaret { get; } = new TransportSyncCall<System.Reflection.Missing>();

    /// <summary>The IDE's side asks the backend to run a text control's action by its id.</summary>
    public TransportSyncCall<string> FwdEmulateAction { get; } = new TransportSyncCall<string>();

    /// <summary>The IDE's side asks the backend to type a character.</summary>
    public TransportSyncCall<char> FwdEmulateTypingSync { get; } = new TransportSyncCall<char>();
  }
}
