// Stand-in for the product's mark of an occurrence presenter, which the presentation manager takes.
using System;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class OccurrencePresenterAttribute : Attribute
  {
  }
}
