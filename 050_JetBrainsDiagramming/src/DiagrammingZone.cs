/*
 * Declares the diagramming zone, which requires the CLR 4 zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Diagramming
{
	[ZoneDefinition]
	public class DiagrammingZone : IZone, IRequire<ISinceClr4Zone>
  {
	}
}
