/*
 * Empty class derived from AssemblyReferenceClass_ComponentModel, giving this assembly its own
 * reference type.
 */
namespace JetBrains.Psi.Features.UI.resources
{
  using JetBrains.Application;

  public class AssemblyReferenceClass_PsiFeaturesUi : AssemblyReferenceClass_ComponentModel
  {
  }
}
