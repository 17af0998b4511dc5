// Stand-in for the unit test framework's view of a session in its window: the session and the elements selected in it.
using System.Collections.Generic;
using JetBrains.DataFlow;
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public interface IUnitTestSessionTreeViewModelBase
  {
    IUnitTestSession Session { get; }

    /// <summary>The solution whose tests the session holds.</summary>
    JetBrains.ProjectModel.ISolution Solution { get; }

    IProperty<IUnitTestElement> SelectedElement { get; }

    IProperty<IEnumerable<IUnitTestElement>> SelectedElements { get; }
  }
}
