// Stand-in for the IDE's model of a panel that bounds the size of a control (the IDE's UI, not rebuilt).
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeBoundsPanel : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeBoundsPanel(BeControl content, BeControlSize size, BeBoundsType boundsType)
    {
      Content = content;
      Size = size;
      BoundsType = boundsType;
    }

    public BeControl Content { get; }

    public BeControlSize Size { get; }

    public BeBoundsType BoundsType { get; }
  }
}
