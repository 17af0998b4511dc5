/*
 * Reports through an observable flag whether a popup window context is available, and returns its
 * model for a given lifetime; that model may be null, so check the result.
 */
using JetBrains.Annotations;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IVsPopupWindowContextInterop
  {
    IViewableProperty<bool> VsPopupWindowContextAvailable { get; }
    [CanBeNull] VsFramePopupWindowContextModel GetVsPopupWindowContextModel(Lifetime lifetime);
  }
}
