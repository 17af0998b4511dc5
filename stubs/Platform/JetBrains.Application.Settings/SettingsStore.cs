// Stand-in for the platform's settings store: keeps the values set in memory, one layer for every context; an entry never set has the default of its SettingsEntry attribute; a live property of an entry follows the values set. An entry is a property or a field of its key class.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public class SettingsStore : ISettingsStore, IContextBoundSettingsStoreLive
  {
    private readonly Dictionary<MemberInfo, object> myValues = new Dictionary<MemberInfo, object>();

    private readonly List<KeyValuePair<MemberInfo, Action<object>>> myFollowers = new List<KeyValuePair<MemberInfo, Action<object>>>();

    public IContextBoundSettingsStore BindToContextTransient(ContextRange contextRange) => this;

    public IContextBoundSettingsStoreLive BindToContextLive(Lifetime lifetime, ContextRange contextRange) => this;

    public IProperty<TValue> GetValueProperty2<TKey, TValue>(Lifetime lifetime, Expression<Func<TKey, TValue>> entry, ApartmentForNotifications apartment)
    {
      var property = new Property<TValue>(lifetime, GetEntry(entry).Name);
      property.Value = GetValue(entry);
      var follower = new KeyValuePair<MemberInfo, Action<object>>(GetEntry(entry), value => property.Value = (TValue) value);
      lock (myValues)
        myFollowers.Add(follower);
      lifetime.OnTermination(() =>
      {
        lock (myValues)
          myFollowers.Remove(follower);
      });
      return property;
    }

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
      KeyValuePair<MemberInfo, Action<object>>[] followers;
      lock (myValues)
      {
        myValues[property] = value;
        followers = myFollowers.ToArray();
      }
      foreach (var follower in followers)
        if (follower.Key == property)
          follower.Value(value);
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
