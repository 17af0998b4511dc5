// Stand-in for the platform's use of the MFC library by a C++ configuration.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum UseOfMfc
  {
    NotSet,
    Static,
    Dynamic
  }
}
