// Stand-in for the language engine's filter of code completion's items that the user sets up (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters.CustomFilters
{
  public interface ICustomCompletionFilter
  {
  }
}
