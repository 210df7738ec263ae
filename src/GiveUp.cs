/*
 * Runs a hold-to-confirm button. Hovering shows an indicator, and pressing shows a slider and
 * starts a coroutine that fills it over `seconds`. Holding to the end fires onPressedOverSeconds.
 * Releasing hides the slider and stops the coroutine, so an early release never fires the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class GiveUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
   /// <summary>
   /// The 1 to 10 inspector range keeps the divisor in TrackTimePressed above zero.
   /// </summary>
   [Range(1,10)]
   public float seconds = 1;
   public UnityEvent onPressedOverSeconds;
   public Slider GiveUpSlider;
   public GameObject HoldIndicator;

   public void OnPointerEnter(PointerEventData eventData){
        HoldIndicator.SetActive(true);
   }

   /// <summary>
   /// Leaving only hides the indicator, and the hold keeps counting until pointer up.
   /// </summary>
   public void OnPointerExit(PointerEventData eventData){
        HoldIndicator.SetActive(false);
   }

   public void OnPointerDown(PointerEventData eventData){
        GiveUpSlider.gameObject.SetActive(true);
       StartCoroutine(TrackTimePressed());
   }

   public void OnPointerUp(PointerEventData eventData){
        GiveUpSlider.gameObject.SetActive(false);
       // StopAllCoroutines stops every coroutine on this component, and here TrackTimePressed is
       // the only one.
       StopAllCoroutines();
   }

   /// <summary>
   /// The slider value climbs from 0 toward 1 as time/seconds. With seconds = 2 at 60 frames per
   /// second, that takes about 120 frames. The event is invoked once, then the coroutine ends with
   /// the slider still shown.
   /// </summary>
   IEnumerator TrackTimePressed(){
       float time = 0;
       while (time < seconds) {
           GiveUpSlider.value = time/seconds;
           time += Time.deltaTime;
           yield return null;
       }
       onPressedOverSeconds.Invoke();
   }

    void Update()
    {
        
    }
}
