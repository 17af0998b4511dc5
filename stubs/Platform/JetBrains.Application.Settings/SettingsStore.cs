// Stand-in for the platform's settings store: keeps the values set in memory, one layer for every context; an entry never set has the default of its SettingsEntry attribute. An entry is a property or a field of its key class.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public class SettingsStore : ISettingsStore, IContextBoundSettingsStore
  {
    private readonly Dictionary<MemberInfo, object> myValues = new Dictionary<MemberInfo, object>();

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

    private static MemberInfo GetEntry(LambdaExpression entry)
    {
      var property = (entry.Body as MemberExpression)?.Member;
      if (!(property is PropertyInfo || property is FieldInfo) || property.GetCustomAttribute<SettingsEntryAttribute>() == null)
        throw new ArgumentException("Not a settings entry: " + entry);
      return property;
    }
  }
}
