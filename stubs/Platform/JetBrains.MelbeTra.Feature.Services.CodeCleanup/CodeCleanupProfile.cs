// Stand-in for the language engine's profile of code cleanup (an engine, not rebuilt): its name and the value of each
// option of the cleanup's modules.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.CodeCleanup
{
  public class CodeCleanupProfile
  {
    private readonly Dictionary<CodeCleanupOptionDescriptor, object> mySettings = new Dictionary<CodeCleanupOptionDescriptor, object>();

    public CodeCleanupProfile(string name)
    {
      Name = name;
    }

    public string Name { get; set; }

    /// <summary>The option's value in the profile; its default where the profile doesn't set it.</summary>
    public object GetSetting(CodeCleanupOptionDescriptor descriptor) =>
      mySettings.TryGetValue(descriptor, out var value) ? value : descriptor.DefaultValue;

    public void SetSetting(CodeCleanupOptionDescriptor descriptor, object value) => mySettings[descriptor] = value;
  }
}
