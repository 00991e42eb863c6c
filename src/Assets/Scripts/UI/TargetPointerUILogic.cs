/*
 * Keeps a screen-space marker pointing at Target each frame. LateUpdate projects the target
 * through the camera taken from TargetPointersController and picks a sprite from PointerType and
 * from whether the target is inside the screen margin, in front of the camera or behind it. It
 * then clamps the marker to the screen edges, turns it toward the projected point and shrinks it
 * with distance. CheckVisibilityState hides the object while Target is null and shows it again
 * once a target is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetPointerUILogic : MonoBehaviour
{
    [SerializeField]
    internal Transform Target;
    [SerializeField]
    private RectTransform _marker;

    [SerializeField]
    private Sprite _arrowSprite;
    [SerializeField]
    private Sprite _upDownSprite; //указывает на цель выше или ниже игрока
    [SerializeField]
    private Sprite _targetSprite;
    [SerializeField]
    private Sprite _stationArrowSprite;
    [SerializeField]
    private Sprite _stationVisibleSprite;
    [SerializeField]
    private Sprite _lootArrowSprite;
    [SerializeField]
    private Sprite _lootVisibleSprite;
    /// <summary>
    /// Applied to the marker image through StandingColor.
    /// </summary>
    Color _stangingColor = Color.white;

    internal PointerType Type;
    internal bool IsCurrentTargetPointer = false;

    private Image _currentImage;

    private Camera _camera;

    /// <summary>
    /// Setting stores the colour and paints the marker at once if its Image has been cached.
    /// </summary>
    internal Color StandingColor
    {
        get
        {
            return _stangingColor;
        }
        set
        {
            _stangingColor = value;
            if (_currentImage != null)
            {
                _currentImage.color = _stangingColor;
            }
        }
    }

    /// <summary>
    /// Limits for the marker width, which shrinks with distance between these values.
    /// </summary>
    public float minSize = 25f;
    public float maxSize = 50f;

    internal Color StartAnimationColor = new Color(1f, 0f, 0f, 1f);
    internal Color TopAnimationColor = new Color(1f, 100f / 255f, 0f, 1f);

    Vector3 newPos;
    float upDown;
    const float ANIMATION_COLOR_SPEED = 0.001f;

    private void OnEnable()
    {
        if (!_marker)
        {
            Debug.Log("_marker is not set.");
            enabled = false;
            return;
        }

        _currentImage = _marker.GetComponent<Image>();

        if (!_currentImage)
        {
            Debug.Log("_markerImage is not set.");
            enabled = false;
            return;
        }
    }

    private void Awake()
    {
        // The static camera must already have been set by TargetPointersController's OnEnable when
        // this pointer is created.
        _camera = TargetPointersController.Camera;
    }

    /// <summary>
    /// A point counts as behind when the dot product of the camera's forward vector and the vector
    /// to the point is negative, that is, more than 90 degrees off the view direction.
    /// </summary>
    private bool Behind(Vector3 point)
    {
        bool behind = false;
        Vector3 fwd = _camera.transform.TransformDirection(Vector3.forward);
        Vector3 toPoint = point - _camera.transform.position;

        if (Vector3.Dot(fwd, toPoint) < 0)
        {
            behind = true;
        }

        return behind;
    }

    internal void CheckVisibilityState()
    {
        // The object is only toggled when its active state does not match whether Target is set.
        if (Target == null && gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        else if (Target != null && !gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    private void LateUpdate()
    {
        if (Target != null)
        {
            Vector3 screenPos = _camera.WorldToScreenPoint(Target.position);
            // The region counted as on screen spans x from 75 to Screen.width - 25 over the full
            // height.
            var screenRect = new Rect(75, 0, Screen.width - 100, Screen.height);

            newPos = screenPos;
            upDown = 1f;

            // In front of the camera, a target inside the region gets its "visible" sprite at its
            // projected point, and one outside gets the arrow sprite and is clamped to the edge
            // below.
            if (!Behind(Target.position))
            {
                if (screenRect.Contains(screenPos))
                {
                    switch (Type)
                    {
                        case PointerType.Station:
                            _currentImage.sprite = _stationVisibleSprite;
                            break;
                        case PointerType.Wreck:
                        case PointerType.EmptyWreck:
                        case PointerType.Container:
                        case PointerType.EmptyContainer:
                        case PointerType.Asteroid:
                        case PointerType.EmptyAsteroid:
                            _currentImage.sprite = _lootVisibleSprite;
                            break;
                        case PointerType.Ship:
                        default:
                            _currentImage.sprite = _targetSprite;
                            break;
                    }
                }
                else
                {
                    switch (Type)
                    {
                        case PointerType.Station:
                            _currentImage.sprite = _stationArrowSprite;
                            break;
                        case PointerType.Wreck:
                        case PointerType.EmptyWreck:
                        case PointerType.Container:
                        case PointerType.EmptyContainer:
                        case PointerType.Asteroid:
                        case PointerType.EmptyAsteroid:
                            _currentImage.sprite = _lootArrowSprite;
                            break;
                        case PointerType.Ship:
                        default:
                            _currentImage.sprite = _arrowSprite;
                            break;
                    }
                }
            }
            else
            {
                // Behind the camera the projected point is negated and only its x is kept; the
                // marker goes to the bottom edge when the camera is above the target and to the
                // top otherwise, and upDown = -1 flips the rotation angle there.
                screenPos = -screenPos;
                if (_camera.transform.position.y > Target.position.y)
                {
                    newPos = new Vector3(screenPos.x, 0f, 0f);
                }
                else
                {
                    upDown = -1f;
                    newPos = new Vector3(screenPos.x, Screen.height, 0);
                }
                _currentImage.sprite = _upDownSprite;
            }

            float halfSize = _marker.sizeDelta.x / 2f;

            // Keeps the whole marker on screen plus the 75-pixel left margin, e.g. a width of 50
            // gives x in [100, Screen.width - 25] and y in [25, Screen.height - 25]; the width
            // used is the one set on the previous frame.
            newPos.x = Mathf.Clamp(newPos.x, halfSize + 75, Screen.width - halfSize);
            newPos.y = Mathf.Clamp(newPos.y, halfSize, Screen.height - halfSize);

            // Angle from the clamped position toward the projected point; when nothing was clamped
            // the vector is zero and Atan2(0, 0) gives 0.
            Vector3 arrowPos = screenPos - newPos;
            float angle = Mathf.Atan2(arrowPos.y, arrowPos.x) * Mathf.Rad2Deg;

            _marker.rotation = Quaternion.AngleAxis(angle * upDown, Vector3.forward);

            float distance = Vector3.Distance(_camera.transform.position, Target.position);
            // With the default limits, a distance of 0 gives 50, a distance of 40 gives 50 - 10 =
            // 40, and a distance of 100 or more ends at 25.
            float newSize = maxSize - distance / 4;
            newSize = Mathf.Clamp(newSize, minSize, maxSize);

            // Only the width changes; the height keeps its serialized value.
            _marker.sizeDelta = new Vector2(newSize, _marker.sizeDelta.y);
            _marker.anchoredPosition = newPos;
        }
    }

    private void SetColor(Color newColor)
    {
        _currentImage.color = newColor;
    }
}
