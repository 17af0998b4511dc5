/*
 * Describes a refactoring dialog page as a set of reactive RdFramework properties on top of
 * AbstractPage, which supplies the title, description, continue-enabled flag and validation
 * signal. The public constructor creates fresh, empty properties. Read builds them from a stream
 * and then goes through the same private constructor. Init attaches every child to the model under
 * a lifetime and a string name, and Identify gives each child an id; both walk the same children
 * in the same order. Write and Read encode and decode the members in one fixed sequence, and Print
 * dumps that sequence for debugging.
 */
using System;
using System.Collections.Generic;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Rider.Model.Refactorings {
  /// <summary>
  /// <p>Provides entities for ide-side 'generate property frontend' model</p>
  /// </summary>
  public class EncapsulateFieldModel : AbstractPage   {
    /// <summary>
    /// Plain list, not a reactive property, so later edits to it are not observed. It is assigned
    /// once in the constructor and otherwise only serialized, bound, identified and printed.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public List<TextWithIconModel> ExistingProperties {get; private set;}
    /// <summary>
    /// Access-right choices as plain strings. They travel with the model through Write and Read and
    /// appear in Print, but Init and Identify do not touch this list.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public List<System.String> AvailableAccessRights {get; private set;}
    /// <summary>
    /// The concrete RdProperty is kept privately because Write and BindEx need it. Outside code
    /// only gets the IRdProperty view below and cannot swap in another instance.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Int32> _SelectedExistingListItem;
    /// <summary>
    /// Returns the same instance every time, so subscribers attached through this getter stay
    /// attached for the model's life.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Int32> SelectedExistingListItem {get { return _SelectedExistingListItem;}}
    /// <summary>
    /// Integer selection, exposed read-only in the same way as the existing-item selection above.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Int32> _SelectedAccessRights;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Int32> SelectedAccessRights {get { return _SelectedAccessRights;}}
    /// <summary>
    /// Holds the text value as a string property. Its initial value comes from the stream when the
    /// model is built by Read, and from a fresh RdProperty when built by the public constructor.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.String> _NewName;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.String> NewName {get { return _NewName;}}
    /// <summary>
    /// This boolean and the five that follow (_TransformReads through _MakeFieldPrivate) are option
    /// flags. Each is serialized, bound and identified on its own, so removing one means editing
    /// Init, Identify, Read, Write, Print and both constructors together.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _ToAuto;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> ToAuto {get { return _ToAuto;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _TransformReads;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> TransformReads {get { return _TransformReads;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _TransformWrites;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> TransformWrites {get { return _TransformWrites;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _UpdateLocalUsages;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> UpdateLocalUsages {get { return _UpdateLocalUsages;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _MakeFieldPrivate;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> MakeFieldPrivate {get { return _MakeFieldPrivate;}}
    /// <summary>
    /// This and the next five (_AutoEnabled through _MakePrivateEnabled) are a second group of
    /// boolean properties. They are handled exactly like the option flags above, and their
    /// declaration order is the order used everywhere else in the class.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _TextFieldEnabled;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> TextFieldEnabled {get { return _TextFieldEnabled;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _AutoEnabled;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> AutoEnabled {get { return _AutoEnabled;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _ReadEnabled;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> ReadEnabled {get { return _ReadEnabled;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _WriteEnabled;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> WriteEnabled {get { return _WriteEnabled;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _LocalUsagesEnabled;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> LocalUsagesEnabled {get { return _LocalUsagesEnabled;}}
    [JetBrains.Annotations.NotNull]
    private readonly RdProperty<System.Boolean> _MakePrivateEnabled;
    [JetBrains.Annotations.NotNull]
    public IRdProperty<System.Boolean> MakePrivateEnabled {get { return _MakePrivateEnabled;}}
    /// <summary>
    /// Takes ready-made properties so Read can pass in instances decoded from the stream. The
    /// public constructor instead supplies brand-new ones. Title, description, continueEnabled and
    /// validationResult go straight to AbstractPage and are not checked here.
    /// </summary>
    private EncapsulateFieldModel(
      [JetBrains.Annotations.NotNull] List<TextWithIconModel> existingProperties,
      [JetBrains.Annotations.NotNull] List<System.String> availableAccessRights,
      [JetBrains.Annotations.NotNull] RdProperty<System.Int32> selectedExistingListItem,
      [JetBrains.Annotations.NotNull] RdProperty<System.Int32> selectedAccessRights,
      [JetBrains.Annotations.NotNull] RdProperty<System.String> newName,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> toAuto,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> transformReads,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> transformWrites,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> updateLocalUsages,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> makeFieldPrivate,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> textFieldEnabled,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> autoEnabled,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> readEnabled,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> writeEnabled,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> localUsagesEnabled,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> makePrivateEnabled,
      [JetBrains.Annotations.NotNull] string title,
      [JetBrains.Annotations.NotNull] string description,
      [JetBrains.Annotations.NotNull] RdProperty<System.Boolean> continueEnabled,
      [JetBrains.Annotations.NotNull] RdSignal<ValidationResult> validationResult
    ) : base (
      title,
      description,
      continueEnabled,
      validationResult
    )
    {
      // Each of the sixteen arguments this class stores is checked before any field is assigned. A
      // null argument therefore throws ArgumentNullException naming that parameter, and no field
      // is left half set.
      if (existingProperties == null) throw new ArgumentNullException("existingProperties");
      if (availableAccessRights == null) throw new ArgumentNullException("availableAccessRights");
      if (selectedExistingListItem == null) throw new ArgumentNullException("selectedExistingListItem");
      if (selectedAccessRights == null) throw new ArgumentNullException("selectedAccessRights");
      if (newName == null) throw new ArgumentNullException("newName");
      if (toAuto == null) throw new ArgumentNullException("toAuto");
      if (transformReads == null) throw new ArgumentNullException("transformReads");
      if (transformWrites == null) throw new ArgumentNullException("transformWrites");
      if (updateLocalUsages == null) throw new ArgumentNullException("updateLocalUsages");
      if (makeFieldPrivate == null) throw new ArgumentNullException("makeFieldPrivate");
      if (textFieldEnabled == null) throw new ArgumentNullException("textFieldEnabled");
      if (autoEnabled == null) throw new ArgumentNullException("autoEnabled");
      if (readEnabled == null) throw new ArgumentNullException("readEnabled");
      if (writeEnabled == null) throw new ArgumentNullException("writeEnabled");
      if (localUsagesEnabled == null) throw new ArgumentNullException("localUsagesEnabled");
      if (makePrivateEnabled == null) throw new ArgumentNullException("makePrivateEnabled");
      // Both lists are stored as given, so the caller and the model share the same List objects.
      ExistingProperties = existingProperties;
      AvailableAccessRights = availableAccessRights;
      _SelectedExistingListItem = selectedExistingListItem;
      _SelectedAccessRights = selectedAccessRights;
      _NewName = newName;
      _ToAuto = toAuto;
      _TransformReads = transformReads;
      _TransformWrites = transformWrites;
      _UpdateLocalUsages = updateLocalUsages;
      _MakeFieldPrivate = makeFieldPrivate;
      _TextFieldEnabled = textFieldEnabled;
      _AutoEnabled = autoEnabled;
      _ReadEnabled = readEnabled;
      _WriteEnabled = writeEnabled;
      _LocalUsagesEnabled = localUsagesEnabled;
      _MakePrivateEnabled = makePrivateEnabled;
      
      // OptimizeNested is set on each of the fourteen properties this class owns. It is done at
      // construction, before Init can bind them. The base-class continueEnabled property is left
      // as AbstractPage configures it.
      selectedExistingListItem.OptimizeNested = true;
      selectedAccessRights.OptimizeNested = true;
      newName.OptimizeNested = true;
      toAuto.OptimizeNested = true;
      transformReads.OptimizeNested = true;
      transformWrites.OptimizeNested = true;
      updateLocalUsages.OptimizeNested = true;
      makeFieldPrivate.OptimizeNested = true;
      textFieldEnabled.OptimizeNested = true;
      autoEnabled.OptimizeNested = true;
      readEnabled.OptimizeNested = true;
      writeEnabled.OptimizeNested = true;
      localUsagesEnabled.OptimizeNested = true;
      makePrivateEnabled.OptimizeNested = true;
    }
    //constructor
    public EncapsulateFieldModel(
      [JetBrains.Annotations.NotNull] List<TextWithIconModel> existingProperties,
      [JetBrains.Annotations.NotNull] List<System.String> availableAccessRights,
      [JetBrains.Annotations.NotNull] string title,
      [JetBrains.Annotations.NotNull] string description
    ) : this(
      existingProperties,
      availableAccessRights,
      new RdProperty<System.Int32>(Serializers.ReadInt, Serializers.WriteInt),
      new RdProperty<System.Int32>(Serializers.ReadInt, Serializers.WriteInt),
      new RdProperty<System.String>(Serializers.ReadString, Serializers.WriteString),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      title,
      description,
      new RdProperty<System.Boolean>(Serializers.ReadBool, Serializers.WriteBool),
      new RdSignal<ValidationResult>(JetBrains.Rider.Model.Refactorings.ValidationResult.Read, JetBrains.Rider.Model.Refactorings.ValidationResult.Write)
    ) {}
    
    /// <summary>
    /// Binds every child to this model under the given lifetime, using the same lower-camel names
    /// that Print shows. When the lifetime ends, the bindings made here end with it. The base's
    /// _ContinueEnabled and _ValidationResult are bound here too rather than in the base class.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      // The plain list goes through BindEx like the reactive members, so it is registered under
      // its name as well.
      ExistingProperties.BindEx(lifetime, this, "existingProperties");
      _SelectedExistingListItem.BindEx(lifetime, this, "selectedExistingListItem");
      _SelectedAccessRights.BindEx(lifetime, this, "selectedAccessRights");
      _NewName.BindEx(lifetime, this, "newName");
      _ToAuto.BindEx(lifetime, this, "toAuto");
      _TransformReads.BindEx(lifetime, this, "transformReads");
      _TransformWrites.BindEx(lifetime, this, "transformWrites");
      _UpdateLocalUsages.BindEx(lifetime, this, "updateLocalUsages");
      _MakeFieldPrivate.BindEx(lifetime, this, "makeFieldPrivate");
      _TextFieldEnabled.BindEx(lifetime, this, "textFieldEnabled");
      _AutoEnabled.BindEx(lifetime, this, "autoEnabled");
      _ReadEnabled.BindEx(lifetime, this, "readEnabled");
      _WriteEnabled.BindEx(lifetime, this, "writeEnabled");
      _LocalUsagesEnabled.BindEx(lifetime, this, "localUsagesEnabled");
      _MakePrivateEnabled.BindEx(lifetime, this, "makePrivateEnabled");
      // The last two entries are base-class members, reached as protected fields. They come after
      // this class's own fourteen properties.
      _ContinueEnabled.BindEx(lifetime, this, "continueEnabled");
      _ValidationResult.BindEx(lifetime, this, "validationResult");
    }
    
    /// <summary>
    /// Hands out ids from ids to each child in the same order Init binds them. Changing the order
    /// or set of children here changes which id each member receives.
    /// </summary>
    public override void Identify(IIdentities ids)
    {
      ExistingProperties.IdentifyEx(ids);
      _SelectedExistingListItem.IdentifyEx(ids);
      _SelectedAccessRights.IdentifyEx(ids);
      _NewName.IdentifyEx(ids);
      _ToAuto.IdentifyEx(ids);
      _TransformReads.IdentifyEx(ids);
      _TransformWrites.IdentifyEx(ids);
      _UpdateLocalUsages.IdentifyEx(ids);
      _MakeFieldPrivate.IdentifyEx(ids);
      _TextFieldEnabled.IdentifyEx(ids);
      _AutoEnabled.IdentifyEx(ids);
      _ReadEnabled.IdentifyEx(ids);
      _WriteEnabled.IdentifyEx(ids);
      _LocalUsagesEnabled.IdentifyEx(ids);
      _MakePrivateEnabled.IdentifyEx(ids);
      _ContinueEnabled.IdentifyEx(ids);
      _ValidationResult.IdentifyEx(ids);
    }
    
    /// <summary>
    /// Builds a list reader from the per-element TextWithIconModel.Read. These are public static
    /// non-readonly fields, so reassigning one changes how every later Read decodes that part of
    /// the stream.
    /// </summary>
    public static  CtxReadDelegate<List<TextWithIconModel>> ReadTextWithIconModelList = SerializersEx.List<TextWithIconModel>(TextWithIconModel.Read);
    
    /// <summary>
    /// String-list reader built the same way, with Serializers.ReadString as the element reader.
    /// </summary>
    public static CtxReadDelegate<List<System.String>> ReadStringList = SerializersEx.List<System.String>(Serializers.ReadString);
    /// <summary>
    /// Decodes in a fixed order: two lists, fourteen properties, title, description,
    /// continueEnabled, then the validation signal. This must match Write item for item. If Write
    /// emitted title before newName, for example, Read would try to decode the title bytes as the
    /// newName property and every later member would be misaligned.
    /// </summary>
    public static CtxReadDelegate<EncapsulateFieldModel> Read = (ctx, reader) => 
    {
      // The list comes first because Write emits ExistingProperties first.
      List<TextWithIconModel> existingProperties = ReadTextWithIconModelList(ctx, reader);
      List<System.String> availableAccessRights = ReadStringList(ctx, reader);
      // Each property is read with the same value serializer pair the public constructor uses, so
      // a decoded property can later be written back the same way.
      RdProperty<System.Int32> selectedExistingListItem = RdProperty<System.Int32>.Read(ctx, reader, Serializers.ReadInt, Serializers.WriteInt);
      RdProperty<System.Int32> selectedAccessRights = RdProperty<System.Int32>.Read(ctx, reader, Serializers.ReadInt, Serializers.WriteInt);
      RdProperty<System.String> newName = RdProperty<System.String>.Read(ctx, reader, Serializers.ReadString, Serializers.WriteString);
      RdProperty<System.Boolean> toAuto = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> transformReads = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> transformWrites = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> updateLocalUsages = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> makeFieldPrivate = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> textFieldEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> autoEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> readEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> writeEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> localUsagesEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      RdProperty<System.Boolean> makePrivateEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      // Title and description are plain strings read straight from the reader, not properties.
      // After decoding they are fixed values passed to the base constructor.
      System.String title = reader.ReadString();
      System.String description = reader.ReadString();
      RdProperty<System.Boolean> continueEnabled = RdProperty<System.Boolean>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);
      // The signal carries ValidationResult values, so it is given that type's Read and Write
      // delegates for its payload.
      RdSignal<ValidationResult> validationResult = RdSignal<ValidationResult>.Read(ctx, reader, JetBrains.Rider.Model.Refactorings.ValidationResult.Read, JetBrains.Rider.Model.Refactorings.ValidationResult.Write);
      // Going through the private constructor means decoded properties also pass the null checks
      // and get OptimizeNested set, just like freshly created ones.
      EncapsulateFieldModel result = new EncapsulateFieldModel(existingProperties, availableAccessRights, selectedExistingListItem, selectedAccessRights, newName, toAuto, transformReads, transformWrites, updateLocalUsages, makeFieldPrivate, textFieldEnabled, autoEnabled, readEnabled, writeEnabled, localUsagesEnabled, makePrivateEnabled, title, description, continueEnabled, validationResult);
      return result;
    };
    
    /// <summary>
    /// Writer counterpart of the list reader above, wrapping TextWithIconModel.Write per element.
    /// </summary>
    public static  CtxWriteDelegate<List<TextWithIconModel>> WriteTextWithIconModelList = SerializersEx.List<TextWithIconModel>(TextWithIconModel.Write);
    
    /// <summary>
    /// Writer counterpart of ReadStringList.
    /// </summary>
    public static  CtxWriteDelegate<List<System.String>> WriteStringList = SerializersEx.List<System.String>(Serializers.WriteString);
    /// <summary>
    /// Emits members in exactly the sequence Read consumes them. Adding, removing or moving a
    /// member requires the same change in Read at the same position, or decoding goes out of step
    /// from that point on.
    /// </summary>
    public static CtxWriteDelegate<EncapsulateFieldModel> Write = (ctx, writer, value) => 
    {
      // Writes the current contents of the shared list, so edits made to it before this call are
      // what gets sent.
      WriteTextWithIconModelList(ctx, writer, value.ExistingProperties);
      WriteStringList(ctx, writer, value.AvailableAccessRights);
      // Writes the concrete private property instances rather than the IRdProperty getters,
      // because RdProperty.Write takes the concrete type.
      RdProperty<System.Int32>.Write(ctx, writer, value._SelectedExistingListItem);
      RdProperty<System.Int32>.Write(ctx, writer, value._SelectedAccessRights);
      RdProperty<System.String>.Write(ctx, writer, value._NewName);
      RdProperty<System.Boolean>.Write(ctx, writer, value._ToAuto);
      RdProperty<System.Boolean>.Write(ctx, writer, value._TransformReads);
      RdProperty<System.Boolean>.Write(ctx, writer, value._TransformWrites);
      RdProperty<System.Boolean>.Write(ctx, writer, value._UpdateLocalUsages);
      RdProperty<System.Boolean>.Write(ctx, writer, value._MakeFieldPrivate);
      RdProperty<System.Boolean>.Write(ctx, writer, value._TextFieldEnabled);
      RdProperty<System.Boolean>.Write(ctx, writer, value._AutoEnabled);
      RdProperty<System.Boolean>.Write(ctx, writer, value._ReadEnabled);
      RdProperty<System.Boolean>.Write(ctx, writer, value._WriteEnabled);
      RdProperty<System.Boolean>.Write(ctx, writer, value._LocalUsagesEnabled);
      RdProperty<System.Boolean>.Write(ctx, writer, value._MakePrivateEnabled);
      // Title and Description come from AbstractPage and are written as raw strings, mirroring the
      // two ReadString calls in Read.
      writer.Write(value.Title);
      writer.Write(value.Description);
      RdProperty<System.Boolean>.Write(ctx, writer, value._ContinueEnabled);
      // The validation signal is written last, so Read likewise takes it as the final item before
      // building the model.
      RdSignal<ValidationResult>.Write(ctx, writer, value._ValidationResult);
      
    };
    /// <summary>
    /// Prints one labelled line per member, in the same order as serialization, between an opening
    /// line and a closing parenthesis. The labels match the names Init uses for binding.
    /// </summary>
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("EncapsulateFieldModel (");
      // The using block disposes the indent cookie before the closing parenthesis is printed, so
      // the member lines are indented and the closing parenthesis is not.
      using (printer.IndentCookie())
      {
        printer.Print("existingProperties = "); ExistingProperties.PrintEx(printer); printer.Println();
        printer.Print("availableAccessRights = "); AvailableAccessRights.PrintEx(printer); printer.Println();
        printer.Print("selectedExistingListItem = "); _SelectedExistingListItem.PrintEx(printer); printer.Println();
        printer.Print("selectedAccessRights = "); _SelectedAccessRights.PrintEx(printer); printer.Println();
        printer.Print("newName = "); _NewName.PrintEx(printer); printer.Println();
        printer.Print("toAuto = "); _ToAuto.PrintEx(printer); printer.Println();
        printer.Print("transformReads = "); _TransformReads.PrintEx(printer); printer.Println();
        printer.Print("transformWrites = "); _TransformWrites.PrintEx(printer); printer.Println();
        printer.Print("updateLocalUsages = "); _UpdateLocalUsages.PrintEx(printer); printer.Println();
        printer.Print("makeFieldPrivate = "); _MakeFieldPrivate.PrintEx(printer); printer.Println();
        printer.Print("textFieldEnabled = "); _TextFieldEnabled.PrintEx(printer); printer.Println();
        printer.Print("autoEnabled = "); _AutoEnabled.PrintEx(printer); printer.Println();
        printer.Print("readEnabled = "); _ReadEnabled.PrintEx(printer); printer.Println();
        printer.Print("writeEnabled = "); _WriteEnabled.PrintEx(printer); printer.Println();
        printer.Print("localUsagesEnabled = "); _LocalUsagesEnabled.PrintEx(printer); printer.Println();
        printer.Print("makePrivateEnabled = "); _MakePrivateEnabled.PrintEx(printer); printer.Println();
        // Title and Description are printed through PrintEx like the reactive members, though they
        // are plain strings from the base class.
        printer.Print("title = "); Title.PrintEx(printer); printer.Println();
        printer.Print("description = "); Description.PrintEx(printer); printer.Println();
        printer.Print("continueEnabled = "); _ContinueEnabled.PrintEx(printer); printer.Println();
        printer.Print("validationResult = "); _ValidationResult.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Passes a SingleLinePrettyPrinter to Print, so ToString reuses the same member listing and
    /// labels instead of keeping a separate format.
    /// </summary>
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
}
