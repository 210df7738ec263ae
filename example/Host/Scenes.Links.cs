using System.Reflection;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The main menu's community and feedback pieces (Discord button, wishlist and feedback buttons, studio logo,
    /// feedback webhook) and the sound objects both scenes hold (effect and voice sources, effect base volumes).
    /// </summary>
    public static partial class Scenes
    {
        static partial void MainMenuLinks(Menu menu)
        {
            Transform main = menu.Get<GameObject[]>("Screens")[0].transform;
            foreach (Transform button in main)
                if (button.GetComponent<Button>() != null)
                    button.gameObject.Add<ButtonSFX>();

            GameObject discord = Go("Discord", main);
            Discord d = discord.Add<Discord>(x =>
            {
                x.DiscordButtonImage = discord.Add<Image>();
                x.QQSprite = Art("qq");
            });
            discord.Add<Button>().onClick.AddPersistentListener(d, nameof(global::Discord.DiscordButton));

            GameObject wishlist = Go("Wishlist", main);
            wishlist.Add<CanvasGroup>();
            Wishlist w = wishlist.Add<Wishlist>();
            w.WishlistToUnlockButtonObject = Button("WishlistToUnlockButton", wishlist, w, nameof(global::Wishlist.WishlistToUnlockButton)).gameObject;
            Button("WishlistButton", wishlist, w, nameof(global::Wishlist.WishlistButton));
            Button("FeedbackButton", wishlist, w, nameof(global::Wishlist.SendFeedback));

            GameObject logo = Panel("StudioLogo", main);
            logo.Add<LanleLorLogoViewController>(l => l.ReactToPointer = logo.Add<ReactToPointer>());

            Go("DiscordWebhook").Add<DiscordWebhook>();
        }

        /// <summary>The effect and voice sources Settings rescales, and the base volumes of GameAudioManager's effects.</summary>
        static void AudioObjects(GameAudioManager manager)
        {
            foreach (FieldInfo f in typeof(GameAudioManager).GetFields())
                if (f.FieldType == typeof(float) && f.Name.EndsWith("Volume"))
                    f.SetValue(manager, 0.8f);
            GameObject sfx = Go("SFX");
            sfx.Add<SFX>(s => s.sources = new[] { Sound("Ambience", sfx.transform), Sound("Chimes", sfx.transform) });
            GameObject speech = Go("Speech");
            speech.Add<Speech>(s => s.source = speech.Add<AudioSource>());
        }
    }
}
