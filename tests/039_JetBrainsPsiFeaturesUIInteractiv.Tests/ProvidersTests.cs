/*
 * Two small provider tests. The hyperlink usage collector must log exactly one
 * "dotnet.hyperlinks"/"navigated" event that carries the type's full name and the file type. The
 * global project scope UI provider must make a references config only for an
 * InProjectWithReference scope.
 */
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.PsiFeatures.UIInteractive.Core.Hyperlink;
using JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope;
using JetBrains.UsageStatistics.FUS.EventLog.Fus;
using System.Linq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class ProvidersTests
  {
    [Test]
    public void NavigatingAHyperlinkIsLoggedWithItsTypeAndFileType()
    {
      var logger = new FeatureUsageLogger();
      // The test class itself stands for the navigated type, so the expected "type" value is its
      // FullName.
      new HyperlinkUsagesCollector(logger).LogHyperlinkNavigation(typeof(ProvidersTests), ".cs");

      // Single also checks that exactly one event was logged.
      var logged = logger.Events.Single();
      Assert.That((logged.GroupId, logged.EventId), Is.EqualTo(("dotnet.hyperlinks", "navigated")));
      Assert.That(logged.Data["type"], Is.EqualTo(typeof(ProvidersTests).FullName));
      Assert.That(logged.Data["filetype"], Is.EqualTo(".cs"));
    }

    [Test]
    public void OnlyAProjectWithReferenceScopeGetsItsReferencesOptions()
    {
      var provider = new GlobalProjectScopeCategoryUIProvider();
      var scope = new InProjectWithReference("System.Xml");

      // The cast throws if the UI is of another type, and SameAs demands the very scope that was
      // passed in.
      Assert.That(((ProjectReferencesScopeConfig) provider.CreateUI(scope)).Scope, Is.SameAs(scope));
      // Any other scope point gets no UI at all.
      Assert.That(provider.CreateUI(new OtherScope()), Is.Null);
    }

    private sealed class OtherScope : ITemplateScopePoint
    {
    }
  }
}
