// Stand-in for the platform's mark of a zone's definition, the interface or class that names a part of the product.
using System;

namespace JetBrains.Application.BuildScript.Application.Zones
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
  public sealed class ZoneDefinitionAttribute : Attribute
  {
  }
}
