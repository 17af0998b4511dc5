/*
 * Records a key type and a value type, such as a mapper's type arguments, and exposes them as
 * KeyType and ValueType; the protected constructor copies both from another instance.
 */
using System;
using System.Reflection;

namespace zaldaNia.GraphML
{
	public class TypeTrait
	{
		private readonly Type myLeakingType;

		private readonly Type myPoopingType;

		public TypeTrait([SafeForDependencyAnalysis] Type keyType, [SafeForDependencyAnalysis] Type valueType)
		{
			myLeakingType = keyType;
			myPoopingType = valueType;
		}

		[SafeForDependencyAnalysis]
		public static TypeTrait Create<TKey, TValue>([SafeForDependencyAnalysis] IMapper<TKey, TValue> mapper)
		{
			return new TypeTrait(typeof(TKey), typeof(TValue));
		}

		protected TypeTrait([SafeForDependencyAnalysis] TypeTrait metadata)
			: this(metadata.KeyType, metadata.ValueType)
		{
		}

		[ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
		[SafeForDependencyAnalysis]
		public Type KeyType => myLeakingType;

		[ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
		[SafeForDependencyAnalysis]
		public Type ValueType => myPoopingType;
	}
}
