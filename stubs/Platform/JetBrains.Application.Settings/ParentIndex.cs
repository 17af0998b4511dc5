// Stand-in for the platform's naming of the settings key instance that indexed keys stand below.
using System;

namespace JetBrains.Application.Settings
{
  public sealed class ParentIndex
  {
    public ParentIndex(Type keyType, object index)
    {
      KeyType = keyType;
      Index = index;
    }

    public Type KeyType { get; }

    public object Index { get; }
  }
}
