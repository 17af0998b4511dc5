// Stand-in for the platform's data rule: how a data context gets the value of one key.
namespace JetBrains.Application.DataContext
{
  public interface IDataRule
  {
    string Name { get; }
    object DataConstant { get; }
    object Evaluate(IDataContext context);
  }
}
