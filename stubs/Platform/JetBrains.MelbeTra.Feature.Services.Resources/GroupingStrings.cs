// Stand-in for the product's texts of the groupings of result browsers.
namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public static class GroupingStrings
  {
    public static string None => "None";

    public static string File => "File";

    public static string DirectoryAndFile => "Directory and file";

    public static string ProjectStructure => "Project structure";
  }
}
