using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MenuGroup : MonoBehaviour
{
    //This script helps fade in and out UI panels, as well as select the first object to be selected when they fade in.

    [System.NonSerialized] public CanvasGroup panel;
    public bool disableOnStart;
    public GameObject firstSelected;

    void Awake() //Get CanvasGroup of menu group to change alpha.
    {
        panel = GetComponent<CanvasGroup>();

        if (disableOnStart)
        {
            panel.alpha = 0;
            panel.interactable = false;
            panel.blocksRaycasts = false;
        }
    }

    public virtual void FadeIn() //Fade in, interactable and set first selected.
    {
        StartCoroutine(Fade(true));
    }

    public virtual void FadeOut() //Fade out and disable interaction.
    {
        // Interaction is cut before the fade starts, so input stops at once. On fade-in it stays
        // off until alpha reaches 1.
        panel.interactable = false;
        StartCoroutine(Fade(false));
    }

    IEnumerator Fade(bool comingOn) //Quickly Lerp alpha then set interactable and first selected object.
    {
        // The step is 10 per second, so a full fade takes about 0.1 s. CanvasGroup clamps alpha to
        // 0..1, so an overshoot lands exactly on 1 or 0 and the loop ends.
        while (comingOn ? panel.alpha < 1 : panel.alpha > 0)
        {
            //Lerp alpha using time taken between this and the last frame to smooth it out.
            panel.alpha += Time.deltaTime * (comingOn ? 10 : -10);
            yield return null;
        }
        panel.interactable = comingOn;
        panel.blocksRaycasts = comingOn;

        // Selection is set only after the panel becomes interactable.
        if (firstSelected && comingOn) //If there's a first selected object, then do this.
        {
            EventSystem.current.SetSelectedGameObject(firstSelected, new BaseEventData(EventSystem.current));
        }
    }
}
