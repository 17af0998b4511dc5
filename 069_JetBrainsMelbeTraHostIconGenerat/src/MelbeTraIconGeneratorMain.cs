/*
 * Extracts pre-rendered icon images from the assemblies listed in a deployed package folder's
 * metadata, and writes them out as PNG files, Kotlin icon classes and an IntelliJ module file.
 * Main reads the bin directory and output root from its arguments and resolves the DLL list from
 * the metadata files. It skips any assembly whose output directory is not older than both the DLL
 * and this generator. For each other assembly it finds the icon packs, queues the image bytes into
 * one shared path-to-bytes map, and writes the Kotlin classes at once. Old directories are deleted
 * and queued files written in parallel at the end, then the .iml is refreshed and each regenerated
 * directory is stamped so the next run sees it as up to date.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Build.Serialization;
using JetBrains.DataFlow;
using JetBrains.Reflection;
using JetBrains.UI.Icons.CompiledIcons;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.MelbeTra.Host.IconGenerator
{
  internal class MelbeTraIconGeneratorMain
  {
    /// <summary>
    /// One image of an icon for one pack, theme and scale, built from a generated field name.
    /// </summary>
    private class Icon
    {
      public readonly string Id;
      public readonly byte[] Image;
      public readonly string PackId;
      public readonly string Scale;
      public readonly string Theme;

      public Icon(string id, string packId, string theme, string scale, byte[] image)
      {
        Id = id;
        Theme = theme;
        Scale = scale;
        Image = image;
        PackId = packId;
      }
    }

    /// <summary>
    /// Comparing attribute types by full name also matches an attribute type loaded from a
    /// different copy of its assembly. Single throws if the named argument for
    /// IconPackResourceIdentification is missing or appears twice.
    /// </summary>
    private static List<string> GetAssemblyIconPackIdentifiers(Assembly assembly)
    {
      var result = new List<string>();


      foreach (var ca in assembly.CustomAttributes)
        if (ca.AttributeType.FullName == typeof(CompiledIconsPackAttribute).FullName && ca.NamedArguments != null)
        {
          if (ca.NamedArguments == null)
            throw new Exception($"No {nameof(CustomAttributeData.NamedArguments)} for CA ctor {ca.AttributeType.FullName} from assembly CA {assembly.FullName}");

          var fieldName = ReflectionExtensions.GetInstanceMemberName<CompiledIconsPackAttribute>(c => c.IconPackResourceIdentification);

          var iconPackIdentifier = ca.NamedArguments.Single(x => x.MemberName == fieldName);
          var value = (string) iconPackIdentifier.TypedValue.Value;
          result.Add(value);
        }

      return result;
    }
    
    /// <summary>
    /// The images live in a generated static class whose name is a fixed prefix plus the hex MD5 of
    /// the UTF-8 pack id; GetType with true throws if that class is absent. Each public static
    /// field holds one image as a byte array.
    /// </summary>
    private static List<Icon> GetIcons(Assembly assembly, string iconPackId)
    {
      var assemblyIcons = new List<Icon>();


      var iconPackStaticClassName = "RenderedIcons_ByPackResourceNameHash_"
                                    + ArrayUtil.ToHexString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(iconPackId)));
      
      var type = assembly.GetType(iconPackStaticClassName, true);
      foreach (var fieldInfo in type.GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        // A field named "A__B__C__D" gives id A, theme B and scale D; any name that does not split
        // into exactly four parts throws.
        var elements = fieldInfo.Name.Split(new[] {"__"}, StringSplitOptions.None);
        if (elements.Length != 4)
          throw new Exception($"Invalid rendered icon field name: {fieldInfo.Name} type: {iconPackStaticClassName} assembly: {assembly.FullName}" );

        var id = elements[0];
        var theme = elements[1];
        var scale = elements[3];

        var image = (byte[]) fieldInfo.GetValue(null);

        assemblyIcons.Add(new Icon(id, iconPackId, theme, scale, image));
      }

      return assemblyIcons;
    }

    /// <summary>
    /// Maps the three symbol theme names to short names; any other theme is returned unchanged.
    /// </summary>
    private static string ConvertSymbolsTheme(string theme)
    {
      switch (theme)
      {
        case "SymbolsVs11Gray":
          return "Gray";
        case "SymbolsVs11GrayDark":
          return "GrayDark";
        case "SymbolsVs11Color":
          return "Color";
      }
      return theme;
    }

    private static void WriteIcons(List<Icon> assemblyIcons, FileSystemPath targetDirectory, HashMap<FileSystemPath, byte[]> filesToWrite)
    {
      var gray = new HashMap<string, List<string>>();
      
      foreach (var icon in assemblyIcons)
      {
        var packIdParts = icon.PackId.Split('.');
        var packName = packIdParts[packIdParts.Length - 3];
        
        var iconTheme = ConvertSymbolsTheme(icon.Theme);
        var iconId = icon.Id;
        var extraGrayNamePart = "";
        // Only "x2" gets a suffix; every other scale value uses the plain name.
        var scaleSuffix = icon.Scale == "x2" ? "@2x" : ""; 
        var iconExtension = ".png";

        // Only gray-theme icons are recorded for the Kotlin class, and their file names keep the
        // bare id.
        if (iconTheme == "Gray" || iconTheme == "GrayDark")
        {
          extraGrayNamePart = iconTheme == "GrayDark" ? "_dark" : "";

          lock (gray)
          {
            List<string> grayList;
            grayList = gray.GetOrCreateValue(packName, () => new List<string>());

            grayList.Add(icon.Id); 
          }
        }
        else
        {
          iconId = $"{iconId}_{iconTheme}"; 
        }
          

        // The folder is created now because the file bytes are written later, in parallel, by
        // Main.
        var targetPackDirecotry = targetDirectory.Combine("melbetra").Combine(packName);
        targetPackDirecotry.CreateDirectory();
        var filePath = targetPackDirecotry.Combine($"{iconId}{scaleSuffix}{extraGrayNamePart}{iconExtension}");
        filesToWrite[filePath] = icon.Image;
      }
      
      // One Kotlin class per pack name, ordered by pack name. It is written directly into the
      // assembly's output directory rather than queued in filesToWrite.
      foreach (var kv in gray.OrderBy(kv => kv.Key))
      {
        var className = $"MelbeTra{kv.Key}Icons";
        var iconSource = new StringBuilder();
        
        iconSource.AppendLine("package com.jetbrains.melbetra.icons");
        iconSource.AppendLine();
        iconSource.AppendLine("import com.intellij.openapi.util.IconLoader");
        iconSource.AppendLine();
        iconSource.AppendLine("/**");
        iconSource.AppendLine(" * NOTE THIS FILE IS AUTO-GENERATED");
        iconSource.AppendLine(" */");
        
        // The doubled brace is a format escape that yields one literal brace.
        iconSource.AppendLine("class {0} {{", className);
        iconSource.AppendLine("    companion object {");

        foreach (string icon in kv.Value.OrderBy().Distinct()) // Distinct is required because some icons can be declared in multiple assemblies
          iconSource.AppendLine("        val {0} = IconLoader.getIcon(\"/melbetra/{1}/{2}.png\")", icon, kv.Key, icon);
        
        iconSource.AppendLine("    }");
        iconSource.AppendLine("}");
        
        targetDirectory.Combine(className + ".kt").WriteAllText(iconSource.ToString());
      }      
    }

    /// <summary>
    /// Lists as a source folder each assembly output directory in which GetChildFiles finds any
    /// file. The file is rewritten only when its bytes differ, so an unchanged module keeps its
    /// timestamp.
    /// </summary>
    private static void WriteIconsIml(FileSystemPath imlFile, FileSystemPath outputRoot, IList<FileSystemPath> assemblyFiles)
    {
      var sb = new StringBuilder();
      sb.AppendLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
      sb.AppendLine(@"<module type=""JAVA_MODULE"" version=""4"">");
      sb.AppendLine(@"  <component name=""NewModuleRootManager"" inherit-compiler-output=""true"">");
      sb.AppendLine(@"    <exclude-output />");
      sb.AppendLine(@"    <content url=""file://$MODULE_DIR$"">");

      // This takes every catalogued assembly, including those skipped as up to date, so their
      // existing output stays listed.
      foreach (var assemblyFile in assemblyFiles) 
        if (!outputRoot.Combine(assemblyFile.NameWithoutExtension).GetChildFiles("*", default(PathSearchFlags)).IsEmpty())
          sb.AppendLine(@"      <sourceFolder url=""file://$MODULE_DIR$/" + assemblyFile.NameWithoutExtension + @""" isTestSource=""false"" />");
      sb.AppendLine(@"    </content>");
      sb.AppendLine(@"    <orderEntry type=""inheritedJdk"" />");
      sb.AppendLine(@"    <orderEntry type=""sourceFolder"" forTests=""false"" />");
      sb.AppendLine(@"    <orderEntry type=""module"" module-name=""util"" />");
      sb.AppendLine(@"    <orderEntry type=""library"" name=""KotlinJavaRuntime"" level=""project"" />");
      sb.AppendLine(@"  </component>");
      sb.AppendLine(@"</module>");
      var newContent = Encoding.UTF8.GetBytes(sb.ToString());
      if (!imlFile.ExistsFile || !ArrayUtil.Equals<byte>(imlFile.ReadAllBytes(), newContent))
        imlFile.WriteAllBytes(newContent);
    }

    private static int Main(string[] args)
    {
      // Lets the exception text printed in the catch block include sensitive data.
      ExceptionRenderer.ForceRenderSensitiveData = true;

      try
      {
        var stopWatch = new Stopwatch();
        stopWatch.Start();

        var filesToWrite = new HashMap<FileSystemPath, byte[]>(); // we want to minimize number of locks and we know set of files and write it at once
        var dirsToUpdateTimestamp = new HashMap<FileSystemPath, DateTime>(); // all directories we want update timestamp to consider cache still valid

        var dirsToDelete = new List<FileSystemPath>();

        // Missing arguments throw inside the try block, so Main returns 1.
        var binDir = FileSystemPath.Parse(args[0]);
        var outputRoot = FileSystemPath.Parse(args[1]);

        var executingAssemblyLocation = Assembly.GetExecutingAssembly().Location;
        if (executingAssemblyLocation == null)
          throw new Exception("Could not get executing assembly location");
        var assemblyLocationFile = FileSystemPath.Parse(executingAssemblyLocation);
        // If the generator itself is newer than an output directory, that directory is
        // regenerated.
        var assemblyLocationCreationTime = assemblyLocationFile.FileModificationTimeUtc;

        var identity = DeployedPackagesDiscovery.CreateFromFolder(binDir, DeployedPackagesDiscovery.DiscoveryFlags.All);
        // Single throws unless discovery finds exactly one deployed folder.
        var folder = identity.Folders.Single();

        var dllfiles = new List<FileSystemPath>();
        Action<Stream> streamReader = null;

        foreach (var jetMetadataFile in folder.PreExpandedJetMetadataFiles)
        {
          var jetMetadataFilePath = folder.Location / jetMetadataFile.Path;

          // The reader is built once and reused for every metadata file, appending to dllfiles.
          // Only artifact files with an assembly name are kept, each mapped to its path under the
          // folder.
          if (streamReader == null)
            streamReader = stream =>
              StructuredStorages.OpenStream(stream, storage =>
              {
                DataFlow.Lifetimes.Using(lifetime =>
                {
                  Func<ApplicationPackageFile, FileSystemPath> bg = file => folder.Location / file.LocalInstallPath;
                  dllfiles.AddRange(new SerializedValuesResolver(lifetime, null, storage, null).Resolve<ApplicationPackageArtifact>().Files
                    .Where(x => x.AssemblyName != null).Select(bg));
                });
              });

          jetMetadataFilePath.ReadStream(streamReader);
        }


        foreach (var dllfile in dllfiles)
        {
          // A file listed in the catalog but absent is reported and skipped, not treated as an
          // error.
          if (!dllfile.ExistsFile)
          {
            Console.Error.WriteLine("WARN: file " + dllfile.FullPath + "does not exists but mentioned in the catalog files. Consider erasing Bin directory at " + binDir + " and re-running prepare working copy");
            continue;
          }

          var sourceTimeCreation = dllfile.FileModificationTimeUtc;

          var directory = outputRoot.Combine(dllfile.NameWithoutExtension);

          // Example: DLL at 10:00, generator at 09:00, directory at 10:05 gives a skip. If the DLL
          // is rebuilt at 10:10, the test fails and the icons are regenerated.
          if (directory.ExistsDirectory && directory.FileModificationTimeUtc >= assemblyLocationCreationTime && directory.FileModificationTimeUtc >= sourceTimeCreation)
          {
            Console.WriteLine("Icons for {0} is up-to-date", dllfile);
            continue; // up to date already!
          }
          Console.WriteLine("* Generating icons from {0} to {1}", dllfile, directory);

          Assembly assembly;
          try
          {
            assembly = Assembly.LoadFrom(dllfile.FullPath);
          }
          catch (BadImageFormatException)
          {
            Console.WriteLine("* Skipped {0}, because it has wrong image format", dllfile);
            continue;
          }

          // The old output is renamed to a unique suffixed name so the directory name is free at
          // once. The renamed copy is deleted later, together with the other pending deletions.
          if (directory.ExistsDirectory)
          {
            var tempDir = directory.AddSuffix(".to.delete." + DateTime.Now.ToFileTimeUtc());
            directory.Move(tempDir);
            dirsToDelete.Add(tempDir);
          }
          directory.Delete();

          directory.CreateDirectory();

          var packIds = GetAssemblyIconPackIdentifiers(assembly);
          foreach (var packId in packIds)
          {
            var icons = GetIcons(assembly, packId);
            WriteIcons(icons, directory, filesToWrite);
          }

          // The stamp is the later of the DLL and generator times, which exactly meets the
          // up-to-date test on the next run. It is applied only after all files are written,
          // because adding entries to the directory would change its modification time.
          dirsToUpdateTimestamp[directory] = sourceTimeCreation < assemblyLocationCreationTime ? assemblyLocationCreationTime : sourceTimeCreation;
        }


        Console.WriteLine("* Writing icons to disk");
        var tasks = new List<Task>();
        // Task.WaitAll throws if any deletion or write fails; the catch block then reports it and
        // returns 1.
        dirsToDelete.ForEach(dir => tasks.Add(Task.Run(() => dir.Delete())));
        filesToWrite.ForEach(kv => tasks.Add(Task.Run(() => kv.Key.WriteAllBytes(kv.Value))));
        Task.WaitAll(tasks.ToArray());
        
        // Runs after the writes, because it checks which output directories now contain files.
        WriteIconsIml(outputRoot.Combine("melbetra-icons.iml"), outputRoot, dllfiles);

        Console.WriteLine("* Updating timestamps");
        // Each directory's modification time is set to its recorded value in parallel; the cast
        // lets the array be passed to Task.WaitAll.
        var dirTimeStamps = dirsToUpdateTimestamp.Select(item => (Task) Task.Run(() => item.Key.FileModificationTimeUtc = item.Value)).ToArray();

        Task.WaitAll(dirTimeStamps);
        Console.WriteLine("Icon generator finished in {0} ms", stopWatch.ElapsedMilliseconds);
        return 0;
      }
      catch (Exception e)
      {
        // Any failure anywhere in the run ends with exit code 1 and the full rendered exception on
        // standard error.
        Console.Error.WriteLine("Exception: " + ExceptionRenderer.RenderException(e, null, true).FullText);
        return 1;
      }
    }
  }
}
