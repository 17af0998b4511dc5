/*
 * A record request carrying the revision id it calls Start. Being a record, it compares by value.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [RdType]
  public record AlterEndMarker(AlterRevisionId Start) : IAlterRequest;
}
