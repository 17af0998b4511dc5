// Stand-in for the platform's saving of a GDI+ surface's state: the state is put back when the cookie is disposed.
using System;
using System.Drawing;

namespace JetBrains.Util
{
  public static class GraphicsPushStateEx
  {
    public static IDisposable PushState(this Graphics graphics)
    {
      var state = graphics.Save();
      return JetBrains.DataFlow.Disposable.CreateAction(() => graphics.Restore(state));
    }
  }
}
