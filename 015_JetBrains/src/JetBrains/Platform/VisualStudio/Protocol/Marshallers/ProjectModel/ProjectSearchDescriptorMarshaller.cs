/*
 * Serializes the project search descriptor interfaces with one scheme: an int tag from MsgType,
 * then a payload. Null writes only the tag, any IProjectSearchDescriptor uses the dedicated
 * ProjectSearchDescriptor encoding, and every other descriptor goes through the reflection-based
 * polymorphic serializer for IProjectModelElementSearchDescriptor. Each Read and Write overload
 * funnels into ReadWithMsgType or WriteWithMsgType, except the IProjectSearchDescriptorEx members,
 * which throw NotSupportedException.
 */
using System;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel
{
  public class ProjectSearchDescriptorMarshaller :
    IBuiltInMarshaller<IProjectSearchDescriptor>,
    IBuiltInMarshaller<IProjectSearchDescriptorEx>,
    IBuiltInMarshaller<IProjectModelElementSearchDescriptor>,
    IBuiltInMarshaller<IProjectItemSearchDescriptor>
  {
    /// <summary>
    /// Polymorphic serializer obtained once in the constructor and used for descriptors that are
    /// not IProjectSearchDescriptor.
    /// </summary>
    private readonly SerializerPair myPolyProjectElement;

    public ProjectSearchDescriptorMarshaller(ReflectionSerializers reflectionSerializers)
    {
      myPolyProjectElement =
        reflectionSerializers.GetPolymorphic<IProjectModelElementSearchDescriptor>();
    }
    /// <summary>
    /// The implicit values 0, 1 and 2 are the tags on the wire, so reordering these members changes
    /// the format that both peers must agree on.
    /// </summary>
    private enum MsgType { NULL, Polymorphic, ProjectSearchDescriptor }

    [CanBeNull]
    IProjectSearchDescriptor IBuiltInMarshaller<IProjectSearchDescriptor>.Read(JetBrains.Rd.SerializationCtx ctx,
      UnsafeReader reader)
    {
      // The cast throws InvalidCastException if the tag produced a descriptor of another kind,
      // while a null result passes through unchanged.
      return (IProjectSearchDescriptor) ReadWithMsgType(ctx, reader);
    }

    IProjectModelElementSearchDescriptor IBuiltInMarshaller<IProjectModelElementSearchDescriptor>.Read(JetBrains.Rd.SerializationCtx ctx,
      UnsafeReader reader)
    {
      return ReadWithMsgType(ctx, reader);
    }

    IProjectItemSearchDescriptor IBuiltInMarshaller<IProjectItemSearchDescriptor>.Read(JetBrains.Rd.SerializationCtx ctx,
      UnsafeReader reader)
    {
      return (IProjectItemSearchDescriptor) ReadWithMsgType(ctx, reader);
    }

    private IProjectModelElementSearchDescriptor ReadWithMsgType(JetBrains.Rd.SerializationCtx ctx, UnsafeReader reader)
    {
      var msgTypeInt = reader.ReadInt();
      var msgType = (MsgType) msgTypeInt;
      switch (msgType)
      {
        case MsgType.NULL:
          return null;
        case MsgType.Polymorphic:
          return myPolyProjectElement.GetReader<IProjectModelElementSearchDescriptor>().Invoke(ctx, reader);
        case MsgType.ProjectSearchDescriptor:
          return ProjectSearchDescriptor.Read(reader);
        default:
          // A tag outside 0 to 2 cannot be decoded, so reading stops here with an exception.
          throw new ArgumentOutOfRangeException("MsgType", msgType, "Unknown MsgType");
      }
    }

    private void WriteWithMsgType(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IProjectModelElementSearchDescriptor value)
    {
      switch (value)
      {
        case null:
          writer.Write((int) MsgType.NULL);
          break;
        // This case sits before the default so that project descriptors take the dedicated
        // encoding. For example, a non-null IProjectSearchDescriptor is written as the int 2
        // followed by whatever ProjectSearchDescriptor.Write emits.
        case IProjectSearchDescriptor p:
          writer.Write((int) MsgType.ProjectSearchDescriptor);
          ProjectSearchDescriptor.Write(p, writer);
          break;
        default:
          writer.Write((int) MsgType.Polymorphic);
          myPolyProjectElement
            .GetWriter<IProjectModelElementSearchDescriptor>().Invoke(ctx, writer, value);
          break;
      }
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IProjectItemSearchDescriptor value)
    {
      WriteWithMsgType(ctx, writer, value);
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IProjectModelElementSearchDescriptor value)
    {
      WriteWithMsgType(ctx, writer, value);
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, [CanBeNull] IProjectSearchDescriptor value)
    {
      WriteWithMsgType(ctx, writer, value);
    }

    IProjectSearchDescriptorEx IBuiltInMarshaller<IProjectSearchDescriptorEx>.Read(JetBrains.Rd.SerializationCtx ctx,
      UnsafeReader reader)
    {
      throw new NotSupportedException("IProjectSearchDescriptorEx is not supported.");
    }

    public void Write(JetBrains.Rd.SerializationCtx ctx, UnsafeWriter writer, IProjectSearchDescriptorEx value)
    {
      throw new NotSupportedException("IProjectSearchDescriptorEx is not supported.");
    }
  }
}
