// Stand-in for the platform's settings of the C++ compiler (the ClCompile metadata of MSBuild).
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class VCCompilerToolProperties
  {
    public string FullIncludePath { get; set; }
    public string AdditionalOptions { get; set; }
    public RuntimeCheckOption BasicRuntimeChecks { get; set; }
    public VCXCompileAsOptions CompileAs { get; set; }
    public VCXCompileAsManagedOptions CompileAsManagedOptions { get; set; }
    public bool ConsumeWindowsRuntimeExtensionsWINRT { get; set; }
    public DefaultCallingConvention DefaultCallingConvention { get; set; }
    public bool DisableLanguageExtensions { get; set; }
    public CppExceptionHandling ExceptionHandling { get; set; }
    public string ForcedIncludeFiles { get; set; }
    public bool OmitDefaultLibName { get; set; }
    public string PrecompiledHeaderThrough { get; set; }
    public string PrecompiledHeaderFile { get; set; }
    public string PreprocessorDefinitions { get; set; }
    public string UndefinePreprocessorDefinitions { get; set; }
    public bool TreatWChar_tAsBuiltInType { get; set; }
    public bool RuntimeTypeInfo { get; set; }
    public RuntimeLibraryOption RuntimeLibrary { get; set; }
    public PchOption UsePrecompiledHeader { get; set; }
    public TargetMachine TargetMachine { get; set; }
  }
}
