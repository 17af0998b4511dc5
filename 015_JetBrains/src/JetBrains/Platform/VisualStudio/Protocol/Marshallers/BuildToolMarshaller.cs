/*
 * Serializes a build tool for the Rd protocol as a nullness flag, major and minor version numbers,
 * directory path, executable path and a collection of environment-variable key/value string pairs.
 * Read must consume these fields in exactly the order Write emits them.
 */
using JetBrains.ProjectModel.BuildTools;
using JetBrains.ProjectModel.MSBuild.BuildTools;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Serialization.Impl;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers
{
  public class BuildToolMarshaller : IBuiltInMarshaller<IBuildTool>
  {
    public IBuildTool Read(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      if (!reader.ReadNullness())
        return null;

      var major = reader.ReadUInt();
      var minor = reader.ReadUInt();
      var version = new Version2(major, minor);
      var directory = reader.ReadCurrentSolutionVirtualFileSystemPath()!;
      var exePath = reader.ReadCurrentSolutionVirtualFileSystemPath()!;
      
      // Whatever concrete build tool was written, the reader rebuilds it as an MsBuildTool of kind
      // SOLUTION.
      var buildTool = new MsBuildTool(version, directory, exePath, BuildToolInstanceKind.SOLUTION);

      // Each pair is two strings, key then value, in the order Write uses. The list factory is
      // sized from the element count read off the stream.
      var result = reader.ReadCollection(ctx, (r, _) => new System.Collections.Generic.KeyValuePair<string,string>(r.ReadString(), r.ReadString()), count => new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>(count));
      
      buildTool.EnvironmentVariables.AddRange(result);

      return buildTool;
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IBuildTool value)
    {
      if (!writer.WriteNullness(value))
        return;

      writer.Write(value.Version.Major);
      writer.Write(value.Version.Minor);

      writer.Write(value.Directory);
      writer.Write(value.ExePath);
      
      writer.WriteCollection(value.EnvironmentVariables, ctx, (w, pair, context) => {
        w.Write(pair.Key);
        w.Write(pair.Value);
      });
    }
  }
}
