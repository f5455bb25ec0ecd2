/*
 * Three public flags; Bird reads ishide to skip hidden players.
 */
using UnityEngine;

public class AntConditions : MonoBehaviour
{
    public bool ispoisen;
    public bool ishide;
    public bool candye;
}
