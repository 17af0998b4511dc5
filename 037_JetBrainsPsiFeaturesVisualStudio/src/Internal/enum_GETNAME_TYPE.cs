/*
 * Selects which form of name to request, such as file name, title or URL.
 */
namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Internal
{
  // MelbeTra disable InconsistentNaming
  public enum enum_GETNAME_TYPE
  {
    GN_NAME,
    GN_FILENAME,
    GN_BASENAME,
    GN_MONIKERNAME,
    GN_URL,
    GN_TITLE,
    GN_STARTPAGEURL
  }
}
