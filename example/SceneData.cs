/*
 * Build fills the public static fields with scene objects made through Kit's Make, Add, Spr and
 * Clip helpers: loot, equipment and artefacts, spells, encounters and areas go under root, while
 * each monster goes under prefabs and serves as its own prefab. Build's order matters, because
 * materials link back to equipment that must already exist, and Land reads gold, potions, gem,
 * materials, chest, spells and encounters, so the areas come last. DeathClip, added to every
 * monster, hides the monster's sprite while its animator's trigger is "dead".
 */
using UnityEngine;
using static Kit;

/// <summary>
/// The game's data as the scene holds it: treasures, equipment, artefacts, monsters, spells, encounters and
/// the five areas, on objects under an inactive root. Indices start at 1 and equal array position + 1.
/// </summary>
public static class SceneData
{
    /// <summary>
    /// Position in this array fixes which block of four equipment pieces and which area belong to a
    /// character.
    /// </summary>
    public static readonly string[] Characters = { "Knight", "Amazon", "Orc", "Troll", "Wizard" };
    /// <summary>
    /// One weapon word per character, in Characters order; slot 0 uses it in place of the plain
    /// word "weapon".
    /// </summary>
    static readonly string[] weapons = { "sword", "spear", "axe", "club", "staff" };
    static readonly string[] slots = { "weapon", "armor", "helmet", "shield" };

    /// <summary>
    /// These stay null until Build runs; another call replaces them with new objects.
    /// </summary>
    public static Treasure gold, goldPile, potion, strength, gem, chest, crate, dailyChest;
    public static Treasure[] gems, materials;
    public static Equipment[] equipment;
    public static Artefact[] artefacts;
    public static Monster[] monsters;
    public static Spell[] spells;
    public static SpecialEncounter[] encounters;
    public static MenuArea[] menuAreas;

    public static void Build(Transform root, Transform prefabs, ParticleController bombPS)
    {
        // Loot takes index, basic amount and price in that order: gold is worth 1 and costs 1,
        // while a gold pile carries 5.
        gold = Loot(root, "Gold", Treasure.TreasureType.gold, "gold", 0, 1, 1);
        goldPile = Loot(root, "Gold pile", Treasure.TreasureType.gold, "goldPile", 0, 5, 1);
        potion = Loot(root, "Health potion", Treasure.TreasureType.health, "potion", 0, 1, 10);
        strength = Loot(root, "Strength potion", Treasure.TreasureType.strength, "strengthPotion", 0, 1, 10);
        // The gem is the only loot with index 1 here; gems holds just this one.
        gem = Loot(root, "Gem", Treasure.TreasureType.gems, "gem", 1, 1, 50);
        chest = Loot(root, "Chest", Treasure.TreasureType.chest, "chest", 0, 1, 10);
        crate = Loot(root, "Crate", Treasure.TreasureType.crate, "crate", 0, 1, 10);
        // The crate is the only loot made here with its float animation switched off.
        crate.floatAnimation = false;
        dailyChest = Loot(root, "Daily chest", Treasure.TreasureType.chest, "dailyChest", 0, 1, 10);
        gems = new[] { gem };

        // Equipment i (1-20) belongs to character (i-1)/4 and fills the slot (i-1)%4 of the fixed loadouts of
        // EquipmentManager.Init: weapon, armor, helmet, shield. Material i upgrades equipment i.
        equipment = Many(20, i =>
        {
            // The lambda's i runs from 0, so i = 13 gives Characters[3] and slots[1], "Troll
            // armor", with index 14; i = 16 gives weapons[4], the wizard's "staff".
            string owner = Characters[i / 4], kind = i % 4 == 0 ? weapons[i / 4] : slots[i % 4];
            Equipment e = Make<Equipment>(owner + " " + kind, root);
            e.index = i + 1;
            e.equipmentType = new[] { Equipment.EquipmentType.weapon, Equipment.EquipmentType.armor,
                Equipment.EquipmentType.helmet, Equipment.EquipmentType.shield }[i % 4];
            e.description = owner + "'s " + kind;
            // Sprite names join owner, kind and class number, e.g. "Knightsword1", one for each
            // class up to Globals.maxEquipClass.
            e.equipmentSprites = Many(Globals.maxEquipClass, k => Spr(owner + kind + (k + 1)));
            e.weaponAddonToArtefact = i == 16 ? 0.5f : 0f;   // the wizard's staff boosts artefacts
            e.gem = gem;
            return e;
        });
        materials = Many(20, i =>
        {
            // Material i+1 shares equipment i+1's index, gets no sprite, and takes its name from
            // the description, e.g. "Knight's sword parts"; amount 1, price 5.
            Treasure m = Loot(root, equipment[i].description + " parts", Treasure.TreasureType.material, null, i + 1, 1, 5);
            // The link runs both ways: the material points at its equipment and the equipment at
            // its material.
            m.equipment = equipment[i];
            equipment[i].material = m;
            return m;
        });

        // Each Art call passes index, power, name, description, whether the player taps it,
        // default strength, upgrade coefficient and cooldown; %probab% and %strength% in the
        // descriptions are left for the game to fill in.
        artefacts = new[] {
            Art(root, 1, ArtefactPower.p6_fireball, "Fireball", "Tap, then tap a monster: a fireball of %strength% damage.", true, 20, 1f, 8),
            Art(root, 2, ArtefactPower.p8_doubleHit, "Twin blades", "%probab% chance to strike back twice when hit.", false, 2, 0f, 0),
            Art(root, 3, ArtefactPower.p2_reduceEnemySTR, "Weakening", "%probab% chance to drain %strength% strength from the monster.", false, 1, 0.1f, 0),
            Art(root, 4, ArtefactPower.p1_criticalStrike, "Lightning", "%probab% chance of a critical strike (x%strength%).", false, 2, 0.04f, 0),
            Art(root, 5, ArtefactPower.p4_poison, "Venom", "%probab% chance to poison; poisoned monsters lose %strength% HP a turn.", false, 2, 0.2f, 0),
            Art(root, 6, ArtefactPower.p22_instant_death, "Death touch", "Tap, then tap a monster: it dies at once.", true, 1, 0f, 20),
            Art(root, 7, ArtefactPower.p19_thorsHammer, "Thor's hammer", "%probab% chance that lightning hits three monsters with %strength%% of your strength.", false, 100, 2f, 0),
            Art(root, 8, ArtefactPower.p7_stun, "Stunning blow", "%probab% chance to stun the monster for 3 turns.", false, 1, 0f, 0),
            Art(root, 9, ArtefactPower.p5_reflectAttack, "Mirror shield", "%probab% chance to hit back when hit.", false, 1, 0f, 0),
            Art(root, 10, ArtefactPower.p9_demoralize, "War cry", "Tap: every visible monster loses %strength% strength.", true, 2, 0.1f, 10),
            Art(root, 11, ArtefactPower.p16_heal, "Healing", "Tap: heal %strength% HP.", true, 15, 1f, 10),
            Art(root, 12, ArtefactPower.p12_seeingEye, "Seeing eye", "Tap: see the hidden monsters for %strength% turns.", true, 5, 0.1f, 15),
            Art(root, 13, ArtefactPower.p21_reincarnate, "Phoenix", "Once a dungeon: come back to life with %strength%% HP.", false, 40, 0.5f, 0),
            Art(root, 14, ArtefactPower.p14_block, "Guard", "%probab% chance to block a blow.", false, 1, 0f, 0),
            Art(root, 15, ArtefactPower.p3_healAfterAttack, "Vampire", "%probab% chance to heal %strength%% of your HP after a blow.", false, 5, 0.1f, 0),
            Art(root, 16, ArtefactPower.p15_massAttack, "Whirlwind", "Tap: hit every visible monster for %strength% damage.", true, 20, 1f, 12),
            Art(root, 17, ArtefactPower.p17_shield, "Magic shield", "%probab% chance of a shield that absorbs %strength% damage for 3 blows.", false, 2, 0.1f, 0),
            Art(root, 18, ArtefactPower.p11_hitNewlyAppearedMonsters, "Ambush", "%probab% chance to strike a monster the moment it appears.", false, 1, 0f, 0),
            Art(root, 19, ArtefactPower.p20_lokisSpell, "Loki's spell", "%probab% chance that a slain monster's strength flows to you.", false, 1, 0f, 0),
            Art(root, 20, ArtefactPower.p23_shield_when_under, "Last stand", "Below a quarter of your HP a shield absorbs %strength% damage.", false, 3, 0.1f, 0),
        };

        // Beast takes the first dungeon, the strength and HP coefficients, a weight and the boss
        // flag; only the Ogre is a boss.
        monsters = new[] {
            Beast(prefabs, "Rat", 1, 0.8f, 0.8f, 100, false), Beast(prefabs, "Bat", 1, 0.9f, 0.7f, 100, false),
            Beast(prefabs, "Skeleton", 1, 1f, 1f, 100, false), Beast(prefabs, "Spider", 2, 1.1f, 0.9f, 80, false),
            Beast(prefabs, "Zombie", 3, 1f, 1.4f, 80, false), Beast(prefabs, "Ogre", 4, 1.5f, 2f, 30, true) };
        // Monster indices start at 1 and follow array order, so the Rat is 1 and the Ogre is 6.
        for (int i = 0; i < monsters.Length; i++) monsters[i].monsterIndex = i + 1;

        // Only the Bomb gets a particle effect (bombPS); Magic gives the others an empty effect
        // array.
        spells = new[] {
            Magic(root, "Bomb", ArtefactPower.p10_hitMonstersAround, bombPS), Magic(root, "Poison trap", ArtefactPower.malus01_poisonCloud, null),
            Magic(root, "Zombie rage", ArtefactPower.spell_rage1, null), Magic(root, "Berserk rage", ArtefactPower.spell_rage2, null),
            Magic(root, "Frost armor", ArtefactPower.spell_shield1, null) };

        encounters = new[] {
            Meet(root, "Merchant", SpecialEncounterType.specialOffer, "merchant", "A merchant lets you pick a card."),
            Meet(root, "Wizard", SpecialEncounterType.wizard, "wizard", "A wizard sells a level for gems."),
            Meet(root, "Well", SpecialEncounterType.well, "well", "Drink from the well?"),
            Meet(root, "Tree of life", SpecialEncounterType.fountain, "fountain", "A fruit of the tree of invulnerability."),
            Meet(root, "Quest giver", SpecialEncounterType.quest, "questGiver", "A stranger has a quest."),
            Meet(root, "Portal", SpecialEncounterType.teleport2floors, "portal", "A portal two floors down. Step in?"),
            Meet(root, "Deep portal", SpecialEncounterType.teleportToBottom, "deepPortal", "A portal to the bottom floor. Step in?") };

        // There is one menu area per character, numbered from 1, each carrying an Area built on
        // its own object.
        menuAreas = Many(Globals.NumberOfCharacters, c =>
        {
            MenuArea m = Make<MenuArea>(Characters[c] + "'s land", root);
            m.index = c + 1;
            m.areaName = Characters[c] + "'s land";
            m.area = Land(m.gameObject, c);
            return m;
        });
    }

    static Treasure Loot(Transform root, string name, Treasure.TreasureType type, string sprite, int index, int amount, int price)
    {
        Treasure t = Make<Treasure>(name, root);
        t.treasureName = name;
        t.treasureType = type;
        // A null sprite name leaves the treasure without a sprite, as the materials are.
        t.sprite = sprite == null ? null : Spr(sprite);
        t.index = index;
        t.basicAmount = amount;
        t.price = price;
        return t;
    }

    static Artefact Art(Transform root, int index, ArtefactPower power, string name, string description,
        bool tapped, int strength, float upgrade, int coolDown)
    {
        Artefact a = Make<Artefact>(name, root);
        a.index = index;
        a.artefactPower = power;
        a.artefactName = name;
        a.description = description;
        // The sprite name drops spaces and apostrophes, so "Thor's hammer" looks for
        // "Thorshammer".
        a.artefaktSprite = Spr(name.Replace(" ", "").Replace("'", ""));
        a.triggeredByPlayer = tapped;
        a.defaultStrength = strength;
        a.strengthUpgradeCoef = upgrade;
        // A cooldown is set only for tapped artefacts; passive ones keep the component's default,
        // even when a nonzero value is passed.
        if (tapped) a.coolDown = coolDown;
        return a;
    }

    /// <summary>A monster prefab: the animator that the game plays and the sprite that the screen shows.</summary>
    static Monster Beast(Transform prefabs, string name, int minDungeon, float str, float hp, int weight, bool boss)
    {
        // The monster lives under prefabs, and its own object is stored as monsterPrefab.
        Monster m = Make<Monster>(name, prefabs);
        m.monsterName = name;
        // Sprite names are the lower-case monster name, e.g. "rat".
        m.monsterSprite = Spr(name.ToLowerInvariant());
        m.minDungeon = minDungeon;
        m.strCoef = str;
        m.hpCoef = hp;
        m.weight = weight;
        m.boss = boss;
        // The animator is made before DeathClip so the clip can hold the same animator whose
        // trigger it reads.
        m.animator = Add<Animator>(m.gameObject);
        m.attackAnimationName = "attack";
        m.monsterPrefab = m.gameObject;
        SpriteRenderer body = Add<SpriteRenderer>(m.gameObject);
        body.sprite = m.monsterSprite;
        DeathClip death = Add<DeathClip>(m.gameObject);   // the prefab's death clip: the slain monster fades, its bones stay
        death.animator = m.animator;
        death.body = body;
        return m;
    }

    static Spell Magic(Transform root, string name, ArtefactPower power, ParticleController effect)
    {
        Spell s = Make<Spell>(name, root);
        s.spellName = name;
        s.spellPower = power;
        // Spell sprites drop spaces and go lower case, so "Poison trap" becomes "poisontrap"; the
        // sound clip is named name + " sound".
        s.spellSprite = Spr(name.Replace(" ", "").ToLowerInvariant());
        s.sound = Clip(name + " sound");
        s.effectPS = effect == null ? new ParticleController[0] : new[] { effect };
        return s;
    }

    static SpecialEncounter Meet(Transform root, string name, SpecialEncounterType type, string sprite, string description)
    {
        SpecialEncounter e = Make<SpecialEncounter>(name, root);
        e.type = type;
        e.specialEncounterSprite = Spr(sprite);
        e.description = description;
        return e;
    }

    static Area.TreasuresInArea Odds(Treasure t, int weight) { return new Area.TreasuresInArea { treasure = t, weight = weight }; }
    /// <summary>
    /// Weight defaults to 100, so plain floor tiles outweigh cracks 100 to 40.
    /// </summary>
    static Area.LocationConfig Look(string sprite, int weight = 100) { return new Area.LocationConfig { locationSprite = Spr(sprite), weight = weight }; }

    /// <summary>Character c's area: its own four materials, and every spell and encounter from dungeon 1.</summary>
    static Area Land(GameObject go, int c)
    {
        // The Area is added to the menu area's own object, not to a new one.
        Area a = Add<Area>(go);
        a.stairsUp = Spr("stairsUp");
        a.stairsDownLocked = Spr("stairsLocked");
        a.stairsDownUnlocked = Spr("stairsOpen");
        a.accessibleSpritesDungeon = new[] { Look("fog") };
        a.basicSpritesDungeon = new[] { Look("floor"), Look("cracks", 40) };
        a.leftRightBorderSpritesDungeon = new[] { Look("wall") };
        a.bottomBorderSpritesDungeon = new[] { Look("wall") };
        a.upperBorderSpritesDungeon = new[] { Look("wall") };
        a.specialLocations = new[] { new Area.SpecialLocationsInArea { specialLocationSprite = Spr("ruins") } };
        // Relative odds inside the gold, health and strength group: gold 300, gold pile 40, health
        // potion 120, strength potion 60.
        a.goldHealthStrengthInArea = new[] { Odds(gold, 300), Odds(goldPile, 40), Odds(potion, 120), Odds(strength, 60) };
        a.gemsInArea = new[] { Odds(gem, 100) };
        // Character c takes materials c*4 to c*4+3, so c = 2 (Orc) gets materials 8 to 11, the
        // parts for equipment 9 to 12; the weapon parts weigh 150 and the rest 100.
        a.materialsInArea = Many(4, k => Odds(materials[c * 4 + k], k == 0 ? 150 : 100));
        a.chestsInArea = new[] { Odds(chest, 100) };
        // This reads spells and encounters, so both must be built before the areas.
        a.spellsInArea = Many(spells.Length, k => new Area.SpellsInArea { spell = spells[k], minDungNo = 1 });
        a.specialEncounterInArea = Many(encounters.Length, k => new Area.SpecialEncountersInArea { specialEncounter = encounters[k], minDungNo = 1 });
        // The five category weights sum to 750: nothing 400, monster 160, treasure 110, encounter
        // 40, spell 40.
        a.weightNothing = 400;
        a.weightMonster = 160;
        a.weightTreasure = 110;
        a.weightSpecEncounter = 40;
        a.weightSpell = 40;
        return a;
    }
}

/// <summary>
/// A monster prefab's death clip: after the animator's "dead" trigger the monster is no longer drawn (the tile shows
/// its bones); the rebind before the next floor brings it back.
/// </summary>
public class DeathClip : MonoBehaviour
{
    /// <summary>
    /// Both links are set by Beast, the animator shared with the Monster and the body being the
    /// prefab's sprite renderer.
    /// </summary>
    public Animator animator;
    public SpriteRenderer body;

    /// <summary>
    /// This is recomputed every frame, so any trigger other than "dead", or none, shows the body
    /// again.
    /// </summary>
    void Update() { body.enabled = animator.trigger != "dead"; }
}
