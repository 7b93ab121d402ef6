/*
 * Runs a level's scripted sequence as a list of steps executed one at a time. Start waits for
 * gameplay loading, then Init deserializes the level script, and Parse turns each row into a
 * ScriptEntry with typed Data and a skippable flag. LoadCheckpoint replays the world-changing
 * steps up to the last saved checkpoint, then NextStep begins play. ExecuteScript dispatches each
 * entry by name through SendMessage to a handler below. Most handlers end by calling NextStep,
 * which chains into the next entry; goal, look, dialogue and wait steps don't, so the sequence
 * halts there until NextStep, SkipDialogue or an Invoke timer moves it on. index, LevelScript and
 * CheckpointLoaded are the state every step shares.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Handlers are found by SendMessage through the entry's Method string, which is a Methods member
/// name, so a handler's name must match that member exactly. A handler with a parameter receives
/// the Data object that Parse built.
/// </summary>
public class ScriptEditor : Singleton<ScriptEditor>, IDestroyable 
{

	#region Constants
	private const string _tag = "ScriptEditor ";
	#endregion

	/* Метод выполняется для воспроизведения, режиссуры, элемента уровня...
	 * GoTo - указать цель для стрелки, строка
	 */
	[Serializable]
	public enum Methods
	{
		//Goal
		GoTo = 1,
		GoToHidden = 2,
        GoToAIAgent = 3,

		ShowObject = 5,
		HideObject = 6,
		SetFragGoal = 7,
		SetTimerGoal = 8,
        
        ShowDialogue  = 10,
		TeleportPlayerTo = 11,
		RotatePlayerAs = 12,

		WaitForTimer = 19,
		WaitForAction = 20,

		LockDoor = 21,
		UnlockDoor = 22,
		
		EnableInteraction = 23,
		DisableInteraction = 24,
		Interact = 25,
		
		PlayLoop = 27,
		StopLoop = 28,
		
		EndOfLevel = 30,

		ResetPlayerItems = 31,
		DisableMoving = 32,
		EnableMoving = 33,

		InifinityAmmo = 39,
        InfinityFlashlight = 40,
        StartSpawn = 41,
        StopSpawn = 42,
		ArenaOn = 43,
		ArenaOff = 44,
		SpawnMob = 45,
		EnableMob = 46,
		DisableMob = 47,

		Kill = 50,
		DestroyObject = 51,
        Explode = 52,

        StartShake = 53,
        StopShake = 54,
        Shake = 55,
        SetShakeAmplitude = 56,

		LookAtSlow = 57,
		LookAt = 58,
		LookAtSlowAndBack = 59,
		LookAtAndBack = 60,

		ShowInteractTip = 61,
		ShowSilenceTip = 62,
		ShowFireTip = 63,

		/// <summary>
		/// LoadCheckpoint maps saved CheckpointIDs 0, 1 and 2 to these three names.
		/// </summary>
		Checkpoint1 = 100,
		Checkpoint2 = 101,
		Checkpoint3 = 102,

		SwitchToLM = 200,
		SwitchToRandomLM = 201,

		TakeMedkits = 300,
		TakeGrenades = 301,
		TakeBatteries = 302,
		TakeHeavyAmmo = 303,

		/// <summary>
		/// Negative, so Parse drops it and it never becomes a step.
		/// </summary>
		Comment = -1
	}

	/// <summary>
	/// When this is left null, Init loads the resource named after the scene instead.
	/// </summary>
	public TextAsset BinaryGameDatAsset; 	// Файл сценария
	public BinaryGameScript binaryScript;	// Десериализированный скрипт с синхронизацией локализации
	public BinaryLocalization localization;

	#region Script functions
	/// <summary>
	/// One serialized row of the level script; Parse converts its parameters text into a typed
	/// ScriptEntry.Data.
	/// </summary>
	[Serializable]
	public class Script
	{
		public Methods methodname;		// Method to execute
		public string parameters;		// could be string, bool, number, vector2 or vector3
	}

	/// <summary>
	/// Method is the SendMessage target name. Data is null, bool, float, string, Vector2 or
	/// Vector3, as Parse chose. Entries with isSkippable set are not run when LoadCheckpoint
	/// replays the steps before a checkpoint.
	/// </summary>
	[Serializable]
	public class ScriptEntry
	{
		public string Method;			// Exec. method
		public object Data;				// Atom data
		public bool isSkippable;

		public ScriptEntry(string method, object data ,bool isSkippable = false)
		{
			Method = method; 
			Data = data;
			this.isSkippable = isSkippable;
		}
	}

	/// <summary>
	/// Text is either a key that ShowDialogue checks for a localization, or a chunk of already
	/// localized text appended by AddSplittedDialogue.
	/// </summary>
	[Serializable]
	public class DialogueEntry
	{
		public Dialogue.Actors actor;
		public string Text;
	}

	#endregion
	
	private int cache; 						// Level script cache for light editing instead map
	private Regex numberRegex;					// Parse regex
	private Regex phraseparser;

	/// <summary>
	/// Starts at -1. NextStep increments before executing, so while a step runs, LevelScript[index]
	/// is that step.
	/// </summary>
	private int index = -1;					// last index of Levelscript is current 

	/// <summary>
	/// NextStep and SkipDialogue return early until this is set. As a result, handlers that call
	/// NextStep during LoadCheckpoint's replay don't move index, and the replay loop keeps sole
	/// control of it.
	/// </summary>
	private bool CheckpointLoaded = false;	// Checkpoint check

	private List<ScriptEntry> LevelScript;	// Parsed level script
	
	
	
	#region Constructors and initalization
	public ScriptEditor()
	{
		// The lookbehind keeps the punctuation with its sentence and consumes only the whitespace:
		// "Run! Now." splits into "Run!" and "Now.".
		phraseparser = new Regex(@"(?<=[\.!\?])\s+");
		// Accepts digits with dot-separated parts, such as "12" or "1.5". A leading minus sign
		// doesn't match, so "-3" stays a string.
		numberRegex = new Regex(@"^\d+(\.\d+)*$", RegexOptions.IgnoreCase);
		LevelScript = new List<ScriptEntry>();
	}
	
	/// <summary>
	/// Polls once per frame until the gameplay loader reports loaded, then yields one more frame,
	/// so Init runs at least a frame after the flag turns true.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		while (!Singleton<LoadGameplayComponent>.GetInstance().isLoaded)
		{
			yield return null;
		}
		yield return null;
		Init();
	}
	
	/// <summary>
	/// Order matters: parse every row, then restore the checkpoint (this sets CheckpointLoaded and
	/// may leave index just before the checkpoint entry), then remove the blackout, then NextStep
	/// to run the next entry.
	/// </summary>
	private void Init()
	{
		// Only one of the two sources is used, chosen by whether the asset field is assigned.
		if (BinaryGameDatAsset == null)
			binaryScript = BinarySerializer.DeserializeResources(gameObject.scene.name, false) as BinaryGameScript;
		else 
			binaryScript = BinarySerializer.DeserializeAsset(BinaryGameDatAsset, false) as BinaryGameScript;
		if (binaryScript == null)
			Singleton<Dispather>.GetInstance().Logger.WriteLog("Cannot find Level GameScript");
		
		// Cleared so a repeated Init doesn't append a second copy of the steps.
		LevelScript.Clear();
		
		// Parse script
		foreach (var entry in binaryScript.Script)
		{
			Parse(entry.methodname, entry.parameters);
		}
		LoadCheckpoint();
		Singleton<Dispather>.GetInstance().Logger.WriteLog(_tag, "Blackout remove");
		GameObject.Find("Blackout").SetActive(false);
		NextStep();
	}
	#endregion
	#region Checkpoints functions
	/// <summary>
	/// Active only when some entry's Method contains "Checkpoint". It reads the newest saved
	/// checkpoint for the current level, finds the matching entry, and puts the player at the
	/// object that entry names. It then replays every non-skippable entry before it, rebuilding
	/// world state such as shown objects, doors, spawning and lightmaps. Example: entries
	/// [ShowObject, ShowDialogue, Checkpoint2] with saved ID 1 run ShowObject and skip the
	/// dialogue. index ends at 1, and Init's NextStep then runs Checkpoint2 at index 2.
	/// </summary>
	public void LoadCheckpoint()
	{

		Singleton<Dispather>.GetInstance().Logger.WriteLog(_tag,"Checkpoint ckeck");
		if (LevelScript.FindAll(query => (query.Method.Contains("Checkpoint"))).Count > 0)
		{
			Singleton<Dispather>.GetInstance().Logger.WriteLog(_tag,"Checkpoint found");
			string currentmethod = string.Empty;
			List<LevelData.Checkpoint> checkpoints = PlayerBinaryDataManager.GetLevelData(Singleton<Levels_Manager>.GetInstance().currentLevel.ID).Checkpoints;
			// The last list element is the newest, because Checkpoint removes a re-saved ID and
			// appends it at the end.
			LevelData.Checkpoint check = checkpoints[checkpoints.Count - 1];
			// IDs outside 0–2 leave currentmethod empty, so nothing is replayed and play starts
			// from the first entry.
			switch (check.CheckpointID)
			{
			case 0:
				currentmethod = Methods.Checkpoint1.ToString();
				break;
			case 1:
				currentmethod = Methods.Checkpoint2.ToString();
				break;
			case 2:
				currentmethod = Methods.Checkpoint3.ToString();
				break;
			}

			if (!string.IsNullOrEmpty(currentmethod))
			{
				Singleton<Dispather>.GetInstance().Logger.WriteLog(_tag, "Checkpoint ",currentmethod);
				// This first scan only locates the checkpoint entry so that its spawn point can be
				// read.
				while (LevelScript[index+1].Method != currentmethod)
				{
					index++;
				}

				// The checkpoint entry's parameter must parse as a plain string naming a scene
				// object, because Data is cast to string here.
				SetPlayerToPoint(GameObject.Find((string)LevelScript[index+1].Data).transform);
				// Rewound so the replay walks from the first entry again.
				index = -1;
				while (LevelScript[index+1].Method != currentmethod)
				{
					index++;
					// Skippable steps are not replayed. These include dialogue, goals, looks,
					// waits, tips, item grants and the checkpoint entries themselves, so earlier
					// checkpoints are not saved again.
					if (!LevelScript[index].isSkippable)
						ExecuteScript();
				}
				Singleton<Dispather>.GetInstance().Logger.WriteLog(LevelScript[index+1].Data);
			}
		}
		// Set even when the script has no checkpoint entries, because NextStep is a no-op until
		// this is true.
		CheckpointLoaded = true;
	}

	/// <summary>
	/// Casts a ray up to 10 units straight down from the point and stands the player's
	/// CharacterController on the hit. The player also takes the point's rotation.
	/// </summary>
	private void SetPlayerToPoint(Transform Point)
	{
		Transform Player = GameObject.FindGameObjectWithTag("Player").transform;
		Ray ray = new Ray(Point.position, Vector3.down);
		RaycastHit info;
		Physics.Raycast(ray,out info,10f);
		CharacterController controller = Player.gameObject.GetComponent<CharacterController>();
		// Puts the capsule's bottom just above the hit point. Example: hit y = 0, center y = 1,
		// height 2 gives position y = 0 − 1 + 1 + ε = ε, and the bottom sits at ε + 1 − 1 = ε.
		Vector3 position = info.point - controller.center + new Vector3(0, controller.height/2+Mathf.Epsilon, 0);
		Player.position = position;
		Player.rotation = Point.rotation;
	}
	#endregion
	#region LevelScript functions
	/// <summary>
	/// Called from outside while a dialogue plays. It moves index past the run of consecutive
	/// ShowDialogue entries that starts at the current one, then runs the first entry after them.
	/// Example: dialogue at 4 and 5 and GoTo at 6 gives index 6, and GoTo runs.
	/// </summary>
	public void SkipDialogue()
	{
		if (!CheckpointLoaded)
			return;
		// If the current entry is not ShowDialogue, the loop doesn't move, and ExecuteScript runs
		// the current entry again.
		while (index<LevelScript.Count && LevelScript[index].Method == Methods.ShowDialogue.ToString())
		{
			index++;
		}
		if (index >= LevelScript.Count)
			return;
		ExecuteScript();
	}
	
	/// <summary>
	/// The single way the sequence advances: handlers call it at their end, Invoke timers call it,
	/// and outside code calls it after waiting steps.
	/// </summary>
	public void NextStep()
	{
		if (!CheckpointLoaded)
			return;
		index++;
		if (index >= LevelScript.Count)
			return;
		ExecuteScript();
	}

	// Execute current script step
	private void ExecuteScript()
	{
		// With DontRequireReceiver, a name that matches no method is ignored quietly. Nothing then
		// calls NextStep, so the sequence stays on that entry.
		if (LevelScript[index].Data != null)
		{
			Singleton<Dispather>.GetInstance().Logger.WriteLog(LevelScript[index].Method, LevelScript[index].Data.ToString());
			SendMessage(LevelScript[index].Method, LevelScript[index].Data, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Singleton<Dispather>.GetInstance().Logger.WriteLog(LevelScript[index].Method);
			SendMessage(LevelScript[index].Method, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Parsing
	private void Parse(Methods methodname, string input)
	{
		// Comment rows, and any other negative value, produce no entry.
		if (methodname < 0)
			return;
		
		string method = methodname.ToString();
		bool skippable;
		// The listed methods change persistent world or player state, so they are marked
		// non-skippable and are replayed when resuming from a checkpoint. Everything else is
		// skippable.
		switch (methodname)
		{
			case Methods.InfinityFlashlight:
			case Methods.ShowObject:
            case Methods.HideObject:

			case Methods.UnlockDoor:
			case Methods.LockDoor:

			case Methods.ResetPlayerItems:
			case Methods.DisableMoving:
			case Methods.EnableMoving:

			case Methods.EnableInteraction:
			case Methods.DisableInteraction:
			case Methods.Interact:

			case Methods.PlayLoop:
			case Methods.StopLoop:

			case Methods.StartSpawn:
			case Methods.StopSpawn:
			case Methods.ArenaOn:
			case Methods.ArenaOff:
			case Methods.EnableMob:
			case Methods.DisableMob:

			case Methods.Kill:
			case Methods.DestroyObject:

			case Methods.SwitchToLM:
				skippable = false;
				break;
			default:
				skippable = true;
				break;
		}
			
		// An empty parameter gives Data = null, and ExecuteScript then sends the message with no
		// argument.
		if (string.IsNullOrEmpty(input))
		{
			LevelScript.Add(new ScriptEntry(method , null, skippable));
			return;
		}

		string parameter = input;
		// Matching uses the lowercased copy. The untouched text in parameter is what gets stored
		// as a string, so names passed on to lookups such as GameObject.Find keep their casing.
		input = input.ToLower();
		// The field count is taken from commas. More than three fields matches no case, and no
		// entry is added.
		switch (input.Split(',').Length)
		{
			case 0:
			case 1:
				// This is a substring test, so "TRUE" or "True" both become the bool true.
				if (input.Contains("true"))
				{
					LevelScript.Add(new ScriptEntry(method, true, skippable));
					break;
				}

				if (input.Contains("false"))
				{
					LevelScript.Add(new ScriptEntry(method, false, skippable));
					break;
				}
				// Numbers become floats using the invariant culture, so "2.5" gives 2.5f whatever
				// the device locale. This is why numeric handlers such as ShowDialogue and
				// TakeMedkits take float.
				if (!numberRegex.IsMatch(input))
					LevelScript.Add(new ScriptEntry(method , parameter, skippable));
				else 
					LevelScript.Add(new ScriptEntry(method , Convert.ToSingle(input, CultureInfo.InvariantCulture), skippable));
				break;
			
			case 2:
				object vector2 = new Vector2(Convert.ToSingle(input.Split (',')[0], CultureInfo.InvariantCulture), Convert.ToSingle(input.Split (',')[1], CultureInfo.InvariantCulture));
				LevelScript.Add(new ScriptEntry(method, vector2, skippable));
				break;
			
			case 3:
				// Example: "1, 2, 3" gives Vector3(1, 2, 3). A Vector2 is built the same way from
				// two fields.
				object vector3 = new Vector3( Convert.ToSingle(input.Split (',')[0], CultureInfo.InvariantCulture), Convert.ToSingle(input.Split (',')[1], CultureInfo.InvariantCulture), Convert.ToSingle(input.Split (',')[2], CultureInfo.InvariantCulture));
				LevelScript.Add(new ScriptEntry(method, vector3, skippable));
				break;
		}
	}
	#endregion
	#region Script methods iimplementation

	// Weapon ammo changing
	private void TakeHeavyAmmo(float n)
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		// n is a float, so the loop runs ceil(n) times: n = 2.5 makes calls at i = 0, 1 and 2.
		for (int i = 0; i < n; i++)
		{
			player.CollectAmmo(1);
		}
		NextStep();
	}

	// Battery changing
	private void TakeBatteries(float n)
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		for (int i = 0; i < n; i++)
		{
			player.CollectAmmo(Weapon.AmmoType.Batteries);
		}
		NextStep();
	}

	// Grenades changing
	private void TakeGrenades(float n)
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		for (int i = 0; i < n; i++)
		{
			player.CollectAmmo(9);
		}
		NextStep();
	}

	// Medkit changing
	private void TakeMedkits(float n)
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		for (int i = 0; i < n; i++)
		{
			player.CollectAmmo(-1);		// -1 for medkits
		}
		NextStep();
	}

	// Режим бесконечного фонарика
	private void InfinityFlashlight()
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		// Gives one battery first, then clears the collectable clip type on the flashlight, the
		// same marker InifinityAmmo sets on the weapons.
		player.CollectAmmo(Weapon.AmmoType.Batteries);
		player.Flashlight.CollectableClipID = Weapon.AmmoType.None;
		NextStep();
	}
	
	// Режим отключения перемещения
	private void DisableMoving()
	{
		Joystick[] joys = FindObjectsOfType<Joystick>();
		for (int i = 0; i < joys.Length; i++)
		{
			if (joys[i].ControllerType == Joystick._ControllerType.Movement)
				joys[i].enabled = false;
		}
		NextStep();
	}
	
	private void EnableMoving()
	{
		Joystick[] joys = FindObjectsOfType<Joystick>();
		for (int i = 0; i < joys.Length; i++)
		{
			if (joys[i].ControllerType == Joystick._ControllerType.Movement)
				joys[i].enabled = true;
		}
		NextStep();
	}
	
	private void InifinityAmmo()
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		// Expects weapon slots 0 and 1 to exist. ResetPlayerItems later reads this None marker.
		player.WeaponSlots[0].SlotWeapon.CollectableClipID = Weapon.AmmoType.None;
		player.WeaponSlots[1].SlotWeapon.CollectableClipID = Weapon.AmmoType.None;
		NextStep();
	}

	// Теперь вы - пушка =)
	private void ResetPlayerItems()
	{
		Agent_Human player = Camera.main.GetComponent<Agent_Human>();
		player.Health = player.BaseHealth;
		
		player.WeaponSlots[0].SlotWeapon.Ammo = 0;
		player.WeaponSlots[1].SlotWeapon.Ammo = 0;
		// A weapon put in infinite mode by InifinityAmmo gets a full clip, while any other
		// weapon's clip is emptied. Reserve ammo is zeroed for both slots.
		if (player.WeaponSlots[0].SlotWeapon.CollectableClipID == Weapon.AmmoType.None)
			player.WeaponSlots[0].SlotWeapon.Clip = player.WeaponSlots[0].SlotWeapon.ClipSize;
		else 
			player.WeaponSlots[0].SlotWeapon.Clip = 0;
		if (player.WeaponSlots[1].SlotWeapon.CollectableClipID == Weapon.AmmoType.None)
			player.WeaponSlots[1].SlotWeapon.Clip = player.WeaponSlots[1].SlotWeapon.ClipSize;
		else 
			player.WeaponSlots[1].SlotWeapon.Clip = 0;
		NextStep();
	}
	
	// Поворачивает игрока точно как цель
	private void RotatePlayerAs(string objectname)
	{
		Transform Player = Singleton<LoadGameplayComponent>.GetInstance().PlayerGO.transform;
		Transform obj = GameObject.Find(objectname).transform;
		Player.rotation = obj.rotation;
		NextStep();
	}

	// Поместить игрока в координаты
	private void TeleportPlayerTo(string objectname)
	{
		Transform Player = Singleton<LoadGameplayComponent>.GetInstance().PlayerGO.transform;
		Transform obj = GameObject.Find(objectname).transform;
		// Uses the same downward-ray placement as SetPlayerToPoint, but the player's rotation is
		// left unchanged.
		Ray ray = new Ray(obj.position, Vector3.down);
		RaycastHit info;
		Physics.Raycast(ray,out info,10f);
		CharacterController controller = Player.GetComponent<CharacterController>();
		Vector3 position = info.point - controller.center + new Vector3(0, controller.height/2+Mathf.Epsilon, 0);
		Player.position = position;
		NextStep();
	}

	// Увеличить цели
	private void SetFragGoal(float goal)
	{
		// Doesn't call NextStep, so the sequence waits on this entry until NextStep is called from
		// elsewhere.
		GameObject.Find("ObjectiveManager").SendMessage("SetFragGoal", goal);
	}

	/// <summary>
	/// Sets the timer goal.Таймер дожатия сердец
	/// </summary>
	private void SetTimerGoal(float goal)
	{
		GameObject.Find("ObjectiveManager").SendMessage("SetTimerGoal", goal);
	}

	// Wait for timer
	private void WaitForTimer(float timer)
	{
		// Invoke calls NextStep by name on this component after timer seconds.
		Invoke("NextStep", timer);
	}
	
	// Остановить воспроизведение цикличекого аудиоэлемента
	private void StopLoop(string ObjectName)
	{
		GameObject.Find(ObjectName).GetComponent<AudioLoopPlayer>().Stop();
		NextStep();
	}

	// Воспроизвести цикличекий аудиоэлемент
	private void PlayLoop(string ObjectName)
	{
		GameObject.Find(ObjectName).GetComponent<AudioLoopPlayer>().Play();
		NextStep();
	}
	
	// Смотреть на объект
	private void LookAtSlow(string ObjectName)
	{
		// The LookAt handlers don't call NextStep. The sequence stays here until something else
		// advances it.
		Singleton<CharacterMoveAndLook>.GetInstance().LookAt(GameObject.Find(ObjectName).transform.position,false,false);
	}

	// Смотреть на объект и дальше
	/// <summary>
	/// Looks at and forward.
	/// </summary>
	private void LookAt(string ObjectName)
	{
		Singleton<CharacterMoveAndLook>.GetInstance().LookAt(GameObject.Find(ObjectName).transform.position,false,false);
	}

	/// <summary>
	/// Looks at slowly and Backs.
	/// </summary>
	private void LookAtSlowAndBack(string ObjectName)
	{
		Singleton<CharacterMoveAndLook>.GetInstance().LookAt(GameObject.Find(ObjectName).transform.position,true,true);
	}

	/// <summary>
	/// Looks at and Backs.
	/// </summary>
	private void LookAtAndBack(string ObjectName)
	{
		Singleton<CharacterMoveAndLook>.GetInstance().LookAt(GameObject.Find(ObjectName).transform.position,false,true);
	}
	
	/// <summary>
	/// Установить интенсивность тряски
	/// </summary>
	private void SetShakeAmplitude(float n)
	{
		Singleton<CharacterMoveAndLook>.GetInstance().ShakeAmplitude = n;
		NextStep();
	}
	
	// Остановить тряску
	private void StopShake()
	{
		Singleton<CharacterMoveAndLook>.GetInstance().StopShake();
		NextStep();
	}
	
	// Запустить тряску
	private void StartShake()
	{
		Singleton<CharacterMoveAndLook>.GetInstance().StartShake();
		NextStep();
	}
	
	// Тряска в течение времени 
	private void Shake(float n)
	{
		if (isActiveAndEnabled)
			StartCoroutine(ShakeThat(Singleton<CharacterMoveAndLook>.GetInstance().ShakeAmplitude/10/n));
		NextStep();
	}


	
	/// <summary>
	/// Lowers the amplitude by delta every 0.1 s until it reaches zero or below. Example: amplitude
	/// 2 and n = 3 give delta 2/10/3 ≈ 0.067, so 30 ticks take about 3 s. It then stops the shake
	/// and, one frame later, restores the starting amplitude for later StartShake calls.
	/// </summary>
	private System.Collections.IEnumerator ShakeThat(float delta)
	{
		float Amplitude = Singleton<CharacterMoveAndLook>.GetInstance().ShakeAmplitude;
		Singleton<CharacterMoveAndLook>.GetInstance().StartShake();
		
		while (Singleton<CharacterMoveAndLook>.GetInstance().ShakeAmplitude>0)
		{
			yield return new WaitForSeconds(0.1f); 
			Singleton<CharacterMoveAndLook>.GetInstance().ShakeAmplitude-=delta;
		}
		Singleton<CharacterMoveAndLook>.GetInstance().StopShake();
		yield return null;
		// The restore happens after StopShake, so the saved value is not used by this shake again.
		Singleton<CharacterMoveAndLook>.GetInstance().ShakeAmplitude = Amplitude;
	}

	// Отключить врага
	private void DisableMob()
	{
		Singleton<Dispather>.GetInstance().Respawner.Mob = false;
		NextStep();
	}

	// Включить врага
	private void EnableMob()
	{
		Singleton<Dispather>.GetInstance().Respawner.Mob = true;
		NextStep();
	}
	
	// Переключить на рандомного
	private void SwitchToRandomLM()
	{
		// When the chosen lightmap is a Night one, one battery is also granted through
		// TakeBatteries.
		int lightmap = Utils.RandomRange(0, Singleton<Lightmap_Controller>.GetInstance().Lightmaps.Count-1);
		Singleton<Lightmap_Controller>.GetInstance().LoadLM(lightmap);
		if (Singleton<Lightmap_Controller>.GetInstance().Lightmaps[lightmap].LightmapType == Lightmap_Controller._LigtmapType.Night)
			TakeBatteries(1);
		NextStep();
	}


	// Switch to level with level ID
	private void SwitchToLM(string lightmap)
	{
		Singleton<Lightmap_Controller>.GetInstance().LoadLM(lightmap);
		NextStep();
	}

	// Взрыв
	private void Explode(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
		Singleton<EffectManager>.GetInstance().InstantiateEffect("Explosion", obj.transform.position, Vector3.up, null);
		NextStep();
	}
	
	// Спавн врага
	private void SpawnMob(string ObjectName)
	{
		// If the area returns no point, nothing spawns, but the sequence still advances.
		SpawnPoint Point = GameObject.Find(ObjectName).GetComponent<SpawnArea>().GetRandomPoint();
		if (Point != null)
			Singleton<Dispather>.GetInstance().Respawner.SpawnMob(Point);
		NextStep();
	}
	
	// Удаление объекта из сцены
	private void DestroyObject(string ObjectName)
	{
		Destroy(GameObject.Find(ObjectName));
		NextStep();
	}

	// Сохраняем чекпоинт на чекпоинте
	private void Checkpoint(int checkpointID, string levelID)
	{
		// Мы можем вызвать чекпоинт дважды, но данные в конечном итоге перезапишутся
		// Хак: в slot[1] всегда лежит тяжлое вооружение (brr, boomer shooter!)
		Agent_Human player = Camera.main.GetComponent<Agent_Human>(); 

		// For Checkpoint1–3, levelID is the current level. EndOfLevel passes the next level's ID
		// with checkpoint ID −1, and LoadCheckpoint has no case for −1, so that level starts from
		// its first entry.
		LevelData data = PlayerBinaryDataManager.GetLevelData(levelID);
		LevelData.Checkpoint check = new LevelData.Checkpoint();

		check.CheckpointID = checkpointID;
		check.Health 				= player.Health;
		check.Batteries 			= player.Flashlight.Clip;
		check.LightWeapon 			= player.WeaponSlots[0].SlotWeapon.GoogleIAPKey;
		check.LightWeaponAmmoInClip = player.WeaponSlots[0].SlotWeapon.Clip;
		check.HeavyWeapon 			= player.WeaponSlots[1].SlotWeapon.GoogleIAPKey;
		check.HeavyWeaponAmmoInClip = player.WeaponSlots[1].SlotWeapon.Clip;
		check.HeavyWeaponAmmo		= player.WeaponSlots[1].SlotWeapon.Ammo;
		if (player.HasExtraWeapon)
		{
			check.hasExtraWeapon = player.HasExtraWeapon;
			check.ExtraWeapon 			= player.WeaponSlots[player.WeaponSlots.Count-1].SlotWeapon.GoogleIAPKey;
			check.ExtraWeaponAmmoInClip = player.WeaponSlots[player.WeaponSlots.Count-1].SlotWeapon.Clip;
			check.ExtraWeaponAmmo		= player.WeaponSlots[player.WeaponSlots.Count-1].SlotWeapon.Ammo;
		}
		
		// One entry per ID, so saving the same checkpoint again replaces the earlier entry. It goes
		// last either way, as loading reads only the last entry.
		int i = data.Checkpoints.FindIndex(query => (query.CheckpointID == checkpointID));
		if (i != -1)
			data.Checkpoints.RemoveAt(i);
		data.Checkpoints.Add(check);

		check.CollectedItems = player.Collected;

		PlayerBinaryDataManager.SetLevelData(levelID, data);
	}
	
	// Контрольная точка 1 
	private void Checkpoint1(string position)
	{
		// position isn't read here. LoadCheckpoint reads the same entry's Data as the name of the
		// object to spawn the player at.
		Checkpoint(0, Singleton<Levels_Manager>.GetInstance().currentLevel.ID);
		Singleton<MessageBox>.GetInstance().ShowMessage(Singleton<LocalizationManager>.GetInstance().Localize("<Checkpoint>"), MessageBox.MessageType.Done, 2f, 0.3f);
		NextStep();
	}

	// Контрольная точка 2 
	private void Checkpoint2(string position)
	{
		Checkpoint(1, Singleton<Levels_Manager>.GetInstance().currentLevel.ID);
		Singleton<MessageBox>.GetInstance().ShowMessage(Singleton<LocalizationManager>.GetInstance().Localize("<Checkpoint>"), MessageBox.MessageType.Done, 2f, 0.3f);
		NextStep();
	}

	// Контрольная точка 3 
	private void Checkpoint3(string position)
	{
		Checkpoint(2, Singleton<Levels_Manager>.GetInstance().currentLevel.ID);
		Singleton<MessageBox>.GetInstance().ShowMessage(Singleton<LocalizationManager>.GetInstance().Localize("<Checkpoint>"), MessageBox.MessageType.Done, 2f, 0.3f);
		NextStep();
	}

	private void ShowFireTip()
	{
		Singleton<MessageBox>.GetInstance().ShowFireTip(true);
		NextStep();
	}
	
	private void ShowSilenceTip()
	{
		Singleton<MessageBox>.GetInstance().ShowSilenceTip(true);
		NextStep();
	}
	
	private void ShowInteractTip()
	{
		Singleton<MessageBox>.GetInstance().ShowInteractTip(true);
		NextStep();
	}
	
	// Убийство любого AI_Agent 
	private void Kill(string ObjectName)
	{
		AI_Agent mob = GameObject.Find(ObjectName).GetComponent<AI_Agent>();
		mob.Health = 0;
		NextStep();
	}
	
	// Отображение объекта
	private void ShowObject(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
        // GameObject.Find returns only active objects. An inactive one is looked up instead as a
        // child of the "05_Interaction" object, whose FindChild also sees inactive children.
        obj = obj ?? GameObject.Find("05_Interaction").transform.FindChild(ObjectName).gameObject;
		obj.SetActive(true);
		NextStep();
	}

	// Сокрытие объекта
	private void HideObject(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
        obj = obj ?? GameObject.Find("05_Interaction").transform.FindChild(ObjectName).gameObject;
        obj.SetActive(false);
		NextStep();
	}
	
	// Завершение уровня
	private void EndOfLevel()
	{
		// No NextStep is called, so later entries run only if something else advances the
		// sequence.
		Singleton<Dispather>.GetInstance().Respawner.StopSpawn();
		
		Checkpoint(-1, Singleton<Levels_Manager>.GetInstance().currentLevel.NextLevelID);
		Camera.main.transform.parent.BroadcastMessage("LevelComplete", SendMessageOptions.DontRequireReceiver);
		Singleton<MessageBox>.GetInstance().ShowMessage(Singleton<LocalizationManager>.GetInstance().Localize("<LevelCompleted>"), MessageBox.MessageType.Done, 2f, 0.3f);
	}

	// Ждать действия игрока
	private void WaitForAction()
	{
		// Пустой метод: сценарий продолжится, когда NextStep вызовут извне.
	}

	// Задать цель
	private void GoTo(string ObjectName)
	{
		// The three GoTo handlers only set the objective target and don't advance. The sequence
		// waits on this entry.
		GameObject.Find("ObjectiveManager").SendMessage("SetGoToTarget", ObjectName);
	}

	private void GoToHidden(string ObjectName)
	{
		GameObject.Find("ObjectiveManager").SendMessage("SetGoToTargetHidden", ObjectName);
	}

    private void GoToAIAgent(string ObjectName)
    {
        GameObject.Find("ObjectiveManager").SendMessage("SetGoToTargetMoving", ObjectName);
    }
	

	// Заблокировать объект взаимодействия
	private void LockDoor(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
		// SendMessage's default options require a receiver, so Unity logs an error if no component
		// on the target has Lock. The same applies to the four handlers below.
		obj.SendMessage("Lock");
		NextStep();
	}
	
	// Разблокировать объект взаимодействия
	private void UnlockDoor(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
		obj.SendMessage("Unlock");
		NextStep();
	}

	// Разрешить взаимодействие с объектом
	private void EnableInteraction(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
		obj.SendMessage("Enable");
		NextStep();
	}

	// Запретить взаимодействие с объектом
	private void DisableInteraction(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
		obj.SendMessage("Disable");
		NextStep();
	}

	// Симулировать взаимодействие с объектом
	private void Interact(string ObjectName)
	{
		GameObject obj = GameObject.Find(ObjectName);
		obj.SendMessage("Interact", true);
		NextStep();
	}

	// Воизпроизвести реплику диалога
	// Parameter: index of line in binary script
	// Locale - check than first
	private void ShowDialogue(float n)
	{
		// When the key has a localization, the localized text is cut into chunks of whole
		// sentences, each under 300 characters. Each chunk is inserted as a new ShowDialogue entry
		// right after the current one, and NextStep then plays the first chunk. Otherwise the line
		// goes straight to the Dialogue display, and the sequence waits there.
		if (Singleton<LocalizationManager>.GetInstance().HasLocalization(binaryScript.Dialogues[(int)n].Text))
		{
			int LinesCount = 1;
			int maxlength = 300;
			string output = Singleton<LocalizationManager>.GetInstance().Localize(binaryScript.Dialogues[(int)n].Text);
			string[] sentences = phraseparser.Split(output);
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < sentences.Length; i++)
			{
				// Example with sentences of 200, 150 and 120 characters. The first fits (201 with
				// the space). The second would reach 351, so chunk 1 is flushed. The second and
				// third make 271 and are flushed after the loop as chunk 2.
				if (builder.Length + sentences[i].Length >= maxlength)
				{
					// A single sentence that is 300 characters or longer becomes its own chunk,
					// without the trailing space.
					if (builder.Length == 0)
					{
						builder.Append(sentences[i]);
						AddSplittedDialogue((int)n, ref builder, LinesCount);
						LinesCount++;
						continue;
					}
					else
					{
						AddSplittedDialogue((int)n, ref builder, LinesCount);
						LinesCount++;
					}
				}
				builder.Append(sentences[i]);
				builder.Append(" ");
			}

			// let last part go!
			if (builder.Length > 0)
			{
				AddSplittedDialogue((int)n, ref builder, LinesCount);
				LinesCount++;
			}
			
			// Skips the keyed entry itself, so the inserted chunk entries are what get shown.
			NextStep();
		}
		else
		{
			// isContinue tells the display whether another dialogue entry follows directly.
			bool isContinue = (index+1)<LevelScript.Count && LevelScript[index+1].Method == Methods.ShowDialogue.ToString();
			Singleton<Dialogue>.GetInstance().ShowDialogue(binaryScript.Dialogues[((int)n)].actor, 
			                         binaryScript.Dialogues[(int)n].Text, isContinue);
		}
		
	}

	/// <summary>
	/// Appends the chunk as a new DialogueEntry with the original actor. It then inserts a
	/// skippable step at index + increment, pointing at the chunk's Dialogues index, so increments
	/// 1, 2, 3 keep the chunks in order. builder is passed by ref so the caller continues with the
	/// fresh, empty builder.
	/// </summary>
	private void AddSplittedDialogue(int currentdialogue, ref StringBuilder builder, int increment)
	{
		DialogueEntry newdialogue = new DialogueEntry();
		newdialogue.actor = binaryScript.Dialogues[currentdialogue].actor;
		newdialogue.Text = builder.ToString();
		
		binaryScript.Dialogues.Add(newdialogue);
		// Data is a float (Count − 1f) because ShowDialogue takes a float and casts it back to an
		// int index.
		LevelScript.Insert(index + increment, new ScriptEntry(Methods.ShowDialogue.ToString(), binaryScript.Dialogues.Count - 1f, true));
		
		builder = new StringBuilder();
	}

	//---------------------------------ARENA----------------
	// Включает режим спавна на указанное время, в секундах.
	private void ArenaOn(float n)
	{
		Singleton<Dispather>.GetInstance().Respawner.ArenaOn();
		// A duration of zero leaves arena mode on until an ArenaOff entry. A positive duration
		// schedules ArenaOffNostep, which switches it off without advancing, because the sequence
		// has already moved on.
		if (n > Mathf.Epsilon)
		{
			Invoke("ArenaOffNostep",n);
		}
		NextStep();
	}
	
	// Выключает режим спавна
	private void ArenaOffNostep()
	{
		Singleton<Dispather>.GetInstance().Respawner.ArenaOff();
	}
	
	private void ArenaOff()
	{
		Singleton<Dispather>.GetInstance().Respawner.ArenaOff();
		NextStep();
	}

	// Спавн определенного типа врагов в указанных координатах
	private void SpawnDoctorZombie(string ObjectName)
	{
		// Each Spawn…Zombie handler spawns the named enemy type at the SpawnPoint component of the
		// named object, then advances.
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Doctor");
		NextStep();
	}

	private void SpawnWorkerZombie(string ObjectName)
	{
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Worker");
		NextStep();
	}

	private void SpawnOfficeZombie(string ObjectName)
	{
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Office");
		NextStep();
	}

	private void SpawnHomelessZombie(string ObjectName)
	{
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Homeless");
		NextStep();
	}

	private void SpawnMilitaryZombie(string ObjectName)
	{
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Military");
		NextStep();
	}

	private void SpawnCivillianZombie(string ObjectName)
	{
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Civillian");
		NextStep();
	}

	private void SpawnPoliceZombie(string ObjectName)
	{
		Singleton<Dispather>.GetInstance().Respawner.Spawn(GameObject.Find(ObjectName).GetComponent<SpawnPoint>(),"Police");
		NextStep();
	}
	
	private void StartSpawn()
	{
		Singleton<Dispather>.GetInstance().Respawner.StartSpawn();
		NextStep();
	}
	
	private void StopSpawn()
	{
		Singleton<Dispather>.GetInstance().Respawner.StopSpawn();
		NextStep();
	}
	#endregion
}
