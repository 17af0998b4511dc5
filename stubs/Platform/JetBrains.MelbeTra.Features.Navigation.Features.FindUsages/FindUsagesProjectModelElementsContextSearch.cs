// Stand-in for the IDE's search of usages started on project model elements (the IDE's find usages, not rebuilt): a
// context search that says whether the data context is its kind and whether it is available there, the project model
// elements of the context given.
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.DataContext;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindUsages
{
  public class FindUsagesProjectModelElementsContextSearch
  {
    public FindUsagesProjectModelElementsContextSearch(Lifetime lifetime, TextControlManager textControlManager, IShellLocks locks,
      ProductConfigurations configurations)
    {
      Lifetime = lifetime;
      TextControlManager = textControlManager;
      Locks = locks;
    }

    protected Lifetime Lifetime { get; }

    protected TextControlManager TextControlManager { get; }

    protected IShellLocks Locks { get; }

    /// <summary>Whether the context holds project model elements.</summary>
    public virtual bool IsContextApplicable(IDataContext dataContext) =>
      dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS) != null;

    /// <summary>Whether there are project model elements to search the usages of.</summary>
    protected virtual bool IsAvailableInternal(IDataContext context) =>
      context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS)?.Any() == true;
  }
}
