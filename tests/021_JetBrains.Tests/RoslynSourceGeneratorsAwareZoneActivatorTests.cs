/*
 * Wraps the Roslyn-aware zone activator in the source generators activator and checks that it
 * reports itself enabled; as the comment inside notes, this holds for the Roslyn workspace
 * assembly that the test runs with, one that has Project.GetSourceGeneratedDocumentsAsync.
 */
using JetBrains.Application.Environment;
using JetBrains.Platform.VisualStudio.SinceVs14.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class RoslynSourceGeneratorsAwareZoneActivatorTests
  {
    [Test]
    public void TurnsTheZoneOnWhenVisualStudiosRoslynRunsSourceGenerators()
    {
      var logger = Logger.GetLogger("test");
      // Roslyn's workspace assembly here is a release that has Project.GetSourceGeneratedDocumentsAsync.
      IActivateDynamic<IRoslynSourceGeneratorsAwareZone> activator =
        new RoslynSourceGeneratorsAwareZoneActivator(new RoslynAwareZoneActivator14(logger), logger);

      Assert.That(activator.ActivatorEnabled(), Is.True);
    }
  }
}
