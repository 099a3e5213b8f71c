/// <summary>
/// Bloom render choices from Off 0 to Ext2 5, with Off as the type's default value.
/// </summary>
public enum BloomRenderMethod
{
	Off,
	Full,
	Fast,
	Old,
	Ext,
	Ext2
}
