/// <summary>
/// Enumeration with two values, Normal and Fixed, for classifying conditions.
/// </summary>
public enum ConditionType
{
    Normal,
    Fixed
}
