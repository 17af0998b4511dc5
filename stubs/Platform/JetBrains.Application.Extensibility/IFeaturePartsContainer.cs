// Stand-in for the platform's container of feature parts: the instances of the product's classes marked as feature parts.
using System;
using System.Collections.Generic;

namespace JetBrains.Application.Extensibility
{
  public interface IFeaturePartsContainer
  {
    /// <summary>The feature parts of the type that the condition takes.</summary>
    IEnumerable<T> GetFeatureParts<T>(Func<T, bool> condition) where T : class;
  }
}
