/*
 * Builds solution-file text for the loader tests and writes a fixed two-project sample into a
 * TempFolder. Project and Solution work by string concatenation: each Project call gives one entry
 * block, and Solution wraps the entries in a header and a Global section whose NestedProjects
 * section receives the nested lines as given. Write creates App.csproj and Lib.csproj, then
 * returns the path of S.sln, which nests Lib under the Libs solution folder.
 */
using JetBrains.Util;

namespace JetBrains.ProjectModel.MsBuild.Tests
{
  /// <summary>
  /// A solution of a C# application that refers to a C# library nested in a solution folder. The projects import no
  /// SDK: their own targets stand for the SDK's (a generated source file, resolved assembly references).
  /// </summary>
  public static class SampleSolution
  {
    /// <summary>
    /// Fixed Guid values let the tests refer back to the same projects; App.csproj and Lib.csproj
    /// carry them as their ProjectGuid.
    /// </summary>
    public const string AppGuid = "{A1000000-0000-0000-0000-000000000001}";
    public const string LibGuid = "{B2000000-0000-0000-0000-000000000002}";
    public const string FolderGuid = "{C3000000-0000-0000-0000-000000000003}";
    public const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
    public const string SolutionFolder = "{2150E333-8FDC-42A3-9474-1A3956D46DE8}";

    /// <summary>
    /// One entry is Project("type") = "name", "path", "guid" followed by EndProject, with each line
    /// ending in CRLF; the path is relative to the solution file's folder.
    /// </summary>
    public static string Project(string type, string name, string path, string guid) =>
      "Project(\"" + type + "\") = \"" + name + "\", \"" + path + "\", \"" + guid + "\"\r\nEndProject\r\n";

    /// <summary>
    /// The text opens with an empty line before the format header. nested must hold complete lines
    /// such as "\t\tchild = parent\r\n", and the default empty string leaves the NestedProjects
    /// section empty.
    /// </summary>
    public static string Solution(string projects, string nested = "") =>
      "\r\nMicrosoft Visual Studio Solution File, Format Version 12.00\r\n# Visual Studio Version 17\r\nVisualStudioVersion = 17.0.31903.59\r\n" +
      projects + "Global\r\n\tGlobalSection(NestedProjects) = preSolution\r\n" + nested + "\tEndGlobalSection\r\nEndGlobal\r\n";

    public static FileSystemPath Write(TempFolder folder)
    {
      // App.csproj's items cover the shapes the loader has to read: a SubType, a DependentUpon, a
      // linked file outside the project folder, a None item, an empty Folder and a project
      // reference to Lib.
      folder.Write("App/App.csproj", @"<Project xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup>
    <ProjectGuid>" + AppGuid + @"</ProjectGuid>
    <Configuration>Debug</Configuration>
    <OutputType>Exe</OutputType>
    <RootNamespace>App.Root</RootNamespace>
    <AssemblyName>App</AssemblyName>
    <TargetFrameworkIdentifier>.NETFramework</TargetFrameworkIdentifier>
    <TargetFrameworkVersion>v4.8</TargetFrameworkVersion>
    <DefineConstants>DEBUG;TRACE</DefineConstants>
    <AllowUnsafeBlocks>true</AllowUnsafeBlocks>
    <WarningLevel>3</WarningLevel>
    <OutputPath>bin/Debug/</OutputPath>
  </PropertyGroup>
  <ItemGroup>
    <Compile Include=""Program.cs"" />
    <Compile Include=""Forms/Main.cs""><SubType>Form</SubType></Compile>
    <Compile Include=""Forms/Main.Designer.cs""><DependentUpon>Main.cs</DependentUpon></Compile>
    <Compile Include=""../Shared/Common.cs""><Link>Linked/Common.cs</Link></Compile>
    <None Include=""readme.txt"" />
    <Folder Include=""Empty/"" />
    <ProjectReference Include=""../Lib/Lib.csproj""><Project>" + LibGuid + @"</Project><Name>Lib</Name></ProjectReference>
  </ItemGroup>
  <Target Name=""GenerateAssemblyInfo"">
    <ItemGroup><Compile Include=""obj/AssemblyInfo.g.cs"" /></ItemGroup>
  </Target>
  <Target Name=""ResolveAssemblyReferences"">
    <ItemGroup><ReferencePath Include=""refs/Dep.dll""><Private>False</Private></ReferencePath></ItemGroup>
  </Target>
</Project>");
      folder.Write("Lib/Lib.csproj", @"<Project xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup>
    <ProjectGuid>" + LibGuid + @"</ProjectGuid>
    <OutputType>Library</OutputType>
    <AssemblyName>Lib</AssemblyName>
    <TargetFrameworkVersion>v4.8</TargetFrameworkVersion>
    <OutputPath>bin/Debug/</OutputPath>
  </PropertyGroup>
  <ItemGroup>
    <Compile Include=""Class1.cs"" />
  </ItemGroup>
</Project>");
      // The single nested line makes LibGuid a child of FolderGuid, which places Lib under the
      // Libs folder entry.
      return folder.Write("S.sln", Solution(
        Project(CSharp, "App", @"App\App.csproj", AppGuid) + Project(SolutionFolder, "Libs", "Libs", FolderGuid) +
        Project(CSharp, "Lib", @"Lib\Lib.csproj", LibGuid),
        "\t\t" + LibGuid + " = " + FolderGuid + "\r\n"));
    }
  }
}
