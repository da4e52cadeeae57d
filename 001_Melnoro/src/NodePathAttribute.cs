using System;

/// <summary>
/// The folder a node is listed under in the diagram editor. The editor is not part of this build,
/// so nothing is kept.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodePathAttribute : Attribute
{
	public NodePathAttribute(string path)
	{
	}
}
