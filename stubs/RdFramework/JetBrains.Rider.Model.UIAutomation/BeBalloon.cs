// Stand-in for the IDE's model of a balloon (the IDE's UI, not rebuilt): the control it shows.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeBalloon : BeControl
  {
    public BeBalloon(BeControl content)
    {
      Content = content;
    }

    public BeControl Content { get; }
  }
}
