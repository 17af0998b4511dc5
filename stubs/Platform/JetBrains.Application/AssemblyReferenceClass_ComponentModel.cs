// Stand-in for the platform's mark class of the component model's assembly, which an assembly's own mark class
// derives from.
namespace JetBrains.Application
{
  public class AssemblyReferenceClass_ComponentModel
  {
  }
}
