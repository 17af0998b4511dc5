/*
 * Carries one XML node and its YxaD context to a deserialize handler, which answers by setting
 * Result. Setting Result also marks the event handled, and the value is checked against TargetType
 * when both are non-null.
 */
namespace zxGs
{
	using System;
	using System.Xml.Linq;

	public sealed class DeserializeEventArgs : EventArgs
	{
		public DeserializeEventArgs(
			[Fxfb] YxaD context,
			[Fxfb] XObject xmlNode,
			[CanBeNull] Type targetType)
		{
			Context = context;
			XmlNode = xmlNode;
			TargetType = targetType;
		}

		private object result;

		[CanBeNull]
		public Type TargetType
		{
			get
			{
				return targetType;
			}
			private set
			{
				targetType = value;
			}
		}
		
		[CanBeNull]
		public object Result
		{
			get
			{
				return result;
			}
			set
			{
				// A null TargetType or a null value skips the type check, so null is always
				// accepted.
				if (TargetType != null
					&& value != null
					&& TargetType.IsInstanceOfType(value) == false)
				{
					throw new System.ArgumentException((("Value needs to be of type " + TargetType) + ""), "value");
				}
				result = value;
				SetHandled(true);
			}
		}

		private bool handled;

		public bool GetHandled()
		{
			return handled;
		}

		public void SetHandled(bool value)
		{
			handled = value;
		}

		private Type targetType;

		private YxaD context;

		[Fxfb]
		public YxaD Context
		{
			get
			{
				return context;
			}
			private set
			{
				context = value;
			}
		}

		private XObject xmlNode;

		[Fxfb]
		public XObject XmlNode
		{
			get
			{
				return xmlNode;
			}
			private set
			{
				xmlNode = value;
			}
		}
	}
}
