/*
 * Configures the shared reflection serializers when they are created. It registers built-in
 * marshallers for System.Type, IWin32Window and Win32Handle, and adds several action and
 * data-constant types to the types catalog. It also subscribes to serializer creation so that each
 * closed ImmutableArray<T> gets a serializer built from its element's serializer.
 * CreateImmutableArrayPair is reached only through reflection from that handler.
 */
using System;
using System.Collections.Immutable;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Serialization;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.ProjectModel;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using JetBrains.Util.PersistentMap;
using ActionsRevised = JetBrains.Application.UI.ActionSystem.ActionsRevised;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class RdMarshallerConfigurator : IRdConfigurator
  {
    private readonly Lifetime myLifetime;

    public RdMarshallerConfigurator(Lifetime lifetime)
    {
      myLifetime = lifetime;
    }

    public void OnCreated(ReflectionSerializersFacade instance)
    {
      var serializers = instance.Serializers;
      var typesCatalog = instance.TypesCatalog;
      var systemTypeMarshaller = new SystemTypeMarshaller();
      // Type is registered with SystemTypeMarshaller, which sends assembly-qualified names.
      serializers.Register(typeof(Type), SerializerPair.FromMarshaller(systemTypeMarshaller));
      serializers.Register(typeof(IWin32Window), SerializerPair.FromMarshaller(new Win32WindowMarshaller()));
      // Win32Handle is registered through the shared instance's read and write methods rather than
      // through a wrapped marshaller object.
      serializers.Register(Win32HandleMarshaller.Instance.Read, Win32HandleMarshaller.Instance.Write);

      typesCatalog.AddType(typeof(VsActionDefDescriptor));
      typesCatalog.AddType(typeof(VsActionGroupDefDescriptor));
      typesCatalog.AddType(typeof(ActionsRevised.Handlers.CheckableCustomPresentation));
      typesCatalog.AddType(typeof(ActionsRevised.Handlers.ExecutableCustomActionPresentation));
      typesCatalog.AddType(typeof(ActionsRevised.Handlers.PresentableCustomActionPresentation));
      typesCatalog.AddType(typeof(HackForAvalonAndWinFormsDataConstant));

      // The handler runs whenever a serializer for type t is about to be created, and it stays
      // subscribed until myLifetime ends.
      instance.Serializers.BeforeCreation.Advise(myLifetime, t =>
      {
        if (t.IsGenericType)
        {
          Type genericTypeDefinition = t.GetGenericTypeDefinition();
          if (genericTypeDefinition == typeof(ImmutableArray<>))
          {
            var genericTypes = t.GetGenericArguments();
            Debug.Assert(genericTypes.Length == 1);
            // Example: for ImmutableArray<string> the single generic argument is string, so this
            // calls CreateImmutableArrayPair<string> with the serializers and registers the
            // returned pair for ImmutableArray<string>.
            var pair = (SerializerPair) ReflectionUtil.InvokeStaticGeneric(
              typeof(RdMarshallerConfigurator), nameof(CreateImmutableArrayPair), genericTypes[0],
              instance.Serializers);
            instance.Serializers.Register(t, pair);
          }
        }
      });
    }
    
    [UsedImplicitly]
    private static SerializerPair CreateImmutableArrayPair<T>(ReflectionSerializers serializers)
    {
      // The element serializer is fetched or registered first. The two adapters below only reorder
      // arguments, from the (reader, context) shape SerializersEx expects to the (context, reader)
      // shape of the element delegates.
      var pair = serializers.GetOrRegisterSerializerPair(typeof(T));
      UnsafeReaderWriterEx.ReadDelegate<T, SerializationCtx> reader =
        (r, context) => pair.GetReader<T>().Invoke(context, r);
      UnsafeReaderWriterEx.WriteDelegate<T, SerializationCtx> writer =
        (w, value, context) => pair.GetWriter<T>().Invoke(context, w, value);

      return new SerializerPair(
        new CtxReadDelegate<ImmutableArray<T>>((ctx, r) => SerializersEx.ReadImmutableArray<T>(r, ctx, reader)),
        new CtxWriteDelegate<ImmutableArray<T>>((ctx, w, value) => SerializersEx.WriteImmutableArray<T>(w, ctx, value, writer)), false);
    }
    
    [UsedImplicitly]
    private static SerializerPair CreateFrugalLocalListPair<T>(ReflectionSerializers serializers)
    {
      var pair = serializers.GetOrRegisterSerializerPair(typeof(T));
      var reader = pair.GetReader<T>();
      var writer = pair.GetWriter<T>();

      return new SerializerPair(
        new CtxReadDelegate<FrugalLocalList<T>>((ctx, r) => SerializersEx.ReadFrugalLocalList<T>(r, reader, ctx)),
        new CtxWriteDelegate<FrugalLocalList<T>>((ctx, w, value) => SerializersEx.WriteArray<T>(w, writer, ctx, value)), false);
    }
  }
}
