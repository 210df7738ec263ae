/*
 * Keeps string key/value preferences in a list that is loaded from a JSON file when the object is
 * built and written back through JsonUtility. The typed getters parse the stored strings and fall
 * back to a default. SetString, SetInt and SetFloat write to disk at once, while DeleteKey only
 * changes memory until the next Save.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;
using System.Threading;

[System.Serializable]
public class JsonPlayerPrefs
{
	/// <summary>
	/// JsonUtility skips private fields that lack SerializeField, so this path is not saved and the
	/// JSON holds only the list.
	/// </summary>
	private string savePath;

	[SerializeField] private List<PlayerPref> playerPrefs = new List<PlayerPref> ();

	public JsonPlayerPrefs (string path)
	{
		CultureInfo culture = CultureInfo.CreateSpecificCulture ("en-US");
		// Fixing the thread culture makes numbers use a dot as the decimal separator, e.g. 0.5 is
		// written as "0.5" and not "0,5".
		System.Threading.Thread.CurrentThread.CurrentCulture = culture;

		savePath = path;
		if (File.Exists (savePath)) {
			using (var reader = new StreamReader (savePath)) {
				string jsonStr = reader.ReadToEnd ();
				if (!string.IsNullOrWhiteSpace (jsonStr)) {
					try {
						JsonPlayerPrefs loadedData = JsonUtility.FromJson<JsonPlayerPrefs> (jsonStr);
						playerPrefs = loadedData.playerPrefs;
					} catch (System.ArgumentException) {
						Debug.Log("corrupted file");
					}
				}
				else
				{
					Debug.Log("json empty");
				}
			}
		} else {
			Debug.Log("no file");
		}
	}

	public void DeleteAll ()
	{
		playerPrefs.Clear ();
		Save ();
	}

	public void DeleteKey (string key)
	{
		// The loop walks backwards so RemoveAt does not shift items it has not checked yet, and
		// every entry with the key is removed.
		for (int i = playerPrefs.Count - 1; i >= 0; i--) {
			if (playerPrefs[i].key == key) {
				playerPrefs.RemoveAt (i);
			}
		}
	}

    public float GetFloat(string key, float defaultValue = 0)
    {
        PlayerPref playerPref;
        float result;
        // The value is parsed with en-US explicitly, which matches the dot separator that SetFloat
        // writes under the culture set here and in Save.
        if (this.TryGetPlayerPref(key, out playerPref) && float.TryParse(playerPref.value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out result))
        {
            return result;
        }
        return defaultValue;
    }


    public int GetInt (string key, int defaultValue = 0)
	{
		PlayerPref playerPref;
		int result;
		if (TryGetPlayerPref (key, out playerPref) && int.TryParse (playerPref.value, out result)) {
			return result;
		}
		return defaultValue;
	}

	public string GetString (string key, string defaultValue = "")
	{
		PlayerPref playerPref;
		if (TryGetPlayerPref (key, out playerPref)) {
			return playerPref.value;
		}
		return defaultValue;
	}

	public bool HasKey (string key)
	{
		for (int i = 0; i < playerPrefs.Count; ++i) {
			if (playerPrefs[i].key == key) {
				return true;
			}
		}
		return false;
	}

	public void Save ()
	{
		try {
			// 确保文件的目录存在
			Directory.CreateDirectory (Path.GetDirectoryName (savePath));
			
			// 保存文件
			CultureInfo culture = CultureInfo.CreateSpecificCulture ("en-US");
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			string jsonStr = JsonUtility.ToJson (this);
			// The data is written to a .tmp file first and then replaces or is moved onto the real
			// file, so the old file stays whole if writing fails partway. Any exception is
			// swallowed, so a failed save gives no sign.
			string tempPath = savePath + ".tmp";

			// 先写入临时文件
			using (var writer = new StreamWriter (tempPath)) {
				writer.WriteLine (jsonStr);
			}

			// 使用文件替换而非直接覆盖，保证数据一致性
			if (File.Exists (savePath)) {
				File.Replace (tempPath, savePath, null);
			}
			else {
				File.Move (tempPath, savePath);
			}
		} catch {
		}
	}

	public void SetFloat (string key, float value)
	{
		this.SetString (key, value.ToString ());
	}

	public void SetInt (string key, int value)
	{
		this.SetString (key, value.ToString ());
	}

	public void SetString (string key, string value)
	{
		PlayerPref playerPref;
		if (this.TryGetPlayerPref (key, out playerPref)) {
			playerPref.value = value;
		}
		else {
			playerPrefs.Add (new PlayerPref (key, value));
		}
		Save ();
	}

	private bool TryGetPlayerPref (string key, out PlayerPref playerPref)
	{
		playerPref = null;
		for (int i = 0; i < playerPrefs.Count; ++i) {
			// The first match is returned. SetString uses it to update the existing entry in place
			// rather than adding a second one.
			if (playerPrefs[i].key == key) {
				playerPref = playerPrefs[i];
				return true;
			}
		}
		return false;
	}

    public void Reset()
    {
        playerPrefs.Clear();
        Save();
    }

    [System.Serializable]
	private class PlayerPref
	{
		public string key;
		public string value;

		public PlayerPref (string key, string value)
		{
			this.key = key;
			this.value = value;
		}
	}
}
