// Stand-in for the platform's news of a change in a settings file: each key instance changed, how, and which of its
// settings; and the indexes of the instances deleted.
using System;
using System.Collections.Generic;

namespace JetBrains.Application.Settings
{
  public sealed class SettingsStoreChangeArgs
  {
    public SettingsStoreChangeArgs(IEnumerable<TypeWiseChange> typeWiseChanges, IEnumerable<string> removedKeys)
    {
      TypeWiseChanges = typeWiseChanges;
      RemovedKeys = removedKeys;
    }

    public IEnumerable<TypeWiseChange> TypeWiseChanges { get; }

    /// <summary>The indexes, as text, of the key instances deleted.</summary>
    public IEnumerable<string> RemovedKeys { get; }

    public sealed class TypeWiseChange
    {
      public TypeWiseChange(Type keyType, SettingsKeyInstance keyInstance)
      {
        KeyType = keyType;
        KeyInstance = keyInstance;
      }

      public Type KeyType { get; }

      public SettingsKeyInstance KeyInstance { get; }
    }

    public sealed class SettingsKeyInstance
    {
      private readonly object myIndex;

      public SettingsKeyInstance(SettingsChangeType changeType, object index, IEnumerable<EntryChange> entries)
      {
        ChangeType = changeType;
        myIndex = index;
        Entries = entries;
      }

      public SettingsChangeType ChangeType { get; }

      /// <summary>The settings changed.</summary>
      public IEnumerable<EntryChange> Entries { get; }

      /// <summary>The index of the instance: text, or a GuidIndex.</summary>
      public object TryGetIndexValue() => myIndex;
    }

    public sealed class EntryChange
    {
      public EntryChange(SettingsEntryName settingsEntry)
      {
        SettingsEntry = settingsEntry;
      }

      public SettingsEntryName SettingsEntry { get; }
    }

    public sealed class SettingsEntryName
    {
      public SettingsEntryName(string localName)
      {
        LocalName = localName;
      }

      /// <summary>The name of the setting within its key class.</summary>
      public string LocalName { get; }
    }
  }
}
