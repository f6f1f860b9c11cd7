/// <summary>
/// 触发器开关类型
/// Instant and Sequence start the targets once and stop watching; the Sustained kinds also retrieve
/// them when a trigger goes off. The Sequence kinds require the triggers in order.
/// </summary>
public enum ToggleType
{
    Instant,
    Sequence,
    Sustained,
    SustainedSequence
}
