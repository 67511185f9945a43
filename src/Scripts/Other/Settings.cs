using UnityEngine;
using UnityEngine.UI;

public class Settings : MenuGroup
{
    //This script is for changing graphics/game settings and saving whether they were changed or not in case the player cancels them.

    public Text qualText, fovText;
    public Slider fovSlider;
    public Toggle fovToggle, screenToggle;

    float initialFov;
    bool initialFovToggle, initialScreenToggle;
    int initialQuality;

    /// <summary>
    /// This starts true so Update writes nothing until FadeIn has loaded the current values into
    /// the controls.
    /// </summary>
    bool canceling = true;

    void Update() //If this menu is visible and not in the process of being canceled then save to GlobalControl.
    {
        // After Cancel this stays off, so Update cannot overwrite the restored values with slider
        // values while fading out.
        if (panel.alpha > 0 && !canceling)
        {
            fovText.text = "FOV: <i>" + fovSlider.value + "</i>"; //Slider value is be used to modify FOV.
            GlobalControl.fov = fovSlider.value;
            GlobalControl.fovEffects = fovToggle.isOn;
            GlobalControl.screenEffects = screenToggle.isOn;
        }
    }

    void GetInfo()
    {
        //Get quality level.
        qualText.text = "Quality: <i>" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "</i>";

        //Save settings in case player cancels.
        initialFov = GlobalControl.fov;
        initialFovToggle = GlobalControl.fovEffects;
        initialScreenToggle = GlobalControl.screenEffects;

        //Show settings.
        fovSlider.value = GlobalControl.fov; //Show current FOV.
        fovToggle.isOn = GlobalControl.fovEffects;
        screenToggle.isOn = GlobalControl.screenEffects;
        // The current quality is stored because QualityUp and QualityDown apply it immediately.
        initialQuality = QualitySettings.GetQualityLevel();
    }

    public void QualityUp() //Up graphic quality.
    {
        // At the highest level this leaves the level unchanged.
        QualitySettings.IncreaseLevel(true);
        qualText.text = "Quality: <i>" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "</i>";
    }

    public void QualityDown() //Down graphic quality.
    {
        QualitySettings.DecreaseLevel(true);
        qualText.text = "Quality: <i>" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "</i>";
    }

    public override void FadeIn() //Get current settings into to menu and stop canceling.
    {
        // The controls must show the current values before canceling is cleared, or Update would
        // copy stale values.
        GetInfo();
        canceling = false;
        base.FadeIn();
    }

    public void Cancel() //Return all settings to how they were.
    {
        GlobalControl.fov = initialFov; //FOV.
        GlobalControl.fovEffects = initialFovToggle; //FOV Toggle.
        GlobalControl.screenEffects = initialScreenToggle; //Screen Toggle.

        // Quality is the only setting applied live to QualitySettings, so it is restored here
        // separately.
        QualitySettings.SetQualityLevel(initialQuality); //Return quality setting on cancel.

        canceling = true;
    }
}
