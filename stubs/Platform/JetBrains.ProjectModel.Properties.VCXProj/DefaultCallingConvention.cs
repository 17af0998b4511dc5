// Stand-in for the platform's C++ compiler's default calling conventions.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum DefaultCallingConvention
  {
    Cdecl,
    FastCall,
    StdCall,
    VectorCall
  }
}
