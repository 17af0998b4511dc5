/*
 * Ties the components in this namespace to the diagramming zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Diagramming
{
	[ZoneMarker]
	public class ZoneMarker : IRequire<DiagrammingZone>
	{
	}
}
