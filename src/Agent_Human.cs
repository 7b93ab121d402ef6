/*
 * Runs the player character: health with a damage flash and an overheal drain, two weapon slots
 * plus optional extra slots, grenades, medkits, flashlight, auto-fire and the end-of-game screens.
 * Init must run first. It subscribes dispatcher signals, loads the weapons and wires the
 * ammo-pickup and UI events. Each frame Update handles keys, auto-fires at objects on the enemy
 * layer and fades the damage overlay. The flags FireEnabled and GameEnabled gate actions. Swaps,
 * throws and medkit use clear FireEnabled until their camera animation ends, while death, abort
 * and level completion clear both, and nothing here sets GameEnabled back to true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using SVGImporter;

public class Agent_Human : AI_Agent
{
    /// <summary>
    /// Serialized pair shown in the Inspector; slots named "Extra" are the ones RemoveExtraWeapons
    /// deletes.
    /// </summary>
    [System.Serializable]
    public class WeaponSlot
    {
        public string SlotName;
        public Weapon SlotWeapon;
    }
    /// <summary>
    /// Layer index that AutoFire checks on the raycast hit to decide whether to start firing.
    /// </summary>
    private const int EnemyLayer = 11;
    /// <summary>
    /// Ids passed to Collect are appended in arrival order; duplicates are added again, not merged.
    /// </summary>
    public List<string> Collected = new List<string>();

    public bool isInited;
    public bool isTarget = true;

    /// <summary>
    /// Cleared during weapon swaps, grenade throws and medkit use and after the game ends;
    /// AutoFire, ThrowGrenade, UseMedkit and weapon switching all check it.
    /// </summary>
    private bool FireEnabled = true;
    /// <summary>
    /// Set false by Die, InterruptGame and LevelComplete; TakeDamage and CheckDie ignore later
    /// calls, so death runs once.
    /// </summary>
    private bool GameEnabled = true;

    public void Collect(string id)
    {
        Collected.Add(id);
    }

    #region Weapons
    [Header("Weapons")]
    public Material Gloves;
    public List<WeaponSlot> WeaponSlots;
    public Camera WeaponCamera;
    private Weapon _CurrentWeapon;
    public Weapon CurrentWeapon
    {
        get
        {
            return _CurrentWeapon;
        }

        // Also pushes the weapon to ZoomControl, so assign through the property rather than the
        // backing field.
        set
        {
            _CurrentWeapon = value;
            Singleton<ZoomControl>.GetInstance().CurrentWeapon = CurrentWeapon;
        }
    }

    /// <summary>
    /// Index into WeaponSlots of the shown weapon; ChangeWeapon wraps it back into range.
    /// </summary>
    private int WeaponIndex;
    #endregion

    #region UpdateUI
    [Header("Weapons UI")]
    public Text Clip;
    public Text Ammo;
    public Slider ClipSlider;
    public Button GrenadeThrow;
    public Button MedkitUse;
    #endregion

    #region Grenade
    [Header("Grenade")]
    public Weapon Grenade;
    #endregion

    #region Medkit
    [Header("Medkit")]
    public Weapon Medkit;
    #endregion

    #region Flashlight
    [Header("Flashlight")]
    public Weapon_Flashlight Flashlight;
    #endregion

    #region UI
    [Header("UI")]
    public SVGImage WeaponIcon;
    public GameObject DamageUI;
    private Image DamageImage;
    private Material DamageMaterial;
    public GameObject DieUI;
    public GameObject GameOverUI;
    public GameObject EndGameUI;
    public GameObject LevelCompleteUI;
    public GameObject Statistics;
    private GameObject GunCamera;
    #endregion

    /// <summary>
    /// Alpha of the red damage overlay. Each health drop sets it to 1, DamageAnimation lowers it by
    /// frame time, and it is then parked at -999 so the reset branch runs only once.
    /// </summary>
    private float DamageAnimationValue;

    private Rigidbody rigid;
    private CharacterController controller;

    #region Health
    /// <summary>
    /// Starts at 100. The setter clamps it to 0..999, but OverHeal writes to it directly.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _PlayerHealth = 100;

    /// <summary>
    /// Invoked after every setter write and every OverHeal tick; Init adds CheckDie here, so any
    /// drop to zero leads to Die.
    /// </summary>
    public System.Action onPlayerHealthChanged;
    public override int Health
    {
        get
        {
            return _PlayerHealth;
        }

        set
        {
            Singleton<StatisticsManager>.GetInstance().Health = value;
            // Compared before the assignment below, so only a drop restarts the overlay flash.
            if (value < _PlayerHealth)
            {
                DamageAnimationValue = 1;
            }

            // Each raise above BaseHealth starts its own drain, so repeated overheals drain at the
            // same time. A drop, such as a hit during an overheal, starts none.
            if (value > BaseHealth && value > _PlayerHealth && isActiveAndEnabled)
            {
                StartCoroutine(OverHeal());
            }


            // Example: 1200 is stored as 999 and -5 as 0; the statistics line above receives the
            // unclamped value.
            _PlayerHealth = Mathf.Clamp(value, 0, 999);

            PlayerBinaryDataManager.UpdateUI();

            if (onPlayerHealthChanged != null)
            {
                onPlayerHealthChanged();
            }
        }
    }

    /// <summary>
    /// Drains one point per second for 21 ticks (i runs from 0 to 20 inclusive), so 130 falls to
    /// 109 over about 21 seconds of scaled time. It writes the backing field, so the ticks neither
    /// flash the overlay nor start another drain, yet they still reach CheckDie through the
    /// callback.
    /// </summary>
    private IEnumerator OverHeal()
    {
        Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_i_do_not_know_when_i_die);

        for (int i = 0; i <= 20; i++)
        {
            _PlayerHealth -= 1;
            PlayerBinaryDataManager.UpdateUI();

            if (onPlayerHealthChanged != null)
            {
                onPlayerHealthChanged();
            }

            yield return new WaitForSeconds(1);
        }
    }
    #endregion

    #region Player
    public override void Init()
    {
        isInited = false;
        // Routes game signals to the same methods the keyboard shortcuts in Update call.
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_PlayerAbortGame, InterruptGame);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_PlayerDie, Die);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_LevelComplete, LevelComplete);

        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_PlayerUseMedkit, UseMedkit);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_PlayerThrowGrenade, ThrowGrenade);

        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_Weapon_Next, NextWeapon);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_Weapon_Prev, PrevWeapon);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_Weapon_Reload, Reload);

        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.G_PlayerFlashlight_Toggle, FlashlightToggle);

        Singleton<NewAI>.GetInstance().RegisterHuman(Camera.main.gameObject);

        #region LoadWeapons
        // Load must return at least four weapons in this order: two slot weapons, then the medkit,
        // then the grenade. WeaponSlots must already hold two entries.
        Weapon[] Weapons = Singleton<LoadWeapons>.GetInstance().Load();
        WeaponSlots[0].SlotWeapon = Weapons[0];
        WeaponSlots[1].SlotWeapon = Weapons[1];
        Medkit = Weapons[2];
        Grenade = Weapons[3];
        #endregion

        // These are shown only during their own animations in _UseMedkit and _ThrowGrenade.
        Medkit.gameObject.SetActive(false);
        Grenade.gameObject.SetActive(false);

        Gloves.SetColor("_Color", GetGlovesColor());

        // Removing the handler first means a repeated Init does not leave KillsByWeapon subscribed
        // twice; it is added again near the end.
        Singleton<StatisticsManager>.GetInstance().OnFrag -= KillsByWeapon;

        Singleton<Dispather>.GetInstance().Ad.LoadAD();

        // The physics bodies live on the parent object. The rigidbody stays kinematic until death
        // or a fatal explosion lets the body fall.
        rigid = transform.parent.gameObject.GetComponent<Rigidbody>();
        controller = transform.parent.gameObject.GetComponent<CharacterController>();

        GunCamera = GameObject.FindGameObjectWithTag("GunCamera");

        Singleton<StatisticsManager>.GetInstance().Reset();
        Singleton<GameSparksServices>.GetInstance().SendLevelStart();

        onPlayerHealthChanged += new System.Action(CheckDie);

        InputAxisWrapper.EnableInput = true;
        rigid.isKinematic = true;

        // These static events outlive this component, which is why OnDestroy removes both. The
        // direct AutoFireToggle call reads the current setting before any update arrives.
        PlayerBinaryDataManager.UpdateData += EndFire;
        PlayerBinaryDataManager.UpdateData += AutoFireToggle;
        AutoFireToggle();

        WeaponIndex = 0;
        CurrentWeapon = WeaponSlots[WeaponIndex].SlotWeapon;
        WeaponIcon.vectorGraphics = CurrentWeapon.WeaponIcon as SVGAsset;
        WeaponIcon.GetComponentInChildren<Text>().text = CurrentWeapon.WeaponName;
        UpdatePlayerSpeed();

        // Every slot weapon starts hidden and is subscribed to ammo pickups; only the current one
        // is shown again below.
        foreach (WeaponSlot ws in WeaponSlots)
        {
            ws.SlotWeapon.gameObject.SetActive(false);
            OnAmmoPickup += ws.SlotWeapon._CollectAmmo;
        }

        OnAmmoPickup += Flashlight._CollectAmmo;
        CurrentWeapon.gameObject.SetActive(true);

        // Must follow the CurrentWeapon assignment, because it subscribes to the current weapon's
        // events.
        SetUI();

        OnAmmoPickup += Grenade._CollectAmmo;
        OnAmmoPickup += Medkit._CollectAmmo;
        // Multicast handlers run in subscription order, so CheckAllAmmo sees the counts after
        // every other handler has taken its ammo.
        OnAmmoPickup += CheckAllAmmo;

        Singleton<StatisticsManager>.GetInstance().OnFrag += KillsByWeapon;

        CheatingDetectionStart();
        isInited = true;
    }

    /// <summary>
    /// Unlocks the achievement when both slot weapons hold ClipSize * MaxClips reserve ammo (e.g.
    /// 30 * 4 = 120) and grenades and medkits are both at 5. Only slots 0 and 1 are read, so extra
    /// slots do not count.
    /// </summary>
    void CheckAllAmmo(int id)
    {
        if (WeaponSlots[0].SlotWeapon.Ammo == WeaponSlots[0].SlotWeapon.ClipSize * WeaponSlots[0].SlotWeapon.MaxClips &&
            WeaponSlots[1].SlotWeapon.Ammo == WeaponSlots[1].SlotWeapon.ClipSize * WeaponSlots[1].SlotWeapon.MaxClips &&
            Grenade.Ammo == 5 && Medkit.Ammo == 5)
        {
            Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_now_lets_play);
        }
    }

    void CheatingDetectionStart()
    {
    }

    void CheatingDetectionStop()
    {
    }

    void Cheater()
    {
    }

    /// <summary>
    /// The keyboard shortcuts mirror the dispatcher signals. AutoFire and the overlay fade run even
    /// while keyboard input is disabled.
    /// </summary>
    void Update()
    {
        if (!InputAxisWrapper.DisableKeyboardInput)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                Reload();
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                NextWeapon();
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                PrevWeapon();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                ThrowGrenade();
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                Singleton<ZoomControl>.GetInstance().ZoomToggle();
            }
        }

        AutoFire();

        DamageAnimation();
    }

    /// <summary>
    /// Fades the alpha by Time.deltaTime from 1, so at normal time scale the flash lasts about a
    /// second; under the 0.2 slow motion of LevelCompleteCoroutine it lasts about five.
    /// </summary>
    private void DamageAnimation()
    {
        if (DamageImage == null)
        {
            DamageImage = DamageUI.GetComponent<Image>();
        }

        if (DamageImage != null && DamageImage.material != null)
        {
            DamageMaterial = DamageImage.material;
        }

        if (DamageAnimationValue > Mathf.Epsilon)
        {
            if (!DamageUI.activeSelf)
            {
                DamageUI.SetActive(true);
            }

            DamageAnimationValue -= Time.deltaTime;
            DamageMaterial.SetColor("_Color", new Color(0.5f, 0, 0, DamageAnimationValue));
        }
        else
        {
            // -999 is below -1, so after one reset frame this branch is skipped until the next hit
            // raises the value again.
            if (DamageAnimationValue > -1)
            {
                DamageMaterial.SetColor("_Color", new Color(0.5f, 0, 0, 0));
                DamageAnimationValue = -999;
                if (DamageUI.activeSelf)
                {
                    DamageUI.SetActive(false);
                }
            }
        }
    }

    private RaycastHit AimHit;
    private bool AutoFireLocal;

    /// <summary>
    /// Casts from this object along its forward axis, up to the current weapon's MaxRange. A hit on
    /// EnemyLayer starts firing, while a miss or any other layer stops it. This runs every frame,
    /// so the isFiring guards in StartFire and EndFire keep the weapon from being restarted.
    /// </summary>
    void AutoFire()
    {
        if (AutoFireLocal && FireEnabled)
        {
            if (Physics.Raycast(gameObject.transform.position,gameObject.transform.forward, out AimHit, CurrentWeapon.MaxRange))
            {
                if (AimHit.collider.gameObject.layer == EnemyLayer)
                {
                    StartFire();
                }
                else
                {
                    EndFire();
                }
            }
            else
            {
                EndFire();
            }
        }
    }

    /// <summary>
    /// Removes the static UpdateData handlers added in Init, so the manager does not call into this
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (Singleton<NewAI>.GetInstance() != null)
        {
            Singleton<NewAI>.GetInstance().RemoveNeutralUnit(gameObject);
        }
        PlayerBinaryDataManager.UpdateData -= EndFire;
        PlayerBinaryDataManager.UpdateData -= AutoFireToggle;
        CheatingDetectionStop();
    }

    #endregion

    #region Weapon

    /// <summary>
    /// Subscribes the text and slider updaters to the current weapon and invokes both events once,
    /// so the UI shows values at once. ChangeWeapon unsubscribes the old weapon before calling
    /// this, which keeps one subscription per weapon.
    /// </summary>
    void SetUI()
    {
        CurrentWeapon.onClipChanged += ClipChanged;
        CurrentWeapon.onAmmoChanged += AmmoChanged;
        ClipSlider.maxValue = CurrentWeapon.ClipSize;

        if (CurrentWeapon.onClipChanged != null)
        {
            CurrentWeapon.onClipChanged();
        }
        if (CurrentWeapon.onAmmoChanged != null)
        {
            CurrentWeapon.onAmmoChanged();
        }
    }

    /// <summary>
    /// Goes through the Health setter, so a hit triggers clamping, the overlay flash, the UI update
    /// and, through CheckDie, death at zero.
    /// </summary>
    public override void TakeDamage(int DamageValue)
    {
        if (!GameEnabled)
        {
            return;
        }

        Health -= DamageValue;
        Singleton<StatisticsManager>.GetInstance().Bites++;
    }

    IEnumerator DamageUICoroutine()
    {
        yield return null;
        DamageUI.SetActive(true);

        if (DamageImage == null)
        {
            DamageImage = DamageUI.GetComponent<Image>();
        }

        if (DamageImage != null && DamageImage.material != null)
        {
            DamageMaterial = DamageImage.material;
        }

        float DamageUIValue = 1;
        while (DamageUIValue > Mathf.Epsilon)
        {
            DamageUIValue -= Time.deltaTime;
            DamageMaterial.SetColor("_Color", new Color(0.5f, 0, 0, DamageUIValue));
            yield return null;
        }
        DamageMaterial.SetColor("_Color", new Color(0.5f, 0, 0, 0));
        DamageUI.SetActive(false);
    }

    /// <summary>
    /// Damage falls between BaseHealth minus a tenth and BaseHealth - 1, e.g. the bounds 90 and 99
    /// for 100, so it kills only when health is already that low. On a fatal hit Die has already
    /// run through CheckDie before the check below; this branch then launches the body with
    /// explosion force and torque.
    /// </summary>
    public void Explosion(Vector3 position)
    {
        TakeDamage(Utils.RandomRange(BaseHealth - BaseHealth / 10, BaseHealth - 1));

        if (Health <= 0)
        {
            Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_i_believe_i_can_fly);
            InputAxisWrapper.EnableInput = false;

            if (rigid == null)
            {
                rigid = GetComponent<Rigidbody>();
            }

            controller.enabled = false;
            rigid.isKinematic = false;
            rigid.AddExplosionForce(50000, position, 10, 10);
            rigid.AddTorque(Vector3.one * 5);
        }
    }

    /// <summary>
    /// GameEnabled stops later health changes at or below zero from running Die a second time.
    /// </summary>
    private void CheckDie()
    {
        if (Health <= 0 && GameEnabled)
        {
            Die();
        }
    }

    /// <summary>
    /// The achievement fires when the medkit supply is still full at death.
    /// </summary>
    public override void Die()
    {
        if (Medkit.Ammo == Medkit.ClipSize * Medkit.MaxClips)
        {
            Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_it_does_not_change_anything);
        }

        Singleton<StatisticsManager>.GetInstance().Bites = -999;
        Singleton<Dispather>.GetInstance().Analytics.SendEvent("Player", "Die");
        GameEnabled = false;
        GunCamera.SetActive(false);
        InputAxisWrapper.EnableInput = false;
        FireEnabled = false;
        EndFire();
        Singleton<StatisticsManager>.GetInstance().StopAllCoroutines();
        DieUI.SetActive(true);

        // StartCoroutine needs an active component, hence this check here and the matching checks
        // elsewhere.
        if (isActiveAndEnabled)
        {
            StartCoroutine(DiePlayer());
        }
    }

    /// <summary>
    /// Hands the body to physics: it disables the controller, drops kinematic mode, clears velocity
    /// a frame later, then nudges the body backwards with a spin. After 5 seconds of scaled time
    /// the game-over and statistics screens appear.
    /// </summary>
    IEnumerator DiePlayer()
    {
        controller.enabled = false;
        rigid.isKinematic = false;

        yield return null;

        rigid.velocity = Vector3.zero;

        yield return null;

        rigid.AddForce(-transform.forward * 5);
        rigid.AddTorque(Vector3.one * 5);

        yield return new WaitForSeconds(5);
        UIManager.SetSprite(GameOverUI);
        ChangeUI();
        GameOverUI.SetActive(true);
        Statistics.SetActive(true);
    }

    /// <summary>
    /// Unlike Die, this restores time scale 1 and shows the end screen at once, with no death
    /// animation or achievement check.
    /// </summary>
    public void InterruptGame()
    {
        Singleton<StatisticsManager>.GetInstance().Bites = -999;
        Singleton<Dispather>.GetInstance().Analytics.SendEvent("Player", "Interrupt");
        Singleton<TimeController>.GetInstance().SetTimeScale(1, true);
        InputAxisWrapper.EnableInput = false;
        FireEnabled = false;
        EndFire();
        GameEnabled = false;
        Singleton<StatisticsManager>.GetInstance().StopAllCoroutines();
        UIManager.SetSprite(EndGameUI);
        ChangeUI();
        EndGameUI.SetActive(true);
        Statistics.SetActive(true);
    }

    public void LevelComplete()
    {
        Singleton<Dispather>.GetInstance().Analytics.SendEvent("Player", "Complete");
        InputAxisWrapper.EnableInput = false;
        FireEnabled = false;
        EndFire();
        GameEnabled = false;
        Singleton<StatisticsManager>.GetInstance().StopAllCoroutines();
        Singleton<Levels_Manager>.GetInstance().CompleteLevel();

        if (isActiveAndEnabled)
        {
            StartCoroutine(LevelCompleteCoroutine());
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so at 0.2 the one-second wait takes about five real seconds
    /// before the complete screen appears and normal speed returns.
    /// </summary>
    IEnumerator LevelCompleteCoroutine()
    {
        Singleton<TimeController>.GetInstance().SetTimeScale(0.2f, true);

        yield return new WaitForSeconds(1);
        UIManager.SetSprite(LevelCompleteUI);
        ChangeUI();
        LevelCompleteUI.SetActive(true);
        Statistics.SetActive(true);
        Singleton<TimeController>.GetInstance().SetTimeScale(1, true);
    }

    /// <summary>
    /// Switches screens by toggling the root objects of DieUI and Statistics; if both share one
    /// root, the second call leaves it active.
    /// </summary>
    void ChangeUI()
    {
        DieUI.transform.root.gameObject.SetActive(false);
        Statistics.transform.root.gameObject.SetActive(true);
    }

    void KeyInput()
    {

    }

    /// <summary>
    /// The flashlight's isFiring flag serves as its on state.
    /// </summary>
    public void FlashlightToggle()
    {
        if (!Flashlight.isFiring)
        {
            Flashlight.FlashlightOn();
        }
        else
        {
            Flashlight.FlashlightOff();
        }
    }

    /// <summary>
    /// With no grenades, this opens the reward UI and passes RewardGrenades as the callback.
    /// Otherwise a weapon with HasGrenade fires from its launcher; if not, the hand-throw animation
    /// runs, and that path does not change Grenade.Ammo here.
    /// </summary>
    public void ThrowGrenade()
    {
        if (FireEnabled)
        {
            if (Grenade.Ammo <= 0)
            {
                Singleton<RuntimeUIManager>.GetInstance().GetItems(RewardGrenades);
            }
            else
            {
                if (CurrentWeapon.HasGrenade)
                {
                    FireGrenade();
                }
                else
                {
                    if (isActiveAndEnabled)
                    {
                        StartCoroutine(_ThrowGrenade());
                    }

                    if (PlayerBinaryDataManager.UpdateUI != null)
                    {
                        PlayerBinaryDataManager.UpdateUI();
                    }
                }
            }
        }
    }

    public bool HasExtraWeapon;

    [Space(10f)]
    public PhysicMaterial GrenadeFromLauncher;

    private bool GrenadeLauncherCD;

    public GameObject GrenadeIcon;
    public GameObject GrenadeLauncherIcon;

    /// <summary>
    /// Blocked while reloading or within the 2-second cooldown. Spawns the projectile effect one
    /// unit ahead of the weapon's GrenadeLauncher attachment, which must exist, because Find
    /// returns null when no attachment matches.
    /// </summary>
    void FireGrenade()
    {
        if (CurrentWeapon.Reloading || GrenadeLauncherCD)
        {
            return;
        }
        if (isActiveAndEnabled)
        {
            StartCoroutine(GrenadeLauncherCooldown());
        }

        Grenade.Ammo -= 1;
        if (PlayerBinaryDataManager.UpdateUI != null)
        {
            PlayerBinaryDataManager.UpdateUI();
        }

        Singleton<EffectManager>.GetInstance().InstantiateEffect(GrenadeFromLauncher, CurrentWeapon.Attachments.Find(query => query.Type == Weapon.AttachmentType.GrenadeLauncher).AttachmentObject.transform.position + transform.forward, transform.forward, null, 1.5f);
    }

    IEnumerator GrenadeLauncherCooldown()
    {
        GrenadeLauncherCD = true;
        yield return new WaitForSeconds(2);
        GrenadeLauncherCD = false;
    }

    /// <summary>
    /// Lowers the weapon camera, swaps the current weapon for the grenade model and starts its
    /// throw, then raises the camera. After a 0.8 s wait it reverses the swap. FireEnabled stays
    /// false throughout, so no other action can start mid-sequence.
    /// </summary>
    IEnumerator _ThrowGrenade()
    {
        FireEnabled = false;
        EndFire();
        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(-85, 0, 0), 2));
        }
        CurrentWeapon.gameObject.SetActive(false);

        Grenade.AnimatorRewind();
        Grenade.gameObject.SetActive(true);
        Grenade.StartFire();

        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(0, 0, 0), 2));
        }

        yield return new WaitForSeconds(0.8f);

        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(-85, 0, 0), 2));
        }
        CurrentWeapon.gameObject.SetActive(true);
        Grenade.gameObject.SetActive(false);

        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(0, 0, 0), 2));
        }
        FireEnabled = true;
    }

    /// <summary>
    /// Counts loaded and reserve medkits together; the reward UI opens with RewardMedkit as
    /// callback only when both are zero.
    /// </summary>
    public void UseMedkit()
    {
        if (FireEnabled && isActiveAndEnabled)
        {
            if (Medkit.Ammo + Medkit.Clip == 0)
            {
                Singleton<RuntimeUIManager>.GetInstance().GetItems(RewardMedkit);
            }
            else
            {
                StartCoroutine(_UseMedkit());
                if (PlayerBinaryDataManager.UpdateUI != null)
                {
                    PlayerBinaryDataManager.UpdateUI();
                }
            }
        }
    }

    /// <summary>
    /// Both rewards add to the saved counts in PlayerBinaryDataManager (3 grenades or 1 medkit),
    /// not to the weapon objects directly.
    /// </summary>
    public void RewardGrenades()
    {
        PlayerBinaryDataManager.WeaponsData.Grenades += 3;
        if (PlayerBinaryDataManager.UpdateUI != null)
        {
            PlayerBinaryDataManager.UpdateUI();
        }
    }

    public void RewardMedkit()
    {
        PlayerBinaryDataManager.WeaponsData.Medkits++;
        if (PlayerBinaryDataManager.UpdateUI != null)
        {
            PlayerBinaryDataManager.UpdateUI();
        }
    }

    /// <summary>
    /// Follows the same lower, swap and raise pattern as _ThrowGrenade, with a 1.2-second hold
    /// while the medkit plays.
    /// </summary>
    IEnumerator _UseMedkit()
    {
        FireEnabled = false;
        EndFire();
        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(-85, 0, 0), 2));
        }
        Medkit.gameObject.SetActive(true);

        Medkit.StartFire();

        yield return new WaitForSeconds(1.2f);

        Medkit.gameObject.SetActive(false);
        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(0, 0, 0), 2));
        }
        FireEnabled = true;
    }

    /// <summary>
    /// If the key matches a weapon already in a slot, the weapon_mg_l86a1 key is loaded instead.
    /// The new slot is appended hidden, named Extra, and removed through RemoveExtraWeapons when
    /// its weapon runs out of ammo. Call this before AddExtraWeaponClip, which targets the last
    /// slot.
    /// </summary>
    public void AddExtraWeapon(string key)
    {
        for (int i = 0; i < WeaponSlots.Count; i++)
        {
            if (WeaponSlots[i].SlotWeapon.GoogleIAPKey.ToString() == key)
            {
                key = IAPid.weapon_mg_l86a1.ToString();
            }
        }

        WeaponSlots.Add(new WeaponSlot());
        WeaponSlots[WeaponSlots.Count - 1].SlotName = "Extra";
        WeaponSlots[WeaponSlots.Count - 1].SlotWeapon = Singleton<LoadWeapons>.GetInstance().LoadWeaponForce(key);
        WeaponSlots[WeaponSlots.Count - 1].SlotWeapon.gameObject.SetActive(false);
        WeaponSlots[WeaponSlots.Count - 1].SlotWeapon.OutOfAmmo += RemoveExtraWeapons;
    }

    /// <summary>
    /// Collects one clip per count into the last slot, then switches to that slot by absolute
    /// index. HasExtraWeapon then blocks NextWeapon and PrevWeapon until RemoveExtraWeapons runs.
    /// </summary>
    public void AddExtraWeaponClip(int clips)
    {
        for (int i = 0; i < clips; i++)
        {
            WeaponSlots[WeaponSlots.Count - 1].SlotWeapon._CollectAmmo(WeaponSlots[WeaponSlots.Count - 1].SlotWeapon.CollectableClipID);
        }
        if (isActiveAndEnabled)
        {
            StartCoroutine(ChangeWeapon(WeaponSlots.Count - 1, false));
        }
        HasExtraWeapon = true;
    }

    /// <summary>
    /// The coroutine runs synchronously until its first yield, so WeaponIndex is already 0 before
    /// the Extra slots are removed, and the later swap reads slot 0.
    /// </summary>
    public void RemoveExtraWeapons()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(ChangeWeapon(0, false));
        }

        WeaponSlots.RemoveAll(query => query.SlotName == "Extra");
        HasExtraWeapon = false;
    }

    void ClipChanged()
    {
        Clip.text = CurrentWeapon.Clip.ToString();
        ClipSlider.value = CurrentWeapon.Clip;
    }

    void AmmoChanged()
    {
        // Weapons whose ammo type is Infinity show the ∞ sign instead of a count.
        Ammo.text = CurrentWeapon.CollectableClipID == Weapon.AmmoType.Infinity ? "∞" : CurrentWeapon.Ammo.ToString();
    }

    private System.Action<int> OnAmmoPickup;

    /// <summary>
    /// Every handler subscribed in Init receives the id: both slot weapons, flashlight, grenade,
    /// medkit and the full-ammo check.
    /// </summary>
    public void CollectAmmo(int id)
    {
        if (OnAmmoPickup != null)
        {
            OnAmmoPickup(id);
        }
    }

    void KillsByWeapon()
    {
        
    }

    /// <summary>
    /// Adds a NewAI noise beacon at the player position with the weapon's Loudness, once each time
    /// firing starts.
    /// </summary>
    public void StartFire()
    {
        if (CurrentWeapon != null && !CurrentWeapon.isFiring)
        {
            CurrentWeapon.StartFire();
            Singleton<NewAI>.GetInstance().AddBeacon(transform.position, CurrentWeapon.Loudness, false);
        }
    }

    public void EndFire()
    {
        if (CurrentWeapon != null && CurrentWeapon.isFiring)
        {
            CurrentWeapon.EndFire();
        }
    }

    void AutoFireToggle()
    {
        AutoFireLocal = PlayerBinaryDataManager.SettingsData.AutoFire;
    }

    public void Reload()
    {
        CurrentWeapon.Reload();
    }

    /// <summary>
    /// Both directions are disabled while an extra weapon is equipped and during any animation that
    /// clears FireEnabled.
    /// </summary>
    public void NextWeapon()
    {
        if (FireEnabled && 
            !HasExtraWeapon && 
            isActiveAndEnabled)
        {
            StartCoroutine(ChangeWeapon(1));
        }

    }

    public void PrevWeapon()
    {
        if (FireEnabled &&
            !HasExtraWeapon &&
            isActiveAndEnabled)
        {
            StartCoroutine(ChangeWeapon(-1));
        }
    }

    /// <summary>
    /// With increment true the index is an offset; otherwise it is the target slot. Out-of-range
    /// results wrap: with two slots, 1 + 1 gives 0 and 0 - 1 gives 1. Zoom and reload are cancelled
    /// first, and FireEnabled returns 0.5 s after the camera comes back up.
    /// </summary>
    IEnumerator ChangeWeapon(int index, bool increment = true)
    {
        Singleton<ZoomControl>.GetInstance().ZoomOut();
        FireEnabled = false;
        CurrentWeapon.Reloading = false;
        if (increment)
        {
            WeaponIndex += index;
        }
        else
        {
            WeaponIndex = index;
        }

        if (WeaponIndex > WeaponSlots.Count - 1)
        {
            WeaponIndex = 0;
        }

        if (WeaponIndex < 0)
        {
            WeaponIndex = WeaponSlots.Count - 1;
        }




        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(-85, 0, 0), 2));
        }

        // The old weapon is unsubscribed before the swap; SetUI then subscribes to the new one.
        CurrentWeapon.gameObject.SetActive(false);
        CurrentWeapon.onClipChanged -= ClipChanged;
        CurrentWeapon.onAmmoChanged -= AmmoChanged;

        CurrentWeapon = WeaponSlots[WeaponIndex].SlotWeapon;
        WeaponIcon.vectorGraphics = CurrentWeapon.WeaponIcon as SVGAsset;
        WeaponIcon.GetComponentInChildren<Text>().text = CurrentWeapon.WeaponName;
        CurrentWeapon.gameObject.SetActive(true);
        // Only one of the two grenade icons is shown, matching the path ThrowGrenade will take.
        GrenadeIcon.SetActive(!CurrentWeapon.HasGrenade);
        GrenadeLauncherIcon.SetActive(CurrentWeapon.HasGrenade);
        SetUI();
        UpdatePlayerSpeed();
        if (isActiveAndEnabled)
        {
            yield return StartCoroutine(RotateTotarget(Quaternion.Euler(0, 0, 0), 2));
        }

        yield return new WaitForSeconds(0.5f);
        FireEnabled = true;
    }

    /// <summary>
    /// Speed = 1 + (10 - Weight) * 0.4. Weight 0 gives 5, weight 5 gives 3 and weight 10 gives 1,
    /// while a weight above 10 drops the speed below 1.
    /// </summary>
    void UpdatePlayerSpeed()
    {
        transform.parent.GetComponent<CharacterMoveAndLook>().Speed = 1f + (10f - CurrentWeapon.Weight) / 10f * 4f;
    }

    /// <summary>
    /// Lerps from the current rotation each frame with a growing factor, so the motion eases and
    /// lands on the target once the factor reaches 1; at speed 2 that takes about half a second.
    /// </summary>
    IEnumerator RotateTotarget(Quaternion target, float speed)
    {
        float LerpValue = 0;
        while (LerpValue < 1)
        {
            LerpValue += Time.deltaTime * speed;
            WeaponCamera.transform.localRotation = Quaternion.Lerp(WeaponCamera.transform.localRotation, target, LerpValue);
            yield return null;
        }
    }

    /// <summary>
    /// Expects at least nine digits, three per channel as 0-255 decimals: "255128000" gives (1,
    /// 0.502, 0). A shorter string makes Substring throw.
    /// </summary>
    Color GetGlovesColor()
    {
        string glovesColor = PlayerBinaryDataManager.PlayerData.GlovesColor;
        float R = System.Convert.ToSingle(glovesColor.Substring(0, 3)) / 255;
        float G = System.Convert.ToSingle(glovesColor.Substring(3, 3)) / 255;
        float B = System.Convert.ToSingle(glovesColor.Substring(6, 3)) / 255;
        return new Color(R, G, B);
    }

    #endregion
}
