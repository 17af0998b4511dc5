// Stand-in for the IDE's main window (a host, not rebuilt).
using System.Windows.Forms;

namespace JetBrains.Application.StdApplicationUI
{
  public interface IMainWindow
  {
    /// <summary>The main window of the IDE's frame.</summary>
    IWin32Window GetPrimaryWindow();
  }
}
