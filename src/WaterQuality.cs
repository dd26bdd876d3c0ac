/// <summary>
/// Water quality levels, where larger values mean higher quality.
/// </summary>
public enum WaterQuality
{
    High = 2,
    Medium = 1,
    Low = 0,
}
