using System;

/// <summary>
/// Marks a node that a diagram gets or adds as a component on a scene object instead of creating
/// it with new.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeBindAsComponentAttribute : Attribute
{
}
