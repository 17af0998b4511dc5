// Stand-in for the platform's description of a scalar settings entry in the settings schema: the member of its key
// class.
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public class SettingsScalarEntry
  {
    public SettingsScalarEntry(MemberInfo member)
    {
      Member = member;
    }

    public MemberInfo Member { get; }

    /// <summary>The entry's default (the store keeps no defaults of its own, so with a store or without it is the entry's
    /// attribute's, of the entry's type).</summary>
    public static TValue GetDefaultValue<TKey, TValue>(ISettingsStore store, System.Linq.Expressions.Expression<System.Func<TKey, TValue>> entry) =>
      (TValue) SettingsStore.DefaultOf(((System.Linq.Expressions.MemberExpression) entry.Body).Member);

    public override bool Equals(object obj) => obj is SettingsScalarEntry other && Equals(other.Member, Member);

    public override int GetHashCode() => Member.GetHashCode();
  }
}
