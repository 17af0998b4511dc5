/*
 * Describes the results of MSBuild Copy tasks and serializes them with hand-written marshallers.
 * CopyTasksInfo bundles the Copy task's global settings with a CopyTasksResults list, whose
 * entries pair a target name with one copied source and destination plus their timestamps. Each
 * type's static Marshaller reads fields in exactly the order its writer emits them and hands
 * nested objects to the nested type's Marshaller, so an added or reordered field must change both
 * sides together. Equality on results ignores timestamps, which lets callers drop repeated copies
 * of the same file pair.
 */
using System;
using System.Collections.Generic;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class CopyTaskGlobalProperties
  {
    /// <summary>
    /// Each setting is nullable, and the marshaller keeps null distinct from false or zero.
    /// </summary>
    public bool? SkipUnchangedFiles { get; set; }
    public bool? OverwriteReadOnlyFiles { get; set; }
    public int? Retries { get; set; }
    public int? RetryDelayMilliseconds { get; set; }
    public bool? UseHardlinksIfPossible { get; set; }

    public static readonly IUnsafeMarshaller<CopyTaskGlobalProperties> Marshaller =
      new UniversalMarshaller<CopyTaskGlobalProperties>(reader =>
      {
        var skipUnchangedFiles = reader.ReadNullableBool();
        var overwriteReadOnlyFiles = reader.ReadNullableBool();
        // Integers travel as plain ints with -1 standing for null: a null Retries is written as -1
        // and read back as null, and any negative value read here also becomes null.
        var retries = reader.ReadInt();
        var retryDelayMilliseconds = reader.ReadInt();
        var useHardlinksIfPossible = reader.ReadNullableBool();
        return new CopyTaskGlobalProperties
          {
            SkipUnchangedFiles = skipUnchangedFiles,
            OverwriteReadOnlyFiles = overwriteReadOnlyFiles,
            Retries = retries < 0 ? (int?) null : retries,
            RetryDelayMilliseconds = retryDelayMilliseconds < 0 ? (int?) null : retryDelayMilliseconds,
            UseHardlinksIfPossible = useHardlinksIfPossible
          };
      },
        (writer, value) =>
          {
            // The write order must match the reads above: two nullable bools, two ints, then one
            // nullable bool.
            writer.WriteNullableBool(value.SkipUnchangedFiles);
            writer.WriteNullableBool(value.OverwriteReadOnlyFiles);
            writer.Write(value.Retries ?? -1);
            writer.Write(value.RetryDelayMilliseconds ?? -1);
            writer.WriteNullableBool(value.UseHardlinksIfPossible);
          }
        );

    public override string ToString()
    {
      return
        $"SkipUnchangedFiles: {SkipUnchangedFiles}, OverwriteReadOnlyFiles: {OverwriteReadOnlyFiles}, Retries: {Retries}, RetryDelayMilliseconds: {RetryDelayMilliseconds}, UseHardlinksIfPossible: {UseHardlinksIfPossible}";
    }
  }

  [Serializable]
  public class CopyTasksInfo
  {
    public CopyTaskGlobalProperties CopyTaskGlobalProperties { get; set; }
    public CopyTasksResults CopyTasksResults { get; set; }

    public static readonly IUnsafeMarshaller<CopyTasksInfo> Marshaller =
      new UniversalMarshaller<CopyTasksInfo>(reader =>
        {
          // A leading bool flags a null object; true means nothing else follows, so the reader
          // returns before touching the nested marshallers.
          var isNull = reader.ReadBool();
          if (isNull)
            return null;
          var copyTaskGlobalProperties = CopyTaskGlobalProperties.Marshaller.Unmarshal(reader);
          var copyTasksResults = CopyTasksResults.Marshaller.Unmarshal(reader);
          return new CopyTasksInfo
            {
              CopyTaskGlobalProperties = copyTaskGlobalProperties,
              CopyTasksResults = copyTasksResults
            };
        },
        (writer, value) =>
          {
            if (value == null)
            {
              // Writes only the true flag, mirroring the reader's early return.
              writer.Write(true);
              return;
            }
            writer.Write(false);
            CopyTaskGlobalProperties.Marshaller.Marshal(writer, value.CopyTaskGlobalProperties);
            CopyTasksResults.Marshaller.Marshal(writer, value.CopyTasksResults);
          });

    public override string ToString()
    {
      return string.Format("CopyTaskGlobalProperties: {0}, CopyTasksResults: {1}", CopyTaskGlobalProperties, CopyTasksResults);
    }
  }

  /// <summary>
  /// One copy operation: a source path, a destination path and the modification time of each.
  /// </summary>
  [Serializable]
  public class CopyTasksResult
  {
    public string SourceFiles { get; set; }
    public string DestinationFolder { get; set; }
    public DateTime SourceFileTimestamp { get; set; }
    public DateTime DestinationFileTimestamp { get; set; }

    public CopyTasksResult()
    {
    }

    public CopyTasksResult(string sourceFiles, string destinationFolder, DateTime sourceFileTimestamp, DateTime destinationFileTimestamp)
    {
      SourceFiles = sourceFiles;
      DestinationFolder = destinationFolder;
      SourceFileTimestamp = sourceFileTimestamp;
      DestinationFileTimestamp = destinationFileTimestamp;
    }

    /// <summary>
    /// Reads two strings and then two DateTimes straight into the constructor; C# evaluates
    /// arguments left to right, which keeps the reads in the writer's order.
    /// </summary>
    public static readonly IUnsafeMarshaller<CopyTasksResult> Marshaller =
      new UniversalMarshaller<CopyTasksResult>(reader => new CopyTasksResult(reader.ReadString(), reader.ReadString(), reader.ReadDateTime(), reader.ReadDateTime()),
                                               (writer, value) =>
                                                 {
                                                   writer.Write(value.SourceFiles);
                                                   writer.Write(value.DestinationFolder);
                                                   writer.Write(value.SourceFileTimestamp);
                                                   writer.Write(value.DestinationFileTimestamp);
                                                 });

    public override string ToString()
    {
      return string.Format("Copy '{0}'({1}) to '{2}'({3})", SourceFiles, SourceFileTimestamp, DestinationFolder, DestinationFileTimestamp);
    }

    /// <summary>
    /// Equality looks only at the two paths, compared ordinally and case-sensitively, so the same
    /// file pair with different timestamps counts as equal.
    /// </summary>
    protected bool Equals(CopyTasksResult other)
    {
      return string.Equals(SourceFiles, other.SourceFiles) && string.Equals(DestinationFolder, other.DestinationFolder);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact type check means an instance never equals an instance of a derived type.
      if (obj.GetType() != GetType()) return false;
      return Equals((CopyTasksResult) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Hashes the same two fields that Equals compares, with null counting as 0; unchecked lets
        // the multiply by 397 wrap on overflow instead of throwing.
        return ((SourceFiles != null ? SourceFiles.GetHashCode() : 0)*397) ^ (DestinationFolder != null ? DestinationFolder.GetHashCode() : 0);
      }
    }
  }

  [Serializable]
  public class CopyTasksResults
  {
    public CopyTasksResults()
    {
      Results = new List<CopyTasksResultWithTargetName>();
    }

    public List<CopyTasksResultWithTargetName> Results { get; set; }

    /// <summary>
    /// Serializes the list through the element Marshaller; the factory receives a capacity and
    /// builds the list with it before the items are read.
    /// </summary>
    private static readonly IUnsafeMarshaller<List<CopyTasksResultWithTargetName>> ResultsMarshaller = UnsafeMarshallers.GetCollectionMarshaller<CopyTasksResultWithTargetName, List<CopyTasksResultWithTargetName>>(CopyTasksResultWithTargetName.Marshaller, cap => new List<CopyTasksResultWithTargetName>(cap));

    public static readonly IUnsafeMarshaller<CopyTasksResults> Marshaller =
      new UniversalMarshaller<CopyTasksResults>(reader =>
        new CopyTasksResults
          {
            Results = ResultsMarshaller.Unmarshal(reader)
          },
        (writer, value) =>
          {
            ResultsMarshaller.Marshal(writer, value.Results);
          });

    public override string ToString()
    {
      return string.Format("Results: {0}", Results.ObjectsToString(", "));
    }
  }

  /// <summary>
  /// Ties one copy result to the name of the target it came from.
  /// </summary>
  [Serializable]
  public class CopyTasksResultWithTargetName
  {
    public string TargetName { get; set; }
    public CopyTasksResult CopyTasksResult { get; set; }

    public static readonly IUnsafeMarshaller<CopyTasksResultWithTargetName> Marshaller =
      new UniversalMarshaller<CopyTasksResultWithTargetName>(reader =>
        {
          var targetName = reader.ReadString();
          var copyTasksResult = CopyTasksResult.Marshaller.Unmarshal(reader);
          return new CopyTasksResultWithTargetName
            {
              TargetName = targetName,
              CopyTasksResult = copyTasksResult
            };
        },
        (writer, value) =>
          {
            writer.Write(value.TargetName);
            CopyTasksResult.Marshaller.Marshal(writer, value.CopyTasksResult);
          });

    public override string ToString()
    {
      return string.Format("TargetName: {0}, CopyTasksResult: {1}", TargetName, CopyTasksResult);
    }

    protected bool Equals(CopyTasksResultWithTargetName other)
    {
      // Two entries match only when the target names match and the copy results match by path, so
      // one file pair copied under two targets stays as two entries; the static Equals handles a
      // null CopyTasksResult on either side.
      return string.Equals(TargetName, other.TargetName) && Equals(CopyTasksResult, other.CopyTasksResult);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((CopyTasksResultWithTargetName) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Consistent with Equals: a null name or a null result contributes 0.
        return ((TargetName != null ? TargetName.GetHashCode() : 0)*397) ^ (CopyTasksResult != null ? CopyTasksResult.GetHashCode() : 0);
      }
    }
  }
}
