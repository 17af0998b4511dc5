// Stand-in for the language engine's settings of code cleanup (an engine, not rebuilt): its modules, the profiles and
// the one used last.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Feature.Services.CodeCleanup
{
  public class CodeCleanupSettingsComponent
  {
    private readonly List<CodeCleanupProfile> myProfiles = new List<CodeCleanupProfile>();
    private string myRecentlyUsedProfileName;

    public CodeCleanupSettingsComponent(IEnumerable<ICodeCleanupModule> modules)
    {
      Modules = modules.ToList();
    }

    public IList<ICodeCleanupModule> Modules { get; }

    public IList<CodeCleanupProfile> GetProfiles(IContextBoundSettingsStore store) => myProfiles.ToList();

    public void AddProfile(CodeCleanupProfile profile) => myProfiles.Add(profile);

    /// <summary>The profile that ran last; null when none ran or it is gone.</summary>
    public CodeCleanupProfile GetRecentlyUsedProfile(IContextBoundSettingsStore store) =>
      myProfiles.FirstOrDefault(profile => profile.Name == myRecentlyUsedProfileName);

    public void SetRecentlyUsedProfile(IContextBoundSettingsStore store, CodeCleanupProfile profile) =>
      myRecentlyUsedProfileName = profile?.Name;
  }
}
