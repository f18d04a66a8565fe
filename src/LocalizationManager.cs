/*
 * Loads one language column from a comma-separated text asset in Resources into a static key/value
 * table, and serves localized strings from it. Init runs before the first scene and loads the
 * device language. LoadLanguage reads the header row to find the column, then parses each data
 * row, protecting quoted separators before splitting. The GetText overloads and the static
 * GetLocalizedText read the shared table, falling back to the key when no translation exists.
 * Listeners on onLanguageChanged hear about each successful reload.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public class LocalizationManager : ScriptableObject {

    public delegate void LanguageChangedHandler ();
    public event LanguageChangedHandler onLanguageChanged;

    public SystemLanguage defaultLanguage = SystemLanguage.English;
    public string PathOnResources = "Localization/"; //Localitation folder on Resource folder
    public string TextFileName = "texts"; //Name of text file without extension
    public string TextFileSplitter = ",";

    /// <summary>
    /// Static, so the current language, its column and the table are shared by every instance;
    /// GetLocalizedText reaches them through m_instance.
    /// </summary>
    static string currentLanguage = null;
    /// <summary>
    /// Column of the current language in the text file, found on the header row by LoadLanguage and
    /// reused for every data row.
    /// </summary>
    static int currentLanguageIndex;
    static Hashtable textTable;

    private static LocalizationManager m_instance;

    /// <summary>
    /// Runs before the first scene loads, so texts are ready from the first frame; the system
    /// language name goes through ToSystemLanguage, so any language outside its switch ends up as
    /// English.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Init()
    {
		if (LocalizationManager.m_instance == null) {
            m_instance = CreateInstance<LocalizationManager> ();
            m_instance.LoadLanguage (Application.systemLanguage.ToString ());
		}
	}

    public bool LoadLanguage(SystemLanguage language)
    {
        bool isLoaded = false;
        string langString = Enum.GetName (typeof(SystemLanguage), language);

        // Reloads when the language differs or the table is empty, so a failed load of the same
        // language is tried again on the next call.
        if (currentLanguage != langString || !hasLanguageLoaded ()) { //language not loaded yet
            currentLanguage = langString;

            //open the text
            string filePath = PathOnResources + TextFileName;
            // Path has no extension, e.g. "Localization/texts"; one file holds every language as a
            // column.
            TextAsset textAsset = Resources.Load (filePath, typeof(TextAsset)) as TextAsset;
            if (textAsset == null) {
                Debug.LogError ("LocalizationManager.LoadLanguage(" + currentLanguage + "): " + filePath + " file not found");
                return isLoaded;
            }
            // The table is cleared before the header is checked, so asking for a language with no
            // column leaves it empty and GetText then returns empty strings.
            if (textTable == null) {
                textTable = new Hashtable ();
            } else {
                textTable.Clear ();
            }

            StringReader textStreamReader = new StringReader (textAsset.text);

            //parse language list and get the specified language column
            string line;
            bool foundLang = false;
            if ((line = textStreamReader.ReadLine ()) != null) { //read first line withs codes
                string[] langCodes = line.Split (TextFileSplitter.ToCharArray());	//each text column
                for (currentLanguageIndex = 0; currentLanguageIndex < langCodes.Length; ++currentLanguageIndex)
                {
                    // Header cells must equal the enum name in upper case, e.g.
                    // "KEY,ENGLISH,SPANISH" with Spanish gives index 2; if nothing matches,
                    // isLoaded stays false and onLanguageChanged is not raised.
                    if (langCodes [currentLanguageIndex] == currentLanguage.ToUpper()) {
                        foundLang = true;
                        break;
                    }
                }
            }
            
            //get text for the specified language
            if (foundLang) {
                while (true) {	//each line 
                    line = textStreamReader.ReadLine ();
                    if (line == null)
                    {
                        isLoaded = true;
                        break;
                    }

                    // Example: KEY_HI,"Hi, you",Hola has its inner comma swapped so the split
                    // gives three cells; cleanSafeChars puts the comma back and cleanQuotes drops
                    // the quotes, leaving Hi, you.
                    line = replaceCommasWhenQuotes(line);
                    string[] strings = line.Split (TextFileSplitter.ToCharArray());
                    for (int i = 0; i < strings.Length; i++)
                    {
                        strings[i] = cleanSafeChars (strings [i]);
                        strings[i] = cleanQuotes (strings [i]);
                    }

                    string key = strings[0];
                    // Rows with an empty first cell, such as blank lines, are skipped; for a
                    // duplicated key the first value is kept and the error logged.
                    if (!string.IsNullOrEmpty (key)) {
                        if (textTable.ContainsKey (key)) {
                            Debug.LogError ("LocalizationManager.LoadLanguage(" + langString + "): Duplicated key '" + key + "' on language: " + currentLanguage.ToUpper ());
                        } else {
                            // An empty or missing language cell falls back to column 1; a row with
                            // only one cell adds nothing.
                            if (strings.Length > currentLanguageIndex) {
                                string value = strings [currentLanguageIndex];
                                if (string.IsNullOrEmpty (value))
                                    value = strings[1];
                                textTable.Add (key, value);
                            } else if (strings.Length > 1) {
                                string value = strings [1];
                                textTable.Add (key, value);
                            }
                        }
                    }
                }

                // Raised only after the whole file was read for a found language.
                if (onLanguageChanged != null)
                    onLanguageChanged();
            }

            textStreamReader.Close ();

            return isLoaded;
        } else { //language already loaded
            return true;
        }
    }

    public bool LoadLanguage(string _language)
    {
        return LoadLanguage (ToSystemLanguage(_language));
    }

    /// <summary>
    /// Gives the enum name for a code, e.g. "es" or "ES" becomes "Spanish".
    /// </summary>
    public string NormalizeLanguage(string _language)
    {
        return ToSystemLanguage(_language).ToString();
    }

    /// <summary>
    /// Accepts two-letter codes or English names in any case; anything unlisted becomes English. A
    /// null argument throws, since ToLower is called first.
    /// </summary>
    public SystemLanguage ToSystemLanguage(string _language)
    {
        _language = _language.ToLower ();
        SystemLanguage _systemLanguage;

        switch (_language) {
        case "es":
        case "spanish":
            _systemLanguage = SystemLanguage.Spanish;
            break;
        case "en":
        case "english":
            _systemLanguage = SystemLanguage.English;
            break;
        case "fr":
        case "french":
            _systemLanguage = SystemLanguage.French;
            break;
        case "de":      
        case "german":
            _systemLanguage = SystemLanguage.German;
            break;
        case "it":
        case "italian":
            _systemLanguage = SystemLanguage.Italian;
            break;
        case "po":
        case "pt":
        case "portuguese":
            _systemLanguage = SystemLanguage.Portuguese;
            break;
        default: //fallback
            _systemLanguage = SystemLanguage.English;
            break;
        }

        return _systemLanguage;
    }

    public bool hasLanguageLoaded()
    {
        if(textTable != null && textTable.Count > 0)
            return true;

        return false;
    }

    public string getLanguageLoaded()
    {
        return currentLanguage;
    }


	/// <summary>
	/// If m_instance is null or GetText throws, the error is logged and null is returned instead of
	/// a text.
	/// </summary>
	public static string GetLocalizedText(string key){
		string result = null;

		try
		{
			result = m_instance.GetText(key);
		}
		catch (Exception e)
		{
			Debug.LogError("Comprueba que hayas inicializado " + e);
		}
		return result;
	}

    /// <summary>
    /// Returns an empty string when no table is loaded, and the key itself when it is missing or
    /// its value empty, so an untranslated KEY_X shows on screen as KEY_X.
    /// </summary>
    public string GetText(string key)
    {
        if (hasLanguageLoaded())
        {
            if (textTable.ContainsKey(key))
            {
                string value = (string)textTable [key];
                if (value == string.Empty)
                    return key;
                return value;
            } else
            {
                return key;
            }

        }

        return string.Empty;
    }

    /// <summary>
    /// Replacement runs only on non-empty text; a tag not found is logged and the text left
    /// unchanged.
    /// </summary>
    public string GetText(string key, string tagToReplace, string newText)
    {
        string text = GetText (key);
        if (!string.IsNullOrEmpty (text)) {
            text = replaceTextTag (text, tagToReplace, newText);
        }

        return text;
    }

    /// <summary>
    /// newTexts is read at every index of tagsToReplace, so it must be at least as long; pairs
    /// apply in order, so a later tag can match text inserted by an earlier one.
    /// </summary>
    public string GetText(string key, string[] tagsToReplace, string[] newTexts)
    {
        string text = GetText (key);

        if (!string.IsNullOrEmpty (text)) {
            for (int i = 0; i < tagsToReplace.Length; ++i ) {
                text = replaceTextTag (text, tagsToReplace[i], newTexts[i]);
            }
        }

        return text;
    }

    /// <summary>
    /// Counts '|'-separated segments of the stored value, e.g. "A|B|C" gives 3; an empty value
    /// gives 1, a missing key or table gives 0.
    /// </summary>
    public int GetTextLines(string key)
    {
        if (textTable != null)
        {
            if (textTable.ContainsKey(key))
            {
                string[] lines = ((string)textTable[key]).Split(new Char[] { '|' });
                return lines.Length;
            }
            else
            {
                return 0;
            }
        }else
            return 0;
    }

    private string replaceTextTag(string _text, string _tag, string _newText)
    {
        string result = _text;

        if (result.Contains (_tag)) {
            result = result.Replace (_tag, _newText);
        } else {
            Debug.LogError ("LocalizationManager.replaceTextTag(" + _text + ", " + _tag + ", " + _newText + "): Text not contain tag '" + _tag + "'");
        }

        return result;
    }

    private string replaceCommasWhenQuotes(string _str)
    {
        if (!_str.Contains ("\""))
            return _str;

        bool isQuoted = false;
        for (int i = 0; i < _str.Length; ++i) {
            if (_str [i].Equals ('"') && !isQuoted) {
                isQuoted = true;
            } else if (_str [i].Equals ('"') && isQuoted) {
                isQuoted = false;
            } else if (_str [i].Equals (TextFileSplitter[0]) && isQuoted) {
                _str = ReplaceAt (_str, i, '\u001F');
            }
        }

        return _str;
    }

    private string cleanSafeChars(string _str)
    {
        return _str.Replace ('\u001F', TextFileSplitter [0]);
    }

    private string cleanQuotes(string _str)
    {
        return _str.Replace ("\"", string.Empty);
    }

    /// <summary>
    /// Builds a new string with one character changed; index must lie inside input.
    /// </summary>
    public string ReplaceAt(string input, int index, char newChar)
    {
        StringBuilder sb = new StringBuilder (input);
        sb [index] = newChar;

        return sb.ToString ();
    }

}
