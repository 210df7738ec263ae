/*
 * Runs the candle minigame from callbacks. Each candle calls in when it is placed and again when
 * it is lit. Once every candle is placed, a repeating timer highlights one random candle that is
 * neither lit nor highlighted. Once every candle is lit, the glyph fades in and the star rating is
 * rounded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CandleMinigameManager : MonoBehaviour
{
    public GameObject glyph;
    public List<GameObject> candles = new List<GameObject>();

    public void CheckIfAllCandlesArePlaceIntoSlot()
    {
        if (candles.All(candle => candle.GetComponent<Candle>().isPlaced))
        {
            StartLightingProcess();
        }
    }

    private void StartLightingProcess()
    {
        // The interval is drawn once, so a draw of 1.3 highlights a candle every 1.3 s. The method
        // is invoked by name, so renaming it stops the timer from finding it.
        InvokeRepeating("HighlightARandomCandle", 0f, Random.Range(0.8f, 2f));
    }

    private void HighlightARandomCandle()
    {
        var unlitAndUnhighlightedCandles = candles
            .Where(candle => !candle.GetComponent<Candle>().isHighlighted && !candle.GetComponent<Candle>().isLit)
            .ToList();

        // When no candle qualifies, for example while every candle is lit or highlighted, the tick
        // does nothing.
        if (unlitAndUnhighlightedCandles.Count > 0)
        {
            var randomCandle = unlitAndUnhighlightedCandles[Random.Range(0, unlitAndUnhighlightedCandles.Count)];
            randomCandle.GetComponent<Candle>().StartCoroutine("HighlightCandle");
        }
    }

    public void CheckIfAllCandlesAreLit()
    {
        if (candles.All(candle => candle.GetComponent<Candle>().isLit))
        {
            LeanTween.alphaCanvas(glyph.GetComponent<CanvasGroup>(), 1f, 0.25f);
            // The rating is rounded first, and then UpdateStarRating is called with a change of
            // zero.
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().HalfRoundRating();
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0f);
        }
    }
}
