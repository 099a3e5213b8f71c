/// <summary>
/// Plain pair of integer fields, len and val, with no behaviour.
/// </summary>
internal class BitString
{
	public int len;
	public int val;
}
