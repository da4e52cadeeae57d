using System;

/// <summary>
/// The folder a node is listed under in the diagram editor.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodePathAttribute : Attribute
{
	public string Path { get; private set; }

	public NodePathAttribute(string path)
	{
		Path = path;
	}
}
