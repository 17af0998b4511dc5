// Stand-in for the IDE's options of the editor tab that a navigation opens.
namespace JetBrains.IDE
{
  public enum TabOptions
  {
    Default
  }
}
