/*
 * A request to run the action named by an id string in one text control. ToString shows only the
 * action id.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.TextControl;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [RdType]
  public class AlterTextControlActionRequest : IAlterRequest
  {
    public RunningTextControlId TextControlId { get; }
    public string ActionId { get; }
    public AlterTextControlActionRequest(RunningTextControlId textControlId, string actionId)
    {
      TextControlId = textControlId;
      ActionId = actionId;
    }
    public override string ToString() => $"Action: {ActionId}";
  }
}
