/*
 * Runs one exchange of blows between the player and a location's monster and settles the outcome.
 * StartAttack picks who strikes first, and each WasHit call is handed the next step as its
 * callback, so control goes first strike, second strike, then FinishAttack. The fighting flag
 * blocks a new exchange until the current one, or the death handling it starts, has ended.
 * FinishAttack resolves player death, with a one-time artefact revive, and monster death with
 * experience.
 */
using System.Collections;
using UnityEngine;

public class FightManager : MonoBehaviour 
{
	public static FightManager instance;

	public delegate void FinishedAttack();

	bool playerAttacksFirst;
	Location location;
	bool _fighting;
	/// <summary>
	/// Set once the player's death is being handled, so a second FinishAttack during the revive or
	/// game-over delay does not start another coroutine.
	/// </summary>
	bool showingGameOver;

	public MenuWindow reviveByArtefactWindow;
	public ParticleController reviveEffect;
	public HitInfo reviveInfo;

	void Awake ()
	{
		instance = this;
	}

	public bool fighting
	{
		get{return _fighting;}
		set{_fighting = value;}
	}

	public void Reset()
	{
		fighting = false;
		showingGameOver = false;
	}

    public void InitForGame()
    {
        
    }

    public void PlayerAttacks()
	{
		if(Player.instance.HP > 0 && location.monsterLocation.monsterHP > 0)
		{
			location.monsterLocation.WasHit(true, FinishAttack);
		}
		else
		{
			FinishAttack();
		}
	}

	public void MonsterAttacks()
	{
		// A stunned monster skips its strike and the exchange goes straight to FinishAttack.
		if(Player.instance.HP > 0 && location.monsterLocation.monsterHP > 0 && location.monsterLocation.stunnedFor == 0)
		{
			Player.instance.WasHit(location.monsterLocation, FinishAttack);
		}
		else
		{
			FinishAttack();
		}
	}

	public void StartAttack(Location _location)
	{
		if(!fighting)
		{
			location = _location;

			playerAttacksFirst = Calculations.PlayerAttacksFirst(location.monsterLocation);
			
			fighting = true;
			location.monsterLocation.fighting = true;

            // Records the player's strength and HP as they stood before any blow of this exchange.
            Globals.actualPlayersStrength = Player.instance.strength;
            Globals.actualPlayersHP = Player.instance.HP;
            


            // A stunned monster always yields the first strike to the player, whatever
            // Calculations chose.
            if (location.monsterLocation.stunnedFor > 0)
			{
				playerAttacksFirst = true;
			}

			// The first striker's WasHit gets the other side's attack method as callback, which in
			// turn ends with FinishAttack.
			if(playerAttacksFirst)
				location.monsterLocation.WasHit(true, MonsterAttacks);
			else//Monster attacks first
				Player.instance.WasHit(location.monsterLocation, PlayerAttacks);
		}
	}

	public void FinishAttack() //called from WasHit
	{
		if(location != null && location.monsterLocation != null)
		{
			location.monsterLocation.fighting = false;
		}

		//PLAYER HAS DIED
		if(Player.instance.HP <= 0)
		{
			// Stays true while dead so no new exchange can start; the revive or game-over
			// coroutine clears it.
			fighting = true;
			
			if(!showingGameOver)
			{
				showingGameOver = true;
				
				Artefact _reviveArtefact = ArtefactsManager.instance.DoIHaveArtefact(ArtefactPower.p21_reincarnate);

				// The artefact revive is allowed once, while revivedByArtefact is still zero; the
				// counter is raised before the coroutine starts.
				if(Player.instance.revivedByArtefact == 0 && _reviveArtefact != null)
				{
					Player.instance.revivedByArtefact++;
					Player.instance.Die();
					StartCoroutine(ReviveByArtefactCoroutine(_reviveArtefact));
				}
				else
				{
					Player.instance.Die();
					StartCoroutine(PlayerDiedCoroutine());
				}
			}
		}
		else
		{
			fighting = false;
			
			ArtefactsManager.instance.CheckAddedStrength();
		}

		//MONSTER HAS DIED
		if(location != null && location.monsterLocation != null && location.monsterLocation.monsterHP <= 0)
		{
			// Experience is granted only when the player survived the exchange, passing the
			// monster's hitCount.
			if(Player.instance.HP > 0)//Attacked
			{
				//gain xp for attack
				Player.instance.GainExperience(location.monsterLocation.hitCount);
			}

			location.monsterLocation.Die();

			// A trap or well that later ends through FinishAttack must not count this dead monster
			// again.
			location = null;
		}
	}

	IEnumerator ReviveByArtefactCoroutine(Artefact _reviveArtefact)
	{
		reviveByArtefactWindow.Show(0.0f);

		reviveEffect.PlayPS(reviveEffect.transform.position);

		Player.instance.hitInfo.Go(Player.instance.hitInfoRT, 0, "Reviving", true, Color.white, false);

		// The player is revived 0.55 s after the window opens, and the window closes 0.5 s later,
		// before both flags are cleared.
		yield return new WaitForSeconds(0.55f);

		Player.instance.ReviveByArtefact(_reviveArtefact);

		yield return new WaitForSeconds(0.5f);

		reviveByArtefactWindow.Hide(0.0f);

		showingGameOver = false;
		fighting = false;
	}

	IEnumerator PlayerDiedCoroutine()
	{
		float _delay = 0.3f;
		GameOverMenu.instance.Show(_delay);
		yield return new WaitForSeconds(_delay);
		fighting = false;
		showingGameOver = false;
	}
}
