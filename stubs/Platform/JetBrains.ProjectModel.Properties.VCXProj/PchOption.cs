// Stand-in for the platform's uses of a precompiled header by a C++ file.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum PchOption
  {
    NotUsing,
    Create,
    Use
  }
}
