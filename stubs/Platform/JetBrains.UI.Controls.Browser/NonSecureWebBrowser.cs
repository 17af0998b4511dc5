// Stand-in for the platform's WinForms web browser that shows local pages without the security prompts: the system's
// web browser control.
using System.Windows.Forms;

namespace JetBrains.UI.Controls.Browser
{
  public class NonSecureWebBrowser : WebBrowser
  {
  }
}
