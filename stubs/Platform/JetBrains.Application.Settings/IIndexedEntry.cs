// Stand-in for the platform's type of an indexed settings entry: values of TValue under keys of TKey.
namespace JetBrains.Application.Settings
{
  public interface IIndexedEntry<TKey, TValue>
  {
  }
}
