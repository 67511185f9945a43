using UnityEngine;
using UnityEngine.UI;

public class ScoreEnter : MenuGroup
{
    //A script used for entering your name after getting a new high score.

    public Text scoreText;
    public InputField namer;

    bool scoreSet;

    RectTransform caret; //Used to position input field caret correctly.

    public override void FadeIn() //Set score text when fade in if not already set.
    {
        // The guard appends the distance to the text only once, even if FadeIn runs again.
        if (!scoreSet)
        {
            scoreText.text += GlobalControl.distance.ToString("n0") + " ft!";
            scoreSet = true;
        }

        base.FadeIn();
    }

    void Update()
    {
        if (!caret) //Find caret, meant to only get it once.
        {
            // Find returns null until the caret child exists, so the lookup repeats each frame
            // until it is found.
            caret = (RectTransform)namer.transform.Find("InputField Input Caret");
        }
        else
        {
            caret.pivot = new Vector2(0.5f, 0.86f); //Position input field caret
        }

        if (panel.interactable) //When interactable an enter is pressed enter score.
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                EnterScore();
            }
        }
    }
    //Enter score using input field and fade out.
    public void EnterScore()
    {
        // FadeOut clears interactable first, so a later Enter press cannot add the score twice.
        FadeOut();
        GlobalControl.AddScore(GlobalControl.distance, namer.text);
    }
}
