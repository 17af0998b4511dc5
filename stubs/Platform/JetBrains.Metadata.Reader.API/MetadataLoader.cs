// Stand-in for the platform's loader of assemblies' metadata: an assembly file read with System.Reflection.Metadata,
// its name and the names of the assemblies it refers to; null for a file that holds no assembly or that the filter
// refuses. Names are interned, so equal names are one instance.
using System;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using JetBrains.Metadata.Access;
using JetBrains.Metadata.Utils;
using AssemblyNameInfo = JetBrains.Metadata.Utils.AssemblyNameInfo;
using AssemblyReference = JetBrains.Metadata.Reader.API.AssemblyReference;
using JetBrains.Util;

namespace JetBrains.Metadata.Reader.API
{
  public sealed class MetadataLoader : IDisposable
  {
    private static readonly AssemblyNamesInterner ourNames = new AssemblyNamesInterner();

    /// <summary>The resolver is for reading only: the names of the references are read, not resolved.</summary>
    public MetadataLoader(IMetadataAssemblyResolver resolver)
    {
    }

    public MetadataAssembly TryLoadFrom(FileSystemPath location, Func<AssemblyNameInfo, bool> filter)
    {
      try
      {
        using (var stream = File.OpenRead(location.FullPath))
        using (var peReader = new PEReader(stream))
        {
          if (!peReader.HasMetadata)
            return null;
          var reader = peReader.GetMetadataReader();
          if (!reader.IsAssembly)
            return null;
          var definition = reader.GetAssemblyDefinition();
          var name = ourNames.Intern(new AssemblyNameInfo(reader.GetString(definition.Name), definition.Version));
          if (!filter(name))
            return null;
          var references = reader.AssemblyReferences.Select(handle => reader.GetAssemblyReference(handle))
            .Select(reference => new AssemblyReference(ourNames.Intern(new AssemblyNameInfo(reader.GetString(reference.Name), reference.Version))))
            .ToList();
          return new MetadataAssembly(name, new MetadataAssemblyInternals(references));
        }
      }
      catch (Exception exception) when (exception is IOException || exception is BadImageFormatException || exception is UnauthorizedAccessException)
      {
        return null;
      }
    }

    public void Dispose()
    {
    }
  }
}
