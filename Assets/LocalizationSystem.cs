/*
 * Loads the tab-separated text table for the device language and answers string lookups from it.
 * It also swaps the fonts of TextMesh components to one that can draw that language, resizing each
 * text as it goes. A single persistent instance is created on first access to getSingleton or by
 * Awake on a scene object. Awake builds the per-language font table before calling LoadLanguage,
 * which fills the lookup map and then loads the font. InitTextMeshes must run after that, once per
 * object tree, to apply the loaded font.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

public class LocalizationSystem : MonoBehaviour
{
	/// <summary>
	/// Selects which map getLocalizedString searches. CREDITS has no map, so lookups with it fall
	/// to the default branch and return the ID unchanged.
	/// </summary>
	public enum LocalizedType
	{
		FRONTEND = 0,
		TRC,
		CREDITS
	}

	public enum LanguageType
	{
		SpecifiedLanguage = 0,
		AllAsian
	}

	/// <summary>
	/// With sequential layout the fields sit at offsets 0, 1, 2, 4, 8, 12 and 16, so the struct
	/// spans 20 bytes, matching FileHeaderSize.
	/// </summary>
	private struct Header
	{
		public byte m_FileVersion;
		public byte m_FileSubVersion;
		public UInt16 m_FETableStringCount;
		public int m_Version;
		public int m_StringCount;
		public int m_FETablesOffset;
		public int m_DataBytes;
	}

	/// <summary>
	/// One entry per supported non-English language: the font asset to load and how much to scale
	/// text that used each old font.
	/// </summary>
	public class LanguageInfo
	{
		public SystemLanguage		m_Language;
		public string				m_FontName;
		public FontSizeScaling[]	m_FontSizeScaling;
	}

	/// <summary>
	/// Maps one original font name to the factor multiplied into a TextMesh's characterSize when
	/// that font is replaced.
	/// </summary>
	public class FontSizeScaling
	{
		public string m_PrevFontName;
		public float  m_SizeScale;
	}

	/// <summary>
	/// Marked serializable so Unity can store it as a field on components and edit it in the
	/// inspector.
	/// </summary>
	[Serializable()]
	public class LanguageFontScaling
	{
		public LanguageType m_LanguageType;
		public SystemLanguage m_Language;	//	This is only used if m_LanguageType == LanguageType.SpecifiedLanguage
		/// <summary>
		/// Absolute characterSize to apply. It is not a multiplier, unlike
		/// FontSizeScaling.m_SizeScale.
		/// </summary>
		public float m_CharacterSize;
	}

	private const int 										FileHeaderSize = 20;
	private const string 									Directory = "Assets/Resources/Localization/";
	private const string									FrontEnd = "frontend/";
	/// <summary>
	/// Key to translated text for the loaded language. It is rebuilt on every LoadLanguage call.
	/// </summary>
	private Dictionary<string, string> 						mapFrontend = new Dictionary<string, string>();
	private Dictionary<string, string > 					mapTRC = new Dictionary<string, string>();
	private SystemLanguage									m_Language = SystemLanguage.Unknown;

	/// <summary>
	/// Set by LoadLanguage for Korean, Thai, Chinese, Vietnamese and Indonesian. It is passed on
	/// when asking components for their own font scaling.
	/// </summary>
	private bool											m_bLanguageIsAsian = false;

	private LanguageInfo[]									m_LanguageInfo;
	private LanguageInfo									m_CurrentLanguageInfo;
	private Font											m_LoadedFont;
	private Texture											m_LoadedFontTex;

	public LocalizationSystem()
    {

    }

    //singleton
    private static LocalizationSystem Instance = null;
	/// <summary>
	/// Adding the component makes Unity run Awake at once, and Awake sets Instance. The getter can
	/// therefore return it straight after creating the object.
	/// </summary>
	public static LocalizationSystem getSingleton
	{
        get
        {
            if (LocalizationSystem.Instance == null)
            {
                GameObject obj = new GameObject("LocalizationSystem");
                obj.AddComponent("LocalizationSystem");

            }
            return LocalizationSystem.Instance;
        }
    }

	public bool IsReplacingTextMeshFonts()
	{
		return m_LoadedFont != null;
	}

	public bool IsAsianLanguage()
	{
		return m_bLanguageIsAsian;
	}

	public SystemLanguage GetLanguage()
	{
		return m_Language;
	}

    void Awake()
    {
        //get rid of our object if we already exist
        if (LocalizationSystem.Instance != null && LocalizationSystem.Instance != this)
        {
            Debug.Log("There should only be one instace of locisation system mgr, please remove this object from the Hierarchy if it exist, other wise something went wrong");
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            LocalizationSystem.Instance = this;
            // The object survives scene loads, so the loaded strings and font stay available
            // across scenes.
            GameObject.DontDestroyOnLoad(this.gameObject);

            //init our data
			InitLanguageInfo();
			// InitLanguageInfo must come first. LoadLanguageFont iterates m_LanguageInfo and would
			// hit a null array otherwise.
			LoadLanguage( Application.systemLanguage );
        }
    }

	void InitLanguageInfo()
	{
		// The array length must equal the number of entries filled in below (nine). Adding a
		// language means raising it, or the next write goes out of range.
		m_LanguageInfo = new LanguageInfo[ 9 ];
		int iEntryIndex = 0;
		const float fFrenchFontBaseScale = 1.3f;
		const float fFrenchFontBaseScaleSc = 1.8f;
		const float fFrenchFontColliderBaseScaleSc = 0.65f;
		FontSizeScaling[] fonts;

		//French
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.French;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "fawn";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", fFrenchFontBaseScale );
		InitFontSizeScaling( fonts, 1, "smilecomix", fFrenchFontBaseScaleSc );
		InitFontSizeScaling( fonts, 2, "smilecomix small", fFrenchFontColliderBaseScaleSc );
		iEntryIndex++;

		//Italian
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Italian;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "fawn";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", fFrenchFontBaseScale );
		InitFontSizeScaling( fonts, 1, "smilecomix", fFrenchFontBaseScaleSc );
		InitFontSizeScaling( fonts, 2, "smilecomix small", fFrenchFontColliderBaseScaleSc );
		iEntryIndex++;

		//German
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.German;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "fawn";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", fFrenchFontBaseScale );
		// German gets a slightly smaller factor for this font: 1.8 × 0.9 = 1.62.
		InitFontSizeScaling( fonts, 1, "smilecomix", fFrenchFontBaseScaleSc * 0.9f );
		InitFontSizeScaling( fonts, 2, "smilecomix small", fFrenchFontColliderBaseScaleSc );
		iEntryIndex++;

		//Spanish
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Spanish;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "fawn";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", fFrenchFontBaseScale );
		InitFontSizeScaling( fonts, 1, "smilecomix", fFrenchFontBaseScaleSc );
		InitFontSizeScaling( fonts, 2, "smilecomix small", fFrenchFontColliderBaseScaleSc );
		iEntryIndex++;

		//Chinese
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Chinese;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "stzhongs";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", 1.75f );
		InitFontSizeScaling( fonts, 1, "smilecomix", 1.9f );
		InitFontSizeScaling( fonts, 2, "smilecomix small", 0.7f );
		iEntryIndex++;

		//Korean
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Korean;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "UnBom";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", 1.95f );
		InitFontSizeScaling( fonts, 1, "smilecomix", 2.0f );
		InitFontSizeScaling( fonts, 2, "smilecomix small", 0.7f );
		iEntryIndex++;

		//Thai
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Thai;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "BLK-Suphanburi";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", 1.95f );
		InitFontSizeScaling( fonts, 1, "smilecomix", 2.0f );
		InitFontSizeScaling( fonts, 2, "smilecomix small", 0.7f );
		iEntryIndex++;

		//Vietnamese
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Vietnamese;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "vuphodin";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", 1.95f );
		InitFontSizeScaling( fonts, 1, "smilecomix", 2.0f );
		InitFontSizeScaling( fonts, 2, "smilecomix small", 0.7f );
		iEntryIndex++;

		//Indonesian
		m_LanguageInfo[ iEntryIndex ] = new LanguageInfo();
		m_LanguageInfo[ iEntryIndex ].m_Language = SystemLanguage.Indonesian;
		m_LanguageInfo[ iEntryIndex ].m_FontName = "fawn";
		m_LanguageInfo[ iEntryIndex ].m_FontSizeScaling = fonts = new FontSizeScaling[ 3 ];
		InitFontSizeScaling( fonts, 0, "goudysto small", fFrenchFontBaseScale );
		InitFontSizeScaling( fonts, 1, "smilecomix", fFrenchFontBaseScaleSc );
		InitFontSizeScaling( fonts, 2, "smilecomix small", fFrenchFontColliderBaseScaleSc );
		iEntryIndex++;
	}

	void InitFontSizeScaling( FontSizeScaling[] fontSizeScaling, int index, string prevFontName, float fSizeScale )
	{
		fontSizeScaling[ index ] = new FontSizeScaling();
		fontSizeScaling[ index ].m_PrevFontName = prevFontName;
		fontSizeScaling[ index ].m_SizeScale = fSizeScale;
	}

	/// <summary>
	/// Unknown and unlisted languages fall back to English. English has no LanguageInfo entry, so
	/// no font is loaded for it and IsReplacingTextMeshFonts stays false.
	/// </summary>
	public void LoadLanguage( SystemLanguage language )
	{
		mapFrontend.Clear();
		mapTRC.Clear();
		
		string strLanguage = string.Empty;
		
		// Reset here so only the Asian cases below turn it back on.
		m_bLanguageIsAsian = false;
		
		switch (language)
		{
		case SystemLanguage.French:
			strLanguage = "French";
			m_Language = SystemLanguage.French;
			break;
		case SystemLanguage.German:
			strLanguage = "German";
			m_Language = SystemLanguage.German;
			break;
		case SystemLanguage.Spanish:
			strLanguage = "Spanish";
			m_Language = SystemLanguage.Spanish;
			break;
		case SystemLanguage.Italian:
			strLanguage = "Italian";
			m_Language = SystemLanguage.Italian;
			break;
			
		case SystemLanguage.Korean:
			strLanguage = "Korean";
			m_Language = SystemLanguage.Korean;
			m_bLanguageIsAsian = true;
			break;
		case SystemLanguage.Thai:
			strLanguage = "Thai";
			m_Language = SystemLanguage.Thai;
			m_bLanguageIsAsian = true;
			break;	
		case SystemLanguage.Chinese:
			// The resource file name differs from the enum name here.
			strLanguage = "Simplified Chinese";
			m_Language = SystemLanguage.Chinese;	
			m_bLanguageIsAsian = true;
			break;
		case SystemLanguage.Vietnamese:
			strLanguage = "Vietnamese";
			m_Language = SystemLanguage.Vietnamese;	
			m_bLanguageIsAsian = true;
			break;
		case SystemLanguage.Indonesian:
			strLanguage = "Indonesian";
			m_Language = SystemLanguage.Indonesian;
			m_bLanguageIsAsian = true;
			break;

		case SystemLanguage.Unknown:
		case SystemLanguage.English:
		default:
			strLanguage = "English";
			m_Language = SystemLanguage.English;	
			break;
		}
		
		// Path is relative to a Resources folder, e.g. "Localization/frontend/French".
		LoadLocalization( "Localization/" + LocalizationSystem.FrontEnd + strLanguage, LocalizationSystem.LocalizedType.FRONTEND );

		// Runs after m_Language is set, because the font lookup is keyed on it.
		LoadLanguageFont();
	}


	private void LoadLocalization( string strLanuage, LocalizationSystem.LocalizedType eType )
	{
		mapFrontend.Clear();
		mapTRC.Clear();

		// Resources.Load returns null when no asset exists at this path. The next line then has no
		// text to read.
		TextAsset theAsset = (TextAsset)Resources.Load(strLanuage);

		string theTextAsText = theAsset.text;

		string[] theTextLines = theTextAsText.Split ('\n');

		foreach (string line in theTextLines)
		{
			// Only lines with exactly one tab become entries. Blank lines, lines without a tab and
			// lines with extra tabs are skipped.
			string[] lineParts = line.Split ('\t'); 
			
			if (lineParts.Length == 2)
			{
				// Turns the two-character sequence backslash-n in the file into a real line break.
				string newReplacedString = lineParts[1].Replace ("\\n", "\n");
				// Add throws if the same key appears twice in the file.
				mapFrontend.Add( lineParts[0], newReplacedString);
			}
		}
		theAsset = null;
	}

	private T ReadDataStruct< T >( byte[] bytes )
	{
		// Pins the array so the garbage collector cannot move it while its address is read into a
		// T.
		GCHandle handle = GCHandle.Alloc( bytes, GCHandleType.Pinned );
		T stuff = ( T )Marshal.PtrToStructure( handle.AddrOfPinnedObject(), typeof( T ) );
		handle.Free();

		return stuff;
	}

    public string getLocalizedString( string strID )
    {
        return getLocalizedString( strID, LocalizedType.FRONTEND );
    }

    /// <summary>
    /// A null ID gives null and an empty ID gives itself. A key with no entry also returns the key
    /// itself, so callers always get something displayable.
    /// </summary>
    public string getLocalizedString( string strID, LocalizationSystem.LocalizedType eType )
    {
        if (strID == null)
        {
            return null;
        }

        if (strID.Length == 0)
        {
            return strID;
        }
        
        switch (eType)
		{
		case LocalizedType.FRONTEND:
			if (mapFrontend.ContainsKey( strID ))
			{
				return mapFrontend[strID];
			}
            break;
			
		case LocalizedType.TRC:
			if (mapTRC.ContainsKey (strID))
			{
				return mapTRC[strID];
			}
            break;
			
		default:
			break;
		}
        return strID;
    }
	
	void OnApplicationQuit()
	{
		mapTRC.Clear ();
		mapTRC = null;
		mapFrontend.Clear ();
		mapFrontend = null;

		m_LoadedFont = null;
		m_LoadedFontTex = null;
	}

	/// <summary>
	/// Decodes one variable-length character and moves charOffset past it. A zero byte returns 0
	/// without moving, so callers can stop on it. Example: bytes 0x81, 0x02 give c = 1 | (2
	/// &lt;&lt; 7) = 257, with format 0. The offset is left on the third byte, which is the start
	/// of the next character.
	/// </summary>
	private int SDFont_DecodeChar( byte[] data, ref int charOffset )
	{
		int c;
		byte b = data[ charOffset ];

		// High bit set: the low 7 bits of this byte are bits 0–6. The next byte's top two bits
		// pick the length and its low 6 bits become bits 7–12.
		if ( ( b & 0x80 ) != 0 )
		{
			c = b & 0x7f;
			b = data[ ++charOffset ];
			int format = ( b & 0xc0 ) >> 6;
			c |= ( b & 0x3f ) << 7;
			b = data[ ++charOffset ];

			// Formats 0 and 1 end after two bytes. Format 2 takes 7 more bits from a third byte.
			// Format 3 adds a fourth byte for bits 20–26.
			switch ( format )
			{
				case 0:
					break;
		
				case 1:
					break;
		
				case 2:
					c |= ( b & 0x7f ) << 13;
					++charOffset;
					break;
		
				case 3:
					c |= ( b & 0x7f ) << 13;
					b = data[ ++charOffset ];
					c |= ( b & 0x7f ) << 20;
					++charOffset;
					break;
			}
		}
		else if ( b == 0 )
		{
			return 0;
		}
		else
		{
			// Values 1–127 stand for themselves in a single byte.
			c = b;
			++charOffset;
		}
	
		return c;
	}

	/// <summary>
	/// Reads characters from charOffset until a zero byte. Char.ConvertFromUtf32 throws for
	/// surrogate code points or values above 0x10FFFF.
	/// </summary>
	private string SDFont_DecodeStringUnicode( byte[] data, int charOffset )
	{
		string res = string.Empty;

		while ( data[ charOffset ] != 0 )
		{
			int c = SDFont_DecodeChar( data, ref charOffset );
			res += Char.ConvertFromUtf32( c );
		}

		return res;
	}

	/// <summary>
	/// Logs each distinct character found across all values of the table, e.g. to check which
	/// glyphs a font must contain.
	/// </summary>
	private void DetermineSetOfUniqueChars( Dictionary< string, string > table )
	{
		Dictionary< char, bool > set = new Dictionary< char, bool >();
		
		foreach ( string value in table.Values )
		{
			foreach ( char c in value )
			{
				set[ c ] = true;
			}
		}

		string uniqueChars = string.Empty;

		foreach ( char key in set.Keys )
		{
			uniqueChars += key;
		}
		
		Debug.Log( "Unique set of chars in all strings:\n" + uniqueChars );
	}

	private void LoadLanguageFont()
	{
		//	Clear references to currently loaded font and font texture
		m_LoadedFont = null;
		// References are dropped before the unload call so the previous language's font and
		// texture are no longer in use and can be freed.
		m_LoadedFontTex = null;

		//	Ask Unity to unload all unused assets
		Resources.UnloadUnusedAssets();

		//	Look up current language info
		m_CurrentLanguageInfo = null;
		// Leaves m_CurrentLanguageInfo null when the language has no entry, which is the case for
		// English.
		foreach ( LanguageInfo info in m_LanguageInfo )
		{
			if ( info.m_Language == m_Language )
			{
				m_CurrentLanguageInfo = info;
				break;
			}
		}

		if ( m_CurrentLanguageInfo != null && string.IsNullOrEmpty( m_CurrentLanguageInfo.m_FontName ) == false )
		{
			//	Load font and font texture
			m_LoadedFont = ( Font )Resources.Load( "fonts/" + m_CurrentLanguageInfo.m_FontName, typeof( Font ) );
			if ( m_LoadedFont != null )
			{
				// The text is drawn with this texture. InitTextMeshes needs both it and the font
				// before it changes anything.
				m_LoadedFontTex = m_LoadedFont.material.mainTexture;
			}
		}
	}

	/// <summary>
	/// Does nothing unless a replacement font was loaded. Inactive children are included, so hidden
	/// texts are converted too.
	/// </summary>
	public void InitTextMeshes( GameObject rootGameObject )
	{
		if ( m_LoadedFont != null && m_LoadedFontTex != null )
		{
			Dictionary< Material, Material > sharedToMaterial = new Dictionary< Material, Material >();
		
			LocalizedString[] localizedStrings = rootGameObject.GetComponentsInChildren< LocalizedString >( true );

			foreach ( LocalizedString localizedString in localizedStrings )
			{
				LanguageFontScaling langFontScaling = null;
				// Indonesian ignores per-component overrides and always uses the table factors.
				if ( m_Language != SystemLanguage.Indonesian )
				{
					langFontScaling = localizedString.GetLanguageFontScaling( m_Language, m_bLanguageIsAsian );
				}

				int textMeshCount = localizedString.DisplayedText.Length;
				
				for ( int i = 0; i < textMeshCount; i++ )
				{
					TextMesh textMesh = localizedString.DisplayedText[ i ];
					// Captured before the font is replaced, because the scaling lookup is keyed on
					// the old font's name.
					string prevFontName = textMesh.font.name;
					Material prevMaterial = textMesh.renderer.sharedMaterial;
	
					//	Set or create new material based on the shared material
					Material convertedMaterial;
					// Accessing renderer.material makes a per-renderer copy, which gets the new
					// texture. That copy is cached under the original shared material so later
					// meshes using the same original share it instead of each making a copy.
					if ( !sharedToMaterial.TryGetValue( prevMaterial, out convertedMaterial ) )
					{
						convertedMaterial = textMesh.renderer.material;
						convertedMaterial.mainTexture = m_LoadedFontTex;
						sharedToMaterial[ prevMaterial ] = convertedMaterial;
					}
					else
					{
						textMesh.renderer.sharedMaterial = convertedMaterial;
					}
				
					//	Set new font
					textMesh.font = m_LoadedFont;
					
					//	Scale font size if language-specific setting was found in the LocalizedString component
					if ( langFontScaling != null )
					{
						// An override sets the size outright rather than scaling the current one.
						textMesh.characterSize = langFontScaling.m_CharacterSize;
					}
					else
					{
						//	Get how much to scale this text
						FontSizeScaling fontScaling = GetFontScaling( prevFontName );
						
						//	If we found a scaling setting
						if ( fontScaling != null )
						{
							//	Scale font size
							textMesh.characterSize = textMesh.characterSize * fontScaling.m_SizeScale;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// m_CurrentLanguageInfo is non-null here, because a font is loaded only when an entry was
	/// found and InitTextMeshes calls this only with a loaded font. Returns null when no name
	/// matches, which leaves the size unchanged.
	/// </summary>
	private FontSizeScaling GetFontScaling( string prevFontName )
	{
		//	Try to get font scaling with case-insensitive string comparison
		int fontScalingCount = m_CurrentLanguageInfo.m_FontSizeScaling.Length;
		for ( int i = 0; i < fontScalingCount; i++ )
		{
			FontSizeScaling fontScaling = m_CurrentLanguageInfo.m_FontSizeScaling[ i ];
			
			if ( string.Compare( fontScaling.m_PrevFontName, prevFontName, true ) == 0 )
			{
				return fontScaling;
			}
		}

		return null;
	}
}
