/*
 * Drives the shop panel that shows one item at a time. LoadInfo looks the SKU up in
 * AllGoodsLoader, shows that item's 3D model, loads the weapon's data and fills the stat rows,
 * sight dropdown, attachment toggles, price, buy and equip buttons. The stat sliders are not set
 * directly: LoadInfo records each slider's present value and its target and resets timer, and
 * Update then eases them over about a second. Dispatcher signals, dropdown and toggle callbacks
 * and purchase results all end in Reload or LoadInfo on currentSKU, so the panel is redrawn after
 * every change, while Next, Prev and the GoTo methods move between SKUs and LastItem remembers
 * where to return.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopGoodsInfo : MonoBehaviour
{
    public GameObject BuyCoinsDialogue;
    public GameObject Confirmationdialogue;

    private const string Name = "ShopInfo ";
    /// <summary>
    /// Lower bound of the shown accuracy; the other 90 points are scaled down by spread in
    /// LoadInfo.
    /// </summary>
    private const float MinValue = 10f;    //Min % of Accuracy
    /// <summary>
    /// Larger values make the shown accuracy fall faster as spread grows.
    /// </summary>
    private const float Scale = 0.2f;      //To make curve of Accuracy Interpolation
    /// <summary>
    /// Weapon of the SKU last loaded by LoadInfo; several handlers read it, so it is null until the
    /// first load has run.
    /// </summary>
    private Weapon CurrentItem;
    //Sight
    private List<int>    SightsValues  = new List<int>();
    /// <summary>
    /// Parallel lists filled by LoadScopes: index i of names, values and sprites describes dropdown
    /// option i, and EquipScope maps the dropdown index back to a sight type through SightsValues.
    /// </summary>
    private List<string> SightsName    = new List<string>();
    private List<Sprite> SightsSprites = new List<Sprite>();
    private int SightCache;
    //Current Weapon Parameters
    private float AccuracyPercentage;    //Fo UI: Lover spread higher accuracy

    [Header("Buy Coins")]
    public Text Coins1_Value;
    public Text Coins1_Price;

    public Text Coins2_Value;
    public Text Coins2_Price;

    public Text Coins3_Value;
    public Text Coins3_Price;

    public Text Coins4_Value;
    public Text Coins4_Price;

    public Text Coins5_Value;
    public Text Coins5_Price;

    public Text Coins6_Value;
    public Text Coins6_Price;

    [Header("Confirmation")]
    public Text Confirm_ItemName;
    public Text Confirm_ItemPrice;

    [Header("Title")]
    public Text Balance;
    public Text Title;
    public GameObject AlreadyHave;
    /// <summary>
    /// Animation clock for the stat sliders: -1 keeps Update idle, LoadInfo sets it to 0 to start a
    /// run, and Update stops once it passes 0.99.
    /// </summary>
    private float timer = -1f;                 //For interpolation update
    [Header("Class & Slot")]
    public GameObject ClassSlot;
    public Text Class;
    public Text Slot;
    [Header("Extra")]
    public Dropdown SightsDropdown;
    public GameObject BuySight;
    public Sprite DefaultBlack;
    public Sprite DefaultIron;
    public Sprite DefaultOptical;
    public Toggle Silencer;   
    public GameObject BuySilencer;
    public Toggle Laser;  
    public GameObject BuyLaser;
    public Toggle Grenade;    
    public GameObject BuyGrenade;
    //Caliber
    [Header("Caliber")]
    public Text Caliber;
    public Slider CaliberSlider;
    /// <summary>
    /// Each stat has a target set by LoadInfo and an _old value holding where its slider stood at
    /// that moment; Update lerps between the two.
    /// </summary>
    private float CaliberSlidervalue;
    private float CaliberSlidervalue_old;
    //Accuracy
    [Header("Accuracy")]
    public Text Accuracy;
    public Slider AccuracySlider;
    private float AccuracySlidervalue;
    private float AccuracySlidervalue_old;
    //Distance
    [Header("Distance")]
    public Text Distance;
    public Slider DistanceSlider;
    private float DistanceSlidervalue;
    private float DistanceSlidervalue_old;
    //FireRate
    [Header("FireRate")]
    public Text FireRate;
    public Slider FireRateSlider;
    private float FireRateSlidervalue;
    private float FireRateSlidervalue_old;
    //ReloadTime
    [Header("ReloadTime")]
    public Text ReloadTime;
    public Slider ReloadTimeSlider;
    private float ReloadTimeSlidervalue;
    private float ReloadTimeSlidervalue_old;
    //Ammunition
    [Header("Ammunition")]
    public Text Ammunition;
    public Slider AmmunitionSlider;
    private float AmmunitionSlidervalue;
    private float AmmunitionSlidervalue_old;
    //Loudnes
    [Header("Loudnes")]
    public Text Loudnes;
    public Slider LoudnesSlider;
    private float LoudnesSlidervalue;
    private float LoudnesSlidervalue_old;
    //Weight
    [Header("Weight")]
    public Text Weight;
    public Slider WeightSlider;
    private float WeightSlidervalue;
    private float WeightSlidervalue_old;
    //Equip
    private bool isPurchased = false;
    [Header("Equip")]
    public GameObject EquipButton;
    public Button EquipButtonComponent;
    public Text   EquipTextComponent;
    [Header("Buy")]
    public GameObject BuyButton;        //Game object to disable buy button in confirmation  dialogue
    [Header("Fast Back Button")]
    public GameObject BackButton;
    //Buy
    public Text PriceValue;             //Current item price
    //Current SKU
    private string currentSKU;
    //Last item
    private Weapon LastItem;

    /// <summary>
    /// Resets every stat label and slider to empty and zero so the first load animates up from
    /// zero, hooks the navigation signals, the shop's Purchased event and the sight and attachment
    /// callbacks, then waits one frame before loading the player's saved heavy weapon. The toggle
    /// delegates ignore the bool they get, because each handler reads isOn itself.
    /// </summary>
    IEnumerator Start()
    {
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_Next, Next);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_Prev, Prev);      

        //Set default params
        Caliber.text = string.Empty;
        CaliberSlider.value = 0f;
        Accuracy.text = string.Empty;
        AccuracySlider.value = 0f;
        Distance.text = string.Empty;
        DistanceSlider.value = 0f;
        FireRate.text = string.Empty;
        FireRateSlider.value = 0f;
        ReloadTime.text = string.Empty;
        ReloadTimeSlider.value = 0f;
        Ammunition.text = string.Empty;
        AmmunitionSlider.value = 0f;
        Loudnes.text = string.Empty;
        LoudnesSlider.value = 0f;
        Weight.text = string.Empty;
        WeightSlider.value = 0f;

        //Subscribe on this event to reload info after currency purchase
        Singleton<Dispather>.GetInstance().Shop.Purchased += Reload;
        //Setup dropdown events
        SightsDropdown.onValueChanged.AddListener(EquipScope);
        Silencer.onValueChanged.AddListener(delegate (bool a)
        {
            EquipSilencer();
        });
        Laser.onValueChanged.AddListener(delegate (bool a)
        {
            EquipLaser();
        });
        Grenade.onValueChanged.AddListener(delegate (bool a)
        {
            EquipGrenade();
        });

        //Wait one frame
        yield return null;

        //Load
        LoadInfo(PlayerBinaryDataManager.WeaponsData.HeavyWeapon.ToString());
    }

    /// <summary>
    /// Registers the dialogue, purchase, attachment, sight, equip and back signals.
    /// S_PurchaseConfirm gets two listeners, so one confirm both starts the purchase and hides the
    /// dialogue; OnDisable removes the same ten.
    /// </summary>
    void OnEnable()
    {
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BuyThisItem,       OpenConfirmationDialogue);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_PurchaseConfirm,   PurchaseThis);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_PurchaseConfirm,   CloseConfirmationDialogue);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_PurchaseCancel,    CloseConfirmationDialogue);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BuySilencer,       GoToSilencer);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BuyLaser,          GoToLaser);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BuyGrenade,        GoToGrenade);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BuyScope,          GoToSight);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_EquipThisItem,     EquipThis);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BackToPrevItem,    BackToLastItem);
    }

    /// <summary>
    /// Drops what OnEnable added, so enabling again adds each listener once more. At quit the
    /// dispatcher may be gone first: asking for it then would start a new one.
    /// </summary>
    void OnDisable()
    {
        if (FindObjectOfType<Dispather>() == null) return;
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_BuyThisItem,       OpenConfirmationDialogue);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_PurchaseConfirm,   PurchaseThis);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_PurchaseConfirm,   CloseConfirmationDialogue);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_PurchaseCancel,    CloseConfirmationDialogue);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_BuySilencer,       GoToSilencer);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_BuyLaser,          GoToLaser);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_BuyGrenade,        GoToGrenade);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_BuyScope,          GoToSight);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_EquipThisItem,     EquipThis);
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.S_BackToPrevItem,    BackToLastItem);
    }

    /// <summary>
    /// The shop outlives the panel, so a panel gone with its scene takes its purchase handler
    /// along. At quit the dispatcher may be gone first: asking for it then would start a new one.
    /// </summary>
    void OnDestroy()
    {
        if (FindObjectOfType<Dispather>() == null) return;
        Singleton<Dispather>.GetInstance().Shop.Purchased -= Reload;
    }

    /// <summary>
    /// Util
    /// </summary>
    public void Reload()
    {
        //Close Loader from purchase
        Singleton<PlayServices>.GetInstance().HideLoader();
        //CLose Buy Coins Dialogue
        CloseBuyCoinsDialogue();
        //Reload info
        LoadInfo(currentSKU);        
        //Reload PlayerData
        Singleton<GameSparksServices>.GetInstance().RefreshUserData(
            delegate { Balance.text = Singleton<Dispather>.GetInstance().Shop.GetBalance().ToString(); });
    }

    /// <summary>
    /// Redraws the panel for one SKU. Order matters: the weapon loads its data before any field is
    /// read, sights are listed before the dropdown value is chosen, and timer is reset last so
    /// Update animates only once all targets are in place. It begins by hiding the back button, so
    /// callers that want it shown set it after this returns.
    /// </summary>
    public void LoadInfo(string SKU)
    {
        //Deactivate back button
        BackButton.SetActive(false);
        //Select game object depending of current item
        AllGoodsLoader Loader = AllGoodsLoader.FindObjectOfType<AllGoodsLoader>();
        Loader.Refresh(SKU);
        // An SKU that is not among the goods leaves the shown item as it is.
        if (!Loader.Goods.Exists(item => item.SKU == SKU)) return;
        //Cach current sku
        currentSKU = SKU;
        // Only the matching item's 3D root stays active and every other root is hidden; if two
        // goods shared the SKU, the later one would become CurrentItem.
        foreach (AllGoodsLoader.ShopItem item in Loader.Goods)
        {
            if (item.SKU == SKU)
            {
                CurrentItem = item.weapon;
                item.Root3D.SetActive(true);
            }
            else item.Root3D.SetActive(false);
        }
        //Check is error occured
        if (CurrentItem == null) return;
        // The SKU is among the goods, so the loop above has made its weapon current.
        CurrentItem.LoadCSVData();
        // Together with LoadCSVData above, these calls prepare the weapon before any of its fields
        // is read below.
        CurrentItem.LoadExtra();
        CurrentItem.CalculateWeaponParameters();
        CurrentItem.SetSlot();
        //Sight part
        if (LoadScopes() <= 1)
        {
            // LoadScopes found at most one sight. Setting value may raise the dropdown's
            // onValueChanged and so EquipScope, which saves and reloads only when the stored sight
            // differs; a stored sight below -1 makes EquipScope save the first listed option.
            SightsDropdown.interactable = false;
            SightsDropdown.value = 0;
            if (PlayerBinaryDataManager.WeaponsData.GetSight(SKU) < -1) EquipScope(0);
        }                                                                           //<-----Disable dropdown if here istn any (more than 1) sights
        else
        {
            // Shows the saved sight by finding its value among the listed sights, whose option
            // labels are localised for the built-in ones.
            SightsDropdown.interactable = true;                               //<-----Enable dropdown, stacth scope view index to scope index in loaded object
                                                                              //Unset current scope info
            if(PlayerBinaryDataManager.WeaponsData.GetSight(SKU) >= 0)
                SightsDropdown.value = SightsValues.IndexOf(PlayerBinaryDataManager.WeaponsData.GetSight(SKU));
            //set default info
            else
            {
                // No stored sight of 0 or more: show the first option, and save it only when the
                // stored value is below -1, so a stored -1 is left as it is.
                SightsDropdown.value = 0;
                if (PlayerBinaryDataManager.WeaponsData.GetSight(SKU) < -1) EquipScope(0);
            }
        }                                                                           //<---else set sights z stay currect scope view index to 0, seted default scope;           
        //Attachment part
        Silencer.gameObject.transform.parent.gameObject.SetActive(CurrentItem.Attachments.Find(query => query.Type == Weapon.AttachmentType.Silencer) != null);
        // Each attachment row, silencer above and laser and grenade launcher here, is shown only
        // when the weapon lists an attachment of that type.
        Laser.gameObject.transform.parent.gameObject.SetActive(CurrentItem.Attachments.Find(query => query.Type == Weapon.AttachmentType.Laser) != null);
        Grenade.gameObject.transform.parent.gameObject.SetActive(CurrentItem.Attachments.Find(query => query.Type == Weapon.AttachmentType.GrenadeLauncher) != null);

        //Current Data
        Silencer.isOn = PlayerBinaryDataManager.WeaponsData.GetSilencer(SKU);
        // Assigning isOn raises onValueChanged only when the value changes; the Equip handlers
        // then find the store already matching and just reload, and that reload assigns the same
        // values, so it does not repeat.
        Laser.isOn    = PlayerBinaryDataManager.WeaponsData.GetLaser(SKU);
        Grenade.isOn  = PlayerBinaryDataManager.WeaponsData.GetGrenadeLaucher(SKU);

        //Silencer
        Silencer.interactable = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_silencer.ToString());
        // A toggle can be used only once its attachment IAP is owned; otherwise the buy button
        // below appears in its place.
        Laser.interactable    = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_laser_pointer.ToString());
        Grenade.interactable  = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_grenade_launcher.ToString());

        BuySilencer.SetActive(!Silencer.interactable);    //<---Activate buy button if item not bought
        BuyLaser.SetActive(!Laser.interactable);
        BuyGrenade.SetActive(!Grenade.interactable);

        //Caliber
        Caliber.transform.parent.parent.gameObject.SetActive(CurrentItem.Caliber > Mathf.Epsilon);
        // "N" prints with two decimals and group separators, so a caliber of 9 shows as 9.00 in an
        // English culture.
        Caliber.text = (CurrentItem.Caliber).ToString("N");
        // The slider's present value becomes the start of the animation, so a load during an
        // unfinished run starts from wherever the slider has reached.
        CaliberSlidervalue_old = CaliberSlider.value;
        CaliberSlidervalue = CurrentItem.Caliber;
        //Accuracy
        Accuracy.transform.parent.parent.gameObject.SetActive(CurrentItem.Spread > Mathf.Epsilon);
        // Spread 0 gives 1/1*90+10 = 100; spread 5 gives 1/(1+1)*90+10 = 55; very large spreads
        // approach MinValue. The label truncates, so 55.9 shows as 55.
        AccuracyPercentage = 1f / ((CurrentItem.Spread * Scale) + 1f) * 90f + MinValue;
        Accuracy.text = ((int)AccuracyPercentage).ToString();
        AccuracySlidervalue_old = AccuracySlider.value;
        AccuracySlidervalue = AccuracyPercentage;
        //Distance
        Distance.transform.parent.parent.gameObject.SetActive(CurrentItem.MaxRange > Mathf.Epsilon);
        // The range is printed with "m" appended, so 150 shows as 150m.
        Distance.text = CurrentItem.MaxRange + "m";
        DistanceSlidervalue_old = DistanceSlider.value;
        DistanceSlidervalue = CurrentItem.MaxRange;
        //FireRate
        FireRate.transform.parent.parent.gameObject.SetActive(CurrentItem.FireRate > Mathf.Epsilon);
        FireRate.text = CurrentItem.FireRate.ToString();
        FireRateSlidervalue_old = FireRateSlider.value;
        FireRateSlidervalue = CurrentItem.FireRate;
        //ReloadTime
        ReloadTime.transform.parent.parent.gameObject.SetActive(CurrentItem.ReloadTime > Mathf.Epsilon);
        ReloadTime.text = CurrentItem.ReloadTime.ToString("N");
        ReloadTimeSlidervalue_old = ReloadTimeSlider.value;
        ReloadTimeSlidervalue = CurrentItem.ReloadTime;
        //Ammunition
        Ammunition.transform.parent.parent.gameObject.SetActive(CurrentItem.ClipSize > Mathf.Epsilon);
        // Shows magazine size over total rounds: ClipSize 30 and MaxClips 4 give 30/120, and a
        // total of zero shows ∞. The slider target is the total, so the ∞ case animates to 0.
        Ammunition.text = CurrentItem.ClipSize + "/" + ((CurrentItem.ClipSize * CurrentItem.MaxClips) < Mathf.Epsilon ? "∞" : ((CurrentItem.ClipSize * CurrentItem.MaxClips).ToString()));
        AmmunitionSlidervalue_old = AmmunitionSlider.value;
        AmmunitionSlidervalue = CurrentItem.ClipSize * CurrentItem.MaxClips;
        //Loudnes
        Loudnes.transform.parent.parent.gameObject.SetActive(CurrentItem.Slot != Weapon._Slot.None);
        Loudnes.text = CurrentItem.Loudness.ToString("N");
        LoudnesSlidervalue_old = LoudnesSlider.value;
        LoudnesSlidervalue = CurrentItem.Loudness;
        //Weight
        Weight.transform.parent.parent.gameObject.SetActive(CurrentItem.Weight > Mathf.Epsilon);
        Weight.text = CurrentItem.Weight.ToString("N");
        WeightSlidervalue_old = WeightSlider.value;
        WeightSlidervalue = CurrentItem.Weight;

        //Item title and balance
        isPurchased = SKU == IAPid.defaultLightWeapon.ToString() || SKU == IAPid.defaultHeavyWeapon.ToString() || Singleton<Dispather>.GetInstance().Shop.CheckIAP(SKU);
        // Ownership was set just above: the two default weapons always count as owned, anything
        // else through the shop's IAP check, and the flag drives AlreadyHave, the buy button and
        // the equip button.
        Title.text = CurrentItem.WeaponName;
        Balance.text = Singleton<Dispather>.GetInstance().Shop.GetBalance().ToString();
        AlreadyHave.SetActive(isPurchased);
        //Class and Slot
        ClassSlot.SetActive(CurrentItem.WeaponClass != Weapon.WeaponClassType.Attachment);
        // The class row is hidden for attachments; the class name wrapped in angle brackets is the
        // localisation key.
        Class.text = Singleton<LocalizationManager>.GetInstance().Localize("<" + CurrentItem.WeaponClass.ToString() + ">");
        // Slot names are cut to their first five characters to build the key, so LightWeapon gives
        // <Light> and HeavyWeapon gives <Heavy>; slot value 0 shows no text.
        Slot.text = (int)CurrentItem.Slot == 0 ? string.Empty : Singleton<LocalizationManager>.GetInstance().Localize("<" + CurrentItem.Slot.ToString().Substring(0, 5) + ">");

        //Buy button operations
        BuyButton.SetActive(!isPurchased);

        //Set Button Price
        if (SKU != IAPid.defaultHeavyWeapon.ToString() && SKU != IAPid.defaultLightWeapon.ToString())
        {
            // Skipped for the two default weapons, so for them the price and confirmation labels
            // keep the text of the item shown before.
            PriceValue.text = Singleton<Dispather>.GetInstance().Shop.GetItemPrice(SKU) + " " + Singleton<Dispather>.GetInstance().Shop.GetItemCurrecny(SKU);
            Confirm_ItemName.text = CurrentItem.WeaponName;
            Confirm_ItemPrice.text = PriceValue.text;
        }
        //Equip button
        //Dislay equip button for weapons only
        EquipButton.SetActive(isPurchased && !SKU.Contains("scope") && !SKU.Contains("attachment"));
        //Change title inside button
        EquipButtonComponent.interactable = PlayerBinaryDataManager.WeaponsData.LightWeapon != SKU && PlayerBinaryDataManager.WeaponsData.HeavyWeapon != SKU;
        // The equip button is clickable only when this SKU is in neither equipped slot; otherwise
        // it is disabled and reads Armed.
        EquipTextComponent.text = EquipButtonComponent.interactable ? Singleton<LocalizationManager>.GetInstance().Localize("<Equip>") : Singleton<LocalizationManager>.GetInstance().Localize("<Armed>");

        //Reload timer
        timer = 0f;
    }

    /// <summary>
    /// Rebuilds the sight dropdown for CurrentItem and returns how many sights the weapon lists,
    /// owned or not, which LoadInfo uses to decide whether the dropdown can be changed. None,
    /// optical and iron are always listed with built-in icons; any other type is listed only when
    /// its scope_&lt;type&gt; IAP is owned. The dropdown is hidden for a weapon with no sights.
    /// </summary>
    private int LoadScopes()
    {
        //Clear data
        SightsName.Clear();
        SightsValues.Clear();
        SightsSprites.Clear();
        //Don't display buy coins button
        BuySight.SetActive(false);
        //Just hide dropdown when there is nothing to load
        SightsDropdown.gameObject.SetActive(CurrentItem.Sights.Count > 0);
        //If there is more than one sight can enable drop down menu
        SightsDropdown.interactable = CurrentItem.Sights.Count > 1;
        //If no sight,return 0 and set sight type field to defalt
        if (CurrentItem.Sights == null || CurrentItem.Sights.Count == 0)
            return 0;
        //Get purchased sights only 
        foreach (Weapon.Sight LoopSight in CurrentItem.Sights)
        {
            if (LoopSight.Type == Weapon.SightType.none)
            {
                SightsName.Add(Singleton<LocalizationManager>.GetInstance().Localize("<None>"));
                SightsValues.Add((int)LoopSight.Type);
                SightsSprites.Add(DefaultBlack);
            }
            else if (LoopSight.Type == Weapon.SightType.optical)
            {
                SightsName.Add(Singleton<LocalizationManager>.GetInstance().Localize("<Optical>"));
                SightsValues.Add((int)LoopSight.Type);
                SightsSprites.Add(DefaultOptical);
            }
            else if (LoopSight.Type == Weapon.SightType.iron)
            {
                SightsName.Add(Singleton<LocalizationManager>.GetInstance().Localize("<IronShight>"));
                SightsValues.Add((int)LoopSight.Type);
                SightsSprites.Add(DefaultIron);
            }
            else if (Singleton<Dispather>.GetInstance().Shop.CheckIAP("scope_" + LoopSight.Type.ToString()))
            {
                // Owned scopes use the raw enum name as the label, with the icon taken from the
                // matching shop item, or the black default when that is missing or not a sprite.
                SightsName.Add(LoopSight.Type.ToString());
                SightsValues.Add((int)LoopSight.Type);
                var item = AllGoodsLoader.FindObjectOfType<AllGoodsLoader>().Goods.Find(query => query.SKU == ("scope_" + LoopSight.Type.ToString()));
                if (item == null)
                    SightsSprites.Add(DefaultBlack);
                else if (item.Icon2D is Sprite)
                    SightsSprites.Add(item.Icon2D as Sprite);
                else
                    SightsSprites.Add(DefaultBlack);
            }
        }
        //If there is sight which player doesn't have yet, then open a buy sight button
        BuySight.SetActive(CurrentItem.Sights.Count != SightsName.Count);
        //Fill data to sight dropdown
        List<Dropdown.OptionData> DropDownData = new List<Dropdown.OptionData>();
        // Options are built in list order, so option i always matches SightsValues[i].
        for (int i = 0; i < SightsValues.Count; i++)
            DropDownData.Add(new Dropdown.OptionData(SightsName[i], SightsSprites[i]));
        SightsDropdown.options = DropDownData;

        // Example: a weapon with iron, optical and one unowned scope returns 3 while listing 2
        // options, and the buy-sight button is shown because 3 differs from 2.
        return CurrentItem.Sights.Count;
    }

    /// <summary>
    /// UI callbacks
    /// </summary>
    public void OpenConfirmationDialogue()
    {
        // Opens the shared confirm dialogue with PurchaseThis as its action. The price is compared
        // with the balance only while connected to the server; offline the player is treated as
        // able to pay, and the dialogue gets the <Buy> or <NoMoney> key to match.
        string itemname = CurrentItem.WeaponName;
        string price = PriceValue.text;
        bool enougthMoney = true;
        //If player has connection to server - check for balance
        if (Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow)
        {
            int buyPrice = Convert.ToInt32(price);
            int balance  = (int)Singleton<Dispather>.GetInstance().Shop.GetBalance();
            enougthMoney = balance >= buyPrice;
        }
        Singleton<RuntimeUIManager>.GetInstance().ShopConfirm(PurchaseThis,enougthMoney? "<Buy>" : "<NoMoney>" , itemname, price, enougthMoney);
    }

    public void CloseConfirmationDialogue()
    {
        Confirmationdialogue.SetActive(false);
    }

    /// <summary>
    /// Buys currentSKU behind a loader: success runs Reload, which hides the loader and redraws
    /// with the new ownership, while failure only hides the loader.
    /// </summary>
    public void PurchaseThis()
    {
        //Open loader window
        Singleton<PlayServices>.GetInstance().ShowLoader("Purchase Item");
        //Find item and try to buy it 
        Singleton<Dispather>.GetInstance().Shop.Purchase(currentSKU, this.Reload, delegate { Singleton<PlayServices>.GetInstance().HideLoader(); });
    }

    /// <summary>
    /// LastItem is saved before loading so BackToLastItem can return, and the back button is shown
    /// after LoadInfo, which hides it. GoToLaser and GoToGrenade follow the same steps.
    /// </summary>
    public void GoToSilencer()
    {
        LastItem = CurrentItem;
        LoadInfo(IAPid.attachment_silencer.ToString());
        BackButton.SetActive(true);
    }

    public void GoToLaser()
    {
        LastItem = CurrentItem;
        LoadInfo(IAPid.attachment_laser_pointer.ToString());
        BackButton.SetActive(true);
    }

    public void GoToGrenade()
    {
        LastItem = CurrentItem;
        LoadInfo(IAPid.attachment_grenade_launcher.ToString());
        BackButton.SetActive(true);
    }

    /// <summary>
    /// Opens the first sight on the current weapon whose type is neither none nor normal and whose
    /// scope_&lt;type&gt; IAP is not owned; if every such sight is owned, nothing changes.
    /// </summary>
    public void GoToSight()
    {
        foreach (var LoopSight in CurrentItem.Sights)
            if (LoopSight.Type != Weapon.SightType.none && LoopSight.Type != Weapon.SightType.normal && !Singleton<Dispather>.GetInstance().Shop.CheckIAP("scope_" + LoopSight.Type.ToString()))
            {
                LastItem = CurrentItem;
                LoadInfo("scope_" + LoopSight.Type.ToString());
                BackButton.SetActive(true);
                return;
            }
    }

    public void BackToLastItem()
    {
        // Returns through the previous weapon's GoogleIAPKey, which LoadInfo must find among the
        // goods; LastItem is kept, so back can be used again.
        if(LastItem != null)
            LoadInfo(LastItem.GoogleIAPKey.ToString());
    }

    /// <summary>
    /// Set current weapon as default equip
    /// </summary>
    public void EquipThis()
    {
        // Writes currentSKU into the stored slot that matches the weapon's slot, and a weapon in
        // neither slot changes nothing. Reload then redraws, turning the button label to Armed.
        Singleton<Dispather>.GetInstance().Logger.WriteLog(Name, CurrentItem.Slot);
        if (CurrentItem.Slot == Weapon._Slot.LightWeapon)
        {
            Singleton<Dispather>.GetInstance().Logger.WriteLog(Name, "Set ", currentSKU, " as light weapon");
            PlayerBinaryDataManager.WeaponsData.LightWeapon = currentSKU;
        }
        if (CurrentItem.Slot == Weapon._Slot.HeavyWeapon)
        {
            Singleton<Dispather>.GetInstance().Logger.WriteLog(Name, "Set ", currentSKU, " as heavy weapon");
            PlayerBinaryDataManager.WeaponsData.HeavyWeapon = currentSKU;
        }
        Reload();
    }


    /// <summary>
    /// Here while we dont comment weapon and change its parameters we will use DropDown elements instead of buttons
    /// </summary>
    /// <param name="value"></param>
    private void EquipScope(int value = 0)
    {
        // The dropdown's current value is used, not the argument. Nothing is saved while the
        // selected label contains "Option" or the index lies past the listed sights.
        if (SightsDropdown.options[SightsDropdown.value].text.Contains("Option")) return;
        if (SightsDropdown.value >= SightsValues.Count)
            return;
        Weapon.SightType type = (Weapon.SightType)SightsValues[SightsDropdown.value];
        //Save data
        if (PlayerBinaryDataManager.WeaponsData.GetSight(currentSKU) != (int)type)
        {
            // Reload runs only on a real change; LoadInfo may set the dropdown value again and
            // call back here, and then the values match and it stops.
            PlayerBinaryDataManager.WeaponsData.SetSight(currentSKU, (int)type);
            Reload();
        }
    }

    /// <summary>
    /// Does nothing while the toggle's own object is inactive. Otherwise it stores the toggle state
    /// when it differs and reloads in either case; EquipLaser and EquipGrenade do the same for
    /// their toggles.
    /// </summary>
    private void EquipSilencer()
    {
        //When loading operations
        if (!Silencer.gameObject.activeSelf)
            return;
        if (PlayerBinaryDataManager.WeaponsData.GetSilencer(currentSKU) != Silencer.isOn)
            PlayerBinaryDataManager.WeaponsData.SetSilencer(currentSKU, Silencer.isOn);
        Reload();
    }

    private void EquipLaser()
    {
        //When loading operations
        if (!Laser.gameObject.activeSelf)
            return;
        if (PlayerBinaryDataManager.WeaponsData.GetLaser(currentSKU) != Laser.isOn)
            PlayerBinaryDataManager.WeaponsData.SetLaser(currentSKU, Laser.isOn);
        Reload();
    }

    private void EquipGrenade()
    {
        //When loading operations
        if (!Grenade.gameObject.activeSelf)
            return;
        if (PlayerBinaryDataManager.WeaponsData.GetGrenadeLaucher(currentSKU) != Grenade.isOn)
            PlayerBinaryDataManager.WeaponsData.SetGrenadeLaucher(currentSKU, Grenade.isOn);
        Reload();
    }


    private void Update()
    {
        // Runs only between a LoadInfo and the moment timer passes 0.99, which is roughly one
        // second of frames.
        if (timer < 0f || timer > 0.99f) return;               //Do if load info is true
        timer += Time.deltaTime;
        //Set values
        CaliberSlider.value = Mathf.Lerp(CaliberSlidervalue_old, CaliberSlidervalue, timer);
        AccuracySlider.value = Mathf.Lerp(AccuracySlidervalue_old, AccuracySlidervalue, timer);
        DistanceSlider.value = Mathf.Lerp(DistanceSlidervalue_old, DistanceSlidervalue, timer);
        FireRateSlider.value = Mathf.Lerp(FireRateSlidervalue_old, FireRateSlidervalue, timer);
        ReloadTimeSlider.value = Mathf.Lerp(ReloadTimeSlidervalue_old, ReloadTimeSlidervalue, timer);
        AmmunitionSlider.value = Mathf.Lerp(AmmunitionSlidervalue_old, AmmunitionSlidervalue, timer);
        LoudnesSlider.value = Mathf.Lerp(LoudnesSlidervalue_old, LoudnesSlidervalue, timer);
        WeightSlider.value = Mathf.Lerp(WeightSlidervalue_old, WeightSlidervalue, timer);
    }

    /// <summary>
    /// Steps back one goods entry and wraps from the first to the last. If currentSKU is not found,
    /// index stays -1 and the last item is loaded.
    /// </summary>
    public void Prev()
    {
        AllGoodsLoader.ShopItem[] items = AllGoodsLoader.FindObjectOfType<AllGoodsLoader>().Goods.ToArray();
        int index = -1;
        for (int i = 0; i < items.Length; i++)
            if (items[i].SKU == currentSKU)
            {
                index = i;
                break;
            }
        if (index - 1 < 0) index = (items.Length - 1);
        else index--;
        LoadInfo(items[index].SKU);
    }

    /// <summary>
    /// Steps forward and wraps from the last to the first, so with 5 goods index 4 goes to 0. An
    /// unknown currentSKU leaves index -1, so the first item is loaded.
    /// </summary>
    public void Next()
    {
        AllGoodsLoader.ShopItem[] items = AllGoodsLoader.FindObjectOfType<AllGoodsLoader>().Goods.ToArray();
        int index = -1;
        for (int i = 0; i < items.Length; i++)
            if (items[i].SKU == currentSKU)
            {
                index = i;
                break;
            }
        if (index + 1 > items.Length - 1) index = 0;
        else index++;
        LoadInfo(items[index].SKU);
    }

    /// <summary>
    /// Shows the coins dialogue and fills the six pack rows from the shop's pack value, price and
    /// currency each time it opens.
    /// </summary>
    public void OpenBuyCoinsDialogue()
    {
        BuyCoinsDialogue.SetActive(true);

        SetCoinsData(ref Coins1_Value, ref Coins1_Price, IAPid.currency_lite_pack);
        SetCoinsData(ref Coins2_Value, ref Coins2_Price, IAPid.currency_standart_pack);
        SetCoinsData(ref Coins3_Value, ref Coins3_Price, IAPid.currency_medium_pack);
        SetCoinsData(ref Coins4_Value, ref Coins4_Price, IAPid.currency_big_pack);
        SetCoinsData(ref Coins5_Value, ref Coins5_Price, IAPid.currency_mega_pack);
        SetCoinsData(ref Coins6_Value, ref Coins6_Price, IAPid.currency_ultra_pack);
    }

    public void SetCoinsData(ref Text value, ref Text price, IAPid sku)
    {
        // The price text is the shop price, a space and the currency, the same form as the item
        // price button.
        value.text = Singleton<Dispather>.GetInstance().Shop.GetCoinsPackValue(sku.ToString());
        price.text = Singleton<Dispather>.GetInstance().Shop.GetItemPrice(sku.ToString()) + " " + Singleton<Dispather>.GetInstance().Shop.GetItemCurrecny(sku.ToString());
    }

    public void CloseBuyCoinsDialogue()
    {
        BuyCoinsDialogue.SetActive(false);
    }

    //sku must be equal with enum IAPid
    public void BuyCoins(string SKU)
    {
        // Only SKUs containing "currency" are bought. Reload is passed for both success and
        // failure, so either way the loader is hidden, the coins dialogue closed and the balance
        // refreshed.
        if (!SKU.Contains("currency")) return;
        Singleton<Dispather>.GetInstance().Shop.Purchase(SKU, this.Reload, this.Reload);
    }
}
