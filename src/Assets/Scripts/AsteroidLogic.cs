/*
 * Moves an asteroid in a circle of radius 0.3 around a start point, at an angular speed picked at
 * random in Start. Motion begins only after SetStartPoint has supplied the centre. Until then the
 * object stays where it is, while BaseUpdate still runs each frame in the two play states. The
 * selection menu offers only Unselect and Target.
 */
using System.Collections.Generic;
using UnityEngine;

internal class AsteroidLogic : BasicSpaceObject
{
    #region variables

    [SerializeField] private GameObject _objectRendererRoot;

    /// <summary>
    /// Angular speed in radians per second. Start overwrites it with a random value from 0.1 to
    /// 0.3.
    /// </summary>
    private float _speed = 0.1f;
    private float _radious = 0.3f;
    /// <summary>
    /// Accumulated angle in radians. It grows for counter-clockwise motion and shrinks for
    /// clockwise motion.
    /// </summary>
    private float _timeCounter;
    private float _startX;
    private float _startY;
    private float _startZ;
    private bool _initFinished;
    private bool _isClockwiseRotation;

    #endregion

    #region functions

    /// <summary>
    /// Sets the orbit centre and the direction, and switches on the motion in Update. The z value
    /// stays fixed as the object's depth.
    /// </summary>
    internal void SetStartPoint(float x, float y, float z, bool isClocwiseRotation)
    {
        _startX = x;
        _startY = y;
        _startZ = z;
        _isClockwiseRotation = isClocwiseRotation;
        _initFinished = true;
    }

    #endregion

    #region unity functions

    private void OnEnable()
    {
        if (_objectRendererRoot == null)
        {
            Debug.Log("_objectRendererRoot is not set.");
            enabled = false;
        }

        BaseOnEnable();
    }

    private void Start()
    {
        _speed = Random.Range(0.1f, 0.3f);
    }

    private void Update()
    {
        if (ThisObject != null)
        {
            if (MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.GameOnStation)
            {
                BaseUpdate();
                // Example: a speed of 0.2 and a 0.5 s frame add 0.1 rad. At angle 0 the asteroid
                // sits 0.3 to the right of the start point, since Mathf.Cos and Mathf.Sin take
                // radians.
                if (_initFinished)
                {
                    //step by step
                    _timeCounter += Time.deltaTime * (_isClockwiseRotation ? -_speed : _speed);
                    //X (t) = r * cos(t)
                    var rotatedX = _startX + (_radious * Mathf.Cos(_timeCounter));
                    //Y (t) = r * sin(t)
                    var rotatedY = _startY + (_radious * Mathf.Sin(_timeCounter));
                    transform.position = new Vector3(rotatedX, rotatedY, _startZ);
                }
            }
        }
    }

    //возможные действия для объекта
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>()
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Target,
        };
    }

    #endregion
}
