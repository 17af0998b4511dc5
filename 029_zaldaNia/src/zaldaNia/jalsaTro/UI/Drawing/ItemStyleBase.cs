namespace zaldaNia.jalsaTro.UI.Drawing
{
	using System.ComponentModel;
	using System.Reflection;
	using System.Windows;
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.jalsaTro.UI.Drawing.Common;

	/// <summary>
	/// Abstract base class for item styles that carry a style tag, a context lookup
	/// and an <see cref="IUserTagProvider"/>.
	/// </summary>
	/// <typeparam name="TModelItem">The type of the styled model item.</typeparam>
	public abstract class ItemStyleBase<TModelItem> : INotifyPropertyChanged where TModelItem : class, IModelItem
	{
		private object styleTag;
		/// <summary>
		/// Defaults to reading ITaggable tags; the setter maps null to the null provider instead,
		/// so null never reaches GetTag.
		/// </summary>
		private IUserTagProvider userTagProvider = DefaultUserTagProvider.Instance;
		private ITypeLookup contextLookup = Lookups.EmptyContextLookup;

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemStyleBase{TModelItem}"/> class.
		/// </summary>
		protected ItemStyleBase()
		{
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets an arbitrary tag that is associated with this style.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(null)]
		public object StyleTag
		{
			get
			{
				return styleTag;
			}
			set
			{
				// Reference comparison: an equal but distinct object still raises PropertyChanged.
				if (styleTag != value)
				{
					styleTag = value;
					OnPropertyChanged(StyleTagEa);
				}
			}
		}

		/// <summary>
		/// Gets or sets the context lookup of this style.
		/// </summary>
		/// <remarks>
		/// Setting <see langword="null"/> assigns <see cref="Lookups.EmptyContextLookup"/>.
		/// </remarks>
		public ITypeLookup ContextLookup
		{
			get
			{
				return contextLookup;
			}
			set
			{
				// Null becomes the empty lookup, so readers never see null.
				contextLookup = value ?? Lookups.EmptyContextLookup;
			}
		}

		/// <summary>
		/// Gets or sets the provider that is used to get and set the user tags of items.
		/// </summary>
		/// <remarks>
		/// Setting <see langword="null"/> assigns <see cref="NullUserTagProvider.Instance"/>.
		/// </remarks>
		public IUserTagProvider UserTagProvider
		{
			get
			{
				return userTagProvider;
			}
			set
			{
				if (value == null)
				{
					value = NullUserTagProvider.Instance;
				}
				if (userTagProvider != value)
				{
					userTagProvider = value;
					OnPropertyChanged(UserTagProviderEa);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="ea">The event arguments.</param>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs ea)
		{
			// The handler is copied to a local so an unsubscribe on another thread between the
			// check and the call cannot cause a null reference.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, ea);
			}
		}

		/// <summary>
		/// Gets the user tag of the given item using the <see cref="UserTagProvider"/>.
		/// </summary>
		/// <param name="forItem">The item whose tag is requested.</param>
		/// <param name="context">The context the tag is requested in.</param>
		/// <returns>The user tag.</returns>
		[Obfuscation(StripAfterObfuscation = false, Exclude = false)]
		public virtual object GetTag(TModelItem forItem, ILookupSource context)
		{
			return userTagProvider.GetUserTag(forItem, context);
		}

		/// <summary>
		/// Sets the user tag of the given item using the <see cref="UserTagProvider"/>.
		/// </summary>
		/// <param name="forItem">The item whose tag is set.</param>
		/// <param name="newTag">The new tag.</param>
		/// <param name="context">The context the tag is set in.</param>
		/// <returns>Whether the provider has taken care of setting the tag.</returns>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual bool SetTag(TModelItem forItem, object newTag, ILookupSource context)
		{
			return userTagProvider.SetUserTag(forItem, newTag, context);
		}

		/// <summary>
		/// Creates a copy of this instance without event subscribers and with a cloned <see cref="StyleTag"/>.
		/// </summary>
		/// <returns>A copy of this style.</returns>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual object Clone()
		{
			var clone = (ItemStyleBase<TModelItem>) MemberwiseClone();
			// Clearing the subscribers keeps listeners of this style from receiving changes made
			// to the clone.
			clone.PropertyChanged = null;
			// Set through the property, but PropertyChanged is already null here, so no event
			// fires. Other reference fields such as the provider stay shared.
			clone.StyleTag = CloneHelper.CloneValue(styleTag);
			return clone;
		}

		/// <summary>
		/// Looks up a <see cref="Style"/> in the resources of the current application.
		/// </summary>
		/// <param name="key">The resource key.</param>
		/// <returns>The style or <see langword="null"/> if none was found.</returns>
		[CanBeNull]
		internal Style FindStyleResource([NotNull] string key)
		{
			// Without a running application (for example when hosted outside WPF) no lookup is
			// possible, so null is returned.
			if (Application.Current == null)
			{
				return null;
			}
			return Application.Current.TryFindResource(key) as Style;
		}

		private static readonly PropertyChangedEventArgs StyleTagEa = new PropertyChangedEventArgs("StyleTag");
		private static readonly PropertyChangedEventArgs UserTagProviderEa = new PropertyChangedEventArgs("UserTagProvider");
	}
}
