/*
 * Exports through MEF a named adornment layer definition, ordered after the caret layer and used
 * by text views with the "INTERACTIVE" role; only the field's attributes matter.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  internal sealed class VsDebuggerVisualizerAdornmentLayer
  {
    public const string AdornmentLayerIdentifier = "VsDebuggerExpressionVisualizerAdornmentLayer";

    [Export]
    [UsedImplicitly]
    [Name(AdornmentLayerIdentifier)]
    [Order(After = PredefinedLayerNames.Caret)]
    [TextViewRoleAttribute("INTERACTIVE")]
    private AdornmentLayerDefinition myAdornmentLayer;
  }
}
