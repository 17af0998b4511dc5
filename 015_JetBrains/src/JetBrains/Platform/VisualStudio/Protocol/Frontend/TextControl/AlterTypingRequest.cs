/*
 * A request to type one character into a text control, marked as needing the write lock. ToString
 * URL-encodes control characters so they appear as escapes rather than raw characters in the log.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.TextControl;
using JetBrains.Util;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [RdType]
  public class AlterTypingRequest : IAlterRequest, IAlterRequestNeedWriteLockMarker
  {
    public RunningTextControlId TextControlId { get; }
    public char Symbol { get; }
    public AlterTypingRequest(RunningTextControlId textControlId, char symbol)
    {
      Symbol = symbol;
      TextControlId = textControlId;
    }
    public override string ToString() => char.IsControl(Symbol) ? $"Type: {StringUtil.UrlEncode(Symbol.ToString())}" : $"Type: {Symbol}";
  }
}
