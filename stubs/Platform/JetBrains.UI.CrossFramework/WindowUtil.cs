// Stand-in for the platform's helpers of windows: the data context's key of the window that owns the dialogs shown.
using System.Windows.Forms;
using JetBrains.Application.DataContext;

namespace JetBrains.UI.CrossFramework
{
  public static class WindowUtil
  {
    public static readonly DataConstant<IWin32Window> DialogOwner = new DataConstant<IWin32Window>("DialogOwner");
  }
}
