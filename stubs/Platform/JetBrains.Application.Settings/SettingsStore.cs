// Stand-in for the platform's settings store: keeps the values set in memory, one layer for every context; an entry never set has the default of its SettingsEntry attribute.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public class SettingsStore : ISettingsStore, IContextBoundSettingsStore
  {
    private readonly Dictionary<PropertyInfo, object> myValues = new Dictionary<PropertyInfo, object>();

    public IContextBoundSettingsStore BindToContextTransient(ContextRange contextRange) => this;

    public TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry)
    {
      var property = GetEntry(entry);
      lock (myValues)
      {
        object value;
        if (myValues.TryGetValue(property, out value))
          return (TValue) value;
      }
      return (TValue) property.GetCustomAttribute<SettingsEntryAttribute>().DefaultValue;
    }

    public void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value)
    {
      var property = GetEntry(entry);
      lock (myValues)
        myValues[property] = value;
    }

    private static PropertyInfo GetEntry(LambdaExpression entry)
    {
      var property = (entry.Body as MemberExpression)?.Member as PropertyInfo;
      if (property == null || property.GetCustomAttribute<SettingsEntryAttribute>() == null)
        throw new ArgumentException("Not a settings entry: " + entry);
      return property;
    }
  }
}
