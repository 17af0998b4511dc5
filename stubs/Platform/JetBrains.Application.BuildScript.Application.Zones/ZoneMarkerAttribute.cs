// Stand-in for the platform's mark of a class that names the zones its namespace needs (IRequire): the component catalog
// takes a namespace's components only when those zones are active.
using System;

namespace JetBrains.Application.BuildScript.Application.Zones
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZoneMarkerAttribute : Attribute
  {
  }
}
