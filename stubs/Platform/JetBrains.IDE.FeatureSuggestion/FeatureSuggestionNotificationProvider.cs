// Stand-in for the IDE's provider of the notifications that suggest features: a notification for each asked for.
using System;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.IDE.FeatureSuggestion
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class FeatureSuggestionNotificationProvider : IFeatureSuggestionNotificationProvider
  {
    public FeatureSuggestionNotification TryCreate(Lifetime lifetime, Action onAccept, Action onEnableMe, Action onHideMe) =>
      new FeatureSuggestionNotification(lifetime, onAccept);
  }
}
