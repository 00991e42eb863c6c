using UnityEngine;

/// <summary>
/// Основа всех окон интерфейса.
/// </summary>
internal class BaseUIViewLogic : MonoBehaviour
{
    /// <summary>
    /// Окну нужно перерисовать данные.
    /// </summary>
    internal bool NeedUpdate;

    internal bool activeSelf => gameObject.activeInHierarchy;

    internal virtual void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
