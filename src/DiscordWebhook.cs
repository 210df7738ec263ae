/*
 * Posts short chat messages about how a run ended to a webhook. Say and Defeat build the text and
 * hand it to SendDiscordMessage, which wraps it as a JSON content field and posts it
 * asynchronously.
 */
using System;
using System.Net.Http;
using System.Text;
using UnityEngine;

public class DiscordWebhook : MonoBehaviour
{
	/// <summary>
	/// Static, so every instance and every post share one client.
	/// </summary>
	private static readonly HttpClient client = new HttpClient();

	public static DiscordWebhook instance { get; private set; }

	/// <summary>
	/// The webhook address; a setting, so runs on this machine can point it at a local replacement.
	/// </summary>
	public static string WebhookUrl = "https://discord.com/api/webhooks/YOUR_WEBHOOK_ID/YOUR_WEBHOOK_TOKEN";

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// async void, so callers cannot await it or see failures; errors are only logged.
	/// </summary>
	public async void SendDiscordMessage(string message)
	{
		string requestUri = WebhookUrl;
		StringContent content = new StringContent("{\"content\": \"" + message + "\"}", Encoding.UTF8, "application/json");
		try
		{
			HttpResponseMessage httpResponseMessage = await client.PostAsync(requestUri, content);
			Debug.Log(string.Format("Response status code: {0}", httpResponseMessage.StatusCode));
		}
		catch (Exception ex)
		{
			Debug.LogError("Error sending message to Discord: " + ex.Message);
		}
	}

	public void Say(string hero, int hp)
	{
		// For example, Say("Knight", 12) sends "Someone just beat the game with **Knight** (12
		// HP)!".
		GetComponent<DiscordWebhook>().SendDiscordMessage("Someone just beat the game with **" + hero + "** (" + hp + " HP)!");
	}

	public void Defeat(string hero, int stage)
	{
		GetComponent<DiscordWebhook>().SendDiscordMessage("Someone just got folded in game with **" + hero + "** (Stage: " + stage + ")!");
	}
}
