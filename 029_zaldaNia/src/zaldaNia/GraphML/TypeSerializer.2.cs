/*
 * Supplies serializers and a reference type used while writing and reading GraphML. Each
 * serializer takes its services (instance, URI, parse and write contexts) from the serializer
 * context and falls back to base behaviour when those services are missing. The member-name
 * serializer writes a static member together with its type but reads the text unchanged. The image
 * serializer maps a BitmapImage to an absolute URI, or to one relative to a base URI, and back.
 * SimpleRef ties a name to an optional instance, with equality based on the name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using zaldaNia.GraphML;

namespace zaldaNia.GraphML
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// Writes the member of a static extension together with its type; reads the plain string.
	/// </summary>
	internal class MemberNameSerializer : ValueSerializer
	{
		/// <summary>
		/// Only a string member whose current instance is a StaticExtension with a known Type is
		/// written in qualified form; anything else is refused here.
		/// </summary>
		public override bool CanConvertToString(object value, IValueSerializerContext context)
		{
			IInstanceContext instanceContext = context as IInstanceContext;
			if (instanceContext != null && value is string && instanceContext.GetInstance() is zaldaNia.Markup.Primitives.StaticExtension extension)
			{
				return extension.Type != null;
			}
			return false;
		}

		public override string ConvertToString(object value, IValueSerializerContext context)
		{
			ValueSerializer typeSerializer = context.GetValueSerializerFor(typeof(Type));
			IInstanceContext instanceContext = context as IInstanceContext;
			if (instanceContext != null)
			{
				zaldaNia.Markup.Primitives.StaticExtension extension = instanceContext.GetInstance() as zaldaNia.Markup.Primitives.StaticExtension;
				if (typeSerializer != null && extension != null && extension.Type != null)
				{
					// For example, a Type written as "y:Brushes" with the member "Red" gives
					// "y:Brushes.Red".
					return typeSerializer.ConvertToString(extension.Type, context) + "." + value?.ToString();
				}
			}
			return base.ConvertToString(value, context);
		}

		/// <summary>
		/// Reading accepts any string and returns it unchanged; StaticExtension.ProvideValue
		/// resolves the name later.
		/// </summary>
		public override bool CanConvertFromString(string value, IValueSerializerContext context)
		{
			return true;
		}

		public override object ConvertFromString(string value, IValueSerializerContext context)
		{
			return value;
		}
	}

	/// <summary>
	/// Specialized serializer for the ImageSource type.
	/// During writing, if the image has been loaded from an uri, the uri will be used.
	/// During reading, the serializer will check for relative urls and load accordingly based on the base uri.
	/// </summary>
	internal class ImageSourceValueSerializer : System.Windows.Media.ImageSourceValueSerializer
	{
		public override bool CanConvertFromString(string value, IValueSerializerContext context)
		{			
			return true;
		}

		/// <summary>
		/// Absolute URIs are loaded directly. Relative ones are resolved against the IUriContext
		/// base URI, or else against the configured BaseUri. If no base is found, or the text is
		/// not a well-formed URI, the WPF base serializer handles it.
		/// </summary>
		public override object ConvertFromString(string value, IValueSerializerContext context)
		{
			if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
			{
				Uri uri = new Uri(value, UriKind.Absolute);
				if (uri.IsAbsoluteUri)
				{
					return new BitmapImage(uri);
				}
			}
			if (Uri.IsWellFormedUriString(value, UriKind.Relative))
			{
				Uri relativeUri = new Uri(value, UriKind.Relative);
				IUriContext uriContext = context.GetService(typeof (IUriContext)) as IUriContext;
				Uri baseUri = null;
				if (uriContext != null)
				{
					baseUri = uriContext.BaseUri;
				}
				else
				{
					IParseContext mappingContext = context.GetService(typeof (IParseContext)) as IParseContext;
					if (mappingContext != null)
					{
						string mappingBaseUri = mappingContext.GetValue<string>(ConfigurationKeys.BaseUri);
						if (!string.IsNullOrEmpty(mappingBaseUri))
						{
							// An absolute URI or a rooted file path becomes an absolute base;
							// anything else is kept as a relative base.
							if (IsWellFormedOrRooted(mappingBaseUri))
							{
								baseUri = new Uri(mappingBaseUri, UriKind.Absolute);
							}
							else
							{
								baseUri = new Uri(mappingBaseUri, UriKind.Relative);
							}
						}
					}
				}

				if (baseUri != null)
				{
					// BaseUri and UriSource are set between BeginInit and EndInit, so the relative
					// source is resolved against the base when initialization completes.
					BitmapImage image = new BitmapImage();
					image.BeginInit();
					image.BaseUri = baseUri;
					image.UriSource = relativeUri;
					image.EndInit();
					return image;
				}
			}

			//fallback
			return base.ConvertFromString(value, context);
		}

		public override string ConvertToString(object value, IValueSerializerContext context)
		{
			BitmapImage source = value as BitmapImage;
			IWriteContext mapping = context.GetService(typeof(IWriteContext)) as IWriteContext;
			if (source != null && source.UriSource != null)
			{
				Uri uri = source.UriSource;
				bool produceRelativeUri = false;

				if (mapping != null)
				{
					produceRelativeUri = mapping.GetValue<bool>(ConfigurationKeys.WriteRelativeUris);
				}

				if (!produceRelativeUri || source.BaseUri == null || IsWellFormedOrRooted(uri.ToString()))
				{
					return uri.ToString();
				}

				Uri sourceBaseUri = source.BaseUri;
				if (sourceBaseUri.IsAbsoluteUri)
				{
					Uri absoluteUri = new Uri(sourceBaseUri, uri);
					Uri baseUriToUse = null;
					IUriContext uriContext = context.GetService(typeof(IUriContext)) as IUriContext;
					if (uriContext != null)
					{
						baseUriToUse = uriContext.BaseUri;
					}
					else
					{
						// mapping is non-null here, because produceRelativeUri can only be true
						// when a write context was found.
						string configBaseUri = mapping.GetValue<string>(ConfigurationKeys.BaseUri);
						if (!string.IsNullOrEmpty(configBaseUri) && IsWellFormedOrRooted(configBaseUri))
						{
							baseUriToUse = new Uri(configBaseUri, UriKind.Absolute);
						}
					}

					// Without an absolute output base, the base serializer writes the value
					// instead.
					if (baseUriToUse != null)
					{
						return baseUriToUse.MakeRelativeUri(absoluteUri).ToString();
					}
				}
			}

			//fallback
			return base.ConvertToString(value, context);
		}

		private static bool IsWellFormedOrRooted(string baseUri)
		{
			return Uri.IsWellFormedUriString(baseUri, UriKind.Absolute) || Path.IsPathRooted(baseUri);
		}
	}

	/// <summary>
	/// Equality and ToString use only the name. The hash also mixes in T, which stays consistent
	/// because a SimpleRef with a different T never compares equal.
	/// </summary>
	public sealed class SimpleRef<T>
	{
		private readonly string name;
		private readonly T eq;
		private readonly int hcode;

		public SimpleRef([NotNull] string name, T reference = default(T))
		{
			this.name = name;
			this.eq = reference;
			// Computed once, from readonly fields, so the hash never changes for the object's
			// lifetime.
			hcode = this.name.GetHashCode()*1337 ^ typeof (T).GetHashCode();
		}

		[NotNull]
		public string Name
		{
			get { return name; }
		}

		public T Instance
		{
			get { return eq; }
		}

		public bool Equals([CanBeNull] SimpleRef<T> other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return Equals(other.name, name);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// The exact type check keeps a SimpleRef of a different T from comparing equal even
			// when the names match.
			if (obj.GetType() != typeof (SimpleRef<T>)) return false;
			return Equals((SimpleRef<T>) obj);
		}

		public override int GetHashCode()
		{
			return hcode;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
