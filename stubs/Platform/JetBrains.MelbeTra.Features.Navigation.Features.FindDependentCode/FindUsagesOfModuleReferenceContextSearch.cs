// Stand-in for the IDE's search of the code that uses a module through a reference (the IDE's find usages, not
// rebuilt): a context search that says whether the data context is its kind and whether it is available there, the
// references to modules of the context given.
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindDependentCode
{
  public class FindUsagesOfModuleReferenceContextSearch
  {
    /// <summary>Whether the context holds project model elements.</summary>
    public virtual bool IsContextApplicable(IDataContext dataContext) =>
      dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS) != null;

    /// <summary>Whether the context's elements are references of projects to modules.</summary>
    protected virtual bool IsAvailableInternal(IDataContext context)
    {
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      return elements != null && elements.Any() && elements.All(element => element is IProjectToModuleReference);
    }
  }
}
