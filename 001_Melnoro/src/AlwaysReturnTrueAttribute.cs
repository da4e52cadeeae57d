using System;

/// <summary>
/// Marks a bool output that is always true, so its links always fire after an input.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AlwaysReturnTrueAttribute : Attribute
{
}
