// Stand-in for the completion engine's suggestion of a feature shown in a lookup window.
namespace JetBrains.MelbeTra.Feature.Services.Lookup.FeatureSuggestion
{
  public interface ICodeCompletionFeatureSuggestion
  {
  }
}
