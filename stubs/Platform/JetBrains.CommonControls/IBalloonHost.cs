// Stand-in for the platform's host of the balloons of the UI automation (the shell component that shows them).
namespace JetBrains.CommonControls
{
  public interface IBalloonHost
  {
  }
}
