/*
 * Plays one-shot sounds from a fixed set of AudioSource templates, each paired with a 0 to 1
 * weight set in the Inspector. Awake publishes the component as the static instance, and Start
 * loads the master and sound-effects levels from saved preferences. Update rewrites every
 * template's volume each frame as weight times master level times effects level. Both Play
 * overloads clone a template, play the clone and destroy it ten seconds later, so this class never
 * plays the templates themselves. Both also consult isAutismFilterOn to silence four listed sounds
 * when that saved flag is 1.
 */
using UnityEngine;

public class GameAudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so if two of these exist the last to wake wins;
    /// it stays null until one has woken.
    /// </summary>
    public static GameAudioManager instance { get; private set; }
    
    /// <summary>
    /// Each sound is a pair: an AudioSource used only as a template for cloning, and a weight that
    /// Update multiplies by MasterVolumeValue and SoundEffectsValue before writing it to that
    /// template's volume.
    /// </summary>
    public AudioSource UIGeneralClickPositive;
    [Range(0, 1)] public float UIGeneralClickPositiveVolume;
    public AudioSource UIGeneralClickNegative;
    [Range(0, 1)] public float UIGeneralClickNegativeVolume;
    public AudioSource UIBackExit;
    [Range(0, 1)] public float UIBackExitVolume;
    public AudioSource Wipe;
    [Range(0, 1)] public float WipeVolume;

    
    /// <summary>
    /// The keys Play(string) accepts are spelled exactly like these field names, so a caller asks
    /// for "CatBitesFood" to get this source.
    /// </summary>
    public AudioSource CatBitesFood;
    [Range(0, 1)] public float CatBitesFoodVolume;
    public AudioSource CatBeforeSleeping;
    [Range(0, 1)] public float CatBeforeSleepingVolume;
    
    public AudioSource WandZapOpener;
    [Range(0, 1)] public float WandZapOpenerVolume;
    public AudioSource WandZap1;
    [Range(0, 1)] public float WandZap1Volume;
    public AudioSource WandZap2;
    [Range(0, 1)] public float WandZap2Volume;
    public AudioSource WandZapFinisher;
    [Range(0, 1)] public float WandZapFinisherVolume;

    public AudioSource PickCatFood;
    [Range(0, 1)] public float PickCatFoodVolume;
    public AudioSource CatFoodHover;
    [Range(0, 1)] public float CatFoodHoverVolume;

    
    public AudioSource NPCDropsCoins;
    [Range(0, 1)] public float NPCDropsCoinsVolume;
    public AudioSource PickCoins;
    [Range(0, 1)] public float PickCoinsVolume;

    
    /// <summary>
    /// Cloned like every other entry, so even if this source loops, each clone is destroyed ten
    /// seconds after Play starts it.
    /// </summary>
    public AudioSource OpenChestLoop;
    [Range(0, 1)] public float OpenChestLoopVolume;
    public AudioSource OpenChest;
    [Range(0, 1)] public float OpenChestVolume;

    public AudioSource PickPaper;
    [Range(0, 1)] public float PickPaperVolume;
    public AudioSource PaperDrop;
    [Range(0, 1)] public float PaperDropVolume;

    
    public AudioSource ClothHover;
    [Range(0, 1)] public float ClothHoverVolume;
    
    public AudioSource OrbHover;
    [Range(0, 1)] public float OrbHoverVolume;

    public AudioSource WandHover;
    [Range(0, 1)] public float WandHoverVolume;

    
    public AudioSource SleepingGuyZPop;
    [Range(0, 1)] public float SleepingGuyZPopVolume;

    
    public AudioSource MagicOrbLoop;
    [Range(0, 1)] public float MagicOrbLoopVolume;
    
    
    // AMBIENCE
    
    public AudioSource BazaarBirdsAmbienceLoop;
    /// <summary>
    /// Ambience loops use the same clone-and-destroy path as effects and are scaled by
    /// SoundEffectsValue too, not by a separate ambience level.
    /// </summary>
    [Range(0, 1)] public float BazaarBirdsAmbienceLoopVolume;
    public AudioSource BazaarCrowdAmbienceLoop;
    [Range(0, 1)] public float BazaarCrowdAmbienceLoopVolume;
    
    public AudioSource WindFabricAmbienceLoop;
    [Range(0, 1)] public float WindFabricAmbienceLoopVolume;
    public AudioSource WoodCreakFootstepAmbientLoop;
    [Range(0, 1)] public float WoodCreakFootstepAmbientLoopVolume;
    
    public AudioSource ChurchBellAmbience;
    [Range(0, 1)] public float ChurchBellAmbienceVolume;
    
    /// <summary>
    /// The nine windchimes are separate keys with no random pick among them in Play(string), so the
    /// caller chooses Windchime1 through Windchime9 itself.
    /// </summary>
    public AudioSource Windchime1;
    [Range(0, 1)] public float Windchime1Volume;
    public AudioSource Windchime2;
    [Range(0, 1)] public float Windchime2Volume;
    public AudioSource Windchime3;
    [Range(0, 1)] public float Windchime3Volume;
    public AudioSource Windchime4;
    [Range(0, 1)] public float Windchime4Volume;
    public AudioSource Windchime5;
    [Range(0, 1)] public float Windchime5Volume;
    public AudioSource Windchime6;
    [Range(0, 1)] public float Windchime6Volume;
    public AudioSource Windchime7;
    [Range(0, 1)] public float Windchime7Volume;
    public AudioSource Windchime8;
    [Range(0, 1)] public float Windchime8Volume;
    public AudioSource Windchime9;
    [Range(0, 1)] public float Windchime9Volume;
    
    
    public AudioSource BuyItem1;
    [Range(0, 1)] public float BuyItem1Volume;
    public AudioSource BuyItem2;
    [Range(0, 1)] public float BuyItem2Volume;
    
    public AudioSource BalanceRitual;
    [Range(0, 1)] public float BalanceRitualVolume;
    public AudioSource OrderRitual;
    [Range(0, 1)] public float OrderRitualVolume;
    public AudioSource ChaosRitual;
    [Range(0, 1)] public float ChaosRitualVolume;
    
    public AudioSource Break1;
    [Range(0, 1)] public float Break1Volume;
    public AudioSource Break2;
    [Range(0, 1)] public float Break2Volume;
    public AudioSource Break3;
    [Range(0, 1)] public float Break3Volume;
    public AudioSource Break4;
    [Range(0, 1)] public float Break4Volume;
    public AudioSource BreakFinal;
    [Range(0, 1)] public float BreakFinalVolume;

    public AudioSource Dirt;
    [Range(0, 1)] public float DirtVolume;
    public AudioSource Plant;
    [Range(0, 1)] public float PlantVolume;

    /// <summary>
    /// Shares the Break group's scaling; like every entry it is heard only when some caller passes
    /// its key or source to Play.
    /// </summary>
    public AudioSource PopupAfterBreak;
    [Range(0, 1)] public float PopupAfterBreakVolume;

    public AudioSource CricketsAmbienceLoop;
    [Range(0, 1)] public float CricketsAmbienceLoopVolume;
    public AudioSource FireBurningAmbientLoop;
    [Range(0, 1)] public float FireBurningAmbientLoopVolume;
    public AudioSource FountainAmbientLoop;
    [Range(0, 1)] public float FountainAmbientLoopVolume;
    public AudioSource LeavesRustlingAmbienceLoop;
    [Range(0, 1)] public float LeavesRustlingAmbienceLoopVolume;
    public AudioSource SanctuaryBirdsAmbienceLoop;
    [Range(0, 1)] public float SanctuaryBirdsAmbienceLoopVolume;

    public AudioSource MagicSparkle1;
    [Range(0, 1)] public float MagicSparkle1Volume;
    public AudioSource MagicSparkle2;
    [Range(0, 1)] public float MagicSparkle2Volume;
    public AudioSource MagicSparkle3;
    [Range(0, 1)] public float MagicSparkle3Volume;
    public AudioSource MagicSparkle4;
    [Range(0, 1)] public float MagicSparkle4Volume;
    public AudioSource MagicSparkle5;
    [Range(0, 1)] public float MagicSparkle5Volume;

    /// <summary>
    /// The percussion keys are exactly Percussion1, 2, 3, 5 and 9; a request for "Percussion4"
    /// matches nothing and falls back to the default click.
    /// </summary>
    public AudioSource Percussion1;
    [Range(0, 1)] public float Percussion1Volume;
    public AudioSource Percussion2;
    [Range(0, 1)] public float Percussion2Volume;
    public AudioSource Percussion3;
    [Range(0, 1)] public float Percussion3Volume;
    public AudioSource Percussion5;
    [Range(0, 1)] public float Percussion5Volume;
    public AudioSource Percussion9;
    [Range(0, 1)] public float Percussion9Volume;

    /// <summary>
    /// Loaded once in Start from the MasterVolume preference, default 1; it is public and has no
    /// Range, so any code writing it changes every template's volume from the next Update.
    /// </summary>
    public float MasterVolumeValue;
    /// <summary>
    /// Loaded in Start from SoundEffects, default 0.5, so on a first run with no saved value every
    /// sound plays at half its weight.
    /// </summary>
    public float SoundEffectsValue;

    /// <summary>
    /// Setting the instance in Awake lets other components' Start methods use it, since every Awake
    /// in a scene runs before any Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Save.instance must exist by now because it is dereferenced here; the levels are read only
    /// here, so a later change to the saved preferences is not seen until these fields are written
    /// directly.
    /// </summary>
    void Start()
    {
        MasterVolumeValue = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);     
        SoundEffectsValue = Save.instance.PlayerPrefs.GetFloat("SoundEffects", .5f);
    }

    /// <summary>
    /// Resolves the key to one template field, applies the filter check, then clones and plays that
    /// template.
    /// </summary>
    public void Play(string soundString)
    {
        // Fallback when no key matches: an unknown or misspelled key, such as "Windchim1", plays
        // the positive UI click instead of nothing.
        AudioSource audioSource = UIGeneralClickPositive;
        
        // The chain has no else, so every comparison runs; the keys are distinct, so at most one
        // assigns. Adding a sound takes a field, a weight, a line here and a line in Update.
        if (soundString == "UIGeneralClickPositive") { audioSource = UIGeneralClickPositive; }
        if (soundString == "UIGeneralClickNegative") { audioSource = UIGeneralClickNegative; }
        if (soundString == "UIBackExit") { audioSource = UIBackExit; }
        if (soundString == "Wipe") { audioSource = Wipe; }
        if (soundString == "CatBitesFood") { audioSource = CatBitesFood; }
        if (soundString == "CatBeforeSleeping") { audioSource = CatBeforeSleeping; }
        if (soundString == "WandZapOpener") { audioSource = WandZapOpener; }
        if (soundString == "WandZap1") { audioSource = WandZap1; }
        if (soundString == "WandZap2") { audioSource = WandZap2; }
        if (soundString == "WandZapFinisher") { audioSource = WandZapFinisher; }
        if (soundString == "PickCatFood") { audioSource = PickCatFood; }
        if (soundString == "CatFoodHover") { audioSource = CatFoodHover; }
        if (soundString == "NPCDropsCoins") { audioSource = NPCDropsCoins; }
        if (soundString == "PickCoins") { audioSource = PickCoins; }
        if (soundString == "OpenChestLoop") { audioSource = OpenChestLoop; }
        if (soundString == "OpenChest") { audioSource = OpenChest; }
        if (soundString == "PickPaper") { audioSource = PickPaper; }
        if (soundString == "PaperDrop") { audioSource = PaperDrop; }
        if (soundString == "ClothHover") { audioSource = ClothHover; }
        if (soundString == "OrbHover") { audioSource = OrbHover; }
        if (soundString == "WandHover") { audioSource = WandHover; }
        if (soundString == "SleepingGuyZPop") { audioSource = SleepingGuyZPop; }
        if (soundString == "MagicOrbLoop") { audioSource = MagicOrbLoop; }
        
        if (soundString == "BazaarBirdsAmbienceLoop") { audioSource = BazaarBirdsAmbienceLoop; }
        if (soundString == "BazaarCrowdAmbienceLoop") { audioSource = BazaarCrowdAmbienceLoop; }
        if (soundString == "WindFabricAmbienceLoop") { audioSource = WindFabricAmbienceLoop; }
        if (soundString == "WoodCreakFootstepAmbientLoop") { audioSource = WoodCreakFootstepAmbientLoop; }
        if (soundString == "ChurchBellAmbience") { audioSource = ChurchBellAmbience; }
        if (soundString == "Windchime1") { audioSource = Windchime1; }
        if (soundString == "Windchime2") { audioSource = Windchime2; }
        if (soundString == "Windchime3") { audioSource = Windchime3; }
        if (soundString == "Windchime4") { audioSource = Windchime4; }
        if (soundString == "Windchime5") { audioSource = Windchime5; }
        if (soundString == "Windchime6") { audioSource = Windchime6; }
        if (soundString == "Windchime7") { audioSource = Windchime7; }
        if (soundString == "Windchime8") { audioSource = Windchime8; }
        if (soundString == "Windchime9") { audioSource = Windchime9; }
        if (soundString == "BuyItem1") { audioSource = BuyItem1; }
        if (soundString == "BuyItem2") { audioSource = BuyItem2; }
        if (soundString == "BalanceRitual") { audioSource = BalanceRitual; }
        if (soundString == "OrderRitual") { audioSource = OrderRitual; }
        if (soundString == "ChaosRitual") { audioSource = ChaosRitual; }
        if (soundString == "Break1") { audioSource = Break1; }
        if (soundString == "Break2") { audioSource = Break2; }
        if (soundString == "Break3") { audioSource = Break3; }
        if (soundString == "Break4") { audioSource = Break4; }
        if (soundString == "BreakFinal") { audioSource = BreakFinal; }
        if (soundString == "Dirt") { audioSource = Dirt; }
        if (soundString == "Plant") { audioSource = Plant; }
        if (soundString == "PopupAfterBreak") { audioSource = PopupAfterBreak; }
        if (soundString == "CricketsAmbienceLoop") { audioSource = CricketsAmbienceLoop; }
        if (soundString == "FireBurningAmbientLoop") { audioSource = FireBurningAmbientLoop; }
        if (soundString == "FountainAmbientLoop") { audioSource = FountainAmbientLoop; }
        if (soundString == "LeavesRustlingAmbienceLoop") { audioSource = LeavesRustlingAmbienceLoop; }
        if (soundString == "SanctuaryBirdsAmbienceLoop") { audioSource = SanctuaryBirdsAmbienceLoop; }
        if (soundString == "MagicSparkle1") { audioSource = MagicSparkle1; }
        if (soundString == "MagicSparkle2") { audioSource = MagicSparkle2; }
        if (soundString == "MagicSparkle3") { audioSource = MagicSparkle3; }
        if (soundString == "MagicSparkle4") { audioSource = MagicSparkle4; }
        if (soundString == "MagicSparkle5") { audioSource = MagicSparkle5; }
        if (soundString == "Percussion1") { audioSource = Percussion1; }
        if (soundString == "Percussion2") { audioSource = Percussion2; }
        if (soundString == "Percussion3") { audioSource = Percussion3; }
        if (soundString == "Percussion5") { audioSource = Percussion5; }
        if (soundString == "Percussion9") { audioSource = Percussion9; }

        // Checked after the lookup and before any clone is made, so for these four keys a set
        // filter means no object is created at all.
        if (soundString == "PotionJunkieBurp" || 
            soundString == "WaterBowlHover" || 
            soundString == "Bell" || 
            soundString == "ClothHover")
        {
            if (isAutismFilterOn())
            {
                Debug.Log("Not playing this");
                return;
            }
        }
        
        // Instantiate copies the template's whole GameObject, so the clone starts with the volume
        // Update last wrote to the template; Update never touches clones, so a later level change
        // does not affect a sound already playing.
        AudioSource SoundSource = Instantiate(audioSource);

        // Playing a fresh clone rather than the template lets the same key overlap itself: two
        // quick calls give two independent copies.
        SoundSource.Play();
        // The clone is destroyed ten seconds after this call whether or not its clip has ended, so
        // anything longer, including a loop, is cut off then.
        Destroy(SoundSource.gameObject, 10f);
    }

    /// <summary>
    /// Plays a source the caller already holds, skipping the key lookup; the same filter and
    /// clone-and-destroy steps follow.
    /// </summary>
    public void Play(AudioSource audioSource)
    {
        // StartsWith matches prefixes, so a source named "Bell" or "BellTower" is filtered here,
        // while Play(string) filters only the exact key "Bell".
        if (audioSource.name.StartsWith("PotionJunkieBurp") || 
            audioSource.name.StartsWith("WaterBowlHover") || 
            audioSource.name.StartsWith("Bell") || 
            audioSource.name.StartsWith("ClothHover"))
        {
            if (isAutismFilterOn())
            {
                Debug.Log("Not playing this");
                return;        
            }
        }
        
        // No volume is written on this path: the clone keeps whatever volume the passed source
        // has, which Update scales only if that source is one of this class's fields.
        AudioSource SoundSource = Instantiate(audioSource);

        SoundSource.Play();
        Destroy(SoundSource.gameObject, 10f);
    }

    /// <summary>
    /// Reads the saved flag on every call, so unlike the volume levels loaded in Start, a change to
    /// it applies to the very next Play.
    /// </summary>
    public bool isAutismFilterOn()
    {
        // Only exactly 1 counts as on; a missing key reads as 0, and any other stored value, such
        // as 2, reads as off.
        if (Save.instance.PlayerPrefs.GetInt("AutismFilter", 0) == 1)
        {
            return true;        
        }

        return false;
    }

    /// <summary>
    /// Runs every frame and dereferences every template field in turn, so each AudioSource field
    /// needs an assignment in the Inspector for the whole list to be updated.
    /// </summary>
    void Update()
    {
        // Worked example: a weight of 0.8 with master 1 and effects 0.5 gives a template volume of
        // 0.8 × 1 × 0.5 = 0.4.
        UIGeneralClickPositive.volume = UIGeneralClickPositiveVolume * MasterVolumeValue * SoundEffectsValue;
        UIGeneralClickNegative.volume = UIGeneralClickNegativeVolume * MasterVolumeValue * SoundEffectsValue;
        UIBackExit.volume = UIBackExitVolume * MasterVolumeValue * SoundEffectsValue;
        Wipe.volume = WipeVolume * MasterVolumeValue * SoundEffectsValue;
        CatBitesFood.volume = CatBitesFoodVolume * MasterVolumeValue * SoundEffectsValue;
        CatBeforeSleeping.volume = CatBeforeSleepingVolume * MasterVolumeValue * SoundEffectsValue;
        WandZapOpener.volume = WandZapOpenerVolume * MasterVolumeValue * SoundEffectsValue;
        WandZap1.volume = WandZap1Volume * MasterVolumeValue * SoundEffectsValue;
        WandZap2.volume = WandZap2Volume * MasterVolumeValue * SoundEffectsValue;
        WandZapFinisher.volume = WandZapFinisherVolume * MasterVolumeValue * SoundEffectsValue;
        PickCatFood.volume = PickCatFoodVolume * MasterVolumeValue * SoundEffectsValue;
        CatFoodHover.volume = CatFoodHoverVolume * MasterVolumeValue * SoundEffectsValue;
        NPCDropsCoins.volume = NPCDropsCoinsVolume * MasterVolumeValue * SoundEffectsValue;
        PickCoins.volume = PickCoinsVolume * MasterVolumeValue * SoundEffectsValue;
        OpenChestLoop.volume = OpenChestLoopVolume * MasterVolumeValue * SoundEffectsValue;
        OpenChest.volume = OpenChestVolume * MasterVolumeValue * SoundEffectsValue;
        PickPaper.volume = PickPaperVolume * MasterVolumeValue * SoundEffectsValue;
        PaperDrop.volume = PaperDropVolume * MasterVolumeValue * SoundEffectsValue;
        ClothHover.volume = ClothHoverVolume * MasterVolumeValue * SoundEffectsValue;
        OrbHover.volume = OrbHoverVolume * MasterVolumeValue * SoundEffectsValue;
        WandHover.volume = WandHoverVolume * MasterVolumeValue * SoundEffectsValue;
        SleepingGuyZPop.volume = SleepingGuyZPopVolume * MasterVolumeValue * SoundEffectsValue;
        MagicOrbLoop.volume = MagicOrbLoopVolume * MasterVolumeValue * SoundEffectsValue;
        
        // Ambience templates get the same three-way product as effects, so lowering
        // SoundEffectsValue also quiets the background loops.
        BazaarBirdsAmbienceLoop.volume = BazaarBirdsAmbienceLoopVolume * MasterVolumeValue * SoundEffectsValue;
        BazaarCrowdAmbienceLoop.volume = BazaarCrowdAmbienceLoopVolume * MasterVolumeValue * SoundEffectsValue;
        WindFabricAmbienceLoop.volume = WindFabricAmbienceLoopVolume * MasterVolumeValue * SoundEffectsValue;
        WoodCreakFootstepAmbientLoop.volume = WoodCreakFootstepAmbientLoopVolume * MasterVolumeValue * SoundEffectsValue;
        ChurchBellAmbience.volume = ChurchBellAmbienceVolume * MasterVolumeValue * SoundEffectsValue;
        Windchime1.volume = Windchime1Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime2.volume = Windchime2Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime3.volume = Windchime3Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime4.volume = Windchime4Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime5.volume = Windchime5Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime6.volume = Windchime6Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime7.volume = Windchime7Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime8.volume = Windchime8Volume * MasterVolumeValue * SoundEffectsValue;
        Windchime9.volume = Windchime9Volume * MasterVolumeValue * SoundEffectsValue;
        BuyItem1.volume = BuyItem1Volume * MasterVolumeValue * SoundEffectsValue;
        BuyItem2.volume = BuyItem2Volume * MasterVolumeValue * SoundEffectsValue;
        BalanceRitual.volume = BalanceRitualVolume * MasterVolumeValue * SoundEffectsValue;
        OrderRitual.volume = OrderRitualVolume * MasterVolumeValue * SoundEffectsValue;
        ChaosRitual.volume = ChaosRitualVolume * MasterVolumeValue * SoundEffectsValue;
        Break1.volume = Break1Volume * MasterVolumeValue * SoundEffectsValue;
        Break2.volume = Break2Volume * MasterVolumeValue * SoundEffectsValue;
        Break3.volume = Break3Volume * MasterVolumeValue * SoundEffectsValue;
        Break4.volume = Break4Volume * MasterVolumeValue * SoundEffectsValue;
        BreakFinal.volume = BreakFinalVolume * MasterVolumeValue * SoundEffectsValue;
        Dirt.volume = DirtVolume * MasterVolumeValue * SoundEffectsValue;
        Plant.volume = PlantVolume * MasterVolumeValue * SoundEffectsValue;
        PopupAfterBreak.volume = PopupAfterBreakVolume * MasterVolumeValue * SoundEffectsValue;
        
        // Each template receives exactly one assignment per frame here, so the order of these
        // lines does not change any result.
        CricketsAmbienceLoop.volume = CricketsAmbienceLoopVolume * MasterVolumeValue * SoundEffectsValue;
        FountainAmbientLoop.volume = FountainAmbientLoopVolume * MasterVolumeValue * SoundEffectsValue;
        FireBurningAmbientLoop.volume = FireBurningAmbientLoopVolume * MasterVolumeValue * SoundEffectsValue;
        LeavesRustlingAmbienceLoop.volume = LeavesRustlingAmbienceLoopVolume * MasterVolumeValue * SoundEffectsValue;
        SanctuaryBirdsAmbienceLoop.volume = SanctuaryBirdsAmbienceLoopVolume * MasterVolumeValue * SoundEffectsValue;
        MagicSparkle1.volume = MagicSparkle1Volume * MasterVolumeValue * SoundEffectsValue;
        MagicSparkle2.volume = MagicSparkle2Volume * MasterVolumeValue * SoundEffectsValue;
        MagicSparkle3.volume = MagicSparkle3Volume * MasterVolumeValue * SoundEffectsValue;
        MagicSparkle4.volume = MagicSparkle4Volume * MasterVolumeValue * SoundEffectsValue;
        MagicSparkle5.volume = MagicSparkle5Volume * MasterVolumeValue * SoundEffectsValue;
        Percussion1.volume = Percussion1Volume * MasterVolumeValue * SoundEffectsValue;
        Percussion2.volume = Percussion2Volume * MasterVolumeValue * SoundEffectsValue;
        Percussion3.volume = Percussion3Volume * MasterVolumeValue * SoundEffectsValue;
        Percussion5.volume = Percussion5Volume * MasterVolumeValue * SoundEffectsValue;
        Percussion9.volume = Percussion9Volume * MasterVolumeValue * SoundEffectsValue;
    }
}
