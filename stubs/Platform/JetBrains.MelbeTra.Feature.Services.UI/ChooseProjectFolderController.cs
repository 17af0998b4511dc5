// Stand-in for the feature services' chooser of a project folder: which folders it offers (those that stand in the
// project).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.UI
{
  public static class ChooseProjectFolderController
  {
    public static bool FilterFolder(IProjectFolder folder) => folder.IsValid();
  }
}
