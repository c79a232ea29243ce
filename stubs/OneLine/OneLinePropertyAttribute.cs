// Stand-in for the OneLine inspector library: the attribute that draws a field on one line in the editor (no effect at run time).
using System;

[AttributeUsage(AttributeTargets.Field)]
public class OneLinePropertyAttribute : Attribute
{
    public bool DrawTitle { get; set; } = true;
    public int Space { get; set; }
    public int[] Weights { get; set; }
}
