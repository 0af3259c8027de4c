// Replacement of the EnergyBar asset (a bar that shows a value between its min and max): it holds
// the value that the game sets; nothing is drawn.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent;
}
