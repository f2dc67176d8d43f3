/*
 * Resets the four Options menu volume sliders to the default volumes taken from the AC settings
 * manager.
 */
using AC;
using UnityEngine;

public class ResetVolumes : MonoBehaviour, OptionsSetting
{
	public void ResetToDefault()
	{
		// ChangeValue is called on each slider, and the sliders are found by element name in the
		// Options menu.
		GetSlider("MasterSlider").ChangeValue(KickStarter.settingsManager.defaultMasterVolume);
		GetSlider("SpeechSlider").ChangeValue(KickStarter.settingsManager.defaultSpeechVolume);
		GetSlider("MusicSlider").ChangeValue(KickStarter.settingsManager.defaultMusicVolume);
		GetSlider("SFXSlider").ChangeValue(KickStarter.settingsManager.defaultSfxVolume);
	}

	private static MenuSlider GetSlider(string sliderName)
	{
		return PlayerMenus.GetElementWithName("Options", sliderName) as MenuSlider;
	}
}
