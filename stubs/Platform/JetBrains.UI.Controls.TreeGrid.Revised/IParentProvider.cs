// Stand-in for the platform's source of a tree grid row's parent (null: the top level).
namespace JetBrains.UI.Controls.TreeGrid.Revised
{
  public interface IParentProvider
  {
    object GetParent(object node);
  }
}
