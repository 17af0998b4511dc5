// Stand-in for the language engine's option of a code cleanup module (an engine, not rebuilt): its name, its default
// and its value in a profile as the user reads it.
using System;

namespace JetBrains.MelbeTra.Feature.Services.CodeCleanup
{
  public class CodeCleanupOptionDescriptor
  {
    public CodeCleanupOptionDescriptor(string name, object defaultValue)
    {
      Name = name;
      DefaultValue = defaultValue;
    }

    public string Name { get; }

    public object DefaultValue { get; }

    /// <summary>The option's value in the profile: Yes or No for a switch, the value's text otherwise.</summary>
    public virtual string Present(CodeCleanupProfile profile)
    {
      var value = profile.GetSetting(this);
      return value is bool on ? (on ? "Yes" : "No") : Convert.ToString(value);
    }
  }
}
