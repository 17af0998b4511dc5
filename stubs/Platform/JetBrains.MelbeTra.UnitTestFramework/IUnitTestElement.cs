// Stand-in for the platform's unit test element: a test, known by its id.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestElement
  {
    UnitTestElementId Id { get; }

    /// <summary>The namespace of the test's class.</summary>
    UnitTestNamespace GetNamespace();

    /// <summary>The test's name as shown, e.g. its class's and method's.</summary>
    string GetPresentation();
  }
}
