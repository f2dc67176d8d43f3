/*
 * Empty MonoBehaviour that declares no fields or methods.
 */
using UnityEngine;

public class QuitDeactivator : MonoBehaviour
{
}
