/*
 * Runs three separate countdowns while the game is ready and turns each one that runs out into a
 * ready flag: one for a bonus item, one for a plasm bubble and one for an obstacle. The
 * Check_Generation methods spawn only when their flag is set and the tutorial is off, and each
 * spawn clears its flag. A spawned bonus or plasm is used by an Invoke 1.5 s later. Plasm, sprint
 * and teleport objects are parented here so that Clear can destroy them together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bonus_Manager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other code reaches whichever Bonus_Manager woke last.
	/// </summary>
	public static Bonus_Manager instance;
	[Header("_Prefs_")]
	public GameObject bonus_prefab;
	public GameObject plasm_prefab;
	public GameObject sprint_prefab;
	public GameObject teleport_prefab;

	// private variables
	Collider2D current_col;
	LayerMask lm_bonus;
	bool readyBonus = false;
	bool readyPlasm = false;
	bool readyObstacle = false;
	float timerBonus;
	float timeBonusMax = 15f;
	float timerPlasma;
	float timePlasmaMax = 20f;

	Bonus_Item current_Item;
	float timerObstacle;
	float timeObstacleMax = 25f;


	private void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		lm_bonus = 1 << 13;
		timerBonus = 0;
		timerPlasma = 0;
		timerObstacle = 0;
	}

	void Update () {
		if ( Game_Manager.game_ready )
		{
			timerBonus += Time.deltaTime;
			timerPlasma += Time.deltaTime;
			timerObstacle += Time.deltaTime;

			// bonus spawn
			if ( current_Item == null )
			{
				// The bonus timer rolls over only while no item exists, so a live item holds back
				// the next bonus.
				if (timerBonus >= timeBonusMax ) 
				{
					// Random.Range with ints excludes the upper bound, so the next wait is a whole
					// 30 to 39 s. The plasm and obstacle ranges below work the same way (30 to 49
					// s, 35 to 44 s).
					timeBonusMax = Random.Range(30, 40 );
					timerBonus = 0;					
					readyBonus = true;
				}
			}

			// plasm spawn
			if ( timerPlasma >= timePlasmaMax ) 
			{
				timePlasmaMax = Random.Range(30, 50 );
				timerPlasma = 0;				
				readyPlasm = true;
			}

			// obstacle
			if ( timerObstacle >= timeObstacleMax ) 
			{
				timeObstacleMax = Random.Range(35, 45 );
				timerObstacle = 0;				
				readyObstacle = true;
			}
		}
	}

	public void Hide_Bonus( bool _b )
	{
		if (current_Item != null)
		{
			current_Item.gameObject.SetActive( _b );
		}
	}

	/// <summary>
	/// Destroys every spawned child (sprint, teleport, plasm), drops a bonus or plasm still to come and
	/// resets timers and ready flags; pass false to keep the current bonus item alive.
	/// </summary>
	public void Clear(bool remove_item = true) 
	{
		if ( remove_item )
		{
			if (current_Item != null)
			{
				Destroy( current_Item.gameObject );
			}
			current_Item = null;
			// Cancelling the pending UseBonus keeps it from touching the item just destroyed. With
			// remove_item false, that pending use still fires.
			CancelInvoke("UseBonus");
		}
		CancelInvoke("UsePlasm");
		// Also stops a bonus still waiting in IE_GenerateBonus.
		StopAllCoroutines();

		foreach( Transform child in transform ) 
		{
			Destroy( child.gameObject );			
		}
		timerBonus = 0;
		timerPlasma = 0;
		timerObstacle = 0;
		readyBonus = false;
		readyPlasm = false;
		readyObstacle = false;
	}

	public void Check_GenerationObstacle() {
		if ( readyObstacle && !Tutor.instance.IsTutor() )  {
			Generate_Obstacle();
		}
	}

	public void Check_GenerationPlasm() {
		if ( readyPlasm && !Tutor.instance.IsTutor() )  {
			Generate_Plasm();
		}
	}

	public void Check_GenerationBonus() {
		if ( readyBonus ) {
			if ( !Tutor.instance.IsTutor() )
			{
				Generate_Bonus ( 1f );
			}
		}
	}

	void UseBonus() {		
		// Runs 1.5 s after the item spawns. Clearing current_Item lets the bonus timer roll over
		// again.
		current_Item.Use();
		timerBonus = 0;
		current_Item = null;
		Vibro_Controller.instance.Vibrate_Medium();
	}

	void UsePlasm() {		
		// current_col holds only the newest bubble made by Generate_Plasm.
		current_col.GetComponent<IUsable>().Use();
		Game_Manager.instance.Add_Plasm( 3 );
	}

   

	void Generate_Bonus (float t) {
		StartCoroutine(IE_GenerateBonus (t) );		
		// The flag drops at once, so repeated checks during the 1 s delay start no second spawn.
		readyBonus = false;
	}

	IEnumerator IE_GenerateBonus(float t) {
		yield return new WaitForSeconds ( t );
		GameObject go = Instantiate (bonus_prefab);
		current_Item = go.GetComponent<Bonus_Item>();
		Invoke("UseBonus", 1.5f);
	}

	void Generate_Plasm () {
		GameObject go = Instantiate (plasm_prefab);
		go.transform.parent = transform;
		go.name = "Bubble_Plasm";
		current_col = go.GetComponent<Collider2D>();
		readyPlasm = false;
		Invoke("UsePlasm", 1.5f);
	}

	void Generate_Obstacle () {
		int[] r = new int[] { 0, 0, 1, 0, 0, 1, 0, 1 };
		// Five of the eight entries are 0, so a sprint comes up 5/8 of the time and a teleport
		// 3/8.
		switch (r [Random.Range (0, r.Length)]) {		
			case 0:
				Generate_Sprint ();
				break;
			case 1:
				Generate_Teleport ();
				break;
		}
	}

	void Generate_Sprint() {		
		float[] x = new float[] {-2.78f, -0.93f, 0.93f, 2.79f};
		float[] y = new float[] { 0f, 0.4f, 0.7f, 1.2f };
		// The sprint lands on one of 16 points, from four x columns and four y heights picked
		// independently.
		GameObject go = Instantiate (sprint_prefab, new Vector3(x[Random.Range(0,4)], y[Random.Range(0,4)], 0), Quaternion.identity );
		go.transform.parent = transform;
		readyObstacle = false;
	}

	void Generate_Teleport() {
		GameObject go = Instantiate (teleport_prefab);
		go.transform.parent = transform;
		readyObstacle = false;
	}
}
