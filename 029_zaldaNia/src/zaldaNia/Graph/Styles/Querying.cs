using System;
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Support;

namespace zaldaNia.Graph.Styles {
  
  /// <summary>
  /// Gives access to the lookup decorators for the columns, rows and labels of a table.
  /// </summary>
  public sealed class TableDecorator
  {
    [NotNull]
    private readonly ITable table;
    
    public TableDecorator([NotNull]ITable table)
    {
      // Checked here, so that a decorator can never be made without a table.
      if(table==null){
        throw new ArgumentNullException("table");
      }
      this.table=table;
    }
    
    /// <summary>
    /// Gets the decorator for the columns of the table.
    /// </summary>
    [NotNull]
    public StripeDecorator<IColumn> ColumnDecorator
    {
      // A new decorator is created on each get; all three share the table's ILookupDecorator,
      // which may be null.
      get { return new StripeDecorator<IColumn>(LookupExtensions.Lookup<ILookupDecorator>(table)); }
    }
    
    /// <summary>
    /// Gets the decorator for the rows of the table.
    /// </summary>
    [NotNull]
    public StripeDecorator<IRow> RowDecorator
    {
      get { return new StripeDecorator<IRow>(LookupExtensions.Lookup<ILookupDecorator>(table)); }
    }
    
    /// <summary>
    /// Gets the decorator for the labels of the table.
    /// </summary>
    [NotNull]
    public StripeLabelDecorator LabelDecorator
    {
      get { return new StripeLabelDecorator(LookupExtensions.Lookup<ILookupDecorator>(table)); }
    }
  }
  
  /// <summary>
  /// Creates lookup decorators for stripes of a given type.
  /// </summary>
  public sealed class StripeDecorator<TStripe> where TStripe : class, IStripe
  {
    [CanBeNull]
    private readonly ILookupDecorator decorator;
    
    public StripeDecorator([CanBeNull]ILookupDecorator decorator)
    {
      this.decorator=decorator;
    }
    
    /// <summary>
    /// Returns a decorator for the given interface.
    /// </summary>
    [NotNull]
    public LookupDecorator<TStripe,TInterface> GetDecoratorFor<TInterface>(bool decorateNulls=true, bool nullIsFallback=false)
      where TInterface : class
    {
      // By default nulls are decorated and a null result is not treated as a fallback.
      return new LookupDecorator<TStripe,TInterface>(decorator,decorateNulls,nullIsFallback);
    }
    
    /// <summary>
    /// Removes a lookup that has been added for the stripe type.
    /// </summary>
    public void Remove([NotNull]IContextLookupChainLink lookup)
    {
      // Throws NullReferenceException if the table offered no ILookupDecorator.
      decorator.RemoveLookup(typeof(TStripe),lookup);
    }
    
    [NotNull]
    public LookupDecorator<TStripe,IReshapeHandleProvider> ReshapeHandleProviderDecorator
    {
      // Unlike the other decorators, null results are not decorated and a null result counts as a
      // fallback.
      get { return new LookupDecorator<TStripe,IReshapeHandleProvider>(decorator,false,true); }
    }
    
    [NotNull]
    public LookupDecorator<TStripe,IStripeInputVisualizationInstaller> InputVisualizationDecorator
    {
      get { return new LookupDecorator<TStripe,IStripeInputVisualizationInstaller>(decorator,true,false); }
    }
    
    [NotNull]
    public LookupDecorator<TStripe,IEditLabelHelper> EditLabelHelperDecorator
    {
      get { return new LookupDecorator<TStripe,IEditLabelHelper>(decorator,true,false); }
    }
  }
  
  /// <summary>
  /// Creates lookup decorators for labels.
  /// </summary>
  public sealed class StripeLabelDecorator
  {
    [CanBeNull]
    private readonly ILookupDecorator decorator;
    
    public StripeLabelDecorator([CanBeNull]ILookupDecorator decorator)
    {
      this.decorator=decorator;
    }
    
    /// <summary>
    /// Returns a decorator for the given interface.
    /// </summary>
    [NotNull]
    public LookupDecorator<ILabel,TInterface> GetDecoratorFor<TInterface>(bool decorateNulls=true, bool nullIsFallback=false)
      where TInterface : class
    {
      return new LookupDecorator<ILabel,TInterface>(decorator,decorateNulls,nullIsFallback);
    }
    
    /// <summary>
    /// Removes a lookup that has been added for labels.
    /// </summary>
    public void Remove([NotNull]IContextLookupChainLink lookup)
    {
      // Removes only lookups registered for ILabel, because the key is the ILabel type.
      decorator.RemoveLookup(typeof(ILabel),lookup);
    }
    
    [NotNull]
    public LookupDecorator<ILabel,ISelectionIndicatorInstaller> SelectionDecorator
    {
      get { return new LookupDecorator<ILabel,ISelectionIndicatorInstaller>(decorator,true,false); }
    }
    
    [NotNull]
    public LookupDecorator<ILabel,IFocusIndicatorInstaller> FocusIndicatorDecorator
    {
      get { return new LookupDecorator<ILabel,IFocusIndicatorInstaller>(decorator,true,false); }
    }
    
    [NotNull]
    public LookupDecorator<ILabel,IHighlightIndicatorInstaller> HighlightDecorator
    {
      get { return new LookupDecorator<ILabel,IHighlightIndicatorInstaller>(decorator,true,false); }
    }
    
    [NotNull]
    public LookupDecorator<ILabel,ILabelModelParameterFinder> LabelModelParameterFinderDecorator
    {
      get { return new LookupDecorator<ILabel,ILabelModelParameterFinder>(decorator,true,false); }
    }
    
    [NotNull]
    public LookupDecorator<ILabel,IEditLabelHelper> EditLabelHelperDecorator
    {
      get { return new LookupDecorator<ILabel,IEditLabelHelper>(decorator,true,false); }
    }
    
    [NotNull]
    public LookupDecorator<ILabel,ILabelModelParameterProvider> LabelModelParameterProviderDecorator
    {
      get { return new LookupDecorator<ILabel,ILabelModelParameterProvider>(decorator,true,false); }
    }
  }
}
