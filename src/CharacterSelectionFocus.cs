/*
 * Creates one witch card under this object for each entry in witchList. Each frame it snaps a
 * scrollbar to the nearest card and enlarges that card while showing its description and bonuses.
 * Cards are addressed by child index, so snap points are spaced evenly from 0 to 1 by child count.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterSelectionFocus : MonoBehaviour
{
    public WitchList witchList;
    public GameObject witchPrefab;

    public TMP_Text description;
    public TMP_Text bonuses;

    public GameObject scrollbar;
    float scroll_pos = 0;
    float[] pos;

    void Start()
    {
        foreach (Witch witch in witchList.witches)
        {
            GameObject witchInstance = Instantiate(witchPrefab, transform);
            witchInstance.GetComponent<WitchInfo>().witch = witch;
        }
    }

    void Update()
    {
        pos = new float[transform.childCount];
        // With 5 children, distance is 0.25 and the snap points are 0, 0.25, 0.5, 0.75 and 1. Each
        // point owns a band of ±0.125 around it.
        float distance = 1f / (pos.Length - 1f);
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = distance * i;
        }

        if (Input.GetMouseButton(0))
        {
            // scroll_pos follows the scrollbar only while the button is held. After release it
            // keeps its last value, and the scrollbar eases 10% per frame toward the snap point
            // whose band contains it.
            scroll_pos = scrollbar.GetComponent<Scrollbar>().value;
        }
        else
        {
            for (int i = 0; i < pos.Length; i++)
            {
                if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
                {
                    scrollbar.GetComponent<Scrollbar>().value = Mathf.Lerp(scrollbar.GetComponent<Scrollbar>().value, pos[i], 0.1f);
                }
            }
        }

        for (int i = 0; i < pos.Length; i++)
        {
            if (scroll_pos < pos[i] + (distance / 2) && scroll_pos > pos[i] - (distance / 2))
            {
                // The focused card eases toward scale 1 and every other card toward 0.8, at 10%
                // per frame.
                transform.GetChild(i).localScale = Vector2.Lerp(transform.GetChild(i).localScale, new Vector2(1f, 1f), 0.1f);
                description.text = transform.GetChild(i).GetComponent<WitchInfo>().description;
                bonuses.text = transform.GetChild(i).GetComponent<WitchInfo>().bonuses;

                for (int a = 0; a < pos.Length; a++)
                {
                    if (a != i)
                    {
                        transform.GetChild(a).localScale = Vector2.Lerp(transform.GetChild(a).localScale, new Vector2(0.8f, 0.8f), 0.1f);
                    }
                }
            }
        }
    }
}
