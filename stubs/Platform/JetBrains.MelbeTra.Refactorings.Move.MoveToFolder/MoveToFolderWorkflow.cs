// Stand-in for the refactoring engine's move of files and types to a folder (the engine is not rebuilt): the items it
// moves (each with those under it), its solution, and the lifetime of its executer's run.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Move.MoveToFolder
{
  public class MoveToFolderWorkflow
  {
    public MoveToFolderWorkflow(ISolution solution, Lifetime workflowExecuterLifetime, IEnumerable<MoveToFolderHierarchyItem> rootItems)
    {
      Solution = solution;
      WorkflowExecuterLifetime = workflowExecuterLifetime;
      RootItems = rootItems.ToList();
    }

    public ISolution Solution { get; }

    public Lifetime WorkflowExecuterLifetime { get; }

    public IList<MoveToFolderHierarchyItem> RootItems { get; }

    public IPsiServices PsiServices => Solution.GetPsiServices();

    /// <summary>Every item, each before those under it.</summary>
    public IEnumerable<MoveToFolderHierarchyItem> AllHierarchyItems()
    {
      IEnumerable<MoveToFolderHierarchyItem> WithChildren(MoveToFolderHierarchyItem item) => new[] {item}.Concat(item.Children.SelectMany(WithChildren));
      return RootItems.SelectMany(WithChildren);
    }

    /// <summary>A component of the solution.</summary>
    public T GetComponent<T>() where T : class => Solution.GetComponent<T>();
  }
}
