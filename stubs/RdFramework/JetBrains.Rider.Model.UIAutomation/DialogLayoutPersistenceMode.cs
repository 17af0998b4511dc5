// Stand-in for the IDE's model's choice of what of a dialog's layout is kept: nothing, its place, or its place and size.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum DialogLayoutPersistenceMode
  {
    None,
    Position,
    WidthAndHeight
  }
}
