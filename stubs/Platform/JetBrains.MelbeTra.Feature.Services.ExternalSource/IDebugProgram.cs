// Stand-in for the product's external sources' view of the program being debugged, for which symbols of decompiled
// sources are made.
namespace JetBrains.MelbeTra.Feature.Services.ExternalSource
{
  public interface IDebugProgram
  {
  }
}
