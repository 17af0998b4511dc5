// Stand-in for the unit test framework's repository of the solution's unit test elements.
using System.Collections.Generic;
namespace JetBrains.MelbeTra.UnitTestFramework.Initialization
{
  public interface IUnitTestElementRepository
  {
    IEnumerable<IUnitTestElement> Query();

    /// <summary>The tests known, followed as they change.</summary>
    JetBrains.Application.UI.BindableLinq.Interfaces.IBindableCollection<IUnitTestElement> Elements { get; }
  }
}
