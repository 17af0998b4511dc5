// Stand-in for the platform's wrapper of a tree node's value: the value it wraps.
namespace JetBrains.Application.UI.TreeModels
{
  public interface IMeaningfulDataValueWrapper
  {
    object OriginalValue { get; }
  }
}
