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
  public class AnonymousToDeclaredTypeModel : IPrintable
  {
    public static AnonymousToDeclaredTypeModel Read(SerializationCtx ctx, UnsafeReader reader) => new AnonymousToDeclaredTypeModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, AnonymousToDeclaredTypeModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("AnonymousToDeclaredTypeModel ()");

    public override bool Equals(object obj) => obj is AnonymousToDeclaredTypeModel;

    public override int GetHashCode() => 0;
  }

  /// <summary>What the change signature view shows: the old and the new signature, each a list of items whose last is the
  /// whole signature, and the arrows from the old items to where they went.</summary>
  public class ApplyChangeSignatureModel : IPrintable, IAutomation
  {
    public ApplyChangeSignatureModel(List<ChangeSignatureItem> oldItems, List<ChangeSignatureItem> newItems, List<ChangeSignatureArrows> arrows)
    {
      OldItems = oldItems;
      NewItems = newItems;
      Arrows = arrows;
    }

    public List<ChangeSignatureItem> OldItems { get; }

    public List<ChangeSignatureItem> NewItems { get; }

    public List<ChangeSignatureArrows> Arrows { get; }

    public static ApplyChangeSignatureModel Read(SerializationCtx ctx, UnsafeReader reader) => new ApplyChangeSignatureModel(
      Serializers.ReadList(ctx, reader, ChangeSignatureItem.Read), Serializers.ReadList(ctx, reader, ChangeSignatureItem.Read),
      Serializers.ReadList(ctx, reader, ChangeSignatureArrows.Read));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ApplyChangeSignatureModel value)
    {
      Serializers.WriteList(ctx, writer, value.OldItems, ChangeSignatureItem.Write);
      Serializers.WriteList(ctx, writer, value.NewItems, ChangeSignatureItem.Write);
      Serializers.WriteList(ctx, writer, value.Arrows, ChangeSignatureArrows.Write);
    }

    public void Print(PrettyPrinter printer) => printer.Print("ApplyChangeSignatureModel (" + OldItems.Count + " -> " + NewItems.Count + ")");
  }

  public class BulkRenameModel : IPrintable
  {
    public static BulkRenameModel Read(SerializationCtx ctx, UnsafeReader reader) => new BulkRenameModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BulkRenameModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("BulkRenameModel ()");

    public override bool Equals(object obj) => obj is BulkRenameModel;

    public override int GetHashCode() => 0;
  }

  /// <summary>An arrow of the change signature view: from an item of the old signature to one of the new (indices).</summary>
  public class ChangeSignatureArrows : IPrintable
  {
    public ChangeSignatureArrows(int from, int to)
    {
      From = from;
      To = to;
    }

    public int From { get; }

    public int To { get; }

    public static ChangeSignatureArrows Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureArrows(reader.ReadInt32(), reader.ReadInt32());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureArrows value)
    {
      writer.Write(value.From);
      writer.Write(value.To);
    }

    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureArrows (" + From + " -> " + To + ")");

    public override bool Equals(object obj) => obj is ChangeSignatureArrows other && other.From == From && other.To == To;

    public override int GetHashCode() => From * 397 ^ To;
  }

  /// <summary>A piece of a signature as the change signature view draws it: a leaf's text, or the indices of its children
  /// in its signature's list. Items are told apart by reference, as the view keeps their outlines.</summary>
  public class ChangeSignatureItem : IPrintable
  {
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

    public static ChangeSignatureItem Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureItem(Serializers.ReadString(ctx, reader),
      Serializers.ReadEnum<ChangeSignatureState>(ctx, reader), reader.ReadBoolean(), reader.ReadBoolean(), Serializers.ReadList(ctx, reader, Serializers.ReadInt));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureItem value)
    {
      Serializers.WriteString(ctx, writer, value.Text);
      Serializers.WriteEnum(ctx, writer, value.State);
      writer.Write(value.IsChanged);
      writer.Write(value.IsBold);
      Serializers.WriteList(ctx, writer, value.Children, Serializers.WriteInt);
    }

    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureItem (" + Text + ")");
  }

  public class ChangeSignatureParametersModel : IPrintable
  {
    public static ChangeSignatureParametersModel Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureParametersModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureParametersModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureParametersModel ()");

    public override bool Equals(object obj) => obj is ChangeSignatureParametersModel;

    public override int GetHashCode() => 0;
  }

  public class ChangeSignatureRiderModel : IPrintable
  {
    public static ChangeSignatureRiderModel Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureRiderModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureRiderModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureRiderModel ()");

    public override bool Equals(object obj) => obj is ChangeSignatureRiderModel;

    public override int GetHashCode() => 0;
  }

  public class ChangeSignatureSingleParameterModel : IPrintable
  {
    public static ChangeSignatureSingleParameterModel Read(SerializationCtx ctx, UnsafeReader reader) => new ChangeSignatureSingleParameterModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ChangeSignatureSingleParameterModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ChangeSignatureSingleParameterModel ()");

    public override bool Equals(object obj) => obj is ChangeSignatureSingleParameterModel;

    public override int GetHashCode() => 0;
  }

  public class Conflict : IPrintable
  {
    public static Conflict Read(SerializationCtx ctx, UnsafeReader reader) => new Conflict();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Conflict value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("Conflict ()");

    public override bool Equals(object obj) => obj is Conflict;

    public override int GetHashCode() => 0;
  }

  public class ConflictList : IPrintable
  {
    public static ConflictList Read(SerializationCtx ctx, UnsafeReader reader) => new ConflictList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ConflictList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ConflictList ()");

    public override bool Equals(object obj) => obj is ConflictList;

    public override int GetHashCode() => 0;
  }

  public class ConflictTextFragment : IPrintable
  {
    public static ConflictTextFragment Read(SerializationCtx ctx, UnsafeReader reader) => new ConflictTextFragment();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ConflictTextFragment value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ConflictTextFragment ()");

    public override bool Equals(object obj) => obj is ConflictTextFragment;

    public override int GetHashCode() => 0;
  }

  public class ConflictsMovePageModel : IPrintable
  {
    public static ConflictsMovePageModel Read(SerializationCtx ctx, UnsafeReader reader) => new ConflictsMovePageModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ConflictsMovePageModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ConflictsMovePageModel ()");

    public override bool Equals(object obj) => obj is ConflictsMovePageModel;

    public override int GetHashCode() => 0;
  }

  public class ConflictsPageModel : IPrintable
  {
    public static ConflictsPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new ConflictsPageModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ConflictsPageModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ConflictsPageModel ()");

    public override bool Equals(object obj) => obj is ConflictsPageModel;

    public override int GetHashCode() => 0;
  }

  public class ConstructorToFactoryModel : IPrintable
  {
    public static ConstructorToFactoryModel Read(SerializationCtx ctx, UnsafeReader reader) => new ConstructorToFactoryModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ConstructorToFactoryModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ConstructorToFactoryModel ()");

    public override bool Equals(object obj) => obj is ConstructorToFactoryModel;

    public override int GetHashCode() => 0;
  }

  public class CopyTypeModel : IPrintable
  {
    public static CopyTypeModel Read(SerializationCtx ctx, UnsafeReader reader) => new CopyTypeModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, CopyTypeModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("CopyTypeModel ()");

    public override bool Equals(object obj) => obj is CopyTypeModel;

    public override int GetHashCode() => 0;
  }

  public class DefaultParameterValueModel : IPrintable
  {
    public static DefaultParameterValueModel Read(SerializationCtx ctx, UnsafeReader reader) => new DefaultParameterValueModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DefaultParameterValueModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("DefaultParameterValueModel ()");

    public override bool Equals(object obj) => obj is DefaultParameterValueModel;

    public override int GetHashCode() => 0;
  }

  public class DerivedRenameChange : IPrintable
  {
    public static DerivedRenameChange Read(SerializationCtx ctx, UnsafeReader reader) => new DerivedRenameChange();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DerivedRenameChange value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("DerivedRenameChange ()");

    public override bool Equals(object obj) => obj is DerivedRenameChange;

    public override int GetHashCode() => 0;
  }

  public class DerivedRenameElement : IPrintable
  {
    public static DerivedRenameElement Read(SerializationCtx ctx, UnsafeReader reader) => new DerivedRenameElement();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DerivedRenameElement value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("DerivedRenameElement ()");

    public override bool Equals(object obj) => obj is DerivedRenameElement;

    public override int GetHashCode() => 0;
  }

  public class DerivedRenamePageModel : IPrintable
  {
    public static DerivedRenamePageModel Read(SerializationCtx ctx, UnsafeReader reader) => new DerivedRenamePageModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DerivedRenamePageModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("DerivedRenamePageModel ()");

    public override bool Equals(object obj) => obj is DerivedRenamePageModel;

    public override int GetHashCode() => 0;
  }

  public class EmptyPage : IPrintable
  {
    public static EmptyPage Read(SerializationCtx ctx, UnsafeReader reader) => new EmptyPage();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, EmptyPage value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("EmptyPage ()");

    public override bool Equals(object obj) => obj is EmptyPage;

    public override int GetHashCode() => 0;
  }

  public class ExtractInterfaceMemberModel : IPrintable
  {
    public static ExtractInterfaceMemberModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractInterfaceMemberModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractInterfaceMemberModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractInterfaceMemberModel ()");

    public override bool Equals(object obj) => obj is ExtractInterfaceMemberModel;

    public override int GetHashCode() => 0;
  }

  public class ExtractInterfaceSingleMemberModel : IPrintable
  {
    public static ExtractInterfaceSingleMemberModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractInterfaceSingleMemberModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractInterfaceSingleMemberModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractInterfaceSingleMemberModel ()");

    public override bool Equals(object obj) => obj is ExtractInterfaceSingleMemberModel;

    public override int GetHashCode() => 0;
  }

  public class ExtractInterfaceSuperclassModel : IPrintable
  {
    public static ExtractInterfaceSuperclassModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractInterfaceSuperclassModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractInterfaceSuperclassModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractInterfaceSuperclassModel ()");

    public override bool Equals(object obj) => obj is ExtractInterfaceSuperclassModel;

    public override int GetHashCode() => 0;
  }

  public class ExtractMethodKindModel : IPrintable
  {
    public static ExtractMethodKindModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractMethodKindModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractMethodKindModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractMethodKindModel ()");

    public override bool Equals(object obj) => obj is ExtractMethodKindModel;

    public override int GetHashCode() => 0;
  }

  public class ExtractMethodOptionsModel : IPrintable
  {
    public static ExtractMethodOptionsModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractMethodOptionsModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractMethodOptionsModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractMethodOptionsModel ()");

    public override bool Equals(object obj) => obj is ExtractMethodOptionsModel;

    public override int GetHashCode() => 0;
  }

  public class ExtractMethodParameterListModel : IPrintable
  {
    public static ExtractMethodParameterListModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractMethodParameterListModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractMethodParameterListModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractMethodParameterListModel ()");

    public override bool Equals(object obj) => obj is ExtractMethodParameterListModel;

    public override int GetHashCode() => 0;
  }

  public class ExtractMethodParameterModel : IPrintable
  {
    public static ExtractMethodParameterModel Read(SerializationCtx ctx, UnsafeReader reader) => new ExtractMethodParameterModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExtractMethodParameterModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExtractMethodParameterModel ()");

    public override bool Equals(object obj) => obj is ExtractMethodParameterModel;

    public override int GetHashCode() => 0;
  }

  public class FeelLucky : IPrintable
  {
    public static FeelLucky Read(SerializationCtx ctx, UnsafeReader reader) => new FeelLucky();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, FeelLucky value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("FeelLucky ()");

    public override bool Equals(object obj) => obj is FeelLucky;

    public override int GetHashCode() => 0;
  }

  /// <summary>The inline method page: whether all usages are inlined and whether the declaration is removed (the names of its view's check boxes).</summary>
  public class InlineMethodPageModel : RdBindableBase, IAutomation
  {
    private readonly RdProperty<bool> _InlineAllUsages;
    private readonly RdProperty<bool> _RemoveDeclaration;

    public IRdProperty<bool> InlineAllUsages => _InlineAllUsages;
    public IRdProperty<bool> RemoveDeclaration => _RemoveDeclaration;

    private InlineMethodPageModel(RdProperty<bool> inlineAllUsages, RdProperty<bool> removeDeclaration)
    {
      _InlineAllUsages = inlineAllUsages;
      _RemoveDeclaration = removeDeclaration;
    }

    public InlineMethodPageModel() : this(NewBool(), NewBool())
    {
    }

    protected override void Init(Lifetime lifetime)
    {
      _InlineAllUsages.BindEx(lifetime, this, "inlineAllUsages");
      _RemoveDeclaration.BindEx(lifetime, this, "removeDeclaration");
    }

    public override void Identify(IIdentities ids)
    {
      _InlineAllUsages.IdentifyEx(ids);
      _RemoveDeclaration.IdentifyEx(ids);
    }

    private static RdProperty<bool> NewBool() => new RdProperty<bool>(Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<bool> ReadBool(SerializationCtx ctx, UnsafeReader reader) => RdProperty<bool>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);

    public static InlineMethodPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new InlineMethodPageModel(ReadBool(ctx, reader), ReadBool(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, InlineMethodPageModel value)
    {
      RdProperty<bool>.Write(ctx, writer, value._InlineAllUsages);
      RdProperty<bool>.Write(ctx, writer, value._RemoveDeclaration);
    }
  }

  public class InlineParameterInvocationsModel : IPrintable
  {
    public static InlineParameterInvocationsModel Read(SerializationCtx ctx, UnsafeReader reader) => new InlineParameterInvocationsModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, InlineParameterInvocationsModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("InlineParameterInvocationsModel ()");

    public override bool Equals(object obj) => obj is InlineParameterInvocationsModel;

    public override int GetHashCode() => 0;
  }

  public class InlineParameterNewParameterList : IPrintable
  {
    public static InlineParameterNewParameterList Read(SerializationCtx ctx, UnsafeReader reader) => new InlineParameterNewParameterList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, InlineParameterNewParameterList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("InlineParameterNewParameterList ()");

    public override bool Equals(object obj) => obj is InlineParameterNewParameterList;

    public override int GetHashCode() => 0;
  }

  public class InlineParameterParameterModel : IPrintable
  {
    public static InlineParameterParameterModel Read(SerializationCtx ctx, UnsafeReader reader) => new InlineParameterParameterModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, InlineParameterParameterModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("InlineParameterParameterModel ()");

    public override bool Equals(object obj) => obj is InlineParameterParameterModel;

    public override int GetHashCode() => 0;
  }

  public class InlineParameterRdModel : IPrintable
  {
    public static InlineParameterRdModel Read(SerializationCtx ctx, UnsafeReader reader) => new InlineParameterRdModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, InlineParameterRdModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("InlineParameterRdModel ()");

    public override bool Equals(object obj) => obj is InlineParameterRdModel;

    public override int GetHashCode() => 0;
  }

  public class IntroduceFieldModel : IPrintable
  {
    public static IntroduceFieldModel Read(SerializationCtx ctx, UnsafeReader reader) => new IntroduceFieldModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IntroduceFieldModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IntroduceFieldModel ()");

    public override bool Equals(object obj) => obj is IntroduceFieldModel;

    public override int GetHashCode() => 0;
  }

  public class IntroduceFieldModelSuggestions : IPrintable
  {
    public static IntroduceFieldModelSuggestions Read(SerializationCtx ctx, UnsafeReader reader) => new IntroduceFieldModelSuggestions();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IntroduceFieldModelSuggestions value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IntroduceFieldModelSuggestions ()");

    public override bool Equals(object obj) => obj is IntroduceFieldModelSuggestions;

    public override int GetHashCode() => 0;
  }

  public class IntroduceParameterElementModel : IPrintable
  {
    public static IntroduceParameterElementModel Read(SerializationCtx ctx, UnsafeReader reader) => new IntroduceParameterElementModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IntroduceParameterElementModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IntroduceParameterElementModel ()");

    public override bool Equals(object obj) => obj is IntroduceParameterElementModel;

    public override int GetHashCode() => 0;
  }

  public class IntroduceParameterModel : IPrintable
  {
    public static IntroduceParameterModel Read(SerializationCtx ctx, UnsafeReader reader) => new IntroduceParameterModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IntroduceParameterModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IntroduceParameterModel ()");

    public override bool Equals(object obj) => obj is IntroduceParameterModel;

    public override int GetHashCode() => 0;
  }

  public class LinkInfo : IPrintable
  {
    public static LinkInfo Read(SerializationCtx ctx, UnsafeReader reader) => new LinkInfo();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, LinkInfo value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("LinkInfo ()");

    public override bool Equals(object obj) => obj is LinkInfo;

    public override int GetHashCode() => 0;
  }

  public class MakeStaticModel : IPrintable
  {
    public static MakeStaticModel Read(SerializationCtx ctx, UnsafeReader reader) => new MakeStaticModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MakeStaticModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MakeStaticModel ()");

    public override bool Equals(object obj) => obj is MakeStaticModel;

    public override int GetHashCode() => 0;
  }

  public class MakeStaticModelParamModel : IPrintable
  {
    public static MakeStaticModelParamModel Read(SerializationCtx ctx, UnsafeReader reader) => new MakeStaticModelParamModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MakeStaticModelParamModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MakeStaticModelParamModel ()");

    public override bool Equals(object obj) => obj is MakeStaticModelParamModel;

    public override int GetHashCode() => 0;
  }

  public class MessageBoxOK : IPrintable
  {
    public static MessageBoxOK Read(SerializationCtx ctx, UnsafeReader reader) => new MessageBoxOK();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MessageBoxOK value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MessageBoxOK ()");

    public override bool Equals(object obj) => obj is MessageBoxOK;

    public override int GetHashCode() => 0;
  }

  public class MethodToPropertyModel : IPrintable
  {
    public static MethodToPropertyModel Read(SerializationCtx ctx, UnsafeReader reader) => new MethodToPropertyModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MethodToPropertyModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MethodToPropertyModel ()");

    public override bool Equals(object obj) => obj is MethodToPropertyModel;

    public override int GetHashCode() => 0;
  }

  public class MoveConflictModel : IPrintable
  {
    public static MoveConflictModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveConflictModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveConflictModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveConflictModel ()");

    public override bool Equals(object obj) => obj is MoveConflictModel;

    public override int GetHashCode() => 0;
  }

  public class MoveFileRemoveEmptyFileModel : IPrintable
  {
    public static MoveFileRemoveEmptyFileModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveFileRemoveEmptyFileModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveFileRemoveEmptyFileModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveFileRemoveEmptyFileModel ()");

    public override bool Equals(object obj) => obj is MoveFileRemoveEmptyFileModel;

    public override int GetHashCode() => 0;
  }

  public class MoveIntoMatchingFilesModel : IPrintable, IAutomation
  {
    public static MoveIntoMatchingFilesModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveIntoMatchingFilesModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveIntoMatchingFilesModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveIntoMatchingFilesModel ()");

    public override bool Equals(object obj) => obj is MoveIntoMatchingFilesModel;

    public override int GetHashCode() => 0;
  }

  public class MoveStaticMemberMemberModel : IPrintable
  {
    public static MoveStaticMemberMemberModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveStaticMemberMemberModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveStaticMemberMemberModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveStaticMemberMemberModel ()");

    public override bool Equals(object obj) => obj is MoveStaticMemberMemberModel;

    public override int GetHashCode() => 0;
  }

  public class MoveStaticMemberModel : IPrintable
  {
    public static MoveStaticMemberModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveStaticMemberModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveStaticMemberModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveStaticMemberModel ()");

    public override bool Equals(object obj) => obj is MoveStaticMemberModel;

    public override int GetHashCode() => 0;
  }

  /// <summary>The move to folder page: the target folder's name and the result of its check, the options (fix namespaces and
  /// visibility, search in related files, one file a type or the hierarchy kept), whether a folder may be made and the
  /// request to make it, and the result of the check of the types chosen in its tree (the names of its view's controls).</summary>
  public class MoveToFolderModel : RdBindableBase
  {
    private readonly RdProperty<string> _FolderName;
    private readonly RdProperty<bool> _FixNamespaces;
    private readonly RdProperty<bool> _FixVisibility;
    private readonly RdProperty<bool> _SearchInRelatedFiles;
    private readonly RdProperty<bool> _MoveToSeparateFiles;
    private readonly RdProperty<bool> _CreateEnabled;
    private readonly RdVoidSignal _CreateClicked;
    private readonly RdProperty<string> _TextfieldValidationResult;
    private readonly RdProperty<string> _TreeValidationResult;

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

    public MoveToFolderModel(bool fixNamespacesVisible, bool searchInRelatedFilesVisible) : this(fixNamespacesVisible, searchInRelatedFilesVisible,
      NewString(), NewBool(), NewBool(), NewBool(), NewBool(), NewBool(), new RdVoidSignal(), NewString(), NewString())
    {
    }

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

    private static RdProperty<bool> NewBool() => new RdProperty<bool>(Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<string> NewString() => new RdProperty<string>(Serializers.ReadString, Serializers.WriteString);

    private static RdProperty<bool> ReadBool(SerializationCtx ctx, UnsafeReader reader) => RdProperty<bool>.Read(ctx, reader, Serializers.ReadBool, Serializers.WriteBool);

    private static RdProperty<string> ReadString(SerializationCtx ctx, UnsafeReader reader) => RdProperty<string>.Read(ctx, reader, Serializers.ReadString, Serializers.WriteString);

    public static MoveToFolderModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveToFolderModel(reader.ReadBoolean(), reader.ReadBoolean(),
      ReadString(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader), ReadBool(ctx, reader),
      RdVoidSignal.Read(ctx, reader), ReadString(ctx, reader), ReadString(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveToFolderModel value)
    {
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

  public class MoveToFolderTreeElement : IPrintable
  {
    public static MoveToFolderTreeElement Read(SerializationCtx ctx, UnsafeReader reader) => new MoveToFolderTreeElement();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveToFolderTreeElement value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveToFolderTreeElement ()");

    public override bool Equals(object obj) => obj is MoveToFolderTreeElement;

    public override int GetHashCode() => 0;
  }

  public class MoveToNamespaceModel : IPrintable
  {
    public static MoveToNamespaceModel Read(SerializationCtx ctx, UnsafeReader reader) => new MoveToNamespaceModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MoveToNamespaceModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MoveToNamespaceModel ()");

    public override bool Equals(object obj) => obj is MoveToNamespaceModel;

    public override int GetHashCode() => 0;
  }

  public class PropertyToMethodModel : IPrintable
  {
    public static PropertyToMethodModel Read(SerializationCtx ctx, UnsafeReader reader) => new PropertyToMethodModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PropertyToMethodModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PropertyToMethodModel ()");

    public override bool Equals(object obj) => obj is PropertyToMethodModel;

    public override int GetHashCode() => 0;
  }

  public class PullToolSessionNode : IPrintable
  {
    public static PullToolSessionNode Read(SerializationCtx ctx, UnsafeReader reader) => new PullToolSessionNode();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PullToolSessionNode value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PullToolSessionNode ()");

    public override bool Equals(object obj) => obj is PullToolSessionNode;

    public override int GetHashCode() => 0;
  }

  public class PullToolSessionNodeChildren : IPrintable
  {
    public static PullToolSessionNodeChildren Read(SerializationCtx ctx, UnsafeReader reader) => new PullToolSessionNodeChildren();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PullToolSessionNodeChildren value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PullToolSessionNodeChildren ()");

    public override bool Equals(object obj) => obj is PullToolSessionNodeChildren;

    public override int GetHashCode() => 0;
  }

  public class PullUpMembersModel : IPrintable
  {
    public static PullUpMembersModel Read(SerializationCtx ctx, UnsafeReader reader) => new PullUpMembersModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PullUpMembersModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PullUpMembersModel ()");

    public override bool Equals(object obj) => obj is PullUpMembersModel;

    public override int GetHashCode() => 0;
  }

  public class PullUpTreeElementModel : IPrintable
  {
    public static PullUpTreeElementModel Read(SerializationCtx ctx, UnsafeReader reader) => new PullUpTreeElementModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PullUpTreeElementModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PullUpTreeElementModel ()");

    public override bool Equals(object obj) => obj is PullUpTreeElementModel;

    public override int GetHashCode() => 0;
  }

  public class PushDownMembersModel : IPrintable
  {
    public static PushDownMembersModel Read(SerializationCtx ctx, UnsafeReader reader) => new PushDownMembersModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PushDownMembersModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PushDownMembersModel ()");

    public override bool Equals(object obj) => obj is PushDownMembersModel;

    public override int GetHashCode() => 0;
  }

  public class PushDownSingleMemberModel : IPrintable
  {
    public static PushDownSingleMemberModel Read(SerializationCtx ctx, UnsafeReader reader) => new PushDownSingleMemberModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PushDownSingleMemberModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("PushDownSingleMemberModel ()");

    public override bool Equals(object obj) => obj is PushDownSingleMemberModel;

    public override int GetHashCode() => 0;
  }

  public class RefactoringCompletionItem : IPrintable
  {
    public static RefactoringCompletionItem Read(SerializationCtx ctx, UnsafeReader reader) => new RefactoringCompletionItem();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RefactoringCompletionItem value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RefactoringCompletionItem ()");

    public override bool Equals(object obj) => obj is RefactoringCompletionItem;

    public override int GetHashCode() => 0;
  }

  public class RefactoringCompletionList : IPrintable
  {
    public static RefactoringCompletionList Read(SerializationCtx ctx, UnsafeReader reader) => new RefactoringCompletionList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RefactoringCompletionList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RefactoringCompletionList ()");

    public override bool Equals(object obj) => obj is RefactoringCompletionList;

    public override int GetHashCode() => 0;
  }

  public class RelatedElementsPageModel : IPrintable
  {
    public static RelatedElementsPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new RelatedElementsPageModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RelatedElementsPageModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RelatedElementsPageModel ()");

    public override bool Equals(object obj) => obj is RelatedElementsPageModel;

    public override int GetHashCode() => 0;
  }

  public class RelatedElementsPageModelNode : IPrintable
  {
    public static RelatedElementsPageModelNode Read(SerializationCtx ctx, UnsafeReader reader) => new RelatedElementsPageModelNode();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RelatedElementsPageModelNode value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RelatedElementsPageModelNode ()");

    public override bool Equals(object obj) => obj is RelatedElementsPageModelNode;

    public override int GetHashCode() => 0;
  }

  public class RenameInitialPage : IPrintable
  {
    public static RenameInitialPage Read(SerializationCtx ctx, UnsafeReader reader) => new RenameInitialPage();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RenameInitialPage value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RenameInitialPage ()");

    public override bool Equals(object obj) => obj is RenameInitialPage;

    public override int GetHashCode() => 0;
  }

  public class RenameOverloadsPage : IPrintable
  {
    public static RenameOverloadsPage Read(SerializationCtx ctx, UnsafeReader reader) => new RenameOverloadsPage();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RenameOverloadsPage value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RenameOverloadsPage ()");

    public override bool Equals(object obj) => obj is RenameOverloadsPage;

    public override int GetHashCode() => 0;
  }

  /// <summary>The safe delete page that asks whether the files left empty are deleted (the name of its view's check box).</summary>
  public class SafeDeleteDeleteFilesModel : RdBindableBase, IAutomation
  {
    private readonly RdProperty<bool> _DeleteFiles;

    public IRdProperty<bool> DeleteFiles => _DeleteFiles;

    private SafeDeleteDeleteFilesModel(RdProperty<bool> deleteFiles)
    {
      _DeleteFiles = deleteFiles;
    }

    public SafeDeleteDeleteFilesModel() : this(NewBool())
    {
    }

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

    public static SafeDeleteDeleteFilesModel Read(SerializationCtx ctx, UnsafeReader reader) => new SafeDeleteDeleteFilesModel(ReadBool(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteDeleteFilesModel value)
    {
      RdProperty<bool>.Write(ctx, writer, value._DeleteFiles);
    }
  }

  /// <summary>The safe delete page that asks whether a type's inheritors are deleted too (the name of its view's choice).</summary>
  public class SafeDeleteInheritorsPageModel : RdBindableBase, IAutomation
  {
    private readonly RdProperty<bool> _DeleteInheritors;

    public IRdProperty<bool> DeleteInheritors => _DeleteInheritors;

    private SafeDeleteInheritorsPageModel(RdProperty<bool> deleteInheritors)
    {
      _DeleteInheritors = deleteInheritors;
    }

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

    public string BaseName {get; private set;}

    public bool EnableInheritor {get; private set;}

    public IRdProperty<SafeDeleteOverridableMemberEnum> ReplaceType => _ReplaceType;

    private SafeDeleteOverridableMemberModel(string baseName, bool enableInheritor, RdProperty<SafeDeleteOverridableMemberEnum> replaceType)
    {
      BaseName = baseName;
      EnableInheritor = enableInheritor;
      _ReplaceType = replaceType;
    }

    public SafeDeleteOverridableMemberModel(string baseName, bool enableInheritor) : this(baseName, enableInheritor, new RdProperty<SafeDeleteOverridableMemberEnum>(Serializers.ReadEnum<SafeDeleteOverridableMemberEnum>, Serializers.WriteEnum))
    {
    }

    protected override void Init(Lifetime lifetime) => _ReplaceType.BindEx(lifetime, this, "replaceType");

    public override void Identify(IIdentities ids) => _ReplaceType.IdentifyEx(ids);

    public static SafeDeleteOverridableMemberModel Read(SerializationCtx ctx, UnsafeReader reader) =>
      new SafeDeleteOverridableMemberModel(reader.ReadString(), reader.ReadBoolean(), RdProperty<SafeDeleteOverridableMemberEnum>.Read(ctx, reader, Serializers.ReadEnum<SafeDeleteOverridableMemberEnum>, Serializers.WriteEnum));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteOverridableMemberModel value)
    {
      writer.Write(value.BaseName);
      writer.Write(value.EnableInheritor);
      RdProperty<SafeDeleteOverridableMemberEnum>.Write(ctx, writer, value._ReplaceType);
    }
  }

  public class SafeDeleteReferenceUsagesModel : IPrintable
  {
    public static SafeDeleteReferenceUsagesModel Read(SerializationCtx ctx, UnsafeReader reader) => new SafeDeleteReferenceUsagesModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteReferenceUsagesModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("SafeDeleteReferenceUsagesModel ()");

    public override bool Equals(object obj) => obj is SafeDeleteReferenceUsagesModel;

    public override int GetHashCode() => 0;
  }

  /// <summary>The safe delete page of a type's usages: what replaces them, with the names of the base and derived types that may (empty: none).</summary>
  public class SafeDeleteReplaceTypeUsagesModel : RdBindableBase
  {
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

    public SafeDeleteReplaceTypeUsagesModel(string baseName, string inheritorName) : this(baseName, inheritorName, new RdProperty<SafeDeleteReplaceTypeUsagesEnum>(Serializers.ReadEnum<SafeDeleteReplaceTypeUsagesEnum>, Serializers.WriteEnum))
    {
    }

    protected override void Init(Lifetime lifetime) => _ReplaceType.BindEx(lifetime, this, "replaceType");

    public override void Identify(IIdentities ids) => _ReplaceType.IdentifyEx(ids);

    public static SafeDeleteReplaceTypeUsagesModel Read(SerializationCtx ctx, UnsafeReader reader) =>
      new SafeDeleteReplaceTypeUsagesModel(reader.ReadString(), reader.ReadString(), RdProperty<SafeDeleteReplaceTypeUsagesEnum>.Read(ctx, reader, Serializers.ReadEnum<SafeDeleteReplaceTypeUsagesEnum>, Serializers.WriteEnum));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SafeDeleteReplaceTypeUsagesModel value)
    {
      writer.Write(value.BaseName);
      writer.Write(value.InheritorName);
      RdProperty<SafeDeleteReplaceTypeUsagesEnum>.Write(ctx, writer, value._ReplaceType);
    }
  }

  public class SelectTypePartModel : IPrintable
  {
    public static SelectTypePartModel Read(SerializationCtx ctx, UnsafeReader reader) => new SelectTypePartModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SelectTypePartModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("SelectTypePartModel ()");

    public override bool Equals(object obj) => obj is SelectTypePartModel;

    public override int GetHashCode() => 0;
  }

  public class TextOccurrencesPageModel : IPrintable
  {
    public static TextOccurrencesPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new TextOccurrencesPageModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TextOccurrencesPageModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("TextOccurrencesPageModel ()");

    public override bool Equals(object obj) => obj is TextOccurrencesPageModel;

    public override int GetHashCode() => 0;
  }

  public class TypeSuggestionsElementModel : IPrintable
  {
    public static TypeSuggestionsElementModel Read(SerializationCtx ctx, UnsafeReader reader) => new TypeSuggestionsElementModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TypeSuggestionsElementModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("TypeSuggestionsElementModel ()");

    public override bool Equals(object obj) => obj is TypeSuggestionsElementModel;

    public override int GetHashCode() => 0;
  }

  public class TypeSuggestionsModel : IPrintable
  {
    public static TypeSuggestionsModel Read(SerializationCtx ctx, UnsafeReader reader) => new TypeSuggestionsModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TypeSuggestionsModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("TypeSuggestionsModel ()");

    public override bool Equals(object obj) => obj is TypeSuggestionsModel;

    public override int GetHashCode() => 0;
  }

  public class UseBaseTypeModel : IPrintable
  {
    public static UseBaseTypeModel Read(SerializationCtx ctx, UnsafeReader reader) => new UseBaseTypeModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, UseBaseTypeModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("UseBaseTypeModel ()");

    public override bool Equals(object obj) => obj is UseBaseTypeModel;

    public override int GetHashCode() => 0;
  }

  public class WizardForm : IPrintable
  {
    public static WizardForm Read(SerializationCtx ctx, UnsafeReader reader) => new WizardForm();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, WizardForm value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("WizardForm ()");

    public override bool Equals(object obj) => obj is WizardForm;

    public override int GetHashCode() => 0;
  }
}
