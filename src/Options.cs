using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {

    public Toggle soundsToggle;
    public Toggle musicToggle;

    public void Showing()
    {
        // Assigning isOn fires the toggle's change event; the checks here and in the handlers stop
        // a save and tap sound when nothing changed.
        if (Globals.playerStats.sounds!=soundsToggle.isOn)
        {
            soundsToggle.isOn = Globals.playerStats.sounds;
        }

        if(Globals.playerStats.music != musicToggle.isOn)
        {
            musicToggle.isOn = Globals.playerStats.music;
        }
    }

    public void Hiding()
    {
    }

    public void ToggleSounds()
    {
        // different from what the player had selected?
        if(Globals.playerStats.sounds!=soundsToggle.isOn)
        {
            SoundManager.instance.PlayUITapSound();
            Globals.playerStats.sounds = soundsToggle.isOn;
            LoadSave.SaveOptions();
        }
    }

    public void ToggleMusic()
    {
        // different from what the player had selected?
        if(Globals.playerStats.music != musicToggle.isOn)
        {
            SoundManager.instance.PlayUITapSound();
            Globals.playerStats.music = musicToggle.isOn;
            LoadSave.SaveOptions();
        }
    }
}
