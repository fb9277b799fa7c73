/*
 * Holds a cost set through LoadCost, which is zero until it is loaded.
 */
using UnityEngine;

public class TemplateResultCost : MonoBehaviour
{
    private float _cost;

    public float Cost => _cost;

    public void LoadCost(float cost)
    {
        _cost = cost;
    }
}
