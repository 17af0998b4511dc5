using System.Linq;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public partial class BuilderFolderIconsManager
  {
    public void RemoveProjectViewModel(ProjectBuildNodeValue projectViewModel)
    {
      if (myProjectLifetimes.TryGetValue(projectViewModel, out var projectLifetime))
      {
        projectLifetime.Terminate();
        myProjectLifetimes.Remove(projectViewModel);
      }

      myBuilderFoldersHolder.RemoveProjectViewModel(projectViewModel);
      myRefreshEvent.FireIncoming();
    }

    /// <summary>
    /// The solution's folders changed: every project's chain of folders is built again, the folders' icons are refreshed
    /// and then the tree is told to rebuild its nodes.
    /// </summary>
    private void RecalculateFolders()
    {
      foreach (var projectLifetime in myProjectLifetimes.Values.ToList())
        projectLifetime.Terminate();
      myBuilderFoldersHolder.Recalculate(myLifetime, myProjectLifetimes);
      myShouldFireChanged = true;
      myRefreshEvent.FireIncoming();
    }

    /// <summary>
    /// A folder shows the icon of highest priority among its projects (a running build first, then a failed one, and so
    /// on), and a mark when any of them has changes.
    /// </summary>
    private void RefreshFolderIcons()
    {
      foreach (var projectNode in myBuilderFoldersHolder.GetAllProjectNodes())
      {
        var data = projectNode.ViewModel.Value?.ViewModelData.Value;
        if (data != null)
          myProjectViewModels[projectNode.Project] = data;
      }

      foreach (var folderAndProjects in myBuilderFoldersHolder.GetFoldersAndProjects())
      {
        var projectsData = folderAndProjects.Value
          .Select(project => myProjectViewModels.TryGetValue(project.Project, out var data) ? data : null)
          .Where(data => data != null).ToList();
        var icon = myOrderedIcons.FirstOrDefault(orderedIcon => projectsData.Any(data => data.IconForColor == orderedIcon));
        var dirty = projectsData.Any(data => data.Dirty);
        var old = folderAndProjects.Key.PresentableData.Value;
        if (old == null || old.Icon != icon || old.Dirty != dirty)
          folderAndProjects.Key.PresentableData.Value = new BuilderFolderPresentableData(icon, TextStyle.Default, dirty);
      }

      if (myShouldFireChanged)
      {
        myShouldFireChanged = false;
        Changed.Fire();
      }
    }
  }
}
