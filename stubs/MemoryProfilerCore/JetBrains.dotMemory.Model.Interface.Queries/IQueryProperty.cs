// Stand-in for the memory profiler's property of objects that a clause compares with values.
namespace JetBrains.dotMemory.Model.Interface.Queries
{
  public interface IQueryProperty<in TValues>
  {
    IQueryClause BelongsTo(TValues values);

    IQueryClause NotBelongsTo(TValues values);

    IQueryClause Like(TValues values);

    IQueryClause NotLike(TValues values);
  }
}
