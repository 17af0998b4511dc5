// Stand-in for the platform's description of an indexed settings entry in the settings schema: the member of its key
// class.
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public class SettingsIndexedEntry
  {
    public SettingsIndexedEntry(MemberInfo member)
    {
      Member = member;
    }

    public MemberInfo Member { get; }

    public override bool Equals(object obj) => obj is SettingsIndexedEntry other && Equals(other.Member, Member);

    public override int GetHashCode() => Member.GetHashCode();
  }
}
