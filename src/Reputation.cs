using TMPro;
using UnityEngine;

/// <summary>
/// Holds the team's reputation and shows it in its text.
/// </summary>
public class Reputation : MonoBehaviour
{
    [SerializeField]
    private int reputation;

    private void Awake()
    {
        ShowReputation();
    }

    //Уменьшение репутации
    public void MinusRep(int minus)
    {
        reputation -= minus;
        ShowReputation();
    }

    public int GetReputation()
    {
        return reputation;
    }

    private void ShowReputation()
    {
        GetComponent<TextMeshProUGUI>().text = reputation.ToString();
    }
}
