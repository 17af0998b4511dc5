// Stand-in for the platform's control that tells whether it is a top-level window.
namespace JetBrains.CommonControls
{
  public interface ITopLevelOwner
  {
    bool GetTopLevel();
  }
}
