/*
 * Contract for writing a console tools package as a zip archive or as a folder of files.
 */
namespace JetBrains.dotCover.ConsoleTools.Product
{
  public interface IConsoleToolsPackageProvider
  {
    void CreateZip(string targetFileName);
    void CopyPackageFilesToFolder(string targetFolder);
  }
}
