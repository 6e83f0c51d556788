using TMPro;
using UnityEngine;

/// <summary>
/// Shows the number that flies out of a card (its stress or recovery) or of an area (its new
/// orders).
/// </summary>
public class OutgoingNumbers : MonoBehaviour
{
    public void CreatingNumber(int number, bool stress, bool plus)
    {
        TextMeshProUGUI numberText = GetComponent<TextMeshProUGUI>();
        numberText.text = (plus ? "+" : "-") + number.ToString();
        //Стресс карты красный, новые заказы зоны жёлтые
        numberText.color = stress ? Color.red : Color.yellow;
    }
}
