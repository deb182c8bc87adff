/*
 * Lays out and fills one button of the dungeon selection list as a playable dungeon, the endless
 * mode or a locked entry, and starts play when it is pressed. Its position comes from a slot
 * number laid out in two staggered columns. GoPlay hands the choice to SelectDungeon through
 * Globals.infiniteDungeon and the static selectedListItem.
 */
using UnityEngine;
using UnityEngine.UI;


public class DungeonsListItem : MonoBehaviour
{

	public RectTransform rt;
	public Image itemImage;
	public Text text;
	public Text titleText;
	public Button button;

	int _index;
	public int index
	{
		get { return _index; }
		set { _index = value; }
	}

	bool _locked;
	public bool locked
	{
		get { return _locked; }
		set { _locked = value; }
	}

	bool _infinite;
	public bool infinite
	{
		get { return _infinite; }
		set { _infinite = value; }
	}

	/// <summary>
	/// The slot number that fixes the position is passed separately from the dungeon index, so an
	/// entry can sit in a slot other than its number. Init also resets the locked look that
	/// InitAsLocked sets.
	/// </summary>
	public void Init(int __index, int __indexForPosition, bool __infinite)
	{
		index = __index;
		infinite = __infinite;
		locked = false;

		itemImage.color = Color.white;
		itemImage.sprite = SelectDungeon.instance.unlockedSprite;
		button.interactable = true;
		titleText.enabled = true;

		float x = GetXPos(__indexForPosition);
		float y = GetYPos(__indexForPosition);

		rt.localPosition = new Vector2(x, y);

		if (infinite)
		{
			text.text = string.Empty;
			text.color = new Color(1f, 0.25f, 0.25f);
			itemImage.sprite = SelectDungeon.instance.endlessSprite;
			titleText.text = "Endless";
		}
		else
		{
			text.text = string.Format("{0}", Helpers.NumberToString(index));
			text.color = new Color(1f, 0.85f, 0.25f);
			titleText.text = "Dungeon";
		}
	}

	public void InitAsLocked(int __index)
	{
		index = __index;
		infinite = false;
		locked = true;
		itemImage.color = Color.white;
		button.interactable = false;
		titleText.enabled = false;

		float x = GetXPos(__index);
		float y = GetYPos(__index);

		rt.localPosition = new Vector2(x, y);

		text.text = string.Empty;
	}

	float GetXPos(int _index)
	{
		// There are two columns: slot 1 gives 0*150-70 = -70, slot 2 gives 1*150-70 = 80, and the
		// pattern then repeats.
		return ((_index-1) % 2) * 150 - 70f;
	}

	float GetYPos(int _index)
	{
		// Each pair of slots drops by one itemHeight, starting half a height down, and
		// right-column slots sit 82.5 lower. For example, slot 3 gives -1.5*itemHeight and slot 2
		// gives -0.5*itemHeight-82.5.
		return -1f * ((_index-1) / 2) * SelectDungeon.instance.itemHeight - SelectDungeon.instance.itemHeight*0.5f - ((_index-1) % 2) * 82.5f;
	}

	public void GoPlay()
	{
		Globals.infiniteDungeon = infinite;
		SelectDungeon.selectedListItem = this;

		// The endless entry opens its info window first instead of entering the dungeon at once.
		if (infinite)
		{
			SelectDungeon.instance.endlessDungInfo.Show(0f);
		}
		else
		{
			SelectDungeon.instance.EnterDungeon();
		}
	}

}
