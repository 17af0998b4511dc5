// Stand-in for the IDE's UI model's indent of a tree's children.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum ChildOffsetSize
  {
    NONE
  }
}
