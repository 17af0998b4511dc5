/*
 * Exposes Visual Studio global feature enablement as live boolean properties that follow the
 * feature service for a lifetime.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Interop
{
  [SolutionComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class VsGlobalFeatureStateSinceVs16
  {
    /// <summary>
    /// Held as Lazy, so the factory is resolved only on the first GetLiveState call.
    /// </summary>
    private readonly Lazy<IFeatureServiceFactory> myFeatureServiceFactory;

    public VsGlobalFeatureStateSinceVs16(Lazy<IFeatureServiceFactory> featureServiceFactory)
    {
      myFeatureServiceFactory = featureServiceFactory;
    }

    /// <summary>
    /// Completion feature state.
    /// </summary>
    public JetBrains.DataFlow.IProperty<bool> GetLiveCompletionState(Lifetime lifetime) =>
      GetLiveState(lifetime, "Completion");

    /// <summary>
    /// Visual Studio feature state property
    /// </summary>
    public JetBrains.DataFlow.IProperty<bool> GetLiveState(Lifetime lifetime, string featureName)
    {
      string name = featureName;
      // Starts as false and stays false when no global service is available.
      var property = new Property<bool>($"VsGlobalFeatureStateSinceVs16::{name}", false);
      var globalService = myFeatureServiceFactory.Value?.GlobalFeatureService;

      if (globalService == null)
      {
        return property;
      }

      EventHandler<FeatureUpdatedEventArgs> handleUpdated =
        (sender, args) =>
        {
          // Updates for other feature names are ignored.
          if (args.FeatureName != name)
            return;

          property.Value = globalService.IsEnabled(name);
        };

      // The subscription lasts as long as the lifetime, and the property is returned either way.
      lifetime.Bracket(
        () => globalService.StateUpdated += handleUpdated,
        () => globalService.StateUpdated -= handleUpdated
      );
      
      // Read after subscribing so that a change between the two steps is not missed.
      property.Value = globalService.IsEnabled(name);
      return property;
    }
  }
}
