/*
 * Keeps a pool of monster instances under one root and hands them out by prefab. Start makes three
 * inactive copies of each prefab. GetMonsterInstance reuses an unassigned copy with the same
 * monsterIndex or grows the pool, and ResetMonsters returns every copy and the special characters
 * to their hidden state. It also locks or unlocks a location's neighbours and shows pooled hit
 * texts.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonstersManager : MonoBehaviour 
{
	public static MonstersManager instance;

	public GameObject specialOfferCharacter;
	public GameObject wizardCharacter;
	public GameObject spriteWatchAdCharacter;
	public GameObject questCharacter;

	public HitInfo[] hitInfo;
	public Color hitColor;
	
	public Monster[] monsterPrefabs;

	public Transform monstersRoot;

	List<Monster> monsters = new List<Monster>();

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		for (int i = 0; i < monsterPrefabs.Length; i++) 
		{
			for (int j = 0; j < 3; j++) 
			{
				CreateMonsterInstance(monsterPrefabs[i]);
			}
		}
	}

	public Monster CreateMonsterInstance(Monster _prefab)
	{
		Monster _monster = Instantiate(_prefab, monstersRoot);

		monsters.Add(_monster);

		_monster.gameObject.SetActive(false);

		return _monster;
	}

    public Monster GetMonsterInstance(Monster _prefab)
    {
        Monster _monster = null;

        foreach (Monster _actMonster in monsters)
        {
            if (_actMonster.monsterIndex == _prefab.monsterIndex)
            {
                // This method does not set assigned, and in this class only ResetMonsters clears
                // it, so the caller has to mark the instance as taken.
                if (!_actMonster.assigned)
                {
                    _monster = _actMonster;
                    break;
                }
            }
        }

        if (_monster == null)
        {
            //create new
            _monster = CreateMonsterInstance(_prefab);
        }
        else
        {
            // A reused instance gets its animator rebound so it does not resume an old animation
            // state.
            _monster.animator.Rebind();
        }

        return _monster;
    }

	public void LockUnlockLocationsAround(Location _location, bool _lock)
	{
		int _row = _location.row;
		int _col = _location.column;

		if(_lock)
		{
			// Only the four orthogonal neighbours, not diagonals.
			AreaManager.instance.LockLocation(_row + 1, _col);
			AreaManager.instance.LockLocation(_row, _col - 1);
			AreaManager.instance.LockLocation(_row, _col + 1);
			AreaManager.instance.LockLocation(_row - 1, _col);
		}
		else
		{
			AreaManager.instance.UnLockLocation(_row + 1, _col);
			AreaManager.instance.UnLockLocation(_row, _col - 1);
			AreaManager.instance.UnLockLocation(_row, _col + 1);
			AreaManager.instance.UnLockLocation(_row - 1, _col);
		}


	}

	public void ShowHitInfo(Location _location, int _amount, string _text, 
		bool _largeFont, Color _color, bool _playHitPS = false)
	{
		for (int i = 0; i < hitInfo.Length; i++) 
		{
			// The first inactive hit text is used; when all are active this hit is not shown.
			if(hitInfo[i].gameObject.activeSelf == false)
			{
				hitInfo[i].Go(_location.rt, _amount, _text, _largeFont, _color, _playHitPS);
				break;
			}
		}
	}

	public void ResetMonsters()
	{
		foreach(Monster _monster in monsters)
		{
			_monster.assigned = false;
			_monster.animator.Rebind();

			// The true argument includes inactive children, so every sprite's tint is reset to
			// white.
			foreach(SpriteRenderer _spriteRenderer in _monster.gameObject.GetComponentsInChildren<SpriteRenderer>(true))
			{
				_spriteRenderer.color = Color.white;
			}

			_monster.gameObject.SetActive(false);
		}

		specialOfferCharacter.SetActive(false);
		wizardCharacter.SetActive(false);
		spriteWatchAdCharacter.SetActive(false);
		questCharacter.SetActive(false);
	}

	public void PlayAnimation(string _animName)
	{
		// Only the first pooled instance, a copy of monsterPrefabs[0] made in Start, is animated.
		monsters[0].animator.Play(_animName);
	}

}
