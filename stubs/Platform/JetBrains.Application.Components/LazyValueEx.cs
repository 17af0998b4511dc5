// Stand-in for the platform's value of a lazy dependency, by its older name: the component, taken now when it was not
// yet.
namespace JetBrains.Application.Components
{
  public static class LazyValueEx
  {
    extension<T>(ILazy<T> lazy)
    {
      public T Value => lazy.GetValueSync();
    }
  }
}
