using UnityEngine;

/// <summary>
/// Масштаб камеры в космосе.
/// </summary>
internal static class CameraScale
{
    /// <summary>
    /// Шаг изменения масштаба (половина высоты обзора камеры).
    /// </summary>
    private const float ScaleStep = 1f;

    private const float MinScale = 3f;

    private const float MaxScale = 10f;

    /// <summary>
    /// Идет изменение масштаба: клик по космосу не задает курс.
    /// </summary>
    internal static bool IsZoom;

    /// <summary>
    /// Приблизить (кнопка "+").
    /// </summary>
    internal static void ScalePlus()
    {
        SetScale(MainObjectScript.MainCamera.orthographicSize - ScaleStep);
    }

    /// <summary>
    /// Отдалить (кнопка "-").
    /// </summary>
    internal static void ScaleMinus()
    {
        SetScale(MainObjectScript.MainCamera.orthographicSize + ScaleStep);
    }

    private static void SetScale(float scale)
    {
        MainObjectScript.MainCamera.orthographicSize = Mathf.Clamp(scale, MinScale, MaxScale);
    }
}
