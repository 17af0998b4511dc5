// Stand-in for the platform's collection whose items can be followed as they come and go (only handed on here).
namespace JetBrains.DataFlow
{
  public interface IViewable<out T>
  {
  }
}
