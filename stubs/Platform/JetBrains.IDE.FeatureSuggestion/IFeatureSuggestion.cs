// Stand-in for the IDE's suggestion of a feature to the user.
namespace JetBrains.IDE.FeatureSuggestion
{
  public interface IFeatureSuggestion
  {
  }
}
