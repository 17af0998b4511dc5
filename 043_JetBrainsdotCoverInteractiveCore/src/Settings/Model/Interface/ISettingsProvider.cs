using System;
using System.Linq.Expressions;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  /// <summary>
  /// Reads and writes the entries of some settings, plain and indexed, named by lambdas.
  /// </summary>
  public interface ISettingsProvider
  {
    TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry);

    void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value);

    /// <summary>The value under the index; the default of TValue when there is none.</summary>
    TValue GetIndexedValue<TKey, TIndex, TValue>(Expression<Func<TKey, IIndexedEntry<TIndex, TValue>>> entry, TIndex index);

    void SetIndexedValue<TKey, TIndex, TValue>(Expression<Func<TKey, IIndexedEntry<TIndex, TValue>>> entry, TIndex index, TValue value);
  }
}
