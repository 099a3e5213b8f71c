/*
 * Shows a localized string in a TextMesh and scales its character size up or down to fit a box.
 * Awake subscribes to LocalizationManager's language event, Start applies the current language and
 * OnDestroy unsubscribes. Each language change runs UpdateText, which looks up _TextID, applies
 * case, parameters and colour, then fits the size. While the object is inactive, m_bUpdateScale
 * holds the fit back until OnEnable.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
public class LocalizationTextMesh : MonoBehaviour 
{
	public	TextMesh		_TextMesh;
	public  float			_MaxCharacterSize = 1;
    /// <summary>
    /// Target box for UpdateCharacterSize, drawn as the red gizmo.
    /// </summary>
    public Vector3          _MaxSize = new Vector3(2, 2, 0);
    public  string[]		_Params;
    public string           _TextID;
    public bool             _OverrideColor;
    public Color            _TextColor;
    public LocalizationTextCase _TextCase;

	protected float             m_fCharacterSize = 1;
	/// <summary>
	/// Scale at Awake; UpdateCharacterSize divides any later scale change out of the measured
	/// bounds.
	/// </summary>
	protected Vector3           m_vStartScale;
    protected bool              m_bUpdateScale = false;
    /// <summary>
    /// When true, UpdateText leaves the text content alone, though it still sets the font style.
    /// </summary>
    protected  bool             m_bForced = false;

    protected int _ChineseTraditionalPage;
    protected int _ChineseSimpliefiedPage;
    protected int _JapanesePage;
    protected int _KoreanPage;
    protected int _RussiamPage;
    protected int _ArabicPage;

    protected Renderer m_CORenderer;

    virtual public string Text
    {
        get { return _TextMesh.text; }
        set 
        { 
            _TextMesh.text = value;
            // An inactive renderer has no bounds, so the fit waits for OnEnable.
            if (gameObject.activeInHierarchy)
            {
                UpdateCharacterSize();
            }
            else
            {
                m_bUpdateScale = true;
            }
        }
    }

    protected Font      m_COFontDefault;
	protected Texture   m_COFontTextureDefault;

    /// <summary>
    /// Starts at the enum default NOTES, so the first event for any other language refreshes the
    /// text.
    /// </summary>
    protected LocalizationManager.ELanguageID m_eCurrLanguage;

	void Awake()
	{
		if(_TextMesh == null)
		{
			_TextMesh = GetComponent<TextMesh>();	
		}
		m_fCharacterSize = _TextMesh.characterSize;
        m_bForced = false;
		m_CORenderer = _TextMesh.renderer;

		m_vStartScale = transform.localScale;

        m_COFontDefault = _TextMesh.font;

		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}
	
	void Start()
	{
		// Needs LocalizationManager.singleton, which the manager sets in its Awake.
		EvNewLanguageLoaded(LocalizationManager.singleton.SelectedLanguage);
	}
	
	void OnDestroy()
	{
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}

    void OnEnable()
    {
        if (m_bUpdateScale)
        {
            m_bUpdateScale = false;
            UpdateCharacterSize();
        }
    }

	
	protected void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
	{
        // Repeated events for the same language are ignored.
        if (m_eCurrLanguage != eLanguageID)
        {
            m_eCurrLanguage = eLanguageID;

            UpdateText();
            // Requests another fit on the next OnEnable even when UpdateText has just fitted.
            m_bUpdateScale = true;
        }
	}

    public virtual void UpdateFontAndMaterial(LocalizationManager.ELanguageID eLanguageID)
    {
    }

	[ContextMenu("Reset Text")]
    public void ResetText()
    {
        UpdateText();
    }

    public void SetForced(bool forced)
    {
        m_bForced = forced;
    }

	
	protected virtual void UpdateText()
	{
        // CJK languages use bold, matching the bold style BuildFontC gives per-language glyph
        // lists.
        if(m_eCurrLanguage == LocalizationManager.ELanguageID.JAPANESE ||
           m_eCurrLanguage == LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED ||
           m_eCurrLanguage == LocalizationManager.ELanguageID.CHINESE_TRADITIONAL ||
           m_eCurrLanguage == LocalizationManager.ELanguageID.KOREAN)
        {
            _TextMesh.fontStyle = FontStyle.Bold;
        }
        else
        {
            _TextMesh.fontStyle = FontStyle.Normal;
        }

        if (_TextMesh == null || m_bForced)
            return;
			
        string text = _TextMesh.text;

        // An empty _TextID keeps the mesh's current text and only reapplies case, parameters and
        // colour.
        if(_TextID.Length > 0)
        {
            text = LocalizationManager.singleton.GetText(_TextID);
        }

        if (_TextCase == LocalizationTextCase.Upper)
        {
            text = text.ToUpper();
        }
        else if (_TextCase == LocalizationTextCase.Lower)
        {
            text = text.ToLower();
        }

        _TextMesh.text = text;
        // Each _Params entry fills its placeholder; example: "Level {0}" with ["3"] becomes "Level
        // 3".
        if(text != null && _Params.Length > 0)
        {
            text = string.Format(text, _Params);
            _TextMesh.text = text;
        }

        if (_TextMesh.text != null && _TextMesh.text.Length > 0)
        {
            if (gameObject.activeInHierarchy)
            {
                UpdateCharacterSize();
            }
            else
            {
                m_bUpdateScale = true;
            }
        }
        else
        {
            m_bUpdateScale = false;
        }

        // Wraps the text in a rich-text colour tag built from the 0 to 1 channels; example: (1,
        // 0.5, 0) gives 255, 127, 0, written as FF7F00. It runs after the fit, so the measured
        // size excludes the tag.
        if (_OverrideColor)
        {
            _TextMesh.text = string.Format("<COLOR=#{1:X2}{2:X2}{3:X2}>{0}</COLOR>", text, (int)(_TextColor.r * 255), (int)(_TextColor.g * 255), (int)(_TextColor.b * 255)); 
            _TextMesh.richText = true;
        }
    }

    /// <summary>
    /// Languages without a case here return page 0.
    /// </summary>
    public int GetPage(LocalizationManager.ELanguageID eLanguageID)
    {
        switch (eLanguageID)
        {
            case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED:
                return _ChineseSimpliefiedPage;
            case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL:
                return _ChineseTraditionalPage;
            case LocalizationManager.ELanguageID.JAPANESE:
                return _JapanesePage;
            case LocalizationManager.ELanguageID.KOREAN:
                return _KoreanPage;
            case LocalizationManager.ELanguageID.RUSSIAN:
                return _RussiamPage;
            case LocalizationManager.ELanguageID.ARABIC:
                return _ArabicPage;
        }
        return 0;
    }

    /// <summary>
    /// Measures the rendered bounds, removes scale changes made since Awake, and multiplies
    /// characterSize by the smaller of maxX/sizeX and 1.5·maxY/sizeY, capped at _MaxCharacterSize.
    /// Example: max (2, 2) and measured (4, 1) give min(0.5, 3) = 0.5, so size 1 becomes 0.5.
    /// Zero-size bounds, as with empty text, leave the size unchanged.
    /// </summary>
    public void UpdateCharacterSize()
    {
        if (m_CORenderer == null)
        {
            m_CORenderer = _TextMesh.renderer;
        }
        Vector3 vSize = m_CORenderer.bounds.size;

        Vector3 vCurrScale = transform.localScale;
        // Example: start scale 1 and current scale 2 halve the measured width back to its unscaled
        // value.
        vSize.x *= m_vStartScale.x / vCurrScale.x;
        vSize.y *= m_vStartScale.y / vCurrScale.y;

        if (vSize.x > 0 && vSize.y > 0)
        {
            float fResult = _MaxSize.x / vSize.x;
            if(fResult > _MaxSize.y * 1.5f / vSize.y)
            {
                fResult = _MaxSize.y * 1.5f / vSize.y;
            }

            _TextMesh.characterSize = _TextMesh.characterSize * fResult;
            if (_TextMesh.characterSize > _MaxCharacterSize)
            {
                _TextMesh.characterSize = _MaxCharacterSize;
            }
        }
        m_bUpdateScale = false; 
    }

    void OnDrawGizmos()
    {
        if (_TextMesh)
        {
            Vector3 pos = _TextMesh.transform.position;

            // Moves pos from the anchor point to the centre of the bounds, so both boxes are drawn
            // centred on the text.
            switch (_TextMesh.anchor)
            {
                case TextAnchor.LowerLeft:
                    pos.x += _TextMesh.renderer.bounds.size.x / 2;
                    pos.y += _TextMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.LowerCenter:
                    pos.y += _TextMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.LowerRight:
                    pos.x -= _TextMesh.renderer.bounds.size.x / 2;
                    pos.y += _TextMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.MiddleLeft:
                    pos.x += _TextMesh.renderer.bounds.size.x / 2;
                    break;
                case TextAnchor.MiddleCenter:
                    break;
                case TextAnchor.MiddleRight:
                    pos.x -= _TextMesh.renderer.bounds.size.x / 2;
                    break;
                case TextAnchor.UpperLeft:
                    pos.x += _TextMesh.renderer.bounds.size.x / 2;
                    pos.y -= _TextMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.UpperCenter:
                    pos.y -= _TextMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.UpperRight:
                    pos.x -= _TextMesh.renderer.bounds.size.x / 2;
                    pos.y -= _TextMesh.renderer.bounds.size.y / 2;
                    break;
            }
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(pos, _TextMesh.renderer.bounds.size);

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(pos, _MaxSize);
        }
    }

    [ContextMenu("Init")]
    public void Init()
    {
        _TextMesh = GetComponent<TextMesh>();
    }

    [ContextMenu("InitBoundingBox")]
    public void InitBoundingBox()
    {
        // Takes the current rendered size and character size as the fit limits.
        _MaxSize = base.renderer.bounds.size;
        _MaxCharacterSize = _TextMesh.characterSize;
    }
}
