/*
 * Drives one hex target that sits under an enemy, plays its rune-circle timing and reacts when it
 * is completed. A target scales and rotates into view, turns on its collider, then spins without
 * stopping. While isRuneCircleScaling is set, Update shrinks the "RuneCircle(Clone)" child. Once
 * it reaches targetScale, DismissHexTarget plays hit sounds and effects and, for thieves and
 * slimed cats, has the owner spawn the next target and count this one. The owner is the
 * great-grandparent for Thief and CatInSlime and the grandparent for DarkSpirit, so targets must
 * sit at those depths.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class HexTarget : MonoBehaviour
{
    public Color successColor;
    public GameObject sparkPrefab;
    public GameObject sparkPrefabVariant;
    public Sprite successSprite;

    GameObject sparkInstance;

    public GameObject runeCirclePrefab;

    /// <summary>
    /// Set from outside this file; Update only shrinks the rune circle while this is true and
    /// clears it after dismissing.
    /// </summary>
    public bool isRuneCircleScaling = false;

    public Vector3 targetScale = new Vector3(0.75f, 0.75f, 0.75f);

    /// <summary>
    /// The rune circle shrinks from this scale down to targetScale.
    /// </summary>
    Vector3 initialScale = Vector3.one * 1.25f;

    /// <summary>
    /// Shrink time in seconds; the wand upgrades in Start make it shorter.
    /// </summary>
    public float duration;
    private float timeElapsed = 0f;

    void Start()
    {
        if (GameManager.Instance.isEnchantedWandUpgradeUsed)
        {
            // The two upgrades multiply together, so with both in use duration becomes 0.7 × 0.4 =
            // 0.28 of its value, for example 2 s becomes 0.56 s.
            duration = duration * 0.7f;
        }

        if (GameManager.Instance.isSuperiorWandUpgradeUsed)
        {
            duration = duration * 0.4f;
        }

        transform.localScale = Vector3.zero;

        LeanTween.scale(gameObject, Vector3.one, 0.25f);
        // The collider is enabled only once the entry rotation finishes, so the target cannot be
        // completed while it is still appearing.
        LeanTween.rotateZ(gameObject, 90f, 0.25f).setOnComplete( () => {
            GetComponent<CircleCollider2D>().enabled = true;
            LeanTween.rotateAround(gameObject, Vector3.forward, 360f, 2.5f).setLoopClamp();
        } );
        
        
        
    }

    public void DismissHexTarget()
    {
        // The hit sound depends on how many targets this owner has dismissed before: the opener
        // for 0, a random zap for 1 or 2, the finisher for 3.
        if (transform.parent.parent.parent.name.StartsWith("Thief"))
        {
            if (transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == 0)
            {
                GameAudioManager.instance.Play("WandZapOpener");
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ThiefHit1").GetComponent<AudioSource>());
            }

            else if (transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == 1 || transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == 2)
            {
                int rand = Random.Range(0, 2);

                if (rand == 0)
                {
                    GameAudioManager.instance.Play("WandZap1");
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ThiefHit1").GetComponent<AudioSource>());
                }

                else if (rand == 1)
                {
                    GameAudioManager.instance.Play("WandZap2");
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ThiefHit2").GetComponent<AudioSource>());
                }
            }

            else if (transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == 3)
            {
                GameAudioManager.instance.Play("WandZapFinisher");
            }

            // Plays the thief's "hit" animation once, then queues the looping "idle" animation.
            transform.parent.parent.parent.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "hit", false);
            transform.parent.parent.parent.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
        }

        if (transform.parent.parent.parent.name.StartsWith("CatInSlime"))
        {
            if (transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets == 0)
            {
                GameAudioManager.instance.Play("WandZapOpener");
            }

            else if (transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets == 1 || transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets == 2)
            {
                int rand = Random.Range(0, 2);

                if (rand == 0)
                {
                    GameAudioManager.instance.Play("WandZap1");
                }

                else if (rand == 1)
                {
                    GameAudioManager.instance.Play("WandZap2");
                }
            }

            else if (transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets == 3)
            {
                GameAudioManager.instance.Play("WandZapFinisher");
            }
        }

        if (transform.parent.parent.name.StartsWith("DarkSpirit"))
        {
            GameAudioManager.instance.Play("WandZapFinisher");
        }

        // Thief targets use sparkPrefab; CatInSlime and DarkSpirit targets use sparkPrefabVariant.
        if (transform.parent.parent.parent.name.StartsWith("Thief"))
        {
            sparkInstance = Instantiate(sparkPrefab, transform);
            
        }

        if (transform.parent.parent.parent.name.StartsWith("CatInSlime"))
        {
            sparkInstance = Instantiate(sparkPrefabVariant, transform);
            
        }
        if (transform.parent.parent.name.StartsWith("DarkSpirit"))
        {
            sparkInstance = Instantiate(sparkPrefabVariant, transform);
            
        }

        // Moving the spark under "Shop" keeps it alive when this target is destroyed, and placing
        // it last draws it above its siblings.
        sparkInstance.transform.SetParent(GameObject.Find("Shop").transform);
        sparkInstance.transform.SetAsLastSibling();


        // Turning off the collider stops the pointer from reaching the target again while it
        // shrinks.
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<Image>().sprite = successSprite;
        // Shakes the owner sideways for one repeat of the shake.
        LeanTween.moveX(transform.parent.parent.parent.gameObject, transform.parent.parent.parent.position.x + 0.25f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1);
        LeanTween.scale(gameObject, Vector3.zero, 0.25f);
        // After the 0.25 s shrink, the owner spawns the next target before the count goes up, and
        // this target is destroyed; DarkSpirit targets are not destroyed here.
        LeanTween.rotateZ(gameObject, 0, 0.25f).setOnComplete(()=>
        {
            if (transform.parent.parent.parent.name.StartsWith("Thief"))
            {
                transform.parent.parent.parent.GetComponent<Thief>().SpawnHexTarget();
                transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets++;
                Destroy(gameObject);
            }

            if (transform.parent.parent.parent.name.StartsWith("CatInSlime"))
            {
                transform.parent.parent.parent.GetComponent<CatInSlime>().SpawnHexTarget();
                transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets++;
                Destroy(gameObject);
            }
        });

        

        
    }

    private void Update()
    {
        // With duration 2, after 1 s t is 0.5 and the circle scale is 1.0, halfway between 1.25
        // and 0.75.
        if (isRuneCircleScaling == true && timeElapsed < duration)
        {
            timeElapsed += Time.deltaTime;

            // Calculate interpolation factor
            float t = Mathf.Clamp01(timeElapsed / duration);

            // Interpolate between initial and target scale
            transform.Find("RuneCircle(Clone)").localScale = Vector3.Lerp(initialScale, targetScale, t);
        }

        // Unity compares Vector3 values approximately, so this holds once t reaches 1; clearing
        // the flag first means the dismissal runs only once.
        if (transform.childCount != 0 && transform.Find("RuneCircle(Clone)").localScale == targetScale && isRuneCircleScaling)
        {
            isRuneCircleScaling = false;
            DismissHexTarget();
            

            // The count has not yet gone up for this target, because that happens in the tween
            // callback 0.25 s later, so these checks see only earlier targets.
            if (transform.parent.parent.parent.name.StartsWith("Thief") && transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == GameManager.Instance.numOfTargetsNeededToHexThieves)
            {
                transform.parent.parent.parent.GetComponent<Thief>().HexThief();
            }
            
            if (transform.parent.parent.parent.name.StartsWith("CatInSlime") && transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets == 1)
            {
                transform.parent.parent.parent.GetComponent<CatInSlime>().HexSlime();
            }
            
            if (transform.parent.parent.name.StartsWith("DarkSpirit") && transform.parent.parent.GetComponent<Spirit>().numOfDismissedHexTargets == 0)
            {
                transform.parent.parent.GetComponent<Spirit>().HexSlime();
            }
        }

    }


}
