/*
 * Base type for refactoring pages shared over the Rd protocol. Each page has a title and a
 * description, both fixed at construction, plus a reactive boolean property and a signal of
 * ValidationResult values. Subclasses either create or deserialize the property and the signal,
 * then hand them to the protected constructor, which rejects nulls and stores them. A value typed
 * as AbstractPage is serialized through Polymorphic, so the wire format is that of its concrete
 * subclass.
 */
namespace JetBrains.Rider.Model.Refactorings
{
  public abstract class AbstractPage : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    #pragma warning disable 1591
    
    [JetBrains.Annotations.NotNull]
    protected readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _ContinueEnabled;

    [JetBrains.Annotations.NotNull]
    protected readonly JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult> _ValidationResult;
    #pragma warning restore 1591
    
    [JetBrains.Annotations.NotNull]    public string Title {get; private set;}

    [JetBrains.Annotations.NotNull]    public string Description {get; private set;}

    [JetBrains.Annotations.NotNull]    public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Boolean> ContinueEnabled {get {return _ContinueEnabled;}}

    /// <summary>
    /// Exposed as ISource rather than as the signal itself, so outside code can only subscribe.
    /// Firing a ValidationResult has to go through the protected field in a subclass.
    /// </summary>
    [JetBrains.Annotations.NotNull]    public JetBrains.Platform.RdFramework.Util.ISource<JetBrains.Rider.Model.Refactorings.ValidationResult> ValidationResult {get {return _ValidationResult;}}
    
    protected AbstractPage([JetBrains.Annotations.NotNull] string title, [JetBrains.Annotations.NotNull] string description, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> continueEnabled, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Refactorings.ValidationResult> validationResult)
    {
      if (title == null) throw new System.ArgumentNullException("title");
      if (description == null) throw new System.ArgumentNullException("description");
      if (continueEnabled == null) throw new System.ArgumentNullException("continueEnabled");
      if (validationResult == null) throw new System.ArgumentNullException("validationResult");
      Title = title;
      Description = description;
      _ContinueEnabled = continueEnabled;
      _ValidationResult = validationResult;
      // Set in the base constructor, so every page gets it, whether a public constructor built it
      // or a subclass Read delegate rebuilt it.
      continueEnabled.OptimizeNested = true;
    }
    
    
    #pragma warning disable 1591
    
    /// <summary>
    /// Read and Write hand off to Polymorphic, which picks the concrete page type from the
    /// serializers registered on the context, such as those added in
    /// RefactoringInteractionModel.Register.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Refactorings.AbstractPage> Read = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Refactorings.AbstractPage>.Read;
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Refactorings.AbstractPage> Write = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.Refactorings.AbstractPage>.Write;
    #pragma warning restore 1591
  }
}
