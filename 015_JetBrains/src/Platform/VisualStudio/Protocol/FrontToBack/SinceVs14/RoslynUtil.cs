/*
 * Records on a project, through its user data under one key, whether Roslyn or VsHierarchy
 * supplies its references, and reads that record back.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.Util;
using Key = JetBrains.Util.Key<object>;

namespace Platform.VisualStudio.Protocol.FrontToBack.SinceVs14
{
  public static class RoslynUtil
  {
    /// <summary>
    /// Both marker strings are held as object so they can be compared by reference against stored
    /// data.
    /// </summary>
    private static readonly Key ROSLYN_IS_USED_KEY = new Key("ROSLYN_IS_USED_KEY");
    private static readonly object ROSLYN_IS_USED = "Roslyn is used";
    private static readonly object ROSLYN_IS_NOT_USED = "VsHierarchy is used";

    public static bool IsRoslynUsedToObtainReferences([NotNull] this IProject project)
    {
      var data = project.GetData(ROSLYN_IS_USED_KEY);
      // Both sides are typed object, so this compares references: only the ROSLYN_IS_USED instance
      // matches, and a missing value or ROSLYN_IS_NOT_USED both give false.
      return data == ROSLYN_IS_USED;
    }

    public static void SetIsRoslynUsedToObtainReferences([NotNull]IProject project, bool isRolynUsed)
    {
      // Stores one of the two marker objects, so a later read can tell an explicit false from a
      // project where nothing was set.
      project.PutData(ROSLYN_IS_USED_KEY, isRolynUsed ? ROSLYN_IS_USED : ROSLYN_IS_NOT_USED);
    }
  }
}
