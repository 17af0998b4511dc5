/*
 * Marks this namespace as requiring the text-controls protocol, project-model and document-model
 * zones together.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.IDE
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITextControlsProtocolZone>, IRequire<IProjectModelZone>, IRequire<IDocumentModelZone> {}
}
