// Stand-in for the platform's presentation of project model elements (the icons are not drawn here: each is its name):
// a file's icon is that of its extension.
using JetBrains.Application;
using JetBrains.UI.Icons;

namespace JetBrains.ProjectModel
{
  [ShellComponent]
  public class ProjectModelElementPresentationService
  {
    /// <summary>A project's icon as a project item's; an assembly's, that of assemblies.</summary>
    public IconId GetIcon(IModule module) =>
      module is IProjectItem item ? GetIcon(item) : JetBrains.ProjectModel.Resources.ProjectModelThemedIcons.Assembly.Id;

    public IconId GetIcon(IProject project) => GetIcon((IProjectItem) project);

    public IconId GetIcon(IProjectItem item) =>
      new IconId(item is IProjectFile ? "ProjectFile" + item.Location?.ExtensionWithDot : "ProjectFolder");
  }
}
