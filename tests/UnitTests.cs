/*
 * Covers unit stats, buffs, pickups, chests, shop goods and destructibles, mostly through the
 * Knight setup or a seeded Level1. Engaged places the player near the first enemy room so that its
 * enemies' stat managers can be hurt or given buffs. Attach instantiates a buff prefab under a
 * unit, and Take spawns a prefab, faces it twice and presses E. Checks read the HUD line from
 * State() for HP, armor, mana, gold and blue, as well as floating damage numbers and component
 * fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Unit stats (J6), buffs (J7), pickups, chests and shop goods (J9) and destructibles (J15), through the host.
public class UnitTests
{
    static UnitStatsManager Stats => Play.Player.GetComponent<UnitStatsManager>();

    /// <summary>
    /// Collects the Text of every DamageTextScript under the in-game interface in hierarchy order,
    /// so index 0 is the first number found.
    /// </summary>
    static Text[] DamageNumbers => Play.Controller.ingameInterface.GetComponentsInChildren<DamageTextScript>().Select(d => d.text1).ToArray();

    // Level1, standing in an enemy room whose first wave has seen the player.
    static (Host, UnitStatsManager[]) Engaged()
    {
        // A seed of 5 fixes this run's random numbers, so the same first room and enemies come
        // back each time.
        var host = Play.Scene("Level1", "seed 5", "frames 100");
        var room = Engine.Roots().Select(o => o.GetComponent<LevelEnemyRoom>()).First(r => r != null);
        // The player stands offset by (0, 1, -3) from the room's centre, and 60 frames pass before
        // currentEnemies is read.
        Play.Player.transform.position = room.transform.position + new Vector3(0, 1, -3);
        host.Frames(60);
        return (host, room.currentEnemies.Select(e => e.GetComponent<UnitStatsManager>()).ToArray());
    }

    /// <summary>
    /// The buff is only instantiated and parented here, so callers run a couple of frames before
    /// checking its effects.
    /// </summary>
    static T Attach<T>(string buff, Component unit) where T : BuffBasic
    {
        var b = Object.Instantiate(Scenes.prefabs[buff]).GetComponent<T>();
        b.transform.SetParent(unit.transform);
        return b;
    }

    [Fact]
    public void ArmorTakesDamageBeforeHpThenRegenerates()
    {
        var host = Play.Knight();
        // Of the 8 damage, the 5 armor absorbs 5 and HP takes 3, giving 97/100 and 0/5, with a
        // white 5 and then a red 3 shown.
        Stats.Hurt(8, null, Play.Player.transform.position);
        Assert.Contains("HP 97/100 armor 0/5", host.State());
        var numbers = DamageNumbers;
        Assert.Equal(new[] { "5", "3" }, numbers.Select(t => t.text));
        Assert.Equal(new[] { Color.white, Color.red }, numbers.Select(t => t.color));
        // Either the armor number uses the smaller font, or it sits at 10 + (int)(5 * 0.5) = 10 +
        // 2 = 12.
        Assert.True(numbers[0].fontSize < numbers[1].fontSize || numbers[0].fontSize == 10 + (int)(5 * 0.5f));
        Assert.InRange(Play.Controller.hurtCanvas.GetComponent<InterfaceHurt>().hurtBG.color.a, 0.45f, 0.5f);

        // Armor stays at 0 and the hurt canvas is gone after 149 frames; armor reaches 1 four
        // frames later and 2 after 51 more, one point at a time.
        Play.Run(host, "frames 149");
        Assert.Equal(0, Stats.currentArmor);
        Assert.Null(Engine.Find("HurtCanvas"));
        Play.Run(host, "frames 4");
        Assert.Equal(1, Stats.currentArmor);
        Play.Run(host, "frames 51");
        Assert.Equal(2, Stats.currentArmor);
    }

    [Fact]
    public void CostsRefuseWhatCannotBePaidAndMaxChangesClamp()
    {
        var host = Play.Knight();
        // With 0 gold a cost of 10 is refused, and after an income of 10 the same cost is paid;
        // blue 1 and mana 201 against a maximum of 200 are refused as well.
        Assert.False(Stats.GoldCost(10));
        Assert.True(Stats.GoldIncome(10) && Stats.GoldCost(10));
        Assert.False(Stats.BlueCost(1));
        Assert.False(Stats.CostMana(201));
        // Lowering maxHp by 100 from 100 is refused, while -60, -3 armor and -150 mana succeed and
        // clamp the current values to the new maxima: 40/40, 2/2 and 50/50.
        Assert.False(Stats.UpdateMaxHp(-100));
        Assert.True(Stats.UpdateMaxHp(-60) && Stats.UpdateMaxArmor(-3) && Stats.UpdateMaxMana(-150));
        Assert.Contains("HP 40/40 armor 2/2 mana 50/50 gold 0 blue 0", host.State());

        Play.Run(host, "press F", "frames 1");
        Assert.Contains("HP 100/100 armor 2/2", host.State());

        // Twelve damage empties the 2 armor and takes 10 HP; a cost of -7 adds 7 gold and a Hurt
        // of -20 heals, and both return true, so HP caps at 100/100 with armor still at 0.
        Stats.Hurt(12, null, Vector3.zero);
        Assert.True(Stats.GoldCost(-7) && Stats.Hurt(-20, null, Vector3.zero));
        Assert.Contains("HP 100/100 armor 0/2 mana 50/50 gold 7", host.State());
    }

    [Fact]
    public void NothingCanBeTakenWhilePaused()
    {
        var host = Play.Knight("spawn TalentMaxHp", "frames 30", "press Escape", "frames 20");
        // Interacting while paused leaves maxHp at 100; the same call after resuming raises it by
        // 4 to 104.
        Engine.Find("TalentMaxHp(Clone)").GetComponent<InteractableBasic>().Interact(Play.Player, InteractTypes.E);
        Assert.Equal(100, Stats.maxHp);
        Play.Run(host, "press Escape", "frames 20");
        Engine.Find("TalentMaxHp(Clone)").GetComponent<InteractableBasic>().Interact(Play.Player, InteractTypes.E);
        Assert.Equal(104, Stats.maxHp);
    }

    [Fact]
    public void PricesRiseWithTheLevel()
    {
        var host = Play.Scene("Level1", "frames 1");
        // levelID is set to 3 before the shop chest spawns, so the price read one frame later
        // reflects level 3.
        GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>().levelID = 3;
        Play.Run(host, "spawn ShopChest 0 1 0", "frames 1");
        Assert.Equal(30, Engine.Find("ShopChest(Clone)").GetComponent<InteractableBasic>().price);
    }

    [Fact]
    public void WeightedRollsFollowTheirWeights()
    {
        Play.Scene("Lobby", "seed 7");
        // In 4000 rolls over weights 0, 1 and 3, index 0 never comes up, and index 2 appears about
        // three times as often as index 1, within 2.6 to 3.4.
        var picks = Enumerable.Range(0, 4000).Select(_ => CustomMethods.WeightedRandom(new[] { 0f, 1f, 3f })).ToList();
        Assert.DoesNotContain(0, picks);
        Assert.InRange(picks.Count(p => p == 2) / (float)picks.Count(p => p == 1), 2.6f, 3.4f);
    }

    [Fact]
    public void ImmortalUnitsIgnoreHurt()
    {
        Play.Knight("spawn MeleeTroop", "frames 1");
        var troop = Engine.Find("MeleeTroop(Clone)").GetComponent<UnitStatsManager>();
        // Hurt returns true on this troop, yet its currentHp stays at 40.
        Assert.True(troop.Hurt(50, Play.Player, troop.transform.position));
        Assert.Equal(40, troop.currentHp);
    }

    [Fact]
    public void DeadUnitDropsItsGoldAndManaThenGoes()
    {
        var (host, troops) = Engaged();
        var troop = troops[0];
        // One call to Hurt tags the troop Dead, swaps its entity for its fragment, and disables
        // its collider, AI, animator and nav agent.
        troop.Hurt(999, Play.Player, troop.transform.position);
        Assert.Equal("Dead", troop.tag);
        Assert.False(troop.orgEntity.activeSelf);
        Assert.True(troop.fragment.activeSelf);
        Assert.False(troop.GetComponent<Collider>().enabled || troop.GetComponent<AIBasic>().enabled || troop.GetComponent<Animator>().enabled
            || troop.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        // Drops are random but bounded: 0 to 3 of each kind, and at least one in total.
        int coins = Engine.Named("GoldCoin(Clone)").Count(), orbs = Engine.Named("ManaOrb(Clone)").Count();
        Assert.InRange(coins, 0, 3);
        Assert.InRange(orbs, 0, 3);
        Assert.True(coins + orbs > 0);
        Play.Run(host, "frames 101");
        // After 101 frames the troop is destroyed, which Unity's bool conversion on Object reports
        // as false.
        Assert.False(troop);
    }

    [Fact]
    public void PlayerDeathOpensTheDeathCanvasForGood()
    {
        var host = Play.Knight();
        Vector3 at = Play.Player.transform.position;
        // After 999 damage the player stays where it fell, the game is paused under the death
        // canvas, and Escape does not unpause it.
        Stats.Hurt(999, null, at);
        Play.Run(host, "frames 20");
        Assert.Equal(at, Play.Player.transform.position);
        Assert.Contains("scene: Lobby (paused)", host.State());
        Assert.Contains("canvas DeathCanvas: DeathTitle=\"You died\"", host.State());
        Assert.Equal("Dead", Play.Player.tag);
        Play.Run(host, "press Escape", "frames 20");
        Assert.Contains("(paused)", host.State());
    }

    [Fact]
    public void StatusIconsFloatSideBySide()
    {
        var (host, troops) = Engaged();
        Attach<BuffBurning>("BuffBurning", troops[0]);
        Attach<BuffPoisoned>("BuffPoisoned", troops[0]);
        Play.Run(host, "frames 2");
        var icons = Engine.Roots().SelectMany(o => o.GetComponentsInChildren<WorldUI>()).Where(w => w.name == "BurningIcon(Clone)" || w.name == "PoisonedIcon(Clone)").ToList();
        // The offsets are sorted so the check does not depend on which icon is found first.
        Assert.Equal(new[] { -16f, 16f }, icons.Select(i => i.anchoredPosOffset.x).OrderBy(x => x));
    }

    [Fact]
    public void BurningAndPoisonHurtPerTickUntilTheyEnd()
    {
        var (host, troops) = Engaged();
        var burning = Attach<BuffBurning>("BuffBurning", troops[0]);
        var poison = Attach<BuffPoisoned>("BuffPoisoned", troops[1]);
        var ai = troops[1].GetComponent<AIBasic>();
        Play.Run(host, "frames 2");
        // While poison is active, it sets moveSpeedMultiplier to 0.8.
        Assert.Equal(0.8f, ai.moveSpeedMultiplier, 3);
        // At 151 frames, burning has taken 6 * 2 = 12 HP (40 to 28) and has ended, while poison
        // has taken 3; by 251 frames poison has taken 5 in all and has ended, and the multiplier
        // is back to 1.
        Play.Run(host, "frames 149");
        Assert.Equal(40 - 6 * 2, troops[0].currentHp);
        Assert.False(burning);
        Assert.Equal(40 - 3, troops[1].currentHp);
        Play.Run(host, "frames 100");
        Assert.False(poison);
        Assert.Equal(40 - 5, troops[1].currentHp);
        Assert.Equal(1, ai.moveSpeedMultiplier, 3);
    }

    [Fact]
    public void PoisonSlowsARangedTroopsFire()
    {
        var host = Play.Knight("spawn ShootTroop", "frames 1");
        var troop = Engine.Find("ShootTroop(Clone)").GetComponent<AITroopRange>();
        Attach<BuffPoisoned>("BuffPoisoned", troop);
        Play.Run(host, "frames 2");
        // Poison scales a ranged troop's shootFrequency to 0.9, and it is back to 1 by 252 frames.
        Assert.Equal(0.9f, troop.shootFrequency, 3);
        Play.Run(host, "frames 250");
        Assert.Equal(1, troop.shootFrequency, 3);
    }

    [Theory]
    [InlineData("BuffFrozen")]
    [InlineData("BuffStunned")]
    public void FrozenAndStunnedTroopsStopUntilTheBuffEnds(string buff)
    {
        var (host, troops) = Engaged();
        var ai = troops[0].GetComponent<AIBasic>();
        // Only the base type is needed, because both buffs are checked through the AI they stop.
        Attach<BuffBasic>(buff, troops[0]);
        Play.Run(host, "frames 2");
        Vector3 at = ai.transform.position;
        // Both buffs disable the AI and animator and stop the nav agent; the troop holds still
        // through 50 frames, and everything is enabled again 60 frames later.
        Assert.False(ai.enabled || ai.animator.enabled);
        Assert.True(ai.navMeshAgent.isStopped);
        Play.Run(host, "frames 50");
        Assert.Equal(at.ToString(), ai.transform.position.ToString());
        Play.Run(host, "frames 60");
        Assert.True(ai.enabled && ai.animator.enabled && ai.navMeshAgent.enabled);
    }

    [Fact]
    public void BuffsEndWhenTheirUnitDies()
    {
        var (host, troops) = Engaged();
        var poison = Attach<BuffPoisoned>("BuffPoisoned", troops[1]);
        Play.Run(host, "frames 2");
        // Killing the poisoned troop removes the poison within 2 frames; the multiplier read
        // afterwards is 0.8.
        troops[1].Hurt(999, Play.Player, troops[1].transform.position);
        Play.Run(host, "frames 2");
        Assert.False(poison);
        Assert.Equal(0.8f, troops[1].GetComponent<AIBasic>().moveSpeedMultiplier, 3);
    }

    [Fact]
    public void KnightsDoubleTheFireRate()
    {
        var host = Play.Knight("hold Mouse1", "frames 60", "press Q", "frames 1", "hold Mouse0", "frames 50");
        // Fifty frames of held fire under the skill leave mana between 200 - 2 * 8 = 184 and 200 -
        // 2 * 7 = 186.
        Assert.InRange(Stats.currrentMana, 200 - 2 * 8, 200 - 2 * 7);
    }

    [Fact]
    public void CoinsAndOrbsFlyToThePlayer()
    {
        var host = Play.Knight();
        // Spending 50 mana first leaves room for the orb. A coin 3 units behind and an orb 3 units
        // to the side both reach the player within 100 frames, adding 5 gold and 10 mana (150 to
        // 160), and are then destroyed.
        Stats.CostMana(50);
        Vector3 at = Play.Player.transform.position;
        Play.Run(host, "spawn GoldCoin " + at.x + " 0.5 " + (at.z - 3), "spawn ManaOrb " + (at.x - 3) + " 0.5 " + at.z, "frames 100");
        Assert.Contains("mana 160/200 gold 5 blue 0", host.State());
        Assert.Null(Engine.Find("GoldCoin(Clone)"));
        Assert.Null(Engine.Find("ManaOrb(Clone)"));
    }

    /// <summary>
    /// The spawned prefab is faced twice, one frame apart, then E is pressed and one frame is run.
    /// </summary>
    static void Take(Host host, string prefab) => Play.Run(host, "spawn " + prefab, "frames 30", "face " + prefab + "(Clone)", "frames 1", "face " + prefab + "(Clone)", "frames 1", "press E", "frames 1");

    [Fact]
    public void PotionsHealAndTalentsRaiseTheMaxima()
    {
        var host = Play.Knight();
        // Thirty-five damage takes all 5 armor and 30 HP, leaving HP at 70, and mana drops to 100;
        // the two potions bring these to 90 and 150, adding 20 HP and 50 mana.
        Stats.Hurt(35, null, Play.Player.transform.position);
        Stats.CostMana(100);
        Take(host, "HpPotion");
        Take(host, "ManaPotion");
        Assert.Contains("HP 90/100 armor 0/5 mana 150/200", host.State());
        Take(host, "HpManaPotion");
        Assert.Contains("HP 100/100 armor 0/5 mana 200/200", host.State());
        Take(host, "TalentMaxHp");
        int armor = Stats.currentArmor;
        Play.Run(host, "spawn TalentMaxArmor", "frames 30", "face TalentMaxArmor(Clone)", "frames 1", "face TalentMaxArmor(Clone)", "frames 1");
        // Armor is read again just before E because it regenerates during the spawn frames; the
        // talent then adds one to both current and max armor, 5 to 6.
        armor = Stats.currentArmor;
        Play.Run(host, "press E", "frames 1");
        Assert.Contains("HP 104/104 armor " + (armor + 1) + "/6", host.State());
        Assert.Null(Engine.Find("TalentMaxArmor(Clone)"));
    }

    [Theory]
    [InlineData("ChestBrown")]
    [InlineData("ChestWhite")]
    [InlineData("ShopChest")]
    public void ChestsOpenAndShootTheirTreasure(string chest)
    {
        var host = Play.Knight("spawn " + chest, "frames 30", "face " + chest + "(Clone)", "frames 1", "face " + chest + "(Clone)", "frames 1");
        var script = Engine.Find(chest + "(Clone)").GetComponent<InteractableChest>();
        // Only the white chest shows an IconChest while it is faced.
        Assert.Equal(chest == "ChestWhite", Engine.Find("IconChest(Clone)") != null);
        if (chest == "ShopChest")
        {
            // The shop chest refuses the first E with no gold; with 20 gold it opens and 5 gold
            // remains, so it cost 15.
            Play.Run(host, "press E", "frames 40");
            Assert.False(script.isOpened);
            Stats.GoldIncome(20);
        }
        Play.Run(host, "press E", "frames 40");
        Assert.True(script.isOpened && !script.enabled);
        Assert.Equal(chest == "ShopChest" ? 5 : 0, Stats.goldCoin);
        // An opened chest's lid sits 100 degrees from identity, its icon is gone, and exactly one
        // root object matches a white-list item or potion name.
        Assert.Equal(100, Quaternion.Angle(Quaternion.identity, script.chestTop.transform.localRotation), 0);
        Assert.Null(Engine.Find("IconChest(Clone)"));
        var loot = Play.Controller.itemListWhite.Concat(Play.Controller.itemListPotion).Select(i => i.name + "(Clone)").ToList();
        Assert.Single(Engine.Roots(), o => loot.Contains(o.name));
    }

    [Fact]
    public void ShopGoodsAreRefusedWhenShortAndSoldWhenNot()
    {
        var host = Play.Scene("Level1", "seed 5", "frames 100");
        // The first table in the shop room that holds a grabbable good is used.
        var table = Engine.Roots().First(o => o.name == "ShopRoom(Clone)").GetComponentsInChildren<ShopTable>()
            .First(t => t.GetComponentInChildren<InteractableItemGrabbing>() != null);
        var good = table.GetComponentInChildren<InteractableItemGrabbing>();
        // From 1.5 below and 2 behind the good, E with 0 gold leaves it ungrabbed; with price + 1
        // gold it is grabbed and exactly 1 gold remains.
        Play.Player.transform.position = good.transform.position + new Vector3(0, -1.5f, -2);
        Play.Run(host, "frames 1", "face " + good.name, "frames 1", "face " + good.name, "frames 1");
        Assert.Contains("price: \"" + good.price + "\"", host.State());
        Play.Run(host, "press E", "frames 1");
        Assert.False(good.isGrabbed);
        Stats.GoldIncome(good.price + 1);
        Play.Run(host, "press E", "frames 1");
        Assert.True(good.isGrabbed);
        Assert.Equal(1, Stats.goldCoin);
    }

    [Fact]
    public void ShopGoodsChargeBlueAndMaxHp()
    {
        var host = Play.Knight("spawn TalentMaxHp", "spawn TalentMaxArmor 0 0.3 3", "frames 1");
        var hpTalent = Engine.Find("TalentMaxHp(Clone)").GetComponent<InteractableGrabbing>();
        var armorTalent = Engine.Find("TalentMaxArmor(Clone)").GetComponent<InteractableGrabbing>();
        // Marked as shop goods, the HP talent at price 5 is refused with only 5 gold; with 60 blue
        // it is bought for 50 blue plus the 5 gold.
        hpTalent.isShopping = armorTalent.isShopping = true;
        hpTalent.price = 5;
        Stats.GoldIncome(5);
        hpTalent.Interact(Play.Player, InteractTypes.E);
        Assert.Equal(100, Stats.maxHp);
        Assert.Equal(5, Stats.goldCoin);
        Stats.BlueIncome(60);
        hpTalent.Interact(Play.Player, InteractTypes.E);
        Assert.Equal(104, Stats.maxHp);
        Assert.Equal(10, Stats.blueCoin);
        Assert.Equal(0, Stats.goldCoin);
        // With 10 blue and no gold left, the armor talent still goes through, taking 10 max HP
        // (104 to 94) and raising max armor to 6.
        armorTalent.Interact(Play.Player, InteractTypes.E);
        Assert.Equal(94, Stats.maxHp);
        Assert.Equal(6, Stats.maxArmor);
    }

    [Fact]
    public void DestructibleTakesHurtShowsItsBarAndBreaks()
    {
        var host = Play.Knight("spawn Barrel", "frames 1");
        var barrel = Engine.Find("Barrel(Clone)").GetComponent<HpManager>();
        var bar = barrel.GetComponent<HpBarManager>().hpBar.GetComponent<HpBarScript>();
        Assert.False(bar.hpBarSolid.activeSelf);
        // A barrel at 30 HP keeps 18 to 22 after a hit of 10, and its single damage number shows
        // the actual loss.
        barrel.Hurt(10, barrel.transform.position);
        Assert.InRange(barrel.hp, 30 - 12, 30 - 8);
        Assert.Equal((30 - barrel.hp).ToString(), Assert.Single(DamageNumbers).text);
        // The bar's solid part shows one frame after a hit; healing 100 caps HP at 30, and 155
        // frames without damage hide the bar again.
        Play.Run(host, "frames 1");
        Assert.True(bar.hpBarSolid.activeSelf);
        barrel.Heal(100, barrel.transform.position);
        Assert.Equal(30, barrel.hp);
        Play.Run(host, "frames 155");
        Assert.False(bar.hpBarSolid.activeSelf);

        // A killing hit tags the barrel Dead, hides its entity, disables its collider and shows
        // its fragment; 101 frames later the object is destroyed.
        barrel.Hurt(100, barrel.transform.position);
        Assert.Equal("Dead", barrel.tag);
        Assert.False(barrel.orgEntity.activeSelf || barrel.GetComponent<Collider>().enabled);
        Assert.True(barrel.fragment.activeSelf);
        Play.Run(host, "frames 101");
        Assert.False(barrel);
    }
}
