/*
 * Trigger condition kinds and comparison operators, numbered implicitly from zero, so inserting a
 * member shifts every later value.
 */
namespace ValroNex.Triggers
{
    public enum ConditionType
    {
        Undefined,
        And,
        Or,
        Not,
        Event,
        IntValue,
        FloatValue,
        BoolValue,
        StringValue,
        SetValue,
        TriggerDisposed,
        BlockState
    }

    public enum ComparisonType
    {
        Equals,
        NotEquals,
        More,
        Less,
        MoreOrEqual,
        LessOrEqual
    }
}
