// Stand-in for the IDE's provider of the notifications that suggest features.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.FeatureSuggestion
{
  public interface IFeatureSuggestionNotificationProvider
  {
    /// <summary>A notification that lives no longer than the lifetime; null when none can be shown.</summary>
    FeatureSuggestionNotification TryCreate(Lifetime lifetime, Action onAccept, Action onEnableMe, Action onHideMe);
  }
}
