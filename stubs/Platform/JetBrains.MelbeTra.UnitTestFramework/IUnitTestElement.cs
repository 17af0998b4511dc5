// Stand-in for the platform's unit test element: a test, known by its id, in the tree of its fixtures.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestElement
  {
    UnitTestElementId Id { get; }

    /// <summary>The element it is in (its fixture); null for a root.</summary>
    IUnitTestElement Parent { get; }

    /// <summary>The elements in it; none for a test.</summary>
    System.Collections.Generic.ICollection<IUnitTestElement> Children { get; }

    /// <summary>Its own name, without its parents'.</summary>
    string ShortName { get; }

    /// <summary>False once its source is gone.</summary>
    bool IsValid();

    /// <summary>Where its source is.</summary>
    UnitTestElementDisposition GetDisposition();

    /// <summary>The namespace of the test's class.</summary>
    UnitTestNamespace GetNamespace();

    /// <summary>The test's name as shown, e.g. its class's and method's.</summary>
    string GetPresentation();
  }
}
