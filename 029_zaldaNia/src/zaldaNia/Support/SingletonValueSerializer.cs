/*
 * Converts between values of T and the names of the container type's static properties of exactly
 * type T, as reported by a PropertyProvider. The two directions keep separate tables, each filled
 * lazily on its first use. Reading resolves the name through an IParseContext when the context
 * supplies one. It then tries an exact match, then a normalized match if the LenientNames option
 * is on, and otherwise gives default(T). Writing returns the registered name or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using JetBrains.Annotations;
using zaldaNia.GraphML;

namespace zaldaNia.Support
{
  /// <summary>
  /// Serializes the static members of a container type by their names.
  /// </summary>
  internal sealed class SingletonValueSerializer<T> : ValueSerializer
  {
    private readonly Type _containerType;
    /// <summary>
    /// Built once from _valuesByName on the first lenient lookup; if two names normalize alike, the
    /// one enumerated later wins.
    /// </summary>
    private Dictionary<string, T> _normalizedValues;
    private bool _toStringInitialized;
    private bool _fromStringInitialized;
    private readonly Dictionary<T, string> _namesByValue = new Dictionary<T, string>();
    private readonly Dictionary<string, T> _valuesByName = new Dictionary<string, T>();

    public SingletonValueSerializer(Type containerType)
    {
      _containerType = containerType;
    }

    private Dictionary<string, T> NormalizedValues
    {
      get
      {
        if (_normalizedValues == null)
        {
          _normalizedValues = new Dictionary<string, T>(_valuesByName.Count);
          foreach (var pair in _valuesByName)
          {
            _normalizedValues[MarkupNames.Normalize(pair.Key)] = pair.Value;
          }
        }
        return _normalizedValues;
      }
    }

    /// <summary>
    /// A value registered under two names keeps the last one for writing; both names stay readable.
    /// </summary>
    private void Register(T value, string name, bool toString)
    {
      if (toString)
      {
        _namesByValue[value] = name;
        return;
      }
      _valuesByName[name] = value;
    }

    private void EnsureInitialized(IValueSerializerContext context, bool toString)
    {
      var needsInitialization = toString ? !_toStringInitialized : !_fromStringInitialized;
      if (!needsInitialization)
        return;
      foreach (var property in GetPropertyProvider(context).GetStaticProperties(_containerType))
      {
        // Only exact type matches count; properties declared as a subtype of T are skipped.
        if (property.Type == typeof(T))
          Register((T) property.GetValue(null), property.Name, toString);
      }
      // The flag is set after the loop, so if reading a property throws, the next call retries;
      // Register overwrites entries, so repeats are harmless.
      if (toString)
        _toStringInitialized = true;
      else
        _fromStringInitialized = true;
    }

    [NotNull]
    private static PropertyProvider GetPropertyProvider(IValueSerializerContext context)
    {
      PropertyProvider provider = null;
      if (context != null)
        provider = context.GetService(typeof(PropertyProvider)) as PropertyProvider;
      // Without a context or service a fresh PropertyProvider is used.
      return provider ?? new PropertyProvider();
    }

    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      EnsureInitialized(context, true);
      return _namesByValue.ContainsKey((T) value);
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      EnsureInitialized(context, true);
      string name;
      if (_namesByValue.TryGetValue((T) value, out name))
        return name;
      // Values with no registered name give an empty string; CanConvertToString reports false for
      // them.
      return string.Empty;
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      EnsureInitialized(context, false);
      T result;
      var name = value;
      // Context may be null here, as in EnsureInitialized.
      var parseContext = context != null ? context.GetService(typeof(IParseContext)) as IParseContext : null;
      if (parseContext != null)
        name = MarkupNames.ResolveName(parseContext, name);
      if (_valuesByName.TryGetValue(name, out result))
        return result;
      // Lenient matching is only a fallback after the exact name fails.
      if (parseContext != null && parseContext.GetOption<bool>(ParseOptions.LenientNames))
      {
        if (NormalizedValues.TryGetValue(MarkupNames.Normalize(name), out result))
          return result;
      }
      return default(T);
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      EnsureInitialized(context, false);
      var name = value;
      var parseContext = context != null ? context.GetService(typeof(IParseContext)) as IParseContext : null;
      if (parseContext != null)
        name = MarkupNames.ResolveName(parseContext, name);
      if (_valuesByName.ContainsKey(name))
        return true;
      if (parseContext != null && parseContext.GetOption<bool>(ParseOptions.LenientNames))
        return NormalizedValues.ContainsKey(MarkupNames.Normalize(name));
      return false;
    }
  }
}
