using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Scene-wide holder of UI and treasure references, reached through the static instance.
/// </summary>
public class ObjectLinks : MonoBehaviour {
  // A singleton or static self-reference allows other code/scripts to find
  // or reference the object/component containing this script and its other
  // variables and methods.
  public static ObjectLinks instance;

  public StatText[] goldIconsText;
  public StatText[] levelIconsText;
  public StatText[] HPIconsText;
  public StatText[] strengthIconsText;

  public Transform inventoryIcon;
  public Image expStatProgressBar;
  public Text expStatText;
  public Image keyHolder;

  public Button[] equipmentButtons;
  public Button[] artefactButtons;
  public Button[] treasuresButtons;

  public GameObject equipmentWarning;
  public GameObject questsWarning;
  public RectTransform statsTutorialButton;
  public RectTransform tutorialArtefact01;

  //in-app purchase shop slots
  public ShopSlot[] goldInAps;
  public ShopSlot[] gemsInAps;


  public DungeonMessage dungeonMessage;

  //args for scene - new equipment found
  public NewEquipmentFound newEquipmentFound;

  //treasures in the level
  public Treasure goldTreasure;
  public Treasure goldManyTreasure;
  public Treasure gemTreasure;
  public Sprite[] bonesSprites; //bones sprites to be used in treasure generation

  public Treasure[] treasureCrates;

  /// <summary>
  /// The instance is overwritten unconditionally, so with several copies the last Awake wins.
  /// Reading it before Awake gives null.
  /// </summary>
  void Awake() {
    // This is initialising the instance, if no other ObjectLinks script has
    // been set to the instance, use this one.
    instance = this;
  }

}//ObjectLinks
