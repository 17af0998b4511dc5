/*
 * A request to scroll one text control, wrapping a ScrollingRequest. ToString prints the position,
 * scroll type and modification stamp.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.Transport;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [RdType]
  public class AlterScrollRequest : IAlterRequest
  {
    public RunningTextControlId TextControlId { get; }
    public ScrollingRequest Request { get; }
    public AlterScrollRequest(RunningTextControlId textControlId, ScrollingRequest request)
    {
      TextControlId = textControlId;
      Request = request;
    }
    public override string ToString()
    {
      return $"Scroll to {Request.Position}, scrollType: {Request.ScrollType}, modstamp: {Request.ModificationStamp}";
    }
  }
}
