// Replacement of the navigation library's GridPosition: records which grid (the object tagged
// "DynamicAIGrid") its object moves on.
using UnityEngine;

public class GridPosition : MonoBehaviour
{
    public Transform Grid;
}
