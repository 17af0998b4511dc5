/*
 * While the command processor runs a named batch change, holds an update cookie with that name on
 * each visible text control. Each cookie is disposed when the batch ends or when its control stops
 * being visible. The constructor and every batch start both assert that the content model is not
 * forked.
 */
using JetBrains.Application;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.ContentModel;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  internal sealed class VsTextControlUpdateCookieOnBatchChange
  {

    public VsTextControlUpdateCookieOnBatchChange(Lifetime lifetime, ICommandProcessor commandProcessor,
      TextControlProperties textControlProperties)
    {
      ContentModelFork.AssertNotForked();
      
      commandProcessor.CurrentBatchChangeName.ForEachValue_NotNull(lifetime,
        (commandLifetime, commandName) =>
        {
          ContentModelFork.AssertNotForked();
          
          textControlProperties.VisibleTextControls.ForEachItem(commandLifetime, (textControlLifetime, textControl) =>
          {
            // The cookie is disposed with textControlLifetime, which ends when either the command
            // or the control's visibility ends.
            textControlLifetime.AddDispose(textControl.GetUpdateCookie(commandName));
          });
        });
    }
  }
}
