// Stand-in for the platform's live font of a WinForms control: the control takes the application's dialog font, now and
// on each change.
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class ControlFontEx
  {
    public static void SetFontLive(this Control control, IUIApplication application)
    {
      var font = application.Theming.DialogFont;
      control.Font = font.Value.ToGdi();
      font.Change.Advise(Lifetime.Eternal, value => control.Font = value.ToGdi());
    }
  }
}
