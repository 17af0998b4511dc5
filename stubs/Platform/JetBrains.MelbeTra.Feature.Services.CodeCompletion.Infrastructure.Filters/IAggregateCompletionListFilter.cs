// Stand-in for the completion engine's filter made of others, which has no button of its own.
namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters
{
  public interface IAggregateCompletionListFilter : ICompletionListFilter
  {
  }
}
