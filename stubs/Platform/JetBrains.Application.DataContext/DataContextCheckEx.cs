// Stand-in for the platform's check that a data context has values for all the keys, or for
// any of them.
namespace JetBrains.Application.DataContext
{
  public static class DataContextCheckEx
  {
    public static bool CheckAllNotNull<T>(this IDataContext context, DataConstant<T> key) where T : class => context.GetData(key) != null;

    public static bool CheckAllNotNull<T1, T2>(this IDataContext context, DataConstant<T1> key1, DataConstant<T2> key2)
      where T1 : class where T2 : class => context.GetData(key1) != null && context.GetData(key2) != null;

    public static bool CheckAnyNotNull<T1, T2, T3>(this IDataContext context, DataConstant<T1> key1, DataConstant<T2> key2, DataConstant<T3> key3)
      where T1 : class where T2 : class where T3 : class =>
      context.GetData(key1) != null || context.GetData(key2) != null || context.GetData(key3) != null;
  }
}
