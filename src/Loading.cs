using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the startup sequence: fade in, load scene 1 additively, hold the screen for a minimum time,
/// fade out, then unload scene 0.
/// </summary>
public class Loading : MonoBehaviour {
  
  public Fader faderStart;
  public GameObject loadingStuff;
  public LoadingProgress loadingProgress;

  private bool sceneLoaded;
  private int sceneNumber;

  public float loadingScreenDuration = 2.0f;

  void Start() {
    // Prefs are loaded first so that sound and music options apply during loading.
    LoadSave.LoadAll(); // need this for sounds
    
    //have to set up this one manually since it's the first run for Player.cs
    Globals.usedLoadingScreen = true;

    sceneNumber = 1;
    // The progress bar runs 1.5 times the screen duration. Example: 2.0 s gives 3.0 s.
    loadingProgress.Go(loadingScreenDuration * 1.5f);
    faderStart.Go(false, 1f, 0.75f, null);

    StartCoroutine(ContinueLoading());

  }//Start
  private IEnumerator ContinueLoading() {
    // The fader disabling itself marks the end of the fade-in.
    while (faderStart.enabled) {
      yield return null;
    }

    // Subscribe before starting the load so the event cannot fire unobserved.
    SceneManager.sceneLoaded += this.LoadingSceneLoaded;

    //load scene
    SceneManager.LoadSceneAsync(sceneNumber, LoadSceneMode.Additive);
    //keep showing loading screens even if scene loads too fast
    yield return new WaitForSeconds(loadingScreenDuration);
    // Finish only once both the minimum time has passed and the scene has loaded.
    while (!sceneLoaded) {
      yield return null;
    }
    
    loadingProgress.Finish();

    faderStart.Go(true, 1f, 0.75f, new GameManager.ScreenFadeFinished(StartGameScene));
  }//ContinueLoading

  protected void StartGameScene() {

    GameManager.instance.enabled = true;
    // Scene 1 was loaded additively, so removing scene 0 leaves it as the only scene.
    SceneManager.UnloadSceneAsync(0);
  }//StartGameScene


  // Loading Scene
  public void LoadingSceneLoaded(Scene _scene, LoadSceneMode _mode) {
    // Unsubscribe on the first load so later scene loads do not call this again. Any scene load
    // sets the flag, not only scene 1.
    SceneManager.sceneLoaded -= this.LoadingSceneLoaded;
    sceneLoaded = true;
  }//LoadingSceneLoaded

}//Loading
