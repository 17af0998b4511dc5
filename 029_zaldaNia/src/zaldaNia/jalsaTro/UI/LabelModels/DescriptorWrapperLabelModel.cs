/*
 * Wraps another label model so that labels keep its placement while gaining a candidate
 * descriptor. Every parameter it hands out, whether from CreateParameter2, GetParameters or the
 * WrappedLabelModel factory, is a DescriptorWrapperLabelParameter bound to this wrapper. Geometry
 * requests are then forwarded through that parameter to the model reached via a().
 * DescriptorContext answers lookups for one label and wrapped parameter, and prefers the wrapper's
 * own Descriptor over one from the inner model's candidate provider. WrappedLabelModel adapts an
 * inner parameter factory so that the parameters it creates come back wrapped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows;
using System.Reflection;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  [ContentProperty("InnerModel")][ObfuscationAttribute(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class DescriptorWrapperLabelModel : ILabelModel, ILabelCandidateProvider, ILabelModelParameterProvider 
  {
    private ILabelModel innerModel; 
    /// <summary>
    /// When null, DescriptorContext falls back to the descriptor that the inner model's
    /// ILabelCandidateProvider gives for the parameter a() returns.
    /// </summary>
    private ILabelCandidateDescriptor descriptor;

    /// <summary>
    /// With no argument the wrapper delegates to FreeLabelModel.Instance.
    /// </summary>
    public DescriptorWrapperLabelModel() : this(FreeLabelModel.Instance) 
    {
    }

    public DescriptorWrapperLabelModel(ILabelModel innerModel)
    {
      this.innerModel = innerModel;
    }

    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public ILabelCandidateDescriptor Descriptor
    {
      get { return descriptor;}
      set { descriptor = value;}
    }

    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    [Support.Annotations.NotNull]
    public ILabelModel InnerModel
    {
      get { return innerModel;}
      set { innerModel = value;}
    }
    
    public object Lookup(Type type)
    {
       // Any interface this class implements, such as ILabelCandidateProvider or
       // ILabelModelParameterProvider, is served by the wrapper itself.
       if (type.IsInstanceOfType(this)) return this;
       // A factory request goes to the inner model and, if it has one, is adapted so that created
       // parameters stay wrapped; otherwise the result is null.
       if (type == typeof (ILabelParameterFactory))
       {
         ILabelParameterFactory factory = InnerModel.Get<ILabelParameterFactory>();
         if (factory != null) return new WrappedLabelModel(factory, this);
       }
       return null;
    }

    public IOrientedAnchor leainashgcl(ILabelModelParameter parameter, ILabel label)
    {
      // Only DescriptorWrapperLabelParameter instances pass the cast. The geometry comes from the
      // model of the parameter a() returns, evaluated with that same parameter.
      return ((DescriptorWrapperLabelParameter)parameter).a().Model.leainashgcl(((DescriptorWrapperLabelParameter)parameter).a(), label);
    }

    public ILabelModelParameter CreateParameter2()
    {
      // The inner model's default parameter is wrapped so that later calls with it route back to
      // this wrapper.
      return new DescriptorWrapperLabelParameter(innerModel.CreateParameter2(), this);
    }

    public ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
    {
      // Parameters of any other type get an empty context.
      if (parameter is DescriptorWrapperLabelParameter) return new DescriptorContext(label, (DescriptorWrapperLabelParameter) parameter);
      return Lookups.Empty;
    }

    public ILabelCandidateDescriptor GetDescriptor(ILabel label, ILabelModelParameter parameter)
    {
      // Parameters of any other type yield no descriptor.
      if (parameter is DescriptorWrapperLabelParameter) return ((DescriptorWrapperLabelParameter) parameter).b();
      return null;
    }

    /// <summary>
    /// The model argument is not used. Parameters come from innerModel's own provider, each wrapped
    /// with this instance, and a missing inner model or provider yields an empty list.
    /// </summary>
    public IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model)
    {
      if (innerModel != null)
      {
        ILabelModelParameterProvider provider = innerModel.Get<ILabelModelParameterProvider>();
        if (provider != null)
        {
          IEnumerable<ILabelModelParameter> innerModelParams = provider.GetParameters(label, innerModel);
          List<ILabelModelParameter> paramList = new List<ILabelModelParameter>();
          foreach (ILabelModelParameter param in innerModelParams) paramList.Add(new DescriptorWrapperLabelParameter(param, this));
          return paramList;
        }
      }
      return new List<ILabelModelParameter>();
    }

    internal class DescriptorContext : ILookupSource
    {
      private readonly ILabel label;
      private readonly DescriptorWrapperLabelParameter parameter;

      public DescriptorContext(ILabel label, DescriptorWrapperLabelParameter parameter)
      {
        this.label = label;
        this.parameter = parameter;
      }

      public object Lookup(Type type)
      {
        if (type == typeof (ILabelCandidateDescriptor))
        {
          // The cast requires the parameter's Model to be a DescriptorWrapperLabelModel; an
          // explicitly set Descriptor wins over the inner model's.
          ILabelCandidateDescriptor descriptor = ((DescriptorWrapperLabelModel)parameter.Model).Descriptor;
          if (descriptor != null) return descriptor;
          ILabelCandidateProvider provider = parameter.a().Model.Get<ILabelCandidateProvider>();
          if (provider != null)
          {
            return provider.GetDescriptor(label, parameter.a());
          }
          return null;
        } 
        else if (type == typeof(ILabelParameterFactory)) 
        {
          ILabelParameterFactory factory = parameter.a().Model.Get<ILabelParameterFactory>();
          if (factory != null) return
              new WrappedLabelModel(factory, (DescriptorWrapperLabelModel) parameter.Model);
        }
        return null;
      }
    }

    internal class WrappedLabelModel : ILabelParameterFactory
    {
      private readonly ILabelParameterFactory factory;
      private readonly DescriptorWrapperLabelModel wrapperModel;

      public WrappedLabelModel(ILabelParameterFactory factory, DescriptorWrapperLabelModel wrapperModel)
      {
        this.factory = factory;
        this.wrapperModel = wrapperModel;
      }

      public ILabelModelParameter CreateLabelParameter(ILabel label, ILabelModel model, IOrientedAnchor labelLayout)
      {
        // If the given model is not a wrapper, the wrapper that created this factory is used. The
        // inner factory then receives that wrapper's InnerModel, and the new parameter is bound to
        // the same wrapper.
        DescriptorWrapperLabelModel target = model as DescriptorWrapperLabelModel;
        if (target == null) target = wrapperModel;
        return new DescriptorWrapperLabelParameter(factory.CreateLabelParameter(label, target.InnerModel, labelLayout), target);
      }
    }
  }
}
