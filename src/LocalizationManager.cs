/*
 * Holds every localized string and texture table, picks the active language at startup and
 * announces language changes to listeners. Awake restores the saved index into the
 * supported-language list, or detects the system language when none is saved. It then builds
 * dictionaries from the serialized rows, so the dictionary lookups work only after Awake. Text
 * rows keep the ID in column 0 and each language at column (int)language + 1. LoadLanguage saves
 * the choice and, when anyone is subscribed, rebuilds the glyph font through a coroutine and
 * raises EventNewLanguageLoaded, which text meshes and textures answer by calling GetText or
 * GetTextureText again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour 
{
   /// <summary>
   /// Enum values double as indices: _LanguagesData[(int)id] and text column (int)id + 1. NOTES (0)
   /// reads column 1 and ENGLISH reads column 2, so reordering or inserting values shifts every
   /// table.
   /// </summary>
   public enum ELanguageID
	{
		NOTES = 0,
		ENGLISH,
		POLISH,
		ITALIAN,
		SPANISH,
		FRENCH,
		GERMAN,
		RUSSIAN,
		JAPANESE,
		CHINESE_SIMPLIFIED,
        KOREAN,
        PORTUGUESE,
        CHINESE_TRADITIONAL,
        ARABIC
    }
	[Serializable]
	public class LanguageData
	{
		public ELanguageID _LanguageID;
		public Font _Font;
		public Texture _TexturePage;
		/// <summary>
		/// Deduplicated characters from this language's column, rebuilt by UpdateCharactersList; it
		/// stays empty when _defaultFont is set, because those languages share the manager's
		/// _CharactersList.
		/// </summary>
		public string _CharactersList;
        public bool _defaultFont;
	}

	[Serializable]
	public class Row
	{
		/// <summary>
		/// Column 0 is the string ID; column (int)ELanguageID + 1 is the translation.
		/// </summary>
		public string[] _Columns;
	}
	
    [Serializable]
    public class TextureRow
    {
        public string _TextID = string.Empty;
        /// <summary>
        /// Indexed by (int)ELanguageID itself; the ID is kept in _TextID rather than in a column.
        /// </summary>
        public Texture[] _Columns;
    }
	
	public LanguageData[]	_LanguagesData;	// tu wkladamy czcionki, ich ID oraz tekstury stron
	public Row[]			_Text;
    public TextureRow[] _TextureText;
	public float            _DirtScale = 2;
    public float            _DirtScaleChinese = 4;

	public string			_CharactersList;

    private Texture m_TextureDirt;
	
    public static LocalizationManager singleton;
	
    public static event Action<ELanguageID> EventNewLanguageLoaded;

    private ELanguageID[] m_SupportedLanguages = null;
    public ELanguageID[] m_SupportedLanguagesIOS = null;
    public ELanguageID[] m_SupportedLanguagesAndroid = null;
    /// <summary>
    /// Index into m_SupportedLanguages, not an enum value; this index is what gets saved in player
    /// prefs.
    /// </summary>
    private int m_nSelectedLanguage;

    private ELanguageID m_eSelectedLanguage = ELanguageID.ENGLISH;
    public ELanguageID SelectedLanguage
    {
        get { return m_eSelectedLanguage; }
    }

    private Dictionary<ELanguageID, LanguageData> m_vData = new Dictionary<ELanguageID, LanguageData>();
    private Dictionary<string, Row>                 m_vText = new Dictionary<string, Row>();
    private Dictionary<string, TextureRow> m_vTextureText = new Dictionary<string, TextureRow>();

    private Font m_DefaultFont;
    public Material[] m_TextMaterials;
	

	void Awake()
	{
        // The Android list is used here on every platform.
        m_SupportedLanguages = m_SupportedLanguagesAndroid;
        
        if(m_TextMaterials.Length > 0)
        {
            if(m_TextMaterials[0].HasProperty("_DirtTex"))
            {
                m_TextureDirt = m_TextMaterials[0].GetTexture("_DirtTex");
            }
        }
        
        // The default -1 means nothing has been saved yet and triggers system-language detection
        // below.
        m_nSelectedLanguage = PlayerPrefsWrapper.GetIntSecure("SelectedLanguage", -1);

        // Example: a saved 5 with three supported languages resets to index 0.
        if(m_nSelectedLanguage >= m_SupportedLanguages.Length)
        {
            m_nSelectedLanguage = 0;
        }

        if(m_nSelectedLanguage < 0)
        {
            m_eSelectedLanguage = GetSystemLanguage();

            // Example: system German with supported [ENGLISH, POLISH, GERMAN] gives index 2, which
            // is saved and read back directly on the next launch.
            for(int i = 0; i < m_SupportedLanguages.Length; i++)
            {
                if(m_eSelectedLanguage == m_SupportedLanguages[i])
                {
                    m_nSelectedLanguage = i;
                    break;
                }
            }

            // A system language missing from the list falls back to the first entry.
            if (m_nSelectedLanguage < 0)
            {
                m_nSelectedLanguage = 0;
                m_eSelectedLanguage = ELanguageID.ENGLISH;
            }

            PlayerPrefsWrapper.SetIntSecure("SelectedLanguage", m_nSelectedLanguage);
        }

        if ((int)m_eSelectedLanguage > (int)ELanguageID.ARABIC)
        {
            m_nSelectedLanguage = 0;
            m_eSelectedLanguage = ELanguageID.ENGLISH;
        }
        // The supported list decides the final language: the enum picked above is overwritten by
        // the entry at the index.
        m_eSelectedLanguage = m_SupportedLanguages[m_nSelectedLanguage];

        // Set before the dictionaries are filled; LocalizationTextMesh.Start reads
        // SelectedLanguage through it.
        singleton = this;
        for (int i = 0; i < _LanguagesData.Length; i++)
        {
            // Dictionary.Add throws on a duplicate key, so a repeated language ID, text ID (column
            // 0) or texture ID stops Awake here.
            m_vData.Add(_LanguagesData[i]._LanguageID, _LanguagesData[i]);
        }

        for (int i = 0; i < _Text.Length; i++)
        {
            m_vText.Add(_Text[i]._Columns[0], _Text[i]);
        }

        for (int i = 0; i < _TextureText.Length; i++)
        {
            m_vTextureText.Add(_TextureText[i]._TextID, _TextureText[i]);
        }
	}
	private TextMesh m_LangTextMesh;
	
    private bool m_bDefaultFontLoaded = false;
	/// <summary>
	/// Starts one frame after BuildFont. Reloads Arial Black from Resources, unloading the previous
	/// copy, and gives the hidden TextMesh either the shared list in normal style or the language's
	/// own list in bold. It then points every text material at the font texture and rescales the
	/// dirt tiling.
	/// </summary>
	IEnumerator BuildFontC()
	{
        yield return 0;
        
        int nLang = (int)m_eSelectedLanguage;
        bool bFirstLoad = false;

        if (m_DefaultFont != null)
            Resources.UnloadAsset(m_DefaultFont);
        else
            bFirstLoad = true;

        if (!m_LangTextMesh)
        {
            GameObject goFonts = new GameObject("fonts");
            goFonts.transform.parent = this.transform;
            
            goFonts.AddComponent<MeshRenderer>();
            m_LangTextMesh = goFonts.AddComponent<TextMesh>();
        }

        m_LangTextMesh.text = string.Empty;
        m_LangTextMesh.renderer.enabled = false;

            m_DefaultFont = (Font)(Resources.Load("Fonts/Font_ArialBlack", typeof(Font)));
            m_LangTextMesh.renderer.sharedMaterial = m_DefaultFont.material;
            m_LangTextMesh.font = m_DefaultFont;

        if (_LanguagesData[nLang]._defaultFont)
        {
            m_LangTextMesh.fontStyle = FontStyle.Normal;
            m_LangTextMesh.text = _CharactersList;
            m_bDefaultFontLoaded = true;
        }
        else
        {
            m_LangTextMesh.fontStyle = FontStyle.Bold;

            m_LangTextMesh.text = _LanguagesData[nLang]._CharactersList;
            m_bDefaultFontLoaded = false;
        }

        // Every text material shares the font's texture, so UpdateDirtScale below measures the new
        // texture size.
        foreach (Material mat in m_TextMaterials)
        {
            mat.mainTexture = m_DefaultFont.material.mainTexture;
        }

        UpdateDirtScale();
        yield return 0;
    }

    void TextureRebuildCallback()
    {
        UpdateDirtScale();
    }
    /// <summary>
    /// Skips the rebuild when the hidden mesh and font exist and both the new language and the last
    /// build use the shared default list, since the glyph set would be the same.
    /// </summary>
    public void BuildFont()
    {
        int nLang = (int)m_eSelectedLanguage;
        if (m_LangTextMesh && m_DefaultFont && _LanguagesData[nLang]._defaultFont && m_bDefaultFontLoaded)
        {
            return;
        }
		StartCoroutine("BuildFontC");
	}


	void Start()
	{
		
	}
	
	/// <summary>
	/// Reads the dictionary filled in Awake; throws KeyNotFoundException for a language with no
	/// entry.
	/// </summary>
	public LanguageData GetFontData(ELanguageID eLanguageID)
	{
        return m_vData[eLanguageID];
    }

    /// <summary>
    /// Scans the serialized array instead, so it works before Awake; returns null when the language
    /// is absent.
    /// </summary>
    public LanguageData GetFontDataFromTable(ELanguageID eLanguageID)
    {
        for (int i = 0; i < _LanguagesData.Length; i++)
        {
            if (_LanguagesData[i]._LanguageID == eLanguageID)
            {
                return _LanguagesData[i];
            }
        }

        return null;
    }

	/// <summary>
	/// Replaces all text rows and rebuilds the character lists; an empty table changes nothing.
	/// m_vText is built only in Awake, so GetText does not see the new rows until Awake runs again.
	/// </summary>
	public void SetLocalizationFromEditor(List<List<string>> vText)
	{
		if(vText.Count > 0)
		{
			_Text = new Row[vText.Count];
			for(int i = 0; i < vText.Count; i++)
			{
				_Text[i] = new Row();
				_Text[i]._Columns = vText[i].ToArray();
			}
			
			UpdateCharactersList();
		}
	}


	/// <summary>
	/// Clears every list, then appends unseen characters from each row's language columns. Each row
	/// needs at least _LanguagesData.Length + 1 columns, or columns[j] throws.
	/// </summary>
	private void UpdateCharactersList()
	{
		_CharactersList = string.Empty;
		for (int i = 0; i < _LanguagesData.Length; i++)
		{
			_LanguagesData[i]._CharactersList = string.Empty;
		}

		for (int i = 0; i < _Text.Length; i++)
		{
			string[] columns = _Text[i]._Columns;

			// Column j holds language j - 1, so j runs up to _LanguagesData.Length.
			for (int j = 1; j <= _LanguagesData.Length; j++)
			{
                int nLang = j - 1;
				// Assumes _LanguagesData is in enum order, since position nLang stands for
				// language nLang here and in BuildFontC.
				if (_LanguagesData[nLang]._defaultFont)
				{
                    UpdateCharactersList(ref _CharactersList, columns[j]);
				}
				else
				{
                    UpdateCharactersList(ref _LanguagesData[nLang]._CharactersList, columns[j]);
				}
			}
		}
	}

    /// <summary>
    /// Appends each character of text that char_list lacks; example: list "ab" with text "abca"
    /// becomes "abc".
    /// </summary>
    void UpdateCharactersList(ref string char_list, string text)
    {
        for (int j = 0; j < text.Length; j++)
        {
            string myChar = string.Empty + text[j];
            if (!char_list.Contains(myChar))
            {
                char_list += text[j];
            }
        }
    }
	/// <summary>
	/// Returns copies of the column arrays, so editing the result leaves _Text untouched.
	/// </summary>
	public List<List<string>> GetLocalizationForEditor()
	{
		List<List<string>> vList = new List<List<string>>();
		for(int i = 0; i < _Text.Length; i++)
		{
			vList.Add(new List<string>(_Text[i]._Columns));
		}
		
		return vList;	
	}
    /// <summary>
    /// Returns the same TextureRow objects, so edits to them change the manager's data directly.
    /// </summary>
    public List<TextureRow> GetLocalizationTextureForEditor()
    {
        List<TextureRow> vList = new List<TextureRow>();
        for (int i = 0; i < _TextureText.Length; i++)
        {
            vList.Add(_TextureText[i]);
        }

        return vList;
    }

    public void SetLocalizationFromEditor(List<TextureRow> vText)
    {
        if(vText.Count > 0)
        {
            _TextureText = new TextureRow[vText.Count];
            for (int i = 0; i < vText.Count; i++)
            {
                _TextureText[i] = new TextureRow();
                // The column arrays are shared with the passed rows, not copied.
                _TextureText[i]._Columns = vText[i]._Columns;
                _TextureText[i]._TextID = vText[i]._TextID;
            }
        }
    }

    /// <summary>
    /// Example: POLISH (2) reads column 3. A missing ID or a row with too few columns is logged and
    /// gives an empty string.
    /// </summary>
    public string GetText(string strID)
    {
        try
        {
            return m_vText[strID]._Columns[(int)m_eSelectedLanguage + 1];
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " -> No Localized String ID -> " + strID);
            return string.Empty;
        }
    }

    /// <summary>
    /// Reverse lookup: returns column nIDColum of the first row whose column nLanguageCoumn equals
    /// strText, or an empty string.
    /// </summary>
    public string GetTextID(string strText, int nIDColum, int nLanguageCoumn)
    {
        for (int i = 0; i < _Text.Length; i++)
        {
            if (_Text[i]._Columns[nLanguageCoumn] == strText)
            {
                return _Text[i]._Columns[nIDColum];
            }
        }

        return string.Empty;
    }

    public Texture GetTextureText(string strID)
    {
        // Has no try/catch, so an unknown ID throws KeyNotFoundException.
        return m_vTextureText[strID]._Columns[(int)m_eSelectedLanguage];
    }

    public string GetText(ELanguageID elanguageID, string strID)
    {
        try
        {
            return m_vText[strID]._Columns[(int)elanguageID + 1];
        }
        catch
        {
            Debug.LogError(string.Format("Nie znaleziono tekstu [{0}]->{1}", elanguageID, strID));
            return string.Empty;
        }       
    }

    public string GetTextFromTable(ELanguageID elanguageID, string strID)
    {
        for (int i = 0; i < _Text.Length; i++)
        {
            if (_Text[i]._Columns[0] == strID)
            {
                return _Text[i]._Columns[(int)elanguageID + 1];
            }
        }
        return string.Empty;       
    }

    /// <summary>
    /// Edits only the first matching row, in place; m_vText holds the same Row objects, so GetText
    /// sees the change.
    /// </summary>
    public void SetTextToTable(ELanguageID elanguageID, string strID, string strValue)
    {
        for (int i = 0; i < _Text.Length; i++)
        {
            if (_Text[i]._Columns[0] == strID)
            {
                _Text[i]._Columns[(int)elanguageID + 1] = strValue;
                break;
            }
        }
    }

    /// <summary>
    /// Joins one language's column across every row except row 0.
    /// </summary>
    public string GetWholeText(ELanguageID eLanguageID)
    {
        string strResult = string.Empty;
        int nIndex = (int)eLanguageID + 1;
        for (int i = 1; i < _Text.Length; i++)
        {
            strResult += _Text[i]._Columns[nIndex];
        }
        return strResult;
    }
	
	
	/// <summary>
	/// Steps through the list and wraps around; example: with three languages, index 2 wraps to 0.
	/// </summary>
	public void SwitchLanguage()
	{
        m_nSelectedLanguage++;

        if (m_nSelectedLanguage >= m_SupportedLanguages.Length)
        {
            m_nSelectedLanguage = 0;
        }

        ELanguageID eNewLanguageID = m_SupportedLanguages[m_nSelectedLanguage];

        LoadLanguage(eNewLanguageID);
	}

    public void LoadLanguage(ELanguageID eLanguageID)
    {
        ELanguageID eOldLanguageID = m_eSelectedLanguage;
        m_eSelectedLanguage = eLanguageID;

        // Saves the loaded language's index in the supported list.
        m_nSelectedLanguage = Array.IndexOf(m_SupportedLanguages, eLanguageID);
        PlayerPrefsWrapper.SetIntSecure("SelectedLanguage", m_nSelectedLanguage);

        // The font is rebuilt and listeners told only when a handler is subscribed; otherwise only
        // the selection and the saved index change.
        if(EventNewLanguageLoaded != null)
        {
            BuildFont();
            EventNewLanguageLoaded.Invoke(eLanguageID);
        }
    }

    /// <summary>
    /// Chinese maps to CHINESE_SIMPLIFIED; any unlisted system language, Arabic included, gives
    /// ENGLISH.
    /// </summary>
    ELanguageID GetSystemLanguage()
    {
        ELanguageID eLanguage = ELanguageID.ENGLISH;

        switch (Application.systemLanguage)
        {
            case SystemLanguage.English: eLanguage = ELanguageID.ENGLISH; break;
            case SystemLanguage.French: eLanguage = ELanguageID.FRENCH; break;
            case SystemLanguage.Polish: eLanguage = ELanguageID.POLISH; break;
            case SystemLanguage.Italian: eLanguage = ELanguageID.ITALIAN; break;
            case SystemLanguage.German: eLanguage = ELanguageID.GERMAN; break;
            case SystemLanguage.Spanish: eLanguage = ELanguageID.SPANISH; break;
            case SystemLanguage.Russian: eLanguage = ELanguageID.RUSSIAN; break;
            case SystemLanguage.Chinese: eLanguage = ELanguageID.CHINESE_SIMPLIFIED; break;
            case SystemLanguage.Japanese: eLanguage = ELanguageID.JAPANESE; break;
            case SystemLanguage.Korean: eLanguage = ELanguageID.KOREAN; break;
            case SystemLanguage.Portuguese: eLanguage = ELanguageID.PORTUGUESE; break;
            default:
                eLanguage = ELanguageID.ENGLISH;
                break;
        }

        return eLanguage;
    }

    /// <summary>
    /// Sets the _DirtTex tiling to main size × scale / dirt size; example: main 512x256, dirt
    /// 128x128 and scale 2 give (8, 4). Does nothing when Awake found no _DirtTex.
    /// </summary>
    void UpdateDirtScale()
    {
        if(m_TextureDirt != null)
        {
            float fDirtScale = _DirtScale;

            if(SelectedLanguage == LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED ||
               SelectedLanguage == LocalizationManager.ELanguageID.CHINESE_TRADITIONAL)
            {
                fDirtScale = _DirtScaleChinese;
            }

            foreach(Material mat in m_TextMaterials)
            {
                if (mat != null)
                {
                    Texture mainTex = mat.mainTexture;
                    Vector2 vScale = new Vector2(mainTex.width * fDirtScale / m_TextureDirt.width, mainTex.height * fDirtScale / m_TextureDirt.height);

                    mat.SetTextureScale("_DirtTex", vScale);
                }
            }
        }
    }

    [ContextMenu("InitBoundingBox")]
    public void InitBoundingBox()
    {
        // Context-menu helper that makes every LocalizationTextMesh in the scene take its current
        // bounds as its size limit.
        UnityEngine.Object[] vTextMeshLoc = FindSceneObjectsOfType(typeof(LocalizationTextMesh));

        foreach(LocalizationTextMesh texMesh in vTextMeshLoc)
        {
            texMesh.InitBoundingBox();
        }
    }

}
