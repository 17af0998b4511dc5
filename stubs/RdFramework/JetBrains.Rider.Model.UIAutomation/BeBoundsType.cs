// Stand-in for the IDE's model's kind of a bound of a control's size.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeBoundsType
  {
    Min_Size,
    Fixed_Size,
    Max_Size
  }
}
