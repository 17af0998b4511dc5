// Stand-in for the platform's mark of a class that names the zones its namespace needs (IRequire): the component catalog
// takes a namespace's components only when those zones are active. On a component, with zones given, it names the zones
// that the component alone needs (each of its marks); on an interface of the other process's components, the zones of
// its proxy.
using System;

namespace JetBrains.Application.BuildScript.Application.Zones
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
  public sealed class ZoneMarkerAttribute : Attribute
  {
    public ZoneMarkerAttribute(params Type[] zones)
    {
      Zones = zones;
    }

    public Type[] Zones { get; }
  }
}
