/*
 * Constructs the game's menu screens entirely in code, nesting rects, images, texts, layouts and
 * buttons through the PBGUITools helper calls. Each screen gets its own canvas, and the close,
 * back or OK button on that screen destroys it. The shop and equipment screens take the item list
 * from the Dispather shop, sort it into equipped, owned and for-sale entries, and show stats,
 * attachment icons, sight dropdowns and toggles for chosen weapons. The coin shop, rewarded-ad
 * reward, Google sign-in and the dialogs pass their outcomes to shop, ad, player-service and
 * signal objects reached through Singleton. Every public builder first calls BuildStyles so the
 * lazily created shared styles exist, and a single loader overlay records who opened it so only
 * that caller can remove it.
 */
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using PBGUITools;
using SVGImporter;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static PBGUITools.UIExtensions;
 
/// <summary>
/// Derives from Singleton, and its builders use StartCoroutine, Destroy and gameObject through that
/// base. Apart from the loader, no screen is kept in a field: each builder makes a fresh canvas,
/// and only the buttons created on it hold the reference needed to destroy it. Calling a builder
/// twice therefore stacks two copies.
/// </summary>
public class  RuntimeUIManager : Singleton<RuntimeUIManager> {

    #region PBGUITools builders by plain name
    // A using static directive brings extension methods in only as extensions, so the builders this
    // screen calls by plain name forward to them.
    static Transform BuildRect(Transform parent, string name, Vector4 Anchors, Vector4 Offsets = default(Vector4)) { return parent.BuildRect(name, Anchors, Offsets); }
    static Transform BuildRect(Transform parent, string name, Vector2 pivot, Vector4 Anchors, Vector4 Offsets) { return parent.BuildRect(name, pivot, Anchors, Offsets); }
    static Transform AddImage(Transform t) { return t.AddImage(Color.white, (Sprite)null); }
    static Transform AddImage(Transform t, Color color, Sprite sprite = null, Image.Type type = Image.Type.Simple) { return t.AddImage(color, sprite, type); }
    static Transform AddImage(Transform t, Color color, SVGAsset sprite, bool pixelPerfect = true, SVGImage.Type type = SVGImage.Type.Simple) { return t.AddImage(color, sprite, pixelPerfect, type); }
    static Transform AddText(Transform t, string text, UIStyle style = null) { return t.AddText(text, style); }
    static Transform AddText(Transform t, string text, Color color, Font font, int fontSize, TextAnchor alignment = TextAnchor.UpperLeft) { return t.AddText(text, color, font, fontSize, alignment); }
    static Transform AddButton(Transform t, string text, UIStyle style = null, UnityEngine.Events.UnityAction onClick = null) { return t.AddButton(text, style, onClick); }
    static Transform AddButton(Transform t, Sprite image, UIStyle style = null, UnityEngine.Events.UnityAction onClick = null, Image.Type type = Image.Type.Simple) { return t.AddButton(image, style, onClick, type); }
    static Transform AddButton(Transform t, UIStyle style = null, UnityEngine.Events.UnityAction onClick = null) { return t.AddButton(style, onClick); }
    static Transform AddButton(Transform t, UnityEngine.Events.UnityAction onClick) { return t.AddButton(onClick); }
    static Transform AddLayoutElement(Transform t, float minw = -1, float minh = -1, float prew = -1, float preh = -1, float flexw = -1, float flexh = -1) { return t.AddLayoutElement(minw, minh, prew, preh, flexw, flexh); }
    static Transform AddHLayout(Transform t, int space, int offset, bool expandw = true, bool expandh = true, TextAnchor alignement = TextAnchor.MiddleCenter) { return t.AddHLayout(space, offset, expandw, expandh, alignement); }
    static Transform AddHLayout(Transform t, int space, RectOffset offset, bool expandw = true, bool expandh = true, TextAnchor alignement = TextAnchor.MiddleCenter) { return t.AddHLayout(space, offset, expandw, expandh, alignement); }
    static Transform AddVLayout(Transform t, int space, int offset, bool expandw = true, bool expandh = true, TextAnchor alignement = TextAnchor.MiddleCenter) { return t.AddVLayout(space, offset, expandw, expandh, alignement); }
    static Transform AddVLayout(Transform t, int space, RectOffset offset, bool expandw = true, bool expandh = true, TextAnchor alignement = TextAnchor.MiddleCenter) { return t.AddVLayout(space, offset, expandw, expandh, alignement); }
    #endregion

    /// <summary>
    /// Down makes a horizontal list with its bar along the bottom edge. Right makes a vertical list
    /// with its bar on the list's left edge, and Left puts the bar on the right edge, so on the
    /// equipment screen both bars face the middle.
    /// </summary>
    enum ScrollBarType {
        Left,Right,Down
    }

    /// <summary>
    /// Static, so the count is shared by all instances for the whole run. GetItems adds one each
    /// time the rewarded-ad completion callback runs.
    /// </summary>
    static int ViewCount = 0;
    static int ViewCountLimit = 20;

    [Header("Fonts")]
    public Font DefaultFont;
    public Font Roboto;

    [Header("Login Icons")]
    public SVGAsset GooglePlusIcon;
    public SVGAsset GooglePlayIcon;
    public SVGAsset FB_Icon;
    public SVGAsset Twitter_Icon;

    /// <summary>
    /// Icons for the six coin packs, taken in order by the six pack SKUs that BuyCoins lays out in
    /// two rows of three.
    /// </summary>
    [Header("Coins")]
    public Sprite Coins1;
    public Sprite Coins2;
    public Sprite Coins3;
    public Sprite Coins4;
    public Sprite Coins5;
    public Sprite Coins6;

    /// <summary>
    /// Attachment and sight icons for the stat panels. Each is shown only when the weapon's
    /// Attachments or Sights list holds an entry of the matching type.
    /// </summary>
    [Header("Shop")]
    public Sprite ShopGLauncher;
    public Sprite ShopLaser;
    public Sprite ShopSilencer;
    public Sprite ShopCP70301;
    public Sprite ShopCP2ST;
    public Sprite ShopACOG;

    [Header("Misc Icons")]
    public SVGAsset LoadingIcon;
    public SVGAsset Coins;
    public SVGAsset Video;
    public SVGAsset Grenade;
    public SVGAsset Medkit;
    public SVGAsset MedkitBox;

    /// <summary>
    /// Set as the option image of sight entries whose scope purchase check fails in
    /// BuildSightDropDown.
    /// </summary>
    public Sprite CoinsSprite;

    [Header("UI Sprites")]
    public Sprite Background;
    public Sprite ButtonSprite;
    public Sprite CheckmarkBackground;
    public Sprite Checkmark;
    public SVGAsset ArrowSprite;

    public SVGAsset SvgButton;
    public SVGAsset SvgCheckmark;
    public SVGAsset SvgBorder;
    public SVGAsset SvgTabActive;
    public SVGAsset SvgTabFilled;
    public SVGAsset SvgFill;

    /// <summary>
    /// Shared styles that stay null until the first BuildStyles call creates them. After that they
    /// are reused by every later screen.
    /// </summary>
    UIStyle MainStyle;
    UIStyle InvertStyle;
    UIStyle SliderStyle;
    UIStyle LoginButtonsStyle;

    /// <summary>
    /// MainYellow colours the tabs, rules, exit button and owned labels. Green colours the plus
    /// buttons, equipped labels and the start button's family of accents.
    /// </summary>
    public Color MainYellow;
    public Color Green;

    /// <summary>
    /// The one loading overlay and the requester string that opened it. DestroyLoader compares
    /// against LoaderOwner, so a caller cannot remove a loader someone else opened.
    /// </summary>
    Transform Loader;
    string LoaderOwner;

    /// <summary>
    /// Shop screen: a shared top row, a detail panel for one weapon with its stats and attachment
    /// controls, and below that a horizontally scrolling list under four category tabs.
    /// </summary>
    public void BuildShop() {
        // Each build works on the list that LoadShopItems returns at that moment. Nothing on the
        // built screen is refreshed afterwards.
        var shopItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
        var LightWeapon = shopItems.Find(item => item.SKU == PlayerBinaryDataManager.WeaponsData.LightWeapon);
        var HeavyWeapon = shopItems.Find(item => item.SKU == PlayerBinaryDataManager.WeaponsData.HeavyWeapon);
        // The whole detail panel is driven by this entry. Find returns null when no item has this
        // SKUid, and ItemObject is read from it below, so the shop list must contain it.
        var Carbine1 = shopItems.Find(item => item.SKUid == IAPid.weapon_ar_scarh);
        BuildStyles();
        var Canvas = BuildCanvas("Canvas");
        // Near-black full-screen backdrop. It is added first because later siblings draw over
        // earlier ones.
        AddImage(BuildRect(Canvas, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),new Color(13f/255f, 13f / 255f, 13f / 255f, 1f), (Sprite)null, Image.Type.Tiled);

        // Top Row

        BuildTopRow(Canvas,"Shop",()=> {
            // Destroying the canvas root removes the whole screen, since every element built below
            // is parented under it.
            Destroy(Canvas.gameObject);
        });

        // Item Info

        var ItemInfo = BuildRect(Canvas, "Item", new Vector4(0, 1, 0.25f, 0.875f), UIStyleDefault.ZeroOffset);
        //     Tabs

        BuildTab(ItemInfo, new Vector4(0.5f, 0.7f, 0.875f, 1f), new Vector4(5, 0, -1, 0), "Light slot", SvgBorder, null);

        // The two slot tabs sit side by side over the panel's top edge, Heavy from 0.3 to 0.5 of
        // the width and Light from 0.5 to 0.7.
        BuildTab(ItemInfo, new Vector4(0.3f, 0.5f, 0.875f, 1f), new Vector4(0, -5, -1, 0), "Heavy slot", SvgTabActive, null);

        //      Item Details

        var ItemInfoPanel = BuildRect(ItemInfo, "ItemInfo", new Vector4(0, 1, 0, 0.875f), UIStyleDefault.ZeroOffset);
        // Yellow edge strips outline the panel. The top edge runs from 0 to 0.3 and from 0.7 to 1,
        // leaving the stretch under the tabs open apart from a short piece anchored at its middle.
        AddImage(BuildRect(ItemInfoPanel, "BorderTop1", new Vector2(0.5f, 1), new Vector4(0, 0.3f, 1, 1), new Vector4(0, 0, -1, 0)), new Color(250 / 255f, 220 / 255f, 20 / 255f, 1f), SvgFill);
        AddImage(BuildRect(ItemInfoPanel, "BorderTop2", new Vector2(0.5f, 1), new Vector4(0.5f, 0.5f, 1, 1), new Vector4(-5, 5, -1, 0)), new Color(250 / 255f, 220 / 255f, 20 / 255f, 1f), SvgFill);
        AddImage(BuildRect(ItemInfoPanel, "BorderTop3", new Vector2(0.5f, 1), new Vector4(0.7f, 1, 1, 1), new Vector4(0, 0, -1, 0)), new Color(250 / 255f, 220 / 255f, 20 / 255f, 1f), SvgFill);
        AddImage(BuildRect(ItemInfoPanel, "BorderBottom", new Vector2(0.5f, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 0, 1)), new Color(250 / 255f, 220 / 255f, 20 / 255f, 1f), SvgFill);
        AddImage(BuildRect(ItemInfoPanel, "BorderLeft", new Vector2(0, 0.5f), new Vector4(0, 0, 0, 1), new Vector4(0, 1, 0, 0)), new Color(250 / 255f, 220 / 255f, 20 / 255f, 1f), SvgFill);
        AddImage(BuildRect(ItemInfoPanel, "BorderRight", new Vector2(1, 0.5f), new Vector4(1, 1, 0, 1), new Vector4(-1, 0, 0, 0)), new Color(250 / 255f, 220 / 255f, 20 / 255f, 1f), SvgFill);

        // Left column of the detail panel on a half-transparent black back. The vertical layout
        // stacks rows in creation order, so the order of the calls below is the order on screen.
        var ItemDetails = AddVLayout(AddImage(BuildRect(ItemInfoPanel, "ItemPropertiesList", new Vector4(0, 0.3f, 0, 1), new Vector4(10f, -10f, 10f, -10f)), new Color(0, 0, 0, 128f / 255f), (Sprite)null, Image.Type.Sliced), 0,
            new RectOffset(10, 10, 10, 5),
            true, false, TextAnchor.UpperLeft);
        // The vertical layout group positions its children, so the layout element around each row
        // sets its size, and the anchors and offsets given to BuildRect are overridden.
        AddLayoutElement(
            AddText(BuildRect(ItemDetails, "ItemName", new Vector4(0, 0, 1, 1), new Vector4(10f, 210f, -45f, -10f)), "model: Gavno", Color.white, DefaultFont, 18, TextAnchor.UpperLeft),
            -1, 35, -1, -1, -1, -1);
        AddLayoutElement(
            AddText(BuildRect(ItemDetails, "ItemClass", new Vector4(0, 0, 1, 1), new Vector4(10f, 210f, -80f, -45f)), "class: rifle", new Color(0.5147059f, 0.5147059f, 0.5147059f, 1f), DefaultFont, 14, TextAnchor.UpperLeft),
            -1, 35, -1, -1, -1, -1);

        // Every stat line below reads this weapon's ItemObject. The N format uses the current
        // culture's separators and default decimals, and N0 drops the decimals.
        var ItemProps = Carbine1.ItemObject;
        BuildItemProperty(ItemDetails, "<Caliber>", ItemProps.Caliber.ToString("N"), 20);
        // Maps spread to a percentage between 10 and 100. For example, spread 0 gives 1/1*90+10 =
        // 100, spread 5 gives 1/2*90+10 = 55 and spread 10 gives about 40, and the cast truncates
        // toward zero.
        var accuracy = (1f / (ItemProps.Spread * 0.2f + 1f) * 90f + 10f);
        BuildItemProperty(ItemDetails, "<Accuracy>", ((int)accuracy).ToString() + "%", 20);
        BuildItemProperty(ItemDetails, "<FireRate>", ItemProps.FireRate.ToString("N0"), 20);
        BuildItemProperty(ItemDetails, "<ReloadTime>", ItemProps.ReloadTime.ToString("N"), 20);
        // Shows the clip size, then the total rounds. For example, ClipSize 30 with MaxClips 4
        // gives "30/120"; when the product is below Mathf.Epsilon, as with MaxClips 0, the total
        // shows as the infinity sign.
        var shopAmmunition = ItemProps.ClipSize + "/" + ((ItemProps.ClipSize * ItemProps.MaxClips < Mathf.Epsilon) ? "∞" : (ItemProps.ClipSize * ItemProps.MaxClips).ToString());
        BuildItemProperty(ItemDetails, "<Ammunition>", shopAmmunition, 20);
        BuildItemProperty(ItemDetails, "<Weight>", ItemProps.Weight.ToString("N"), 20);

        // A 10-unit-high layout slot that holds a thin grey horizontal rule, separating the stat
        // lines from the icon rows.
        var spacer = AddLayoutElement(
            BuildRect(ItemDetails, "Spacer1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 111.5f, -36f, -26f)),
            -1, 10, -1, 10, 0, 0);
        AddLayoutElement(
            AddImage(BuildRect(spacer, "Image", new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, -0.5f, 0.5f)),
                new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f),
                SvgFill),
            -1, -1, -1, -1, -1, -1);

        // Horizontal row of attachment icons spaced 3 apart and aligned lower-left. Its 20-unit
        // height comes from the layout element.
        var attachments = AddLayoutElement(AddHLayout(BuildRect(ItemDetails, "SlotWeaponAttachmentsRow2", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -61f, -36f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1, 20, -1, -1, -1, -1);

        // Each icon is added only when Find returns an entry of that type. Laser, silencer and
        // launcher are added in that order and therefore appear left to right.
        if (ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.Laser) != null) {
            BuildAttachment(attachments, ShopLaser, 40, 30);
        }
        if (ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.Silencer) != null) {
            BuildAttachment(attachments, ShopSilencer, 40, 30);
        }
        if (ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.GrenadeLauncher) != null) {
            BuildAttachment( attachments, ShopGLauncher, 40, 30);
        }

        // Second icon row for sights, filled in cp70301, pdp2st, acog order under the same
        // presence checks.
        var sights = AddLayoutElement(AddHLayout(BuildRect(ItemDetails, "SlotWeaponAttachmentsRow1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -86f, -61f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1, 20, -1, -1, -1, -1);

        if (ItemProps.Sights.Find(sight => sight.Type == Weapon.SightType.cp70301) != null) {
            BuildAttachment( sights, ShopCP70301, 40, 30);
        }
        if (ItemProps.Sights.Find(sight => sight.Type == Weapon.SightType.pdp2st) != null) {
            BuildAttachment( sights, ShopCP2ST, 40, 30);
        }
        if (ItemProps.Sights.Find(sight => sight.Type == Weapon.SightType.acog) != null) {
            BuildAttachment(sights, ShopACOG, 40, 30);
        }

        // Right-hand column of the detail panel, spanning 0.7 to 1 of its width and holding the
        // sight dropdown and three attachment toggles, spaced 20 apart.
        var ItemSetup = AddVLayout(AddImage(BuildRect(ItemInfoPanel, "ItemAttachmentsList", new Vector4(0.7f, 1f, 0f, 1f), new Vector4(10f, -10f, 10f, -10f)), new Color(0, 0, 0, 128f / 255f), (Sprite)null, Image.Type.Sliced), 20,
            new RectOffset(30, 30, 10, 5),
            true, false, TextAnchor.UpperLeft);
        // Each toggle starts switched on exactly when the weapon's Attachments list has an entry
        // of that type. All change and plus callbacks passed here are null.
        BuildSightDropDown(ItemSetup, Carbine1, null);
        BuildToggle(ItemSetup, "<GrenadeLauncher>", ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.GrenadeLauncher) != null, null, null);
        BuildToggle(ItemSetup, "<Silencer>", ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.Silencer) != null, null, null);
        BuildToggle(ItemSetup, "<LaserSight>", ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.Laser) != null, null, null);


        //  All Items

        var ItemsList = BuildRect(Canvas, "AllItems", new Vector4(0, 1, 0, 0.25f), UIStyleDefault.ZeroOffset);

        // Only pistol-class items are listed, filling the lower 70 percent of the bottom area. The
        // category tabs take the strip above it.
        BuildScroollView(ItemsList, new Vector4(0, 1, 0, 0.7f), ScrollBarType.Down,
            shopItems.FindAll(item => item.ItemObject.WeaponClass == Weapon.WeaponClassType.Pistol));

        //     Categories

        var ItemCategories = AddHLayout(BuildRect(ItemsList, "Categories", new Vector4(0, 1, 0.7f, 1), UIStyleDefault.ZeroOffset), 0,
            new RectOffset(0, 0, 0, 0),
            true, false, TextAnchor.LowerLeft);

        // Spacers before, between and after the four tabs give five one-unit yellow rules. Pistols
        // uses the active tab art and the other tabs use the border art.
        BuildSpacer(ItemCategories);
        BuildTab(ItemCategories, UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset, "Pistols", SvgTabActive, null);
        BuildSpacer(ItemCategories);
        BuildTab(ItemCategories, UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset, "SMG", SvgBorder, null);
        BuildSpacer(ItemCategories);
        BuildTab(ItemCategories, UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset, "Extra", SvgBorder, null);
        BuildSpacer(ItemCategories);
        BuildTab(ItemCategories, UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset, "Attachments", SvgBorder, null);
        BuildSpacer(ItemCategories);
    }

    /// <summary>
    /// Equipment screen: heavy weapons scroll on the right edge, light weapons on the left, and
    /// between them two slot panels with the armory and start buttons below.
    /// </summary>
    public void BuildEquip() {
        var shopItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
        // The player's saved light and heavy SKUs choose the entries shown in the slot panels.
        // Both must be in the shop list, because BuildSlotInfo reads their ItemObject.
        var LightWeapon = shopItems.Find(item => item.SKU == PlayerBinaryDataManager.WeaponsData.LightWeapon);
        var HeavyWeapon = shopItems.Find(item => item.SKU == PlayerBinaryDataManager.WeaponsData.HeavyWeapon);

        BuildStyles();
        var Canvas = BuildCanvas("Canvas");
        AddImage(BuildRect(Canvas, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(13f / 255f, 13f / 255f, 13f / 255f, 1f), (Sprite)null, Image.Type.Tiled);

        // Top Row
        BuildTopRow(Canvas, "equipment",()=> {
            Destroy(Canvas.gameObject);
        });

        // Weapons
        BuildScroollView(Canvas, new Vector4(0.8375f, 1, 0f, 0.9f), ScrollBarType.Right, shopItems.FindAll(item => item.ItemObject.Slot== Weapon._Slot.HeavyWeapon));
        // Each side list takes 16.25 percent of the width and the area below the top row. It is
        // filtered by slot, not by weapon class.
        BuildScroollView(Canvas, new Vector4(0f, 0.1625f, 0f, 0.9f), ScrollBarType.Left, shopItems.FindAll(item => item.ItemObject.Slot == Weapon._Slot.LightWeapon));

        // Slot Info
        BuildSlotInfo(Canvas, new Vector4(0.1625f, 0.5f, 0.15f, 0.9f), LightWeapon);
        // The light slot panel sits on the left half of the middle area and the heavy panel on the
        // right, each above the 0.15 line that leaves room for the buttons.
        BuildSlotInfo(Canvas, new Vector4(0.5f, 0.8375f, 0.15f, 0.9f), HeavyWeapon);

        // Divider
        AddImage(BuildRect(Canvas, "Divider1", new Vector4(0.5f, 0.5f, 0.14f, 0.9f), new Vector4(-0.5f, 0.5f, 0, 0)), new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f), SvgFill);
        // A vertical grey rule splits the two slot panels, and a horizontal one runs just under
        // them at 0.14 of the height.
        AddImage(BuildRect(Canvas, "Divider2", new Vector4(0.1625f, 0.8375f, 0.14f, 0.14f), new Vector4(0, 0, -0.5f, 0.5f)), new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f), SvgFill);

        // Shop Button
        var ShopButton = AddButton(
            AddLayoutElement(
                AddImage(BuildRect(Canvas, "ShopButton",new Vector4(0.3f, 0.45f, 0, 0.15f), new Vector4(0f, 0f, 10f, -15f)), new Color(250f/255f, 220f / 255f, 20f / 255f),SvgButton, false, SVGImporter.SVGImage.Type.Sliced),100,38,100,38,0,0),()=> {

                });
        var ShopButtonText = AddText(BuildRect(ShopButton, "ShopButtonText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), 
            "armory", 
            new Color(0,0,0, 1), DefaultFont, 20, TextAnchor.MiddleCenter);

        // The start button reuses the sliced button art of the armory button, tinted green, in the
        // band to its right. Each button's label is a child so it fills and follows the button.
        var FightButton = AddButton(
            AddLayoutElement(
                AddImage(BuildRect(Canvas, "StartButton", new Vector4(0.55f, 0.7f, 0, 0.15f), new Vector4(0f, 0f, 10f, -15f)), new Color(0, 220f / 255f, 20f / 255f), SvgButton, false, SVGImporter.SVGImage.Type.Sliced),100,38 ,100,38,0,0),()=>{

                });
        var FightButtonText = AddText(BuildRect(FightButton, "StartButtonText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),
            "start",
            new Color(0, 0, 0, 1), DefaultFont, 20, TextAnchor.MiddleCenter);
    }
    /// <summary>
    /// Shared header for the shop and equipment screens: back button, coin balance, grenade and
    /// medkit counters with plus buttons, yellow rules and a title tab. Only onExit is wired to an
    /// action, and a null onExit is ignored.
    /// </summary>
    private void BuildTopRow(Transform canvas,string title,Action onExit) {
        // Black at 0.392 alpha, shared by the three header back panels behind the left, middle and
        // right sections.
        var BackTab = new Color(0f,0f,0f,0.392f);
        var TopRow = BuildRect(canvas, "TopRow", new Vector4(0, 1, 0.9f, 1), UIStyleDefault.ZeroOffset);
        var Back1 = AddImage(BuildRect(TopRow, "Back1", new Vector4(0, 0.65f, 0, 1), UIStyleDefault.ZeroOffset), BackTab, (Sprite)null, Image.Type.Sliced);
        var Back2 = AddImage(BuildRect(TopRow, "Back2", new Vector4(0.65f, 0.8f, 0, 1), new Vector4(3, -3, 0, 0)), BackTab, (Sprite)null, Image.Type.Sliced);
        var Back3 = AddImage(BuildRect(TopRow, "Back3", new Vector4(0.8f, 1, 0, 1), UIStyleDefault.ZeroOffset), BackTab, (Sprite)null, Image.Type.Sliced);

        // Exit Button
        var ExitButton = AddButton(
            AddLayoutElement(
                AddImage(BuildRect(TopRow, "ExitButton", new Vector4(0, 0.15f, 0, 1), new Vector4(10, 0, 7, -7)), MainYellow, SvgButton, false, SVGImporter.SVGImage.Type.Sliced),100,38,100,38,0,0),()=> {
                    // Guarded so a caller may pass null and the button still works as a no-op.
                    if(onExit!=null) { onExit(); }
                });
        // The label comes from the localisation table under the <Back> key rather than being fixed
        // text.
        var ExitButtonText = AddText(BuildRect(ExitButton, "Text", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Back>"), new Color(0, 0, 0, 1), DefaultFont, 20, TextAnchor.MiddleCenter);

        // Balance

        var Balance = AddHLayout(AddImage(BuildRect(TopRow, "Balance", new Vector4(0.3875f, 0.6125f, 0, 1), UIStyleDefault.ZeroOffset), new Color(0, 0, 0, 0)), 10,
            new RectOffset(0, 0, 0, 0),
            false, false, TextAnchor.MiddleCenter);

        // Coin icon fixed at 30 by 30 through its layout element, tinted MainYellow and drawn
        // pixel-perfect.
        var BalanceCoinImage = AddLayoutElement(
            AddImage(
                BuildRect(Balance, "BalanceCoinImage", new Vector4(0, 0, 1, 1), new Vector4(9, 39, -39, -9)),
            MainYellow,
            Coins,pixelPerfect:true),30,30,30,30,0,0);

        var BalanceValue = AddLayoutElement(
            AddText(
                BuildRect(Balance, "BalanceText", new Vector4(0, 0, 1, 1), new Vector4(49 , 131, -39, -9)),
            "100500",
            new Color(1, 1, 1, 1), DefaultFont, 20, TextAnchor.MiddleCenter),-1,30,-1,-1,-1,-1);

        // Added third to the balance layout, so the plus button follows the coin icon and the
        // amount.
        BuildPlusButton( Balance, new Vector4(0,0,1,1),null);

        // Grenades

        var GrenadesBTN = AddButton(
            AddImage(BuildRect(TopRow, "GrenadesButton", new Vector4(0.65f, 0.8f, 0, 1), new Vector4(5, -5, 5, -5)), new Color(0, 0, 0, 0), (Sprite)null, Image.Type.Sliced),()=> {

            });
        var GrenadesBTNText = AddText(BuildRect(GrenadesBTN, "GrenadesButtonText", new Vector4(0.33f, 0.66f, 0, 1), UIStyleDefault.ZeroOffset), "5\u0003", new Color(1, 1, 1, 1), DefaultFont, 20, TextAnchor.MiddleLeft);
        // The icon fills the left 30 percent of the button and the count text the middle third.
        var GrenadesBTNImage = AddImage(BuildRect(GrenadesBTN, "GrenadesButtonImage", new Vector4(0.0f, 0.3f, 0, 1), new Vector4(5, -5, 5, -5)), MainYellow, Grenade,pixelPerfect:true);

        // A single-point anchor at 0.825 across and half height, so the 28-unit plus button is
        // centred on that point of the grenade button.
        BuildPlusButton( GrenadesBTN, new Vector4(0.825f, 0.825f,0.5f,0.5f),null);
        // Medkit

        var MedkitBTN = AddButton(
            AddImage(BuildRect(TopRow, "MedkitButton", new Vector4(0.8f, 0.95f, 0, 1), new Vector4(5, -5, 5, -5)), new Color(0, 0, 0, 0), (Sprite)null, Image.Type.Sliced), () => {

            });
        var MedkitBTNText = AddText(BuildRect(MedkitBTN, "MedkitButtonText", new Vector4(0.33f, 0.66f, 0, 1), UIStyleDefault.ZeroOffset), "5\u0003", new Color(1, 1, 1, 1), DefaultFont, 20, TextAnchor.MiddleLeft);
        var MedkitBTNImage = AddImage(BuildRect(MedkitBTN, "MedkitButtonImage", new Vector4(0.0f, 0.3f, 0, 1), new Vector4(3, -3, 3, -3)), MainYellow, MedkitBox,pixelPerfect:true);
        BuildPlusButton( MedkitBTN, new Vector4(0.825f, 0.825f, 0.5f, 0.5f),null);

        // Divider
        AddImage(BuildRect(TopRow, "TopDivider2", new Vector2(0.5f,0), new Vector4(0.375f, 1, 0f, 0), new Vector4(0, 0, 0, 1)), MainYellow,SvgFill);
        // Two yellow rules along the header's bottom edge, from 0 to 0.175 and from 0.375 to the
        // right end. This leaves the title tab, placed between them, without a rule under it.
        AddImage(BuildRect(TopRow, "TopDivider1", new Vector2(0.5f, 0), new Vector4(0, 0.175f, 0f, 0), new Vector4(0, 0, 0, 1)), MainYellow, SvgFill);

        // Tab
        BuildTab(TopRow, new Vector4(0.175f, 0.375f, 0f, 1f), new Vector4(0, 0, 0,-5), title, SvgTabActive, null);
    }

    /// <summary>
    /// Makes a tab from a yellow title text sized by its layout element, with a clickable image
    /// child stretched over it. SvgTabActive gives the selected look and SvgBorder an outline.
    /// </summary>
    private void BuildTab(Transform parent, Vector4 rect, Vector4 offset, string text,SVGAsset image,Action onClick) {
        var Title = AddLayoutElement(
            AddText(
                BuildRect(parent, "Title", rect, offset),
            text,
            MainYellow, DefaultFont, 20, TextAnchor.MiddleCenter),180,30,-1,-1,-1,-1);
        // The image is a child of the title text, so it fills the text's rect and draws on top of
        // it.
        var Tab = AddButton(
            AddImage(
                BuildRect(Title, "TitleImage", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),
            MainYellow, image, false, SVGImporter.SVGImage.Type.Sliced),
        ()=> {
            // Null-guarded, so tabs built with no action are still clickable without error.
            if(onClick!=null) {
                onClick();
            }
        });
    }

    /// <summary>
    /// Green outlined square with a medkit icon, used as the plus control on counters, toggles and
    /// dropdowns. Callers give it a point anchor to centre it on.
    /// </summary>
    private void BuildPlusButton(Transform parent,Vector4 rect,Action onClick) {
        var PBW = 28f;
        var PB = AddButton(
            AddLayoutElement(
                AddImage(
                    BuildRect(parent, "PlusButton", rect, new Vector4(-PBW / 2, PBW / 2, -PBW / 2, PBW / 2)),
                    Green,
                    SvgBorder, false, SVGImporter.SVGImage.Type.Sliced),
                PBW,PBW,PBW,PBW,
            0,0),()=> {
                if(onClick!=null) {
                    onClick();
                }
            });
        // Icon inset 8 units on each side inside the button, leaving about a 12-unit icon in the
        // 28-unit square.
        var PBI = AddImage(
            BuildRect(PB, "PlusButtonImage", UIStyleDefault.FillRect, new Vector4(8, -8, 8, -8)),
            Green,
            Medkit,pixelPerfect:true);
    }

    /// <summary>
    /// Routes Left and Right to the vertical builder and Down to the horizontal one. No other enum
    /// value exists, so the default branch builds nothing.
    /// </summary>
    private void BuildScroollView(Transform parent, Vector4 rect, ScrollBarType type, List<StoreItem> items) {
        switch (type) {
            case ScrollBarType.Right:
            case ScrollBarType.Left:
                BuildVerticalScrollView(parent, rect, type, items);
                break;
            case ScrollBarType.Down:
                BuildHorizontalScrollView(parent, rect, type, items);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Horizontal list: a dark scroll view with a masked viewport, a content strip filled in a
    /// fixed order, and a yellow scrollbar along the bottom driven by a ScrollRect.
    /// </summary>
    private void BuildHorizontalScrollView(Transform parent, Vector4 rect, ScrollBarType type, List<StoreItem> items) {
        // Pivot at the top-left corner so the view grows from its upper-left anchor.
        var ScrollView = AddImage(BuildRect(parent, "ScrollView", new Vector2(0, 1), rect, UIStyleDefault.ZeroOffset), new Color(13f / 255f, 13f / 255f, 13f / 255f, 1f));
        // The viewport leaves a 2-unit edge inside the scroll view.
        var Viewport = AddImage(BuildRect(ScrollView, "Viewport", new Vector2(0, 1), UIStyleDefault.FillRect, new Vector4(0, 2f, 0, 0)));
        // The horizontal layout controls child heights but not widths, so each cell keeps the
        // 129-unit width from its own layout element.
        var Content = AddHLayout(BuildRect(Viewport, "Content", new Vector2(0, 1), new Vector4(0, 0, 0, 1), new Vector4(0, 0, -1000, 0)), 0,
            new RectOffset(0, 0, 0, 0),
            false, true, TextAnchor.UpperLeft);

        // Entries are grouped as equipped, then owned, then for sale, and added in that order. An
        // item flagged equipped but not bought matches none of the three filters and is not
        // listed.
        var weaponsOnEquip = items.FindAll(item => item.isBuyed && item.isEquiped == true);
        var weaponsInInventory = items.FindAll(item => item.isBuyed && !item.isEquiped);
        var weaponsInShop = items.FindAll(item => !item.isBuyed && !item.isEquiped);
        int count = 0;
        foreach (var item in weaponsOnEquip) {
            AddScrollListItem(Content, item, type);
            count++;
        }
        foreach (var item in weaponsInInventory) {
            AddScrollListItem(Content, item, type);
            count++;
        }
        foreach (var item in weaponsInShop) {
            AddScrollListItem(Content, item, type);
            count++;
        }

        // Content width is 129 per entry with an 800-unit floor. For example, 3 items give
        // max(387, 800) = 800 and 10 items give 1290.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Max(129 * count, 800), 0);

        // A strip along the bottom at 150/255 alpha. The handle below is fully opaque yellow.
        var Scrollbar = AddImage(BuildRect(ScrollView, "Scrollbar", new Vector2(0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 0, 1)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), SvgFill);
        // The handle's starting anchors are replaced by the Scrollbar component, which sets them
        // from its value and size.
        var Handle = AddImage(BuildRect(Scrollbar, "Handle", new Vector4(0, 1, 0.568f, 1f), UIStyleDefault.ZeroOffset), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f), SvgFill);

        // Clips the content to the viewport without drawing the viewport's own image.
        Viewport.gameObject.AddComponent<Mask>().showMaskGraphic = false;

        // The Scrollbar is added after the handle exists so handleRect can point at it.
        var sr = Scrollbar.gameObject.AddComponent<Scrollbar>();
        sr.handleRect = Handle as RectTransform;
        sr.direction = UnityEngine.UI.Scrollbar.Direction.LeftToRight;

        // The ScrollRect ties content, viewport and bar together and moves the content on drag.
        var sc = ScrollView.gameObject.AddComponent<ScrollRect>();
        sc.content = Content as RectTransform;

        sc.horizontal = true;
        sc.vertical = false;
        sc.movementType = ScrollRect.MovementType.Elastic;
        sc.inertia = true;
        // With Elastic movement and inertia, the content springs back past its ends and glides to
        // a stop after a fling.
        sc.decelerationRate = 0.135f;
        sc.scrollSensitivity = 1;
        sc.viewport = Viewport as RectTransform;
        sc.verticalScrollbar = null;
        sc.horizontalScrollbar = sr;
        // With AutoHideAndExpandViewport, the bar hides when the content fits the viewport.
        // Because the width has an 800 floor, the bar appears whenever the viewport is narrower
        // than that.
        sc.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sc.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sc.horizontalScrollbarSpacing = 0f;
        sc.verticalScrollbarSpacing = 0f;
    }

    /// <summary>
    /// Vertical counterpart of the horizontal list: entries stack top-down in the same equipped,
    /// owned, for-sale order, and the bar's side depends on type.
    /// </summary>
    private void BuildVerticalScrollView(Transform parent, Vector4 rect, ScrollBarType type, List<StoreItem> items) {
        var ScrollView = AddImage(BuildRect(parent, "ScrollView", new Vector2(0, 1), rect, UIStyleDefault.ZeroOffset), new Color(13f / 255f, 13f / 255f, 13f / 255f, 1f));
        var Viewport = AddImage(BuildRect(ScrollView, "Viewport", new Vector2(0, 1), UIStyleDefault.FillRect, new Vector4(0, 2f, 0, 0)));
        // Anchored across the full width at the top, so only its height needs setting. The layout
        // controls child widths, making each cell as wide as the list.
        var Content = AddVLayout(BuildRect(Viewport, "Content", new Vector2(0, 1), new Vector4(0, 1, 1, 1), new Vector4(0, 0, -1000, 0)), 0,
            new RectOffset(0, 0, 0, 0),
            true, false, TextAnchor.UpperLeft);

        var weaponsOnEquip = items.FindAll(item => item.isBuyed && item.isEquiped == true);
        var weaponsInInventory = items.FindAll(item => item.isBuyed && !item.isEquiped);
        var weaponsInShop = items.FindAll(item => !item.isBuyed && !item.isEquiped);
        int count = 0;
        foreach (var item in weaponsOnEquip) {
            AddScrollListItem(Content, item, type);
            count++;
        }
        foreach (var item in weaponsInInventory) {
            AddScrollListItem(Content, item, type);
            count++;
        }
        foreach (var item in weaponsInShop) {
            AddScrollListItem(Content, item, type);
            count++;
        }

        // Height is 64 per entry with a 512-unit floor. For example, 5 items give max(320, 512) =
        // 512 and 12 items give 768.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Max(64*count,512));

        // Start at zero so an unexpected type leaves a zero-sized bar instead of failing.
        Vector4 ScrollbarVerticalAnchors=Vector4.zero;
        Vector4 ScrollbarVerticalOffsets=Vector4.zero;
        Vector2 ScrollbarVerticalPivot = Vector2.zero;
        if(type == ScrollBarType.Right) {
            // For Right, the bar hugs the left edge of the list and is one unit wide, pivoted at
            // the top-left.
            ScrollbarVerticalAnchors = new Vector4(0,0,0,1);
            ScrollbarVerticalOffsets = new Vector4(0,1,0,0);
            ScrollbarVerticalPivot = new Vector2(0, 1);
        }
        if (type == ScrollBarType.Left) {
            // For Left, the bar hugs the right edge, extending one unit inward from it, with a
            // top-right pivot.
            ScrollbarVerticalAnchors = new Vector4(1, 1, 0, 1);
            ScrollbarVerticalOffsets = new Vector4(-1, 0, 0, 0);
            ScrollbarVerticalPivot = new Vector2(1, 1);
        }

        var ScrollbarVertical = AddImage(BuildRect(ScrollView, "ScrollbarVertical", ScrollbarVerticalPivot, ScrollbarVerticalAnchors, ScrollbarVerticalOffsets), new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), SvgFill);
        var HandleVertical = AddImage(BuildRect(ScrollbarVertical, "Handle", new Vector4(0, 1, 0.568f, 1f), UIStyleDefault.ZeroOffset), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f), SvgFill);

        Viewport.gameObject.AddComponent<Mask>().showMaskGraphic = false;

        var srv = ScrollbarVertical.gameObject.AddComponent<Scrollbar>();
        srv.handleRect = HandleVertical as RectTransform;
        // BottomToTop is the direction Unity uses for a vertical scrollbar whose value 1 is the
        // top of the content.
        srv.direction = Scrollbar.Direction.BottomToTop;

        var sc = ScrollView.gameObject.AddComponent<ScrollRect>();
        sc.content = Content as RectTransform;

        sc.horizontal = false;
        sc.vertical = true;
        sc.movementType = ScrollRect.MovementType.Elastic;
        sc.inertia = true;
        sc.decelerationRate = 0.135f;
        sc.scrollSensitivity = 1;
        sc.viewport = Viewport as RectTransform;
        sc.horizontalScrollbar = null;
        sc.verticalScrollbar = srv;
        sc.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sc.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sc.horizontalScrollbarSpacing = 0f;
        sc.verticalScrollbarSpacing = 0f;
    }

    /// <summary>
    /// One list cell: the weapon's shop icon as background, its name in the lower part, a faint
    /// yellow divider strip, and an Owned or Equipped badge for items the player has.
    /// </summary>
    private void AddScrollListItem(Transform parent, StoreItem item, ScrollBarType type) {
        // The layout element fixes each cell at 129 by 64, matching the per-entry sizes used when
        // the content strip is sized.
        var Item = AddLayoutElement(AddImage(BuildRect(parent, "Item", new Vector4(0, 0, 1, 1), new Vector4(0f, 128, -64, 0)), new Color(1, 1, 1, 1), item.ItemObject.WeaponShopIcon),129,64,129,64,0,0);
        var ItemName = AddText(BuildRect(Item, "ItemName", new Vector4(0.05f, 0.95f, 0.1f, 0.3f), UIStyleDefault.ZeroOffset), item.ItemObject.WeaponName, new Color(180f / 255f, 180f / 255f, 180f / 255f, 1f), DefaultFont, 11, TextAnchor.MiddleRight);
        // Vertical lists get the divider as a thin strip across the top of each cell. The
        // horizontal list gets it down the right edge.
        if (type == ScrollBarType.Left || type == ScrollBarType.Right) {
            AddImage(BuildRect(Item, "ItemImage", new Vector4(0, 1, 0.99f, 1), UIStyleDefault.ZeroOffset), new Color(250f / 255f, 220f / 255f, 20f / 255f, 0.3f), SvgFill);
        } else {
            AddImage(BuildRect(Item, "ItemImage", new Vector4(0.99f, 1, 0, 1), UIStyleDefault.ZeroOffset), new Color(250f / 255f, 220f / 255f, 20f / 255f, 0.3f), SvgFill);
        }

        Color labelColor = Color.black;
        string labelText = string.Empty;
        // For-sale items stop here with no badge. Only bought items carry a label.
        if(!item.isBuyed && !item.isEquiped) {
            return;
        }
        if (item.isBuyed && !item.isEquiped) {
            labelColor = MainYellow;
            labelText = "<Owned>";
        }
        // An item that is both bought and equipped ends with the green Equipped badge.
        if (item.isBuyed && item.isEquiped) {
            labelColor = Green;
            labelText = "<Equipped>";
        }
        // The badge sits in the upper-left part of the cell, tinted by state, with its localised
        // text in black.
        var ItemLabel = AddImage(BuildRect(Item, "ItemLabel", new Vector4(0.05f, 0.45f, 0.7f, 0.95f), UIStyleDefault.ZeroOffset), labelColor, SvgButton, false, SVGImporter.SVGImage.Type.Sliced);
        var ItemLabelText = AddText(BuildRect(ItemLabel, "ItemName", UIStyleDefault.FillRect, UIStyleDefault.Inner_10), Singleton<LocalizationManager>.GetInstance().Localize(labelText), Color.black, DefaultFont, 10, TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Slot panel for the equipment screen. The weapon icon fills the top half, and the bottom half
    /// holds attachment controls on the right and compact stat lines on the left.
    /// </summary>
    private void BuildSlotInfo(Transform parent, Vector4 rect, StoreItem item) {
        var Slot = BuildRect(parent, "SlotInfo", rect, UIStyleDefault.ZeroOffset);
        var ItemImage = AddImage(BuildRect(Slot, "ItemImage", new Vector4(0, 1, 0.5f, 1), new Vector4(10f, -10, 0, 0)), new Color(1, 1, 1, 1), item.ItemObject.WeaponShopIcon);
        // Right part of the lower half, spaced 10 apart, for the sight dropdown and the three
        // toggles.
        var ItemAttachments = AddVLayout(BuildRect(Slot, "ItemAttachmentsList", new Vector4(0.45f, 1f, 0f, 0.5f), new Vector4(0, -5, 0, 0)), 10,
            new RectOffset(0, 5, 10, 5) ,
            true, false, TextAnchor.UpperLeft);

        // Same controls as the shop detail column. Each toggle starts on only when the weapon has
        // that attachment type, and all callbacks are null.
        BuildSightDropDown(ItemAttachments, item, null);
        BuildToggle(ItemAttachments, "<GrenadeLauncher>", item.ItemObject.Attachments.Find(att => att.Type == Weapon.AttachmentType.GrenadeLauncher) != null, null, null);
        BuildToggle(ItemAttachments, "<Silencer>", item.ItemObject.Attachments.Find(att => att.Type == Weapon.AttachmentType.Silencer) != null, null, null);
        BuildToggle(ItemAttachments, "<LaserSight>", item.ItemObject.Attachments.Find(att => att.Type == Weapon.AttachmentType.Laser) != null, null, null);

        // Left part of the lower half with 3-unit spacing. The stat names are cut at 8 characters
        // to fit this narrower column.
        var ItemDetails = AddVLayout(BuildRect(Slot, "ItemPropertiesList", new Vector4(0, 0.45f, 0.2f, 0.5f), new Vector4(0, 0, -140, 0)), 3,
            new RectOffset(10, 10, 10, 5),
            true, false, TextAnchor.UpperLeft);

        var ItemProps = item.ItemObject;
        
        BuildItemProperty(ItemDetails, "<Caliber>", ItemProps.Caliber.ToString("N"),8);
        // Same formula as the shop panel, so both screens show the same percentage for a weapon.
        // For example, spread 5 gives 55%.
        var accuracy = (1f / (ItemProps.Spread * 0.2f + 1f) * 90f + 10f);
        BuildItemProperty(ItemDetails, "<Accuracy>", ((int)accuracy).ToString() + "%",8);
        BuildItemProperty(ItemDetails, "<FireRate>", ItemProps.FireRate.ToString("N0"),8);
        BuildItemProperty(ItemDetails, "<ReloadTime>", ItemProps.ReloadTime.ToString("N"),8);
        // Same ammunition text as the shop: "30/120" for a clip of 30 and 4 clips, and the
        // infinity sign when the product is below Mathf.Epsilon.
        var shopAmmunition = ItemProps.ClipSize + "/" + ((ItemProps.ClipSize * ItemProps.MaxClips < Mathf.Epsilon) ? "∞" : (ItemProps.ClipSize * ItemProps.MaxClips).ToString());
        BuildItemProperty(ItemDetails, "<Ammunition>", shopAmmunition,8);
        BuildItemProperty(ItemDetails, "<Weight>", ItemProps.Weight.ToString("N"),8);

        var spacer = AddLayoutElement(
            BuildRect(ItemDetails, "Spacer1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 111.5f, -36f, -26f)),
            -1, 10, -1, 10, 0, 0);
        AddLayoutElement(
            AddImage(BuildRect(spacer, "Image", new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, -0.5f, 0.5f)),
                new Color(128f / 255f, 128f / 255f, 128f / 255f, 1f),
                SvgFill),
            -1, -1, -1, -1, -1, -1);

        var attachments = AddLayoutElement(AddHLayout(BuildRect(ItemDetails, "SlotWeaponAttachmentsRow2", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -61f, -36f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1, 20, -1, -1, -1, -1);

        // Smaller 33 by 25 icons than the shop's 40 by 30, in the same laser, silencer, launcher
        // order.
        if (ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.Laser) != null) {
            BuildAttachment(attachments, ShopLaser,33,25);
        }
        if (ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.Silencer) != null) {
            BuildAttachment(attachments, ShopSilencer, 33, 25);
        }
        if (ItemProps.Attachments.Find(att => att.Type == Weapon.AttachmentType.GrenadeLauncher) != null) {
            BuildAttachment(attachments, ShopGLauncher, 33, 25);
        }

        var sights = AddLayoutElement(AddHLayout(BuildRect(ItemDetails, "SlotWeaponAttachmentsRow1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -86f, -61f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1, 20, -1, -1, -1, -1);

        // Sight icons in the same order as the shop's second row, at the smaller size.
        if (ItemProps.Sights.Find(sight => sight.Type == Weapon.SightType.cp70301) != null) {
            BuildAttachment(sights, ShopCP70301,33,25);
        }
        if (ItemProps.Sights.Find(sight => sight.Type == Weapon.SightType.pdp2st) != null) {
            BuildAttachment(sights, ShopCP2ST,33,25);
        }
        if (ItemProps.Sights.Find(sight => sight.Type == Weapon.SightType.acog) != null) {
            BuildAttachment(sights, ShopACOG,33,25);
        }
    }

    /// <summary>
    /// One stat line: a localised label on the left and the value on the right, both grey and in
    /// the same font size.
    /// </summary>
    private void BuildItemProperty(Transform parent, string propertyName, string value,int lengthLimit=8,int fontsize=11) {
        propertyName = Singleton<LocalizationManager>.GetInstance().Localize(propertyName);
        // Long labels are cut to lengthLimit-2 characters plus a colon. For example, an
        // 11-character "Reload time" with limit 8 becomes "Reload:". Substring needs lengthLimit
        // of at least 2.
        if(propertyName.Length > lengthLimit) {
            propertyName = propertyName.Substring(0, lengthLimit - 2)+":";
        }
        // The horizontal layout controls widths, so the name and value split the row between them.
        var DataRow = AddHLayout(BuildRect(parent, "ItemDataRow", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 111.5f, -26f, -10f)), 0,
            new RectOffset(0, 0, 0, 0),
            true, false, TextAnchor.UpperLeft);
        var DataName = AddLayoutElement(
            AddText(BuildRect(DataRow, "DataName", new Vector4(0, 0, 1, 1), new Vector4(0f, 54.25f, -16f, 0f)),
                propertyName.ToString(),
                new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f), DefaultFont, fontsize, TextAnchor.UpperLeft),
                -1, 13, -1, 13, -1, -1);
        // Right-aligned, so values line up at the row's right edge whatever their length.
        var DataValue = AddLayoutElement(
            AddText(BuildRect(DataRow, "DataValue", new Vector4(0, 0, 1, 1), new Vector4(54.25f, 101.5f, -16f, 0)),
            value,
                new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f), DefaultFont, fontsize, TextAnchor.UpperRight),
                -1, 13, -1, 13, -1, -1);
    }

    /// <summary>
    /// Adds one attachment icon whose layout element fixes it at w by h inside the icon row.
    /// </summary>
    private void BuildAttachment(Transform parent, Sprite icon, float w=33, float h=25) {
        var Attachment = AddLayoutElement(AddImage(BuildRect(parent, "Attachment", new Vector4(0, 0, 1, 1), new Vector4(72f, 105f, -25f, 0f)), new Color(1, 1, 1, 1), icon),w,h,w,h,-1,-1);
    }

    /// <summary>
    /// Builds a Unity Dropdown by hand, listing the weapon's sight types with a plus button beside
    /// it. The template hierarchy follows what Dropdown expects to clone into its popup list.
    /// </summary>
    private void BuildSightDropDown(Transform parent, StoreItem item, Action onPlus) {
        // Fixes the whole group at 30 units high in the parent's vertical layout.
        var DropdownFrame = AddLayoutElement(BuildRect(parent, "DropdownGroup", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),-1,30,-1,30,-1,-1);
        // The dropdown box takes the left 70 percent of the group, leaving room for the plus
        // button at 0.9 of the width.
        var Dropdown = AddImage(BuildRect(DropdownFrame, "Dropdown", new Vector4(0, 0.7f, 0, 1), UIStyleDefault.ZeroOffset), MainYellow, SvgBorder, false, SVGImporter.SVGImage.Type.Sliced);

        BuildPlusButton(DropdownFrame, new Vector4(0.9f, 0.9f, 0.5f, 0.5f), ()=> {
            if (onPlus != null) {
                onPlus();
            }
        });

        // Left empty because the Dropdown writes the selected option's text into it once it is set
        // as captionText.
        var DropdownLabel = AddText(BuildRect(Dropdown, "Label", UIStyleDefault.FillRect, new Vector4(10, -25, 6, -7)),
            string.Empty,
            MainYellow,
            DefaultFont, 14, TextAnchor.MiddleLeft);
        var DropdownArrow = AddImage(BuildRect(Dropdown, "Arrow", new Vector4(1, 1, 0.5f, 0.5f), new Vector4(-25, -5, -10, 10)), MainYellow, ArrowSprite,pixelPerfect:true);
        // A negative y scale flips the arrow vertically.
        DropdownArrow.localScale = new Vector3(1, -1, 1);
        // The popup is anchored under the dropdown box and pivoted at its top, so the list opens
        // downward.
        var DropdownTemplate = AddImage(BuildRect(Dropdown, "Template", new Vector2(0.5f, 1), new Vector4(0, 1, 0, 0), new Vector4(0, 0, -148, 2)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), null, Image.Type.Sliced);
        // Kept inactive so that only the copy the Dropdown creates when opened is ever shown.
        DropdownTemplate.gameObject.SetActive(false);
        var TemplateViewport = AddImage(BuildRect(DropdownTemplate, "Viewport", new Vector2(0, 1), UIStyleDefault.FillRect, new Vector4(0, -17f, 0, 0)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), null, Image.Type.Sliced);
        TemplateViewport.gameObject.AddComponent<Mask>().showMaskGraphic = false;
        // Content anchored at the top of the viewport with a 28-unit height, the size of one
        // option row.
        var TemplateContent = BuildRect(TemplateViewport, "Content", new Vector2(0.5f, 1), new Vector4(0, 1, 1, 1), new Vector4(0, 0, -28, 0));
        var TemplateItem = BuildRect(TemplateContent, "Item", new Vector4(0, 1, 0.5f, 0.5f), new Vector4(0, 0, -10f, 10f));
        var TemplateItemBackground = AddImage(BuildRect(TemplateItem, "Item Background", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(0, 0, 0, 200f / 255f), (Sprite)null);
        var TemplateItemCheckmark = AddImage(BuildRect(TemplateItem, "Item Checkmark", new Vector4(0, 0, 0.5f, 0.5f), new Vector4(2.5f, 17.5f, -7.5f, 7.5f)), MainYellow, SvgCheckmark,pixelPerfect:true);
        var TemplateItemLabel = AddText(BuildRect(TemplateItem, "Item Label", UIStyleDefault.FillRect, new Vector4(20, -10, 0, 0)),
            string.Empty,
            MainYellow,
            DefaultFont, 12, TextAnchor.MiddleLeft);

        // Dropdown builds each option from a Toggle in its template item, and the checkmark set as
        // the toggle graphic marks the chosen option.
        var DropdownItemToggle = TemplateItem.gameObject.AddComponent<Toggle>();
        DropdownItemToggle.isOn = true;
        DropdownItemToggle.graphic = TemplateItemCheckmark.gameObject.GetComponent<Graphic>();

        var Scrollbar = AddImage(BuildRect(DropdownTemplate, "Scrollbar", new Vector2(1, 1), new Vector4(1, 1, 0, 1), new Vector4(-20, 0, 0, 0)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), null, Image.Type.Sliced);
        var SliderArea = BuildRect(Scrollbar, "Sliding Area", UIStyleDefault.FillRect, new Vector4(10, -10, 10, -10));
        var Handle = AddImage(BuildRect(SliderArea, "Handle", UIStyleDefault.FillRect, new Vector4(-10, 10, -10f, 10f)), new Color(1, 1, 1, 1), null, Image.Type.Sliced);

        // The wiring must follow the template build, because the Dropdown references the template,
        // caption and item label built above.
        var DropdownScript = Dropdown.gameObject.AddComponent<Dropdown>();
        DropdownScript.template = DropdownTemplate as RectTransform;
        DropdownScript.captionText = DropdownLabel.gameObject.GetComponent<Text>();
        // Cloned once per option, with each option's text written into the copy.
        DropdownScript.itemText = TemplateItemLabel.gameObject.GetComponent<Text>();
        List<Dropdown.OptionData> SightOptions = new List<Dropdown.OptionData>();
        for (int i = 0; i < item.ItemObject.Sights.Count; i++) {
            var iteop = item.ItemObject.Sights[i].Type;
            // Undefined sights and sights whose scope_ purchase check passes get a plain option.
            // All others get CoinsSprite as their option image.
            if (iteop== Weapon.SightType._undefined || Singleton<Dispather>.GetInstance().Shop.CheckIAP("scope_"+ iteop.ToString())) {
                SightOptions.Add(new Dropdown.OptionData(iteop.ToString()));
            }else {
                SightOptions.Add(new Dropdown.OptionData(iteop.ToString(),CoinsSprite));
            }
        }
        // Options are listed in the order of the weapon's Sights list. A weapon with no sights
        // gives an empty list.
        DropdownScript.options = SightOptions;
        // Selects the first sight, which refreshes the caption text from options[0].
        DropdownScript.value = 0;
        var SelectedValue = DropdownScript.value;
        DropdownScript.onValueChanged.AddListener(delegate (int newValue) {

        });
    }

    /// <summary>
    /// One toggle row: a yellow outlined box with a checkmark, a localised label and a plus button
    /// on the right. The row starts in the given state.
    /// </summary>
    private void BuildToggle(Transform parent, string toggleName, bool isOn, Action onChange, Action onPlus) {
        // The group has a fixed 30-unit height so all toggles stack evenly in their column.
        var TG = AddLayoutElement(BuildRect(parent, "ToggleGroup", new Vector4(0, 0, 1, 1), new Vector4(0f, 138.5f, -85f, -55f)), -1, 30, -1, 30, -1, -1);
        var TC = AddHLayout(BuildRect(TG, "ToggleComponent", new Vector4(0, 0.8f, 0, 1), UIStyleDefault.ZeroOffset), 10,
            new RectOffset(0, 5, 0, 0),
            false, false, TextAnchor.UpperLeft);
        // A 30 by 30 box with the checkmark inset 5 units inside it.
        var TCB = AddLayoutElement(AddImage(BuildRect(TC, "ToggleBackground", new Vector2(0, 0), new Vector4(0, 0, 1, 1), new Vector4(0, 30, -30, 0)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f), SvgBorder, false, SVGImporter.SVGImage.Type.Sliced),30,30,30,30,0,0);
        var ToggleCheckmark = AddImage(BuildRect(TCB, "Toggle11Checkmark", UIStyleDefault.FillRect, new Vector4(5, -5, 5, -5)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f), SvgCheckmark,pixelPerfect:true);
        var TCL = AddLayoutElement(AddText(BuildRect(TC, "ToggleLabel", new Vector4(0, 0, 1, 1), new Vector4(40, 105.8f, -30f, 0)),
            Singleton<LocalizationManager>.GetInstance().Localize(toggleName),
            new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f),
            DefaultFont, 12, TextAnchor.MiddleLeft),-1,30,-1,-1,-1,-1);

        // The Toggle sits on the row, so a click on the box or the label, which have no handlers
        // of their own, reaches it.
        var ToggleComponentToggle = TC.gameObject.AddComponent<Toggle>();
        ToggleComponentToggle.isOn = isOn;
        // Synced once here because the checkmark is also switched by hand in the listener.
        ToggleCheckmark.gameObject.SetActive(ToggleComponentToggle.isOn);
        ToggleComponentToggle.graphic = ToggleCheckmark.gameObject.GetComponent<Graphic>();
        // onChange runs before the checkmark is updated, and the new state is read back from the
        // toggle rather than from the event argument.
        ToggleComponentToggle.onValueChanged.AddListener(delegate (bool newstate) {
            if(onChange!=null) {
                onChange();
            }
            ToggleCheckmark.gameObject.SetActive(ToggleComponentToggle.isOn);
        });

        // Point-anchored at 0.9 across and half height of the group, placing the plus button right
        // of the label.
        BuildPlusButton(TG, new Vector4(0.9f, 0.9f, 0.5f, 0.5f), () => {
            if (onPlus != null) {
                onPlus();
            }
        });
    }

    /// <summary>
    /// A yellow rule one unit thick, used to space the category tabs.
    /// </summary>
    private void BuildSpacer(Transform parent) {
        var TSP = AddLayoutElement(AddImage(BuildRect(parent, "Spacer", new Vector4(0, 0, 1, 1), new Vector4(0, 8.890311f, -36, -35)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f), SvgFill),-1,1,-1,1,-1,-1);
    }

    /// <summary>
    /// Coin-pack window: a dimmed backdrop, a titled black window with a close button, and two rows
    /// of three purchase buttons. Also reachable from the editor context menu and the S_BuyCoins
    /// signal.
    /// </summary>
    [ContextMenu("Build BuyCoins")]
    public void BuyCoins() {
        BuildStyles();

        var CanvasGo = BuildCanvas("BuyCoins");

        // Half-transparent black over the whole screen behind the window.
        var Back = AddImage(BuildRect(CanvasGo, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(0, 0, 0, 0.5f));

        var BuyCoinsWindow = AddImage(BuildRect(CanvasGo, "BuyCoinsWindow", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), UIStyleDefault.Black);

        var Title = AddImage(BuildRect(
            BuyCoinsWindow, "Title", new Vector4(0, 1, 0.9f, 1f), UIStyleDefault.ZeroOffset), UIStyleDefault.MainBack);
        var TitleText = AddText(BuildRect(Title, "Text", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<BuyConis>"), InvertStyle);

        // The X button only destroys this window's canvas.
        var CloseButton = AddButton(BuildRect(Title, "Close", new Vector4(0.9f, 1f, 0, 1f), UIStyleDefault.ZeroOffset), "X", InvertStyle, () => {
            Destroy(CanvasGo.gameObject);
        });
        // Vertical layout with 25 spacing and 10 padding that expands both rows to share the
        // content height equally.
        var Content = AddVLayout(
            AddImage(
                BuildRect(BuyCoinsWindow,"Content",new Vector4(0,1,0,0.9f),UIStyleDefault.ZeroOffset)
                ,new Color(0,0,0,0.75f)), 
            25,10,true,true,TextAnchor.MiddleCenter);
        var Row1 = AddHLayout(BuildRect(Content, "Row1", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), 10, 0, true, true, TextAnchor.MiddleCenter);

        // Each pack button gets the SKU string from IAPid and one of the six coin icons, first row
        // from smallest pack up.
        BuildCoinsBTN(Row1, CanvasGo, IAPid.currency_lite_pack.ToString(), Coins1);
        BuildCoinsBTN(Row1, CanvasGo, IAPid.currency_standart_pack.ToString(), Coins2);
        BuildCoinsBTN(Row1, CanvasGo, IAPid.currency_medium_pack.ToString(), Coins3);

        var Row2 = AddHLayout(BuildRect(Content, "Row2", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), 10, 0, true, true, TextAnchor.MiddleCenter);

        BuildCoinsBTN(Row2, CanvasGo, IAPid.currency_big_pack.ToString(), Coins4);
        BuildCoinsBTN(Row2, CanvasGo, IAPid.currency_mega_pack.ToString(), Coins5);
        BuildCoinsBTN(Row2, CanvasGo, IAPid.currency_ultra_pack.ToString(), Coins6);
    }

    /// <summary>
    /// One coin-pack button showing the icon, coin amount and localised price. A click starts the
    /// purchase of SKU, and root is the window canvas to close.
    /// </summary>
    void BuildCoinsBTN(Transform parent,Transform root,string SKU,Sprite icon) {
        var Btn1 = BuildRect(parent, SKU, UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset);
        // The darker highlight colour is applied to a clone made by UIStyleTools, so it is not set
        // on MainStyle directly.
        AddButton(Btn1, Background, UIStyleTools.SetHighlightColor(UIStyleTools.Clone(MainStyle), new Color(0.16f, 0.16f, 0.16f, 1f)), () => {
            Debug.Log("Click", Btn1.gameObject);
            // Both callbacks given to Purchase destroy the window when root is still set, so the
            // window closes whichever outcome callback the shop calls.
            Singleton<Dispather>.GetInstance().Shop.Purchase(SKU, delegate {
                if(root!=null) {
                    Destroy(root.gameObject);
                }
            }, () => {
                if (root != null) {
                    Destroy(root.gameObject);
                }
            });
        });
        (Btn1.gameObject.GetComponent<Image>()).type = Image.Type.Sliced;

        // The icon fills the middle band between 0.15 and 0.85 of the height. The amount is above
        // it and the price below it.
        var Icon = AddImage(BuildRect(Btn1, "icon", new Vector4(0, 1, 0.15f, 0.85f), UIStyleDefault.ZeroOffset), Color.white, icon);
        AddText(BuildRect(Btn1, "value", new Vector4(0, 1, 0.85f, 1f), UIStyleDefault.ZeroOffset), Singleton<Dispather>.GetInstance().Shop.GetCoinsPackValue(SKU), UIStyleTools.SetFontSize(UIStyleTools.Clone(MainStyle), 14));
        // Price and currency code come from the shop and are joined with a space.
        AddText(BuildRect(Btn1, "price", new Vector4(0, 1, 0f, 0.15f), UIStyleDefault.ZeroOffset), Singleton<Dispather>.GetInstance().Shop.GetItemPrice(SKU)+" "+Singleton<Dispather>.GetInstance().Shop.GetItemCurrecny(SKU), UIStyleTools.SetFontSize(UIStyleTools.Clone(MainStyle), 14));

        // A 2-unit yellow outline offset down-right around each button.
        var outline = Btn1.gameObject.AddComponent<Outline>();
        outline.effectColor = MainStyle.HighlightColor;
        outline.effectDistance = new Vector2(2, -2);
    }

    /// <summary>
    /// Editor context-menu entry that runs the rewarded-ad flow with no follow-up action.
    /// </summary>
    [ContextMenu("Build GetItems")]
    public void GetItemsTest() {
        GetItems(null);
    }

    /// <summary>
    /// Shows a rewarded ad. When the completion callback runs, ViewCount goes up by one and
    /// onSuccess, if given, is called.
    /// </summary>
    public void GetItems(Action onSuccess) {
        Singleton<Dispather>.GetInstance().Ad.ShowRewardedAD(null, ()=> {
            ViewCount++;
            if(onSuccess!=null) {
                onSuccess();
            }
        });
    }

    /// <summary>
    /// Sign-in window, also opened by the GPG_LoginLogout signal. When a session is already
    /// connected, it logs out instead of building anything.
    /// </summary>
    [ContextMenu("Build Login")]
    public void LoginWindow() {
        BuildStyles();

        // Logout
        if(Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) {
            // Sends the end-session request without waiting for its reply, logs out locally and
            // returns. This makes the same entry point sign in or out depending on ConnectedNow.
            new EndSessionRequest().Send((response) => {
            });
            Singleton<Dispather>.GetInstance().PlayerServices.Logout();
            return;
        }

        var CanvasGo = BuildCanvas("LoginWindow");

        // Full-screen dark backdrop that also blocks clicks to the screens beneath.
        var Back = AddImage(BuildRect(CanvasGo, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), UIStyleDefault.BlackBack);

        var LoginWindow = AddImage(BuildRect(CanvasGo, "LoginWindow", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), UIStyleDefault.Black);

        var Title = AddImage(BuildRect(
            LoginWindow, "Title", new Vector4(0, 1, 0.9f, 1f), UIStyleDefault.ZeroOffset), UIStyleDefault.MainBack);
        var TitleText = AddText(BuildRect(Title, "Text", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Login>"), InvertStyle);

        var CloseButton = AddButton(BuildRect(Title, "Close", new Vector4(0.9f, 1f, 0, 1f), UIStyleDefault.ZeroOffset), "X", InvertStyle, () => {
            Destroy(CanvasGo.gameObject);
        });

        // Vertical layout in the middle of the window holding the three provider buttons, each 75
        // units high.
        var Content = AddVLayout(BuildRect(LoginWindow, "Content", new Vector4(0.1f, 0.9f, 0.25f, 0.9f), UIStyleDefault.ZeroOffset), 20, 20, true, false, TextAnchor.MiddleCenter);

        // The Google button starts a chain: loader, backend start, a five-second wait and an
        // availability check, GPG sign-in, a four-second wait, server auth code, device
        // authentication, then the Google connect request.
        var GPG_Login = AddHLayout(AddButton(AddLayoutElement(BuildRect(Content, "GPG", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),-1,75,-1,75,-1,0), MainStyle, () => {

            // The loader is keyed by this object's name, and every exit path below removes it with
            // the same key.
            BuildLoader(gameObject.name);
            // Needs a scene object named GameSparks that carries GameSparksUnity. Enabling that
            // component starts the backend connection.
            var t = GameObject.Find("GameSparks");
            t.GetComponent<GameSparksUnity>().enabled = true;
            // Gives the backend five seconds to connect before its availability is checked.
            WaitFor(5,()=> {
                // When the backend is still unavailable, the window and loader are removed, an
                // error dialog is shown and sign-in stops.
                if(!Singleton<GameSparksServices>.GetInstance().Available) {
                    Destroy(CanvasGo.gameObject);
                    DestroyLoader(gameObject.name);
                    Error("Internet connection problem or online servises is unavailable in your country");
                    return;
                }

                // Google Play Games is initialised before sign-in on each press. Login reports a
                // single success flag.
                Singleton<GPGHelper>.GetInstance().InitializeGPG();
                Singleton<GPGHelper>.GetInstance().Login(success => {
                    if (success) {
                        // Waits four more seconds after a successful sign-in before asking for the
                        // server auth code.
                        WaitFor(4, () => {
                            // The code string from this callback is what the connect request sends
                            // to the backend.
                            PlayGamesPlatform.Instance.GetServerAuthCode(new Action<CommonStatusCodes, string>((status, authCode) => {
                                // The connect request is sent from inside the
                                // device-authentication reply, so it always goes out after that
                                // request completes.
                                new DeviceAuthenticationRequest().Send((obj) => {
                                    new GooglePlayConnectRequest()
                                        .SetCode(authCode)
                                        .SetRedirectUri("http://gamesparks.com/oauth2callback")
                                        .SetDisplayName(PlayGamesPlatform.Instance.GetUserDisplayName())
                                        .SetDoNotLinkToCurrentPlayer(false)
                                        .SetSwitchIfPossible(false)
                                        .Send((googleAuthResponse) => {

                                            // On success the window and loader are removed, the
                                            // backend user id and display name are saved, and
                                            // GS_AuthentificationDone is dispatched before the
                                            // player services login.
                                            if (!googleAuthResponse.HasErrors) {
                                                Destroy(CanvasGo.gameObject);
                                                DestroyLoader(gameObject.name);
                                                PlayerBinaryDataManager.PlayerData.PlayerID = googleAuthResponse.UserId;
                                                PlayerBinaryDataManager.PlayerData.PlayerName = googleAuthResponse.DisplayName;
                                                // Persists the new id and name so they outlast the
                                                // session.
                                                PlayerBinaryDataManager.SaveBinaryPrefs();
                                                Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.GS_AuthentificationDone);
                                                Singleton<Dispather>.GetInstance().PlayerServices.Login();
                                            } else {
                                                // On an error the loader is removed but the window
                                                // stays open, and the raw JSON of the response is
                                                // shown in the error dialog.
                                                DestroyLoader(gameObject.name);
                                                Error(googleAuthResponse.JSONString);
                                            }
                                        });
                                });
                            }));
                        });
                    } else {
                        // A failed Google sign-in shows the localised login error and removes the
                        // loader, leaving the window open for another try.
                        Error(Singleton<LocalizationManager>.GetInstance().Localize("<Error login>"));
                        DestroyLoader(gameObject.name);
                    }
                });
            });
        }), 20, 30, false, false, TextAnchor.MiddleCenter);
        // Provider icons are 50 by 50 and drawn pixel-perfect in the login style's highlight
        // colour.
        AddLayoutElement(AddImage(BuildRect(GPG_Login, "Icon", UIStyleDefault.Inner_20, UIStyleDefault.ZeroOffset), LoginButtonsStyle.HighlightColor, GooglePlusIcon,pixelPerfect:true),50,50,50,50,0,0);
        AddLayoutElement(AddText(BuildRect(GPG_Login, "Text", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Sing in wtih Google>"), LoginButtonsStyle), -1, 50, -1, 50, 1, 0);

        var FB_Login = AddHLayout(AddButton(AddLayoutElement(BuildRect(Content, "Facebook", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), -1, 75, -1, 75, -1, 0), MainStyle, () => {
            Debug.Log("Click FB");
        }), 20, 30, false, false, TextAnchor.MiddleCenter);
        AddLayoutElement(AddImage(BuildRect(FB_Login, "Icon", UIStyleDefault.Inner_20, UIStyleDefault.ZeroOffset), LoginButtonsStyle.HighlightColor, FB_Icon, pixelPerfect: true), 50, 50, 50, 50, 0, 0);
        AddLayoutElement(AddText(BuildRect(FB_Login, "Text", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Sign in with Facebook>"), LoginButtonsStyle), -1, 50, -1, 50, 1, 0);
        // The Facebook button is built but made non-interactable, so its click action cannot fire.
        FB_Login.GetComponent<Button>().interactable = false;

        var TW_Login = AddHLayout(AddButton(AddLayoutElement(BuildRect(Content, "Twitter", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), -1, 75, -1, 75, -1, 0), MainStyle, () => {
            Debug.Log("Click TW");
            Destroy(CanvasGo.gameObject);
        }), 20, 30, false, false, TextAnchor.MiddleCenter);
        AddLayoutElement(AddImage(BuildRect(TW_Login, "Icon", UIStyleDefault.Inner_20, UIStyleDefault.ZeroOffset), LoginButtonsStyle.HighlightColor, Twitter_Icon, pixelPerfect: true), 50, 50, 50, 50, 0, 0);
        AddLayoutElement(AddText(BuildRect(TW_Login, "Text", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Sign in with Twitter>"), LoginButtonsStyle), -1, 50, -1, 50, 1, 0);
        // The Twitter button is non-interactable too, although its action would close the window.
        TW_Login.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Subscribes the login, coin, equipment and shop windows to their signals, so dispatching
    /// GPG_LoginLogout, S_BuyCoins, RTUI_OpenEquip or RTUI_OpenShopFromEquip builds those
    /// windows. Listeners are added on every call.
    /// </summary>
    void InitOnAwake() {
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GPG_LoginLogout, LoginWindow);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.S_BuyCoins, BuyCoins);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.RTUI_OpenEquip, () => RuntimeMonoUI.Create<RuintimeUIMonoEquip>("Equip", null));
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.RTUI_OpenShopFromEquip, () => RuntimeMonoUI.Create<RuntimeMonoUIShop>("Shop", null));
    }

    /// <summary>
    /// Creates the four shared styles on first use and leaves them alone afterwards. The order
    /// matters: InvertStyle and SliderStyle are cloned from MainStyle, and LoginButtonsStyle from
    /// InvertStyle.
    /// </summary>
    private void BuildStyles() {

        // MainStyle uses half-black backs, yellow highlights and the default font at size 25.
        if (MainStyle == null) {
            MainStyle = UIStyleTools.SetFontSize(
                UIStyleTools.SetFont(
                    UIStyleTools.SetHighlightColor(
                        UIStyleTools.SetBackColor(new UIStyle(), new Color(0f, 0f, 0f, 0.5f)),
                        new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f)),
                    DefaultFont),
                25);
        }
        // Swaps the colours: a yellow back with black highlight, used for titles and dialog
        // buttons.
        if (InvertStyle == null) {
            InvertStyle = UIStyleTools.SetHighlightColor(UIStyleTools.SetBackColor(UIStyleTools.Clone(MainStyle), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f)), new Color(0, 0, 0, 1f));
        }

        if (SliderStyle == null) {
            SliderStyle = UIStyleTools.SetHighlightColor(UIStyleTools.SetFrontColor(UIStyleTools.SetBackColor(UIStyleTools.Clone(MainStyle), new Color(250f / 255f, 220f / 255f, 20f / 255f, 0.25f)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 0.75f)), new Color(250f / 255f, 220f / 255f, 20f / 255f, 1f));
        }

        // Copies the inverted look but uses the Roboto font for the provider button labels.
        if (LoginButtonsStyle == null) {
            LoginButtonsStyle = UIStyleTools.SetFont(UIStyleTools.Clone(InvertStyle), Roboto);
        }
    }

    /// <summary>
    /// Editor context-menu entry that opens an error dialog with a fixed message.
    /// </summary>
    [ContextMenu("Build Error")]
    public void ErrorTest() {
        Error("Error");
    }

    /// <summary>
    /// Error dialog on a red-tinted backdrop. The message is shown as given, without localisation,
    /// and onClose runs when OK is pressed.
    /// </summary>
    public void Error(string ErrorMessage="Error",Action onClose=null) {
        BuildStyles();

        var CanvasGo = BuildCanvas("Error");

        var Back = AddImage(BuildRect(CanvasGo, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(0.25f, 0, 0, 0.5f));

        var ErrorWindow = AddImage(BuildRect(CanvasGo, "ErrorWindow", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), UIStyleDefault.Black);

        var Title = AddImage(BuildRect(
            ErrorWindow, "Title", new Vector4(0, 1, 0.9f, 1f), UIStyleDefault.ZeroOffset), new Color(1, 0, 0, 0.75f));
        var TitleText = AddText(BuildRect(Title, "Text", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Error>"), InvertStyle);

        // The message fills the middle band of the window. The buttons row sits below it.
        var ErrorContent = AddText(BuildRect(ErrorWindow, "Content", new Vector4(0.1f, 0.9f, 0.3f, 0.9f), UIStyleDefault.ZeroOffset), ErrorMessage, MainStyle);
        var ErrorButtons = AddHLayout(BuildRect(ErrorWindow, "Buttons", new Vector4(0.2f, 0.8f, 0.1f, 0.25f), UIStyleDefault.ZeroOffset), 20, 0, true, true, TextAnchor.MiddleCenter);

        // onClose runs before the dialog is destroyed, so it can still reach the dialog's objects.
        var OkButton = AddButton(BuildRect(ErrorButtons, "OK", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), "OK", InvertStyle, () => {
            Debug.Log("Click OK");
            if(onClose!=null) {
                onClose();
            }
            Destroy(CanvasGo.gameObject);
        });
    }

    /// <summary>
    /// Editor context-menu entry that opens a success dialog with a fixed message.
    /// </summary>
    [ContextMenu("Build Success")]
    public void SuccessTest() {
        Success("Success");
    }

    /// <summary>
    /// Success dialog on a green-tinted backdrop, built like the error dialog but with no close
    /// callback.
    /// </summary>
    public void Success(string SuccessMessage = "Success") {
        BuildStyles();

        var CanvasGo = BuildCanvas("Success");

        var Back = AddImage(BuildRect(CanvasGo, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(0, 0.25f, 0, 0.5f));

        var SuccessWindow = AddImage(BuildRect(CanvasGo, "SuccessWindow", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), UIStyleDefault.Black);

        var Title = AddImage(BuildRect(
            SuccessWindow, "Title", new Vector4(0, 1, 0.9f, 1f), UIStyleDefault.ZeroOffset), new Color(0, 1, 0, 0.75f));
        var TitleText = AddText(BuildRect(Title, "Text", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Success>"), InvertStyle);

        var SuccessContent = AddText(BuildRect(SuccessWindow, "Content", new Vector4(0.1f, 0.9f, 0.3f, 0.9f), UIStyleDefault.ZeroOffset), SuccessMessage, MainStyle);
        var SuccessButtons = AddHLayout(BuildRect(SuccessWindow, "Buttons", new Vector4(0.2f, 0.8f, 0.1f, 0.25f), UIStyleDefault.ZeroOffset), 20, 0, true, true, TextAnchor.MiddleCenter);

        // OK only destroys this dialog's canvas.
        var OkButton = AddButton(BuildRect(SuccessButtons, "OK", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), "OK", InvertStyle, () => {
            Debug.Log("Click OK");
            Destroy(CanvasGo.gameObject);
        });
    }

    /// <summary>
    /// Shows the full-screen loading overlay. It does nothing when one already exists, and then the
    /// existing overlay keeps its original owner.
    /// </summary>
    [ContextMenu("Build Loader")]
    public void BuildLoader(string requester) {
        if(Loader!=null) {
            return;
        }
        BuildStyles();

        Loader = BuildCanvas("RuntimeLoader");

        // Recorded so that only DestroyLoader calls with the same string remove the overlay.
        LoaderOwner = requester;

        var Back = AddImage(BuildRect(Loader, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), new Color(0, 0, 0, 0.85f));
        var LoaderText = AddText(BuildRect(Loader, "Text", new Vector4(0.1f, 0.9f, 0.5f, 0.6f), UIStyleDefault.ZeroOffset), Singleton<LocalizationManager>.GetInstance().Localize("<Loading>"), MainStyle);
        // A spinning icon in the highlight colour, centred under the loading text.
        var Rotator = AddImage(BuildRect(Loader, "Rotator", new Vector4(0.45f, 0.55f, 0.4f, 0.5f), UIStyleDefault.ZeroOffset), MainStyle.HighlightColor, LoadingIcon,pixelPerfect:true);
        {
            // The Rotator component is set with a -90 value on the z axis.
            var r = Rotator.gameObject.AddComponent<Rotator>();
            r.Rotate = new Vector3(0, 0, -90);
        }
    }

    public void DestroyLoader(string requester) {
        // Does nothing when there is no loader or when the requester differs from the owner.
        if (Loader == null || LoaderOwner != requester) {
            return;
        }
        Destroy(Loader.gameObject);
        // Cleared so the next BuildLoader call builds a new overlay.
        Loader = null;
    }

    /// <summary>
    /// Runs onTimer after delay seconds through a coroutine on this object. The callback is lost if
    /// the object is disabled or destroyed before the delay ends.
    /// </summary>
    private void WaitFor(float delay, Action onTimer) {
        Debug.Log("Wait for " + delay);
        StartCoroutine(WaitForIE(delay, onTimer));
    }

    /// <summary>
    /// Waits in scaled game time, since WaitForSeconds follows Time.timeScale.
    /// </summary>
    System.Collections.IEnumerator WaitForIE(float delay, Action onTimer) {
        Debug.Log("Wait start");
        yield return new WaitForSeconds(delay);
        Debug.Log("Wait end");
        if (onTimer != null) {
            onTimer();
        }
    }

    /// <summary>
    /// Editor context-menu entry that opens a buy confirmation with sample item text and price.
    /// </summary>
    [ContextMenu("Build ShopConfirm")]
    public void ShopConfirm() {
        ShopConfirm(null, "<Buy>", "test item", "9999",true);
    }

    /// <summary>
    /// Editor context-menu entry that opens the not-enough-money variant, which has only a Cancel
    /// button.
    /// </summary>
    [ContextMenu("Build ShopConfirm2")]
    public void ShopConfirm2() {
        ShopConfirm(null, "<NoMoney>", "test item", "9999", false);
    }

    /// <summary>
    /// Purchase confirmation dialog. When isOk is true it shows the localised title, item, price
    /// and Cancel and OK buttons; when false it shows only the title and Cancel.
    /// </summary>
    public void ShopConfirm(Action onOk, string title, string item, string price,bool isOk=true) {
        BuildStyles();

        var CanvasGo = BuildCanvas("ShopConfirm");

        var Back = AddImage(BuildRect(CanvasGo, "Back", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), UIStyleDefault.BlackBack);

        // A window in the MainStyle colour, inset 2 units inside, gives a thin frame around the
        // black content.
        var ShopConfirmWindow = AddImage(
            BuildRect(CanvasGo, "ShopConfirmBack", new Vector4(0.175f, 0.825f, 0.25f, 0.8125f), UIStyleDefault.ZeroOffset), UIStyleDefault.Main);
        var ShopConfirm = AddVLayout(
            AddImage(BuildRect(ShopConfirmWindow, "ShopConfirm", UIStyleDefault.FillRect, new Vector4(2,-2,2,-2)), UIStyleDefault.Black),
            5,10,
            true,false,TextAnchor.MiddleCenter);

        // The title row takes a fixed 50-unit minimum height, and the item and price rows below it
        // use the same settings.
        var TitleText = AddText(AddLayoutElement( BuildRect(ShopConfirm, "TitleText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),-1,50,-1,-1,-1,1), 
            Singleton<LocalizationManager>.GetInstance().Localize(title), MainStyle);

        if (isOk) {
            // The item name is highlighted green through a cloned MainStyle.
            var ItemText = AddText(AddLayoutElement(BuildRect(ShopConfirm, "ItemText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), -1, 50, -1, -1, -1, 1),
            item, UIStyleTools.SetHighlightColor(UIStyleTools.Clone(MainStyle), new Color(0,220f / 255f, 0)));

            var PriceText = AddText(AddLayoutElement(BuildRect(ShopConfirm, "PriceText", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), -1, 50, -1, -1, -1, 1),
            price, MainStyle);
        }

        // The button row is fixed at 65 units, and its buttons are laid out side by side with 20
        // spacing.
        var Buttons = AddHLayout(AddLayoutElement(BuildRect(ShopConfirm, "Buttons", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),-1,65,-1,65,-1,0), 20, 10, true, true, TextAnchor.MiddleCenter);
        // The layout element limits each button to a preferred width of 220, so one or two buttons
        // stay centred.
        var CloseButton = AddButton(AddLayoutElement(BuildRect(Buttons, "CloseButton", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset),-1,35,220,-1,-1,-1), 
            Singleton<LocalizationManager>.GetInstance().Localize("<Cancel>"), InvertStyle, () => {
            Destroy(CanvasGo.gameObject);
        });

        if (isOk) {
            var OkButton = AddButton(AddLayoutElement(BuildRect(Buttons, "OkButton", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset), -1, 35, 220, -1, -1, -1),
            Singleton<LocalizationManager>.GetInstance().Localize("<OK>"), InvertStyle, () => {
                // The dialog is destroyed before onOk runs, so onOk can open another dialog
                // without this one staying on screen.
                Destroy(CanvasGo.gameObject);
                if (onOk != null) {
                    onOk();
                }
            });
        }
    }
}
