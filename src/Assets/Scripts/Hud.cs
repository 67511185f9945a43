/*
 * Each frame copies the character's jumpPower to the meter and tints the fill blue only when it
 * equals exactly 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hud : MenuGroup {

	public Slider jumpMeter;
	public Image meterFill;

	void Update()
	{
		jumpMeter.value = GlobalControl.characterStatic.jumpPower;
		meterFill.color = (GlobalControl.characterStatic.jumpPower == 1f) ? new Color(0.1f,0.8f,1f,1f) : new Color(1f,1f,1f,0.5f);
	}
}
