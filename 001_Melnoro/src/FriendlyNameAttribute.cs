using System;

/// <summary>
/// The name, and optionally a description, shown for a node, an output or an input parameter in
/// the diagram editor. The editor is not part of this build, so nothing is kept.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.Event)]
public class FriendlyNameAttribute : Attribute
{
	public FriendlyNameAttribute(string name, string description = null)
	{
	}
}
