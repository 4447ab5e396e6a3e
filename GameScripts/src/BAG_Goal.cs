using UnityEngine;

/// <summary>
/// A goal of the shift; breaking it fails the shift.
/// </summary>
public class BAG_Goal : MonoBehaviour
{
}
