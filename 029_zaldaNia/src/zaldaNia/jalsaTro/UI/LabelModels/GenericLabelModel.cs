/*
 * Combines label parameters, each belonging to its own model, into one model whose parameters are
 * wrappers holding the inner parameter, a position and an optional descriptor. Each
 * CreateParameter call appends a wrapper to a single list, and its position there becomes its
 * index. The constructor wraps the default parameter first, so it sits at index 0. Layout requests
 * pass through the wrapper to the inner parameter's own model. Markup output writes the list in
 * order, while a single wrapper writes only its index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Markup;

namespace zaldaNia.jalsaTro.UI.LabelModels
{

    /// <summary>
    /// An extendable label model for <see cref="ILabel">labels</see> 
    /// based on multiple <see cref="ILabelModelParameter"/> instances,
    /// which can be added at runtime or at design time using XAML. 
    /// </summary>
    /// <remarks><para>This model provides corresponding placements via 
    /// the <see cref="ILabelModel.GetLabelLayout">GetLabelLayout</see> method 
    /// calls using the placements of the underlying <see cref="ILabelModelParameter"/> instances. 
    /// </para></remarks>
    public class GenericLabelModel : ILabelModel, ILabelModelParameterProvider, ILabelCandidateProvider, IMarkupProvider
    {
        /// <summary>
        /// Also element 0 of parameterList, because the constructor wraps it before anything else
        /// can add to the list.
        /// </summary>
        readonly GenericModelParameter defaultModelParameter;
        /// <summary>
        /// Only CreateParameter adds to this list, so it holds only GenericModelParameter
        /// instances; the cast in the foreach of ProvideExtension relies on that.
        /// </summary>
        private readonly List<ILabelModelParameter> parameterList = new List<ILabelModelParameter>();

        /// <summary>
        /// Creates a new instance of <see cref="GenericLabelModel"/> based on the given predefined parameter.
        /// </summary>
        public GenericLabelModel([NotNull] ILabelModelParameter defaultParameter)
        {
            if(defaultParameter == null)
            {
                throw new ArgumentNullException("defaultParameter");    
            }
            // The field initializer has already created the empty list, so this wrapper gets index
            // 0 and is the first entry GetParameters returns.
            defaultModelParameter = (GenericModelParameter) CreateParameter(defaultParameter);
        }

        /// <summary>
        /// Creates a new instance of <see cref="GenericLabelModel"/> based on the given predefined parameter.
        /// </summary>
        public GenericLabelModel([NotNull] ILabelModelParameter defaultParameter, [CanBeNull] ILabelCandidateDescriptor descriptor)
        {
            if (defaultParameter == null)
            {
                throw new ArgumentNullException("defaultParameter");
            }
            defaultModelParameter = (GenericModelParameter) CreateParameter(defaultParameter, descriptor);
        }
        
        /// <summary>
        /// Adds the given parameter to this model.
        /// </summary>
        /// <param name="parameter">The parameter to wrap.</param>
        /// <returns>A parameter of this model that wraps the given parameter.</returns>
        [NotNull]
        public ILabelModelParameter CreateParameter([NotNull] ILabelModelParameter parameter)
        {
            return CreateParameter(parameter, null);
        }

        /// <summary>
        /// Adds the given parameter with an optional descriptor to this model.
        /// </summary>
        /// <param name="parameter">The parameter to wrap.</param>
        /// <param name="descriptor">The descriptor for the parameter, may be <c>null</c>.</param>
        /// <returns>A parameter of this model that wraps the given parameter.</returns>
        [NotNull]
        public ILabelModelParameter CreateParameter([NotNull] ILabelModelParameter parameter, [CanBeNull] ILabelCandidateDescriptor descriptor)
        {
            // Count is read before Add, so the index equals the wrapper's position: with two
            // wrappers present, the new one gets index 2. Passing the same parameter twice yields
            // two wrappers with different indices.
            var result = new GenericModelParameter(parameter, this, parameterList.Count, descriptor);
            parameterList.Add(result);
            return result;
        }

        IOrientedAnchor ILabelModel.GetGeometry(ILabelModelParameter parameter, ILabel label)
        {
            var par = (GenericModelParameter)parameter;
            // The inner parameter's own model computes the geometry, so the result matches what
            // that model returns for the unwrapped parameter.
            return par.wrappedParameter.Model.GetGeometry(par.wrappedParameter, label);
        }

        /// <summary>
        /// Returns the default parameter of this model.
        /// </summary>
        /// <returns>The parameter that was passed to the constructor.</returns>
        public ILabelModelParameter CreateParameter2()
        {
            // Returns the same wrapper instance each time, which is also the first entry of the
            // parameter list.
            return defaultModelParameter;
        }

        /// <inheritdoc />
        public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
        {
            if (parameter is GenericModelParameter)
            {
                return new GenericLabelContext(label, (GenericModelParameter) parameter);
            }
            return Lookups.Empty;
        }

        /// <inheritdoc />
        public virtual object Lookup(Type type)
        {
            // This check comes first, so any interface this instance implements, such as
            // ILabelModelParameterProvider or ILabelCandidateProvider, resolves to the model
            // itself.
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            if (type == typeof (ILabelParameterFactory))
            {
                return NearestParameterFinder.Instance;
            }
            return null;
        }

        /// <inheritdoc />
        IEnumerable<ILabelModelParameter> ILabelModelParameterProvider.GetParameters(ILabel label, ILabelModel model)
        {
            // Returns the live list, not a copy, so wrappers created later also appear; for any
            // other model instance the result is empty.
            return ReferenceEquals(model, this) ? parameterList : EmptyEnumerable<ILabelModelParameter>.Instance;
        }

        /// <inheritdoc />
        MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
        {
            var result = new GenericModelExtension();
            // Iterating in list order keeps each entry at the position that matches its wrapper's
            // index, with the default first.
            foreach (GenericModelParameter parameter in parameterList)
            {
                ILabelModelParameter pair = parameter.wrappedParameter;
                ILabelCandidateDescriptor descriptor = parameter.GetOwnDescriptor();
                // A wrapper with a descriptor is written as a pair so the descriptor is kept;
                // otherwise only the bare inner parameter is written.
                if (descriptor != null)
                {
                    result.Parameters.Add(
                        new GenericLabelModelParameterPair()
                        {
                            Descriptor = descriptor,
                            Parameter = pair
                        });
                }
                else
                {
                    result.Parameters.Add(pair);
                }
            }
            return result;
        }

        /// <summary>
        /// Any index at or beyond the list size falls back to the default: with three wrappers,
        /// index 1 yields the second wrapper, while index 3 or 7 yields the default.
        /// </summary>
        internal object GetParameterOrDefault(int index)
        {
            return parameterList.Count <= index ? defaultModelParameter : parameterList[index];
        }

        /// <inheritdoc />
        public virtual ILabelCandidateDescriptor GetDescriptor(ILabel label, ILabelModelParameter parameter)
        {
            // Reports only the wrapper's own descriptor; unlike GenericLabelContext it does not
            // ask the inner model, and parameters of other types give null.
            GenericModelParameter modelParameter = parameter as GenericModelParameter;
            return modelParameter == null ? null : modelParameter.GetOwnDescriptor();
        }


        private sealed class GenericLabelContext : ILookupSource
        {
            private readonly ILabel label1;
            private readonly GenericModelParameter parameter;

            public GenericLabelContext(ILabel label, GenericModelParameter parameter)
            {
                label1 = label;
                this.parameter = parameter;
            }

            public object Lookup(Type type)
            {
                if (type == typeof (ILabelCandidateDescriptor))
                {
                    ILabelCandidateDescriptor descriptor = parameter.GetOwnDescriptor();
                    if (descriptor == null)
                    {
                        // When the wrapper has no descriptor of its own, this asks the candidate
                        // provider exposed by the inner parameter's model, passing the inner
                        // parameter; if there is no provider, the result stays null.
                        var provider = LookupExtensions.Get<ILabelCandidateProvider>(parameter.wrappedParameter.Model);
                        if (provider != null)
                        {
                            descriptor = provider.GetDescriptor(label1, parameter.wrappedParameter);
                        }
                    }
                    return descriptor;
                }
                return null;
            }
        }

        #region Nested type: GenericModelParameter

        /// <summary>
        /// All fields are readonly, which is why Clone can return the same instance.
        /// </summary>
        internal class GenericModelParameter : ILabelModelParameter, IMarkupProvider
        {
            internal readonly ILabelModelParameter wrappedParameter;

            private readonly GenericLabelModel model;
            private readonly int index;
            private readonly ILabelCandidateDescriptor descriptor;

            public GenericModelParameter(ILabelModelParameter parameter, GenericLabelModel model, int index, ILabelCandidateDescriptor descriptor)
            {
                wrappedParameter = parameter;
                this.descriptor = descriptor;
                this.model = model;
                this.index = index;
            }

            internal ILabelCandidateDescriptor GetOwnDescriptor()
            {
                return descriptor;
            }

            /// <summary>
            /// Reports the generic model rather than the inner one, so geometry requests for this
            /// parameter come back through GenericLabelModel.GetGeometry.
            /// </summary>
            public ILabelModel Model
            {
                get
                {
                    return model;
                }
            }

            public bool Supports(ILabel label)
            {
                return wrappedParameter.Supports(label);
            }

            public object Clone()
            {
                return this;
            }

            public MarkupExtension ProvideExtension(ITypeDescriptorContext context)
            {
                // Writes only the position and the owning model, not the inner parameter or its
                // descriptor; the model's own ProvideExtension writes those.
                return new GenericLabelModelParameterExtension(index, model);
            }
        }
        #endregion
    }
}
