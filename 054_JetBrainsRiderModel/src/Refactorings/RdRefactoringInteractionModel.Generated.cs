/*
 * Root model for refactoring interaction over an Rd protocol, with three children: a
 * RefactoringInteraction property that may hold null, a map from int keys to PullToolSessionModel
 * values, and a signal with no payload. The constructor taking a lifetime and protocol builds the
 * three children with fixed static ids and registers serializers for the refactoring model types
 * on the protocol. It then binds the model under its class name for that lifetime. The other
 * public constructor only checks and stores children handed to it. Init and Identify walk the
 * three children in one fixed order, and Print renders them as text.
 */
namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// Marked for the application's component container. Of the two public constructors, only the one
  /// taking a lifetime and protocol registers serializers and binds the model.
  /// </summary>
  [JetBrains.Application.ShellComponent]
  public class RefactoringInteractionModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    #pragma warning disable 1591
    
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.Refactorings.RefactoringInteraction> _CurrentRefactoring;

    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.Refactorings.PullToolSessionModel> _PullToolSessions;

    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdVoidSignal _TerminatePullToolSessions;
    #pragma warning restore 1591
    
    /// <summary>
    /// Exposed as IRdProperty, so callers can both read and set the current refactoring through it.
    /// </summary>
    [JetBrains.Annotations.NotNull]    public JetBrains.Platform.RdFramework.Util.IRdProperty<JetBrains.Rider.Model.Refactorings.RefactoringInteraction> CurrentRefactoring {get {return _CurrentRefactoring;}}

    /// <summary>
    /// Callers see the map through the viewable map interface rather than the Rd map type that
    /// backs it.
    /// </summary>
    [JetBrains.Annotations.NotNull]    public JetBrains.Platform.RdFramework.Util.IViewableMap<System.Int32, JetBrains.Rider.Model.Refactorings.PullToolSessionModel> PullToolSessions {get {return _PullToolSessions;}}

    /// <summary>
    /// Exposed only as IVoidSink, so through this property code can fire the signal but not
    /// subscribe to it.
    /// </summary>
    [JetBrains.Annotations.NotNull]    public JetBrains.Platform.RdFramework.Util.IVoidSink TerminatePullToolSessions {get {return _TerminatePullToolSessions;}}
    
    /// <summary>
    /// Checks the three children for null and stores them, nothing more. It registers no
    /// serializers and does not bind, so a model built only through this constructor is not
    /// attached to any protocol.
    /// </summary>
    public RefactoringInteractionModel([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.Refactorings.RefactoringInteraction> currentRefactoring, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.Refactorings.PullToolSessionModel> pullToolSessions, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdVoidSignal terminatePullToolSessions)
    {
      if (currentRefactoring == null) throw new System.ArgumentNullException("currentRefactoring");
      if (pullToolSessions == null) throw new System.ArgumentNullException("pullToolSessions");
      if (terminatePullToolSessions == null) throw new System.ArgumentNullException("terminatePullToolSessions");
      _CurrentRefactoring = currentRefactoring;
      _PullToolSessions = pullToolSessions;
      _TerminatePullToolSessions = terminatePullToolSessions;
    }
    
    
    
    /// <summary>
    /// Adds a Read and Write pair, or an enum registration, for each refactoring model type to the
    /// given serializers. Polymorphic reads such as AbstractPage.Read can then find a concrete type
    /// from what arrives on the wire. Called once from the protocol constructor, before Bind.
    /// </summary>
    private void Register(JetBrains.Platform.RdFramework.ISerializers serializers)
    {
      serializers.Register<JetBrains.Rider.Model.Refactorings.MessageBoxOK>(JetBrains.Rider.Model.Refactorings.MessageBoxOK.Read, JetBrains.Rider.Model.Refactorings.MessageBoxOK.Write);
      // Enums take no delegates here; RegisterEnum works from the enum type alone.
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.CheckboxState>();
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.ValidationStates>();
      // ValidationResult is the payload of each page's validation signal. Pages also pass its Read
      // and Write straight to their signals, as AdjustNamespacesModel does.
      serializers.Register<JetBrains.Rider.Model.Refactorings.ValidationResult>(JetBrains.Rider.Model.Refactorings.ValidationResult.Read, JetBrains.Rider.Model.Refactorings.ValidationResult.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.RefactoringCompletionItem>(JetBrains.Rider.Model.Refactorings.RefactoringCompletionItem.Read, JetBrains.Rider.Model.Refactorings.RefactoringCompletionItem.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.RefactoringCompletionList>(JetBrains.Rider.Model.Refactorings.RefactoringCompletionList.Read, JetBrains.Rider.Model.Refactorings.RefactoringCompletionList.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.TextWithIconModel>(JetBrains.Rider.Model.Refactorings.TextWithIconModel.Read, JetBrains.Rider.Model.Refactorings.TextWithIconModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ConflictTextFragment>(JetBrains.Rider.Model.Refactorings.ConflictTextFragment.Read, JetBrains.Rider.Model.Refactorings.ConflictTextFragment.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.Conflict>(JetBrains.Rider.Model.Refactorings.Conflict.Read, JetBrains.Rider.Model.Refactorings.Conflict.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ConflictList>(JetBrains.Rider.Model.Refactorings.ConflictList.Read, JetBrains.Rider.Model.Refactorings.ConflictList.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.LinkInfo>(JetBrains.Rider.Model.Refactorings.LinkInfo.Read, JetBrains.Rider.Model.Refactorings.LinkInfo.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ConflictsPageModel>(JetBrains.Rider.Model.Refactorings.ConflictsPageModel.Read, JetBrains.Rider.Model.Refactorings.ConflictsPageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveConflictModel>(JetBrains.Rider.Model.Refactorings.MoveConflictModel.Read, JetBrains.Rider.Model.Refactorings.MoveConflictModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ConflictsMovePageModel>(JetBrains.Rider.Model.Refactorings.ConflictsMovePageModel.Read, JetBrains.Rider.Model.Refactorings.ConflictsMovePageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.DerivedRenameElement>(JetBrains.Rider.Model.Refactorings.DerivedRenameElement.Read, JetBrains.Rider.Model.Refactorings.DerivedRenameElement.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.DerivedRenameChange>(JetBrains.Rider.Model.Refactorings.DerivedRenameChange.Read, JetBrains.Rider.Model.Refactorings.DerivedRenameChange.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.DerivedRenamePageModel>(JetBrains.Rider.Model.Refactorings.DerivedRenamePageModel.Read, JetBrains.Rider.Model.Refactorings.DerivedRenamePageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.TextOccurrencesPageModel>(JetBrains.Rider.Model.Refactorings.TextOccurrencesPageModel.Read, JetBrains.Rider.Model.Refactorings.TextOccurrencesPageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.RelatedElementsPageModelNode>(JetBrains.Rider.Model.Refactorings.RelatedElementsPageModelNode.Read, JetBrains.Rider.Model.Refactorings.RelatedElementsPageModelNode.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.RelatedElementsPageModel>(JetBrains.Rider.Model.Refactorings.RelatedElementsPageModel.Read, JetBrains.Rider.Model.Refactorings.RelatedElementsPageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.WizardForm>(JetBrains.Rider.Model.Refactorings.WizardForm.Read, JetBrains.Rider.Model.Refactorings.WizardForm.Write);
      // RefactoringInteraction is also the value type of the current refactoring property. The
      // nullable delegates at the end of the class wrap this same Read and Write.
      serializers.Register<JetBrains.Rider.Model.Refactorings.RefactoringInteraction>(JetBrains.Rider.Model.Refactorings.RefactoringInteraction.Read, JetBrains.Rider.Model.Refactorings.RefactoringInteraction.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.RenameInitialPage>(JetBrains.Rider.Model.Refactorings.RenameInitialPage.Read, JetBrains.Rider.Model.Refactorings.RenameInitialPage.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.RenameOverloadsPage>(JetBrains.Rider.Model.Refactorings.RenameOverloadsPage.Read, JetBrains.Rider.Model.Refactorings.RenameOverloadsPage.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.BulkRenameModel>(JetBrains.Rider.Model.Refactorings.BulkRenameModel.Read, JetBrains.Rider.Model.Refactorings.BulkRenameModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.InlineMethodPageModel>(JetBrains.Rider.Model.Refactorings.InlineMethodPageModel.Read, JetBrains.Rider.Model.Refactorings.InlineMethodPageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.InlineParameterInvocationsModel>(JetBrains.Rider.Model.Refactorings.InlineParameterInvocationsModel.Read, JetBrains.Rider.Model.Refactorings.InlineParameterInvocationsModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.InlineParameterParameterModel>(JetBrains.Rider.Model.Refactorings.InlineParameterParameterModel.Read, JetBrains.Rider.Model.Refactorings.InlineParameterParameterModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.InlineParameterNewParameterList>(JetBrains.Rider.Model.Refactorings.InlineParameterNewParameterList.Read, JetBrains.Rider.Model.Refactorings.InlineParameterNewParameterList.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.InlineParameterRdModel>(JetBrains.Rider.Model.Refactorings.InlineParameterRdModel.Read, JetBrains.Rider.Model.Refactorings.InlineParameterRdModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.SafeDeleteInheritorsPageModel>(JetBrains.Rider.Model.Refactorings.SafeDeleteInheritorsPageModel.Read, JetBrains.Rider.Model.Refactorings.SafeDeleteInheritorsPageModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.SafeDeleteDeleteFilesModel>(JetBrains.Rider.Model.Refactorings.SafeDeleteDeleteFilesModel.Read, JetBrains.Rider.Model.Refactorings.SafeDeleteDeleteFilesModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.SafeDeleteReplaceTypeUsagesEnum>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.SafeDeleteReplaceTypeUsagesModel>(JetBrains.Rider.Model.Refactorings.SafeDeleteReplaceTypeUsagesModel.Read, JetBrains.Rider.Model.Refactorings.SafeDeleteReplaceTypeUsagesModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.SafeDeleteOverridableMemberEnum>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.SafeDeleteOverridableMemberModel>(JetBrains.Rider.Model.Refactorings.SafeDeleteOverridableMemberModel.Read, JetBrains.Rider.Model.Refactorings.SafeDeleteOverridableMemberModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.SafeDeleteReferenceUsagesModel>(JetBrains.Rider.Model.Refactorings.SafeDeleteReferenceUsagesModel.Read, JetBrains.Rider.Model.Refactorings.SafeDeleteReferenceUsagesModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.IntroduceFieldVisibility>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.IntroduceFieldModelSuggestions>(JetBrains.Rider.Model.Refactorings.IntroduceFieldModelSuggestions.Read, JetBrains.Rider.Model.Refactorings.IntroduceFieldModelSuggestions.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.IntroduceFieldTypeEnum>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.IntroduceFieldModel>(JetBrains.Rider.Model.Refactorings.IntroduceFieldModel.Read, JetBrains.Rider.Model.Refactorings.IntroduceFieldModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.IntroduceParameterElementModel>(JetBrains.Rider.Model.Refactorings.IntroduceParameterElementModel.Read, JetBrains.Rider.Model.Refactorings.IntroduceParameterElementModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.IntroduceParameterModel>(JetBrains.Rider.Model.Refactorings.IntroduceParameterModel.Read, JetBrains.Rider.Model.Refactorings.IntroduceParameterModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.EncapsulateFieldModel>(JetBrains.Rider.Model.Refactorings.EncapsulateFieldModel.Read, JetBrains.Rider.Model.Refactorings.EncapsulateFieldModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractInterfaceSingleMemberModel>(JetBrains.Rider.Model.Refactorings.ExtractInterfaceSingleMemberModel.Read, JetBrains.Rider.Model.Refactorings.ExtractInterfaceSingleMemberModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractInterfaceMemberModel>(JetBrains.Rider.Model.Refactorings.ExtractInterfaceMemberModel.Read, JetBrains.Rider.Model.Refactorings.ExtractInterfaceMemberModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractInterfaceSuperclassModel>(JetBrains.Rider.Model.Refactorings.ExtractInterfaceSuperclassModel.Read, JetBrains.Rider.Model.Refactorings.ExtractInterfaceSuperclassModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PullUpTreeElementModel>(JetBrains.Rider.Model.Refactorings.PullUpTreeElementModel.Read, JetBrains.Rider.Model.Refactorings.PullUpTreeElementModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PullUpMembersModel>(JetBrains.Rider.Model.Refactorings.PullUpMembersModel.Read, JetBrains.Rider.Model.Refactorings.PullUpMembersModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PushDownSingleMemberModel>(JetBrains.Rider.Model.Refactorings.PushDownSingleMemberModel.Read, JetBrains.Rider.Model.Refactorings.PushDownSingleMemberModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PushDownMembersModel>(JetBrains.Rider.Model.Refactorings.PushDownMembersModel.Read, JetBrains.Rider.Model.Refactorings.PushDownMembersModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.SelectTypePartModel>(JetBrains.Rider.Model.Refactorings.SelectTypePartModel.Read, JetBrains.Rider.Model.Refactorings.SelectTypePartModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.UseBaseTypeModel>(JetBrains.Rider.Model.Refactorings.UseBaseTypeModel.Read, JetBrains.Rider.Model.Refactorings.UseBaseTypeModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PropertyToMethodModel>(JetBrains.Rider.Model.Refactorings.PropertyToMethodModel.Read, JetBrains.Rider.Model.Refactorings.PropertyToMethodModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MethodToPropertyModel>(JetBrains.Rider.Model.Refactorings.MethodToPropertyModel.Read, JetBrains.Rider.Model.Refactorings.MethodToPropertyModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.AnonymousToDeclaredTypeModel>(JetBrains.Rider.Model.Refactorings.AnonymousToDeclaredTypeModel.Read, JetBrains.Rider.Model.Refactorings.AnonymousToDeclaredTypeModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveToNamespaceModel>(JetBrains.Rider.Model.Refactorings.MoveToNamespaceModel.Read, JetBrains.Rider.Model.Refactorings.MoveToNamespaceModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveToFolderTreeElement>(JetBrains.Rider.Model.Refactorings.MoveToFolderTreeElement.Read, JetBrains.Rider.Model.Refactorings.MoveToFolderTreeElement.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveToFolderModel>(JetBrains.Rider.Model.Refactorings.MoveToFolderModel.Read, JetBrains.Rider.Model.Refactorings.MoveToFolderModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveFileRemoveEmptyFileModel>(JetBrains.Rider.Model.Refactorings.MoveFileRemoveEmptyFileModel.Read, JetBrains.Rider.Model.Refactorings.MoveFileRemoveEmptyFileModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.MoveStaticMemberVisibility>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveStaticMemberMemberModel>(JetBrains.Rider.Model.Refactorings.MoveStaticMemberMemberModel.Read, JetBrains.Rider.Model.Refactorings.MoveStaticMemberMemberModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveStaticMemberModel>(JetBrains.Rider.Model.Refactorings.MoveStaticMemberModel.Read, JetBrains.Rider.Model.Refactorings.MoveStaticMemberModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.CopyTypeModel>(JetBrains.Rider.Model.Refactorings.CopyTypeModel.Read, JetBrains.Rider.Model.Refactorings.CopyTypeModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MakeStaticModelParamModel>(JetBrains.Rider.Model.Refactorings.MakeStaticModelParamModel.Read, JetBrains.Rider.Model.Refactorings.MakeStaticModelParamModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.MakeStaticOption>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.MakeStaticModel>(JetBrains.Rider.Model.Refactorings.MakeStaticModel.Read, JetBrains.Rider.Model.Refactorings.MakeStaticModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.ChangeSignatureState>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.ChangeSignatureItem>(JetBrains.Rider.Model.Refactorings.ChangeSignatureItem.Read, JetBrains.Rider.Model.Refactorings.ChangeSignatureItem.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ChangeSignatureArrows>(JetBrains.Rider.Model.Refactorings.ChangeSignatureArrows.Read, JetBrains.Rider.Model.Refactorings.ChangeSignatureArrows.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ApplyChangeSignatureModel>(JetBrains.Rider.Model.Refactorings.ApplyChangeSignatureModel.Read, JetBrains.Rider.Model.Refactorings.ApplyChangeSignatureModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.ChangeSignatureModifierModel>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.ChangeSignatureSingleParameterModel>(JetBrains.Rider.Model.Refactorings.ChangeSignatureSingleParameterModel.Read, JetBrains.Rider.Model.Refactorings.ChangeSignatureSingleParameterModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ChangeSignatureParametersModel>(JetBrains.Rider.Model.Refactorings.ChangeSignatureParametersModel.Read, JetBrains.Rider.Model.Refactorings.ChangeSignatureParametersModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ChangeSignatureRiderModel>(JetBrains.Rider.Model.Refactorings.ChangeSignatureRiderModel.Read, JetBrains.Rider.Model.Refactorings.ChangeSignatureRiderModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.TypeSuggestionsElementModel>(JetBrains.Rider.Model.Refactorings.TypeSuggestionsElementModel.Read, JetBrains.Rider.Model.Refactorings.TypeSuggestionsElementModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.TypeSuggestionsModel>(JetBrains.Rider.Model.Refactorings.TypeSuggestionsModel.Read, JetBrains.Rider.Model.Refactorings.TypeSuggestionsModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.DefaultParameterSelection>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.DefaultParameterValueModel>(JetBrains.Rider.Model.Refactorings.DefaultParameterValueModel.Read, JetBrains.Rider.Model.Refactorings.DefaultParameterValueModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.ExtractMethodKind>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractMethodKindModel>(JetBrains.Rider.Model.Refactorings.ExtractMethodKindModel.Read, JetBrains.Rider.Model.Refactorings.ExtractMethodKindModel.Write);
      serializers.RegisterEnum<JetBrains.Rider.Model.Refactorings.ExtractMethodVisibility>();
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractMethodParameterModel>(JetBrains.Rider.Model.Refactorings.ExtractMethodParameterModel.Read, JetBrains.Rider.Model.Refactorings.ExtractMethodParameterModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractMethodParameterListModel>(JetBrains.Rider.Model.Refactorings.ExtractMethodParameterListModel.Read, JetBrains.Rider.Model.Refactorings.ExtractMethodParameterListModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ExtractMethodOptionsModel>(JetBrains.Rider.Model.Refactorings.ExtractMethodOptionsModel.Read, JetBrains.Rider.Model.Refactorings.ExtractMethodOptionsModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.ConstructorToFactoryModel>(JetBrains.Rider.Model.Refactorings.ConstructorToFactoryModel.Read, JetBrains.Rider.Model.Refactorings.ConstructorToFactoryModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement>(JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement.Read, JetBrains.Rider.Model.Refactorings.AdjustNamespacesModelElement.Write);
      // This registration lets AdjustNamespacesModel be found when a page is read or written as an
      // AbstractPage. Its element type is registered on the line above.
      serializers.Register<JetBrains.Rider.Model.Refactorings.AdjustNamespacesModel>(JetBrains.Rider.Model.Refactorings.AdjustNamespacesModel.Read, JetBrains.Rider.Model.Refactorings.AdjustNamespacesModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.MoveIntoMatchingFilesModel>(JetBrains.Rider.Model.Refactorings.MoveIntoMatchingFilesModel.Read, JetBrains.Rider.Model.Refactorings.MoveIntoMatchingFilesModel.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.EmptyPage>(JetBrains.Rider.Model.Refactorings.EmptyPage.Read, JetBrains.Rider.Model.Refactorings.EmptyPage.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.FeelLucky>(JetBrains.Rider.Model.Refactorings.FeelLucky.Read, JetBrains.Rider.Model.Refactorings.FeelLucky.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PullToolSessionNodeChildren>(JetBrains.Rider.Model.Refactorings.PullToolSessionNodeChildren.Read, JetBrains.Rider.Model.Refactorings.PullToolSessionNodeChildren.Write);
      serializers.Register<JetBrains.Rider.Model.Refactorings.PullToolSessionNode>(JetBrains.Rider.Model.Refactorings.PullToolSessionNode.Read, JetBrains.Rider.Model.Refactorings.PullToolSessionNode.Write);
      // PullToolSessionModel is the map's value type. The constructor also passes its Read and
      // Write straight to the map, and its node types are registered on the two lines above.
      serializers.Register<JetBrains.Rider.Model.Refactorings.PullToolSessionModel>(JetBrains.Rider.Model.Refactorings.PullToolSessionModel.Read, JetBrains.Rider.Model.Refactorings.PullToolSessionModel.Write);
    }
    
    /// <summary>
    /// Each child is wrapped by Static with a fixed id of 1044, 1045 or 1046, so its address comes
    /// from that number rather than from Identify. Changing one changes how that child is
    /// addressed. The property uses the nullable RefactoringInteraction delegates, and the map uses
    /// the int and PullToolSessionModel ones.
    /// </summary>
    public RefactoringInteractionModel(JetBrains.Lifetimes.Lifetime lifetime, JetBrains.Platform.RdFramework.IProtocol protocol) : this(
      JetBrains.Platform.RdFramework.Base.RdReactiveEx.Static<JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.Refactorings.RefactoringInteraction>>(new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.Refactorings.RefactoringInteraction>(ReadRefactoringInteractionNullable, WriteRefactoringInteractionNullable), 1044), 
      JetBrains.Platform.RdFramework.Base.RdReactiveEx.Static<JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.Refactorings.PullToolSessionModel>>(new JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.Refactorings.PullToolSessionModel>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Rider.Model.Refactorings.PullToolSessionModel.Read, JetBrains.Rider.Model.Refactorings.PullToolSessionModel.Write), 1045), 
      JetBrains.Platform.RdFramework.Base.RdReactiveEx.Static<JetBrains.Platform.RdFramework.Impl.RdVoidSignal>(new JetBrains.Platform.RdFramework.Impl.RdVoidSignal(), 1046)
    )
    {
      // Registration comes before Bind, so the serializers are in place before any value can cross
      // the bound children.
      Register(protocol.Serializers);
      // GetType().Name names the root, so this class binds as RefactoringInteractionModel, while a
      // subclass would bind under its own name. The binding lasts for the given lifetime.
      Bind(lifetime, protocol, GetType().Name);
    }

    /// <summary>
    /// Runs as part of binding, attaching each child under this model with the given lifetime. The
    /// name strings label the children and are separate from their static ids.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_CurrentRefactoring, lifetime, this, "currentRefactoring");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_PullToolSessions, lifetime, this, "pullToolSessions");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_TerminatePullToolSessions, lifetime, this, "terminatePullToolSessions");
    }
    
    /// <summary>
    /// Visits the same three children in the same order as Init.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_CurrentRefactoring, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_PullToolSessions, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_TerminatePullToolSessions, ids);
    }
    
    public override string ToString()
    {
      // ToString reuses Print with a single-line printer, so both outputs list the same three
      // children.
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RefactoringInteractionModel (");
      // Lines printed inside the cookie are indented one level. The closing parenthesis below is
      // printed after the cookie is disposed.
      using (printer.IndentCookie())
      {
        printer.Print("currentRefactoring = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_CurrentRefactoring, printer); printer.Println();
        printer.Print("pullToolSessions = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_PullToolSessions, printer); printer.Println();
        printer.Print("terminatePullToolSessions = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_TerminatePullToolSessions, printer); printer.Println();
      }
      printer.Print(")");
    }
    #pragma warning disable 1591
    
    /// <summary>
    /// NullableClass wraps RefactoringInteraction.Read so that null can be read. These are static
    /// field initializers, so they are set before the this(...) call in the protocol constructor
    /// reads them.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.RefactoringInteraction> ReadRefactoringInteractionNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Refactorings.RefactoringInteraction>(JetBrains.Rider.Model.Refactorings.RefactoringInteraction.Read);
    /// <summary>
    /// The matching writer, so a null current refactoring is written in a form the nullable reader
    /// above accepts.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.RefactoringInteraction> WriteRefactoringInteractionNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Refactorings.RefactoringInteraction>(JetBrains.Rider.Model.Refactorings.RefactoringInteraction.Write);
    #pragma warning restore 1591
  }
}
