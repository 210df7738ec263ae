/*
 * Chooses the community button's sprite and the link it opens from the saved language index. If no
 * index is saved, the platform manager's language index is used instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Discord : MonoBehaviour
{
	public Image DiscordButtonImage;

	public Sprite QQSprite;

	private void Start()
	{
		int languageIndex = 0;
		// If reading the save or the platform manager throws for any reason, index 0 is used, so
		// the default sprite and link apply.
		try
		{
			languageIndex = Save.instance.PlayerPrefs.GetInt("Language", SteamManager.s_instance.GetLanguageIndex());
		}
		catch (Exception)
		{
			languageIndex = 0;
		}
		switch (languageIndex)
		{
		case 4:
			DiscordButtonImage.sprite = QQSprite;
			break;
		}
	}

	public void DiscordButton()
	{
		int languageIndex = 0;
		try
		{
			languageIndex = Save.instance.PlayerPrefs.GetInt("Language", SteamManager.s_instance.GetLanguageIndex());
		}
		catch (Exception)
		{
			languageIndex = 0;
		}
		switch (languageIndex)
		{
		case 8:
			Application.OpenURL("https://chat.example/invite/turkish");
			break;
		case 4:
			Application.OpenURL("https://groups.example/q/chinese");
			break;
		default:
			Application.OpenURL("https://chat.example/invite/main");
			break;
		}
	}
}
