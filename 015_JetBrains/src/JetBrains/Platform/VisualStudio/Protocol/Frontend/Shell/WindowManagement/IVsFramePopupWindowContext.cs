/*
 * Builds a DockingLayouterDescriptor for the Lifetime the caller supplies; this interface carries
 * no RPC attribute.
 */
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement
{
  public interface IVsFramePopupWindowContext
  {
    DockingLayouterDescriptor CreateLayouterDescriptor(Lifetime lifetime);
  }
}
