using UnityEngine;

/// <summary>
/// Дюза корабля: видна, пока корабль летит (включает ShipLogic).
/// </summary>
internal class Thruster : MonoBehaviour
{
}
