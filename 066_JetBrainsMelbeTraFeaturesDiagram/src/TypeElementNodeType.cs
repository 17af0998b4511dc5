using System;

/// <summary>The type element node type.</summary>
[Flags]
public enum TypeElementNodeType
{
  /// <summary>The unknown.</summary>
  Unknown = 0,

  /// <summary>The instance.</summary>
  Instance = 1,

  /// <summary>The interface.</summary>
  Interface = 2,

  /// <summary>The abstract.</summary>
  Abstract = 4,

  /// <summary>The util.</summary>
  Util = 8,

  /// <summary>The logic owner.</summary>
  LogicOwner = 16,

  /// <summary>The struct.</summary> 
  Struct = 32
}
