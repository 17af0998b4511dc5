/*
 * Protocol models for a popup in a frame. The layouter data holds a rectangle and the allowed
 * dispositions, and the context model adds deactivation and selection-changed signals.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Collections.Viewable;
using JetBrains.Core;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.UI;
using JetBrains.Util.Media;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement
{
  [RdModel]
  public class VsFramePopupWindowContextModel : RdReflectionBindableBase
  {
    public IViewableProperty<VsPopupLayouterData> LayouterData { get; }
    public RdSignal<Unit> Deactivated { get; }
    public RdSignal<Unit> SelectionChanged { get; }

    /// <summary>
    /// Builds the layouter data through the facade, copies the descriptor's dispositions, and flows
    /// the anchor rectangle into data.Rectangle for the lifetime. It publishes LayouterData last,
    /// so observers see data that is already filled in.
    /// </summary>
    public void Initialize(Lifetime lifetime, [NotNull] RdShell facade, [NotNull] IVsFramePopupWindowContext context)
    {
      var data = facade.Activate<VsPopupLayouterData>();

      var descriptor = context.CreateLayouterDescriptor(lifetime);
      data.Dispositions = descriptor.Dispositions;

      descriptor.Anchor.Rectangle.FlowIntoRd(lifetime, data.Rectangle);

      LayouterData.Value = data;
    }

    /// <summary>
    /// Both fire methods send Unit, because the signals carry no payload.
    /// </summary>
    public void FireDeactivated() => Deactivated.Fire(Unit.Instance);
    public void FireSelectionChanged() => SelectionChanged.Fire(Unit.Instance);
  }

  [RdModel]
  public class VsPopupLayouterData : RdReflectionBindableBase
  {
    public IViewableProperty<JetPhysicalRect> Rectangle { get; }
    public Anchoring2D[] Dispositions { get; set; }
  }

}
