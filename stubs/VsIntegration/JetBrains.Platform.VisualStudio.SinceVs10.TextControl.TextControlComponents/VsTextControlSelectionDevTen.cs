// Stand-in for the IDE integration's selection of a text control in its view of Visual Studio's editor: the backend's
// selection, as the host hands it on, is set in the view (the last range, the caret at its end) and the rest of the
// text control's state is then synchronized.
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.TextControl;
using JetBrains.TextControl.Transport;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents
{
  public class VsTextControlSelectionDevTen
  {
    private readonly VsTextControlDevTenEnvoy myEnvoy;
    private readonly VsTextControlSyncToVs mySync;

    public VsTextControlSelectionDevTen(Lifetime lifetime, TransportTextControl transport, VsTextControlDevTenEnvoy envoy, VsTextControlSyncToVs sync)
    {
      myEnvoy = envoy;
      mySync = sync;
    }

    /// <summary>The host's call with the backend's selection.</summary>
    public void SetSelection(DocOffsetAndVirtualRange[] ranges) => SetSelectionToVs(ranges, myEnvoy, mySync);

    protected virtual void SetSelectionToVs(DocOffsetAndVirtualRange[] ranges, VsTextControlDevTenEnvoy envoy, VsTextControlSyncToVs sync)
    {
      var range = ranges[ranges.Length - 1];
      var view = envoy.VsTextView;
      var start = ConversionDevTen.ToVsVirtualSnapshotPoint(range.Start, null, null, view, null);
      var end = ConversionDevTen.ToVsVirtualSnapshotPoint(range.End, null, null, view, null);
      view.Selection.Select(start, end);
      view.Caret.MoveTo(end);
      sync.RequestSyncIfAliveGuarded();
    }
  }
}
