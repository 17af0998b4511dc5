/*
 * Exports an editor format definition and a classification type, both named "MelbeTra Debugger
 * DataTip". The type derives from "formal language"; the format is user visible, not bold, and
 * ordered between two other named priorities.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  [ClassificationType(ClassificationTypeNames="MelbeTra Debugger DataTip")]
  [Order(After="MelbeTra Analysis Priority", Before="MelbeTra Highlight Priority")]
  [Export(typeof(EditorFormatDefinition))]
  [Name("MelbeTra Debugger DataTip")]
  [System.ComponentModel.DisplayName("MelbeTra Debugger DataTip")]
  [UserVisible(true)]
  internal class DebuggerDataTipClassificationDefinition : ClassificationFormatDefinition
  {
    private const string Name = "MelbeTra Debugger DataTip";

    [Export]
    [Name("MelbeTra Debugger DataTip")]
    [BaseDefinition("formal language")]
    internal ClassificationTypeDefinition ClassificationTypeDefinition;

    /// <summary>
    /// The display name is set from the same constant used in the attributes.
    /// </summary>
    public DebuggerDataTipClassificationDefinition()
    {
      DisplayName = Name;
      IsBold = false;
    }
  }
}
