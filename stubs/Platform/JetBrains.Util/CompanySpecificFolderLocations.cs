// Stand-in for the platform's well-known folders of the company's products.
namespace JetBrains.Util
{
  public static class CompanySpecificFolderLocations
  {
    /// <summary>The folder for the products' temporary files, made when first asked for.</summary>
    public static FileSystemPath TempFolder => FileSystemPath.Parse(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "JetBrains")).CreateDirectory();
  }
}
