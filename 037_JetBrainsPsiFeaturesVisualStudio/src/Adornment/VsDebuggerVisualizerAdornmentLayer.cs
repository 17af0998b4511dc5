/*
 * Exports, via MEF, an adornment layer definition named by AdornmentLayerIdentifier. The layer
 * applies to interactive text views and is ordered after the editor's predefined caret layer.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  internal sealed class VsDebuggerVisualizerAdornmentLayer
  {
    public const string AdornmentLayerIdentifier = "VsDebuggerExpressionVisualizerAdornmentLayer";
    [Export]
    [Name(AdornmentLayerIdentifier)]
    [TextViewRole(PredefinedTextViewRoles.Interactive)]
    [Order(After = PredefinedAdornmentLayers.Caret)]
    [UsedImplicitly]
    public AdornmentLayerDefinition myAdornmentLayer;
  }
}
