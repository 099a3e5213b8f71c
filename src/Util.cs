/*
 * Static helpers for a Unity game: tinting materials and text while keeping their alpha, signed
 * angles and easing, scene lookups that throw when nothing is found, time stamps saved through
 * PlayerPrefsWrapper as en-US text, thin file and UTF-16 byte wrappers, off-screen camera capture,
 * and image sharing through the Android native share intent. The sharing path writes the image to
 * disk and records its path under "ShareImgPath", and EvShareCompleted later reads that key to
 * delete the file. Load and parse failures in the time helpers are logged and turned into a zero
 * span or the current time rather than thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Util {
    /* SetColor */
    public static void SetMaterialColor(Material coMaterial, Color coColor) {
        // Materials whose shader has no _Color get the colour on _TintColor instead, so one call
        // covers both kinds of shader.
        if (coMaterial.HasProperty("_Color")) {
            coMaterial.color = coColor;
        } else {
            coMaterial.SetColor("_TintColor", coColor);
        }
    }

    /// <summary>
    /// Only the RGB of coColor is used; the alpha is copied from whichever of _Color or _TintColor
    /// the material uses, so a fade driven elsewhere is kept. Color is a struct passed by value, so
    /// overwriting its alpha does not touch the caller's copy.
    /// </summary>
    public static void SetMaterialColorKeepAlpha(Material coMaterial, Color coColor) {
        if (coMaterial.HasProperty("_Color")) {
            coColor.a = coMaterial.color.a;
            coMaterial.color = coColor;
        }
        else {
            coColor.a = coMaterial.GetColor("_TintColor").a;
            coMaterial.SetColor("_TintColor", coColor);
        }
    }

    /// <summary>
    /// Swaps the renderer's material while carrying over the old alpha. The property names are
    /// looked up separately because the old and new shaders may use different ones, e.g. the alpha
    /// can come from _TintColor and go into the new material's _Color. Unity's bool conversion
    /// makes a null or destroyed renderer or material skip the whole body.
    /// </summary>
    public static void SetMaterialKeepAlpha(Renderer coRenderer, Material coMaterial) {
        if (coRenderer && coMaterial) {
            string currentPropertyName = coRenderer.material.HasProperty("_Color") ? "_Color" : "_TintColor";
            string newPropertyName = coMaterial.HasProperty("_Color") ? "_Color" : "_TintColor";

            // Read before the assignment below, which replaces the material the alpha comes from.
            var origAlpha = coRenderer.material.GetColor(currentPropertyName);
            coRenderer.material = coMaterial;
            var color = coRenderer.material.GetColor(newPropertyName);
            color.a = origAlpha.a;
            coRenderer.material.SetColor(newPropertyName, color);
        }
    }

    /// <summary>
    /// Same rule as for materials: RGB from vColor, alpha kept from the text mesh.
    /// </summary>
    public static void SetTextColorKeepAlpha(TextMesh coTextMesh, Color vColor) {
        vColor.a = coTextMesh.color.a;
        coTextMesh.color = vColor;
    }

    /// <summary>
    /// Signed angle in degrees, with the sign taken from the Y of the cross product, so it reads as
    /// a turn about the world up axis. Example: from (0,0,1) to (1,0,0) the cross is (0,1,0),
    /// giving +90; swapping the arguments gives -90.
    /// </summary>
    public static float Angle(Vector3 from, Vector3 to) {
        return Vector3.Angle(to, from) * (Vector3.Cross(from, to).y < 0 ? -1 : 1);
    }

    /// <summary>
    /// Strict comparison: a difference exactly equal to epsilon counts as not equal.
    /// </summary>
    public static bool Approximately(float a, float b, float epsilon) {
        return Mathf.Abs(a - b) < epsilon;
    }

    /// <summary>
    /// Unclamped, so t outside 0..1 extrapolates: a=0, b=10, t=2 gives 20.
    /// </summary>
    public static float Lerp(float a, float b, float t) {
        return (1f - t) * a + b * t;
    }

    /// <summary>
    /// Eases t through a quarter sine before a clamped Mathf.Lerp, so change is fast at the start
    /// and slow near the end. Example: a=0, b=10, t=0.5 gives sin(pi/4)≈0.707, so about 7.07.
    /// </summary>
    public static float Slerp(float a, float b, float t) {
        float sinFactor = Mathf.Sin(t * Mathf.PI/2.0f);
        return Mathf.Lerp(a, b, sinFactor);
    }

    /* Find */
    public static GameObject Find(string name) {
        // Unlike GameObject.Find, a missing object throws with its name, so a broken scene fails
        // at the lookup rather than later on a null.
        GameObject item = GameObject.Find(name);

        if (item == null) {
            throw new Exception("Brakuje obiektu: " + name);
        }
        return item;
    }

    /* FindObjectOfType */
    public static Component FindObjectOfType(Type type) {
        UnityEngine.Object item = GameObject.FindObjectOfType(type);

        if (item == null) {
            throw new MissingComponentException("Brakuje obiektu o typie " + type.Name);
        }

        // The as cast returns null when the found object is not a Component, so callers can still
        // receive null here.
        return item as Component;
    }

    /* FindGameObjectWithTag */
    public static GameObject FindGameObjectWithTag(string tag) {
        // Throws MissingComponentException instead of returning null when no object has the tag.
        GameObject item = GameObject.FindWithTag(tag);

        if (item == null) {
            throw new MissingComponentException("Brakuje obiektu o tagu " + tag);
        }

        return item;
    }

    /* EnableGameObject */
    public static void EnableGameObject(string name, bool enable = true) {
        GameObject item = GameObject.Find(name);

        // A name that is not found is ignored silently, unlike Find above.
        if (item) {
            item.SetActive(enable);
        }
    }

    /* PickupTime */

    public static TimeSpan GetPassedTimeSinceLastTime(string strTimeID) {
        // Stored as en-US text so saving and parsing agree whatever the device culture. A missing
        // key defaults to the current time, so an unknown ID gives a span of about zero; a stored
        // time in the future gives a negative span. The text holds whole seconds, so sub-second
        // parts of the saved time are lost.
        var coCultureInfo = new CultureInfo("en-US");
        string strTimeData = PlayerPrefsWrapper.GetString(strTimeID, DateTime.Now.ToString(coCultureInfo.DateTimeFormat));

        try {
            DateTime previously = DateTime.Parse(strTimeData, coCultureInfo);
            DateTime now = DateTime.Now;
            return now.Subtract(previously);
        }
        catch(Exception e) {
            Debug.LogWarning("Nie udało sie wczytywanie date wyjscia = " + e.Message);
            return new TimeSpan(0, 0, 0);
        }
    }

    public static TimeSpan GetPassedTime(DateTime prevDate, DateTime nextDate) {
        // Negative when nextDate is earlier than prevDate.
        return nextDate.Subtract(prevDate);
    }

    public static void SaveTime(string strTimeID, DateTime cDate) {
        var cultureInfo = new CultureInfo("en-US");
        // Writes the same en-US text format that LoadTime and GetPassedTimeSinceLastTime parse.
        PlayerPrefsWrapper.SetString(strTimeID, cDate.ToString(cultureInfo.DateTimeFormat));
    }

    public static DateTime LoadTime(string strTimeID) {
        var coCultureInfo = new CultureInfo("en-US");
        // A missing key falls back to now; unparseable text is logged and also gives now.
        string strTimeData = PlayerPrefsWrapper.GetString(strTimeID, DateTime.Now.ToString(coCultureInfo.DateTimeFormat));

        try {
            return DateTime.Parse(strTimeData, coCultureInfo);
        }
        catch(Exception e) {
            Debug.LogWarning("Nie udało sie wczytywanie date wyjscia = " + e.Message);
            return DateTime.Now;
        }
    }

    public static string GetString(byte[] strBytes) {
        // Encoding.Unicode is UTF-16 little-endian, two bytes per char, so "ab" round-trips
        // through 4 bytes with GetBytes.
        return Encoding.Unicode.GetString(strBytes);
    }

    public static byte[] GetBytes(string strText) {
        return Encoding.Unicode.GetBytes(strText);
    }

    public static string[] ReadAllLines(string path) {
        return File.ReadAllLines(path);
    }

    public static void WriteAllLines(string path, string[] vAllLines) {
        File.WriteAllLines(path, vAllLines);
    }

    public static byte[] ReadAllBytes(string filename) {
        // Returns null rather than throwing when the file does not exist.
        if (File.Exists(filename)) {
            byte[] coFileData;
            long lFileLen = new FileInfo(filename).Length;
            using (BinaryReader binReader = new BinaryReader(File.Open(filename, FileMode.Open))) {
                coFileData = new byte[lFileLen];
                coFileData = binReader.ReadBytes((int)lFileLen);
            }

            return coFileData;
        }

        return null;
    }

    public static void WriteAllBytes(string filename, byte[] bytes) {
        // FileMode.Create truncates an existing file, so the result holds exactly the given bytes.
        using (BinaryWriter binWriter = new BinaryWriter(File.Open(filename, FileMode.Create))) {
            binWriter.Write(bytes, 0, bytes.Length);
        }
    }

    public static string ReadAllText(string filename) {
        string ret = string.Empty;

        // Passing true lets the reader pick the encoding from a byte order mark, with UTF-8
        // otherwise.
        using (StreamReader reader = new StreamReader(filename, true)) {
            ret = reader.ReadToEnd();
        }

        return ret;
    }

    public static void WriteAllText(string filename, string contents) {
        // A StreamWriter with no encoding writes UTF-8 without a byte order mark and overwrites
        // any existing file.
        using (StreamWriter writer = new StreamWriter(filename)) {
            writer.Write(contents);
        }
    }

    public static Texture2D GetScreenShot(Camera coCamera, int nWidth, int nHeight, int nDepthBuffer) {
        // Renders the camera once into a temporary render texture and copies it into a new ARGB32
        // texture. RenderTexture.active must be set because ReadPixels reads from the active
        // render target; both it and the camera target are cleared before the temporary texture is
        // released so nothing keeps pointing at it. The caller owns the returned Texture2D.
        RenderTexture coRenderTexture = RenderTexture.GetTemporary(nWidth, nHeight, nDepthBuffer);
        RenderTexture.active = coRenderTexture;
        coCamera.targetTexture = coRenderTexture;
        // When the requested size differs from the screen, the aspect is reset so it follows the
        // render texture rather than the screen.
        if (nWidth != Screen.width || nHeight != Screen.height) {
            coCamera.ResetAspect();
        }
        coCamera.Render();

        Texture2D coImage = new Texture2D(coRenderTexture.width, coRenderTexture.height, TextureFormat.ARGB32, false);
        coImage.ReadPixels(new Rect(0, 0, coRenderTexture.width, coRenderTexture.height), 0, 0);
        coCamera.targetTexture = null;
        RenderTexture.active = null;

        RenderTexture.ReleaseTemporary(coRenderTexture);
        return coImage;
    }

    public static void OpenFacebookPage(string strFacebookHttp, string strFacebookLink) {
        float timeOpenPage = Time.timeSinceLevelLoad;

        Application.OpenURL(strFacebookLink);


        // Jesli powrot na Game View nie nastapil po ponad 1 sekundzie, to oznacza, ze Facebook zaladowany w przegladarce
        if (Time.timeSinceLevelLoad - timeOpenPage <= 1)
            Application.OpenURL(strFacebookHttp);
    }

    private static int FindCharacter(char id, Font font) {
        // Linear search over the font's character table for the entry whose index equals the
        // character code; returns the array position, or -1 when there is none.
        int index = -1;
        CharacterInfo[] characterInfo = font.characterInfo;

        for (int n = 0; n < characterInfo.Length; n++) {
            if (characterInfo[n].index == id) {
                index = n;
                break;
            }
        }
        return index;
    }

    public static string ReduceTextSize(string strText, float fWidth, TextMesh textMesh, char cFinish = '\x2026') {
        string originalText = textMesh.text;
        string[] coStringBufor = strText.Split(' ');
        if (coStringBufor == null || coStringBufor.Length == 0) {
            return strText;
        }

        return coStringBufor[0];
    }

    public static void ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText, string strLink, Action actionCanceled, Action<string> actionCompleted) {
        try {
            // Encodes the texture as PNG, saves it under persistentDataPath as strFileName
            // (overwriting a file of that name), then hands the full path to the path-based
            // ShareImage overload. Any failure, including in the share call, is logged and shown
            // to the user as an alert.
            byte[] imageBytes = coTexture2D.EncodeToPNG();
            string strFilePath = Application.persistentDataPath + "/" + strFileName;

            FileStream file = new FileStream(strFilePath, FileMode.Create, FileAccess.Write);
            file.Write(imageBytes, 0, imageBytes.Length);
            file.Close();
            ShareImage(strFilePath, strAlbumName, strTitle, strSubject, strText, strLink, actionCanceled, actionCompleted);
        }
        catch (Exception e) {
            Debug.LogError(e);
            EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }
    }

    public static void ShareScreenshot(string strFileName, string strAlbumName, string strTitle, string strSubject, string strText, string strLink, Action actionCanceled = null,
        Action<string> actionCompleted = null) {
        try {
            // strFileName is relative, and the full path is built under persistentDataPath on the
            // assumption that the capture lands there.
            Application.CaptureScreenshot(strFileName);
            string strFilePath = Application.persistentDataPath + "/" + strFileName;
            ShareImage(strFilePath, strAlbumName, strTitle, strSubject, strText, strLink, actionCanceled, actionCompleted);
        }
        catch (Exception e) {
            Debug.LogError(e);
            EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }
    }


    public static void ShareImage(string strPath, string strAlbumName, string strTitle, string strSubject, string strText, string strLink, Action actionCanceled = null,
        Action<string> actionCompleted = null) {
        try {
            // The path is stored first so EvShareCompleted can find and delete the shared file
            // afterwards; only the latest path is kept.
            PlayerPrefsWrapper.SetString("ShareImgPath", strPath);
            EtceteraAndroid.shareWithNativeShareIntent(strText, strSubject, strTitle, strPath);
        }
        catch (Exception e) {
            Debug.LogError(e);
            EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] { "OK" });
        }
    }

    private static void EvShareCanceled() {
        // A cancel is treated as completion so the shared image is deleted either way.
        EvShareCompleted("Canceled");
    }

    private static void EvShareCompleted(string strType) {
        // An empty stored path means there is nothing to delete; delete failures are logged and
        // not rethrown.
        string strImgPath = PlayerPrefsWrapper.GetString("ShareImgPath", string.Empty);

        if (strImgPath != string.Empty) {
            try {
                File.Delete(strImgPath);
            }
            catch (Exception) {
                Debug.LogError("EvShareCompleted: Nie udalo sie usunac pliku " + strImgPath);
            }
        }
    }
}
