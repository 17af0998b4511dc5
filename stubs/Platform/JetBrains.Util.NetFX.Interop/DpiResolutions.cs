// Stand-in for the platform's resolution of a WinForms control's screen: that of its graphics, and, for a form, the
// resolution while the lifetime lasts (the stand-ins' forms don't move between screens, so it keeps its first value), or
// from when the form has its window.
using System.Windows.Forms;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util.Interop;

namespace JetBrains.Util.NetFX.Interop
{
  public static class DpiResolutions
  {
    public static DpiResolution FromWindowsFormsControl(Control control)
    {
      using (var graphics = control.CreateGraphics())
        return new DpiResolution(graphics.DpiX, graphics.DpiY);
    }

    public static IProperty<DpiResolution> FromWindowsFormsFormLive(Lifetime lifetime, Form form) =>
      new Property<DpiResolution>(lifetime, "DpiResolutions.Form", FromWindowsFormsControl(form));

    /// <summary>The form's resolution, set once the form has its window.</summary>
    public static IProperty<DpiResolution> FromWindowsFormsFormLive(Form form)
    {
      var resolution = new Property<DpiResolution>("DpiResolutions.Form");
      form.HandleCreated += (sender, args) => resolution.Value = FromWindowsFormsControl(form);
      return resolution;
    }
  }
}
