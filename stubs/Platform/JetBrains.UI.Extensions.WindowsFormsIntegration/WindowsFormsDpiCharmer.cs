// Stand-in for the platform's high-DPI support of a WinForms form: the form scales by the screen's resolution and takes
// the font given.
using System.Drawing;
using System.Windows.Forms;
using JetBrains.DataFlow;

namespace JetBrains.UI.Extensions.WindowsFormsIntegration
{
  public static class WindowsFormsDpiCharmer
  {
    public static void EnableHighDpiSupportEx(Form form, IProperty<Font> font)
    {
      form.AutoScaleMode = AutoScaleMode.Dpi;
      form.Font = font.Value;
    }
  }
}
