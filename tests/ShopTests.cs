/*
 * Drives the vending and slot machines through simulated input. Each test starts a run, sets the
 * player's coins, health or mana directly, and places a machine in front of the player with
 * Machine. It then presses F to use the machine and clicks shop entries by their title text, while
 * Entry finds a button by title and Enabled reads whether it accepts clicks. The tests check coin
 * deductions, which entries are disabled when their price exceeds the player's coins, how stock
 * and upgrade lists shrink after a purchase, that closing gives control back, and that 200 slot
 * rolls land within set ranges.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : Game
{
    // A machine of the GameManager's kind three steps ahead of the player, in the middle of the
    // first room.
    static GameObject Machine(GameObject prefab)
    {
        // The player is put just above the Start object facing along the world axes, so every call
        // begins from the same pose before the machine is placed ahead.
        Player.transform.position = Start.transform.position + Vector3.up * 1.1f;
        Player.transform.rotation = Quaternion.identity;
        GameObject machine = Place(prefab, Vector3.forward * 3f);
        // Two steps pass so that the next key press acts on a machine that has already run its
        // first frames.
        Host.Step(2);
        return machine;
    }

    static ShopButton Entry(string title)
    {
        // First throws if no button carries that title, so a missing entry fails the test right
        // here.
        return All<ShopButton>().First(b => b.title.text == title);
    }

    static bool Enabled(ShopButton button)
    {
        return button.GetComponent<UIButton>().isEnabled;
    }

    [Fact]
    public void UseOnAVendingMachineOpensItsStockToBuyWithCoinsAndCloseGivesTheGameBack()
    {
        StartRun();
        PlayerPocket pocket = Player.GetComponent<PlayerPocket>();
        pocket.coins = 3;
        VendingMachine machine = Machine(Manager.machinePrefab).GetComponent<VendingMachine>();
        machine.myType = VendingMachine.MachineType.Items;
        Host.Press(KeyCode.F);
        Assert.False(InputHandler.inGame);
        // The button count is the stock plus one extra when canReset is set; with 4 resources and
        // canReset true there are 5 buttons.
        Assert.Equal(machine.resources.Count, All<ShopButton>().Length - (machine.canReset ? 1 : 0));
        // The first button whose item is a Resource; its title must be the resource type's name
        // and its price 1.
        ShopButton cheap = All<ShopButton>().First(b => b.item && b.item.GetComponent<Resource>());
        Assert.Equal(cheap.item.GetComponent<Resource>().resourceType.ToString(), cheap.title.text);
        Assert.Equal("1", cheap.costLabel.text);
        // With 3 coins, every entry priced above 3 must be disabled.
        Assert.All(All<ShopButton>().Where(b => b.price > 3), b => Assert.False(Enabled(b)));

        GameObject bought = cheap.item;
        // The item stays inactive while on sale; buying it turns it on, takes it out of stock and
        // takes coins from 3 to 2.
        Assert.False(bought.activeSelf);
        Host.Click(cheap.title.text);
        Assert.Equal(2, pocket.coins);
        Assert.True(bought.activeSelf);
        Assert.DoesNotContain(bought, machine.resources);

        Host.Click("Close");
        // Ten steps give the game time to take input back and lock the cursor.
        Host.Step(10);
        Assert.True(InputHandler.inGame);
        Assert.True(Screen.lockCursor);
        int stock = machine.resources.Count;
        // Pressing F again must leave the stock count unchanged; Escape must then give the game
        // back as Close does.
        Host.Press(KeyCode.F);
        Assert.Equal(stock, machine.resources.Count);
        Host.Press(KeyCode.Escape);
        Host.Step(10);
        Assert.True(InputHandler.inGame);
    }

    [Fact]
    public void WhatAnItemsMachineSellsLandsInFrontOfItWhereThePlayerPicksItUp()
    {
        StartRun();
        // Low health and no mana, so every small reward the machine sells is taken.
        Player.GetComponent<PlayerPocket>().coins = 20;
        Player.GetComponent<PlayerHealth>().hp = 1;
        Player.GetComponent<PlayerMana>().mana = 0;
        VendingMachine machine = Machine(Manager.machinePrefab).GetComponent<VendingMachine>();
        // Turned so that its front, where the bought items land, faces the player.
        machine.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        machine.myType = VendingMachine.MachineType.Items;
        Host.Press(KeyCode.F);
        // Small rewards are the entries whose item is a Resource.
        ShopButton[] small = All<ShopButton>().Where(b => b.item && b.item.GetComponent<Resource>()).ToArray();
        // Each title is clicked once, since several entries may share one resource's title.
        foreach (string title in small.Select(b => b.title.text).Distinct())
        {
            Host.Click(title);
        }
        // Only entries whose purchased flag is set count, since a click may not buy.
        GameObject[] bought = small.Where(b => b.purchased).Select(b => b.item).ToArray();
        Assert.NotEmpty(bought);
        Host.Click("Close");
        Host.Step(60);
        Input.SetKey(KeyCode.W, true);
        // Walking forward with W held, the test waits until every bought object is gone; a
        // destroyed Unity object compares as false, and 60 bounds the wait.
        StepUntil(() => bought.All(b => !b), 60);
        Input.SetKey(KeyCode.W, false);
    }

    [Fact]
    public void ARandomUpgradeMachineSellsOneUntoldUpgradeAtItsPrice()
    {
        StartRun();
        PlayerPocket pocket = Player.GetComponent<PlayerPocket>();
        pocket.coins = 1;
        Weapon pistol = Player.GetComponent<WeaponSwitching>().pistol;
        // With every pistol upgrade already unlocked, the machine has nothing to offer, so no
        // "Random upgrade" entry may appear.
        pistol.upgrades.ForEach(u => u.unlocked = true);
        GameObject spent = Machine(Manager.machinePrefab);
        spent.GetComponent<VendingMachine>().myType = VendingMachine.MachineType.RandomUpgrade;
        Host.Press(KeyCode.F);
        Assert.False(InputHandler.inGame);
        Assert.DoesNotContain(All<ShopButton>(), b => b.title.text == "Random upgrade");
        Host.Press(KeyCode.Escape);
        Host.Step(70);
        Object.Destroy(spent);
        // The first machine is destroyed and the upgrades are locked again, so the second machine
        // has something to sell.
        pistol.upgrades.ForEach(u => u.unlocked = false);

        VendingMachine machine = Machine(Manager.machinePrefab).GetComponent<VendingMachine>();
        machine.myType = VendingMachine.MachineType.RandomUpgrade;
        Host.Press(KeyCode.F);
        // The upgrade the machine will sell is read once the shop is open.
        Weapon.WeaponUpgrade sold = machine.secretUpgrade;
        // It costs 1, so the player's single coin buys it, leaving 0.
        Assert.Equal("1", Entry("Random upgrade").costLabel.text);
        Host.Click("Random upgrade");
        Assert.Equal(0, pocket.coins);
        Assert.True(sold.unlocked);
    }

    [Fact]
    public void AnUpgradeMachineSellsItsGunUpgradesAtTheirTierPriceAndRefusesTheTooDear()
    {
        StartRun();
        PlayerPocket pocket = Player.GetComponent<PlayerPocket>();
        pocket.coins = 7;
        // Two five-coin upgrades and one eight-coin upgrade of the pistol are left to sell.
        Weapon pistol = Player.GetComponent<WeaponSwitching>().pistol;
        // Two 5-coin upgrades and one 8-coin upgrade are kept; every other pistol upgrade is
        // acquired, so only these three remain for sale.
        Weapon.WeaponUpgrade[] left = pistol.upgrades.Where(u => u.cost == 5).Take(2).Concat(pistol.upgrades.Where(u => u.cost == 8).Take(1)).ToArray();
        foreach (Weapon.WeaponUpgrade upgrade in pistol.upgrades.Except(left))
        {
            upgrade.Aquire();
        }
        VendingMachine machine = Machine(Manager.machinePrefab).GetComponent<VendingMachine>();
        Assert.Equal(VendingMachine.MachineType.Upgrades, machine.myType);
        // Allowing two series means one purchase brings the count down to 1.
        machine.upgradesSeriesAvailable = 2;
        Host.Press(KeyCode.F);
        Assert.Equal(left.OrderBy(u => u.upgradeName), machine.upgrades.OrderBy(u => u.upgradeName));
        foreach (Weapon.WeaponUpgrade offer in left)
        {
            ShopButton button = Entry("Pistol: " + offer.upgradeName);
            Assert.Equal(offer.cost.ToString(), button.costLabel.text);
            // With 7 coins both 5-coin entries are enabled and the 8-coin entry is not.
            Assert.Equal(offer.cost <= 7, Enabled(button));
        }
        // Clicking the disabled 8-coin entry must buy nothing and leave 7 coins.
        Host.Click("Pistol: " + left[2].upgradeName);
        Assert.False(left[2].unlocked);
        Assert.Equal(7, pocket.coins);
        // The 5-coin upgrade is bought: 7 - 5 = 2 coins.
        Host.Click("Pistol: " + left[0].upgradeName);
        Assert.True(left[0].unlocked);
        Assert.Equal(2, pocket.coins);
        Assert.Equal(1, machine.upgradesSeriesAvailable);
        Assert.Equal(new[] { left[1], left[2] }.OrderBy(u => u.upgradeName), machine.upgrades.OrderBy(u => u.upgradeName));
        // The other 5-coin upgrade now costs more than the 2 coins left, so its entry is disabled.
        Assert.False(Enabled(Entry("Pistol: " + left[1].upgradeName)));
    }

    [Fact]
    public void TheSlotMachineTakesACoinOrAHeartAndPaysAsItsOddsSay()
    {
        StartRun();
        PlayerPocket pocket = Player.GetComponent<PlayerPocket>();
        PlayerHealth health = Player.GetComponent<PlayerHealth>();
        SlotMachine slot = Machine(Manager.slotMachinePrefab).GetComponent<SlotMachine>();
        pocket.coins = 1;
        // The first roll takes the single coin.
        Host.Press(KeyCode.F);
        Assert.True(slot.rolling);
        Assert.Equal(0, pocket.coins);
        StepUntil(() => !slot.rolling, 240);
        // With no coins left, the second roll takes health instead, leaving 9.
        Host.Press(KeyCode.F);
        Assert.True(slot.rolling);
        Assert.Equal(9, health.hp);
        StepUntil(() => !slot.rolling, 240);

        // Many quick rolls: mostly nothing, sometimes coins or a pickup.
        slot.rollTime = 0.05f;
        slot.moves = 1000;
        int losses = 0, coins = 0, pickups = 0;
        for (int i = 0; i < 200; i++)
        {
            // The previous roll must finish before counts are taken and the next roll starts.
            StepUntil(() => !slot.rolling, 30);
            int before = All<Collectable>().Length;
            int coinsBefore = All<Resource>().Count(r => r.resourceType == Resource.Type.Coin);
            slot.Roll();
            StepUntil(() => !slot.rolling, 30);
            int newCoins = All<Resource>().Count(r => r.resourceType == Resource.Type.Coin) - coinsBefore;
            int made = All<Collectable>().Length - before;
            // No new collectable is a loss; two or more new coins is a coin payout, where every
            // new collectable must be a coin; otherwise exactly one pickup must appear.
            if (made == 0)
            {
                losses++;
            }
            else if (newCoins >= 2)
            {
                coins++;
                Assert.Equal(newCoins, made);
            }
            else
            {
                pickups++;
                Assert.Equal(1, made);
            }
        }
        // Of 200 rolls, losses must be between 60% and 90%.
        Assert.InRange(losses, 120, 180);
        Assert.InRange(coins, 8, 45);
        Assert.InRange(pickups, 8, 45);
    }
}
