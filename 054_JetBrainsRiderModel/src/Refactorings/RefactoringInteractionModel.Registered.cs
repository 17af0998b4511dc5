/*
 * Defines the values that the refactoring interaction model registers, of three kinds: fieldless
 * markers, immutable records for the change signature view, and bindable page models whose
 * RdProperty members are kept in step with the other side once bound. Every type here with members
 * has a static Read and a Write that must take the members in the same order, because each read
 * consumes whatever the matching write produced. The bindable models also bind each property to
 * themselves under a fixed name in Init and give it an id in Identify.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

// The values that RefactoringInteractionModel registers for the refactorings' pages and dialogs, which no file
// of the program holds: no file of this part names their fields, so each carries none and travels as its class
// name, except those whose members part 064's pages and views name (the inline method and safe delete pages, the
// change signature view's signatures).
namespace JetBrains.Rider.Model.Refactorings
{
  public class AnonymousToDeclaredTypeModel : FieldlessValue<AnonymousToDeclaredTypeModel>
  {
  }

  /// <summary>What the change signature view shows: the old and the new signature, each a list of items whose last is the
  /// whole signature, and the arrows from the old items to where they went.</summary>
  public class ApplyChangeSignatureModel : IPrintable, IAutomation
  {
    /// <summary>
    /// The three lists are stored as given, without copying or a null check. Read fills them from
    /// the stream.
    /// </summary>
    public ApplyChangeSignatureModel(List<ChangeSignatureItem> oldItems, List<ChangeSignatureItem> newItems, List<ChangeSignatureArrows> arrows)
    {
      OldItems = oldItems;
      NewItems = newItems;
      Arrows = arrows;
    }

    public List<ChangeSignatureItem> OldItems { get; }

    public List<ChangeSignatureItem> NewItems { get; }

    public List<ChangeSignatureArrows> Arrows { get; }

    /// <summary>
    /// C# evaluates arguments left to right, so the old items are read first, then the new items,
    /// then the arrows. Write below must emit the lists in that order, or each list would be read
    /// as another.
    /// </summary>
    public static ApplyChangeSignatureModel Read(SerializationCtx ctx, UnsafeReader reader) => new ApplyChangeSignatureModel(
      Serializers.ReadList(ctx, reader, ChangeSignatureItem.Read), Serializers.ReadList(ctx, reader, ChangeSignatureItem.Read),
      Serializers.ReadList(ctx, reader, ChangeSignatureArrows.Read));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ApplyChangeSignatureModel value)
    {
      Serializers.WriteList(ctx, writer, value.OldItems, ChangeSignatureItem.Write);
      Serializers.WriteList(ctx, writer, value.NewItems, ChangeSignatureItem.Write);
      Serializers.WriteList(ctx, writer, value.Arrows, ChangeSignatureArrows.Write);
    }

    /// <summary>
    /// Prints only the two list sizes: 3 old and 4 new items print "ApplyChangeSignatureModel (3
    /// -&gt; 4)". Item texts and arrows are left out.
    /// </summary>
    public void Print(PrettyPrinter printer) => printer.Print("ApplyChangeSignatureModel (" + OldItems.Count + " -> " + NewItems.Count + ")");
  }

  public class BulkRenameModel : FieldlessValue<BulkRenameModel>
  {
  }

  /// <summary>An arrow of the change signature view: from an item of the old signature to one of the new (indices).</summary>
  public class ChangeSignatureArrows : IPrintable
  {
    /// <summary>
    /// No range check is made. The indices are kept exactly as the sender wrote them.
    /// </summary>
    public ChangeSignatureArrows(int from, int to)
    {
      From = from;
      To = to;
    }

    public int From { get; }

    public int To { get; }

    /// <summary>
    /// Two 32-bit ints, From then To, matching the two writes in Write.
    /// </summary>
    public static ChangeSignatureArrows Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureArrows(reader.ReadInt32(), reader.ReadInt32());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureArrows value)
    {
      writer.Write(value.From);
      writer.Write(value.To);
    }

    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureArrows (" + From + " -> " + To + ")");

    /// <summary>
    /// Compares by value: two arrow objects with the same From and To are equal. A null or an
    /// object of another type fails the pattern test and gives false.
    /// </summary>
    public override bool Equals(object obj) => obj is ChangeSignatureArrows other && other.From == From && other.To == To;

    /// <summary>
    /// Multiplication binds tighter than XOR, so this is (From * 397) ^ To. From 1, To 2 gives 397
    /// ^ 2 = 399, while From 2, To 1 gives 794 ^ 1 = 795, so reversed arrows usually hash apart.
    /// </summary>
    public override int GetHashCode() => From * 397 ^ To;
  }

  /// <summary>A piece of a signature as the change signature view draws it: a leaf's text, or the indices of its children
  /// in its signature's list. Items are told apart by reference, as the view keeps their outlines.</summary>
  public class ChangeSignatureItem : IPrintable
  {
    /// <summary>
    /// Children holds int indices into the same signature's list rather than item references, so
    /// the tree travels as plain numbers. No argument is checked for null.
    /// </summary>
    public ChangeSignatureItem(string text, ChangeSignatureState state, bool isChanged, bool isBold, List<int> children)
    {
      Text = text;
      State = state;
      IsChanged = isChanged;
      IsBold = isBold;
      Children = children;
    }

    public string Text { get; }

    public ChangeSignatureState State { get; }

    public bool IsChanged { get; }

    public bool IsBold { get; }

    public List<int> Children { get; }

    /// <summary>
    /// Wire order is the text, the state enum, IsChanged, IsBold, then the child index list. Write
    /// below keeps this exact order.
    /// </summary>
    public static ChangeSignatureItem Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureItem(Serializers.ReadString(ctx, reader),
      Serializers.ReadEnum<ChangeSignatureState>(ctx, reader), reader.ReadBoolean(), reader.ReadBoolean(), Serializers.ReadList(ctx, reader, Serializers.ReadInt));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureItem value)
    {
      Serializers.WriteString(ctx, writer, value.Text);
      Serializers.WriteEnum(ctx, writer, value.State);
      writer.Write(value.IsChanged);
      writer.Write(value.IsBold);
      // Each child index goes out through Serializers.WriteInt, mirroring Serializers.ReadInt in
      // Read.
      Serializers.WriteList(ctx, writer, value.Children, Serializers.WriteInt);
    }

    /// <summary>
    /// Only Text is printed, so two items with the same text print alike.
    /// </summary>
    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureItem (" + Text + ")");
  }

  public class ChangeSignatureParametersModel : FieldlessValue<ChangeSignatureParametersModel>
  {
  }

  public class ChangeSignatureRiderModel : FieldlessValue<ChangeSignatureRiderModel>
  {
  }

  public class ChangeSignatureSingleParameterModel : FieldlessValue<ChangeSignatureSingleParameterModel>
  {
  }

  public class Conflict : FieldlessValue<Conflict>
  {
  }

  public class ConflictList : FieldlessValue<ConflictList>
  {
  }

  public class ConflictTextFragment : FieldlessValue<ConflictTextFragment>
  {
  }

  public class ConflictsMovePageModel : FieldlessValue<ConflictsMovePageModel>
  {
  }

  public class ConflictsPageModel : FieldlessValue<ConflictsPageModel>
  {
  }

  public class ConstructorToFactoryModel : FieldlessValue<ConstructorToFactoryModel>
  {
  }

  public class CopyTypeModel : FieldlessValue<CopyTypeModel>
  {
  }

  public class DefaultParameterValueModel : FieldlessValue<DefaultParameterValueModel>
  {
  }

  public class DerivedRenameChange : FieldlessValue<DerivedRenameChange>
  {
  }

  public class DerivedRenameElement : FieldlessValue<DerivedRenameElement>
  {
  }

  public class DerivedRenamePageModel : FieldlessValue<DerivedRenamePageModel>
  {
  }

  public class EmptyPage : FieldlessValue<EmptyPage>
  {
  }

  public class ExtractInterfaceMemberModel : FieldlessValue<ExtractInterfaceMemberModel>
  {
  }

  public class ExtractInterfaceSingleMemberModel : FieldlessValue<ExtractInterfaceSingleMemberModel>
  {
  }

  public class ExtractInterfaceSuperclassModel : FieldlessValue<ExtractInterfaceSuperclassModel>
  {
  }

  public class ExtractMethodKindModel : FieldlessValue<ExtractMethodKindModel>
  {
  }

  public class ExtractMethodOptionsModel : FieldlessValue<ExtractMethodOptionsModel>
  {
  }

  public class ExtractMethodParameterListModel : FieldlessValue<ExtractMethodParameterListModel>
  {
  }

  public class ExtractMethodParameterModel : FieldlessValue<ExtractMethodParameterModel>
  {
  }

  public class FeelLucky : FieldlessValue<FeelLucky>
  {
  }

  /// <summary>The inline method page: whether all usages are inlined and whether the declaration is removed (the names of its view's check boxes).</summary>
  public class InlineMethodPageModel : RdBindableBase, IAutomation
  {
    /// <summary>
    /// The RdProperty fields stay private and read-only, and callers see only the IRdProperty
    /// views. This keeps the instances bound in Init the same ones that Identify and Write use.
    /// </summary>
    private readonly RdProperty<bool> _InlineAllUsages;
    private readonly RdProperty<bool> _RemoveDeclaration;

    public IRdProperty<bool> InlineAllUsages => _InlineAllUsages;
    public IRdProperty<bool> RemoveDeclaration => _RemoveDeclaration;

    /// <summary>
    /// Read uses this constructor to wrap properties already taken from the stream. The public
    /// constructor builds fresh ones instead.
    /// </summary>
    private InlineMethodPageModel(RdProperty<bool> inlineAllUsages, RdProperty<bool> removeDeclaration)
    {
      _InlineAllUsages = inlineAllUsages;
      _RemoveDeclaration = removeDeclaration;
    }

    /// <summary>
    /// A new page starts with two unbound boolean properties that carry their values through the
    /// bool serializers.
    /// </summary>
    public InlineMethodPageModel() : this(NewBool(), NewBool())
    {
    }

    /// <summary>
    /// Binds each property to this model for the given lifetime, under the string name passed here.
    /// The binding ends with the lifetime.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _InlineAllUsages.BindEx(lifetime, this, "inlineAllUsages");
      _RemoveDeclaration.BindEx(lifetime, this, "removeDeclaration");
    }

    /// <summary>
    /// Gives each property its id from ids, in the same field order that Init binds them.
    /// </summary>
    public override void Identify(IIdentities ids)
    {
      _InlineAllUsages.IdentifyEx(ids);
      _RemoveDeclaration.IdentifyEx(ids);
    }

    /// <summary>
    /// A fresh, unbound property whose later values are read and written with the bool serializers.
    /// </summary>
    private static RdProperty<bool> NewBool() => new RdProperty<bool>(Serializers.ReadBool, Serializers.WriteBool);

    /// <summary>
    /// Reads a whole property from the stream, not just a bool, and passes it the same serializers
    /// for the values it will carry later.
    /// </summary>
    private static RdProperty<bool> ReadBool(SerializationCtx ctx, UnsafeReader reader) => RdProperty<bool>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);

    /// <summary>
    /// The first property read becomes InlineAllUsages and the second RemoveDeclaration, the order
    /// Write uses below.
    /// </summary>
    public static InlineMethodPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new InlineMethodPageModel(ReadBool(ctx, reader), ReadBool(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, InlineMethodPageModel value)
    {
      RdProperty<bool>.Write(ctx, writer, value._InlineAllUsages);
      RdProperty<bool>.Write(ctx, writer, value._RemoveDeclaration);
    }
  }

  public class InlineParameterInvocationsModel : FieldlessValue<InlineParameterInvocationsModel>
  {
  }

  public class InlineParameterNewParameterList : FieldlessValue<InlineParameterNewParameterList>
  {
  }

  public class InlineParameterParameterModel : FieldlessValue<InlineParameterParameterModel>
  {
  }

  public class InlineParameterRdModel : FieldlessValue<InlineParameterRdModel>
  {
  }

  public class IntroduceFieldModel : FieldlessValue<IntroduceFieldModel>
  {
  }

  public class IntroduceFieldModelSuggestions : FieldlessValue<IntroduceFieldModelSuggestions>
  {
  }

  public class IntroduceParameterElementModel : FieldlessValue<IntroduceParameterElementModel>
  {
  }

  public class IntroduceParameterModel : FieldlessValue<IntroduceParameterModel>
  {
  }

  public class LinkInfo : FieldlessValue<LinkInfo>
  {
  }

  public class MakeStaticModel : FieldlessValue<MakeStaticModel>
  {
  }

  public class MakeStaticModelParamModel : FieldlessValue<MakeStaticModelParamModel>
  {
  }

  public class MessageBoxOK : FieldlessValue<MessageBoxOK>
  {
  }

  public class MethodToPropertyModel : FieldlessValue<MethodToPropertyModel>
  {
  }

  public class MoveConflictModel : FieldlessValue<MoveConflictModel>
  {
  }

  public class MoveFileRemoveEmptyFileModel : FieldlessValue<MoveFileRemoveEmptyFileModel>
  {
  }

  public class MoveIntoMatchingFilesModel : FieldlessValue<MoveIntoMatchingFilesModel>, IAutomation
  {
  }

  public class MoveStaticMemberMemberModel : FieldlessValue<MoveStaticMemberMemberModel>
  {
  }

  public class MoveStaticMemberModel : FieldlessValue<MoveStaticMemberModel>
  {
  }

  /// <summary>The move to folder page: the target folder's name and the result of its check, the options (fix namespaces and
  /// visibility, search in related files, one file a type or the hierarchy kept), whether a folder may be made and the
  /// request to make it, and the result of the check of the types chosen in its tree (the names of its view's controls).</summary>
  public class MoveToFolderModel : RdBindableBase
  {
    /// <summary>
    /// Eight properties and one signal make up the reactive part of the page: one string, five
    /// bools, the signal, then two strings. Init, Identify, Read and Write all walk them in this
    /// order.
    /// </summary>
    private readonly RdProperty<string> _FolderName;
    private readonly RdProperty<bool> _FixNamespaces;
    private readonly RdProperty<bool> _FixVisibility;
    private readonly RdProperty<bool> _SearchInRelatedFiles;
    private readonly RdProperty<bool> _MoveToSeparateFiles;
    private readonly RdProperty<bool> _CreateEnabled;
    /// <summary>
    /// A void signal carries events rather than a value, so nothing of it is kept between firings.
    /// </summary>
    private readonly RdVoidSignal _CreateClicked;
    private readonly RdProperty<string> _TextfieldValidationResult;
    private readonly RdProperty<string> _TreeValidationResult;

    /// <summary>
    /// FixNamespacesVisible and SearchInRelatedFilesVisible are plain bools fixed at construction.
    /// They travel once through Write and are neither bound nor identified, so they do not change
    /// on the other side after the model is sent.
    /// </summary>
    public bool FixNamespacesVisible { get; private set; }

    public bool SearchInRelatedFilesVisible { get; private set; }

    public IRdProperty<string> FolderName => _FolderName;
    public IRdProperty<bool> FixNamespaces => _FixNamespaces;
    public IRdProperty<bool> FixVisibility => _FixVisibility;
    public IRdProperty<bool> SearchInRelatedFiles => _SearchInRelatedFiles;
    public IRdProperty<bool> MoveToSeparateFiles => _MoveToSeparateFiles;
    public IRdProperty<bool> CreateEnabled => _CreateEnabled;
    public RdVoidSignal CreateClicked => _CreateClicked;
    public IRdProperty<string> TextfieldValidationResult => _TextfieldValidationResult;
    public IRdProperty<string> TreeValidationResult => _TreeValidationResult;

    /// <summary>
    /// Read uses this constructor to wrap members already taken from the stream. The public
    /// constructor supplies fresh ones.
    /// </summary>
    private MoveToFolderModel(bool fixNamespacesVisible, bool searchInRelatedFilesVisible, RdProperty<string> folderName,
      RdProperty<bool> fixNamespaces, RdProperty<bool> fixVisibility, RdProperty<bool> searchInRelatedFiles, RdProperty<bool> moveToSeparateFiles,
      RdProperty<bool> createEnabled, RdVoidSignal createClicked, RdProperty<string> textfieldValidationResult, RdProperty<string> treeValidationResult)
    {
      FixNamespacesVisible = fixNamespacesVisible;
      SearchInRelatedFilesVisible = searchInRelatedFilesVisible;
      _FolderName = folderName;
      _FixNamespaces = fixNamespaces;
      _FixVisibility = fixVisibility;
      _SearchInRelatedFiles = searchInRelatedFiles;
      _MoveToSeparateFiles = moveToSeparateFiles;
      _CreateEnabled = createEnabled;
      _CreateClicked = createClicked;
      _TextfieldValidationResult = textfieldValidationResult;
      _TreeValidationResult = treeValidationResult;
    }

    /// <summary>
    /// The caller chooses only the two visibility flags. Every property and the signal start fresh
    /// and unbound.
    /// </summary>
    public MoveToFolderModel(bool fixNamespacesVisible, bool searchInRelatedFilesVisible) : this(fixNamespacesVisible, searchInRelatedFilesVisible,
      NewString(), NewBool(), NewBool(), NewBool(), NewBool(), NewBool(), new RdVoidSignal(), NewString(), NewString())
    {
    }

    /// <summary>
    /// Binds the eight properties and the signal under their names. The two visibility flags are
    /// skipped because they are not reactive.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _FolderName.BindEx(lifetime, this, "folderName");
      _FixNamespaces.BindEx(lifetime, this, "fixNamespaces");
      _FixVisibility.BindEx(lifetime, this, "fixVisibility");
      _SearchInRelatedFiles.BindEx(lifetime, this, "searchInRelatedFiles");
      _MoveToSeparateFiles.BindEx(lifetime, this, "moveToSeparateFiles");
      _CreateEnabled.BindEx(lifetime, this, "createEnabled");
      _CreateClicked.BindEx(lifetime, this, "createClicked");
      _TextfieldValidationResult.BindEx(lifetime, this, "textfieldValidationResult");
      _TreeValidationResult.BindEx(lifetime, this, "treeValidationResult");
    }

    /// <summary>
    /// Ids are handed out in the same member order that Init binds.
    /// </summary>
    public override void Identify(IIdentities ids)
    {
      _FolderName.IdentifyEx(ids);
      _FixNamespaces.IdentifyEx(ids);
      _FixVisibility.IdentifyEx(ids);
      _SearchInRelatedFiles.IdentifyEx(ids);
      _MoveToSeparateFiles.IdentifyEx(ids);
      _CreateEnabled.IdentifyEx(ids);
      _CreateClicked.IdentifyEx(ids);
      _TextfieldValidationResult.IdentifyEx(ids);
      _TreeValidationResult.IdentifyEx(ids);
    }

    /// <summary>
    /// The serializers given here are what each property uses for its values after binding.
    /// </summary>
    private static RdProperty<bool> NewBool() => new RdProperty<bool>(Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<string> NewString() => new RdProperty<string>(Serializers.ReadString, Serializers.WriteString);

    private static RdProperty<bool> ReadBool(SerializationCtx ctx, UnsafeReader reader) => RdProperty<bool>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<string> ReadString(SerializationCtx ctx, UnsafeReader reader) => RdProperty<string>.Read(ctx, reader, Serializers.ReadString, Serializers.WriteString);

    /// <summary>
    /// Wire order is the two visibility flags as raw booleans, then the folder name, five bool
    /// properties, the signal, and the two validation strings. Each read must line up with Write
    /// below, or one member's bytes would be taken for another's.
    /// </summary>
    public static MoveToFolderModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveToFolderModel(reader.ReadBoolean(), reader.ReadBoolean(),
      ReadString(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader),
      RdVoidSignal.Read(ctx, reader), ReadString(ctx, reader), ReadString(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveToFolderModel value)
    {
      // The plain flags are written first as raw booleans, ahead of every property, matching the
      // first two reads.
      writer.Write(value.FixNamespacesVisible);
      writer.Write(value.SearchInRelatedFilesVisible);
      RdProperty<string>.Write(ctx, writer, value._FolderName);
      RdProperty<bool>.Write(ctx, writer, value._FixNamespaces);
      RdProperty<bool>.Write(ctx, writer, value._FixVisibility);
      RdProperty<bool>.Write(ctx, writer, value._SearchInRelatedFiles);
      RdProperty<bool>.Write(ctx, writer, value._MoveToSeparateFiles);
      RdProperty<bool>.Write(ctx, writer, value._CreateEnabled);
      RdVoidSignal.Write(ctx, writer, value._CreateClicked);
      RdProperty<string>.Write(ctx, writer, value._TextfieldValidationResult);
      RdProperty<string>.Write(ctx, writer, value._TreeValidationResult);
    }
  }

  public class MoveToFolderTreeElement : FieldlessValue<MoveToFolderTreeElement>
  {
  }

  public class MoveToNamespaceModel : FieldlessValue<MoveToNamespaceModel>
  {
  }

  public class PropertyToMethodModel : FieldlessValue<PropertyToMethodModel>
  {
  }

  public class PullToolSessionNode : FieldlessValue<PullToolSessionNode>
  {
  }

  public class PullToolSessionNodeChildren : FieldlessValue<PullToolSessionNodeChildren>
  {
  }

  public class PullUpMembersModel : FieldlessValue<PullUpMembersModel>
  {
  }

  public class PullUpTreeElementModel : FieldlessValue<PullUpTreeElementModel>
  {
  }

  public class PushDownMembersModel : FieldlessValue<PushDownMembersModel>
  {
  }

  public class PushDownSingleMemberModel : FieldlessValue<PushDownSingleMemberModel>
  {
  }

  public class RefactoringCompletionItem : FieldlessValue<RefactoringCompletionItem>
  {
  }

  public class RefactoringCompletionList : FieldlessValue<RefactoringCompletionList>
  {
  }

  public class RelatedElementsPageModel : FieldlessValue<RelatedElementsPageModel>
  {
  }

  public class RelatedElementsPageModelNode : FieldlessValue<RelatedElementsPageModelNode>
  {
  }

  public class RenameInitialPage : FieldlessValue<RenameInitialPage>
  {
  }

  public class RenameOverloadsPage : FieldlessValue<RenameOverloadsPage>
  {
  }

  /// <summary>The safe delete page that asks whether the files left empty are deleted (the name of its view's check box).</summary>
  public class SafeDeleteDeleteFilesModel : RdBindableBase, IAutomation
  {
    /// <summary>
    /// The whole state of this page is a single bound boolean.
    /// </summary>
    private readonly RdProperty<bool> _DeleteFiles;

    public IRdProperty<bool> DeleteFiles => _DeleteFiles;

    private SafeDeleteDeleteFilesModel(RdProperty<bool> deleteFiles)
    {
      _DeleteFiles = deleteFiles;
    }

    /// <summary>
    /// A new page starts with one fresh, unbound property that uses the bool serializers.
    /// </summary>
    public SafeDeleteDeleteFilesModel() : this(NewBool())
    {
    }

    /// <summary>
    /// Binds the property under "deleteFiles" for the given lifetime.
    /// </summary>
    protected override void Init(Lifetime lifetime)
    {
      _DeleteFiles.BindEx(lifetime, this, "deleteFiles");
    }

    public override void Identify(IIdentities ids)
    {
      _DeleteFiles.IdentifyEx(ids);
    }

    private static RdProperty<bool> NewBool() => new RdProperty<bool>(Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<bool> ReadBool(SerializationCtx ctx, UnsafeReader reader) => RdProperty<bool>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);

    /// <summary>
    /// The serialized form is just the one property, read here and written by Write below.
    /// </summary>
    public static SafeDeleteDeleteFilesModel Read(SerializationCtx ctx, UnsafeReader reader) => new SafeDeleteDeleteFilesModel(ReadBool(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteDeleteFilesModel value)
    {
      RdProperty<bool>.Write(ctx, writer, value._DeleteFiles);
    }
  }

  /// <summary>The safe delete page that asks whether a type's inheritors are deleted too (the name of its view's choice).</summary>
  public class SafeDeleteInheritorsPageModel : RdBindableBase, IAutomation
  {
    /// <summary>
    /// As in SafeDeleteDeleteFilesModel, a single bound boolean is the whole state.
    /// </summary>
    private readonly RdProperty<bool> _DeleteInheritors;

    public IRdProperty<bool> DeleteInheritors => _DeleteInheritors;

    private SafeDeleteInheritorsPageModel(RdProperty<bool> deleteInheritors)
    {
      _DeleteInheritors = deleteInheritors;
    }

    /// <summary>
    /// A new page starts with one fresh, unbound property.
    /// </summary>
    public SafeDeleteInheritorsPageModel() : this(NewBool())
    {
    }

    protected override void Init(Lifetime lifetime)
    {
      _DeleteInheritors.BindEx(lifetime, this, "deleteInheritors");
    }

    public override void Identify(IIdentities ids)
    {
      _DeleteInheritors.IdentifyEx(ids);
    }

    private static RdProperty<bool> NewBool() => new RdProperty<bool>(Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<bool> ReadBool(SerializationCtx ctx, UnsafeReader reader) => RdProperty<bool>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);

    /// <summary>
    /// The serialized form is the single property, with nothing before or after it.
    /// </summary>
    public static SafeDeleteInheritorsPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new SafeDeleteInheritorsPageModel(ReadBool(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteInheritorsPageModel value)
    {
      RdProperty<bool>.Write(ctx, writer, value._DeleteInheritors);
    }
  }

  /// <summary>The safe delete page of an overridable member: what of its hierarchy is deleted, the base member's name shown, and whether its inheritors may be chosen.</summary>
  public class SafeDeleteOverridableMemberModel : RdBindableBase
  {
    private readonly RdProperty<SafeDeleteOverridableMemberEnum> _ReplaceType;

    /// <summary>
    /// BaseName and EnableInheritor are plain values set once in the constructor and sent only
    /// through Write. ReplaceType is the only member bound here, so it is the only one that can
    /// change afterwards.
    /// </summary>
    public string BaseName {get; private set;}

    public bool EnableInheritor {get; private set;}

    public IRdProperty<SafeDeleteOverridableMemberEnum> ReplaceType => _ReplaceType;

    private SafeDeleteOverridableMemberModel(string baseName, bool enableInheritor, RdProperty<SafeDeleteOverridableMemberEnum> replaceType)
    {
      BaseName = baseName;
      EnableInheritor = enableInheritor;
      _ReplaceType = replaceType;
    }

    /// <summary>
    /// The property carries SafeDeleteOverridableMemberEnum values through the generic enum
    /// serializers.
    /// </summary>
    public SafeDeleteOverridableMemberModel(string baseName, bool enableInheritor) : this(baseName, enableInheritor, new RdProperty<SafeDeleteOverridableMemberEnum>(Serializers.ReadEnum<SafeDeleteOverridableMemberEnum>, Serializers.WriteEnum))
    {
    }

    protected override void Init(Lifetime lifetime) => _ReplaceType.BindEx(lifetime, this, "replaceType");

    public override void Identify(IIdentities ids) => _ReplaceType.IdentifyEx(ids);

    /// <summary>
    /// Reads the base name as a raw string, then the flag, then the property, the same order as
    /// Write below. reader.ReadString pairs with writer.Write(string) here rather than with
    /// Serializers.ReadString.
    /// </summary>
    public static SafeDeleteOverridableMemberModel Read(SerializationCtx ctx, UnsafeReader reader) =>
      new SafeDeleteOverridableMemberModel(reader.ReadString(), reader.ReadBoolean(), RdProperty<SafeDeleteOverridableMemberEnum>.Read(ctx, reader, Serializers.ReadEnum<SafeDeleteOverridableMemberEnum>, Serializers.WriteEnum));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteOverridableMemberModel value)
    {
      writer.Write(value.BaseName);
      writer.Write(value.EnableInheritor);
      RdProperty<SafeDeleteOverridableMemberEnum>.Write(ctx, writer, value._ReplaceType);
    }
  }

  public class SafeDeleteReferenceUsagesModel : FieldlessValue<SafeDeleteReferenceUsagesModel>
  {
  }

  /// <summary>The safe delete page of a type's usages: what replaces them, with the names of the base and derived types that may (empty: none).</summary>
  public class SafeDeleteReplaceTypeUsagesModel : RdBindableBase
  {
    /// <summary>
    /// As in SafeDeleteOverridableMemberModel, only ReplaceType is bound; the two names are fixed
    /// at construction.
    /// </summary>
    private readonly RdProperty<SafeDeleteReplaceTypeUsagesEnum> _ReplaceType;

    public string BaseName {get; private set;}

    public string InheritorName {get; private set;}

    public IRdProperty<SafeDeleteReplaceTypeUsagesEnum> ReplaceType => _ReplaceType;

    private SafeDeleteReplaceTypeUsagesModel(string baseName, string inheritorName, RdProperty<SafeDeleteReplaceTypeUsagesEnum> replaceType)
    {
      BaseName = baseName;
      InheritorName = inheritorName;
      _ReplaceType = replaceType;
    }

    /// <summary>
    /// A fresh enum property over SafeDeleteReplaceTypeUsagesEnum; the caller supplies only the two
    /// names.
    /// </summary>
    public SafeDeleteReplaceTypeUsagesModel(string baseName, string inheritorName) : this(baseName, inheritorName, new RdProperty<SafeDeleteReplaceTypeUsagesEnum>(Serializers.ReadEnum<SafeDeleteReplaceTypeUsagesEnum>, Serializers.WriteEnum))
    {
    }

    protected override void Init(Lifetime lifetime) => _ReplaceType.BindEx(lifetime, this, "replaceType");

    public override void Identify(IIdentities ids) => _ReplaceType.IdentifyEx(ids);

    /// <summary>
    /// Both names are raw strings read as BaseName and then InheritorName. Swapping the order in
    /// Read or Write alone would exchange the names shown.
    /// </summary>
    public static SafeDeleteReplaceTypeUsagesModel Read(SerializationCtx ctx, UnsafeReader reader) =>
      new SafeDeleteReplaceTypeUsagesModel(reader.ReadString(), reader.ReadString(), RdProperty<SafeDeleteReplaceTypeUsagesEnum>.Read(ctx, reader, Serializers.ReadEnum<SafeDeleteReplaceTypeUsagesEnum>, Serializers.WriteEnum));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteReplaceTypeUsagesModel value)
    {
      // The names go out first, raw and in the order Read takes them, followed by the bound
      // property.
      writer.Write(value.BaseName);
      writer.Write(value.InheritorName);
      RdProperty<SafeDeleteReplaceTypeUsagesEnum>.Write(ctx, writer, value._ReplaceType);
    }
  }

  public class SelectTypePartModel : FieldlessValue<SelectTypePartModel>
  {
  }

  public class TextOccurrencesPageModel : FieldlessValue<TextOccurrencesPageModel>
  {
  }

  public class TypeSuggestionsElementModel : FieldlessValue<TypeSuggestionsElementModel>
  {
  }

  public class TypeSuggestionsModel : FieldlessValue<TypeSuggestionsModel>
  {
  }

  public class UseBaseTypeModel : FieldlessValue<UseBaseTypeModel>
  {
  }

  public class WizardForm : FieldlessValue<WizardForm>
  {
  }
}
