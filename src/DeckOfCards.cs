/*
 * Lets the card selector open once per step: NewCards activates it only after NewStep has been
 * called, and the first step is allowed from Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeckOfCards : MonoBehaviour
{
    [SerializeField]
    private GameObject cardSelect;//Выбор карт
    private Lock[] regionLocks;
    private bool newStep;

    private void Start()
    {
        newStep = true;
    }

    public void NewCards()
    {
        if (newStep)
        {
            cardSelect.SetActive(true);
            newStep = false;
        }
    }

    public void NewStep()
    {
        newStep = true;
    }
}
