// Stand-in for the platform's frame of a window that hosts a text control; a dummy frame hosts it in no window.
using JetBrains.Application.Threading;

namespace JetBrains.Application.UI.WindowManagement
{
  public class WindowFrame
  {
    private WindowFrame()
    {
    }

    /// <summary>True for a frame that shows no window.</summary>
    public bool IsDummy { get; private set; }

    public static WindowFrame CreateDummyFrame(IThreading threading) => new WindowFrame {IsDummy = true};
  }
}
