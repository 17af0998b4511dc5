/*
 * Pushes a set of selection ranges into the Visual Studio text view. When there are several ranges
 * and the view supports it, they go through the view's multi-selection broker and a guarded sync
 * is then requested. Otherwise the inherited single-selection path handles them.
 */
namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.TextControlComponents
{
  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.Lifetimes;
  using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
  using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents;
  using JetBrains.TextControl.Transport;

  using Microsoft.VisualStudio.Text.Editor;

  [VsTextControlComponent(Lifecycle.DemandReclaimable, Creation.AnyThread)]
  public class VsTextControlSelection16 : VsTextControlSelectionDevTen
  {
    public VsTextControlSelection16(Lifetime lifetime, [NotNull] TransportTextControl transport,
      [NotNull] VsTextControlDevTenEnvoy envoy, [NotNull] VsTextControlSyncToVs sync)
      : base(lifetime, transport, envoy, sync)
    {
    }

    protected override void SetSelectionToVs(DocOffsetAndVirtualRange[] ranges, VsTextControlDevTenEnvoy envoy,
      VsTextControlSyncToVs sync)
    {
      // An array of one range, or an empty one, always takes the base path, as does any view that
      // does not implement ITextView2.
      if (ranges.Length > 1 && envoy.VsTextView is ITextView2 textView)
      {
        textView.MultiSelectionBroker.TrySetSelections(ranges, null, null, null);
        sync.RequestSyncIfAliveGuarded();
      }
      else
      {
        base.SetSelectionToVs(ranges, envoy, sync);
      }
    }
  }
}
