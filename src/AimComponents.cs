/*
 * Holds the controller aim UI pieces that ControllerAiming finds on the aim menu's canvas, along
 * with the dead-zone radius.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimComponents : MonoBehaviour
{
    public GameObject AimParent = null;
    public Text Text;
    public ArrowRotation ArrowRotation;
    public Transform DeadzonePoint;

    //Assumption here is the dead zone point transform's local position is radius of the deadzone.
    public float DeadzoneRadius => DeadzonePoint.localPosition.y;
}
