/*
 * Each call spawns orders into random areas, unless isLocked is active. Before stepChange
 * successful calls it uses countOrders per call, and after that newCountOrders. An order joins an
 * existing Order of the same specialization in its area or starts a new one. An area whose orders
 * already total 5 turns the order into a reputation loss instead. Per-area tallies are then shown
 * through the matching OutgoingNumbers and cleared. Awake runs the first batch.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;
using System;
using UnityEngine.EventSystems;

public class CreatingOrders : MonoBehaviour
{
    //Специализации
    [SerializeField]
    private int[] specializations;
    //Начальное количество заказов
    [SerializeField]
    private int countOrders;
    //Количество заказов для создания после смены
    [SerializeField]
    private int newCountOrders;
    //Шаг, с которого идёт смена заказов
    [SerializeField]
    private int stepChange;
    [SerializeField]
    private GameObject order;
    //Создаваемые зоны
    [SerializeField]
    private GameObject[] areas;
    //массив в котором будет лежать количество созданых заказов
    private byte[] countCreatingOrders;
    [SerializeField]
    private OutgoingNumbers[] outgoingNumbers;
    [SerializeField]
    private Reputation reputation;
    [SerializeField]
    private int minusRep;
    [SerializeField]
    private GameObject isLocked;
    //Количество ходов
    private int steps;

    private void Awake()
    {
        // The tally loop below indexes outgoingNumbers and countCreatingOrders by areas.Length, so
        // all three arrays must be the same length.
        countCreatingOrders = new byte[outgoingNumbers.Length];
        CreateOrders();
    }

    //Создание заказов
    public bool CreateOrders()
    {
        if (!isLocked.activeSelf)
        {
            int minusReputationCount = 0;//Уменьшение репутации
            int count; //Количество заказов для создания
            if (steps < stepChange)
            {
                count = countOrders;
            }
            else
            {
                count = newCountOrders;
            }
            for (int i = 0; i < count; i++)
            {
                // Convert.ToByte limits this to 256 areas.
                byte saveIndex = Convert.ToByte(Random.Range(0, areas.Length));
                GameObject area = areas[saveIndex];
                int countMonstrsInRegion = 0;
                for (int j = 0; j < area.transform.childCount; j++)
                {
                    countMonstrsInRegion += area.transform.GetChild(j).GetComponent<Order>().Count;
                }
                // Each area holds at most 5 in total across its orders. With orders of 3 and 2,
                // the sum 5 plus 1 exceeds 5, so the order becomes a penalty.
                if (countMonstrsInRegion + 1 <= 5)
                {
                    int specialization = specializations[Random.Range(0, specializations.Length)];
                    if (area.transform.childCount == 0)
                    {
                        var newOrder = Instantiate(order, Vector2.zero, Quaternion.identity, area.transform);
                        newOrder.GetComponent<Order>().Creating(specialization);
                    }
                    else
                    {
                        // The order joins the first child with the same specialization; if the
                        // last child is reached without a match, a new Order is created.
                        for (int j = 0; j < area.transform.childCount; j++)
                        {
                            Order saveOrder = area.transform.GetChild(j).GetComponent<Order>();
                            if(saveOrder.Specialization == specialization && countMonstrsInRegion <= 5)
                            {
                                saveOrder.CreatingMonstrs(1);
                                break;
                            }
                            else if(j == area.transform.childCount - 1 && countMonstrsInRegion <= 5)
                            {
                                var newOrder = Instantiate(order, Vector2.zero, Quaternion.identity, area.transform);
                                newOrder.GetComponent<Order>().Creating(specialization);
                                break;
                            }
                            else if(countMonstrsInRegion > 5 && j == area.transform.childCount - 1)
                            {
                                count--;
                            }
                        }
                    }
                }
                else
                {
                    // Penalties are summed and applied with one MinusRep call after the loop.
                    minusReputationCount += minusRep;
                }
                // The tally counts every order rolled for the area, including those turned into
                // penalties.
                countCreatingOrders[saveIndex]++;
            }
            if(minusReputationCount != 0)
            {
                reputation.MinusRep(minusReputationCount);
            }
            for (byte i = 0; i < areas.Length; i++)
            {
                outgoingNumbers[i].CreatingNumber(countCreatingOrders[i], false, true);
                countCreatingOrders[i] = 0;
            }
            // steps grows only on unlocked calls; a locked call spawns nothing and returns false.
            steps++;
            return true;
        }
        return false;
    }
}
