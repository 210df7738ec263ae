/*
 * Maps a language index from 0 to 11 to the suffix used for localized names; index 0 gets an empty
 * suffix.
 */
using UnityEngine;

public class LocalizationSuffixManager : MonoBehaviour
{
	public static LocalizationSuffixManager Instance;

	private void Awake()
	{
		Instance = this;
	}

	public string AddSuffixForLocalization(int languageIndex)
	{
		switch (languageIndex)
		{
		case 0:
			return "";
		case 1:
			return "_G";
		case 2:
			return "_S";
		case 3:
			return "_F";
		case 4:
			return "_SC";
		case 5:
			return "_TC";
		case 6:
			return "_J";
		case 7:
			return "_K";
		case 8:
			return "_TR";
		case 9:
			return "_P";
		case 10:
			return "_R";
		case 11:
			return "_PL";
		// Indices outside 0–11, such as -1 or 12, log a message and return "*" instead of
		// throwing.
		default:
			Debug.Log("Not a valid language index.");
			return "*";
		}
	}
}
