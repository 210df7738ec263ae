/*
 * Each pestle target scales and turns in when it appears, and enables its collider only when that
 * tween ends, so it can't be hit mid-animation. DismissPestleTarget counts only once because of
 * isDismissed. It raises the Mortar's counter three parents up, shakes that object and shrinks
 * away. The Mortar then spawns the next target and this one is destroyed. The spark is reparented
 * to CraftingStation so destroying the target leaves it in place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PestleTarget : MonoBehaviour
{
    public Color successColor;
    public GameObject sparkPrefab;
    public GameObject sparkPrefabVariant;
    public Sprite successSprite;
    
    private GameObject sparkInstance;

    public bool isDismissed;
    
    void Start()
    {
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.25f);
        LeanTween.rotateZ(gameObject, 90, 0.25f).setOnComplete(() => GetComponent<CircleCollider2D>().enabled = true);
    }

    public void DismissPestleTarget()
    {
        if (!isDismissed)
        {
            isDismissed = true;
            
            transform.parent.parent.parent.GetComponent<Mortar>().numOfDismissedPestleTargets++;
            sparkInstance = Instantiate(sparkPrefab, transform);
            sparkInstance.transform.SetParent(GameObject.Find("CraftingStation").transform);
            sparkInstance.transform.SetAsLastSibling();
            
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<Image>().sprite = successSprite;
            LeanTween.moveX(transform.parent.parent.parent.gameObject, transform.parent.parent.parent.position.x + 0.25f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1);
            LeanTween.scale(gameObject, Vector3.zero, 0.25f);
            LeanTween.rotateZ(gameObject, 0, 0.25f).setOnComplete(() =>
            { 
                transform.parent.parent.parent.GetComponent<Mortar>().SpawnPestleTarget();
                Destroy(gameObject); 
            });
        }
    }
}
