/*
 * Builds alter commits whose revision id is a hash of the parent id followed by the serialized
 * request, so the id depends on both the parent and the content. The request serializer is fetched
 * once from the Rd reflection serializers and reused for every hash.
 */
using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.Parts;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;
using JetBrains.Util.Maths;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Alter
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class AlterSerializer
  {
    private readonly CtxWriteDelegate<IAlterRequest> myAlterRequestSerializer;
    private readonly SerializationCtx mySerializationCtx;

    public AlterSerializer(RdShell rd, JetBrains.Platform.RdFramework.IProtocol protocol)
    {
      var serializers = rd.RdReflection.Serializers;
      myAlterRequestSerializer = serializers.GetOrRegisterSerializerPair(typeof(IAlterRequest), true).GetWriter<IAlterRequest>();
      mySerializationCtx = new SerializationCtx(protocol, null);
    }

    private unsafe AlterRevisionId Hash(AlterRevisionId parent, IAlterRequest payload)
    {
      using (var buffer = UnsafeWriter.NewThreadLocalWriter())
      {
        var writer = buffer.Writer;
        // The parent's two halves are written before the request, so the same request under
        // different parents yields different bytes and different ids.
        writer.Write(parent.Id.hiqword);
        writer.Write(parent.Id.loqword);
        myAlterRequestSerializer(mySerializationCtx, writer, payload);

        // A 128-bit MurmurHash3 over exactly buffer.Count bytes, with a fixed seed, becomes the
        // new revision id.
        var id = Hashes.MurmurHash3_128_x86(buffer.Data, (uint) buffer.Count, 2968878819u);
        return new AlterRevisionId(id);
      }
    }

    public AlterCommit CreateCommit(AlterRevisionId parent, IAlterRequest request, string message = null)
    {
      return new AlterCommit(Hash(parent, request), parent, request, message);
    }
  }
}
