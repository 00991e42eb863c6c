/*
 * Keeps an agents-and-missions tab in step with its tab controller. When NeedUpdate is set, Update
 * asks the server for the station's agents and flags the controller to refresh. UpdateTab only
 * clears the flag without sending anything, so whichever of UpdateTab or Update sees the flag
 * first decides whether the request goes out.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SqlAdapter;

class AgentsAndMissionsTab : TabUI
{
    [SerializeField]
    TabControllerUI _tabControllerUI;

    public override FastUIType TabType
    {
        get 
        {
            return FastUIType.AgentsAndMissionsTabController; 
        }
    }

    public override void UpdateTab()
    {
        if(NeedUpdate)
        {
            NeedUpdate = false;
        }
    }

    void OnEnable()
    {
        if (_tabControllerUI == null)
        {
            Debug.Log("_tabControllerUI is not set.");
            // The controller is used on every refresh, so the component switches itself off rather
            // than fail later in Update.
            this.enabled = false;
        }

    }


    // Update is called once per frame
    void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            ContactsTab.SendUpdateContactsCommand(ContactType.Agents);
            _tabControllerUI.NeedUpdate = true;
        }
    }
}
