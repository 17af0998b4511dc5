// Stand-in for the platform's hive of a Visual Studio instance: its version and, from Visual Studio 2017 on, the id of
// the instance, as its folders are named ("15.0_1a2b3c4d").
using System;

namespace JetBrains.Util.DevEnv
{
  public sealed class VsHive
  {
    public VsHive(Version version, string instanceId)
    {
      Version = version;
      InstanceId = instanceId;
    }

    public Version Version { get; }

    /// <summary>Null for a hive of no instance.</summary>
    public string InstanceId { get; }

    /// <summary>The instance's suffix of the hive's name: "_" and its id, or nothing.</summary>
    public string InstanceIdString => InstanceId == null ? "" : "_" + InstanceId;

    /// <summary>The hive the name gives, or none with the reason.</summary>
    public static Pair<VsHive, string> TryParse(string name)
    {
      var parts = name.Split(new[] {'_'}, 2);
      if (!Version.TryParse(parts[0], out var version))
        return new Pair<VsHive, string>(null, $"\"{name}\" does not start with a version");
      if (parts.Length == 2 && (parts[1].Length == 0 || parts[1].IndexOfAny(new[] {'\\', '/', '_'}) >= 0))
        return new Pair<VsHive, string>(null, $"\"{parts[1]}\" is no instance id");
      return new Pair<VsHive, string>(new VsHive(version, parts.Length == 2 ? parts[1] : null), null);
    }

    public override string ToString() => Version + InstanceIdString;
  }
}
