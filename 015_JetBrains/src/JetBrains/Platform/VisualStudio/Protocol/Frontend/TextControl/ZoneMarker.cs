/*
 * Zone marker requiring the text controls protocol zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TextControl;
using JetBrains.Application.ComponentModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<ITextControlsProtocolZone>
  {
  }

}
