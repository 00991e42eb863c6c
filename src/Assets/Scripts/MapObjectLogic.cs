/*
 * Drives a map marker's visuals each frame. A rotating frame sprite is shown and tinted while the
 * object is selected or current, and one or two spinning planet sprites appear depending on the
 * marker type. Non-Planet types also get a circular orbit line. Callers set IsSelected and
 * IsCurrentObject and call SetRadiusDrawValues, which only records the circle and raises
 * NeedUpdateOrbit; the next Update then redraws the line through the two static helpers.
 */
using UnityEngine;

public class MapObjectLogic : MonoBehaviour {

  [SerializeField] private MapObjectTypeEnum MapObjectType = MapObjectTypeEnum.Planet;
  [SerializeField] private GameObject _planet1;
  [SerializeField] private GameObject _planet2;
  [SerializeField] private GameObject _frame;
  [SerializeField] internal TextMesh _nameText;

  private const float _planet1RotationVelocity = -20;
  private const float _planet2RotationVelocity = 10;


  internal bool IsSelected = false;
  internal bool IsCurrentObject = false;
  private float _xradius, _yradius, _xcenter, _ycenter;
  private int _segments = 52;

  private LineRenderer _line;
  internal bool NeedUpdateOrbit = false;

  /// <summary>
  /// Update dereferences these fields without checks, so a missing reference disables the
  /// component, and Unity then stops calling Update on it.
  /// </summary>
  private void OnEnable() {
    if (MapObjectType == MapObjectTypeEnum.Planet || MapObjectType == MapObjectTypeEnum.PlanetWithStation) {
      if (!_planet1) {
        Debug.Log("_planet1 is not set.");
        enabled = false;
      }
    }
    if (MapObjectType == MapObjectTypeEnum.Planet) {
      if (!_planet2) {
        Debug.Log("_planet2 is not set.");
        enabled = false;
      }
    }
    if (!_frame) {
      Debug.Log("_frame is not set.");
      enabled = false;
    }
    if (!_nameText) {
      Debug.Log("_nameText is not set.");
      enabled = false;
    }
  }

  private void Start() {
    // Planet markers never get a line renderer, so _line stays null for them and Update skips the
    // orbit redraw.
    if (MapObjectType != MapObjectTypeEnum.Planet) {
      SetInitForOrbitLineRenderer(ref _line, gameObject, ref _segments);
    }
  }

  void Update() {
    if (NeedUpdateOrbit) {
      // The flag is cleared first so one request causes exactly one redraw; _line is also null
      // when no LineRenderer is attached.
      NeedUpdateOrbit = false;
      if (_line != null && _segments > 0) {
        CreatePoints(_line, ref _segments, ref _xradius, ref _yradius, ref _xcenter, ref _ycenter);
      }
    }
    _frame.SetActive(IsSelected || IsCurrentObject);
    if (IsSelected || IsCurrentObject) {
      _frame.GetComponent<SpriteRenderer>().color = IsSelected
        ? ColorHelper.SelectedMapObject
        : ColorHelper.CurrentMapObject;
    }
    _frame.transform.Rotate(0f, 0f, MainController.TargetFrameRotationVelocity * Time.deltaTime);
    if (MapObjectType == MapObjectTypeEnum.Planet || MapObjectType == MapObjectTypeEnum.PlanetWithStation) {
      _planet1.SetActive(IsSelected || IsCurrentObject);
      _planet1.transform.Rotate(0f, 0f, _planet1RotationVelocity * Time.deltaTime);
    }
    if (MapObjectType == MapObjectTypeEnum.Planet) {
      _planet2.SetActive(IsSelected || IsCurrentObject);
      _planet2.transform.Rotate(0f, 0f, _planet2RotationVelocity * Time.deltaTime);
    }
  }

  internal void SetRadiusDrawValues(double centerX, double centerY) {
    _xcenter = (float)centerX;
    _ycenter = (float)centerY;
    // Both radii equal the distance from the centre to this object's local position, so the orbit
    // is a circle.
    _xradius = _yradius = (float)SqlAdapter.MathHelper.GetDistanceBetweenTwoPoints(_xcenter, _ycenter, transform.localPosition.x, transform.localPosition.y);
    _segments = 52;
    NeedUpdateOrbit = true;
  }

  internal static void SetInitForOrbitLineRenderer(ref LineRenderer lineRenderer, GameObject gameObj, ref int segments) {
    lineRenderer = gameObj.GetComponent<LineRenderer>();
    if (lineRenderer != null) {
      lineRenderer.material = new Material(Shader.Find("Custom/VertexColors"));
      // One position more than segments leaves room for the point CreatePoints writes at i ==
      // segments.
      lineRenderer.positionCount = (segments + 1);
    }
  }

  internal static void CreatePoints(LineRenderer lineRenderer, ref int segments, ref float xradius, ref float yradius,
    ref float xcenter, ref float ycenter) {
    float x;
    float y;
    float z = 11;

    float angle = _planet2RotationVelocity;
    for (int i = 0; i < (segments + 1); i++)
    {
      x = Mathf.Sin(Mathf.Deg2Rad * angle) * xradius + xcenter;
      y = Mathf.Cos(Mathf.Deg2Rad * angle) * yradius + ycenter;

      lineRenderer.SetPosition(i, new Vector3(x, y, z));

      // Each step adds 370/segments degrees from a start of 10: with 52 segments that is about
      // 7.12 degrees, and the 53 points run from 10 to 380 degrees.
      angle += (370f / segments);
    }
  }
}
