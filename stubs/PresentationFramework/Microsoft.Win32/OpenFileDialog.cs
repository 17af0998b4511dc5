// Stand-in for WPF's Microsoft.Win32.OpenFileDialog (PresentationFramework), test-only: the type of a field of 029's graph control, which
// loads with the control's type; no test opens the dialog.
namespace Microsoft.Win32
{
  public class OpenFileDialog
  {
  }
}
