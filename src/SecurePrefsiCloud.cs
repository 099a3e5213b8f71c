/*
 * Mirrors SecurePrefs for cloud storage: names and values are XOR-encoded, written through
 * iCloudPrefsWrapper, stored as text and parsed on read. Encoding works on UTF-16 characters with
 * int arithmetic against a string key, not on ASCII bytes, and logs a warning when an XOR result
 * exceeds 127. HasKey(name) also accepts a plain entry. The delegate tables used by the migration
 * methods supply their own defaults when the plain key is missing.
 */
using System;
using UnityEngine;

public static class SecurePrefsiCloud
{
    public enum KeyType { Float, Int, String }
	
	private delegate object GetKeyDelegate( string name, string defaultValue );
	private delegate object SetKeyDelegate( string name, string value );
		
	/// <summary>
	/// Each input character is XORed with the next key character, wrapping back to the first key
	/// character at the end.
	/// </summary>
	private static string				m_strKey = "PREFS_KEY_PLACEHOLDER";
	private static int					m_nCurrKeyIndex = 0;
	/// <summary>
	/// Indexed by (int)KeyType. Each getter returns the plain entry if present; otherwise it
	/// returns the given default, parsed for Int and Float, or zero when the default is empty.
	/// </summary>
	private static GetKeyDelegate[]		s_GetPrefs = new GetKeyDelegate[3];
	private static SetKeyDelegate[]		s_SetPrefs = new SetKeyDelegate[3];
	
	static SecurePrefsiCloud()
	{
		s_GetPrefs[(int)(KeyType.String)] = delegate( string name, string defaultValue ) {
			return( iCloudPrefsWrapper.hasKey( name ) == true ? (object)iCloudPrefsWrapper.getString( name ) :  (object)defaultValue );
		};
		s_GetPrefs[(int)(KeyType.Int)] = delegate( string name, string defaultValue ) {
			return( iCloudPrefsWrapper.hasKey( name ) == true ? (object)iCloudPrefsWrapper.getInt( name ) :
				( defaultValue != string.Empty ? (object)Int32.Parse( defaultValue ) : (object)0 ) );
		};
		s_GetPrefs[(int)(KeyType.Float)] = delegate( string name, string defaultValue ) {
			return( iCloudPrefsWrapper.hasKey( name ) == true ? (object)iCloudPrefsWrapper.getFloat( name ) :
				( defaultValue != string.Empty ? (object)Single.Parse( defaultValue ) : (object)0.0f ) );
		};
		
		s_SetPrefs[(int)(KeyType.String)] = delegate( string name, string value ) {
			iCloudPrefsWrapper.setString( name, value );
			return( value );
		};
		s_SetPrefs[(int)(KeyType.Int)] = delegate( string name, string value ) {
			int	nResult = Int32.Parse( value );
			iCloudPrefsWrapper.setInt( name, nResult );
			return( nResult );
		};
		s_SetPrefs[(int)(KeyType.Float)] = delegate( string name, string value ) {
			float fResult = Single.Parse( value );
			iCloudPrefsWrapper.setFloat( name, Single.Parse( value ) );
			return( fResult );
		};
	}
		
	/// <summary>
	/// Unlike SecurePrefs.HasKey(name), this also returns true for a plain entry under the
	/// unencoded name.
	/// </summary>
	public static bool HasKey( string name )
	{
		return( HasKey( name, true ) );
	}
	
	public static bool HasKey( string name, bool allowUncrypted )
	{
		string	strEncrypted = Encrypt( name );
		
		if( iCloudPrefsWrapper.hasKey( strEncrypted ) == true )
			return( true );
		return( allowUncrypted == true ? iCloudPrefsWrapper.hasKey( name ) : false );
	}
		
	public static void DeleteKey( string name )
	{
		DeleteKey( name, true );
	}
	
	/// <summary>
	/// Passing false keeps the plain entry, which FromEncryptedToUnencrypted relies on after
	/// writing it.
	/// </summary>
	public static void DeleteKey( string name, bool allowUncrypted )
	{
		// encrypted version
		string	strEncrypted = Encrypt( name );
	
		if( iCloudPrefsWrapper.hasKey( strEncrypted ) == true )
			iCloudPrefsWrapper.removeObjectForKey( strEncrypted );
		
		if( ( allowUncrypted == true ) && ( iCloudPrefsWrapper.hasKey( name ) == true ) )
			iCloudPrefsWrapper.removeObjectForKey( name );
	}
	
	public static void SetInt( string name, int value )
	{
		SetString( name, value.ToString(), KeyType.Int );
	}
	
	/// <summary>
	/// A missing key parses the default's own text back, and stored text that cannot be parsed is
	/// logged and replaced by the default.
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
	/// Checks only the encoded form, so a plain entry on its own does not start a migration.
	/// </summary>
	public static object FromEncryptedToUnencrypted( string name, KeyType type )
	{
		if( HasKey( name, false ) == true )
		{
			string	strValue = GetString( name, string.Empty, type );
			
			// Writes the decoded text as a typed plain entry and keeps the parsed value to return,
			// then deletes only the encoded form.
			object value = s_SetPrefs[(int)type]( name, strValue );
			DeleteKey( name, false );
			return value;
		}
		return( null );
	}
	
	public static object FromUnencrypredToEncrypted( string name, KeyType type )
	{
		// Reads the typed plain value, removes the plain entry and stores the value's text
		// encoded; returns null when no plain entry exists.
		if( iCloudPrefsWrapper.hasKey( name ) == true )
		{
			object	value = s_GetPrefs[(int)type]( name, string.Empty );	

			iCloudPrefsWrapper.removeObjectForKey( name );
			SetString( name, value.ToString(), type );
			return( value );
		}
		return( null );
	}	
	
	private static void SetString( string name, string value, KeyType type )
	{
		// Each Encrypt call restarts the key at index 0, so a given name always maps to the same
		// stored name.
		string	strNameEncrypted = Encrypt( name );
		string	strValueEncrypted = Encrypt( value );
		
		iCloudPrefsWrapper.setString( strNameEncrypted, strValueEncrypted );
	}
	
	private static string GetString( string name, string defaultValue, KeyType type )
	{
		string	strEncrypted = Encrypt( name );
		
		if( iCloudPrefsWrapper.hasKey( strEncrypted ) == true )
		{
			string	strValueEncrypted = iCloudPrefsWrapper.getString( strEncrypted );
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
			int	nValue;
			
			m_nCurrKeyIndex = 0;
			for( int i = 0; i < strDecrypted.Length; i++ )
			{
				nValue = (char)( strDecrypted[i] ^ m_strKey[m_nCurrKeyIndex] );
				// Uses the same escaping as SecurePrefs, so encoded characters are never below 50
				// and the markers stay unambiguous. Because the arithmetic is on int, results
				// above 127 still round-trip: 200 is stored as '#' followed by char 150.
				if( nValue < 50 )
				{
					strEncrypted += '$';
					nValue += 50;
				}
				else if( nValue > 120 )
				{
					// Warns with the input and the position but still encodes the character.
					if( nValue > 127 )
						UnityEngine.Debug.LogWarning( "Encrypt: " + strDecrypted + " / " + i + ", " + nValue );
					
					strEncrypted += '#';
					nValue -= 50;
				}	
				strEncrypted += (char)nValue;
				
				if( ++m_nCurrKeyIndex >= m_strKey.Length )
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
			int	nValue;
		
			m_nCurrKeyIndex = 0;
			for( int i = 0; i < strEncrypted.Length; i++ )
			{
				nValue = strEncrypted[i];
				
				// A marker consumes the following character and reverses its shift: '#' then 150
				// gives 200, and XORing with the same key character restores the original.
				if( nValue == '$' )
				{
					i++;
					nValue = strEncrypted[i];
					nValue -= 50;
				}
				else if( nValue == '#' )
				{
					i++;
					nValue = strEncrypted[i];
					nValue += 50;
				}
				
				int nDecrypted = (char)( nValue ^ m_strKey[m_nCurrKeyIndex] );
				strDecrypted += (char)nDecrypted;
				
				if( ++m_nCurrKeyIndex >= m_strKey.Length )
					m_nCurrKeyIndex = 0;
			}
		}
		return( strDecrypted );
	}	
}
