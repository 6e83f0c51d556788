using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the graph of the game: one point per value, at (index * xStep, value * yStep).
/// </summary>
public class Graph : MonoBehaviour
{
    [SerializeField]
    private GameObject point;
    [SerializeField]
    private float xStep;
    [SerializeField]
    private float yStep;
    [SerializeField]
    private KillAllChildren killScript;

    public void ShowGraph(List<int> points)
    {
        //Старые точки удаляются
        killScript.KillEmAll();
        for (int i = 0; i < points.Count; i++)
        {
            var newPoint = Instantiate(point, transform);
            newPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * xStep, points[i] * yStep);
        }
    }
}
