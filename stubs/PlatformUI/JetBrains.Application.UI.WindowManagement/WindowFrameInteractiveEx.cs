// Stand-in for the platform's frame of a text control hosted in a WPF element (the host draws text controls: the frame
// shows no window here).
using System.Windows;
using JetBrains.Application.Threading;

namespace JetBrains.Application.UI.WindowManagement
{
  public static class WindowFrameInteractiveEx
  {
    public static WindowFrame CreateAvalonFrame(IShellLocks locks, UIElement host) => WindowFrame.CreateDummyFrame(locks);
  }
}
