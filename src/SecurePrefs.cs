/*
 * Stores preferences with both the key name and the value XOR-encoded as strings, written through
 * PlayerPrefsWrapper's plain methods. Typed setters format numbers as text and typed getters parse
 * the decoded text back. Encrypt and Decrypt share a static key index that each call resets, so
 * equal names always encode to equal strings and lookups find their entries. The two From...
 * methods move a single entry between plain typed storage and encoded storage, using delegate
 * tables indexed by KeyType.
 */
using System;


public static class SecurePrefs
{
    public enum KeyType { Float, Int, String }
	
	private delegate object GetKeyDelegate( string name, string defaultValue );
	private delegate object SetKeyDelegate( string name, string value );
		
	/// <summary>
	/// Each input byte is XORed with the next key byte, wrapping back to the first key byte at the
	/// end.
	/// </summary>
	private static byte[]				m_bytesKey = System.Text.Encoding.ASCII.GetBytes( "PREFS_KEY_PLACEHOLDER" );
	private static int					m_nCurrKeyIndex = 0;
	/// <summary>
	/// Indexed by (int)KeyType. The getters read a typed plain entry, where an empty default means
	/// zero; the setters parse the text, write a typed plain entry and return the parsed value.
	/// </summary>
	private static GetKeyDelegate[]		s_GetPrefs = new GetKeyDelegate[3];
	private static SetKeyDelegate[]		s_SetPrefs = new SetKeyDelegate[3];
	
	static SecurePrefs()
	{
		s_GetPrefs[(int)(KeyType.String)] = delegate( string name, string defaultValue ) {
			return( PlayerPrefsWrapper.GetString( name, defaultValue ) );
		};
		s_GetPrefs[(int)(KeyType.Int)] = delegate( string name, string defaultValue ) {
			return( defaultValue != string.Empty ? (object)PlayerPrefsWrapper.GetInt( name, Int32.Parse( defaultValue ) ) :
				(object)PlayerPrefsWrapper.GetInt( name ) );
		};
		s_GetPrefs[(int)(KeyType.Float)] = delegate( string name, string defaultValue ) {
			return( defaultValue != string.Empty ? (object)PlayerPrefsWrapper.GetFloat( name, Single.Parse( defaultValue ) ) :
				(object)PlayerPrefsWrapper.GetFloat( name ) );
		};
		
		s_SetPrefs[(int)(KeyType.String)] = delegate( string name, string value ) {
			PlayerPrefsWrapper.SetString( name, value );
			return( value );
		};
		s_SetPrefs[(int)(KeyType.Int)] = delegate( string name, string value ) {
			int	nResult = Int32.Parse( value );
			PlayerPrefsWrapper.SetInt( name, nResult );
			return( nResult );
		};
		s_SetPrefs[(int)(KeyType.Float)] = delegate( string name, string value ) {
			float fResult = Single.Parse( value );
			PlayerPrefsWrapper.SetFloat( name, Single.Parse( value ) );
			return( fResult );
		};
	}
		
	/// <summary>
	/// Only the encoded name counts here, unlike the two-argument overload with allowUncrypted set
	/// to true.
	/// </summary>
	public static bool HasKey( string name )
	{
		return( PlayerPrefsWrapper.HasKey( Encrypt( name ) ) );
	}
	
	public static bool HasKey( string name, bool allowUncrypted )
	{
		string	strEncrypted = Encrypt( name );
		
		if( PlayerPrefsWrapper.HasKey( strEncrypted ) == true )
			return( true );
		return( allowUncrypted == true ? PlayerPrefsWrapper.HasKey( name ) : false );
	}
		
	public static void DeleteKey( string name )
	{
		DeleteKey( name, true );
	}
	
	/// <summary>
	/// Each form is removed only if present; passing false leaves the plain entry untouched, which
	/// FromEncryptedToUnencrypted relies on.
	/// </summary>
	public static void DeleteKey( string name, bool allowUncrypted )
	{
		// encrypted version
		string	strEncrypted = Encrypt( name );
	
		if( PlayerPrefsWrapper.HasKey( strEncrypted ) == true )
			PlayerPrefsWrapper.DeleteKey( strEncrypted );
		
		if( ( allowUncrypted == true ) && ( PlayerPrefsWrapper.HasKey( name ) == true ) )
			PlayerPrefsWrapper.DeleteKey( name );
	}
	
	public static void SetInt( string name, int value )
	{
		SetString( name, value.ToString(), KeyType.Int );
	}
	
	/// <summary>
	/// The default is passed as text, so a missing key parses back to the default, and stored text
	/// that is not an int is logged and also gives the default. Example: after SetInt("a", 42),
	/// decoding yields "42" and the call returns 42.
	/// </summary>
	public static int GetInt( string name, int defaultValue )
	{
		try {
			return( Int32.Parse( GetString( name, defaultValue.ToString(), KeyType.Int ) ) );
		}
		catch( Exception e ) {
			UnityEngine.Debug.LogError( "PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name );
		}
		return( defaultValue );
	}

	public static void SetFloat( string name, float value )
	{
		SetString( name, value.ToString(), KeyType.Float );
	}
	
	public static float GetFloat( string name, float defaultValue )
	{
		try {
			return( Single.Parse( GetString( name, defaultValue.ToString(), KeyType.Float ) ) );
		}
		catch( Exception e ) {
			 UnityEngine.Debug.LogError( "PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name );
		}
		return( defaultValue );
	}
	
	public static void SetString( string name, string value )
	{
		SetString( name, value, KeyType.String );
	}
	
	public static string GetString( string name, string defaultValue )
	{
		return( GetString( name, defaultValue, KeyType.String ) );
	}
	
	/// <summary>
	/// Decodes the entry, writes it as a typed plain entry through the setter table, then deletes
	/// only the encoded form so the new plain entry survives. Returns the typed value, or null when
	/// no encoded entry exists.
	/// </summary>
	public static object FromEncryptedToUnencrypted( string name, KeyType type )
	{
		if( HasKey( name ) == true )
		{
			string	strValue = GetString( name, string.Empty, type );
			
			object value = s_SetPrefs[(int)type]( name, strValue );
			DeleteKey( name, false );
			return value;
		}
		return( null );
	}

	
	/// <summary>
	/// Reads the typed plain value, deletes the plain entry and stores the value's text encoded;
	/// returns null when no plain entry exists.
	/// </summary>
	public static object FromUnencrypredToEncrypted( string name, KeyType type )
	{
		if( PlayerPrefsWrapper.HasKey( name ) == true )
		{
			object	value = s_GetPrefs[(int)type]( name, string.Empty );	

			PlayerPrefsWrapper.DeleteKey( name );
			SetString( name, value.ToString(), type );
			return( value );
		}
		return( null );
	}	
	
	private static void SetString( string name, string value, KeyType type )
	{
		// Name and value are encoded separately, each starting at key index 0, so the stored name
		// is the same on every write.
		string	strNameEncrypted = Encrypt( name );
		string	strValueEncrypted = Encrypt( value );
		
		PlayerPrefsWrapper.SetString( strNameEncrypted, strValueEncrypted );
	}
	
	private static string GetString( string name, string defaultValue, KeyType type )
	{
		string	strEncrypted = Encrypt( name );
		
		// The stored value is encoded and is decoded before returning; a missing entry returns the
		// caller's default as given.
		if( PlayerPrefsWrapper.HasKey( strEncrypted ) == true )
		{
			string	strValueEncrypted = PlayerPrefsWrapper.GetString( strEncrypted, string.Empty );
			string	strValue = Decrypt( strValueEncrypted );
			
			return( strValue );
		}
		return( defaultValue );
	}
	
	public static string Encrypt( string strDecrypted )
	{
		string	strEncrypted = string.Empty;
		
		if( strDecrypted != string.Empty )
		{
			byte[]	bytesDecrypted = System.Text.Encoding.ASCII.GetBytes( strDecrypted );
			byte	byteValue;
			
			m_nCurrKeyIndex = 0;
			for( int i = 0; i < bytesDecrypted.Length; i++ )
			{
				byteValue = (byte)( bytesDecrypted[i] ^ m_bytesKey[m_nCurrKeyIndex] );
				// XOR results below 50 are written as '$' followed by the value plus 50, and
				// results above 120 as '#' followed by the value minus 50. Every encoded character
				// is therefore at least 50, so '$' (36) and '#' (35) can only be markers. Example:
				// a result of 10 becomes '$' then char 60, and 125 becomes '#' then char 75.
				if( byteValue < 50 )
				{
					strEncrypted += '$';
					byteValue += 50;
				}
				else if( byteValue > 120 )
				{
					strEncrypted += '#';
					byteValue -= 50;
				}	
				strEncrypted += (char)byteValue;
				
				if( ++m_nCurrKeyIndex >= m_bytesKey.Length )
					m_nCurrKeyIndex = 0;
			}
		}
		return( strEncrypted );
	}
	
	public static string Decrypt( string strEncrypted )
	{
		string	strDecrypted = string.Empty;
		
		if( strEncrypted != string.Empty )
		{
			byte[]	bytesEncrypted = System.Text.Encoding.ASCII.GetBytes( strEncrypted );
			byte	byteValue;
		
			m_nCurrKeyIndex = 0;
			for( int i = 0; i < bytesEncrypted.Length; i++ )
			{
				byteValue = bytesEncrypted[i];
				
				// A marker consumes the next character and reverses its shift before the XOR: '$'
				// then 60 gives 10 again. Because the key index restarted at 0 as in Encrypt,
				// XORing with the same key byte restores the input.
				if( byteValue == (byte)'$' )
				{
					i++;
					byteValue = bytesEncrypted[i];
					byteValue -= 50;
				}
				else if( byteValue == (byte)'#' )
				{
					i++;
					byteValue = bytesEncrypted[i];
					byteValue += 50;
				}
				
				strDecrypted += (char)( byteValue ^ m_bytesKey[m_nCurrKeyIndex] );
				
				if( ++m_nCurrKeyIndex >= m_bytesKey.Length )
					m_nCurrKeyIndex = 0;
			}
		}
		return( strDecrypted );
	}	
}
