/*
 * Declares, through a zone marker, that the code in this namespace requires the project model,
 * document model and text control zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.SinceVs16.IDE.SolutionBuilder
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<IDocumentModelZone>, IRequire<ITextControlsZone>
    {}
}
