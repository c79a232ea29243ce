using UnityEngine;

namespace ValroNex
{
    /// <summary>Marks an enum field whose values are flags (the editor shows a multi-choice).</summary>
    public class EnumFlagAttribute : PropertyAttribute
    {
    }
}
