/*
 * Plays the game through typed commands and reads the resulting scene objects back to check
 * dealing, swapping, dragging cards between the hand and the regions, steps with their orders,
 * money, stress, reputation, the end of the game and saved volumes. xUnit builds a new instance
 * for each test, and its constructor reseeds Unity's random generator and restarts the scene, so
 * every test sees the same deals. Helpers turn slash-separated object paths into components and
 * parse numbers from on-screen texts. Set writes private fields of Step by reflection to force low
 * money or a one-step win.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// Drives the scene that host/ builds through the start program's typed commands. One class, so the
// tests run one after another on the one engine.
public class GameTests
{
    public GameTests()
    {
        // Seeding before Start fixes the first deals and orders of every test; Hire's later
        // restarts are not reseeded, so they deal differently.
        Random.InitState(1);
        Program.Start();
    }

    private static string Run(string command)
    {
        return Program.Run(command);
    }

    private static T Find<T>(string path)
    {
        return Program.Find(path).GetComponent<T>();
    }

    private static string Text(string path)
    {
        return Find<TextMeshProUGUI>(path).text;
    }

    private static int Money()
    {
        return int.Parse(Text("StepButton/Money"));
    }

    private static T[] Children<T>(string path)
    {
        // Transform enumerates its direct children in sibling order, so a child at index i matches
        // the path segment "/i" used in the commands.
        return Program.Find(path).transform.Cast<Transform>().Select(child => child.GetComponent<T>()).ToArray();
    }

    private static int Monsters(int area)
    {
        // An area's monster total is the sum of Count over its Order children, not the number
        // shown on the area's text.
        return Children<Order>("Area" + area).Sum(order => order.Count);
    }

    private static void Set(object target, string field, object value)
    {
        // Only a non-public instance field declared on the object's runtime type is found; an
        // unknown name leaves GetField returning null.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Deals and picks a card, in a new game until an area has an order of its class; the card
    // stays in the hand.
    private static CardStat Hire(out int region)
    {
        for (int game = 0; ; game++)
        {
            Run("click DeckButton");
            Run("click CardSelect/0");
            CardStat card = Find<CardStat>("Cards/0");
            // FirstOrDefault gives 0 when none of areas 1 to 3 holds an order of the card's class,
            // which the check below treats as no match.
            region = Enumerable.Range(1, 3).FirstOrDefault(area => Children<Order>("Area" + area).Any(order => order.Specialization == card.Specialization));
            if (region != 0)
            {
                return card;
            }
            Assert.True(game < 50, "no area has an order of a dealt card's class");
            // The loop only ends by returning a card or by failing the assertion after 50 games.
            Program.Start();
        }
    }

    // Monsters that the cards took from an area in the last step: before it, plus the new ones.
    private static int Taken(int area, int before)
    {
        // The area's text holds the number that arrived this step, so before 3, 2 arrived and 4
        // now present gives 3 + 2 - 4 = 1 taken.
        return before + int.Parse(Text("Area" + area)) - Monsters(area);
    }

    private static void AssertNewGame()
    {
        // A fresh game has two arrivals in total across the three areas, all of them still present
        // as monsters.
        Assert.Equal(2, Enumerable.Range(1, 3).Sum(area => int.Parse(Text("Area" + area))));
        Assert.Equal(2, Enumerable.Range(1, 3).Sum(Monsters));
        Assert.Equal("10", Text("Reputation"));
        Assert.Equal(100, Money());
        Assert.False(Program.Find("GameOver").activeSelf);
    }

    [Fact]
    public void StartShowsTheFirstOrdersReputationAndMoney()
    {
        Assert.Contains("Order(Clone)", Program.Show());
        AssertNewGame();
    }

    [Fact]
    public void DeckDealsThreeCardsOncePerStep()
    {
        Run("click DeckButton");
        CardStat[] dealt = Children<CardStat>("CardSelect");
        Assert.Equal(3, dealt.Length);
        // Salary is ten per level, so a level 2 card costs 20.
        Assert.All(dealt, card => Assert.Equal(10 * card.Level, card.Solary));
        Assert.All(dealt, card => Assert.InRange(card.Specialization, 1, 3));
        Assert.Equal("Поменять (2)", Text("ChangeButton/Text"));
        Assert.True(Program.Find("ChangeButton").activeSelf && Program.Find("Blocker").activeSelf);
        // A second deck click while the panel is open leaves the same three cards.
        Run("click DeckButton");
        Assert.Equal(dealt, Children<CardStat>("CardSelect"));
        Run("click CardSelect/0");
        // After a pick the deck does not open again in the same step.
        Run("click DeckButton");
        Assert.False(Program.Find("CardSelect").activeSelf);
    }

    [Fact]
    public void ChangeButtonDealsAgainWhileSwapsAreLeft()
    {
        Run("click DeckButton");
        CardStat[] dealt = Children<CardStat>("CardSelect");
        Run("click ChangeButton");
        Assert.Equal("Поменять (1)", Text("ChangeButton/Text"));
        CardStat[] swapped = Children<CardStat>("CardSelect");
        Assert.Equal(3, swapped.Length);
        // Each swap deals three new card objects, none of them carried over from the previous
        // hand.
        Assert.Empty(swapped.Intersect(dealt));
        Run("click ChangeButton");
        dealt = Children<CardStat>("CardSelect");
        // With no swaps left the button changes nothing and the counter stays at 0.
        Run("click ChangeButton");
        Assert.Equal(dealt, Children<CardStat>("CardSelect"));
        Assert.Equal("Поменять (0)", Text("ChangeButton/Text"));
    }

    [Fact]
    public void PickedCardGoesToTheHandAndThePanelCloses()
    {
        Run("click DeckButton");
        CardStat picked = Find<CardStat>("CardSelect/1");
        Run("click CardSelect/1");
        Assert.Equal(new[] { picked }, Children<CardStat>("Cards"));
        Assert.Empty(Children<CardStat>("CardSelect"));
        Assert.All(new[] { "CardSelect", "ChangeButton", "Blocker" }, path => Assert.False(Program.Find(path).activeSelf));
    }

    [Fact]
    public void CardsMoveBetweenTheHandAndTheRegions()
    {
        Run("click DeckButton");
        Run("click CardSelect/0");
        GameObject card = Program.Find("Cards/0");
        Run("enter Cards/0");
        Assert.Equal(1.8f, card.transform.localScale.x);
        Run("exit Cards/0");
        Assert.Equal(1f, card.transform.localScale.x);
        // A card off the hand's centre goes back to its place, and a region centres it.
        card.transform.localPosition = new Vector3(50, 0, 0);
        // Dropping onto "-" reaches no slot, so the card returns to its old place in the hand.
        Run("drag Cards/0 -");
        Assert.Same(card, Program.Find("Cards/0"));
        Assert.Equal(new Vector3(50, 0, 0), card.transform.localPosition);
        Run("drag Cards/0 Region1");
        Assert.Same(card, Program.Find("Region1/0"));
        Assert.Equal(Vector3.zero, card.transform.localPosition);
        Assert.Equal("Region1", Find<Image>("Region1/0/Region").sprite.name);
        Run("drag Region1/0 Cards");
        Assert.Same(card, Program.Find("Cards/0"));
        Run("drag Cards/0 Region1");
        Run("drag Region1/0 Region2");
        Assert.Same(card, Program.Find("Region2/0"));
        // A card moved from one region to another is dimmed to alpha 100/255 and locked.
        Assert.Equal(100 / 255f, card.GetComponent<Image>().color.a);
        Run("drag Region2/0 Region3");
        // The locked card cannot be dragged again, so it stays in Region2 until the next step.
        Assert.Same(card, Program.Find("Region2/0"));
    }

    [Fact]
    public void HandsAreNeverThreeOfAKindAndAStrongCardComesAfterTwoWeakHands()
    {
        int weakHands = 0;
        // Each deal is checked as three hands: the first deal and two swaps; the third
        // ChangeButton click has no swaps left.
        for (int deal = 0; deal < 60; deal++)
        {
            Run("click DeckButton");
            for (int hand = 0; hand < 3; hand++)
            {
                CardStat[] cards = Children<CardStat>("CardSelect");
                Assert.NotEqual(1, cards.Select(card => card.Specialization).Distinct().Count());
                // weakHands counts hands in a row, across deals, that lack any card of level 2 or
                // more; it must never reach 3.
                weakHands = cards.Any(card => card.Level >= 2) ? 0 : weakHands + 1;
                Assert.InRange(weakHands, 0, 2);
                Run("click ChangeButton");
            }
            Run("click CardSelect/0");
            // Picking and stepping are needed before the deck deals again.
            Run("click StepButton");
        }
    }

    [Fact]
    public void StepsBringOrdersThatAddUpAndAFullRegionCostsReputation()
    {
        foreach (int count in new[] { 2, 2, 2, 2, 3, 3, 3 })
        {
            int[] before = Enumerable.Range(1, 3).Select(Monsters).ToArray();
            int reputation = int.Parse(Text("Reputation"));
            Run("click StepButton");
            int[] came = Enumerable.Range(1, 3).Select(area => int.Parse(Text("Area" + area))).ToArray();
            Assert.Equal(count, came.Sum());
            // Arrivals that did not become monsters were refused: area at 4 with 2 arriving and 5
            // after gives 2 - 5 + 4 = 1 refused, costing one reputation.
            int refused = Enumerable.Range(1, 3).Sum(area => came[area - 1] - Monsters(area) + before[area - 1]);
            Assert.Equal(reputation - refused, int.Parse(Text("Reputation")));
            // No card is placed, so nothing leaves the areas and each area's total is held at most
            // 5.
            Assert.All(Enumerable.Range(1, 3), area => Assert.InRange(Monsters(area), 0, 5));
            Assert.All(Enumerable.Range(1, 3), area => Assert.Equal(Children<Order>("Area" + area).Length, Children<Order>("Area" + area).Select(order => order.Specialization).Distinct().Count()));
        }
        Assert.Contains(Enumerable.Range(1, 3).SelectMany(area => Children<Order>("Area" + area)), order => order.Specialization == 3);
    }

    [Fact]
    public void ExecutedOrderLowersItsCountAndGoesAtZero()
    {
        Order order = Enumerable.Range(1, 3).SelectMany(area => Children<Order>("Area" + area)).First();
        // Adding monsters first gives the order more than one, so a single execution leaves it
        // alive.
        order.CreatingMonstrs(2);
        int count = order.Count;
        order.ExecutionOfOrders(1);
        Assert.Equal(count - 1, order.Count);
        order.ExecutionOfOrders(count - 1);
        // Destruction lands at the end of the frame; after it Unity's bool conversion of the order
        // is false.
        Engine.EndFrame();
        Assert.False(order);
    }

    [Fact]
    public void CardInARegionWorksOnItsOrderAndRestsInTheHand()
    {
        CardStat card = Hire(out int region);
        Run("drag Cards/0 Region" + region);
        int before = Monsters(region);
        Run("click StepButton");
        int taken = Taken(region, before);
        // A card takes at most its level in monsters; with level 2, 2 taken and salary 20, money
        // is 100 + 20 - 20 = 100.
        Assert.InRange(taken, 1, card.Level);
        Assert.Equal(100 + 10 * taken - card.Solary, Money());
        Assert.Equal(4, card.GetStress());
        Run("drag Region" + region + "/0 Cards");
        Run("click StepButton");
        // Back in the hand, stress stays at 4 for the first step and reaches 5 only on the second.
        Assert.Equal(4, card.GetStress());
        Run("click StepButton");
        Assert.Equal(5, card.GetStress());
    }

    [Fact]
    public void CardThatBurnsOutLeavesUnpaid()
    {
        CardStat card = Hire(out int region);
        Run("drag Cards/0 Region" + region);
        // Stressing the card before the step makes it burn out during that step, so its work
        // counts but no salary is paid.
        card.StressOut(4);
        int before = Monsters(region);
        Run("click StepButton");
        Assert.False(card);
        Assert.Equal(100 + 10 * Taken(region, before), Money());
    }

    [Fact]
    public void CardMovedToAnotherRegionWaitsOneStep()
    {
        CardStat card = Hire(out int region);
        // region % 3 + 1 gives a different area in 1 to 3, e.g. 3 becomes 1.
        int other = region % 3 + 1;
        Run("drag Cards/0 Region" + other);
        Run("drag Region" + other + "/0 Region" + region);
        DragNDrop drag = card.GetComponent<DragNDrop>();
        Assert.False(drag.GetDragableStatus());
        Run("click StepButton");
        Assert.True(drag.GetDragableStatus());
        Assert.Equal(Color.white, card.GetComponent<Image>().color);
        // The locked step takes no monsters and leaves stress unchanged, yet the salary is still
        // paid.
        Assert.Equal(5, card.GetStress());
        Assert.Equal(100 - card.Solary, Money());
        Run("click StepButton");
        Assert.Equal(4, card.GetStress());
    }

    [Fact]
    public void CardLeavesWhenTheMoneyDoesNotCoverItsSalary()
    {
        Run("click DeckButton");
        Run("click CardSelect/0");
        CardStat card = Find<CardStat>("Cards/0");
        // One short of the salary means the card is dropped and the money stays untouched.
        Set(Find<Step>("StepButton"), "money", card.Solary - 1);
        Run("click StepButton");
        Assert.False(card);
        Assert.Equal(card.Solary - 1, Money());
    }

    [Fact]
    public void NoStepWhileCardsAreBeingChosen()
    {
        string shown = Run("click DeckButton");
        // While cards are being chosen a step click changes nothing in the shown scene.
        Assert.Equal(shown, Run("click StepButton"));
    }

    [Fact]
    public void LostReputationEndsTheGame()
    {
        string shown = "";
        int steps = 0;
        // With no cards placed, refused arrivals keep lowering reputation until GameOver shows,
        // within 20 steps.
        for (; steps < 20 && !Program.Find("GameOver").activeSelf; steps++)
        {
            shown = Run("click StepButton");
        }
        Assert.Contains("GameOver \"Поражение\" [Loss] sound lose\n", shown);
        // The graph gets one point per step played.
        Assert.Equal(steps, Program.Find("GameOver/Graph").transform.childCount);
    }

    [Fact]
    public void LastStepWinsTheGame()
    {
        Set(Find<Step>("StepButton"), "stepsToWin", 1);
        Assert.Contains("GameOver \"Победа\" [Win] sound win\n", Run("click StepButton"));
    }

    [Fact]
    public void RestartLoadsANewScene()
    {
        Set(Find<Step>("StepButton"), "stepsToWin", 1);
        Run("click StepButton");
        GameObject old = Program.Find("Cards");
        Run("click GameOver/Restart");
        // Restart loads a new scene, so objects of the old one are destroyed.
        Assert.False(old);
        AssertNewGame();
    }

    [Fact]
    public void VolumesGoToTheMixerAndComeBackAtTheNextStart()
    {
        // Removing the saved preferences makes Start fall back to 0 for every volume.
        File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Program.Start();
        Assert.EndsWith("mixer MasterVolume 0 MusicVolume 0 SFXVolume 0\n", Program.Show());
        // Moving a slider writes both the preference and the mixer parameter, and the next Start
        // reads the preference back.
        Run("slide Settings/Music -20");
        Assert.Equal(-20, PlayerPrefs.GetFloat("musicVolume"));
        Program.Start();
        Assert.Equal(-20, Find<Slider>("Settings/Music").value);
        Assert.EndsWith("mixer MasterVolume 0 MusicVolume -20 SFXVolume 0\n", Program.Show());
    }

    [Fact]
    public void CardBecomesAnOpponentAndJoins()
    {
        CardSlot hand = Find<CardSlot>("Cards");
        Assert.True(hand.HandEmpty());
        Run("click DeckButton");
        Run("click CardSelect/0");
        Assert.False(hand.HandEmpty());
        CardStat card = Find<CardStat>("Cards/0");
        card.CreateOpponent();
        Assert.True(card.Opponent);
        // An opponent becomes class 4, level 3 with salary 30, whatever was dealt.
        Assert.Equal((4, 3, 30), (card.Specialization, card.Level, card.Solary));
        Assert.Equal("Opponent", Find<Image>("Cards/0/Image").sprite.name);
        Assert.Equal(new Vector2(600, 800), Find<RectTransform>("Cards/0/Image").sizeDelta);
        Run("drag Cards/0 Region1");
        // An opponent dropped on a region stays in the hand until Join clears the flag.
        Assert.Same(card.gameObject, Program.Find("Cards/0"));
        card.Join();
        Assert.False(card.Opponent);
    }
}
