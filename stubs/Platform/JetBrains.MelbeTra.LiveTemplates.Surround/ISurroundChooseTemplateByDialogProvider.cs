// Stand-in for the live templates engine's contract of the dialog that chooses a surround template (an engine, not
// rebuilt): the engine's surround command asks it for the template at the text control's scope points.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.LiveTemplates.Surround
{
  public interface ISurroundChooseTemplateByDialogProvider
  {
    /// <summary>Null when none is chosen.</summary>
    Template ChooseTemplateByDialog(ITextControl textControl, List<ITemplateScopePoint> realScopePoints);
  }
}
