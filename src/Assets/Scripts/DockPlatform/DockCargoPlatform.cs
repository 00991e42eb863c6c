/*
 * Each frame, while the game is in the on-station state, shows the cargo platform's visible part
 * whenever the left or right dock platform is hidden, and hides it again once both are visible; in
 * any other game state the part is left as it is.
 */
using UnityEngine;

public class DockCargoPlatform : MonoBehaviour
{
    [SerializeField] private GameObject _visiblePartOfCargoPlatform;
    private const int MAXCONTAINERS = 10;

    // for Left
    private float _leftCranePosition;
    // for Right
    private float _rightCranePosition;

    // Use this for initialization
    private void Start()
    {
        _leftCranePosition = transform.localPosition.x;
        _rightCranePosition = MainObjectScript.RightDockPlatform.transform.position.x;
    }
    // Update is called once per frame
    private void Update()
    {
        if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            if (!MainObjectScript.LeftDockPlatform.PlatformIsVisible || !MainObjectScript.RightDockPlatform.PlatformIsVisible)
            {
                _visiblePartOfCargoPlatform.SetActive(true);
            }
            else if (MainObjectScript.LeftDockPlatform.PlatformIsVisible && MainObjectScript.RightDockPlatform.PlatformIsVisible
                && _visiblePartOfCargoPlatform.activeSelf)
            {
                // The activeSelf check skips the SetActive call when the part is already hidden.
                _visiblePartOfCargoPlatform.SetActive(false);
            }
        }
    }
}
