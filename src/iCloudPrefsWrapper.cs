/*
 * Stores int, float and string values either directly in PlayerPrefs or, when the cloud option is
 * on, in four in-memory slots that are JSON-encoded and sent to Google Play Game Services state
 * keys 0 to 3. The static constructor loads each slot from its PlayerPrefs cache, reads the
 * enabled flag and subscribes to the GPGManager events; after sign-in each slot is fetched and
 * SetData merges the remote values in. Each slot tracks an estimated JSON size, checked against
 * 131072 with GetDataSize and StringExtraSize, and a value that does not fit is moved to the first
 * slot with room. Save must be called to upload and cache the slots.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;

public class iCloudPrefsWrapper
{
    /// <summary>
    /// Size limit per slot in estimated JSON characters, checked on upload and on every add or
    /// update.
    /// </summary>
    const int MAX_SLOT_SIZE = 131072;
    const int NUM_SLOTS = 4;
    /// <summary>
    /// Baseline DataLength of an empty slot; DeleteAll resets to it, and the slot constructor only
    /// reads a cached slot whose saved length is above it.
    /// </summary>
    const int NUM_JSON_DATA = 22;
    
    /// <summary>
    /// Persisted under the PlayerPrefs key iCloudEnabled; together with iCloudAvailable it decides
    /// whether the public get and set methods use the slots or PlayerPrefs.
    /// </summary>
    private static bool m_biCloudEnabled = false;
    static bool m_biCloudAvailable = false;

    /// <summary>
    /// One cloud state key: a dictionary of string values plus a running size estimate.
    /// keyValueStoreDidChangeEvent reports keys changed by a remote merge, and
    /// EventNotEnoughSpaceForData fires when a value does not fit, which the outer class handles by
    /// placing it in another slot.
    /// </summary>
    public class AndroidCloudSlot
    {
        public static event Action<ArrayList> keyValueStoreDidChangeEvent;
        public static event Action<string, string, int, int> EventNotEnoughSpaceForData;
        private int m_nKey = 0;
        private int m_nDataLength = iCloudPrefsWrapper.NUM_JSON_DATA;
        
        private Dictionary<string, object> m_vData;

        public AndroidCloudSlot(int nKey)
        {
            m_nKey = nKey;
            // The cached JSON and its length are read back from the PlayerPrefs keys
            // AndroidCloud<n> and AndroidCloudLength<n> written by Save; if nothing is read or
            // decoding fails, the slot gets an empty dictionary.
            m_nDataLength = PlayerPrefs.GetInt("AndroidCloudLength" + m_nKey, iCloudPrefsWrapper.NUM_JSON_DATA);
            if (m_nDataLength > iCloudPrefsWrapper.NUM_JSON_DATA)
                m_vData = Json.decode(PlayerPrefs.GetString("AndroidCloud" + m_nKey)) as Dictionary<string, object>;

            if (m_vData == null)
                m_vData = new Dictionary<string, object>();
        }

        public int Key { get { return m_nKey; } }
        public int DataLength { get { return m_nDataLength; } }

        public bool HasKey(string strKey)
        {
            return m_vData.ContainsKey(strKey);
        }

        /// <summary>
        /// Writes every key and value of the slot to the Unity log.
        /// </summary>
        public void ToString()
        {
            Dictionary<string, object>.Enumerator coEnumerator = m_vData.GetEnumerator();
            while (coEnumerator.MoveNext())
            {
                Debug.Log(coEnumerator.Current.Key + "->" + coEnumerator.Current.Value);
                
            }
        }


        /// <summary>
        /// Uploads and caches only when signed in, with cloud enabled and at least one key in the
        /// slot, so an empty slot leaves both the cloud and the cache untouched. Data over
        /// MAX_SLOT_SIZE is not uploaded but is still written to the local cache with its length.
        /// </summary>
        public void Save()
        {
            if (m_bIsLogged && m_biCloudEnabled && m_vData != null && m_vData.Count > 0)
            {
                string strData = Json.jsonEncode(m_vData);
                if (strData.Length <= MAX_SLOT_SIZE)
                {
                    PlayGameServices.setStateData(strData, m_nKey);
                }
                else
                {
                    Debug.Log("Za duzy jest save do wyslania");
                }

                PlayerPrefs.SetString("AndroidCloud" + m_nKey, strData);
                PlayerPrefs.SetInt("AndroidCloudLength" + m_nKey, m_nDataLength);
            }
        }

        /// <summary>
        /// Clears only the in-memory slot; the cache and the cloud copy remain, and Save skips the
        /// slot while it is empty.
        /// </summary>
        public void DeleteAll()
        {
            m_nDataLength = NUM_JSON_DATA;
            m_vData = new Dictionary<string, object>();
        }


        /// <summary>
        /// Merges a remote JSON object into this slot: new keys go in with AddString at their full
        /// key plus value size, present keys with a different value are updated with SetString, and
        /// keys held only locally are kept. With a listener on keyValueStoreDidChangeEvent, changed
        /// keys are collected and the event is raised once with the whole list, and only if it is
        /// not empty.
        /// </summary>
        public void SetData(string strData)
        {
            // Anything that does not decode to a JSON object is ignored.
            Dictionary<string, object> vData = Json.decode(strData) as Dictionary<string, object>;
            if (vData != null)
            {
                if (keyValueStoreDidChangeEvent != null)    // tylko wtedy wysylaj event, jesli rzeczywiscie ten event ktos bierze
                {
                    ArrayList list = new ArrayList();
                    Dictionary<string, object>.Enumerator coDataEnum = vData.GetEnumerator();
                    while (coDataEnum.MoveNext())
                    {
                        string strValue = coDataEnum.Current.Value as string;
                        if (!m_vData.ContainsKey(coDataEnum.Current.Key))
                        {
                            // A key that lives locally in another slot moves here, so no
                            // slot keeps its old value.
                            for (int i = 0; i < m_vSlots.Length; i++)
                                if (m_vSlots[i].HasKey(coDataEnum.Current.Key))
                                    m_vSlots[i].RemoveKey(coDataEnum.Current.Key);
                            AddString(coDataEnum.Current.Key, strValue);
                            list.Add(coDataEnum.Current.Key);
                        }
                        else if (!object.Equals(m_vData[coDataEnum.Current.Key], coDataEnum.Current.Value))
                        {
                            list.Add(coDataEnum.Current.Key);
                            SetString(coDataEnum.Current.Key, strValue);
                        }
                    }

                    if (list.Count > 0)
                    {
                        keyValueStoreDidChangeEvent(list);
                    }
                }
                else
                {
                    Dictionary<string, object>.Enumerator coDataEnum = vData.GetEnumerator();
                    while (coDataEnum.MoveNext())
                    {
                        string strValue = coDataEnum.Current.Value as string;
                        if (!m_vData.ContainsKey(coDataEnum.Current.Key))
                        {
                            // A key that lives locally in another slot moves here, so no
                            // slot keeps its old value.
                            for (int i = 0; i < m_vSlots.Length; i++)
                                if (m_vSlots[i].HasKey(coDataEnum.Current.Key))
                                    m_vSlots[i].RemoveKey(coDataEnum.Current.Key);
                            AddString(coDataEnum.Current.Key, strValue);
                        }
                        else
                        {
                            SetString(coDataEnum.Current.Key, strValue);
                        }
                    }
                }
            }
        }
        
        //---------------------------------------------------------------------

        public void RemoveKey(string strKey)
        {
            // Subtracts the key plus value size that AddString counted. A missing key makes the
            // indexer throw before anything changes, and that is logged.
            try
            {
                m_nDataLength -= iCloudPrefsWrapper.GetDataSize(strKey, m_vData[strKey] as string);
                m_vData.Remove(strKey);
            }
            catch (Exception coEx)
            {
                Debug.LogError("RemoveKey Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
            }
        }

        /// <summary>
        /// Numbers are stored as text; SetString decides whether the update fits.
        /// </summary>
        public void SetInt(string strKey, int nVal)
        {
            SetString(strKey, nVal.ToString());
        }

        public void AddInt(string strKey, int nVal)
        {
            AddString(strKey, nVal.ToString());
        }

        public int GetInt(string strKey)
        {
            try
            {
                // A null value converts to 0; non-numeric text throws, is logged, and also gives
                // 0.
                return Convert.ToInt32(m_vData[strKey] as string);
            }
            catch (Exception coEx)
            {
                Debug.LogError("GetInt Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
                return 0;
            }
        }

        public void SetFloat(string strKey, float fVal)
        {
            // ToString here and Convert.ToSingle in GetFloat both use the current culture, so both
            // ends must run under the same culture: 1.5 may be written as "1,5".
            SetString(strKey, fVal.ToString());
        }

        public void AddFloat(string strKey, float fVal)
        {
            AddString(strKey, fVal.ToString());
        }

        public float GetFloat(string strKey)
        {
            try
            {
                return Convert.ToSingle(m_vData[strKey] as string);
            }
            catch (Exception coEx)
            {
                Debug.LogError("GetFloat Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
                return 0.0f;
            }
        }

        //---------------------------------------------------------------------
        public void SetString(string strKey, string strVal)
        {
            // Updates an existing key only: a missing key makes the indexer throw, which is logged
            // with nothing changed. The size change is the difference of the two value sizes, e.g.
            // replacing "12" with "123" adds 1. If the new value would push the slot past
            // MAX_SLOT_SIZE, the key is removed here and EventNotEnoughSpaceForData is raised with
            // the full key plus value size so the handler can place it in a slot with room.
            try
            {
                int nDataSize = iCloudPrefsWrapper.GetDataSize(strVal);
                int nResult = nDataSize - iCloudPrefsWrapper.GetDataSize(m_vData[strKey] as string);
                if (m_nDataLength + nResult <= MAX_SLOT_SIZE)
                {
                    m_nDataLength += nResult;
                    m_vData[strKey] = strVal;
                }
                else  // jesli nie ma miejsca w tym slocie
                {
                    RemoveKey(strKey);
                    if (EventNotEnoughSpaceForData != null)
                        EventNotEnoughSpaceForData(strKey, strVal, iCloudPrefsWrapper.GetDataSize(strKey, strVal), m_nKey);
                }

            }
            catch (Exception coEx)
            {
                Debug.LogError("SetString Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
            }
        }

        public void AddString(string strKey, string strVal)
        {
            // Adds a key not yet in this slot at its full key plus value size; Dictionary.Add
            // throws on a key already present, which is logged, so callers remove the key first as
            // AddData and SetData do. When it does not fit, the value goes to
            // EventNotEnoughSpaceForData and is not stored here.
            try
            {
                int nDataSize = iCloudPrefsWrapper.GetDataSize(strKey, strVal);
                if (m_nDataLength + nDataSize <= MAX_SLOT_SIZE)
                {
                    m_nDataLength += nDataSize;
                    m_vData.Add(strKey, strVal);
                }
                else if (EventNotEnoughSpaceForData != null)
                {
                    EventNotEnoughSpaceForData(strKey, strVal, nDataSize, m_nKey);
                }
            }
            catch (Exception coEx)
            {
                Debug.LogError("AddFloat Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
            }
        }

        public void AddString(string strKey, string strVal, int nDataSize)
        {
            // Same as above, with the size precomputed by the caller, which has already checked it
            // against this slot.
            try
            {
                if (m_nDataLength + nDataSize <= MAX_SLOT_SIZE)
                {
                    m_nDataLength += nDataSize;
                    m_vData.Add(strKey, strVal);
                }
                else if (EventNotEnoughSpaceForData != null)
                {
                    EventNotEnoughSpaceForData(strKey, strVal, nDataSize, m_nKey);
                }
            }
            catch (Exception coEx)
            {
                Debug.LogError("Add String Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
            }
        }


        public string GetString(string strKey)
        {
            try
            {
                // A missing key is logged and gives an empty string.
                return m_vData[strKey] as string;
            }
            catch (Exception coEx)
            {
                Debug.LogError("GetString Error " + coEx.Message + " dla klucza: " + strKey + " w slocie " + m_nKey);
                return string.Empty;
            }
        }
    };

    /// <summary>
    /// Slot i is sent as Play Game Services state key i, so the index is also the cloud key.
    /// </summary>
    private static AndroidCloudSlot[] m_vSlots = new AndroidCloudSlot[NUM_SLOTS];

    /// <summary>
    /// Set by the sign-in and sign-out handlers; uploads and sign-in-gated cloud loads happen only
    /// while true.
    /// </summary>
    static bool m_bIsLogged = false;
    /// <summary>
    /// Runs before the first use of the class. The slots are built before the GPGManager handlers
    /// are attached, so a load event finds them ready.
    /// </summary>
    static iCloudPrefsWrapper()
    {
        for (int i = 0; i < m_vSlots.Length; i++)
        {
            m_vSlots[i] = new AndroidCloudSlot(i);
        }

        m_biCloudEnabled = PlayerPrefs.GetInt("iCloudEnabled", 0) == 1;

        GPGManager.authenticationSucceededEvent +=
              new Action<string>(authenticationSucceededEvent);
        GPGManager.userSignedOutEvent +=
            new Action(userSignedOutEvent);
        GPGManager.loadCloudDataForKeyFailedEvent +=
            new Action<string>(EvLoadCloudDataForKeyFailedEvent);
        GPGManager.loadCloudDataForKeySucceededEvent +=
            new Action<int, string>(EvLoadCloudDataForKeySucceededEvent);

        AndroidCloudSlot.EventNotEnoughSpaceForData +=
            new Action<string, string, int, int>(EvNotEnoughSpaceForData);
    }

    public static bool CloudEnabled 
    {
        get { return m_biCloudEnabled; } 
        // The flag is persisted at once. Turning it on while signed in fetches every slot from the
        // cloud; turning it off leaves the slots in memory, and values go to PlayerPrefs from then
        // on.
        set
        {
            m_biCloudEnabled = value;
            if (value)
            {
                PlayerPrefs.SetInt("iCloudEnabled", 1);
                if (m_bIsLogged)    // jesli zalogowali sie do serwisu
                {
                    for (int i = 0; i < m_vSlots.Length; i++)
                        PlayGameServices.loadCloudDataForKey(i, true);
                }
            }
            else
            {
                PlayerPrefs.SetInt("iCloudEnabled", 0);
            }

        } 
    }
    /// <summary>
    /// Returns true unconditionally, so the mode checks in this class depend only on CloudEnabled.
    /// </summary>
    public static bool iCloudAvailable { get { return true; } }

    /// <summary>
    /// Returns true in both branches. In cloud mode it requests a fresh load of every slot when
    /// signed in, which merges through SetData but uploads nothing; otherwise it flushes
    /// PlayerPrefs to disk.
    /// </summary>
    public static bool synchronize()
    {
        if (CloudEnabled && iCloudAvailable)
        {
            if (m_bIsLogged)
            {
                Debug.Log("Synchronize");
                for (int i = 0; i < m_vSlots.Length; i++)
                        PlayGameServices.loadCloudDataForKey(i, true);
            }

            return true;
        }
        else    // jesli nie uzywany iCloud
        {
            PlayerPrefs.Save();
            return true;
        }
    }

    public static void ToString()
    {
        for (int i = 0; i < m_vSlots.Length; i++)
        {
            m_vSlots[i].ToString();
        }
    }

    public static bool hasKey(string strKey)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            for (int i = 0; i < NUM_SLOTS; i++)
                if (m_vSlots[i].HasKey(strKey))
                    return true;
            return false;
        }
        else
        {
            return PlayerPrefs.HasKey(strKey);
        }

    }
    
    /// <summary>
    /// nSlot is used only in cloud mode and must be 0 to 3; in PlayerPrefs mode it is ignored.
    /// </summary>
    public static bool hasKey(string strKey, int nSlot)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            if (m_vSlots[nSlot].HasKey(strKey))
                return true;
            return false;
        }
        else
        {
            return PlayerPrefs.HasKey(strKey);
        }

    }

    /// <summary>
    /// Stops at the first slot holding the key, relying on AddData keeping each key in a single
    /// slot.
    /// </summary>
    public static void removeObjectForKey(string strKey)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            for (int i = 0; i < m_vSlots.Length; i++)
            {
                if (m_vSlots[i].HasKey(strKey))
                {
                    m_vSlots[i].RemoveKey(strKey);
                    break;
                }
            }
        }
        else
        {
            PlayerPrefs.DeleteKey(strKey);
        }
    }

    /// <summary>
    /// Estimated JSON size of a key and value with a fixed overhead of 7 plus 4 characters.
    /// Example: key "lvl" and value "12" with no special characters give 7+3+2+4=16.
    /// </summary>
    static int GetDataSize(string strKey, string strData)
    {
        int nDataSize = 7 + strKey.Length + strData.Length + 4;
        nDataSize += StringExtraSize(strKey) + StringExtraSize(strData); 
        return nDataSize;
    }

    /// <summary>
    /// Extra characters counted for characters that JSON may write in longer form: 6 for most
    /// control characters and 127 or above, 2 for 8 to 10, 12 and 13, and 3 for a quote or
    /// backslash. For example, "a\"b" adds 3.
    /// </summary>
    static int StringExtraSize(string strString)
    {
        int nExtraSize = 0;
        int c = 0;

        for (int j = 0; j < strString.Length; j++)
        {
            c = (int)strString[j];
            if (c <= 7 || c == 11 || (c >= 14 && c <= 31) || c >= 127)
            {
                nExtraSize += 6;
            }
            else if ((c >= 8 && c <= 10) || (c >= 12 && c <= 13) || c == 134)
            {
                nExtraSize += 2;
            }
            else if (c == 34 || c == 92)
            {
                nExtraSize += 3;
            }

        }
        return nExtraSize;
    }

    /// <summary>
    /// Value-only size, used when updating an existing key whose key size is already counted.
    /// </summary>
    static int GetDataSize(string strData)
    {
        int nDataSize = strData.Length;
        nDataSize += StringExtraSize(strData);
        return nDataSize;
    }

    /// <summary>
    /// Drops any existing copy first so the key is not counted twice, then puts it in the first
    /// slot with room. Example: with a size of 16 and slot 0 at 131060, 131076 exceeds 131072, so
    /// slot 1 is tried. If no slot fits, the value is only logged, and the old value is already
    /// gone.
    /// </summary>
    public static void AddData(string strKey, string strData)
    {
        removeObjectForKey(strKey);
        bool bAdded = false;
        int nDataSize = GetDataSize(strKey, strData);

        for (int i = 0; i < m_vSlots.Length; i++)
        {
            if (m_vSlots[i].DataLength + nDataSize <= MAX_SLOT_SIZE)
            {
                m_vSlots[i].AddString(strKey, strData, nDataSize);
                bAdded = true;
                break;
            }
        }

        if (!bAdded)
        {
            Debug.Log("AddData, Nie ma miejsca w slotach !!!!! klucz: " + strKey + " data: " + strData);
        }
    }

    /// <summary>
    /// In cloud mode each set goes through AddData, so an update can move the key to a different
    /// slot.
    /// </summary>
    public static void setInt(string strKey, int nVal)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            AddData(strKey, nVal.ToString());
            
        }
        else
        {
            PlayerPrefs.SetInt(strKey, nVal);
        }
    }

    /// <summary>
    /// A key missing from every slot gives 0, the same as the PlayerPrefs default.
    /// </summary>
    public static int getInt(string strKey)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            for (int i = 0; i < m_vSlots.Length; i++)
            {
                if (m_vSlots[i].HasKey(strKey))
                {
                    return m_vSlots[i].GetInt(strKey);
                }
            }

            return 0;
        }
        else
        {
            return PlayerPrefs.GetInt(strKey);
        }
    }

    public static void setFloat(string strKey, float fVal)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            AddData(strKey, fVal.ToString());
            
        }
        else
        {
            PlayerPrefs.SetFloat(strKey, fVal);
        }
    }

    public static float getFloat(string strKey)
    {
        if (CloudEnabled && iCloudAvailable)
        {

            for (int i = 0; i < m_vSlots.Length; i++)
            {
                if (m_vSlots[i].HasKey(strKey))
                {
                    return m_vSlots[i].GetFloat(strKey);
                }
            }
            return 0.0f;
        }
        else
        {
            return PlayerPrefs.GetFloat(strKey);
        }
    }




    public static void setString(string strKey, string strVal)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            AddData(strKey, strVal);
            
        }
        else
        {
            PlayerPrefs.SetString(strKey, strVal);
        }
    }

    public static string getString(string strKey)
    {
        if (CloudEnabled && iCloudAvailable)
        {
            for (int i = 0; i < m_vSlots.Length; i++)
            {
                if (m_vSlots[i].HasKey(strKey))
                {
                    return m_vSlots[i].GetString(strKey);
                }
            }
            return string.Empty;
        }
        else
        {
            return PlayerPrefs.GetString(strKey);
        }
    }

    /// <summary>
    /// Uploads and caches the cloud slots only; PlayerPrefs is not flushed here.
    /// </summary>
    public static void Save()
    {
        for (int i = 0; i < m_vSlots.Length; i++)
        {
            m_vSlots[i].Save();
        }
    }

    public static void DeleteAll()
    {
        for (int i = 0; i < m_vSlots.Length; i++)
        {
            m_vSlots[i].DeleteAll();
        }
    }

    /// <summary>
    /// Empty, but calling it runs the static constructor, so slot loading and event wiring happen
    /// at a chosen moment.
    /// </summary>
    public static void Init()
    {
    }

    /// <summary>
    /// Keys outside 0 to 3 and empty data are ignored; the data is merged into the slot rather than
    /// replacing it.
    /// </summary>
    private static void EvLoadCloudDataForKeySucceededEvent(int nKey, string strData)
    {
        if (nKey < m_vSlots.Length && strData.Length > 0)
            m_vSlots[nKey].SetData(strData);
        m_biCloudAvailable = true;
    }
    private static void EvLoadCloudDataForKeyFailedEvent(string strError)
    {
        Debug.Log("Nie udalo sie zalodwac Cloud : " + strError);
    }

    /// <summary>
    /// The if guards the whole loop. Each slot load is tried separately so one failure does not
    /// stop the others.
    /// </summary>
    private static void authenticationSucceededEvent(string strMessage)
    {
        m_bIsLogged = true;
        if (CloudEnabled)   // jesli uzywane iCloud
        for( int i = 0; i < m_vSlots.Length; i++)
        {
            try
            {
                PlayGameServices.loadCloudDataForKey(i, true);
            }
            catch(Exception)
            {
                Debug.Log("Error podczas ladowania danych dla klucza = " + i);
            }
        }
    }

    private static void userSignedOutEvent()
    {
        m_bIsLogged = false;
    }


    /// <summary>
    /// Handles a value that did not fit: tries slots 0 to 3 in order, including the one that raised
    /// the event, which can take the value if the removal there freed enough room. If none fits,
    /// the value is logged and dropped.
    /// </summary>
    private static void EvNotEnoughSpaceForData(string strKey, string strData, int nDataSize, int nSlot)
    {
        Debug.Log("EvNotEnoughSpaceForData !!!!! klucz: " + strKey + " data: " + strData + " data size: " + nDataSize + " slot: " + nSlot);
        bool bAdded = false;

        for (int i = 0; i < m_vSlots.Length; i++)
        {
            if (m_vSlots[i].DataLength + nDataSize <= MAX_SLOT_SIZE)
            {
                m_vSlots[i].AddString(strKey, strData, nDataSize);
                bAdded = true;
                break;
            }
        }

        if (!bAdded)
        {
            Debug.Log("AddData, Nie ma miejsca w slotach !!!!! klucz: " + strKey + " data: " + strData);
        }
    }

}
