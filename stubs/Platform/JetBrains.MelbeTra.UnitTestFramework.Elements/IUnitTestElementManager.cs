// Stand-in for the unit test framework's elements known by their ids.
namespace JetBrains.MelbeTra.UnitTestFramework.Elements
{
  public interface IUnitTestElementManager
  {
    /// <summary>The element of the id; null when none has it.</summary>
    IUnitTestElement GetElementById(UnitTestElementId id);

    /// <summary>The elements of the persistent ids that are known, in their order.</summary>
    System.Collections.Generic.IEnumerable<IUnitTestElement> GetElementsByPersistentIds(
      System.Collections.Generic.IEnumerable<JetBrains.MelbeTra.TaskRunnerFramework.UnitTestPersistentElementId> ids);
  }
}
