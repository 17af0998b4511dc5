// Stand-in for the platform's data context: what an action or a settings context is about, as values by key.
namespace JetBrains.Application.DataContext
{
  public interface IDataContext
  {
    /// <summary>The value of the key in this context; null when it has none.</summary>
    T GetData<T>(DataConstant<T> key) where T : class;
  }
}
