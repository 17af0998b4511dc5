// Stand-in for the platform's instance of an indexed settings key in a settings file: its index, its entry, and
// properties bound to its settings.
using System;
using System.Linq.Expressions;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public interface IIndexedKey<TKey>
  {
    /// <summary>The settings of the instance; those never set have the defaults of their SettingsEntry attributes.</summary>
    TKey GetEntry();

    /// <summary>Writes the settings of the entry, defining the instance when it isn't yet.</summary>
    void SetEntry(TKey entry);

    /// <summary>The index; throws when it isn't of the type.</summary>
    TIndex GetIndex<TIndex>();

    /// <summary>The index; the default when it isn't of the type.</summary>
    TIndex TryGetIndex<TIndex>();

    /// <summary>Deletes the instance and the instances below it.</summary>
    void Delete();

    /// <summary>A property of the setting: changes of the property are written to the file, and changes in the file
    /// reach the property, while the lifetime lives.</summary>
    IProperty<TValue> GetProperty<TValue>(Expression<Func<TKey, TValue>> entry, Lifetime lifetime);
  }
}
