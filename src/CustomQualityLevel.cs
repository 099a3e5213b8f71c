/// <summary>
/// Quality levels run from VeryLow 0 to VeryHigh 4, so integer comparisons follow this order.
/// </summary>
public enum CustomQualityLevel
{
	VeryLow,
	Low,
	Medium,
	High,
	VeryHigh
}
