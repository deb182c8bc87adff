/*
 * Singleton pause screen that shows or hides its window, and opens the leave-dungeon window with
 * no delay from the pause button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {

    public static PauseMenu instance;

    public MenuWindow menuWindow;
    public MenuWindow leaveDungeonWindow;
    
    private void Awake()
    {
        instance = this;
    }

    public void Show(float _delay)
    {
        menuWindow.Show(_delay);
    }

    public void Hide()
    {
        menuWindow.Hide(0f);
    }

    public void PauseGameButton()
    {
        leaveDungeonWindow.Show(0);
    }
}
