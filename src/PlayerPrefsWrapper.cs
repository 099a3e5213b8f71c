/*
 * Routes each preference call to one of three stores, chosen by the method's suffix. No suffix
 * goes to Unity's PlayerPrefs directly, Secure to SecurePrefs for encoded entries, and SecureCloud
 * to SecurePrefsiCloud. SecurePrefs itself writes its encoded names and values back through the
 * plain methods here, so a secure call passes through this class twice.
 */
using UnityEngine;


public static class PlayerPrefsWrapper
{
	// bool
	
	public static bool HasKey( string strKey )
	{
		return( PlayerPrefs.HasKey( strKey ) );
	}
	
	/// <summary>
	/// Checks only the encoded form of the name, so a plain entry stored under the same name is not
	/// found.
	/// </summary>
	public static bool HasKeySecure( string strKey )
	{
		return( SecurePrefs.HasKey( strKey ) );
	}
	
	// deletion
	
	public static void DeleteKey( string strKey )
	{
		PlayerPrefs.DeleteKey( strKey );
	}

	/// <summary>
	/// Removes both the encoded entry and any plain entry under the same name, because the
	/// one-argument SecurePrefs.DeleteKey allows plain keys.
	/// </summary>
	public static void DeleteKeySecure( string strKey )
	{
		SecurePrefs.DeleteKey( strKey );
	}
	
	/// <summary>
	/// Likewise clears both the encoded and the plain cloud entries.
	/// </summary>
	public static void DeleteKeySecureCloud( string strKey )
	{
		SecurePrefsiCloud.DeleteKey( strKey );
	}	
	
	// **********
	
	public static void LoadRepository( string repository_name )
	{
		
	}
	
	// **********
	
	public static void SaveRepository( string repository_name )
	{
		
	}
	
	public static void SaveRepositoryCloud( string repository_name )
	{
		
	}
	
	/// <summary>
	/// Deletes a single plain PlayerPrefs key named after the repository; a missing name leaves the
	/// store untouched.
	/// </summary>
	public static void DeleteRepository( string repository_name )
	{
		if( PlayerPrefs.HasKey( repository_name ) == true )
			PlayerPrefs.DeleteKey( repository_name );
	}

	// **********
		
	public static void SetInt( string strKey, int nValue )
	{
		PlayerPrefs.SetInt( strKey, nValue );
	}
	
	public static void SetIntSecure( string strKey, int nValue )
	{
		SecurePrefs.SetInt( strKey, nValue );
	}
	
	public static void SetIntSecureCloud( string strKey, int nValue )
	{
		SecurePrefsiCloud.SetInt( strKey, nValue );
	}

	/// <summary>
	/// PlayerPrefs returns the default when the key is missing, so a missing key and a stored
	/// default read the same.
	/// </summary>
	public static int GetInt( string strKey, int nDefaultValue = 0 )
	{
		return( PlayerPrefs.GetInt( strKey, nDefaultValue ) );
	}
	
	/// <summary>
	/// A stored secure value that cannot be parsed as an int is logged and replaced by the default
	/// instead of throwing.
	/// </summary>
	public static int GetIntSecure( string strKey, int nDefaultValue = 0 )
	{
		return( SecurePrefs.GetInt( strKey, nDefaultValue ) );
	}
	
	public static int GetIntSecureCloud( string strKey, int nDefaultValue = 0 )
	{
		return( SecurePrefsiCloud.GetInt( strKey, nDefaultValue ) );
	}

	// **********
	
	public static void SetFloat( string strKey, float fValue )
	{
		PlayerPrefs.SetFloat( strKey, fValue );
	}

	public static void SetFloatSecure( string strKey, float fValue )
	{
		SecurePrefs.SetFloat( strKey, fValue );
	}
	
	public static void SetFloatSecureCloud( string strKey, float fValue )
	{
		SecurePrefsiCloud.SetFloat( strKey, fValue );
	}
	
	public static float GetFloat( string strKey, float fDefaultValue = 0.0f )
	{
		return( PlayerPrefs.GetFloat( strKey, fDefaultValue ) );
	}
	
	public static float GetFloatSecure( string strKey, float fDefaultValue = 0.0f )
	{
		return( SecurePrefs.GetFloat( strKey, fDefaultValue ) );
	}

	public static float GetFloatSecureCloud( string strKey, float fDefaultValue = 0.0f )
	{
		return( SecurePrefsiCloud.GetFloat( strKey, fDefaultValue ) );
	}
	

	// **********
	
	public static void SetString( string strKey, string strValue )
	{
		PlayerPrefs.SetString( strKey, strValue );
	}
	
	public static void SetStringSecure( string strKey, string strValue )
	{
		SecurePrefs.SetString( strKey, strValue );
	}
	
	public static void SetStringSecureCloud( string strKey, string strValue )
	{
		SecurePrefsiCloud.SetString( strKey, strValue );
	}

	public static string GetString( string strKey, string strDefaultValue = "" )
	{
		return( PlayerPrefs.GetString( strKey, strDefaultValue ) );
	}
	
	public static string GetStringSecure( string strKey, string strDefaultValue = "" )
	{
		return( SecurePrefs.GetString( strKey, strDefaultValue ) );
	}
	
	public static string GetStringSecureCloud( string strKey, string strDefaultValue = "" )
	{
		return( SecurePrefsiCloud.GetString( strKey, strDefaultValue ) );
	}
}
