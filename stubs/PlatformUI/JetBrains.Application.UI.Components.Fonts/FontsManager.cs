// Stand-in for the platform's manager of the IDE's fonts: a form scaled to the font it shows, as WinForms scales it.
using System.Windows.Forms;
using JetBrains.Application;

namespace JetBrains.Application.UI.Components.Fonts
{
  [ShellComponent]
  public class FontsManager
  {
    public void AllowFormAutoScaling(Form form)
    {
      form.AutoScaleMode = AutoScaleMode.Font;
      form.PerformAutoScale();
    }
  }
}
