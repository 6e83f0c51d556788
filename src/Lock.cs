using UnityEngine;

/// <summary>
/// A region's lock; DeckOfCards holds them.
/// </summary>
public class Lock : MonoBehaviour
{
}
