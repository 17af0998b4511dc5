// Stand-in for the completion engine's filter of a lookup's list, shown as a button under it: the action that toggles it
// and its place among the filters.
namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters
{
  public interface ICompletionListFilter
  {
    string ActionId { get; }

    int Order { get; }
  }
}
