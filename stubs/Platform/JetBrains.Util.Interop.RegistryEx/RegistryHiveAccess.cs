// Stand-in for the platform's access to a registry hive: the keys under its root key, read through the framework's
// registry; each read that fails tells the error and gives nothing.
using System;
using Microsoft.Win32;

namespace JetBrains.Util.Interop.RegistryEx
{
  /// <summary>
  /// Each getter goes through Read, which opens the subkey under the root (the root itself for an
  /// empty path), runs its delegate on that key inside onError.Catch and disposes the key
  /// afterwards; GetRawValue turns strings into UTF-16 bytes ending in a null character (two after
  /// a string list).
  /// </summary>
  public readonly struct RegistryHiveAccess
  {
    private readonly RegistryKey myRoot;

    public RegistryHiveAccess(RegistryKey root)
    {
      myRoot = root;
    }

    private T Read<T>(BackSlashSeparatedRelativePath subkey, OnError onError, Func<RegistryKey, T> read) where T : class
    {
      var root = myRoot;
      return onError.Catch(() =>
      {
        using (var key = subkey.FullPath.Length == 0 ? root : root.OpenSubKey(subkey.FullPath))
          return key == null ? null : read(key);
      });
    }

    public string[] GetValueNames(BackSlashSeparatedRelativePath subkey, OnError onError) =>
      Read(subkey, onError, key => key.GetValueNames()) ?? new string[0];

    public string[] GetSubKeyNames(BackSlashSeparatedRelativePath subkey, OnError onError) =>
      Read(subkey, onError, key => key.GetSubKeyNames()) ?? new string[0];

    /// <summary>The value's bytes as stored, with its kind's code; null when it can't be read.</summary>
    public byte[] GetRawValue(BackSlashSeparatedRelativePath subkey, string valueName, out uint kind, OnError onError)
    {
      uint found = 0;
      var bytes = Read(subkey, onError, key =>
      {
        var value = key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
        switch (key.GetValueKind(valueName))
        {
          case RegistryValueKind.String:
            found = 1;
            return System.Text.Encoding.Unicode.GetBytes((string) value + "\0");
          case RegistryValueKind.ExpandString:
            found = 2;
            return System.Text.Encoding.Unicode.GetBytes((string) value + "\0");
          case RegistryValueKind.Binary:
            found = 3;
            return (byte[]) value;
          case RegistryValueKind.DWord:
            found = 4;
            return BitConverter.GetBytes((int) value);
          case RegistryValueKind.MultiString:
            found = 7;
            return System.Text.Encoding.Unicode.GetBytes(string.Join("\0", (string[]) value) + "\0\0");
          case RegistryValueKind.QWord:
            found = 11;
            return BitConverter.GetBytes((long) value);
          default:
            return value as byte[];
        }
      });
      kind = found;
      return bytes;
    }

    public string GetStringValue(BackSlashSeparatedRelativePath subkey, string valueName, OnError onError) =>
      Read(subkey, onError, key => key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string);

    public uint GetDwordValue(BackSlashSeparatedRelativePath subkey, string valueName, OnError onError) =>
      Read(subkey, onError, key => key.GetValue(valueName) is int value ? (object) (uint) value : null) as uint? ?? 0;

    public string[] GetStringArrayValue(BackSlashSeparatedRelativePath subkey, string valueName, OnError onError) =>
      Read(subkey, onError, key => key.GetValue(valueName) as string[]);
  }
}
