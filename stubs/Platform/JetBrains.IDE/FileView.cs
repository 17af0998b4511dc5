// Stand-in for the IDE's views of a file that a navigation opens in.
namespace JetBrains.IDE
{
  public enum FileView
  {
    Default
  }
}
