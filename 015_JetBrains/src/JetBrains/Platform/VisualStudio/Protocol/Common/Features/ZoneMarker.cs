/*
 * Marks the features namespace's components as available only when the text controls protocol zone
 * is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Features
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<ITextControlsProtocolZone>
  {
  }
}
