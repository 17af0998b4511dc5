// Stand-in for the platform's ids of the hash algorithms of source files' checksums in debug symbols (those the portable
// PDB format names).
using System;

namespace JetBrains.Metadata.Debug
{
  public static class HashAlgorithms
  {
    public static readonly Guid Sha1 = new Guid("ff1816ec-aa5e-4d10-87f7-6f4963833460");
  }
}
