/*
 * Declares one property-bag key holding a Guid, named for the Visual Studio editor type.
 */
using System;
using JetBrains.DataFlow;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Ide
{
  public static class VsProjectFileExtensionMappingTransport
  {
    public static readonly PropertyId<Guid> BwdVsEditorTypeGuid = new PropertyId<Guid>(nameof(BwdVsEditorTypeGuid));
  }
}
