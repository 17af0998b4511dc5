// Stand-in for the product's mark of a provider of entries of the inspect menu (the IDE's "inspect this", not rebuilt),
// which the IDE's container finds.
using System;

namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class InspectThisProviderAttribute : Attribute
  {
  }
}
