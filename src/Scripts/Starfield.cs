using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Звездный фон космоса с туманностью текущей системы.
/// </summary>
internal class Starfield : MonoBehaviour
{
    /// <summary>
    /// Туманности по номеру NebulaType звездной системы.
    /// </summary>
    [SerializeField]
    private List<GameObject> _nebulaList = new List<GameObject>();

    internal void ChangeNebula(int nebulaType)
    {
        for (int i = 0; i < _nebulaList.Count; i++)
        {
            if (_nebulaList[i] != null)
            {
                _nebulaList[i].SetActive(i == nebulaType);
            }
        }
    }
}
