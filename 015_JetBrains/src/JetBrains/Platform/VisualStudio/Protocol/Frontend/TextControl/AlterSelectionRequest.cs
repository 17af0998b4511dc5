/*
 * A request moving a text control's selection from old ranges to new ones. The constructor takes
 * the old ranges before the new ones, and ToString joins each array with commas.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.Transport;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [RdType]
  public class AlterSelectionRequest : IAlterRequest
  {
    public RunningTextControlId TextControlId { get; }
    public DocOffsetAndVirtualRange[] New { get; }
    public DocOffsetAndVirtualRange[] Old { get; }
    public AlterSelectionRequest(RunningTextControlId textControlId, DocOffsetAndVirtualRange[] old, DocOffsetAndVirtualRange[] @new)
    {
      Old = old;
      New = @new;
      TextControlId = textControlId;
    }
    public override string ToString()
      => $"Sel: TextControlId: {TextControlId}, {string.Join(", ", Old)} -> {string.Join(", ", New)}";
  }
}
