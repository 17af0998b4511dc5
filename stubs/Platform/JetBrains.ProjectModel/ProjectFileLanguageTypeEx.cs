// Stand-in for the platform's kind of a project's file, by the file's extension (C++ sources and headers; the kinds of
// other files are not known here), and the check of a kind.
using System;
using System.Linq;

namespace JetBrains.ProjectModel
{
  public static class ProjectFileLanguageTypeEx
  {
    private static readonly string[] ourCppExtensions = {".c", ".cc", ".cpp", ".cxx", ".h", ".hh", ".hpp", ".hxx", ".inl"};

    extension(IProjectFile projectFile)
    {
      public ProjectFileType LanguageType =>
        ourCppExtensions.Contains(projectFile.Location.ExtensionWithDot, StringComparer.OrdinalIgnoreCase)
          ? (ProjectFileType) CppProjectFileType.Instance
          : UnknownProjectFileType.Instance;
    }

    public static bool Is<TProjectFileType>(this ProjectFileType projectFileType) where TProjectFileType : ProjectFileType =>
      projectFileType is TProjectFileType;

    /// <summary>Whether the file type is that type itself, not one derived from it.</summary>
    public static bool IsExactly<TProjectFileType>(this ProjectFileType projectFileType) where TProjectFileType : ProjectFileType =>
      projectFileType != null && projectFileType.GetType() == typeof(TProjectFileType);
  }
}
