using System;

/// <summary>
/// The name, and optionally a description, shown for a node, an output or an input parameter in
/// the diagram editor.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.Event)]
public class FriendlyNameAttribute : Attribute
{
	public string Name { get; private set; }

	public string Description { get; private set; }

	public FriendlyNameAttribute(string name) : this(name, null)
	{
	}

	public FriendlyNameAttribute(string name, string description)
	{
		Name = name;
		Description = description;
	}
}
