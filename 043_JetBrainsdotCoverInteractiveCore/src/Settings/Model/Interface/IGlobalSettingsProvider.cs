using System;
using System.Linq.Expressions;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  /// <summary>
  /// Reads the application-wide value of the settings entry that the lambda names.
  /// </summary>
  public interface IGlobalSettingsProvider
  {
    TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry);
  }
}
