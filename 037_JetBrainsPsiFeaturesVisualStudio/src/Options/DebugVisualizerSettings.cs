/*
 * Stores debugger visualizer options per type. Each DebugVisualizerSettings entry is indexed by a
 * string built from a debug property's type name, under the DebuggerSettings key. The helper
 * derives that index from the property and reads or writes one entry through the bound settings
 * store. It also converts between lists of names and a single semicolon-separated string. A
 * property with no type name reads as null, so the list getters return an empty list for it, and
 * writes for it are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using JetBrains.Application.Settings;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options
{
  /// <summary>
  /// Each set of these entries is addressed by a string index. Every entry defaults to null, so an
  /// index that was never written reads as null.
  /// </summary>
  [SettingsIndexedKey(typeof(DebuggerSettings), typeof(Strings), "DebuggerTypeVisualizingSettingsSettingDescription",
    typeof(string))]
  public class DebugVisualizerSettings
  {
    [SettingsEntry(null, typeof(Strings), "HighlightedChildrenSettingDescription")]
    public string HighlightedChildren;

    [SettingsEntry(null, typeof(Strings), "HexadecimalChildrenSettingDescription")]
    public string HexadecimalChildren;

    [SettingsEntry(null, typeof(Strings), "PureChildrenSettingDescription")]
    public string PureChildren;

    [SettingsEntry(null, typeof(Strings), "ClassWatchesSettingDescription")]
    public string ClassWatches;
  }

  public class DebugVisualizerSettingHelper
  {
    private readonly IContextBoundSettingsStore mySettingsContext;
    private readonly SettingsIndexedKey myShemaKey;

    public DebugVisualizerSettingHelper(IContextBoundSettingsStore boundSettingsStore)
    {
      mySettingsContext = boundSettingsStore;
      // The indexed key is resolved once from the store's schema and reused as the map key for
      // every read and write.
      myShemaKey = mySettingsContext.Schema.GetIndexedKey<DebugVisualizerSettings>();
    }

    /// <summary>
    /// Reads the entry chosen by the expression for the property's index. It returns default, which
    /// is null for these string entries, when no index can be built.
    /// </summary>
    public TEntryValue GetSettingsValue<TEntryValue>(DebugProperty2 property,
      Expression<Func<DebugVisualizerSettings, TEntryValue>> expression)
    {
      var typeName = GetKeyIndex(property);
      if (typeName == null)
        return default;

      IDictionary<SettingsKey, object> settingsKeyMap = new Dictionary<SettingsKey, object>
      {
        {myShemaKey, typeName}
      };

      return mySettingsContext.GetValue(expression, settingsKeyMap);
    }

    public void SetSettingsValue<TEntryValue>(DebugProperty2 property,
      Expression<Func<DebugVisualizerSettings, TEntryValue>> expression,
      TEntryValue value)
    {
      var typeName = GetKeyIndex(property);
      if (typeName == null)
        return;

      IDictionary<SettingsKey, object>
        settingsKeyMap = new Dictionary<SettingsKey, object> {{myShemaKey, typeName}};
      // Creates the index entry for this type before the value is written into it.
      mySettingsContext.CreateIndexedKey(myShemaKey, settingsKeyMap);
      mySettingsContext.SetValue(expression, value, settingsKeyMap);
    }

    /// <summary>
    /// The index is bstrType plus a suffix chosen by two flag bits of dwAttrib: the first bit adds
    /// "$DATA", the second adds "$CLASS", and if both are set only "$DATA" is added. So "Foo" can
    /// map to three separate entries: "Foo", "Foo$DATA" and "Foo$CLASS".
    /// </summary>
    private static string GetKeyIndex(DebugProperty2 property)
    {
      var typeName = property.DebugPropertyInfo.bstrType;
      if (typeName == null)
        return null;

      if (((long) property.DebugPropertyInfo.dwAttrib & 0x10000000000L) != 0)
        return typeName + "$DATA";

      if (((long) property.DebugPropertyInfo.dwAttrib & 0x80000000000L) != 0)
        return typeName + "$CLASS";

      return typeName;
    }

    public IList<string> GetHexadecimalChildren(DebugProperty2 property)
    {
      var settingsValue = GetSettingsValue(property, settings => settings.HexadecimalChildren);
      if (settingsValue != null)
      {
        // Splits on ';' and drops whitespace pieces, so a stored "a; ;b" reads back as a and b.
        var collect = settingsValue.Split(';').Where(v => !v.IsWhitespace()).AsList();
        return collect;
      }

      // Also returned when the property has no index or nothing has been stored for it.
      return EmptyList<string>.InstanceList;
    }

    public IList<string> GetHighlightedChildren(DebugProperty2 property)
    {
      // Uses the same parsing as GetHexadecimalChildren, for the HighlightedChildren entry.
      var settingsValue = GetSettingsValue(property, settings => settings.HighlightedChildren);
      if (settingsValue != null)
      {
        var collect = settingsValue.Split(';').Where(v => !v.IsWhitespace()).AsList();
        return collect;
      }

      return EmptyList<string>.InstanceList;
    }

    public IList<string> GetPureChildren(DebugProperty2 property)
    {
      // Uses the same parsing, for the PureChildren entry.
      var settingsValue = GetSettingsValue(property, settings => settings.PureChildren);
      if (settingsValue != null)
      {
        var collect = settingsValue.Split(';').Where(v => !v.IsWhitespace()).AsList();
        return collect;
      }

      return EmptyList<string>.InstanceList;
    }

    public IList<string> GetClassWatches(DebugProperty2 property)
    {
      // Uses the same parsing, for the ClassWatches entry.
      var settingsValue = GetSettingsValue(property, settings => settings.ClassWatches);
      if (settingsValue != null)
      {
        var collect = settingsValue.Split(';').Where(v => !v.IsWhitespace()).AsList();
        return collect;
      }

      return EmptyList<string>.InstanceList;
    }

    /// <summary>
    /// Appends each non-whitespace name followed by ';', so ["a", " ", "b"] is stored as "a;b;". A
    /// name that itself contains ';' reads back as separate names.
    /// </summary>
    public void SetHighlightedChildren(DebugProperty2 property, List<string> highlightedChildren)
    {
      var stringBuilder = new StringBuilder();
      foreach (var val in highlightedChildren)
      {
        if (val.IsWhitespace())
          continue;
        stringBuilder.Append(val);
        stringBuilder.Append(";");
      }

      // An empty list stores an empty string instead of leaving the entry unset.
      SetSettingsValue(property, settings => settings.HighlightedChildren, stringBuilder.ToString());
    }

    /// <summary>
    /// Uses the same encoding as SetHighlightedChildren, written to the HexadecimalChildren entry.
    /// </summary>
    public void SetHexadecimalChildren(DebugProperty2 property, List<string> hexadecimalChildren)
    {
      var stringBuilder = new StringBuilder();
      foreach (var val in hexadecimalChildren)
      {
        if (val.IsWhitespace())
          continue;
        stringBuilder.Append(val);
        stringBuilder.Append(";");
      }

      SetSettingsValue(property, settings => settings.HexadecimalChildren, stringBuilder.ToString());
    }

    /// <summary>
    /// Uses the same encoding, written to the PureChildren entry.
    /// </summary>
    public void SetPureChildren(DebugProperty2 property, List<string> pureChildren)
    {
      var stringBuilder = new StringBuilder();
      foreach (var val in pureChildren)
      {
        if (val.IsWhitespace())
          continue;
        stringBuilder.Append(val);
        stringBuilder.Append(";");
      }

      SetSettingsValue(property, settings => settings.PureChildren, stringBuilder.ToString());
    }

    /// <summary>
    /// Uses the same encoding, written to the ClassWatches entry.
    /// </summary>
    public void SetClassWatches(DebugProperty2 property, List<string> classWatches)
    {
      var stringBuilder = new StringBuilder();
      foreach (var val in classWatches)
      {
        if (val.IsWhitespace())
          continue;
        stringBuilder.Append(val);
        stringBuilder.Append(";");
      }

      SetSettingsValue(property, settings => settings.ClassWatches, stringBuilder.ToString());
    }
  }
}
