/*
 * At startup, DevExpress's default look and feel is set to flat when visual themes are enabled,
 * and to 3D when they are not.
 */
namespace JetBrains.Psi.Features.UI
{
  using DevExpress.LookAndFeel;
  using DevExpress.Utils.WXPaint;
  using JetBrains.Application;
  using JetBrains.Application.Parts;

  [ShellComponent(Requirement = InstantiationRequirement.Application)]
  class DevExpressLookAndFeelSetup
  {
    public DevExpressLookAndFeelSetup()
    {
      if (Painter.ThemesEnabled)
      {
        UserLookAndFeel.Default.SetFlatStyle();
      }
      else
      {
        UserLookAndFeel.Default.SetStyle3D();
      }
    }
  }
}
