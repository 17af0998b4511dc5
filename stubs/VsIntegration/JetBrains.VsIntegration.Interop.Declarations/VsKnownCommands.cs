// Stand-in for the IDE integration's declarations of Visual Studio's commands: the editor's standard command set of
// Visual Studio 2000 and the commands of it that the integration names (their ids as Visual Studio's SDK has them).
using System;

namespace JetBrains.VsIntegration.Interop.Declarations
{
  public static class VsKnownCommands
  {
    public static readonly Guid VsStd2KCmdGuid = new Guid("1496A755-94DE-11D0-8C3F-00C04FC2AAE2");

    public enum VSStd2KCmdID
    {
      TAB = 4,
      RIGHT = 9,
      PARAMINFO = 104,
      COMPLETEWORD = 107,
      SHOWMEMBERLIST = 108,
      AUTOCOMPLETE = 155
    }
  }
}
