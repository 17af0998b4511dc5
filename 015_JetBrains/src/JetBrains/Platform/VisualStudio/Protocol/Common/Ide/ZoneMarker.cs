/*
 * Makes this namespace's components require three zones at once, the document model, the project
 * model and the text controls protocol; all must be active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Ide
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<IDocumentModelZone>, IRequire<IProjectModelZone>, IRequire<ITextControlsProtocolZone>
  {
  }
}
