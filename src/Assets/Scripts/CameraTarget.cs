/*
 * Moves the main camera onto a target object each time it is called, falling back to the player's
 * ship when no target is set. It only does this while no map is open and the game is in space or
 * self-destruct.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
    internal static GameObject CurrentCameraTarget;

    internal static void CameraPositionUpdate()
    {
        if (CurrentCameraTarget == null && MainObjectScript.PlayerShipGO != null)
        {
            CurrentCameraTarget = MainObjectScript.PlayerShipGO;
        }

        if (CurrentCameraTarget != null && MainController.MapState == MapStateEnum.Empty)
        {
            // The camera sits a quarter of the orthographic size below the target, so the target
            // shows above screen centre, at a fixed depth of -15.
            if(MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.SelfDestruct)
            MainObjectScript.MainCamera.transform.position = new Vector3(CurrentCameraTarget.transform.position.x, CurrentCameraTarget.transform.position.y - MainObjectScript.MainCamera.orthographicSize*0.25f, -15);
        }
    }
}
