/*
 * Holds the presentation settings of the open snapshot in memory, read at construction from the
 * XML file beside the snapshot. Plain getters fall back to the entry attribute's default, and
 * indexed getters fall back to the type's default. Setters mark a change, and when the lifetime
 * ends a changed set is saved. SaveToDiskNow writes every value and clears the mark. Values are
 * kept as invariant-culture text and parsed back, with enums parsed by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.SnapshotCore;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model
{
  /// <summary>
  /// The settings of the presentation of the snapshot open, read from the file beside it and written back to it when
  /// asked, or when the presentation closes after a change. Each entry is kept by its key's and its own name (and its
  /// index), its value as invariant text.
  /// </summary>
  [SnapshotPresentationComponent]
  public class SnapshotSettingsProvider : ISnapshotSettingsProvider
  {
    private readonly FileSystemPath mySettingsFilePath;
    /// <summary>
    /// Key: Item1 is "DeclaringType.Member" and Item2 is the index text, or null for an entry with
    /// no index.
    /// </summary>
    private readonly Dictionary<Tuple<string, string>, string> myValues = new Dictionary<Tuple<string, string>, string>();
    private bool myChanged;

    public SnapshotSettingsProvider(Lifetime lifetime, ISnapshotLocationProvider snapshotLocationProvider)
    {
      mySettingsFilePath = SnapshotSettingsFilePathBuilder.GetSettingsFilePath(FileSystemPath.Parse(snapshotLocationProvider.GetSnapshotLocation()));
      // With no file, nothing is loaded and every read returns its default.
      if (File.Exists(mySettingsFilePath.FullPath))
        foreach (var element in XDocument.Load(mySettingsFilePath.FullPath).Root.Elements("Entry"))
          myValues[Tuple.Create((string) element.Attribute("Name"), (string) element.Attribute("Index"))] = (string) element.Attribute("Value");
      lifetime.OnTermination(() =>
      {
        // Skips the write when nothing was set since the last save.
        if (myChanged)
          SaveToDiskNow();
      });
    }

    public TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry)
    {
      // The lambda body must be a member access such as s => s.Entry; any other body fails this
      // cast.
      var member = ((MemberExpression) entry.Body).Member;
      return myValues.TryGetValue(Tuple.Create(GetName(member), (string) null), out var text)
        ? FromText<TValue>(text)
        : (TValue) member.GetCustomAttribute<SettingsEntryAttribute>().DefaultValue;
    }

    public void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value)
    {
      Set(Tuple.Create(GetName(((MemberExpression) entry.Body).Member), (string) null), value);
    }

    public TValue GetIndexedValue<TKey, TIndex, TValue>(Expression<Func<TKey, IIndexedEntry<TIndex, TValue>>> entry, TIndex index)
    {
      return myValues.TryGetValue(Tuple.Create(GetName(((MemberExpression) entry.Body).Member), ToText(index)), out var text)
        ? FromText<TValue>(text)
        : default(TValue);
    }

    public void SetIndexedValue<TKey, TIndex, TValue>(Expression<Func<TKey, IIndexedEntry<TIndex, TValue>>> entry, TIndex index, TValue value)
    {
      Set(Tuple.Create(GetName(((MemberExpression) entry.Body).Member), ToText(index)), value);
    }

    public void SaveToDiskNow()
    {
      new XDocument(new XElement("Settings", myValues.Select(pair => new XElement("Entry",
        new XAttribute("Name", pair.Key.Item1),
        pair.Key.Item2 == null ? null : new XAttribute("Index", pair.Key.Item2),
        new XAttribute("Value", pair.Value))))).Save(mySettingsFilePath.FullPath);
      myChanged = false;
    }

    private void Set<TValue>(Tuple<string, string> key, TValue value)
    {
      myValues[key] = ToText(value);
      myChanged = true;
    }

    private static string GetName(MemberInfo member) => member.DeclaringType.Name + "." + member.Name;

    /// <summary>
    /// Invariant culture keeps 1.5 as "1.5" on any machine; an enum becomes its name, which
    /// Enum.Parse in FromText reads back.
    /// </summary>
    private static string ToText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

    private static TValue FromText<TValue>(string text)
    {
      if (typeof(TValue).IsEnum)
        return (TValue) Enum.Parse(typeof(TValue), text);
      return (TValue) Convert.ChangeType(text, typeof(TValue), CultureInfo.InvariantCulture);
    }
  }
}
