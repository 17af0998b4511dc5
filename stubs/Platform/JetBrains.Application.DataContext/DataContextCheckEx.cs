// Stand-in for the platform's check that a data context has values for keys.
namespace JetBrains.Application.DataContext
{
  public static class DataContextCheckEx
  {
    public static bool CheckAllNotNull<T>(this IDataContext context, DataConstant<T> key) where T : class => context.GetData(key) != null;
  }
}
