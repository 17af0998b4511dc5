/*
 * Checks ShowTypeDependenciesProvider against a data context. With only the solution in the
 * context, the provider offers no entries. After a declared type is added, it offers one entry
 * with the type diagram action's title and id. Both calls read dataContexts.Empty, and the second
 * is expected to see the rule registered after the first call.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class InspectMenuTests
  {
    /// <summary>The inspect menu's entry of the type dependency diagram is offered where a type is selected in an open
    /// solution, and not where nothing is selected.</summary>
    [Test]
    public void TypeDependencyDiagramEntryIsOfferedForASelectedType()
    {
      using (var ide = new DiagramSolution())
      {
        var dataContexts = new DataContexts();
        dataContexts.RegisterDataRule(Lifetime.Eternal, "Solution", ProjectModelDataConstants.SOLUTION, _ => ide.Solution);
        var provider = new ShowTypeDependenciesProvider();

        Assert.That(provider.CreateWorkflow(dataContexts.Empty), Is.Empty);

        // The type element for Shop.Orders.Order is taken from compiled metadata through the
        // solution's CompiledTypeElements.
        var type = ide.Solution.GetComponent<CompiledTypeElements>().GetTypeElement(typeof(Shop.Orders.Order));
        dataContexts.RegisterDataRule(Lifetime.Eternal, "Types", PsiDataConstants.DECLARED_ELEMENTS, _ => new IDeclaredElement[] {type});
        // Single requires exactly one entry.
        var entry = provider.CreateWorkflow(dataContexts.Empty).Single();
        Assert.That((entry.Title, entry.ActionId), Is.EqualTo((ShowTypeDependenciesGraphAction.Title, ShowTypeDependenciesGraphAction.ActionId)));
      }
    }
  }
}
