// Stand-in for the IDE's model's sizes of a control's dimension, smallest to largest.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeControlSizeType
  {
    Default,
    Tiny,
    Small,
    Medium,
    Large,
    ExtraLarge
  }
}
