/*
 * Records on each project, in its user data, which source supplied its references, and reads that
 * choice back.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.SinceVs14
{
  public static class RoslynUtil
  {
    private static readonly Key<object> ROSLYN_IS_USED_KEY = new Key<object>("ROSLYN_IS_USED_KEY");

    /// <summary>
    /// Both values are sentinels matched by identity, so their text is never compared.
    /// </summary>
    private static readonly object ROSLYN_IS_USED = "Roslyn is used"; 
    private static readonly object ROSLYN_IS_NOT_USED = "VsHierarchy is used"; 

    public static bool IsRoslynUsedToObtainReferences([NotNull] this IProject project)
    {
      // Compares references with the stored sentinel, so a project that was never set, or was set
      // to false, gives false.
      return project.GetData(ROSLYN_IS_USED_KEY) == ROSLYN_IS_USED;
    }
    
    public static void SetIsRoslynUsedToObtainReferences([NotNull] IProject project, bool isRolynUsed)
    {
      project.PutData(ROSLYN_IS_USED_KEY, isRolynUsed ? ROSLYN_IS_USED : ROSLYN_IS_NOT_USED );
    }
  }
}
