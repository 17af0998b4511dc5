// Stand-in for the IDE integration's veto of a text control's command interception in Visual Studio's editor: a
// component of the text control that answers true for a command leaves it to Visual Studio's own handlers.
using System.ComponentModel.Design;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents
{
  public interface IVsTextControlCommandInterceptionProhibited
  {
    bool DoNotIntercept(CommandID commandId);
  }
}
