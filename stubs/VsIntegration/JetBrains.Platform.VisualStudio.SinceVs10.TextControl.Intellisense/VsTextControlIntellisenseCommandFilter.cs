// Stand-in for the IDE integration's filter of Visual Studio's editor commands in a text control: the host runs each
// command of the view through it; it tells whether one of Visual Studio's completion commands (complete word, list
// members, auto-complete) runs at the moment.
using System;
using System.ComponentModel.Design;
using JetBrains.VsIntegration.Interop.Declarations;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.Intellisense
{
  [VsTextControlComponent]
  public class VsTextControlIntellisenseCommandFilter
  {
    private int myCompletionCommands;

    /// <summary>The host's call: runs Visual Studio's command.</summary>
    public void Execute(CommandID command, Action execute)
    {
      var completion = command.Guid == VsKnownCommands.VsStd2KCmdGuid &&
                       (command.ID == (int) VsKnownCommands.VSStd2KCmdID.COMPLETEWORD ||
                        command.ID == (int) VsKnownCommands.VSStd2KCmdID.SHOWMEMBERLIST ||
                        command.ID == (int) VsKnownCommands.VSStd2KCmdID.AUTOCOMPLETE);
      if (completion)
        myCompletionCommands++;
      try
      {
        execute();
      }
      finally
      {
        if (completion)
          myCompletionCommands--;
      }
    }

    public bool IsVsCompletionCommandExecuted() => myCompletionCommands > 0;
  }
}
