// Stand-in for the IDE's suggestion of a feature to the user: it lives until it is accepted, hidden or cancelled.
namespace JetBrains.IDE.FeatureSuggestion
{
  public interface IFeatureSuggestion
  {
    JetBrains.Lifetimes.Lifetime Lifetime { get; }

    /// <summary>Ends it without doing what accepting it does.</summary>
    void Cancel();
  }
}
