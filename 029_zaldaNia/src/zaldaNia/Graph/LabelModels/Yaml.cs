/*
 * Defines a configurable label candidate descriptor, two shared fixed descriptors (external and
 * internal) with lookups that hand them out, and a label model that combines a list of other label
 * models. The combined model wraps every inner parameter in a CompositeLabelModelParameter.
 * Geometry and context calls are forwarded to the model of that wrapped parameter. Parameter
 * enumeration gathers the parameters of each inner model's provider. The best-parameter search
 * asks each inner model, or the default finder, for its best parameter and then picks one among
 * them. With no inner models, the free label model's default parameter stands in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Support;

#nullable enable

namespace zaldaNia.Graph.LabelModels {
  
  /// <summary>
  /// A label candidate descriptor whose external flag, overlap penalties and profit can be set.
  /// </summary>
  /// <remarks>
  /// Two shared descriptors mark candidates as external or as internal placements.
  /// </remarks>
  [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [zaldaNia.GraphML.GraphMLAttribute(Name = "LabelCandidateDescriptor")]
  public class LabelCandidateDescriptor : zaldaNia.Graph.Labels.ILabelCandidateDescriptor
  {
    /// <summary>
    /// Shared descriptor that reports ExternalCandidate as true and fixed penalties and profit of
    /// 1.0; InternalDescriptor differs only in reporting false.
    /// </summary>
    [NotNull]
    [GraphMLAttribute(Name="ExternalDescriptor")]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public readonly static zaldaNia.Graph.Labels.ILabelCandidateDescriptor ExternalDescriptor=new PredefinedDescriptor(true);
    [NotNull]
    [GraphMLAttribute(Name="InternalDescriptor")]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public readonly static zaldaNia.Graph.Labels.ILabelCandidateDescriptor InternalDescriptor=new PredefinedDescriptor(false);
    
    /// <summary>
    /// Ignores the item and answers only requests for ILabelCandidateDescriptor, returning null for
    /// any other type so callers can fall through to other lookups.
    /// </summary>
    internal static readonly ILookup ExternalDescriptorLookup=new CallbackLookup(new LookupCallback(
      (item,type)=>type==typeof(zaldaNia.Graph.Labels.ILabelCandidateDescriptor) ? ExternalDescriptor : null));
    internal static readonly ILookup InternalDescriptorLookup=new CallbackLookup(new LookupCallback(
      (item,type)=>type==typeof(zaldaNia.Graph.Labels.ILabelCandidateDescriptor) ? InternalDescriptor : null));
    
    /// <summary>
    /// Immutable descriptor whose members are implemented explicitly, so they are reachable only
    /// through the interface; the attribute marks it for singleton serialization with
    /// LabelCandidateDescriptor as its container type.
    /// </summary>
    [SingletonSerializationAttribute(ContainerTypes=new Type[]{
                            typeof (LabelCandidateDescriptor)})]
    private sealed class PredefinedDescriptor : zaldaNia.Graph.Labels.ILabelCandidateDescriptor
    {
      public PredefinedDescriptor(bool value1)
      {
        value=value1;
      }
      
      bool zaldaNia.Graph.Labels.ILabelCandidateDescriptor.ExternalCandidate
      {
        get
        {
          return value;
        }
      }
      
      
      // Penalties and profit are fixed at 1.0, the same values the configurable descriptor starts
      // with.
      double zaldaNia.Graph.Labels.ILabelCandidateDescriptor.EdgeOverlapPenalty
      {
        get
        {
          return 1.0;
        }
      }
      
      
      double zaldaNia.Graph.Labels.ILabelCandidateDescriptor.NodeOverlapPenalty
      {
        get
        {
          return 1.0;
        }
      }
      
      
      double zaldaNia.Graph.Labels.ILabelCandidateDescriptor.Profit
      {
        get
        {
          return 1.0;
        }
      }
      
      
      private readonly bool value;
    }
    /// <summary>
    /// Starts as false, because the backing field has no initializer.
    /// </summary>
    [GraphMLAttribute(Name="ExternalCandidate")]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public bool ExternalCandidate
    {
      get
      {
        return externalCandidate;
      }
      
      set
      {
        externalCandidate=value;
      }
    }
    [DefaultValueAttribute(1.0)]
    [GraphMLAttribute(Name="NodeOverlapPenalty")]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public double NodeOverlapPenalty
    {
      get
      {
        return nodeOverlapPenalty;
      }
      
      set
      {
        nodeOverlapPenalty=value;
      }
    }
    [DefaultValueAttribute(1.0)]
    [GraphMLAttribute(Name="EdgeOverlapPenalty")]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public double EdgeOverlapPenalty
    {
      get
      {
        return edgeOverlapPenalty;
      }
      
      set
      {
        edgeOverlapPenalty=value;
      }
    }
    [DefaultValueAttribute(1.0)]
    [GraphMLAttribute(Name="Profit")]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public double Profit
    {
      get
      {
        return profit;
      }
      
      set
      {
        profit=value;
      }
    }
    
    private bool externalCandidate;
    /// <summary>
    /// These initial values must stay in step with the DefaultValueAttribute(1.0) declared on the
    /// matching properties.
    /// </summary>
    private double nodeOverlapPenalty=1;
    private double edgeOverlapPenalty=1;
    private double profit=1;
  }
  
  /// <summary>
  /// A label model that encapsulates a list of label models and places a label with one of them.
  /// </summary>
  /// <remarks>
  /// The parameters of the encapsulated models are wrapped in <c>CompositeLabelModelParameter</c>
  /// instances; geometry and context are delegated to the model of the wrapped parameter.
  /// </remarks>
  /// <seealso cref="LabelCandidateDescriptor"/>
  [ContentProperty("LabelModels")]
  [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [zaldaNia.GraphML.GraphMLAttribute(Name = "CompositeLabelModel")]
  public class CompositeLabelModel : ILabelModel,
                                  ILookup,
                                  ILabelModelParameterProvider,
                                  ILabelModelParameterFinder
  {
    /// <summary>
    /// Returned directly by LabelModels, so callers edit this list in place; its order matters
    /// because index 0 supplies the default parameter.
    /// </summary>
    private readonly List<zaldaNia.Graph.LabelModels.ILabelModel> models;
    /// <summary>
    /// Fallback model used when the list is empty, both for the default parameter and for the
    /// best-parameter search.
    /// </summary>
    private readonly static zaldaNia.Graph.LabelModels.ILabelModel DEFAULT_MODEL=FreeLabelModel.Instance;
    
    public CompositeLabelModel()
    {
      models=new List<zaldaNia.Graph.LabelModels.ILabelModel>();
    }
    
    /// <summary>
    /// Gets the list of label models that this model encapsulates.
    /// </summary>
    [GraphMLAttribute(Name="LabelModels")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ObfuscationAttribute(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public IList<zaldaNia.Graph.LabelModels.ILabelModel> LabelModels
    {
      get { return models; }
    }
    
    /// <summary>
    /// Returns this instance if it is of the requested type, or a provider for the encapsulated models.
    /// </summary>
    public object? Lookup(Type type)
    {
      // IsInstanceOfType matches every interface this class implements, so lookups for the
      // parameter provider or finder resolve to this instance; each ILabelModelListProvider
      // request gets a new provider over the live list.
      if(type.IsInstanceOfType(this)){
        return this;
      }
      if(type==typeof(ILabelModelListProvider)){
        return new LabelModelListProvider(models);
      }
      return null;
    }
    
    /// <summary>
    /// Delegates to the model of the wrapped parameter.
    /// </summary>
    public IOrientedRectangle GetGeometry(
      ILabel label,
      zaldaNia.Graph.LabelModels.ILabelModelParameter parameter)
    {
      // The cast throws InvalidCastException for any other parameter type; geometry comes entirely
      // from the wrapped parameter's own model.
      CompositeLabelModelParameter p=(CompositeLabelModelParameter)parameter;
      return p.WrappedParameter.Model.GetGeometry(label,p.WrappedParameter);
    }
    
    /// <summary>
    /// Wraps the default parameter of the first encapsulated model, or of a free label model
    /// if there is none.
    /// </summary>
    public zaldaNia.Graph.LabelModels.ILabelModelParameter GetDefaultParameter()
    {
      // With models [A, B], the result wraps A's default parameter; B is not consulted.
      if(models.Count>0){
        return new CompositeLabelModelParameter(this,models[0].GetDefaultParameter());
      }
      return new CompositeLabelModelParameter(this,DEFAULT_MODEL.GetDefaultParameter());
    }
    
    /// <summary>
    /// Returns a context that delegates to the model of the wrapped parameter.
    /// </summary>
    public ILookup GetContext(ILabel label,
                                zaldaNia.Graph.LabelModels.ILabelModelParameter lmp)
    {
      // Parameters of other types get an empty lookup rather than an exception.
      if(lmp is CompositeLabelModelParameter){
        return new CompositeLabelModelContext(label,(CompositeLabelModelParameter)lmp);
      }
      return Lookups.Empty;
    }
    
    /// <summary>
    /// Returns the wrapped parameters of all encapsulated models that provide parameters.
    /// </summary>
    public IEnumerable<zaldaNia.Graph.LabelModels.ILabelModelParameter> GetParameters(
      ILabel label,
      zaldaNia.Graph.LabelModels.ILabelModel model)
    {
      // Answers only when asked for itself. Inner models without a provider contribute nothing.
      // Example: if A yields 4 parameters, B has no provider and C yields 2, the result is 6
      // wrapped parameters in model order.
      if(model==this){
        List<zaldaNia.Graph.LabelModels.ILabelModelParameter> parameters=
          new List<zaldaNia.Graph.LabelModels.ILabelModelParameter>();
        foreach(zaldaNia.Graph.LabelModels.ILabelModel lm in models){
          ILabelModelParameterProvider? provider=
            (ILabelModelParameterProvider?)lm.Lookup(typeof(ILabelModelParameterProvider));
          if(provider!=null){
            foreach(zaldaNia.Graph.LabelModels.ILabelModelParameter s in provider.GetParameters(
                      label,
                      lm)){
              parameters.Add(new CompositeLabelModelParameter(this,s));
            }
          }
        }
        return parameters;
      }
      return EmptyEnumerable<ILabelModelParameter>.Instance;
    }
    
    /// <summary>
    /// Finds the best parameter of each encapsulated model and wraps the best of them.
    /// </summary>
    public zaldaNia.Graph.LabelModels.ILabelModelParameter FindBestParameter(
      ILabel label,
      zaldaNia.Graph.LabelModels.ILabelModel model,
      IOrientedRectangle layout)
    {
      // A non-composite model gets its own default parameter back, unwrapped; otherwise the inner
      // models of the passed composite are searched, but the result is wrapped with this instance.
      if(!(model is CompositeLabelModel)){
        return model.GetDefaultParameter();
      }
      CompositeLabelModel composite=(CompositeLabelModel)model;
      List<zaldaNia.Graph.LabelModels.ILabelModelParameter> list=
        new List<zaldaNia.Graph.LabelModels.ILabelModelParameter>();
      foreach(zaldaNia.Graph.LabelModels.ILabelModel m in composite.models){
        ILabelModelParameterFinder? finder=
          (ILabelModelParameterFinder?)m.Lookup(typeof(ILabelModelParameterFinder));
        if(finder!=null){
          list.Add(finder.FindBestParameter(label,m,layout));
        }else{
          // Models without their own finder fall back to the default finder, so each inner model
          // contributes exactly one candidate.
          list.Add(DefaultLabelModelParameterFinder.Instance.FindBestParameter(label,m,layout));
        }
      }
      // The list is empty only when the composite has no inner models.
      if(list.Count==0){
        list.Add(DEFAULT_MODEL.GetDefaultParameter());
      }
      // If no candidate is chosen, the first candidate is used, so a parameter is always returned.
      ILabelModelParameter? best=DefaultLabelModelParameterFinder.Instance.FindBestCandidate(
        label,
        layout,
        list);
      return new CompositeLabelModelParameter(this,best ?? list[0]);
    }
    
    /// <summary>
    /// Context that answers only ILabelCandidateDescriptor requests, by asking the wrapped model's
    /// context for the wrapped parameter; the descriptor therefore depends on whichever inner model
    /// placed the label.
    /// </summary>
    private sealed class CompositeLabelModelContext : ILookup
    {
      private readonly ILabel label;
      private readonly CompositeLabelModelParameter parameter;
      
      public CompositeLabelModelContext(ILabel label, CompositeLabelModelParameter parameter)
      {
        this.label=label;
        this.parameter=parameter;
      }
      
      public object? Lookup(Type type)
      {
        if(type==typeof(zaldaNia.Graph.Labels.ILabelCandidateDescriptor)){
          return LookupExtensions.Lookup<zaldaNia.Graph.Labels.ILabelCandidateDescriptor>(
            parameter.WrappedParameter.Model.GetContext(label,parameter.WrappedParameter));
        }
        return null;
      }
    }
  }
}
