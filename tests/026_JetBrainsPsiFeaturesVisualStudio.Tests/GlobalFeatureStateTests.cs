/*
 * Checks that the live completion state from the Visual Studio 2019 feature-state component tracks
 * Visual Studio's global feature service. The test composes a solution container over
 * FeatureService, flips features by name and checks the state both while the requested lifetime
 * lasts and after it ends.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.ProjectModel;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.Interop;
using JetBrains.Util;
using Microsoft.VisualStudio.Utilities;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class GlobalFeatureStateTests
  {
    /// <summary>Visual Studio's feature service: features turned on and off, each change told.</summary>
    private sealed class FeatureService : IFeatureServiceFactory, IFeatureService
    {
      /// <summary>
      /// Only names turned off are stored, so a name never set counts as enabled.
      /// </summary>
      private readonly System.Collections.Generic.HashSet<string> myDisabled = new System.Collections.Generic.HashSet<string>();

      public IFeatureService GlobalFeatureService => this;
      public bool IsEnabled(string featureName) => !myDisabled.Contains(featureName);
      public event EventHandler<FeatureUpdatedEventArgs> StateUpdated;

      public void Set(string featureName, bool enabled)
      {
        if (enabled)
          myDisabled.Remove(featureName);
        else
          myDisabled.Add(featureName);
        // Raised on every Set, for any name and even when nothing changed, so a listener has to
        // look at the name itself.
        StateUpdated?.Invoke(this, new FeatureUpdatedEventArgs(featureName));
      }

      public IFeatureService GetOrCreate(IPropertyOwner scope) => throw new NotImplementedException();
      public IFeatureDisableToken Disable(string featureName, IFeatureController controller) => throw new NotImplementedException();
      public IFeatureCookie GetCookie(string featureName) => throw new NotImplementedException();
    }

    /// <summary>The open solution's components of this part, as the IDE in Visual Studio 2019 makes them, over Visual
    /// Studio's feature service.</summary>
    [Test]
    public void TheCompletionStateFollowsVisualStudiosFeatureServiceWhileItsLifetimeLasts()
    {
      using var solution = new LifetimeDefinition();
      var visualStudio = new FeatureService();
      var folder = Path.Combine(Path.GetTempPath(), "026-solution-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      solution.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      File.Copy(typeof(VsGlobalFeatureStateSinceVs16).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(VsGlobalFeatureStateSinceVs16).Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019Zone));
      var container = new ComponentContainer(solution.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(visualStudio);
      container.Compose();
      var featureState = container.GetComponents<VsGlobalFeatureStateSinceVs16>().Single();

      var shown = new LifetimeDefinition();
      var completion = featureState.GetLiveCompletionState(shown.Lifetime);
      Assert.That(completion.Value, Is.True);
      visualStudio.Set("Completion", false);
      Assert.That(completion.Value, Is.False);
      // InlineRename raises an update too, but completion must stay false because the event names
      // another feature.
      visualStudio.Set("InlineRename", true);
      Assert.That(completion.Value, Is.False, "another feature's change");
      // Once this lifetime ends, changes are no longer picked up: Completion is turned back on
      // below, yet the value stays false.
      shown.Terminate();
      visualStudio.Set("Completion", true);
      Assert.That(completion.Value, Is.False, "after its lifetime");
    }
  }
}
