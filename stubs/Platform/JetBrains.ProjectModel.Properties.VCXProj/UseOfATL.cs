// Stand-in for the platform's use of the ATL library by a C++ configuration.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum UseOfATL
  {
    NotSet,
    Static,
    Dynamic
  }
}
