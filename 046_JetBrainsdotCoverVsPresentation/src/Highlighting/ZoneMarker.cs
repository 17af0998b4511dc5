/*
 * Ties this namespace's components to the ISinceVs10EnvZone zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.Zones;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting;

[ZoneMarker]
public class ZoneMarker : IRequire<ISinceVs10EnvZone>;
