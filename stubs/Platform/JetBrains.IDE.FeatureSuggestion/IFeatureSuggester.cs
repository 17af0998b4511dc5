// Stand-in for the IDE's suggester of a feature: its aspects, and the suggestion it makes while subscribed to.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.FeatureSuggestion
{
  public interface IFeatureSuggester
  {
    IFeatureSuggestionAspect[] Aspects { get; }

    /// <summary>The suggestion to show; null while there is none.</summary>
    IProperty<IFeatureSuggestion> Subscribe(Lifetime lifetime, FeatureSuggestionMode mode);
  }
}
