using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Makes a step: new orders come, the cards in the regions work on them, every card takes its
/// stress and its salary, and the game ends by reputation or by the number of steps.
/// </summary>
public class Step : MonoBehaviour
{
    [SerializeField]
    private CreatingOrders creatingOrders;
    [SerializeField]
    private DeckOfCards deckOfCards;
    [SerializeField]
    private CardSlot hand;
    [SerializeField]
    private OrderSlot[] regions;
    //Зоны с заказами регионов
    [SerializeField]
    private GameObject[] areas;
    [SerializeField]
    private Reputation reputation;
    [SerializeField]
    private GameOver gameOver;
    [SerializeField]
    private int money;
    //Оплата за каждого выполненного "монстра"
    [SerializeField]
    private int reward;
    [SerializeField]
    private TextMeshProUGUI moneyText;
    //Количество ходов для победы
    [SerializeField]
    private int stepsToWin;
    private int steps;
    //Репутация после каждого хода
    private List<int> graphPoints = new List<int>();

    private void Start()
    {
        moneyText.text = money.ToString();
    }

    public void NextStep()
    {
        // No step while cards are being chosen.
        if (!creatingOrders.CreateOrders())
        {
            return;
        }
        // The cards are collected first, since burnt out and unpaid ones leave their slots.
        List<CardStat> cards = new List<CardStat>();
        List<Transform> slots = new List<Transform> { hand.transform };
        foreach (OrderSlot region in regions)
        {
            slots.Add(region.transform);
        }
        foreach (Transform slot in slots)
        {
            foreach (Transform card in slot)
            {
                cards.Add(card.GetComponent<CardStat>());
            }
        }
        foreach (CardStat card in cards)
        {
            DragNDrop drag = card.GetComponent<DragNDrop>();
            OrderSlot region = card.transform.parent.GetComponent<OrderSlot>();
            byte stress = 0;
            if (region != null && !drag.GetDragableStatus())
            {
                //Карта, перемещённая в этом ходу, не работает
                drag.CardMove();
            }
            else if (region != null)
            {
                foreach (Transform child in areas[region.GetRegion() - 1].transform)
                {
                    Order order = child.GetComponent<Order>();
                    if (order.Specialization == card.Specialization && order.Count > 0)
                    {
                        money += reward * Math.Min(card.Level, order.Count);
                        order.ExecutionOfOrders(card.Level);
                        stress = 1;
                        break;
                    }
                }
            }
            // A card that burns out gets no salary; an unpaid one leaves.
            if (card.StressOut(stress))
            {
                bool paid = money >= card.Solary;
                if (paid)
                {
                    money -= card.Solary;
                }
                card.GetSolary(paid);
            }
        }
        moneyText.text = money.ToString();
        deckOfCards.NewStep();
        graphPoints.Add(reputation.GetReputation());
        steps++;
        if (reputation.GetReputation() <= 0)
        {
            gameOver.gameObject.SetActive(true);
            gameOver.GameOvering(false);
        }
        else if (steps >= stepsToWin)
        {
            gameOver.gameObject.SetActive(true);
            gameOver.GameOvering(true);
        }
    }

    public List<int> GetGraphPoints()
    {
        return graphPoints;
    }
}
