using UnityEngine;

/// <summary>
/// Destroys every child of its own object, such as the cards left in the selection panel.
/// </summary>
public class KillAllChildren : MonoBehaviour
{
    public void KillEmAll()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
