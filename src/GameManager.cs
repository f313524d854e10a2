using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// read by the ship: its controls are skipped during start assembly
	/// </summary>
	public bool bStartGameAssembly;
	public bool bHasChangedShapesInTutorial;
	/// <summary>
	/// the ship's layer: true while it flies in jet form
	/// </summary>
	public bool bShipIsInSky;

	public float AssemblyStepTime = 0.3f;
	public float NewGameDelay = 2;
	private PlayerController thePlayer;
	private bool bGameIsOver;

	void Start () {
		thePlayer = GameObject.Find("Player").GetComponent<PlayerController>();
		StartCoroutine(NewGame_Coroutine(0));
	}

	/// <summary>
	/// After fDelay seconds: clears the ship, then adds one part of each shape per step until it is
	/// assembled.
	/// </summary>
	IEnumerator NewGame_Coroutine(float fDelay)
	{
		if(fDelay > 0)
			yield return new WaitForSeconds(fDelay);

		bGameIsOver = false;
		thePlayer.PrepareForNewGame();
		bStartGameAssembly = true;
		while(thePlayer.NotStartGameAssembledYet())
		{
			thePlayer.AddShape(EShipForm.square, 1);
			thePlayer.AddShape(EShipForm.circle, 1);
			thePlayer.AddShape(EShipForm.triangle, 1);
			yield return new WaitForSeconds(AssemblyStepTime);
		}
		bStartGameAssembly = false;
	}

	/// <summary>
	/// Once per game: disables the ship and starts a new game after NewGameDelay.
	/// </summary>
	public void GameOver()
	{
		if(bGameIsOver)
			return;

		bGameIsOver = true;
		thePlayer.DisableShip();
		StartCoroutine(NewGame_Coroutine(NewGameDelay));
	}

	public void PlayerWasHit()
	{
		GameOver();
	}

	public void TransitionToSky(float fTransitionTime)
	{
		bShipIsInSky = true;
	}

	public void TransitionToGround(float fTransitionTime)
	{
		bShipIsInSky = false;
	}
}
