using System;
using System.Linq.Expressions;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  /// <summary>
  /// Reads and writes the application-wide value of the settings entry that the lambda names.
  /// </summary>
  public interface IGlobalSettingsProvider
  {
    TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry);

    void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value);
  }
}
