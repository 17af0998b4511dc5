// Stand-in for the platform's tree model that gives a tree grid the sources of its rows and their parents.
using JetBrains.UI.Controls.TreeGrid.Revised;

namespace JetBrains.Application.UI.Controls.TreeGrid.Revised
{
  public interface IChildrenProviderFactory
  {
    IChildrenProvider CreateChildrenProvider();

    IParentProvider CreateParentProvider();
  }
}
