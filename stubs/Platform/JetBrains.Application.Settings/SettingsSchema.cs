// Stand-in for the platform's settings schema: the description of a settings key class, by its class.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public class SettingsSchema : ISettingsSchema
  {
    /// <summary>The key of the class (an indexed key when the class is marked as one).</summary>
    public SettingsKey GetKey<TKeyClass>() =>
      typeof(TKeyClass).IsDefined(typeof(SettingsIndexedKeyAttribute), false) ? new SettingsIndexedKey(typeof(TKeyClass)) : new SettingsKey(typeof(TKeyClass));

    public SettingsIndexedKey GetIndexedKey<TKeyClass>()
    {
      if (!typeof(TKeyClass).IsDefined(typeof(SettingsIndexedKeyAttribute), false))
        throw new ArgumentException(typeof(TKeyClass).FullName + " is not an indexed settings key");
      return new SettingsIndexedKey(typeof(TKeyClass));
    }

    /// <summary>The scalar entry that the lambda names; throws when the member is not marked as one.</summary>
    public SettingsScalarEntry<TEntry> GetScalarEntry<TKeyClass, TEntry>(Expression<Func<TKeyClass, TEntry>> entry)
    {
      var member = (entry.Body as MemberExpression)?.Member;
      if (member == null || member.GetCustomAttribute<SettingsEntryAttribute>() == null)
        throw new ArgumentException("Not a scalar settings entry: " + entry);
      return new SettingsScalarEntry<TEntry>(member, entry);
    }

    /// <summary>The indexed entry that the lambda names; throws when the member is not marked as one.</summary>
    public SettingsIndexedEntry GetIndexedEntry<TKeyClass, TEntry>(Expression<Func<TKeyClass, TEntry>> entry)
    {
      var member = (entry.Body as MemberExpression)?.Member;
      if (member == null || member.GetCustomAttribute<SettingsIndexedEntryAttribute>() == null)
        throw new ArgumentException("Not an indexed settings entry: " + entry);
      return new SettingsIndexedEntry(member);
    }
  }
}
