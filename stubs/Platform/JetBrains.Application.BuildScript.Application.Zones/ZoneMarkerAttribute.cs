// Stand-in for the platform's mark of a class that names the zones its namespace needs; it has no effect here.
using System;

namespace JetBrains.Application.BuildScript.Application.Zones
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZoneMarkerAttribute : Attribute
  {
  }
}
