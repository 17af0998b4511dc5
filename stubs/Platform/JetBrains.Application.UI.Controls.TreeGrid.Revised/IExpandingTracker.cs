// Stand-in for the platform's tree model told by a tree grid of the rows the user expands and collapses.
namespace JetBrains.Application.UI.Controls.TreeGrid.Revised
{
  public interface IExpandingTracker
  {
    void Expanded(object node);

    void Collapsed(object node);
  }
}
