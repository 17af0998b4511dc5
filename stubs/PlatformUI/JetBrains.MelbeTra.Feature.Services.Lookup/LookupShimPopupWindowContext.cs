// Stand-in for the completion engine's context of a lookup window's popup that stands for another context, set as the
// window is shown.
using System;
using JetBrains.Application.UI.PopupLayout;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupShimPopupWindowContext : IPopupWindowContext, IDisposable
  {
    public PopupWindowContext PopupWindowContext { get; set; }

    public void Dispose() => PopupWindowContext = null;
  }
}
