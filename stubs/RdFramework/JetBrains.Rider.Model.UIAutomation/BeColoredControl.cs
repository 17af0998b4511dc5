// Stand-in for the IDE's model of a control on a coloured background (the IDE's UI, not rebuilt).
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeColoredControl : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeColoredControl(BeControl content, JetBrains.Util.Media.JetRgbaColor color)
    {
      Content = content;
      Color = color;
    }

    public BeControl Content { get; }

    public JetBrains.Util.Media.JetRgbaColor Color { get; }
  }
}
