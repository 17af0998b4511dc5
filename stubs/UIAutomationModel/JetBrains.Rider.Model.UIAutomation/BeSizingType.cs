// Stand-in for the IDE's model's sizing of a grid's element: as large as its content, or filling the space left.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeSizingType
  {
    Fit,
    Fill
  }
}
