using System;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.TestFramework.Compiler
{
  /// <summary>
  /// Equals, GetHashCode, ToString and Clone each name every property one by one, so a new property
  /// has to be added to all four.
  /// </summary>
  public sealed class BuildConfiguration : IEquatable<BuildConfiguration>, ICloneable<BuildConfiguration>, ICloneable
  {
    // MelbeTra disable once NotNullMemberIsNotInitialized
    public BuildConfiguration()
    {
      CompilerVersion = Tuple.Create(CompilerType.CodeDom, new JetSemanticVersion(3, 5, 0, 0));
    }

    /// <summary>
    /// The build helpers require at least one entry, and every entry must be an absolute path to an
    /// existing file. When CustomAssemblyName parses to an empty path, the first entry supplies the
    /// assembly name.
    /// </summary>
    [CanBeNull]
    public FileSystemPath[] ProgramSourceFiles { get; set; }

    [CanBeNull]
    public FileSystemPath ProgramCsProjFile { get; set; }

    /// <summary>
    /// Entries may be absolute paths to existing files or bare file names with no directory part.
    /// GetReferencedAssemblyFiles throws for anything else.
    /// </summary>
    [CanBeNull]
    public FileSystemPath[] ReferencedAssemblyFiles { get; set; }

    /// <summary>
    /// Accepts the same two forms as ReferencedAssemblyFiles, checked by GetNetModuleFiles.
    /// </summary>
    [CanBeNull]
    public FileSystemPath[] NetmoduleFiles { get; set; }

    /// <summary>
    /// GetEmbeddedResources requires every entry to be an absolute path to an existing file.
    /// </summary>
    [CanBeNull]
    public FileSystemPath[] EmbeddedResources { get; set; }

    [CanBeNull]
    public string[] Defines { get; set; }

    /// <summary>
    /// Each file is copied beside the built assembly. For an .exe or .dll, its .pdb and its
    /// .exe.config or .dll.config are copied too when they exist.
    /// </summary>
    [CanBeNull]
    public FileSystemPath[] CopyFiles { get; set; }

    public bool Debug { get; set; }

    public bool Optimize { get; set; }

    public bool Unsafe { get; set; }

    /// <summary>
    /// Chooses the output extension in GetExtension; for example, WinExe gives ".exe" and Module
    /// gives ".netmodule".
    /// </summary>
    public CompilerTarget CompilerTarget { get; set; }

    public CompilerPlatform CompilerPlatform { get; set; }

    /// <summary>
    /// Turned into text by GetLangVersionAsString; for example, CSharp7_1 becomes "7.1".
    /// </summary>
    public LangVersion LangVersion { get; set; }

    /// <summary>
    /// Parsed as a path that must have no directory, and only its name without extension is used,
    /// so "Lib.dll" yields the assembly name "Lib".
    /// </summary>
    [CanBeNull]
    public string CustomAssemblyName { get; set; }

    [CanBeNull]
    public FileSystemPath Win32Icon { get; set; }

    [CanBeNull]
    public FileSystemPath Win32Resource { get; set; }

    [CanBeNull]
    public FileSystemPath Win32Manifest { get; set; }

    [CanBeNull]
    public FileSystemPath ApplicationConfig { get; set; }

    [CanBeNull]
    public Tuple<CompilerType, JetSemanticVersion> CompilerVersion { get; set; }

    #region Equals

    /// <summary>
    /// Arrays are compared through ArrayUtil.Equals and the other members through == or
    /// object.Equals. Source file modification times play no part here, unlike in GetHashCode.
    /// </summary>
    public bool Equals(BuildConfiguration other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      if (other == null)
      {
        return false;
      }

      return ArrayUtil.Equals(ProgramSourceFiles, other.ProgramSourceFiles) &&
             ArrayUtil.Equals(ReferencedAssemblyFiles, other.ReferencedAssemblyFiles) &&
             ArrayUtil.Equals(NetmoduleFiles, other.NetmoduleFiles) &&
             ArrayUtil.Equals(EmbeddedResources, other.EmbeddedResources) &&
             ArrayUtil.Equals(Defines, other.Defines) &&
             ArrayUtil.Equals(CopyFiles, other.CopyFiles) &&
             Debug == other.Debug &&
             Optimize == other.Optimize &&
             Unsafe == other.Unsafe &&
             CompilerTarget == other.CompilerTarget &&
             CompilerPlatform == other.CompilerPlatform &&
             CustomAssemblyName == other.CustomAssemblyName &&
             Win32Icon == other.Win32Icon &&
             Win32Resource == other.Win32Resource &&
             Win32Manifest == other.Win32Manifest &&
             ApplicationConfig == other.ApplicationConfig &&
             Equals(CompilerVersion, other.CompilerVersion) &&
             ProgramCsProjFile == other.ProgramCsProjFile &&
             LangVersion == other.LangVersion;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Any object that is not a BuildConfiguration, including a subclass-free foreign type,
      // compares unequal.
      return obj is BuildConfiguration && Equals((BuildConfiguration) obj);
    }

    /// <summary>
    /// Each step computes hash * 397 XOR the member's hash inside unchecked, so overflow wraps
    /// around instead of throwing. Null members contribute zero.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = ProgramSourceFiles != null ? ArrayUtil.GetHashCode(ProgramSourceFiles) : 0;
        // Reads the current modification times of the source files from disk on every call. The
        // hash of one instance can therefore change after a source file is rewritten, and a
        // dictionary lookup will then normally miss the entry stored under the earlier hash.
        hashCode = (hashCode * 397) ^ GetModificationDatesHashCode(ProgramSourceFiles);
        hashCode = (hashCode * 397) ^ (ReferencedAssemblyFiles != null ? ArrayUtil.GetHashCode(ReferencedAssemblyFiles) : 0);
        hashCode = (hashCode * 397) ^ (NetmoduleFiles != null ? ArrayUtil.GetHashCode(NetmoduleFiles) : 0);
        hashCode = (hashCode * 397) ^ (EmbeddedResources != null ? ArrayUtil.GetHashCode(EmbeddedResources) : 0);
        hashCode = (hashCode * 397) ^ (Defines != null ? ArrayUtil.GetHashCode(Defines) : 0);
        hashCode = (hashCode * 397) ^ (CopyFiles != null ? ArrayUtil.GetHashCode(CopyFiles) : 0);
        hashCode = (hashCode * 397) ^ Debug.GetHashCode();
        hashCode = (hashCode * 397) ^ Optimize.GetHashCode();
        hashCode = (hashCode * 397) ^ Unsafe.GetHashCode();
        hashCode = (hashCode * 397) ^ CompilerTarget.GetHashCode();
        hashCode = (hashCode * 397) ^ CompilerPlatform.GetHashCode();
        hashCode = (hashCode * 397) ^ LangVersion.GetHashCode();
        hashCode = (hashCode * 397) ^ (CustomAssemblyName != null ? CustomAssemblyName.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (Win32Icon != null ? Win32Icon.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (Win32Resource != null ? Win32Resource.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (Win32Manifest != null ? Win32Manifest.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (ApplicationConfig != null ? ApplicationConfig.GetHashCode() : 0);
        // CompilerVersion is marked CanBeNull, so a null value hashes as zero.
        hashCode = (hashCode * 397) ^ (CompilerVersion != null ? CompilerVersion.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (ProgramCsProjFile != null ? ProgramCsProjFile.GetHashCode() : 0);
        return hashCode;
      }
    }

    /// <summary>
    /// Starts from 19819; for each path that is not Missing, multiplies by 17 and XORs in the hash
    /// of its UTC modification time. A null array, an empty array and an array of only missing
    /// files all return 19819. Example: one existing file whose time hashes to 5 gives (19819 * 17)
    /// ^ 5 = 336923 ^ 5 = 336926.
    /// </summary>
    private static int GetModificationDatesHashCode(FileSystemPath[] paths)
    {
      var hashCode = 19819;
      if (paths == null)
      {
        return hashCode;
      }

      foreach (var path in paths)
      {
        if (path.Exists != FileSystemPath.Existence.Missing)
        {
          unchecked
          {
            hashCode = hashCode * 17 ^ path.FileModificationTimeUtc.GetHashCode();
          }
        }
      }

      return hashCode;
    }

    #endregion

    /// <summary>
    /// Each part ends with "; ". Flags appear only when true and the other optional parts only when
    /// set, so a fresh instance prints just target, platform, language version and the default
    /// compiler version.
    /// </summary>
    public override string ToString()
    {
      return new StringBuilder()
        .Append("Compiler target").Append(" = ").Append(CompilerTarget).Append("; ")
        .Append("Compiler platform").Append(" = ").Append(CompilerPlatform).Append("; ")
        .Append("Language version").Append(" = ").Append(LangVersion).Append("; ")
        .With(x =>
              {
                if (!ProgramSourceFiles.IsNullOrEmpty())
                {
                  x.Append("Source files").Append(" = ")
                    .Append(ProgramSourceFiles.AggregateString(", ", (b, s) => b.Append(s))).Append("; ");
                }

                if (!ReferencedAssemblyFiles.IsNullOrEmpty())
                {
                  x.Append("Referenced assemblies").Append(" = ")
                    .Append(ReferencedAssemblyFiles.AggregateString(", ", (b, s) => b.Append(s))).Append("; ");
                }

                if (!NetmoduleFiles.IsNullOrEmpty())
                {
                  x.Append("Netmodules").Append(" = ")
                    .Append(NetmoduleFiles.AggregateString(", ", (b, s) => b.Append(s))).Append("; ");
                }

                if (!EmbeddedResources.IsNullOrEmpty())
                {
                  x.Append("Embedded resources").Append(" = ")
                    .Append(EmbeddedResources.AggregateString(", ", (b, s) => b.Append(s))).Append("; ");
                }

                if (!Defines.IsNullOrEmpty())
                {
                  x.Append("Defines").Append(" = ").Append(Defines.AggregateString(", ", (b, s) => b.Append(s))).Append("; ");
                }

                if (!CopyFiles.IsNullOrEmpty())
                {
                  x.Append("Copy files").Append(" = ").Append(CopyFiles.AggregateString(", ", (b, s) => b.Append(s))).Append("; ");
                }

                if (Debug)
                { 
                  x.Append("Debug").Append("; ");
                }

                if (Optimize)
                {
                  x.Append("Optimize").Append("; ");
                }

                if (Unsafe)
                {
                  x.Append("Unsafe").Append("; ");
                }

                if (!CustomAssemblyName.IsNullOrEmpty())
                {
                  x.Append("Custom assembly name").Append(" = ").Append(CustomAssemblyName).Append("; ");
                }

                if (!Win32Icon.IsNullOrEmpty())
                {
                  x.Append("Win32 icon").Append(" = ").Append(Win32Icon).Append("; ");
                }

                if (!Win32Resource.IsNullOrEmpty())
                {
                  x.Append("Win32 resource").Append(" = ").Append(Win32Resource).Append("; ");
                }

                if (!Win32Manifest.IsNullOrEmpty())
                {
                  x.Append("Win32 manifest").Append(" = ").Append(Win32Manifest).Append("; ");
                }

                if (!ApplicationConfig.IsNullOrEmpty())
                {
                  x.Append("Application config").Append(" = ").Append(ApplicationConfig).Append("; ");
                }

                // CompilerVersion and ProgramCsProjFile are tested only against null, unlike the
                // other paths, so an empty project path is still printed.
                if (CompilerVersion != null)
                {
                  x.Append("Compiler version").Append(" = ").Append(CompilerVersion).Append("; ");
                }

                if (ProgramCsProjFile != null)
                {
                  x.Append("Program CsProj file").Append(" = ").Append(ProgramCsProjFile).Append("; ");
                }
              }).ToString();
    }

    /// <summary>
    /// The non-generic ICloneable entry point returns the same shallow copy as the typed Clone.
    /// </summary>
    object ICloneable.Clone()
    {
      return Clone();
    }

    public BuildConfiguration Clone()
    {
      return new BuildConfiguration
             {
               ProgramSourceFiles = ProgramSourceFiles,
               ReferencedAssemblyFiles = ReferencedAssemblyFiles,
               NetmoduleFiles = NetmoduleFiles,
               EmbeddedResources = EmbeddedResources,
               Defines = Defines,
               CopyFiles = CopyFiles,
               Debug = Debug,
               Optimize = Optimize,
               Unsafe = Unsafe,
               CompilerTarget = CompilerTarget,
               CompilerPlatform = CompilerPlatform,
               CustomAssemblyName = CustomAssemblyName,
               Win32Icon = Win32Icon,
               Win32Resource = Win32Resource,
               Win32Manifest = Win32Manifest,
               ApplicationConfig = ApplicationConfig,
               CompilerVersion = CompilerVersion,
               ProgramCsProjFile = ProgramCsProjFile,
               LangVersion = LangVersion,
             };
    }
  }
}
