/*
 * Copies ClCompile compiler settings from an MSBuild item into VCCompilerToolProperties. A
 * caller-supplied evaluator reads each named metadata value, so the same mapping works for any
 * item type T. String settings are stored exactly as read. Booleans go through SafeParseBool with
 * false as the fallback. Enum-like settings are matched case-insensitively against a fixed set of
 * names, and any unmatched text maps to a default. The target machine is not read from the item
 * and is always set to x86.
 */
using System;
using JetBrains.ProjectModel.Properties.VCXProj;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  public class VCXCompilerToolPropertiesProcessor
  {
    /// <summary>
    /// Metadata names passed to the evaluator. Each must match the MSBuild metadata name exactly as
    /// the project schema spells it.
    /// </summary>
    private const string ClCompilePreprocessorDefinitions 
      = "PreprocessorDefinitions";
    private const string ClCompileUndefinePreprocessorDefinitions
      = "UndefinePreprocessorDefinitions";
    private const string ClCompileAdditionalIncludeDirectives
      = "AdditionalIncludeDirectories";
    private const string ClCompileBasicRuntimeChecks
      = "BasicRuntimeChecks";
    private const string ClCompileCompileAs
      = "CompileAs";
    private const string ClCompileCompileAsManaged
      = "CompileAsManaged";
    private const string ClCompileCompileAsWinRT
      = "CompileAsWinRT"; 
    private const string ClCompileCallingConvention
      = "CallingConvention";
    private const string ClCompileAdditionalOptions
      = "AdditionalOptions";
    private const string ClCompileDisableLanguageExtensions
      = "DisableLanguageExtensions";
    private const string ClCompileExceptionHandling
      = "ExceptionHandling";
    private const string ClCompileForcedIncludeFiles
      = "ForcedIncludeFiles";
    private const string ClCompileOmitDefaultLibName
      = "OmitDefaultLibName";
    private const string ClCompilePrecompiledHeaderFile
      = "PrecompiledHeaderFile";
    private const string ClCompilePrecompiledHeaderOutputFile
      = "PrecompiledHeaderOutputFile";
    private const string ClCompileTreatWChar_tAsBuiltInType
      = "TreatWChar_tAsBuiltInType";
    private const string ClCompileRuntimeTypeInfo
      = "RuntimeTypeInfo";
    private const string ClCompileRuntimeLibrary
      = "RuntimeLibrary";
    private const string ClCompilePrecompiledHeader
      = "PrecompiledHeader";
    
    /// <summary>
    /// For every name, the evaluator must return a non-null string, because each Parse helper calls
    /// Equals on the value and would throw on null. VCXProjectFilePropertiesBuilder's evaluator
    /// returns "" for missing metadata, and "" ends up as each parser's default.
    /// </summary>
    public static void ProcessCompilerToolProperties<T>(
      T projectItemDefinition, 
      VCCompilerToolProperties compilerProperties,
      Func<T, string, string> evaluator)
    {
      // This appends rather than replaces: the include directories go after whatever
      // FullIncludePath already holds, joined by ';'. For example, "C:\inc" plus "..\lib" becomes
      // "C:\inc;..\lib". Empty metadata still adds a trailing ';', and calling this twice on the
      // same properties appends twice.
      compilerProperties.FullIncludePath += ";" + 
        evaluator(projectItemDefinition, ClCompileAdditionalIncludeDirectives);
      // AdditionalOptions, ForcedIncludeFiles, the precompiled-header names and the
      // define/undefine lists are copied as raw strings, without splitting on ';'.
      compilerProperties.AdditionalOptions = 
        evaluator(projectItemDefinition, ClCompileAdditionalOptions);
      compilerProperties.BasicRuntimeChecks = ParseBasicRuntimeChecks(
        evaluator(projectItemDefinition, ClCompileBasicRuntimeChecks));
      compilerProperties.CompileAs = 
        ParseCompileAsOption(evaluator(projectItemDefinition, ClCompileCompileAs));
      compilerProperties.CompileAsManagedOptions = ParseCompileAsManagedOptions(
        evaluator(projectItemDefinition, ClCompileCompileAsManaged));
      // False is passed as SafeParseBool's fallback value for every boolean setting here.
      compilerProperties.ConsumeWindowsRuntimeExtensionsWINRT 
        = BooleanUtil.SafeParseBool(
          evaluator(projectItemDefinition, ClCompileCompileAsWinRT), false);
      compilerProperties.DefaultCallingConvention = 
        ParseCallingConvention(evaluator(projectItemDefinition, ClCompileCallingConvention));
      compilerProperties.DisableLanguageExtensions = 
        BooleanUtil.SafeParseBool(
          evaluator(projectItemDefinition, ClCompileDisableLanguageExtensions), false);
      compilerProperties.ExceptionHandling = 
        ParseExceptionHandling(evaluator(projectItemDefinition, ClCompileExceptionHandling));
      compilerProperties.ForcedIncludeFiles = 
        evaluator(projectItemDefinition, ClCompileForcedIncludeFiles);
      compilerProperties.OmitDefaultLibName =
        BooleanUtil.SafeParseBool(
          evaluator(projectItemDefinition, ClCompileOmitDefaultLibName), false);
      // The names shift between the two sides: the PrecompiledHeaderFile metadata goes into
      // PrecompiledHeaderThrough, and PrecompiledHeaderOutputFile goes into PrecompiledHeaderFile.
      compilerProperties.PrecompiledHeaderThrough = 
        evaluator(projectItemDefinition, ClCompilePrecompiledHeaderFile);
      compilerProperties.PrecompiledHeaderFile = 
        evaluator(projectItemDefinition, ClCompilePrecompiledHeaderOutputFile);
      compilerProperties.PreprocessorDefinitions =
        evaluator(projectItemDefinition, ClCompilePreprocessorDefinitions);
      compilerProperties.UndefinePreprocessorDefinitions =
        evaluator(projectItemDefinition, ClCompileUndefinePreprocessorDefinitions);
      compilerProperties.TreatWChar_tAsBuiltInType = 
        BooleanUtil.SafeParseBool(
          evaluator(projectItemDefinition, ClCompileTreatWChar_tAsBuiltInType), false);
      compilerProperties.RuntimeTypeInfo = BooleanUtil.SafeParseBool(
          evaluator(projectItemDefinition, ClCompileRuntimeTypeInfo), false);
      compilerProperties.RuntimeLibrary = ParseRuntimeLibrary(
        evaluator(projectItemDefinition, ClCompileRuntimeLibrary));
      compilerProperties.UsePrecompiledHeader = 
        ParseUsePrecompiledHeader(evaluator(projectItemDefinition, ClCompilePrecompiledHeader));
      
      // Target machine not available in current MSBuild schema
      compilerProperties.TargetMachine = 
        TargetMachine.MachineX86;
    }


    #region enums mappings

    /// <summary>
    /// Each parser compares whole strings, ignoring case under the invariant culture, so
    /// "enablefastchecks" matches. The explicit "default" branch returns the same value as the
    /// fallback, so any unrecognized text, including "", gives DefaultRuntimeCheck.
    /// </summary>
    private static RuntimeCheckOption ParseBasicRuntimeChecks(string value)
    {
      if (value.Equals("StackFrameRuntimeCheck", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeCheckOption.StackFrameRuntimeCheck;
      if (value.Equals("UninitializedLocalUsageCheck", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeCheckOption.UninitializedLocalUsageCheck;
      if (value.Equals("EnableFastChecks", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeCheckOption.EnableFastChecks;
      if (value.Equals("default", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeCheckOption.DefaultRuntimeCheck;

      return RuntimeCheckOption.DefaultRuntimeCheck;
    }

    /// <summary>
    /// Unknown or empty text gives Default. For example, "compileascpp" gives CompileAsCpp and ""
    /// gives Default.
    /// </summary>
    private static VCXCompileAsOptions ParseCompileAsOption(string value)
    {
      if (value.Equals("CompileAsC", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsOptions.CompileAsC;
      if (value.Equals("CompileAsCpp", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsOptions.CompileAsCpp;
      if (value.Equals("default", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsOptions.Default;

      return VCXCompileAsOptions.Default;
    }

    /// <summary>
    /// Unmatched text, including empty metadata, gives False, the same result as an explicit
    /// "false".
    /// </summary>
    private static VCXCompileAsManagedOptions ParseCompileAsManagedOptions(string value)
    {
      if (value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsManagedOptions.False;
      if (value.Equals("true", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsManagedOptions.True;
      if (value.Equals("Pure", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsManagedOptions.Pure;
      if (value.Equals("Safe", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsManagedOptions.Safe;
      if (value.Equals("OldSyntax", StringComparison.InvariantCultureIgnoreCase))
        return VCXCompileAsManagedOptions.OldSyntax;

      return VCXCompileAsManagedOptions.False;
    }
    
    /// <summary>
    /// Unmatched text gives Cdecl, so empty metadata and "Cdecl" produce the same result.
    /// </summary>
    private static DefaultCallingConvention ParseCallingConvention(string value)
    {
      if (value.Equals("Cdecl", StringComparison.InvariantCultureIgnoreCase))
        return DefaultCallingConvention.Cdecl;
      if (value.Equals("FastCall", StringComparison.InvariantCultureIgnoreCase))
        return DefaultCallingConvention.FastCall;
      if (value.Equals("StdCall", StringComparison.InvariantCultureIgnoreCase))
        return DefaultCallingConvention.StdCall;
      if (value.Equals("VectorCall", StringComparison.InvariantCultureIgnoreCase))
        return DefaultCallingConvention.VectorCall;

      return DefaultCallingConvention.Cdecl;
    }

    /// <summary>
    /// "Sync", "Async" and "SyncCThrow" all map to CppExceptionHandling.Sync. "false" and any other
    /// text, including "", map to False.
    /// </summary>
    private static CppExceptionHandling ParseExceptionHandling(string value)
    {
      if (value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
        return CppExceptionHandling.False;
      if (value.Equals("Sync", StringComparison.InvariantCultureIgnoreCase))
        return CppExceptionHandling.Sync;
      if (value.Equals("Async", StringComparison.InvariantCultureIgnoreCase))
        return CppExceptionHandling.Sync;
      if (value.Equals("SyncCThrow", StringComparison.InvariantCultureIgnoreCase))
        return CppExceptionHandling.Sync;

      return CppExceptionHandling.False;
    }

    /// <summary>
    /// The match is on the whole string, so "MultiThreadedDebug" does not hit the "MultiThreaded"
    /// branch. Unmatched or empty text gives MultiThreaded.
    /// </summary>
    private static RuntimeLibraryOption ParseRuntimeLibrary(string value)
    {
      if (value.Equals("MultiThreaded", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeLibraryOption.MultiThreaded;
      if (value.Equals("MultiThreadedDebug", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeLibraryOption.MultiThreadedDebug;
      if (value.Equals("MultiThreadedDLL", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeLibraryOption.MultiThreadedDLL;
      if (value.Equals("MultiThreadedDebugDLL", StringComparison.InvariantCultureIgnoreCase))
        return RuntimeLibraryOption.MultiThreadedDebugDLL;

      return RuntimeLibraryOption.MultiThreaded;
    }

    /// <summary>
    /// Unmatched or empty text gives NotUsing, the same result as an explicit "NotUsing".
    /// </summary>
    private static PchOption ParseUsePrecompiledHeader(string value)
    {
      if (value.Equals("NotUsing", StringComparison.InvariantCultureIgnoreCase))
        return PchOption.NotUsing;
      if (value.Equals("Create", StringComparison.InvariantCultureIgnoreCase))
        return PchOption.Create;
      if (value.Equals("Use", StringComparison.InvariantCultureIgnoreCase))
        return PchOption.Use;

      return PchOption.NotUsing;
    }

    #endregion
  }
}
