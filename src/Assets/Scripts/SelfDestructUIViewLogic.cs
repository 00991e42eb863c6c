/*
 * Counts down a self-destruct while the game state is SelfDestruct. At zero it empties the ship's
 * shield and armor, clears its targets, sends the SelfDestruct command to the server and moves the
 * state to SelfDestructFade. Cancel stops the countdown by returning to GameOnSpace.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class SelfDestructUIViewLogic : BaseUIViewLogic
{
	[SerializeField]
	private Text TimerText;

	[SerializeField]
	private Button CancelButton;

	internal const float SelfDestructDelta = 5f;

	/// <summary>
	/// The Time.time at which the next second is counted; each tick moves it one second on.
	/// </summary>
	internal static float SelfDestructTimerPlus = 0;

	internal static float SelfDestructTimer;

	internal static bool InitTimer;

    internal const string TimerInitMask = "--";

    private void OnEnable()
    {
		if (TimerText == null)
		{
			Debug.Log("TimerText is not set.");
			this.enabled = false;
		}
		if (CancelButton == null)
		{
			Debug.Log("CancelButton is not set.");
			this.enabled = false;
		}
    }

	private void Update()
    {
		// The first frame with InitTimer set shows the placeholder and the cancel button before
		// counting starts.
		if (InitTimer && (SelfDestructTimer > 0 && MainController.GameState == GameStateEnum.SelfDestruct && Time.time <= SelfDestructTimerPlus))
		{
            InitTimer = false;
            this.TimerText.text = TimerInitMask;
            this.CancelButton.gameObject.SetActive(true);			
		}
		else if (SelfDestructTimer > 0 && MainController.GameState == GameStateEnum.SelfDestruct && Time.time > SelfDestructTimerPlus)
		{
			SelfDestructTimer--;
            SelfDestructTimerPlus++;
			// Two digits are kept: 7 shows as "07".
			this.TimerText.text = SelfDestructTimer > 9 ? SelfDestructTimer.ToString() : "0" + SelfDestructTimer;
		}
		else if (SelfDestructTimer == 0 && MainController.GameState == GameStateEnum.SelfDestruct)
		{
            this.CancelButton.gameObject.SetActive(false);
            TimerText.text = TimerInitMask;
			MainDataModel.PlayerShip.ShipCurrentValues.CurrentShield = 0;
			MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor = 0;
			MainDataModel.PlayerTargets = new System.Collections.Generic.List<Target>();
			MainController.AppServerClient.send(CommandEnum.SelfDestruct, string.Empty);
	        MainController.GameState = GameStateEnum.SelfDestructFade;
	        ViewGlobalController.InSpaceView.NeedUpdate = true;
		}
    }

    public void Cancel()
    {
        this.CancelButton.gameObject.SetActive(false);
        TimerText.text = TimerInitMask;
		MainController.GameState = GameStateEnum.GameOnSpace;
		ViewGlobalController.InSpaceView.NeedUpdate = true;
    }
}
