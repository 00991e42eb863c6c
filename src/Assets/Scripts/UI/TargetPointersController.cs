/*
 * Publishes the pointer camera, folder and prefab through static fields, and creates, tracks and
 * destroys TargetPointerUILogic markers. OnEnable fills those statics, so it must run before
 * GetNewPointer, SetPointersVisible or any pointer's Awake; because the state is static, the last
 * enabled controller's references are the ones used. UpdatePointers moves the
 * IsCurrentTargetPointer flag from the old target's pointer to the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TargetPointersController : MonoBehaviour
{
    internal static Camera Camera = null;
    internal static GameObject PointerFolder = null;

    [SerializeField]
    private GameObject _targetPointerFolder;
    [SerializeField]
    private GameObject _targetPointerPrefab;
    [SerializeField]
    private Camera _camera;
    private static GameObject _pointerPrefab = null;
    private static GameObject _thisControllersGameObject = null;

    private static BasicSpaceObject _currentObject = null;

    private static List<GameObject> _pointersList = new List<GameObject>();

    private void OnEnable()
    {
        if (!_targetPointerFolder)
        {
            Debug.Log("_targetPointerFolder is not set.");
            enabled = false;
        }
        else
        {
            PointerFolder = _targetPointerFolder;
        }

        if (!_targetPointerPrefab)
        {
            Debug.Log("_targetPointerPrefab is not set.");
            enabled = false;
        }
        else
        {
            _pointerPrefab = _targetPointerPrefab;
        }

        if (!_camera)
        {
            Debug.Log("_camera is not set.");
            enabled = false;
        }
        else
        {
            Camera = _camera;
        }

        _thisControllersGameObject = gameObject;
    }

    internal static void UpdatePointers(BasicSpaceObject newTarget)
    {
        // Passing the current target again does nothing; passing null clears the flag on the
        // previous pointer.
        if (newTarget != _currentObject)
        {
            if (_currentObject != null && _currentObject.TargetPointer != null)
            {
                _currentObject.TargetPointer.IsCurrentTargetPointer = false;
            }

            if (newTarget != null && newTarget.TargetPointer != null)
            {
                newTarget.TargetPointer.IsCurrentTargetPointer = true;
            }

            _currentObject = newTarget;
        }
    }

    internal static void SetPointersVisible(bool visible)
    {
        // Activates or deactivates the controller's own GameObject.
        _thisControllersGameObject.SetActive(visible);
    }

    internal static TargetPointerUILogic GetNewPointer(GameObject targetForPointer, PointerType pointerType)
    {
        var pointerObject = GameObject.Instantiate(_pointerPrefab.gameObject);
        // The name holds only the month, day, year and AM/PM marker, so pointers created in the
        // same half-day get the same name.
        pointerObject.name = ("pointer.#" + System.DateTime.Now.ToString("MM_dd_yyyy_tt"));
        pointerObject.transform.SetParent(PointerFolder.transform);
        var newPointer = pointerObject.GetComponent<TargetPointerUILogic>();
        // If the prefab lacks the component, the instance stays in the folder, is not tracked, and
        // null is returned.
        if (newPointer == null)
        {
            Debug.LogError("Pointer not found");
        }
        else
        {
            newPointer.Target = targetForPointer.transform;
            newPointer.Type = pointerType;
            _pointersList.Add(pointerObject);
        }
        return newPointer;
    }

    internal static void FindAndDeletePointer(TargetPointerUILogic pointer)
    {
        if (pointer == null)
        {
            return;
        }
        // The pointer is removed from tracking before its GameObject is destroyed.
        _pointersList.Remove(pointer.gameObject);
        UnityEngine.Object.Destroy(pointer.gameObject);
        pointer = null;
    }
}
