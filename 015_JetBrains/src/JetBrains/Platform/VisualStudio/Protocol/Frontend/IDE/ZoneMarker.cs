/*
 * Zone marker requiring both the project model zone and the text controls protocol zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IProjectModelZone>, IRequire<ITextControlsProtocolZone>
  {
  }

}
