/*
 * Extension methods that store a nullable bool as a single byte: 0 for false, 1 for true and 2 for
 * null.
 */
using JetBrains.Util.PersistentMap;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  internal static class PersistentMapUtil
  {
    public static bool? ReadNullableBool(this UnsafeReader reader)
    {
      var storedByte = reader.ReadByte();
      if( storedByte == 0 )
        return false;
      if( storedByte == 1 )
        return true;

      // Any byte other than 0 or 1 reads back as null, not just the value 2.
      return null;
    }

    public static void WriteNullableBool(this UnsafeWriter writer, bool? val)
    {
      byte answer = 2;
      if( val.HasValue )
      {
        if( val.Value == true )
          answer = 1;
        else
          answer = 0;
      }

      writer.Write(answer);
    }
  }
}
