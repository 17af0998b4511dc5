/*
 * Limits the types in this namespace to the IInternalVisibilityZone zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;

[ZoneMarker]
public class ZoneMarker : IRequire<IInternalVisibilityZone>;
