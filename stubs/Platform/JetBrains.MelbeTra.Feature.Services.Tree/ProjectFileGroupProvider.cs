// Stand-in for the product's group provider of occurrences by the project file (the project element) they lie in.
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class ProjectFileGroupProvider : ITreeGroupProvider<IOccurrence>
  {
    public object ExtractGroupObject(IOccurrence item) =>
      item.GetSolution()?.GetComponent<OccurrenceInformationManager>().GetProjectModelElementEnvoy(item)?.GetValidProjectElement();
  }
}
