/*
 * Parses a value from an XML node and stores it in a V3BR mapper under a key. ParseDataCore first
 * picks a data node: the node itself, or its first child that is not a comment or processing
 * instruction, or else empty text. It then either raises the Deserializer event, which a handler
 * must mark handled, or falls back to context.G0ya. Unless AlwaysApply is set, q0Ne skips
 * processing when W3pg() holds and the current key already maps to I3pV.
 */
namespace zxGs
{
	using System;
	using System.Xml.Linq;

	public class MapperInputHandler<TKey, TData> : M3pP<TKey, TData>
	{
		/// <summary>
		/// With no deserializer, parsing always goes through G0ya.
		/// </summary>
		public MapperInputHandler() : this((EventHandler<DeserializeEventArgs>) null, typeof(TData))
		{
		}

		private V3BR<TKey, TData> mapper = new u3YR<TKey, TData>();

		public MapperInputHandler(
			[CanBeNull] EventHandler<DeserializeEventArgs> deserializer,
			[CanBeNull] Type deserializerTargetType = null)
		{
			Deserializer = deserializer;
			DeserializerTargetType = deserializerTargetType;
		}

		[Fxfb]
		public V3BR<TKey, TData> Mapper
		{
			get
			{
				return mapper;
			}
			set
			{
				if (value == null)
				{
					// SetValue and q0Ne index the mapper without checks, so it must never be null.
					throw new System.ArgumentNullException();
				}
				mapper = value;
			}
		}

		private bool alwaysApply;

		public bool GetAlwaysApply()
		{
			return alwaysApply;
		}

		public void SetAlwaysApply(bool value)
		{
			alwaysApply = value;
		}

		private bool useNodeDirectly;

		public bool GetUseNodeDirectly()
		{
			return useNodeDirectly;
		}

		public void SetUseNodeDirectly(bool value)
		{
			useNodeDirectly = value;
		}

		private EventHandler<DeserializeEventArgs> deserializer;

		[CanBeNull]
		public EventHandler<DeserializeEventArgs> Deserializer
		{
			get
			{
				return deserializer;
			}
			set
			{
				deserializer = value;
			}
		}

		private Type deserializerTargetType;

		[CanBeNull]
		public Type DeserializerTargetType
		{
			get
			{
				return deserializerTargetType;
			}
			set
			{
				deserializerTargetType = value;
			}
		}

		protected override void SetValue(YxaD context, TKey key, TData data)
		{
			mapper[key] = data;
		}

		public override void q0Ne(YxaD context)
		{
			if (!GetAlwaysApply())
			{
				if (W3pg())
				{
					TKey key = context.GetCurrent<TKey>();
					// Static object.Equals also matches a null stored value to a null I3pV.
					if (object.Equals(mapper[key], I3pV))
					{
						return;
					}
				}
			}
			base.q0Ne(context);
		}

		protected override TData ParseDataCore(YxaD context, XObject node)
		{
			XObject dataNode = GetDataNode(context, node);
			if (dataNode == null)
			{
				// Missing data is parsed as empty text, so handlers and G0ya always get a node.
				dataNode = new XText(string.Empty);
			}
			if (Deserializer != null)
			{
				DeserializeEventArgs e = new DeserializeEventArgs(context, dataNode, DeserializerTargetType);
				Deserializer(this, e);
				if (e.GetHandled())
				{
					return (TData) e.Result;
				}
				// An unhandled event is an error; it never falls back to G0ya.
				throw new DeserializationException("Could not deserialize " + (node == null ? null : node.ToString()));
			}
			return context.G0ya<TData>(context, dataNode);
		}

		[CanBeNull]
		protected virtual XObject GetDataNode(
			[Fxfb] YxaD context,
			[Fxfb] XObject node)
		{
			if(GetUseNodeDirectly())
			{
				return node;
			}

			// The node must be an XElement here, otherwise the cast throws.
			foreach (XNode child in a3pt.e((XElement) node))
			{
				if (child.NodeType == System.Xml.XmlNodeType.ProcessingInstruction)
				{
					continue;
				}

				if (child.NodeType == System.Xml.XmlNodeType.Comment)
				{
					continue;
				}

				return child;
			}

			return null;
		}

	}
}
