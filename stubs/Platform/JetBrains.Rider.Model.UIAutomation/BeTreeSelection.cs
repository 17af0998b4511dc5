// Stand-in for the IDE's UI model's choice of how many rows of a tree can be selected.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeTreeSelection
  {
    SINGLE,
    MULTIPLE
  }
}
