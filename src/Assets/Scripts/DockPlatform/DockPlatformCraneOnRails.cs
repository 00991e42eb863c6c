/*
 * Moves a crane back and forth along a rail 5.177 long, and Start derives the far end from where
 * the crane is placed. Every 10 seconds an idle crane has an even chance of heading for the other
 * end. It then slides 0.01 per frame, about 518 frames end to end, and stops once it reaches or
 * passes the target.
 */
using UnityEngine;

public class DockPlatformCraneOnRails : MonoBehaviour
{
    /// <summary>
    /// In Start this marks the crane's starting end; after that it marks the end the crane is
    /// heading for.
    /// </summary>
    [SerializeField] private bool _isLeftPosition;
    private System.Random _random = new System.Random();
    private bool _moving;

    private const float ALLMOVING_RANGE = 5.177f;
    private const float NEW_MOVING_COOLDOWN_TIME = 10.0f;
    private const float CRANE_SPEED = 0.01f;

    private float _nextTimeAfterMovingCooldown;

    // for Left
    private float _leftCranePosition;
    // for Right
    private float _rightCranePosition;

    // Use this for initialization
    private void Start()
    {
        if (_isLeftPosition)
        {
            _leftCranePosition = transform.localPosition.x;
            _rightCranePosition = _leftCranePosition + ALLMOVING_RANGE;
        }
        else
        {
            _rightCranePosition = transform.localPosition.x;
            _leftCranePosition = _rightCranePosition - ALLMOVING_RANGE;
        }
    }
    // Update is called once per frame
    private void Update()
    {
        if (Time.time > _nextTimeAfterMovingCooldown)
        {
            _nextTimeAfterMovingCooldown = Time.time + NEW_MOVING_COOLDOWN_TIME;
            // Random.Range with integer bounds excludes 2, so this holds for 0 but not 1, a
            // one-in-two chance; the cooldown restarts whether or not a move begins.
            if (!_moving && Random.Range(0, 2) == 0)
            {
                _isLeftPosition = !_isLeftPosition;
                _moving = true;
            }
        }
        if (_moving)
        {
            if (_isLeftPosition)
            {
                if (transform.localPosition.x > _leftCranePosition)
                {
                    transform.Translate(-CRANE_SPEED, 0, 0);
                }
                else
                {
                    _moving = false;
                }
            }
            else if (!_isLeftPosition)
            {
                if (transform.localPosition.x < _rightCranePosition)
                {
                    transform.Translate(CRANE_SPEED, 0, 0);
                }
                else
                {
                    _moving = false;
                }
            }
        }
    }
}
