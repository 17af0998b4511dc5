// Stand-in for the platform's manager of the IDE's fonts: a form scaled to the font it shows, as WinForms scales it.
using System.Windows.Forms;
using JetBrains.Application;

namespace JetBrains.Application.UI.Components.Fonts
{
  [ShellComponent]
  public class FontsManager : IFontsManager
  {
    /// <summary>The font of code in the editor.</summary>
    public JetBrains.DataFlow.IProperty<EitherFont> DefaultCodeFont { get; } =
      new JetBrains.DataFlow.Property<EitherFont>("FontsManager.DefaultCodeFont", new EitherFont("Consolas", 10));

    public void AllowFormAutoScaling(Form form)
    {
      form.AutoScaleMode = AutoScaleMode.Font;
      form.PerformAutoScale();
    }
  }
}
