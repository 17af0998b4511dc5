// Stand-in for the platform's description of how a tree grid sorts its rows: a comparison of two rows.
namespace JetBrains.Application.UI.Controls.TreeGrid
{
  public interface ISortDescription
  {
    int Compare(object x, object y);
  }
}
