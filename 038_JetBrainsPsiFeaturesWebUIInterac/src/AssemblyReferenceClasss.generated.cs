/*
 * Declares an empty subclass of Application.AssemblyReferenceClass_ComponentModel; it inherits
 * everything and adds no members.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive
{
  public class AssemblyReferenceClass_PsiFeaturesWebUi : Application.AssemblyReferenceClass_ComponentModel { }
}
