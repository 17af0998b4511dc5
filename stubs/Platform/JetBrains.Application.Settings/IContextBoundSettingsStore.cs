// Stand-in for the platform's settings store bound to a context: reads and writes the settings entry that a lambda over a settings key class names.
using System;
using System.Linq.Expressions;

namespace JetBrains.Application.Settings
{
  public interface IContextBoundSettingsStore
  {
    TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry);

    void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value);
  }
}
