// Stand-in for the Quick Outline asset (Outline): a highlight switched by enabled; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
}
