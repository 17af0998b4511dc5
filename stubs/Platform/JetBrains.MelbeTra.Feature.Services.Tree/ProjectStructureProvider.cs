// Stand-in for the product's group provider of occurrences by the project of the element they lie in.
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class ProjectStructureProvider : ITreeGroupProvider<IOccurrence>
  {
    public object ExtractGroupObject(IOccurrence item) => (new ProjectFileGroupProvider().ExtractGroupObject(item) as IProjectItem)?.GetProject();
  }
}
