// Stand-in for the product's moving of the focus between the host's frames around an open of an editor: the host's
// frames are not rebuilt, so the open runs as it is, whether its frame is to be activated or the current one kept.
using System;
using System.Threading.Tasks;

namespace JetBrains.MelbeTra.Feature.Services.BrowserCommon
{
  public static class FrameFocusHelperEx
  {
    public static Task<T> ActivateFrameAsync<T>(this IFrameFocusHelper helper, Func<Task<T>> open) => open();

    public static Task<T> KeepCurrentFrameAsync<T>(this IFrameFocusHelper helper, Func<Task<T>> open) => open();
  }
}
