/*
 * Builds the dungeon selection list and starts the chosen dungeon. Refresh adds a list item for
 * each i from 0 to finishedDungeon and inserts an endless item before regular items 6, 11, 16 and
 * so on. It then numbers the locked placeholders after them and resizes the scroll content.
 * Refresh only appends, so Init and each Show can call it again. EnterDungeon hides the window and
 * starts the game with the index of the static selectedListItem, which must be set beforehand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class SelectDungeon : MonoBehaviour {

	public static SelectDungeon				instance = null;

    public MenuWindow menuWindow;

    public float				            itemHeight = 40f;

	public GameObject                       selectItemPrefab;
	public Transform                        listRoot;
	public RectTransform		            contentRT;
	public Sprite				            lockedSprite;
	public Sprite				            unlockedSprite;
	public Sprite				            endlessSprite;

	public DungeonsListItem[]               lockedListItems;

	public MenuWindow	                    endlessDungInfo;

	List<DungeonsListItem>		            listItems = new List<DungeonsListItem>();

	/// <summary>
	/// Endless items made so far; adding it to i gives a regular item's place in listItems.
	/// </summary>
	int                                    infiniteDungeonsGenerated = 0;

	static DungeonsListItem					_selectedListItem = null;

	public static DungeonsListItem selectedListItem
	{
		get { return _selectedListItem; }
		set { _selectedListItem = value; }
	}

	private void Awake()
	{
		instance = this;
	}

	public void Init()
	{
		Refresh();
	}

	private void Refresh()
	{
		bool needResizeRT = false;

		for ( int i = 0; i < Globals.playerStats.finishedDungeon + 1; i++ )
		{
			// A regular item is made only when its place is past the end of the list, so repeat
			// calls add only newly finished dungeons. E.g. with finishedDungeon 5, items 1 to 5
			// are made, then at i = 5 an endless item goes at place 6 and regular dungeon 6 at
			// place 7.
			if ( i + infiniteDungeonsGenerated >= listItems.Count )
			{
				if ( i % 5 == 0 && i > 0 )
				{
					GenerateInfinite ( null, i + 1, i + infiniteDungeonsGenerated + 1 );
				}

				GameObject go = Instantiate ( selectItemPrefab, listRoot );
				DungeonsListItem listItem = go.GetComponent<DungeonsListItem> ();
				listItems.Add ( listItem );

				listItem.Init ( i + 1, i + infiniteDungeonsGenerated + 1, false );
				needResizeRT = true;
			}
		}

		for ( int i = 0; i < lockedListItems.Length; i++ )
		{
			// Locked placeholders are numbered after every built item, endless ones included.
			lockedListItems [ i ].InitAsLocked ( i + listItems.Count + 1 );
		}

		if ( needResizeRT )
		{
			// Items sit two to a row, and the height leaves two more rows; e.g. 10 items at 40 gives
			// 280.
			contentRT.sizeDelta = new Vector2 ( contentRT.sizeDelta.x, itemHeight * ( listItems.Count + 4f ) * 0.5f );
			if ( listItems.Count > 6 )
			{
				// Lists of more than six items are scrolled; e.g. 10 items at height 40 set y to
				// 40 * 8 * 0.5 = 160.
				Vector2 posAnch = new Vector2 ( 0, itemHeight * ( listItems.Count - 2 ) * 0.5f );
				contentRT.anchoredPosition = posAnch;
			}
		}
	}

	void GenerateInfinite ( DungeonsListItem _listItem, int _index, int _indexForPosition )
	{
		DungeonsListItem listItem = _listItem;

		if ( listItem == null )
		{
			GameObject go = Instantiate ( selectItemPrefab, listRoot );
			listItem = go.GetComponent<DungeonsListItem> ();
			infiniteDungeonsGenerated++;
			listItem.Init ( _index, _indexForPosition, true );
			listItems.Add ( listItem );
		}
		else
		{
			// An existing item keeps its own index and only takes the new position.
			listItem.Init ( listItem.index, _indexForPosition, true );
		}
	}

    public void Show()
    {
        Refresh();
        menuWindow.Show(0f);
    }

    public void Hide()
    {
        menuWindow.Hide(0f);
    }

	public void EnterDungeon ()
	{
		menuWindow.Hide ( 0f );

		// selectedListItem is static and must hold an item before this line reads its index.
		GameManager.instance.StartGame ( selectedListItem.index );
	}
}
