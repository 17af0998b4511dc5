/*
 * An alter request that carries no data; it is marked as an Rd type and prints as NOP.
 */
using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Alter
{
  [RdType]
  public class NopAlterRequest : IAlterRequest
  {
    public override string ToString()
    {
      return "NOP";
    }
  }
}
