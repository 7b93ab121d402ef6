/*
 * Runs the equipment screen, where the player picks a light and a heavy weapon and sets their
 * sights and attachments. Construct restores the two selections from saved SKUs, builds the canvas
 * and one panel per slot, and stores each panel's widgets in that slot's Slot object. FillData
 * then sets every widget from the saved data. Each dropdown or toggle handler saves its change and
 * calls FillData again, so the screen is always rebuilt from saved state. Destruct tears the
 * screen down and announces it closed; the shop and plus buttons call it before asking for the
 * shop to open.
 */
using PBGUITools;
using SVGImporter;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RuintimeUIMonoEquip : RuntimeUIMonoShopCommon {
    private Transform LightItemList;
    private Transform HeavyItemList;
    private Transform Canvas;

    /// <summary>
    /// Each Slot holds the chosen store item and the widgets that BuildSlotInfo creates for it. The
    /// Fill methods read and rebind those widgets on every refresh.
    /// </summary>
    private Slot SelectedLightWeapon = new Slot();
    private Slot SelectedHeavyWeapon = new Slot();


    public override void Construct() {
        AllItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
        // These lookups must run before BuildSlotInfo, which reads CurrentItem to set the weapon
        // icon.
        SelectedLightWeapon.CurrentItem = AllItems.Find((StoreItem item) => item.SKU == PlayerBinaryDataManager.WeaponsData.LightWeapon);
        SelectedHeavyWeapon.CurrentItem = AllItems.Find((StoreItem item) => item.SKU == PlayerBinaryDataManager.WeaponsData.HeavyWeapon);

        Canvas = UIExtensions.BuildCanvas("Canvas");

        #region Built elements

        Transform BackgroundImage = UIExtensions.AddImage(UIExtensions.BuildRect(Canvas, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(13.0f / 255.0f, 13.0f / 255.0f, 13.0f / 255.0f, 1.0f), null, Image.Type.Tiled);
        // The back action only closes the screen; it dispatches no shop or start signal.
        BuildTopRow(Canvas, Localize("<Eqipment>"), () => { Destruct(); });
        // The two panels split the middle between the side lists, which FillItems places at
        // 0–0.1625 and 0.8375–1, with the divider at 0.5.
        BuildSlotInfo(Canvas, new Vector4(0.1625f, 0.5f, 0.15f, 0.9f), SelectedLightWeapon);
        BuildSlotInfo(Canvas, new Vector4(0.5f, 0.8375f, 0.15f, 0.9f), SelectedHeavyWeapon);
        Transform LightHeavyDivider = UIExtensions.AddImage(UIExtensions.BuildRect(Canvas, "Divider1", new Vector4(0.5f, 0.5f, 0.14f, 0.9f), new Vector4(-0.5f, 0.5f, 0.0f, 0.0f)), new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1.0f), SvgFill);
        Transform SlotLineDivider = UIExtensions.AddImage(UIExtensions.BuildRect(Canvas, "Divider2", new Vector4(0.1625f, 0.8375f, 0.14f, 0.14f), new Vector4(0.0f, 0.0f, -0.5f, 0.5f)), new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1.0f), SvgFill);

        // The screen is destroyed before the shop-open signal is dispatched, so the equip screen
        // is already gone when the shop opens.
        Transform ShopButton = UIExtensions.AddButton(UIExtensions.AddLayoutElement(UIExtensions.AddImage(UIExtensions.BuildRect(Canvas, "ShopButton", new Vector4(0.3f, 0.45f, 0.0f, 0.15f), new Vector4(0.0f, 0.0f, 10.0f, -15.0f)), new Color(250.0f / 255.0f, 220.0f / 255.0f, 20.0f / 255.0f, 1.0f), SvgButton, false, SVGImage.Type.Sliced), 100, 38, 100, 38, 0, 0), delegate () {
            Destruct();
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        });
        Transform ShopButtonText = UIExtensions.AddText(UIExtensions.BuildRect(ShopButton, "ShopButtonText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), Localize("<Shop>"), new Color(0f, 0f, 0f, 1f), DefaultFont, 20, TextAnchor.MiddleCenter);
        // Unlike the shop button, this one dispatches first. Destruct removes every RTUI_StartGame
        // listener, so dispatching after it would reach no one.
        Transform StartButton = UIExtensions.AddButton(UIExtensions.AddLayoutElement(UIExtensions.AddImage(UIExtensions.BuildRect(Canvas, "StartButton", new Vector4(0.55f, 0.7f, 0.0f, 0.15f), new Vector4(0.0f, 0.0f, 10.0f, -15.0f)), new Color(0.0f, 220.0f / 255.0f, 20.0f / 255.0f, 1.0f), SvgButton, false, SVGImage.Type.Sliced), 100, 38, 100, 38, 0, 0), delegate () {
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_StartGame);
            Destruct();

        });
        Transform StartButtonText = UIExtensions.AddText(UIExtensions.BuildRect(StartButton, "StartButtonText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), Localize("<Play>"), new Color(0, 0, 0, 1), DefaultFont, 20, TextAnchor.MiddleCenter);
        #endregion

        // FillData needs every Slot widget reference, so it can only run after both BuildSlotInfo
        // calls.
        FillData();
    }

    #region Methods

    /// <summary>
    /// Builds one slot panel: the weapon icon, the sight dropdown and attachment toggles, the
    /// property rows, and two rows of attachment icons. Every created widget is written into
    /// CurrentSlot through out parameters or assignments. The property values start as empty
    /// strings and are filled during FillData.
    /// </summary>
    private void BuildSlotInfo(Transform parent, Vector4 rect, Slot CurrentSlot) {

        var SlotInfo = UIExtensions.BuildRect(parent, "SlotInfo", rect, UIStyleDefault.ZeroOffset);
        {
            var WeaponImage = UIExtensions.AddImage(UIExtensions.BuildRect(SlotInfo, "ItemImage", new Vector4(0f, 1f, 0.5f, 1f), new Vector4(10f, -10f, 0.0f, 0.0f)), new Color(1, 1, 1, 1), CurrentSlot.CurrentItem.ItemObject.WeaponShopIcon);
            CurrentSlot.WeaponImage = WeaponImage.GetComponent<Image>();

            var ItemAttachmentsList = UIExtensions.AddVLayout(UIExtensions.BuildRect(SlotInfo, "ItemAttachmentsList", new Vector4(0.45f, 1f, 0.0f, 0.5f), new Vector4(0.0f, -5.0f, 0.0f, 0.0f)), 10, new RectOffset(0, 5, 10, 5), true, false);
            // The out arguments store the dropdown component and its plus button in the slot;
            // FillCustomize later rebinds both.
            CurrentSlot.SightsDropdown = BuildSightDropDown(ItemAttachmentsList, out CurrentSlot.Sights, out CurrentSlot.PlusSight);
            CurrentSlot.TGLauncher = BuildToggle(ItemAttachmentsList, "<GrenadeLauncher>", out CurrentSlot.Glauncher, out CurrentSlot.PlusGLauncher);
            CurrentSlot.TSilencer = BuildToggle(ItemAttachmentsList, "<Silencer>", out CurrentSlot.Silencer, out CurrentSlot.PlusSilencer);
            CurrentSlot.TLaser = BuildToggle(ItemAttachmentsList, "<LaserSight>", out CurrentSlot.Laser, out CurrentSlot.PlusLaser);


            var ItemPropertiesList = UIExtensions.AddVLayout(UIExtensions.BuildRect(SlotInfo, "ItemPropertiesList", new Vector4(0.0f, 0.45f, 0.2f, 0.5f), new Vector4(0.0f, 0f, -140.0f, 0.0f)), 3, new RectOffset(10, 10, 10, 5), true, false);

            Weapon CurWepObj = CurrentSlot.CurrentItem.ItemObject;
            BuildItemProperty(ItemPropertiesList, "<Caliber>", string.Empty,out CurrentSlot.Caliber );
            BuildItemProperty(ItemPropertiesList, "<Accuracy>", string.Empty, out CurrentSlot.Accuracy);
            BuildItemProperty(ItemPropertiesList, "<FireRate>", string.Empty, out CurrentSlot.Firerate);
            BuildItemProperty(ItemPropertiesList, "<ReloadTime>", string.Empty, out CurrentSlot.ReloadTime);
            BuildItemProperty(ItemPropertiesList, "<Ammunition>", string.Empty, out CurrentSlot.Ammunition);
            BuildItemProperty(ItemPropertiesList, "<Weight>", string.Empty, out CurrentSlot.Weight);

            var Spacer1 = UIExtensions.AddLayoutElement(UIExtensions.BuildRect(ItemPropertiesList, "Spacer1", new Vector4(0.0f, 0.0f, 1f, 1f), new Vector4(10f, 111.5f, -36f, -26f)), -1, 10, -1, 10, 0, 0);
            var SpacerDivider = UIExtensions.AddLayoutElement(UIExtensions.AddImage(UIExtensions.BuildRect(Spacer1, "Image", new Vector4(0.0f, 1f, 0.0f, 0.0f), new Vector4(0f, 0f, -0.5f, 0.5f)), new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1.0f), SvgFill), -1, -1, -1, -1, -1, -1);


            var SlotWeaponAttachmentsRow2 = UIExtensions.AddLayoutElement(UIExtensions.AddHLayout(UIExtensions.BuildRect(ItemPropertiesList, "SlotWeaponAttachmentsRow2", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -61f, -36f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1, 20, -1, -1, -1, -1);
            CurrentSlot.ALaser = BuildAttachment(SlotWeaponAttachmentsRow2, ShopLaser, 33, 25);
            CurrentSlot.ASilencer = BuildAttachment(SlotWeaponAttachmentsRow2, ShopSilencer, 33, 25);
            CurrentSlot.AGlauncher = BuildAttachment(SlotWeaponAttachmentsRow2, ShopGLauncher, 33, 25);

            var SlotWeaponAttachmentsRow1 = UIExtensions.AddLayoutElement(UIExtensions.AddHLayout(UIExtensions.BuildRect(ItemPropertiesList, "SlotWeaponAttachmentsRow1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -86f, -61f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1, 20, -1, -1, -1, -1);
            CurrentSlot.ACP70301 = BuildAttachment(SlotWeaponAttachmentsRow1, ShopCP70301, 33, 25);
            CurrentSlot.APDP2ST = BuildAttachment(SlotWeaponAttachmentsRow1, ShopCP2ST, 33, 25);
            CurrentSlot.AACOG = BuildAttachment(SlotWeaponAttachmentsRow1, ShopACOG, 33, 25);


        }
    }

    /// <summary>
    /// Canvas is built as its own root and is not a child of this object, so it has to be destroyed
    /// separately. Unity's Destroy takes effect at the end of the frame, so the close signal on the
    /// last line still runs.
    /// </summary>
    public override void Destruct() {
        Singleton<Dispather>.GetInstance().Analytics.SendView("EquipClosed");
        // This clears every RTUI_StartGame listener, including ones registered outside this
        // screen. That is why the start button dispatches before calling Destruct.
        Singleton<Dispather>.GetInstance().Signal.RemoveAllListeners(Signal.RTUI_StartGame);
        Destroy(Canvas.gameObject);
        Destroy(this.gameObject);
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_CloseEqip);

    }

    /// <summary>
    /// Refreshes the whole screen from saved data. Every dropdown and toggle handler calls this
    /// again after saving, so each change repeats the full pass for both slots.
    /// </summary>
    protected override void FillData() {
        FillTopRow();
        FillItems();
        FillInfo(SelectedLightWeapon);
        FillInfo(SelectedHeavyWeapon);

        if (SelectedLightWeapon.WeaponImage != null) {
            SelectedLightWeapon.WeaponImage.sprite = SelectedLightWeapon.CurrentItem.ItemObject.WeaponShopIcon;
        }

        if (SelectedHeavyWeapon.WeaponImage != null) {
            SelectedHeavyWeapon.WeaponImage.sprite = SelectedHeavyWeapon.CurrentItem.ItemObject.WeaponShopIcon;
        }
        FillStats(SelectedLightWeapon);
        FillStats(SelectedHeavyWeapon);
        FillAttachments(SelectedLightWeapon);
        FillAttachments(SelectedHeavyWeapon);
        FillCustomize(SelectedLightWeapon);
        FillCustomize(SelectedHeavyWeapon);
    }

    /// <summary>
    /// The previous list transform is passed in and the returned one is stored back, so each
    /// refresh hands the last built list to BuildScroollView.
    /// </summary>
    void FillItems() {

        // The list is filtered by the weapon's Slot enum, so an item appears in only one list.
        HeavyItemList = BuildScroollView(Canvas,
            new Vector4(0.8375f, 1f, 0.0f, 0.9f),
            ScrollBarType.Right,
            AllItems.FindAll((StoreItem item) => item.ItemObject.Slot == Weapon._Slot.HeavyWeapon),
            SelectedHeavyWeapon, HeavyItemList);

        LightItemList = BuildScroollView(Canvas,
            new Vector4(0f, 0.1625f, 0.0f, 0.9f),
            ScrollBarType.Left,
            AllItems.FindAll((StoreItem item) => item.ItemObject.Slot == Weapon._Slot.LightWeapon),
            SelectedLightWeapon, LightItemList);

    }

    /// <summary>
    /// Rebinds one slot's sight dropdown, attachment toggles and plus buttons. This runs on every
    /// FillData, so each listener is removed before it is added. Otherwise handlers would pile up,
    /// and one change would save and refresh several times.
    /// </summary>
    void FillCustomize(Slot CurrentWeaponSlot) {
        // The old listener is removed before options and value are reassigned below. This keeps
        // the code's own value assignment from triggering the save-and-refresh handler.
        CurrentWeaponSlot.Sights.onValueChanged.RemoveAllListeners();

        bool CP70301 = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.scope_cp70301.ToString());
        bool CP2ST = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.scope_pdp2st.ToString());
        bool AOGC = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.scope_acog.ToString());

        bool HASCP70301 = CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find( s => s.Type == Weapon.SightType.cp70301 ) != null;
        bool HASCP2ST = CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find(s => s.Type == Weapon.SightType.pdp2st) != null;
        bool HASACOG = CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find(s => s.Type == Weapon.SightType.acog) != null;

        // CHANGE is true when the weapon supports a scope the player has not bought. For example,
        // a weapon whose Sights include acog while scope_acog is not owned shows the sight plus
        // button.
        bool CHANGE = ( HASCP70301 && !CP70301 ) || ( HASCP2ST && !CP2ST ) || (HASACOG && !AOGC);

        CurrentWeaponSlot.SightsDropdown.SetActive( CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Count > 1);

        List<UnityEngine.UI.Dropdown.OptionData> Options = new List<UnityEngine.UI.Dropdown.OptionData>();
        // The normal sight is always offered, and other sights only when the "scope_" + enum name
        // IAP is owned. That name matches the IAPid names used above, for example scope_acog. The
        // option text is the bare enum name, because the code below parses it back with
        // Enum.Parse.
        for (var i = 0; i < CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Count; ++i) {
            Weapon.SightType T = CurrentWeaponSlot.CurrentItem.ItemObject.Sights[i].Type;
     
            if (T == Weapon.SightType.normal || Singleton<Dispather>.GetInstance().Shop.CheckIAP("scope_" + T.ToString())) {
                Options.Add(new UnityEngine.UI.Dropdown.OptionData(T.ToString()));
            }
        }
        CurrentWeaponSlot.Sights.options = Options;

        // The code picks the option whose parsed enum value equals the saved sight for this SKU.
        // FindIndex gives -1 when the saved sight is not among the offered options.
        CurrentWeaponSlot.Sights.value = CurrentWeaponSlot.Sights.options.FindIndex((UnityEngine.UI.Dropdown.OptionData s) => {
            Weapon.SightType Type = (Weapon.SightType)Enum.Parse(typeof(Weapon.SightType), s.text);
            return (int)Type == PlayerBinaryDataManager.WeaponsData.GetSight(CurrentWeaponSlot.CurrentItem.SKU);
        });

        CurrentWeaponSlot.DropDownOldValue = CurrentWeaponSlot.Sights.value;


        // The chosen index is mapped back to a sight type through its option text, saved by SKU,
        // and the whole screen is refreshed.
        CurrentWeaponSlot.Sights.onValueChanged.AddListener(delegate (Int32 newValue) {
            Weapon.SightType Type = (Weapon.SightType)Enum.Parse(typeof(Weapon.SightType), CurrentWeaponSlot.Sights.options[newValue].text);
            PlayerBinaryDataManager.WeaponsData.SetSight(CurrentWeaponSlot.CurrentItem.SKU, (int)Type);
            PlayerBinaryDataManager.SaveBinaryPrefs();
            FillData();
        });

        // The plus button sits inside a container, and that parent is what gets shown or hidden.
        CurrentWeaponSlot.PlusSight.transform.parent.gameObject.SetActive(CHANGE);
        CurrentWeaponSlot.PlusSight.onClick.RemoveAllListeners();
        CurrentWeaponSlot.PlusSight.onClick.AddListener(() => {
            Destruct();
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        });


        //Attachments
        CurrentWeaponSlot.TGLauncher.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find(a => a.Type == Weapon.AttachmentType.GrenadeLauncher) != null);
        // A toggle is visible only when the weapon lists that attachment type.
        CurrentWeaponSlot.TSilencer.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find(a => a.Type == Weapon.AttachmentType.Silencer) != null);
        CurrentWeaponSlot.TLaser.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find(a => a.Type == Weapon.AttachmentType.Laser) != null);

        // Ownership comes from one purchase shared by all weapons, while on/off is saved per
        // weapon SKU.
        bool GLauncher = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_grenade_launcher.ToString());
        bool Silencer = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_silencer.ToString());
        bool Laser = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_laser_pointer.ToString());

        CurrentWeaponSlot.Glauncher.interactable = GLauncher;
        CurrentWeaponSlot.Silencer.interactable = Silencer;
        CurrentWeaponSlot.Laser.interactable = Laser;


        // The old handlers go first, so the code's own isOn assignments below save and refresh
        // nothing.
        CurrentWeaponSlot.Glauncher.onValueChanged.RemoveAllListeners();
        CurrentWeaponSlot.Silencer.onValueChanged.RemoveAllListeners();
        CurrentWeaponSlot.Laser.onValueChanged.RemoveAllListeners();

        // A toggle is on only if it is both saved on and owned. A saved true without the purchase
        // shows as off and can't be changed, because interactable is false.
        CurrentWeaponSlot.Glauncher.isOn = PlayerBinaryDataManager.WeaponsData.GetGrenadeLaucher(CurrentWeaponSlot.CurrentItem.SKU) && GLauncher;
        CurrentWeaponSlot.Silencer.isOn = PlayerBinaryDataManager.WeaponsData.GetSilencer(CurrentWeaponSlot.CurrentItem.SKU) && Silencer;
        CurrentWeaponSlot.Laser.isOn = PlayerBinaryDataManager.WeaponsData.GetLaser(CurrentWeaponSlot.CurrentItem.SKU) && Laser;

        // The checkmark graphic's visibility is set directly to match isOn.
        CurrentWeaponSlot.Glauncher.graphic.rectTransform.gameObject.SetActive(CurrentWeaponSlot.Glauncher.isOn);
        CurrentWeaponSlot.Silencer.graphic.rectTransform.gameObject.SetActive(CurrentWeaponSlot.Silencer.isOn);
        CurrentWeaponSlot.Laser.graphic.rectTransform.gameObject.SetActive(CurrentWeaponSlot.Laser.isOn);


        // Each toggle handler updates its checkmark, saves the flag under the current SKU, and
        // refreshes the screen.
        CurrentWeaponSlot.Glauncher.onValueChanged.AddListener(delegate (bool v) {
            CurrentWeaponSlot.Glauncher.graphic.rectTransform.gameObject.SetActive(v);
            PlayerBinaryDataManager.WeaponsData.SetGrenadeLaucher(CurrentWeaponSlot.CurrentItem.SKU, v);
            PlayerBinaryDataManager.SaveBinaryPrefs();
            FillData();
        });

        CurrentWeaponSlot.Silencer.onValueChanged.AddListener(delegate (bool v) {
            CurrentWeaponSlot.Silencer.graphic.rectTransform.gameObject.SetActive(v);
            PlayerBinaryDataManager.WeaponsData.SetSilencer(CurrentWeaponSlot.CurrentItem.SKU, v);
            PlayerBinaryDataManager.SaveBinaryPrefs();
            FillData();
        });

        CurrentWeaponSlot.Laser.onValueChanged.AddListener(delegate (bool v) {
            CurrentWeaponSlot.Laser.graphic.rectTransform.gameObject.SetActive(v);
            PlayerBinaryDataManager.WeaponsData.SetLaser(CurrentWeaponSlot.CurrentItem.SKU, v);
            PlayerBinaryDataManager.SaveBinaryPrefs();
            FillData();
        });

        // The plus buttons show only for attachments not yet bought.
        CurrentWeaponSlot.PlusGLauncher.transform.parent.gameObject.SetActive(!GLauncher);
        CurrentWeaponSlot.PlusSilencer.transform.parent.gameObject.SetActive(!Silencer);
        CurrentWeaponSlot.PlusLaser.transform.parent.gameObject.SetActive(!Laser);

        CurrentWeaponSlot.PlusGLauncher.onClick.RemoveAllListeners();
        // Like the shop button, this closes the screen before asking for the shop to open.
        CurrentWeaponSlot.PlusGLauncher.onClick.AddListener(() => {
            Destruct();
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        });

        CurrentWeaponSlot.PlusSilencer.onClick.RemoveAllListeners();
        CurrentWeaponSlot.PlusSilencer.onClick.AddListener(() => {
            Destruct();
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        });

        CurrentWeaponSlot.PlusLaser.onClick.RemoveAllListeners();
        CurrentWeaponSlot.PlusLaser.onClick.AddListener(() => {
            Destruct();
            Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenShopFromEquip);
        });

    }
    #endregion
}
