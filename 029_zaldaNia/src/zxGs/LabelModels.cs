using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Markup.Common;
using zxGs;

namespace zxGs
{
    /// <summary>
    /// Pairs a parameter of the wrapped model with the wrapper model. The model is fixed at
    /// construction, while the inner parameter can be replaced.
    /// </summary>
    internal class DescriptorWrapperLabelModelParameter : Tx8L, ICloneable, YxLp
    {
        private Tx8L _parameter;
        private readonly DescriptorWrapperLabelModel model;

        internal Tx8L InnerParameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        internal DescriptorWrapperLabelModelParameter(Tx8L parameter, DescriptorWrapperLabelModel wrapperModel) { _parameter = parameter; model = wrapperModel; }

        internal G3Tq Descriptor
        {
            // Read from the model on every access, so changing the model's Descriptor affects
            // parameters that already exist.
            get { return model.Descriptor; }
        }

        public Rxs3 D0L6
        {
            get { return model; }
        }

        /// <summary>
        /// Validity is decided entirely by the inner parameter.
        /// </summary>
        public bool S0L2(sxyv label) { return _parameter.S0L2(label); }

        /// <summary>
        /// Returns this same instance. A clone and its source therefore share one InnerParameter,
        /// and setting it on either affects both.
        /// </summary>
        public object Clone() { return this; }

        /// <summary>
        /// Always reported as writable to markup.
        /// </summary>
        bool YxLp.B0yf(exai context, object value) { return true; }

        MarkupExtension YxLp.d0yd(exai context, object value)
        {
            // The extension holds the inner parameter and the model, and its ProvideValue rebuilds
            // an equivalent parameter.
            return new DescriptorWrapperLabelModelParameterExtension(_parameter, model);
        }
    }
}
namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// Wrapper for another <see cref="T:zxGs.Rxs3" />. Uses a <see cref="P:zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel.Descriptor" />
    /// to lookup a <see cref="T:zxGs.G3Tq" /> instance.
    /// </summary>
    [System.Windows.Markup.ContentProperty("InnerModel")]
    [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "DescriptorWrapperLabelModel")]
    public class DescriptorWrapperLabelModel : Rxs3, VxaX, CgQa, exsx
    {
        /// <summary>
        /// May be null. In that case the lookup context falls back to the inner parameter's model
        /// as a CgQa.
        /// </summary>
        private G3Tq _descriptor;

        /// <summary>
        /// Creates a new model instance with a default <see cref="P:zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel.InnerModel" /> setting of <see cref="P:zaldaNia.Graph.LabelModels.FreeLabelModel.Instance" />.
        /// </summary>
        public DescriptorWrapperLabelModel() : this(FreeLabelModel.Instance) { }
        /// <summary>
        /// Creates a new model instance.
        /// </summary>
        /// <param name="innerModel">inner model to wrap</param>
        public DescriptorWrapperLabelModel([Fxfb] Rxs3 innerModel)
        {
            // Stored as given, with no null check. With a null inner model, x0LA returns an empty
            // list.
            this._model = innerModel;
        }

        /// <summary>
        /// Gets the descriptor instance to use when creating parameters or context instances.
        /// </summary>
        /// <value>
        /// The descriptor instance to use when creating parameters or context instances.
        /// </value>
        [CanBeNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zaldaNia.GraphML.GraphML(Name = "Descriptor")]
        public G3Tq Descriptor
        {
            get { return _descriptor; }
            set { _descriptor = value; }
        }

        /// <summary>
        /// Gets the model this model wraps.
        /// </summary>
        /// <value>
        /// The wrapped label model.
        /// </value>
        [Fxfb]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zaldaNia.GraphML.GraphML(Name = "InnerModel")]
        public Rxs3 InnerModel
        {
            get { return _model; }
            set { _model = value; }
        }

        private Rxs3 _model;

        public object Lookup(Type type)
        {
            // Covers every interface this class implements, so exsx and CgQa requests also return
            // this instance.
            if (type.IsInstanceOfType(this)) return this;
            if (type == typeof(Sxs8))
            {
                // The inner model's finder is wrapped so that any parameter it finds comes back
                // tied to this wrapper. Without an inner finder the result is null.
                Sxs8 finder = PxaH.TxaJ<Sxs8>(this.InnerModel);
                if (finder == null) return null;
                return new WrappingParameterFinder(finder, this);
            }
            return null;
        }

        public qxot R0LH(sxyv label, Tx8L parameter)
        {
            // Throws InvalidCastException for parameters not created by a
            // DescriptorWrapperLabelModel. The geometry comes from the model that created the
            // inner parameter, not from the current InnerModel.
            DescriptorWrapperLabelModelParameter para = (DescriptorWrapperLabelModelParameter)parameter;
            return para.InnerParameter.D0L6.R0LH(label, para.InnerParameter);
        }

        public Tx8L V0LJ()
        {
            // The wrapper's default is the inner model's default, wrapped.
            return new DescriptorWrapperLabelModelParameter(this._model.V0LJ(), this);
        }

        public VxaX GetContext(sxyv label, Tx8L parameter)
        {
            if (parameter is DescriptorWrapperLabelModelParameter)
                return new DescriptorLookupContext(label, (DescriptorWrapperLabelModelParameter)parameter);
            // Foreign parameters get hx8r.ix82 instead of a descriptor lookup.
            return hx8r.ix82;
        }

        public G3Tq a0N3(sxyv label, Tx8L parameter)
        {
            // Only the wrapper's own descriptor is returned, with no fallback to the inner model.
            // The lookup context at 484 behaves differently.
            if (parameter is DescriptorWrapperLabelModelParameter)
                return ((DescriptorWrapperLabelModelParameter)parameter).Descriptor;
            return null;
        }

        public IEnumerable<Tx8L> x0LA(sxyv label, Rxs3 model)
        {
            // Candidates always come from this wrapper's InnerModel, whatever model is passed in.
            // The result is an empty list when there is no inner model or it offers no exsx.
            if (this._model != null)
            {
                exsx provider = PxaH.TxaJ<exsx>(this._model);
                if (provider != null)
                {
                    IEnumerable<Tx8L> p = provider.x0LA(label, this._model);
                    List<Tx8L> result = new List<Tx8L>();
                    // Each candidate is wrapped in the original order and collected into a new
                    // list.
                    foreach (Tx8L pg in p)
                    {
                        result.Add(new DescriptorWrapperLabelModelParameter(pg, this));
                    }
                    return result;
                }
            }
            return new List<Tx8L>();
        }

        private class DescriptorLookupContext : VxaX
        {
            private readonly sxyv label;
            private readonly DescriptorWrapperLabelModelParameter parameter;

            public DescriptorLookupContext(sxyv label, DescriptorWrapperLabelModelParameter parameter)
            {
                this.label = label;
                this.parameter = parameter;
            }

            public object Lookup(Type type)
            {
                if (type == typeof(G3Tq))
                {
                    // The cast holds because a parameter's model is always set from a
                    // DescriptorWrapperLabelModel constructor argument.
                    G3Tq descriptor = ((DescriptorWrapperLabelModel)this.parameter.D0L6).Descriptor;
                    if (descriptor == null)
                    {
                        // A null wrapper descriptor falls back to the descriptor the inner
                        // parameter's model reports, if that model provides CgQa.
                        CgQa provider = PxaH.TxaJ<CgQa>(this.parameter.InnerParameter.D0L6);
                        if (provider != null)
                        {
                            descriptor = provider.a0N3(label, this.parameter.InnerParameter);
                        }
                    }
                    return descriptor;
                }
                if (type == typeof(Sxs8))
                {
                    // Without an inner finder this falls through and returns null.
                    Sxs8 finder = PxaH.TxaJ<Sxs8>(this.parameter.InnerParameter.D0L6);
                    if (finder != null)
                    {
                        return new WrappingParameterFinder(finder, (DescriptorWrapperLabelModel)this.parameter.D0L6);
                    }
                }
                return null;
            }
        }

        private class WrappingParameterFinder : Sxs8
        {
            private readonly Sxs8 innerFinder;
            private readonly DescriptorWrapperLabelModel wrapperModel;

            public WrappingParameterFinder(Sxs8 innerFinder, DescriptorWrapperLabelModel wrapperModel)
            {
                this.innerFinder = innerFinder;
                this.wrapperModel = wrapperModel;
            }

            public Tx8L p04q(sxyv label, Rxs3 model, qxot geometry)
            {
                DescriptorWrapperLabelModel wrapper;
                // Any model other than a wrapper is replaced by this finder's own wrapper, and the
                // inner finder receives that wrapper's inner model.
                if (!(model is DescriptorWrapperLabelModel))
                {
                    wrapper = this.wrapperModel;
                    model = wrapper.InnerModel;
                }
                else
                {
                    // A wrapper is unwrapped, so the inner finder receives its inner model and the
                    // result is tied to that wrapper.
                    wrapper = (DescriptorWrapperLabelModel)model;
                    model = wrapper.InnerModel;
                }
                return new DescriptorWrapperLabelModelParameter(innerFinder.p04q(label, model, geometry), wrapper);
            }
        }
    }
}
namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// the <see cref="T:System.Windows.Markup.MarkupExtension" /> used to
    /// creation <see cref="T:zxGs.Tx8L" /> instances for the <see cref="T:zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel" />
    /// </summary>
    [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
    [MarkupExtensionReturnType(typeof(Tx8L))]
    [zaldaNia.GraphML.GraphML(Name = "DescriptorWrapperLabelModelParameter")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public sealed class DescriptorWrapperLabelModelParameterExtension : System.Windows.Markup.MarkupExtension
    {
        private DescriptorWrapperLabelModel _model;
        private Tx8L _parameter;

        /// <summary>
        /// Creates an "empty" instance, that is without 
        /// initialized <see cref="P:zaldaNia.Markup.Common.DescriptorWrapperLabelModelParameterExtension.Model" /> or <see cref="P:zaldaNia.Markup.Common.DescriptorWrapperLabelModelParameterExtension.Parameter" /> references.
        /// </summary>
        public DescriptorWrapperLabelModelParameterExtension() { }

        /// <summary>
        /// Creates a new <see cref="T:zaldaNia.Markup.Common.DescriptorWrapperLabelModelParameterExtension" /> instance.
        /// </summary>
        /// <param name="parameter">inner parameter</param>
        /// <param name="model">wrapping model</param>
        public DescriptorWrapperLabelModelParameterExtension(Tx8L parameter, DescriptorWrapperLabelModel model)
        {
            _parameter = parameter;
            _model = model;
        }

        /// <summary>
        /// Gets or Sets the <see cref="T:zxGs.Tx8L" /> created
        /// by the wrapped <see cref="T:zxGs.Rxs3" /> used in the <see cref="T:zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel" />.
        /// </summary>
        /// <value>
        /// parameter instance
        /// </value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zaldaNia.GraphML.GraphML(Name = "Parameter")]
        public Tx8L Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        /// <summary>
        /// Gets or Sets the <see cref="T:zaldaNia.Graph.LabelModels.DescriptorWrapperLabelModel" /> used to create this parameter instance.
        /// </summary>
        /// <value>
        /// the model instance.
        /// </value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zaldaNia.GraphML.GraphML(Name = "Model")]
        public DescriptorWrapperLabelModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// Returns an object that is set
        /// as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a model the extension yields null. A null Parameter is still wrapped.
            if (this._model != null)
            {
                return new DescriptorWrapperLabelModelParameter(_parameter, this._model);
            }
            return null;
        }
    }
}
