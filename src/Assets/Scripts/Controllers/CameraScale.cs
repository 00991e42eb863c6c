/// <summary>
/// Масштаб камеры в космосе.
/// </summary>
internal static class CameraScale
{
    /// <summary>
    /// Идет изменение масштаба: клик по космосу не задает курс.
    /// </summary>
    internal static bool IsZoom;
}
