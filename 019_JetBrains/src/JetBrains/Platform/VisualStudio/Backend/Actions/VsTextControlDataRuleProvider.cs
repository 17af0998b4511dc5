/*
 * Adds the backend's current frame text control as a data rule whenever a data context sent over
 * the protocol carries a TextControlConstant, so actions run from Visual Studio can read
 * TextControlDataConstants.TEXT_CONTROL.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Platform.RdFramework.Actions.Backend;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  [ZoneMarker]
  public class VsTextControlDataRuleProvider : IRdDataRuleProvider, IRequire<ITextControlsZone>
  {
    private readonly ITextControlManager myTextControlManager;

    public VsTextControlDataRuleProvider(ITextControlManager textControlManager)
    {
      myTextControlManager = textControlManager;
    }

    public IEnumerable<IDataRule> GetDataRules(Rider.Model.RdDataConstant constant)
    {
      if (constant is Rider.Model.TextControlConstant)
      {
        // If no text control is current in the frame, no rule is produced and the constant adds
        // nothing to the context.
        var textControl = myTextControlManager.CurrentFrameTextControl.Value;
        if (textControl != null)
          yield return new DataRule<ITextControl>("CurrentFrameTextControlOnBackend", TextControlDataConstants.TEXT_CONTROL, textControl);
      }
    }
  }
}
