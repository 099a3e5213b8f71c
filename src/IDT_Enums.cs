/// <summary>
/// Options of the UV shifter (ShiftData): what is shifted, which material instance and UV set.
/// </summary>
public class IDT_Enums
{
	public enum EShiftChannels { TEXTURE, MESH }
	public enum EMaterialInstance { SHARED, INSTANCE }
	public enum EUVChannel { UV, UV2 }
}
