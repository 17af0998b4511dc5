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

    public override bool Equals(object obj) => obj is SettingsScalarEntry other && Equals(other.Member, Member);

    public override int GetHashCode() => Member.GetHashCode();
  }
}
