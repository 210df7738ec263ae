/*
 * A clickable leaf on the wand: it picks a random sprite for its side, takes its required click
 * count from the sprite's colour prefix and adds that to the parent WandCharger's total. Each
 * click shakes it, plays a random touch sound and lowers that total; at the required count the
 * leaf falls off, and clicks beyond the total cost star rating.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Leaf : MonoBehaviour, IPointerClickHandler
{
    public List<Sprite> leftSprites = new List<Sprite>();
    public List<Sprite> rightSprites = new List<Sprite>();

    public List<AudioSource> touchLeafSounds = new List<AudioSource>();

    public int numOfRequiredClicks;
    public int numOfClicks;

    public AudioSource ripOffLeaf;

    // Start is called before the first frame update
    void Start()
    {
        // Start needs the Audio object and its named children to exist, since sounds are looked up
        // by name.
        ripOffLeaf = GameObject.Find("Audio").transform.Find("RipOffLeaf").GetComponent<AudioSource>();

        foreach (Transform audioTransform in GameObject.Find("Audio").transform)
        {
            if (audioTransform.name.StartsWith("TouchLeaf"))
            {
                touchLeafSounds.Add(audioTransform.GetComponent<AudioSource>());
            }
        }

        // Tag LeafRight uses the right sprites; any other tag uses the left ones.
        if (gameObject.tag == "LeafRight")
        {
            GetComponent<UnityEngine.UI.Image>().sprite = rightSprites[Random.Range(0, rightSprites.Count)];
        } else
        {
            GetComponent<UnityEngine.UI.Image>().sprite = leftSprites[Random.Range(0, leftSprites.Count)];
        }

        // red needs 1 click, yellow 2, green 3; any other sprite name keeps the serialized value.
        if (GetComponent<UnityEngine.UI.Image>().sprite.name.StartsWith("red"))
        {
            numOfRequiredClicks = 1;
        }
        else if (GetComponent<UnityEngine.UI.Image>().sprite.name.StartsWith("yellow"))
        {
            numOfRequiredClicks = 2;
        }
        else if (GetComponent<UnityEngine.UI.Image>().sprite.name.StartsWith("green"))
        {
            numOfRequiredClicks = 3;
        }

        // Example: a red and a green leaf under one wand add 1 + 3, so totalClicksLeft grows by 4.
        transform.parent.GetComponent<WandCharger>().totalClicksLeft += numOfRequiredClicks;
        transform.parent.GetComponent<WandCharger>().UpdateTotalClicksLeftText();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (gameObject.CompareTag("LeafLeft"))
        {
            LeanTween.moveX(gameObject, transform.position.x - 0.1f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1);
        }
        
        if (gameObject.CompareTag("LeafRight"))
        {
            LeanTween.moveX(gameObject, transform.position.x + 0.1f, 0.25f).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(1);
        }

        GameAudioManager.instance.Play(touchLeafSounds[Random.Range(0, touchLeafSounds.Count)]);

        numOfClicks += 1;
        transform.parent.GetComponent<WandCharger>().totalClicksLeft -= 1;
        transform.parent.GetComponent<WandCharger>().UpdateTotalClicksLeftText();

        // Equality means the leaf detaches once; clicks during its fade still count down the
        // total.
        if (numOfClicks == numOfRequiredClicks)
        {
            DetachLeaf();
        }

        // With 4 clicks needed in total, the fifth click makes the total -1 and costs 0.2 stars,
        // as does each click after it.
        if (transform.parent.GetComponent<WandCharger>().totalClicksLeft < 0)
        {
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-0.2f);
        }
    }

    public void DetachLeaf()
    {
        if (gameObject.CompareTag("LeafLeft"))
        {
            // The int Random.Range gives an impulse of 1, 2 or 3.
            GetComponent<Rigidbody2D>().AddForce(Vector2.left * Random.Range(1, 4), ForceMode2D.Impulse);
        }

        if (gameObject.CompareTag("LeafRight"))
        {
            GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(1, 4), ForceMode2D.Impulse);
        }

        GetComponent<Rigidbody2D>().gravityScale = 1;
        GameAudioManager.instance.Play(ripOffLeaf);

        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.75f).setOnComplete(() =>
        {
            // The wand is checked only after the fade completes and Destroy has been called.
            Destroy(gameObject);
            GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().CheckIfAllLeavesAreDetached();
        });
    }
}
