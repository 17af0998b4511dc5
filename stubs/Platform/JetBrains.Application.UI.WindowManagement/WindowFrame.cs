// Stand-in for the platform's frame of a window that hosts a text control; a dummy frame hosts it in no window.
using JetBrains.Application.Threading;

namespace JetBrains.Application.UI.WindowManagement
{
  public class WindowFrame
  {
    protected WindowFrame()
    {
    }

    /// <summary>True for a frame that shows no window.</summary>
    public bool IsDummy { get; private set; }

    /// <summary>Lives while the frame does; a dummy frame, shown in no window, is never closed.</summary>
    public JetBrains.Lifetimes.Lifetime Lifetime { get; } = JetBrains.Lifetimes.Lifetime.Eternal;

    public static WindowFrame CreateDummyFrame(IThreading threading) => new WindowFrame {IsDummy = true};

    /// <summary>A frame inside this one, shown where it is.</summary>
    public WindowFrame CreateChildFrame() => new WindowFrame {IsDummy = IsDummy};
  }
}
