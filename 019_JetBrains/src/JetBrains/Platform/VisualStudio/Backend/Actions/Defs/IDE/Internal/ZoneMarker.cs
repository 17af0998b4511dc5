/*
 * Zone marker for this namespace. It declares that the components here require the internal
 * visibility, project model and text controls zones together.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>,
                            IRequire<IProjectModelZone>,
                            IRequire<ITextControlsZone>
  {
  }
}
