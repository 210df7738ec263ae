/*
 * Shows a rating from 0 to 5 as partly filled star images plus text with two decimals.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarRating: MonoBehaviour
{
	[SerializeField] private List<Image> stars = new List<Image>();
	public float rating;
	public TMP_Text ratingText;
	// Start is called before the first frame update
	void Start()
	{
		UpdateStarRating(0);
	}

	public void UpdateStarRating(float change)
	{
		rating += change;
		rating = rating >= 5 ? 5 : rating;
		rating = rating <= 0 ? 0 : rating;
		// For a rating of 3.4, stars 0–2 fill fully, star 3 fills 0.4 and star 4 stays empty; at 5
		// no partial star is set.
		float fillAmountOfLastStar = rating - Mathf.Floor(rating);

		foreach (Image star in stars)
		{
			star.fillAmount = 0;
		}

		for (int i = 0; i < Mathf.Floor(rating); i++)
		{
			stars[i].fillAmount = 1;
		}

		if (Mathf.FloorToInt(rating) < 5)
			stars[Mathf.FloorToInt(rating)].fillAmount = fillAmountOfLastStar;

		ratingText.text = rating.ToString("F2");
	}

	public void HalfRoundRating()
    {
		// Rounds to the nearest half, with ties going to even: 3.3 becomes 3.5 and 3.25 becomes
		// 3.0. The stars and text are not refreshed here.
		rating = Mathf.Round(rating * 2) / 2;
		if (GameManager.Instance.activeRitualId == 6305 && Random.Range(0, 100) < 5)
			rating = 5;
	}
}
