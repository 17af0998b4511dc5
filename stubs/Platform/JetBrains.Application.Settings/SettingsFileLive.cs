// Stand-in for the platform's live settings file: instances of indexed settings keys, each under its index and below
// the instance of its parent key or at the root, holding the settings (the properties marked SettingsEntry) set on them.
// Each change is told on Changed (a handler's failure is logged). The file is plain XML: one Key element per instance with one Entry element per
// setting set; it is read when opened, and written on Flush, on each change with ForceLiveFileFlush, and at the end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  /// <summary>
  /// Keeps settings key instances in one list guarded by a lock, each identified by a path-like id
  /// built from its parent's id, its key type name, its index kind and its index text, so finding
  /// instances at any depth below a parent, or deleting an instance with everything below it, comes
  /// down to matching the id or its prefix plus a slash. IndexedKey handles hold only the parent id
  /// and the index. Reads go through ReadSetting, which parses the stored text by the property's
  /// type, or else gives the SettingsEntry default or the type's default. Writes go through
  /// WriteSettings, which stores invariant-culture text, drops entries set to null, and reports an
  /// Add or an Update listing only the entries that changed. Flushing and firing Changed run after
  /// the lock is released. GetProperty links a property both ways: its changes are written back,
  /// and a reported change for the same key type and index rereads the setting.
  /// </summary>
  public class SettingsFileLive
  {
    private readonly object myLock = new object();
    private readonly FileSystemPath myPath;
    private readonly bool myFlushEachChange;
    private readonly List<Instance> myInstances = new List<Instance>();
    private readonly Signal<SettingsStoreChangeArgs> myChanged = new Signal<SettingsStoreChangeArgs>();

    internal SettingsFileLive(FileSystemPath path, Lifetime lifetime, SettingsFactoryOptions options)
    {
      myPath = path;
      myFlushEachChange = (options & SettingsFactoryOptions.ForceLiveFileFlush) != 0;
      if (path.ExistsFile)
        Load();
      lifetime.OnTermination(Flush);
    }

    /// <summary>Each change; what a handler throws is logged, and the change is told to the other handlers all the same.</summary>
    public ISignal<SettingsStoreChangeArgs> Changed => new ListenersSignal(myChanged);

    /// <summary>The root instance of the key under the index, defined or not.</summary>
    public IIndexedKey<TKey> GetKey<TKey>(string index) => new IndexedKey<TKey>(this, null, index);

    /// <summary>The root instance of the key under the index, defined now when it isn't yet.</summary>
    public IIndexedKey<TKey> CreateIndexedKey<TKey>(object index) => Create<TKey>(null, index);

    /// <summary>The instance of the key under the index below the parent, defined now when it isn't yet.</summary>
    public IIndexedKey<TKey> CreateIndexedKey<TKey>(object index, ParentIndex parent) => Create<TKey>(IdOf(parent.KeyType, null, parent.Index), index);

    public bool IsIndexedKeyDefined<TKey>(object index)
    {
      lock (myLock)
        return Find(IdOf(typeof(TKey), null, index)) != null;
    }

    public void DeleteIndexedKey<TKey>(object index) => Delete(IdOf(typeof(TKey), null, index));

    /// <summary>The root instances of the key.</summary>
    public IEnumerable<IIndexedKey<TKey>> GetAllKeys<TKey>() => KeysBelow<TKey>(null, false);

    /// <summary>The instances of the key right below the parent.</summary>
    public IEnumerable<IIndexedKey<TKey>> GetAllKeys<TKey>(ParentIndex parent) => KeysBelow<TKey>(IdOf(parent.KeyType, null, parent.Index), false);

    /// <summary>The entries of the root instances of the key.</summary>
    public TKey[] GetAllEntries<TKey>() => KeysBelow<TKey>(null, false).Select(key => key.GetEntry()).ToArray();

    /// <summary>The entries of the instances of the key below the parent: right below it, or at any depth when recursive.</summary>
    public TKey[] GetAllEntries<TKey>(ParentIndex parent, bool recursive) =>
      KeysBelow<TKey>(IdOf(parent.KeyType, null, parent.Index), recursive).Select(key => key.GetEntry()).ToArray();

    public void Flush()
    {
      XDocument document;
      lock (myLock)
        document = new XDocument(new XElement("Settings", myInstances.Select(instance => new XElement("Key",
          new XAttribute("Type", instance.KeyType),
          new XAttribute("Parent", instance.ParentId ?? ""),
          new XAttribute("Index", IndexText(instance.Index)),
          new XAttribute("IndexKind", instance.Index is GuidIndex ? "guid" : "text"),
          instance.Entries.Select(entry => new XElement("Entry", new XAttribute("Name", entry.Key), new XAttribute("Value", entry.Value)))))));
      myPath.Directory.CreateDirectory();
      var temporary = myPath.FullPath + ".tmp";
      document.Save(temporary);
      File.Copy(temporary, myPath.FullPath, true);
      File.Delete(temporary);
    }

    private void Load()
    {
      foreach (var element in XDocument.Load(myPath.FullPath).Root.Elements("Key"))
      {
        var indexText = (string) element.Attribute("Index");
        var index = (string) element.Attribute("IndexKind") == "guid" ? new GuidIndex(Guid.Parse(indexText)) : (object) indexText;
        var parent = (string) element.Attribute("Parent");
        var instance = new Instance((string) element.Attribute("Type"), parent.Length == 0 ? null : parent, index);
        foreach (var entry in element.Elements("Entry"))
          instance.Entries[(string) entry.Attribute("Name")] = (string) entry.Attribute("Value");
        myInstances.Add(instance);
      }
    }

    private IIndexedKey<TKey> Create<TKey>(string parentId, object index)
    {
      var key = new IndexedKey<TKey>(this, parentId, index);
      bool added;
      lock (myLock)
        added = Define(key.Id, parentId, index, typeof(TKey)) != null;
      if (added)
        Changes(new[] {new SettingsStoreChangeArgs.TypeWiseChange(typeof(TKey), new SettingsStoreChangeArgs.SettingsKeyInstance(SettingsChangeType.Add, index, new SettingsStoreChangeArgs.EntryChange[0]))}, new string[0]);
      return key;
    }

    /// <summary>Defines the instance; null when it was defined already.</summary>
    private Instance Define(string id, string parentId, object index, Type keyType)
    {
      if (Find(id) != null)
        return null;
      var instance = new Instance(keyType.FullName, parentId, index);
      myInstances.Add(instance);
      return instance;
    }

    private IEnumerable<IIndexedKey<TKey>> KeysBelow<TKey>(string parentId, bool recursive)
    {
      lock (myLock)
        return myInstances
          .Where(instance => instance.KeyType == typeof(TKey).FullName &&
                             (instance.ParentId == parentId || recursive && instance.ParentId != null && instance.ParentId.StartsWith(parentId + "/", StringComparison.Ordinal)))
          .Select(instance => (IIndexedKey<TKey>) new IndexedKey<TKey>(this, instance.ParentId, instance.Index)).ToList();
    }

    private void Delete(string id)
    {
      List<Instance> deleted;
      lock (myLock)
      {
        deleted = myInstances.Where(instance => instance.Id == id || instance.Id.StartsWith(id + "/", StringComparison.Ordinal)).ToList();
        myInstances.RemoveAll(deleted.Contains);
      }
      if (deleted.Count == 0)
        return;
      Changes(deleted.Select(instance => new SettingsStoreChangeArgs.TypeWiseChange(TypeOf(instance.KeyType),
          new SettingsStoreChangeArgs.SettingsKeyInstance(SettingsChangeType.Delete, instance.Index, instance.Entries.Keys.Select(EntryChange).ToList()))).ToList(),
        deleted.Select(instance => IndexText(instance.Index)).ToList());
    }

    private void Changes(IList<SettingsStoreChangeArgs.TypeWiseChange> changes, IList<string> removedKeys)
    {
      if (myFlushEachChange)
        Flush();
      myChanged.Fire(new SettingsStoreChangeArgs(changes, removedKeys));
    }

    private sealed class ListenersSignal : ISignal<SettingsStoreChangeArgs>
    {
      private readonly Signal<SettingsStoreChangeArgs> mySignal;

      public ListenersSignal(Signal<SettingsStoreChangeArgs> signal) => mySignal = signal;

      public void Advise(Lifetime lifetime, Action<SettingsStoreChangeArgs> handler) =>
        mySignal.Advise(lifetime, change => JetBrains.Util.Logging.Logger.Catch(() => handler(change)));

      public void Fire(SettingsStoreChangeArgs value) => mySignal.Fire(value);
    }

    private Instance Find(string id) => myInstances.FirstOrDefault(instance => instance.Id == id);

    private static SettingsStoreChangeArgs.EntryChange EntryChange(string name) => new SettingsStoreChangeArgs.EntryChange(new SettingsStoreChangeArgs.SettingsEntryName(name));

    private static Type TypeOf(string fullName) =>
      AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(fullName, false)).FirstOrDefault(type => type != null);

    private static string IdOf(Type keyType, string parentId, object index) => IdOf(keyType.FullName, parentId, index);

    /// <summary>The path of the instance from the root: each instance above it and itself, as key type, kind of index and index.</summary>
    private static string IdOf(string keyType, string parentId, object index) =>
      parentId + "/" + keyType + ":" + (index is GuidIndex ? "guid:" : "text:") + IndexText(index);

    private static string IndexText(object index) => index is GuidIndex guid ? guid.ToString() : (string) index;

    private static IEnumerable<PropertyInfo> SettingsOf(Type keyType) =>
      keyType.GetProperties().Where(property => property.IsDefined(typeof(SettingsEntryAttribute), false));

    private static string ToText(object value) => value switch
    {
      null => null,
      FileSystemPath path => path.FullPath,
      DateTime time => time.ToString("o", CultureInfo.InvariantCulture),
      _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };

    private static object FromText(string text, Type type)
    {
      if (type == typeof(string))
        return text;
      if (type == typeof(FileSystemPath))
        return text.Length == 0 ? FileSystemPath.Empty : FileSystemPath.Parse(text);
      if (type == typeof(DateTime))
        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
      if (type.IsEnum)
        return Enum.Parse(type, text);
      return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private object ReadSetting(string id, PropertyInfo setting)
    {
      string text = null;
      lock (myLock)
        Find(id)?.Entries.TryGetValue(setting.Name, out text);
      if (text != null)
        return FromText(text, setting.PropertyType);
      var defaultValue = setting.GetCustomAttribute<SettingsEntryAttribute>().DefaultValue;
      return defaultValue ?? (setting.PropertyType.IsValueType ? Activator.CreateInstance(setting.PropertyType) : null);
    }

    /// <summary>Writes the settings given, defining the instance when it isn't yet, and tells what changed.</summary>
    private void WriteSettings(string id, string parentId, object index, Type keyType, IEnumerable<KeyValuePair<string, object>> settings)
    {
      var changed = new List<string>();
      bool added;
      lock (myLock)
      {
        var instance = Find(id);
        added = instance == null;
        instance = instance ?? Define(id, parentId, index, keyType);
        foreach (var setting in settings)
        {
          var text = ToText(setting.Value);
          instance.Entries.TryGetValue(setting.Key, out var old);
          if (old == text)
            continue;
          if (text == null)
            instance.Entries.Remove(setting.Key);
          else
            instance.Entries[setting.Key] = text;
          changed.Add(setting.Key);
        }
      }
      if (added || changed.Count > 0)
        Changes(new[] {new SettingsStoreChangeArgs.TypeWiseChange(keyType, new SettingsStoreChangeArgs.SettingsKeyInstance(added ? SettingsChangeType.Add : SettingsChangeType.Update, index, changed.Select(EntryChange).ToList()))}, new string[0]);
    }

    private sealed class Instance
    {
      public Instance(string keyType, string parentId, object index)
      {
        KeyType = keyType;
        ParentId = parentId;
        Index = index;
        Id = IdOf(keyType, parentId, index);
      }

      public string Id { get; }

      public string KeyType { get; }

      public string ParentId { get; }

      public object Index { get; }

      public Dictionary<string, string> Entries { get; } = new Dictionary<string, string>();
    }

    private sealed class IndexedKey<TKey> : IIndexedKey<TKey>
    {
      private readonly SettingsFileLive myFile;
      private readonly string myParentId;
      private readonly object myIndex;

      public IndexedKey(SettingsFileLive file, string parentId, object index)
      {
        myFile = file;
        myParentId = parentId;
        myIndex = index;
        Id = IdOf(typeof(TKey), parentId, index);
      }

      public string Id { get; }

      public TKey GetEntry()
      {
        var entry = Activator.CreateInstance<TKey>();
        foreach (var setting in SettingsOf(typeof(TKey)))
          setting.SetValue(entry, myFile.ReadSetting(Id, setting));
        return entry;
      }

      public void SetEntry(TKey entry) =>
        myFile.WriteSettings(Id, myParentId, myIndex, typeof(TKey), SettingsOf(typeof(TKey)).Select(setting => new KeyValuePair<string, object>(setting.Name, setting.GetValue(entry))));

      public TIndex GetIndex<TIndex>() => (TIndex) myIndex;

      public TIndex TryGetIndex<TIndex>() => myIndex is TIndex index ? index : default(TIndex);

      public void Delete() => myFile.Delete(Id);

      public IProperty<TValue> GetProperty<TValue>(Expression<Func<TKey, TValue>> entry, Lifetime lifetime)
      {
        var setting = (PropertyInfo) ((MemberExpression) entry.Body).Member;
        var property = new Property<TValue>(lifetime, setting.Name);
        property.Value = (TValue) myFile.ReadSetting(Id, setting);
        property.Change.Advise(lifetime, value =>
          myFile.WriteSettings(Id, myParentId, myIndex, typeof(TKey), new[] {new KeyValuePair<string, object>(setting.Name, value)}));
        myFile.Changed.Advise(lifetime, change =>
        {
          if (change.TypeWiseChanges.Any(c => c.KeyType == typeof(TKey) && Equals(c.KeyInstance.TryGetIndexValue(), myIndex)))
            property.Value = (TValue) myFile.ReadSetting(Id, setting);
        });
        return property;
      }
    }
  }
}
