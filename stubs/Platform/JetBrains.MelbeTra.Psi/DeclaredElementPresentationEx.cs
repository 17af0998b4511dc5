// Stand-in for the product's helpers of a declared element's presentation and services: the language it is shown in,
// the code model's services of its solution.
namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementPresentationEx
  {
    public static PsiLanguageType GetPresentationLanguage(this IDeclaredElement element) =>
      JetBrains.MelbeTra.Feature.Services.Util.PresentationUtil.GetPresentationLanguage(element);

    public static IPsiServices GetPsiServices(this IDeclaredElement element) => element.GetSolution()?.GetPsiServices();

    /// <summary>The element's XML documentation; the stand-ins' elements, read from assemblies, carry none.</summary>
    public static System.Xml.XmlNode GetXMLDoc(this IDeclaredElement element, bool inherit) => null;
  }
}
