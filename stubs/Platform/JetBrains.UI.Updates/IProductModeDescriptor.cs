// Stand-in for the platform's description of the product as the update checks name it: its name, mode and version.
using System;

namespace JetBrains.UI.Updates
{
  public interface IProductModeDescriptor
  {
    string ProductTechnicalName { get; }

    string ProductMode { get; }

    Version Version { get; }
  }
}
