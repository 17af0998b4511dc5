using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Components;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class PartCatalogsForTestsTests
  {
    /// <summary>The catalog of a test holds the types asked for, nested ones by their runtime names too, and no other type
    /// of their assemblies.</summary>
    [Test]
    public void TheCatalogHoldsExactlyTheTypesAskedFor()
    {
      using var lifetime = new LifetimeDefinition();
      var catalog = PartCatalogsForTests.CreateWithMetadataReaderFromRuntimeTypes(lifetime.Lifetime, typeof(DumpedPart), typeof(Nested.Inner));

      Assert.That(catalog.AllPartTypes.Select(part => part.FullName.ToRuntimeString()),
        Is.EquivalentTo(new[] {typeof(DumpedPart).FullName, typeof(Nested.Inner).FullName}));
    }

    public class Nested
    {
      public class Inner
      {
      }
    }
  }
}
