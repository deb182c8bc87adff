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
            // Through the sound manager, so its on/off icons follow (it flips and saves the choice).
            SoundManager.instance.ToggleSounds();
        }
    }

    public void ToggleMusic()
    {
        // different from what the player had selected?
        if(Globals.playerStats.music != musicToggle.isOn)
        {
            SoundManager.instance.PlayUITapSound();
            // Through the sound manager, which also stops or starts the music (and flips and saves).
            SoundManager.instance.ToggleMusic();
        }
    }
}
