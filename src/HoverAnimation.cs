/*
 * Gives clickable scene objects a hover response: a small enlarge on pointer enter and a reset on
 * exit. Enter runs only when the player holds no item and build mode is off, though objects whose
 * names start with "BuildableSpotIndicator" always respond. Inside that check, each object's exact
 * name picks a hover sound. Sounds are found by name under the "Audio" object, or played by clip
 * name. Tools that can be carried stay silent while held, and the brewing stations stay silent
 * while a potion is brewing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Everything depends on gameObject.name, so renaming a scene object changes or removes its sound.
/// </summary>
public class HoverAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        // When this condition fails, no sound plays and the object does not grow, but
        // OnPointerExit still tweens it back to normal size.
        if ((!GameManager.Instance.hasItemInHand && !GameManager.Instance.isBuildModeOn) || gameObject.name.StartsWith("BuildableSpotIndicator"))
        {
            if (gameObject.name == "Jar")
            {
                GameAudioManager.instance.Play("CatFoodHover");
            }

            // GameObject.Find returns the first active object with that name, so these held checks
            // assume only one such tool exists in the scene.
            if (gameObject.name == "Rag" && !GameObject.Find("Rag").GetComponent<Rag>().isBeingHeld)
            {
                GameAudioManager.instance.Play("ClothHover");
            }

            if (gameObject.name == "Wand" && !GameObject.Find("Wand").GetComponent<Wand>().isBeingHeld)
            {
                GameAudioManager.instance.Play("WandHover");
            }

            if (gameObject.name == "Crystal Orb" && !GameObject.Find("Crystal Orb").GetComponent<CrystalOrb>().isBeingHeld)
            {
                GameAudioManager.instance.Play("OrbHover");
            }

            if (gameObject.name == "VoidJar" && !GameObject.Find("VoidJar").GetComponent<VoidJar>().isBeingHeld)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("VoidJarHover").GetComponent<AudioSource>());
            }

            // These stations are silent while a potion is brewing, but they still enlarge.
            if (gameObject.name == "Plants Box" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Top)Hover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Oddities Box" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Left)Hover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Minerals Box" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Right)Hover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Magic Circle" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CandlesHover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Cauldron" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CauldronHover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Mortar" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Pestle&MortarHover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Grimoire" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("RecipeBookHover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Wand Box" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("WoodenBoxHover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "Water Bowl" && !GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("WaterBowlHover").GetComponent<AudioSource>());
            }

            // Any object whose name starts with "Leaf" plays one of two rustle sounds at random,
            // with equal chance.
            if (gameObject.name.StartsWith("Leaf"))
            {
                if (Random.Range(0, 2) == 0)
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("LeafHover").GetComponent<AudioSource>());
                }

                else
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("LeafHover2").GetComponent<AudioSource>());
                }
            }

            if (gameObject.name == "QuestBoard")
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bulletin Board Hover").GetComponent<AudioSource>());
            }

            if (gameObject.name == "AltarOfWishes")
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Mechanism Hover").GetComponent<AudioSource>());
            }

            // Grows the object to 1.05 times normal size over 0.125 s; OnPointerExit shrinks it
            // back to 1 in the same time.
            LeanTween.scale(gameObject, Vector3.one * 1.05f, 0.125f);
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Runs on every exit, even when enter did nothing, which leaves an object already at
        // normal size unchanged.
        LeanTween.scale(gameObject, Vector3.one, 0.125f);
    }
}
