/*
 * Builds the shared parts of the weapon shop screens out of code-made UI rects: a top bar with
 * back button, coin balance, grenade and medkit counters and green plus buttons, plus scrollable
 * weapon lists, stat rows, attachment icons, sight dropdowns, toggles and spacers. Build methods
 * create the widgets and hand back their Text, Button, Toggle or Dropdown components, which a
 * subclass keeps in a Slot or in the top-bar fields. The Fill methods later write the current
 * values into those references and skip any that are null. Clicking a list item or a top-up button
 * changes player data, saves it and calls the abstract FillData so the subclass can redraw.
 */
using GameSparks.Core;
using PBGUITools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subclasses must implement FillData, which item clicks and grenade or medkit top-ups call after
/// they change player data.
/// </summary>
abstract public class RuntimeUIMonoShopCommon : RuntimeMonoUI
{
    /// <summary>
    /// These colors, fonts, vectors and sprites are copied from the RuntimeUIManager singleton by
    /// field initializers when the component instance is created. The manager must exist by then,
    /// and later reassignments on the manager are not seen here.
    /// </summary>
    protected Color MainYellow = Singleton<RuntimeUIManager>.GetInstance().MainYellow;
    protected Color Green = Singleton<RuntimeUIManager>.GetInstance().Green;
    protected Font DefaultFont = Singleton<RuntimeUIManager>.GetInstance().DefaultFont;

    protected SVGImporter.SVGAsset Coins = Singleton<RuntimeUIManager>.GetInstance().Coins;
    protected SVGImporter.SVGAsset Video = Singleton<RuntimeUIManager>.GetInstance().Video;
    protected SVGImporter.SVGAsset Grenade = Singleton<RuntimeUIManager>.GetInstance().Grenade;
    protected SVGImporter.SVGAsset Medkit = Singleton<RuntimeUIManager>.GetInstance().Medkit;
    protected SVGImporter.SVGAsset MedkitBox = Singleton<RuntimeUIManager>.GetInstance().MedkitBox;
    protected SVGImporter.SVGAsset ArrowSprite = Singleton<RuntimeUIManager>.GetInstance().ArrowSprite;
    protected SVGImporter.SVGAsset SvgButton = Singleton<RuntimeUIManager>.GetInstance().SvgButton;
    protected SVGImporter.SVGAsset SvgCheckmark = Singleton<RuntimeUIManager>.GetInstance().SvgCheckmark;
    protected SVGImporter.SVGAsset SvgBorder = Singleton<RuntimeUIManager>.GetInstance().SvgBorder;
    protected SVGImporter.SVGAsset SvgTabActive = Singleton<RuntimeUIManager>.GetInstance().SvgTabActive;
    protected SVGImporter.SVGAsset SvgTabFilled = Singleton<RuntimeUIManager>.GetInstance().SvgTabFilled;
    protected SVGImporter.SVGAsset SvgFill = Singleton<RuntimeUIManager>.GetInstance().SvgFill;

    /// <summary>
    /// Sprite icons for the list items and attachment slots, read once from the same manager as the
    /// fields above.
    /// </summary>
    protected Sprite CoinsSprite = Singleton<RuntimeUIManager>.GetInstance().CoinsSprite;
    protected Sprite ShopGLauncher = Singleton<RuntimeUIManager>.GetInstance().ShopGLauncher;
    protected Sprite ShopLaser = Singleton<RuntimeUIManager>.GetInstance().ShopLaser;
    protected Sprite ShopSilencer = Singleton<RuntimeUIManager>.GetInstance().ShopSilencer;
    protected Sprite ShopCP70301 = Singleton<RuntimeUIManager>.GetInstance().ShopCP70301;
    protected Sprite ShopCP2ST = Singleton<RuntimeUIManager>.GetInstance().ShopCP2ST;
    protected Sprite ShopACOG = Singleton<RuntimeUIManager>.GetInstance().ShopACOG;

    /// <summary>
    /// Holds the parts of one tab (title text, clickable background image and its Button) so a
    /// caller can restyle it later, for example by swapping the background through GetTabVector.
    /// </summary>
    protected class Tab
    {
        public Text title;
        public Button button;
        public SVGImporter.SVGImage back;
    }

    /// <summary>
    /// Shop item list that is reloaded from the Dispather shop whenever a weapon is equipped from a
    /// Left or Right list.
    /// </summary>
    protected List<StoreItem> AllItems;

    /// <summary>
    /// The currently highlighted Item rect for each list kind (Down, Left, Right). A click uses it
    /// to clear the old highlight before marking the new item, so only one item per list shows its
    /// overlay.
    /// </summary>
    protected Transform ActiveItemDown, ActiveItemLeft, ActiveItemRight;

    /// <summary>
    /// Builds the top bar across the top tenth of the canvas and stores the balance, grenade and
    /// medkit Text and Button references in fields that FillTopRow fills in later. The balance
    /// block is built only while the player services report a connection, so on an offline build
    /// BalanceValue and PlusBalance stay null.
    /// </summary>
    protected void BuildTopRow(Transform canvas, string title, Action onExit)
    {
        // Black at about 39% opacity (100 of 255), shared by the three background strips.
        Color BackColor = new Color(0, 0, 0, 100.0f / 255.0f);

        // The anchor vector here reads as x-min, x-max, y-min, y-max, so (0, 1, 0.9, 1) spans the
        // full width and the top 10% of the canvas.
        Transform MainRect = canvas.BuildRect("TopRow", new Vector4(0, 1, 0.9f, 1));

        // Three strips split the bar at 65% and 80% of its width, behind the main area, the
        // grenade counter and the medkit counter. The middle strip is inset by 3 units on each
        // side, which leaves visible gaps between them.
        MainRect.BuildRect("Back1", new Vector4(0, 0.65f, 0, 1))
            .AddImage(BackColor, null, Image.Type.Sliced);

        MainRect.BuildRect("Back2", new Vector4(0.65f, 0.8f, 0, 1), new Vector4(3, -3, 0, 0))
            .AddImage(BackColor, null, Image.Type.Sliced);

        MainRect.BuildRect("Back3", new Vector4(0.8f, 1, 0, 1))
            .AddImage(BackColor, null, Image.Type.Sliced);

        // The back button takes the first 15% of the bar, with a fixed 100 by 38 size from its
        // layout element, and invokes onExit only when a callback was passed.
        Transform ExitBtn = MainRect
            .BuildRect("ExitButton", new Vector4(0, 0.15f, 0, 1), new Vector4(10, 0, 7, -7))
            .AddImage(MainYellow, SvgButton, false, SVGImporter.SVGImage.Type.Sliced)
            .AddLayoutElement(100, 38, 100, 38, 0, 0)
            .AddButton(() =>
            {
                if (onExit != null) onExit();
            });

        ExitBtn.BuildRect("Text", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset)
            .AddText(Singleton<LocalizationManager>.GetInstance().Localize("<Back>"), new Color(0, 0, 0, 1), DefaultFont, 20);

        // When the player is offline the balance block is skipped, and FillTopRow then leaves the
        // balance alone because both references stay null.
        if (Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow)
        {
            Transform BalanceRoot = MainRect
                .BuildRect("Balance", new Vector4(0.3875f, 0.6125f, 0, 1))
                .AddImage(Color.clear, null, Image.Type.Simple)
                .AddHLayout(10, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.MiddleCenter);

            BalanceRoot
                .BuildRect("BalanceCoinImage", new Vector4(0, 0, 1, 1), new Vector4(9, 30 + 9, -30 - 9, -9))
                .AddImage(MainYellow, Coins, true, SVGImporter.SVGImage.Type.Simple)
                .AddLayoutElement(30, 30, 30, 30, 0, 0);

            // The initial text is overwritten by FillTopRow with the shop balance.
            Transform balanceText = BalanceRoot
                .BuildRect("BalanceText", new Vector4(0, 0, 1, 1), new Vector4(10 + 9 + 30, 100 + 30 + 1, -30 - 9, -9))
                .AddText("100500", Color.white, DefaultFont, 20)
                .AddLayoutElement(-1, 30);

            BalanceValue = balanceText.GetComponent<Text>();

            // The balance plus button is created inside the horizontal layout, so its fixed 28 by
            // 28 layout size places it after the coin icon and the text.
            PlusBalance = BuildPlusButton(BalanceRoot, new Vector4(0, 0, 1, 1), new Vector4(-80, 0, -10, 10));
        }

        // The grenade area covers 65% to 80% of the bar: icon in its first 30%, count text from
        // 33% to 66%, and the plus button centered at 82.5% across.
        Transform grenadeButton = MainRect.BuildRect("GrenadesButton", new Vector4(0.65f, 0.8f, 0, 1), new Vector4(5, -5, 5, -5))
            .AddImage(Color.clear, null, Image.Type.Sliced);

        Transform grenadeText = grenadeButton.BuildRect("GrenadesButtonText", new Vector4(0.33f, 0.66f, 0, 1))
            .AddText("5\x03", Color.white, DefaultFont, 20, TextAnchor.MiddleLeft);

        // Kept so FillTopRow can write the grenade count from player data.
        GrenadesValue = grenadeText.GetComponent<Text>();

        grenadeButton.BuildRect("GrenadesButtonImage", new Vector4(0, 0.3f, 0, 1), new Vector4(5, -5, 5, -5))
            .AddImage(MainYellow, Grenade, true, SVGImporter.SVGImage.Type.Simple);

        // The point anchor (0.825, 0.5) centers the 28-unit plus square there. The offset (-80, 0,
        // -10, 10) widens the invisible hit area 80 units to the left and 10 units above and
        // below, so a tap on the count or icon also hits it, giving a 108 by 48 target.
        PlusGrenade = BuildPlusButton(grenadeButton, new Vector4(0.5f+0.325f, 0.5f + 0.325f, 0.5f, 0.5f), new Vector4(-80, 0, -10, 10));

        // The medkit area repeats the grenade layout over 80% to 95% of the bar, with a slightly
        // smaller inset on its icon.
        Transform medkitButton = MainRect.BuildRect("MedkitButton", new Vector4(0.8f, 0.95f, 0, 1), new Vector4(5, -5, 5, -5))
            .AddImage(Color.clear, null, Image.Type.Sliced);

        Transform medkitText = medkitButton.BuildRect("MedkitButtonText", new Vector4(0.33f, 0.66f, 0, 1))
            .AddText("5\x03", Color.white, DefaultFont, 20, TextAnchor.MiddleLeft);

        MedkitsValue = medkitText.GetComponent<Text>();

        medkitButton.BuildRect("MedkitButtonImage", new Vector4(0, 0.3f, 0, 1), new Vector4(3, -3, 3, -3))
            .AddImage(MainYellow, MedkitBox, true, SVGImporter.SVGImage.Type.Simple);

        PlusMedkit = BuildPlusButton(medkitButton, new Vector4(0.5f + 0.325f, 0.5f + 0.325f, 0.5f, 0.5f), new Vector4(-80, 0, -10, 10));

        //Dividers
        MainRect.BuildRect("TopDivider2", new Vector2(0.5f, 0f), new Vector4(0.375f, 1f, 0, 0), new Vector4(0, 0, 0, 1))
            .AddImage(MainYellow, SvgFill, false, SVGImporter.SVGImage.Type.Simple);

        // Each divider has zero anchor width and a 1-unit offset, so it is a 1-unit vertical
        // yellow line. Together the lines at 17.5% and 37.5% frame the title tab built next.
        MainRect.BuildRect("TopDivider1", new Vector2(0.5f, 0f), new Vector4(0, 0.175f, 0, 0), new Vector4(0, 0, 0, 1))
            .AddImage(MainYellow, SvgFill, false, SVGImporter.SVGImage.Type.Simple);

        Tab newTab;

        // The title tab spans exactly between the two dividers and always uses the active tab
        // graphic.
        BuildTab(MainRect, new Vector4(0.175f, 0.375f, 0, 1), new Vector4(0, 0, 0, -5), title, SvgTabActive, out newTab);
    }

    /// <summary>
    /// Creates a 180 by 30 tab with a yellow title and a sliced yellow background that carries the
    /// Button. It returns the three parts through newTab so the caller can react to clicks and swap
    /// the background image.
    /// </summary>
    protected void BuildTab(Transform parent, Vector4 rect, Vector4 offset, string text, SVGImporter.SVGAsset image, out Tab newTab)
    {
        newTab = new Tab();

        Transform Mid = parent.BuildRect("Tab", rect, offset).AddLayoutElement(180, 30);

        Transform TitleText = Mid.BuildRect("Title", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset)
            .AddText(text, MainYellow, DefaultFont, 17);

        newTab.title = TitleText.gameObject.GetComponent<Text>();

        // The background image is created after the title, so it is drawn on top of the text.
        Transform TitleImage = Mid.BuildRect("TitleImage", UIStyleDefault.FillRect)
            .AddImage(MainYellow, image, false, SVGImporter.SVGImage.Type.Sliced)
            .AddButton(() =>
            {
            });

        newTab.back = TitleImage.gameObject.GetComponent<SVGImporter.SVGImage>();
        newTab.button = TitleImage.gameObject.GetComponent<Button>();
    }

    /// <summary>
    /// Draws a 28 by 28 green bordered square with the Medkit glyph inset by 8 units and returns
    /// the Button of a transparent child. The offset argument moves or enlarges only that clickable
    /// child, not the drawing. The Button's parent is the "PlusButton" rect, which FillTopRow shows
    /// or hides through transform.parent.
    /// </summary>
    protected Button BuildPlusButton(Transform parent, Vector4 rect, Vector4 offset)
    {
        float width = 28;

        // With a point anchor (min equal to max), offsets of plus or minus 14 give a square of
        // exactly 28 units around that point.
        Transform plusRect = parent.BuildRect("PlusButton", rect, new Vector4(-width/2, width / 2, -width / 2, width / 2))
            .AddLayoutElement(width, width, width, width, 0, 0);

        plusRect.BuildRect("Back", UIStyleDefault.FillRect)
            .AddImage(Green, SvgBorder, false, SVGImporter.SVGImage.Type.Sliced);
        plusRect.BuildRect("PlusButtonImage", UIStyleDefault.FillRect, new Vector4(8, -8, 8, -8))
            .AddImage(Green, Medkit, true, SVGImporter.SVGImage.Type.Simple);
        // A clear image is added so the Button has a raycast target even though nothing visible is
        // drawn.
        return plusRect.BuildRect("Button", UIStyleDefault.FillRect, offset)
            .AddImage(Color.clear, null, Image.Type.Simple)
            .gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// Stay null until BuildTopRow runs, and the balance pair also stays null when offline.
    /// FillTopRow checks each one before use.
    /// </summary>
    protected Button PlusBalance, PlusGrenade, PlusMedkit;

    /// <summary>
    /// Count and balance labels written by FillTopRow.
    /// </summary>
    protected Text BalanceValue, GrenadesValue, MedkitsValue;

    /// <summary>
    /// Builds a fresh weapon list of the requested kind: Left and Right give vertical lists, Down
    /// gives a horizontal one. When rebuild is passed, that previous list is destroyed first.
    /// </summary>
    protected Transform BuildScroollView(Transform parent, Vector4 rect, ScrollBarType type, List<StoreItem> items, Slot CurrentSlot, Transform rebuild = null)
    {
        // Unity's Object.Destroy takes effect at the end of the frame, so the old list still
        // exists beside the new one until then.
        if (rebuild!=null) UnityEngine.Object.Destroy(rebuild.gameObject);

        switch (type)
        {
            case ScrollBarType.Left:
            case ScrollBarType.Right:
                return BuildVerticalScrollView(parent, rect, type, items, CurrentSlot);
            case ScrollBarType.Down:
                return BuildHorizontalScrollView(parent, rect, type, items, CurrentSlot);
        }

        // Returned only for a ScrollBarType value outside the three handled cases.
        return null;
    }

    /// <summary>
    /// Builds a horizontally scrolling strip of 129 by 64 item tiles with a thin yellow scrollbar
    /// along the bottom. Tiles are ordered equipped first, then bought, then not bought.
    /// </summary>
    protected Transform BuildHorizontalScrollView(Transform parent, Vector4 rect, ScrollBarType type, List<StoreItem> items, Slot CurrentSlot)
    {
        Transform scrollview = parent.BuildRect("ScrollView", rect, UIStyleDefault.ZeroOffset)
            .AddImage(new Color(13f / 255f, 13f / 255f, 13f / 255f, 1), null, Image.Type.Simple);

        // The 2-unit offset shifts the viewport's right edge, leaving a margin between the list
        // and the view's edge.
        Transform viewport = scrollview.BuildRect("Viewport", UIStyleDefault.FillRect, new Vector4(0, 2f, 0, 0))
            .AddImage(Color.white, null, Image.Type.Simple);

        // The content is pinned at its top-left corner and stretched over the viewport's height.
        // Its width is set below once the items are counted.
        Transform content = viewport.BuildRect("Content", new Vector2(0, 1), new Vector4(0, 0, 0, 1), new Vector4(0, 0, -1000f, 0))
            .AddHLayout(0, new RectOffset(0, 0, 0, 0), false, true, TextAnchor.UpperLeft);

        // Items are split into three groups so the list shows them in the order equipped, bought,
        // not bought. Within each group the order of the items argument is kept.
        List<StoreItem> allEquipped = items.FindAll(item => item.isBuyed && item.isEquiped);
        List<StoreItem> allBuyed = items.FindAll(item => item.isBuyed && !item.isEquiped);
        // Only the horizontal list includes items that are neither bought nor equipped.
        // AddScrollListItem gives them no label.
        List<StoreItem> allOpened = items.FindAll(item => !item.isBuyed && !item.isEquiped);

        int count = 0;

        foreach (var item in allEquipped)
        {
            AddScrollListItem(content, item, type, CurrentSlot);
            ++count;
        }

        foreach (var item in allBuyed)
        {
            AddScrollListItem(content, item, type, CurrentSlot);
            ++count;
        }

        foreach (var item in allOpened)
        {
            AddScrollListItem(content, item, type, CurrentSlot);
            ++count;
        }

        // The width is 129 units per tile but never less than the screen width. For example, 5
        // items give 645, so on a 1920-wide screen the content is 1920 wide, while 20 items give
        // 2580.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Max(129 * count, Screen.width), 0);

        // A 1-unit tall semi-transparent yellow bar along the bottom edge of the scroll view.
        Transform scrollbar = scrollview.BuildRect("Scrollbar", new Vector2(0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 0, 1))
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), SvgFill, false, SVGImporter.SVGImage.Type.Simple);

        // The handle's starting anchors are taken over by the Scrollbar component, which resizes
        // and moves the handle from the scroll position.
        Transform handle = scrollbar.BuildRect("Handle", new Vector4(0, 1, 0.568f, 1), UIStyleDefault.ZeroOffset)
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 255f / 255f), SvgFill, false, SVGImporter.SVGImage.Type.Simple);

        // The white viewport image only defines the clip area, because showMaskGraphic is off.
        viewport.gameObject.AddComponent<Mask>().showMaskGraphic = false;

        var sb = scrollbar.gameObject.AddComponent<Scrollbar>();
        sb.handleRect = handle as RectTransform;
        sb.direction = Scrollbar.Direction.LeftToRight;

        // Only horizontal dragging is enabled, with elastic edges and inertia, and the bottom bar
        // is linked as the horizontal scrollbar.
        var sr = scrollview.gameObject.AddComponent<ScrollRect>();
        sr.content = content as RectTransform;
        sr.horizontal = true;
        sr.vertical = false;
        sr.movementType = ScrollRect.MovementType.Elastic;
        sr.inertia = true;
        sr.decelerationRate = 0.135f;
        sr.scrollSensitivity = 1f;
        sr.viewport = viewport as RectTransform;
        sr.verticalScrollbar = null;
        sr.horizontalScrollbar = sb;
        // AutoHideAndExpandViewport hides a scrollbar when the content fits and lets the viewport
        // take the freed space.
        sr.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sr.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sr.horizontalScrollbarSpacing = 0;
        sr.verticalScrollbarSpacing = 0;

        scrollview.localScale = Vector3.one;

        return scrollview;
    }

    /// <summary>
    /// Builds a vertically scrolling column of 129 by 64 tiles pinned to the top-left of its
    /// parent. Unlike the horizontal list it shows only equipped and bought items, so weapons not
    /// yet bought never appear here.
    /// </summary>
    protected Transform BuildVerticalScrollView(Transform parent, Vector4 rect, ScrollBarType type, List<StoreItem> items, Slot CurrentSlot)
    {
        Transform scrollview = parent.BuildRect("ScrollView", new Vector2(0, 1), rect, UIStyleDefault.ZeroOffset)
            .AddImage(new Color(13f / 255f, 13f / 255f, 13f / 255f, 1), null, Image.Type.Simple);

        Transform viewport = scrollview.BuildRect("Viewport", new Vector2(0, 1), UIStyleDefault.FillRect, new Vector4(0, 2f, 0, 0))
            .AddImage(Color.white, null, Image.Type.Simple);

        Transform content = viewport.BuildRect("Content", new Vector2(0, 1), new Vector4(0, 1, 1, 1), new Vector4(0, 0, -1000f, 0))
            .AddVLayout(0, new RectOffset(0, 0, 0, 0), true, false, TextAnchor.UpperLeft);

        // Equipped items come first, then bought but unequipped ones.
        List<StoreItem> allEquipped = items.FindAll(item => item.isBuyed && item.isEquiped);
        List<StoreItem> allBuyed = items.FindAll(item => item.isBuyed && !item.isEquiped);

        int count = 0;

        foreach (var item in allEquipped)
        {
            AddScrollListItem(content, item, type, CurrentSlot);
            ++count;
        }

        foreach (var item in allBuyed)
        {
            AddScrollListItem(content, item, type, CurrentSlot);
            ++count;
        }

        // The height is 64 units per tile but at least the screen height. For example, 8 items
        // give 512, which is raised to a 1080-tall screen's 1080.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Max(64 * count, Screen.height));

        Vector4 anchors = Vector4.zero;
        Vector4 offsets = Vector4.zero;
        Vector2 pivot = Vector2.zero;

        // A Right list gets its 1-unit scrollbar on the view's left edge, and a Left list gets it
        // on the right edge. For any other type the anchors and offsets stay zero.
        if (type == ScrollBarType.Right)
        {
            anchors = new Vector4(0, 0, 0, 1);
            offsets = new Vector4(0, 1f, 0, 0);
            pivot = new Vector2(0, 1);
        }
        if (type == ScrollBarType.Left)
        {
            anchors = new Vector4(1, 1, 0, 1);
            offsets = new Vector4(-1, 0, 0, 0);
            pivot = new Vector2(1, 1);
        }

        Transform scrollbar = scrollview.BuildRect("ScrollbarVertical", pivot, anchors, offsets)
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 150f / 255f), SvgFill, false, SVGImporter.SVGImage.Type.Simple);

        Transform handle = scrollbar.BuildRect("Handle", new Vector4(0, 1, 0.568f, 1), UIStyleDefault.ZeroOffset)
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 255f / 255f), SvgFill, false, SVGImporter.SVGImage.Type.Simple);

        viewport.gameObject.AddComponent<Mask>().showMaskGraphic = false;

        var sb = scrollbar.gameObject.AddComponent<Scrollbar>();
        sb.handleRect = handle as RectTransform;
        // BottomToTop matches the ScrollRect vertical position, where 1 means scrolled to the top.
        sb.direction = Scrollbar.Direction.BottomToTop;

        var sr = scrollview.gameObject.AddComponent<ScrollRect>();
        sr.content = content as RectTransform;
        sr.horizontal = false;
        sr.vertical = true;
        sr.movementType = ScrollRect.MovementType.Elastic;
        sr.inertia = true;
        sr.decelerationRate = 0.135f;
        sr.scrollSensitivity = 1f;
        sr.viewport = viewport as RectTransform;
        sr.horizontalScrollbar = null;
        sr.verticalScrollbar = sb;
        sr.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sr.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        sr.horizontalScrollbarSpacing = 0;
        sr.verticalScrollbarSpacing = 0;

        scrollview.localScale = Vector3.one;

        return scrollview;
    }

    protected enum ScrollBarType
    {
        Left, Right, Down
    }

    /// <summary>
    /// Adds one 129 by 64 tile showing the weapon icon, name, a highlight overlay and a status
    /// label. Its click handler makes the item current in the slot, moves the highlight within this
    /// list kind, and for Left and Right lists saves the weapon as the light or heavy weapon, then
    /// calls FillData.
    /// </summary>
    protected void AddScrollListItem(Transform parent, StoreItem item, ScrollBarType type, Slot CurrentSlot)
    {
        // The fixed 129 by 64 layout size must match the 129 and 64 per-item sizes used to compute
        // content length in the scroll view builders.
        Transform Item = parent.BuildRect("Item", new Vector4(0, 0, 1, 1), new Vector4(0, 128, -64, 0))
            .AddImage(Color.white, item.ItemObject.WeaponShopIcon, Image.Type.Simple)
            .AddLayoutElement(129, 64, 129, 64, 0, 0);

        // The overlay must be the first child of the tile, because the click handler finds the
        // previous highlight with GetChild(0).
        Transform ItemOverlay = Item.BuildRect("Overlay", UIStyleDefault.FillRect)
            .AddImage(new Color(MainYellow.r, MainYellow.g, MainYellow.b, 0.25f), null, Image.Type.Simple);

        ItemOverlay.gameObject.SetActive(CurrentSlot.CurrentItem == item);

        // Records the tile of the slot's current item as this list's active tile, so the next
        // click can clear it.
        if (CurrentSlot.CurrentItem == item)
        {
            switch (type)
            {
                case ScrollBarType.Left:
                    ActiveItemLeft = Item; break;
                case ScrollBarType.Right:
                    ActiveItemRight = Item; break;
                case ScrollBarType.Down:
                    ActiveItemDown = Item; break;
            }
        }

        Button SelectItem = Item.gameObject.AddComponent<Button>();

        // The already selected tile is not clickable, which stops it being equipped and saved
        // again.
        SelectItem.interactable = CurrentSlot.CurrentItem != item;

        // The lambda captures this tile, its overlay and its button, so each tile updates its own
        // visuals when clicked.
        SelectItem.onClick.AddListener(() =>
            {
                CurrentSlot.CurrentItem = item;

                switch (type)
                {
                    case ScrollBarType.Left:
                        if (ActiveItemLeft != null)
                        {
                            // Clears the old highlight through child 0 (the overlay) and makes the
                            // old tile clickable again.
                            ActiveItemLeft.GetChild(0).gameObject.SetActive(false);
                            ActiveItemLeft.GetComponent<Button>().interactable = true;
                        }
                        ActiveItemLeft = Item;

                        // Any slot other than LightWeapon is saved as the heavy weapon, by SKU.
                        if (CurrentSlot.CurrentItem.ItemObject.Slot == Weapon._Slot.LightWeapon)
                        {
                            PlayerBinaryDataManager.WeaponsData.LightWeapon = CurrentSlot.CurrentItem.SKU;
                        }
                        else
                        {
                            PlayerBinaryDataManager.WeaponsData.HeavyWeapon = CurrentSlot.CurrentItem.SKU;
                        }
                        // The choice is saved before the shop items are reloaded, so AllItems
                        // reflects the new equipped state.
                        PlayerBinaryDataManager.SaveBinaryPrefs();
                        AllItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
                        break;

                    case ScrollBarType.Right:
                        if (ActiveItemRight != null)
                        {
                            ActiveItemRight.GetChild(0).gameObject.SetActive(false);
                            ActiveItemRight.GetComponent<Button>().interactable = true;
                        }
                        ActiveItemRight = Item;

                        if (CurrentSlot.CurrentItem.ItemObject.Slot == Weapon._Slot.LightWeapon)
                        {
                            PlayerBinaryDataManager.WeaponsData.LightWeapon = CurrentSlot.CurrentItem.SKU;
                        }
                        else
                        {
                            PlayerBinaryDataManager.WeaponsData.HeavyWeapon = CurrentSlot.CurrentItem.SKU;
                        }
                        PlayerBinaryDataManager.SaveBinaryPrefs();
                        AllItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
                        break;

                    // The Down list only moves the highlight and does not change the saved
                    // weapons.
                    case ScrollBarType.Down:
                        if (ActiveItemDown != null)
                        {
                            ActiveItemDown.GetChild(0).gameObject.SetActive(false);
                            ActiveItemDown.GetComponent<Button>().interactable = true;
                        }
                        ActiveItemDown = Item;
                        break;
                }

                // The new tile is disabled and highlighted after the switch, so a Left or Right
                // list never shows two highlights at once.
                SelectItem.interactable = false;
                ItemOverlay.gameObject.SetActive(true);

                // Lets the subclass redraw stats, attachments and other panels for the new current
                // item.
                FillData();
            });

		// The weapon name sits right-aligned in grey near the bottom of the tile.
		Transform ITtext = Item.BuildRect("ItemName", new Vector4(0.05f, 0.95f, 0.1f, 0.3f))
			.AddText(item.ItemObject.WeaponName, new Color(180f / 255f, 180f / 255f, 180f / 255f), DefaultFont, 11, TextAnchor.MiddleRight);

        // Adds a 1% separator line in faint yellow, across the top edge for vertical lists and
        // along the right edge for horizontal ones.
        if (type == ScrollBarType.Left || type == ScrollBarType.Right)
        {
            Transform ITimage = Item.BuildRect("ItemImage", new Vector4(0, 1, 0.99f, 1))
                .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 0.3f), SvgFill, false, SVGImporter.SVGImage.Type.Simple);
        }
        else
        {
            Transform ITimage = Item.BuildRect("ItemImage", new Vector4(0.99f, 1, 0, 1))
                .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 0.3f), SvgFill, false, SVGImporter.SVGImage.Type.Simple);
        }

        Color color = Color.black;
        string text = string.Empty;

        // Items neither bought nor equipped end here without a status label. Bought but unequipped
        // items start as a yellow "<Equip>" label.
        if (!item.isBuyed && !item.isEquiped)
        {
            return; // На этом мои полномочия как разработчика этого интерфейса все. 
            // Оружие, которое доступно к покупке за игравую валюту будет находится в другом слоте
            // туда и пускай отображает.
        }
        else if (item.isBuyed && !item.isEquiped)
        {
            color = MainYellow;
            text = "<Equip>";
        }

        // Equipped items, and bought items whose class is None, get a green "<Armed>" label
        // instead. For a bought None item this replaces the "<Equip>" set just above.
        if (item.isBuyed)
        {
            if (item.isEquiped || item.ItemObject.WeaponClass == Weapon.WeaponClassType.None)
            {
                color = Green;
                text = "<Armed>";
            }
        }

        // The label sits in the tile's upper-left area and its key is localized before display.
        Transform ItemLabel = Item.BuildRect("ItemLabel", new Vector4(0.05f, 0.45f, 0.7f, 0.95f))
            .AddImage(color, SvgButton, false, SVGImporter.SVGImage.Type.Sliced);

        ItemLabel.BuildRect("ItemName", UIStyleDefault.FillRect, UIStyleDefault.Inner_10)
			.AddText(Singleton<LocalizationManager>.GetInstance().Localize(text), Color.black, DefaultFont, 10);
    }

    /// <summary>
    /// Adds a horizontal row with a grey localized property name on the left and its value
    /// right-aligned, and returns the value Text so a Fill method can update it later.
    /// </summary>
    protected void BuildItemProperty(Transform parent, string propertyName, string value, out Text text, int lengthLimit = 8, int fontsize = 11)
    {
        propertyName = Singleton<LocalizationManager>.GetInstance().Localize(propertyName);

        // A localized name longer than lengthLimit is cut to lengthLimit minus 2 characters plus a
        // colon. With the default 8, "Reload time" (11 characters) becomes "Reload:". lengthLimit
        // must be at least 2, or Substring receives a negative length.
        if (propertyName.Length > lengthLimit)
        {
            propertyName = propertyName.Substring(0, lengthLimit - 2) + ":";
        }

        // The row's horizontal layout controls child widths, and each text gets a fixed 13-unit
        // height from its layout element.
        Transform ItemData = parent.BuildRect("ItemDataRow", new Vector4(0, 0, 1, 1), new Vector4(0+10, 111.5f, -20 -6, -10))
            .AddHLayout(0, new RectOffset(0, 0, 0, 0), true, false, TextAnchor.UpperLeft);

        ItemData.BuildRect("DataName", new Vector4(0, 0, 1, 1), new Vector4(0, 54.25f, -16, 0))
            .AddText(propertyName, new Color(128f / 255f, 128f / 255f, 128f / 255f, 255f / 255f), DefaultFont, fontsize, TextAnchor.UpperLeft)
                .AddLayoutElement(-1, 13, -1, 13);

        Transform textval = ItemData.BuildRect("DataValue", new Vector4(0, 0, 1, 1), new Vector4(54.25f, 101.5f, -16, 0))
            .AddText(value, new Color(128f / 255f, 128f / 255f, 128f / 255f, 255f / 255f), DefaultFont, fontsize, TextAnchor.UpperRight)
                .AddLayoutElement(-1, 13, -1, 13);

        text = textval.gameObject.GetComponent<Text>();
    }

    /// <summary>
    /// Adds an attachment icon with a fixed preferred size, 33 by 25 by default, and returns its
    /// GameObject so FillAttachments can show or hide it.
    /// </summary>
    protected GameObject BuildAttachment(Transform parent, Sprite icon, float w = 33f, float h = 12.5f * 2f)
    {
        Transform attach = parent.BuildRect("Attachment", new Vector4(0, 0, 1, 1), new Vector4(72, 105, -25, 0))
            .AddImage(Color.white, icon, Image.Type.Simple)
            .AddLayoutElement(w, h, w, h);

        return attach.gameObject;
    }

    /// <summary>
    /// Builds a sight dropdown with the child hierarchy Unity's Dropdown expects: a hidden Template
    /// holding a masked Viewport, a Content rect and one Item with a Toggle, checkmark and label.
    /// The Dropdown clones that Item for each option. Options are not added here, so the caption
    /// starts empty. A plus button sits at 90% across, centered vertically.
    /// </summary>
    protected GameObject BuildSightDropDown(Transform parent, out Dropdown dropdown, out Button plusButton)
    {
        Transform group = parent.BuildRect("DropdownGroup", UIStyleDefault.FillRect)
            .AddLayoutElement(-1, 15 * 2, -1, 15 * 2);

        Transform DropdownVector = group.BuildRect("Dropdown", new Vector4(0, 0.7f, 0, 1))
            .AddImage(MainYellow, SvgBorder, false, SVGImporter.SVGImage.Type.Sliced);

        plusButton = BuildPlusButton(group, new Vector4(0.9f, 0.9f, 0.5f, 0.5f), UIStyleDefault.ZeroOffset);

        Transform label = DropdownVector.BuildRect("Label", UIStyleDefault.FillRect, new Vector4(10, -25, 3+3, -7))
            .AddText(string.Empty, MainYellow, DefaultFont, 14, TextAnchor.MiddleLeft);

        Transform Arrow = DropdownVector.BuildRect("Arrow", new Vector4(1, 1, 0.5f, 0.5f), new Vector4(-25, -5, -10, 10))
            .AddImage(MainYellow, ArrowSprite, true, SVGImporter.SVGImage.Type.Simple);
        // A negative Y scale flips the arrow vertically.
        Arrow.localScale = new Vector3(1, -1, 1);

        // The template hangs below the dropdown, pinned at its top-center, and must start
        // inactive, because Dropdown shows its own clone of it when opened.
        Transform templateVector = DropdownVector.BuildRect("Template", new Vector2(0.5f, 1), new Vector4(0, 1, 0, 0), new Vector4(0, 0, -148, 2))
            .AddImage(MainYellow, null, Image.Type.Sliced);
        templateVector.gameObject.SetActive(false);

        Transform viewport = templateVector.BuildRect("Viewport", new Vector2(0, 1), UIStyleDefault.FillRect, new Vector4(1, -1 , 1, -1))
            .AddImage(Color.black, null, Image.Type.Sliced);
        // Unlike the scroll lists, this mask shows its black image, which forms the option list's
        // background inside the 1-unit yellow frame.
        viewport.gameObject.AddComponent<Mask>().showMaskGraphic = true;

        Transform content = viewport.BuildRect("Content", new Vector2(0.5f, 1), new Vector4(0, 1, 1, 1), new Vector4(0, 0, -28, 0));

        // A 30-unit tall option row whose Toggle checkmark marks the selected option.
        Transform item = content.BuildRect("Item", new Vector4(0, 1, 0.5f, 0.5f), new Vector4(0, 0, -15, 15));

        Transform itemCheck = item.BuildRect("Item Checkmark", new Vector4(0, 0, 0.5f, 0.5f), new Vector4(2.5f, 17.5f, -7.5f, 7.5f))
            .AddImage(MainYellow, SvgCheckmark, true, SVGImporter.SVGImage.Type.Simple);

        Transform itemLabel = item.BuildRect("Item Label", UIStyleDefault.FillRect, new Vector4(20, -10, 0, 0))
            .AddText(string.Empty, MainYellow, DefaultFont, 12, TextAnchor.MiddleLeft);

        // The Toggle's graphic is the checkmark, so Unity shows it only for the selected option.
        Toggle toggle = item.gameObject.AddComponent<Toggle>();
        toggle.isOn = true;
        toggle.graphic = itemCheck.gameObject.GetComponent<Graphic>();

        // Wires the caption and item label texts so Dropdown writes the selected option and each
        // option's text into them.
        dropdown = DropdownVector.gameObject.AddComponent<Dropdown>();
        dropdown.template = templateVector as RectTransform;
        dropdown.captionText = label.gameObject.GetComponent<Text>();
        dropdown.itemText = itemLabel.gameObject.GetComponent<Text>();

        return group.gameObject;
    }

    /// <summary>
    /// Builds a labelled checkbox row with a plus button at 90% across and returns the outer group.
    /// The Toggle starts off and not interactable, so the user cannot flip it, and only code can
    /// change its state.
    /// </summary>
    protected GameObject BuildToggle(Transform parent, string toggleName, out Toggle toggle, out Button plusButton)
    {
        Transform toggleComponent = parent.BuildRect("ToggleGroup", new Vector4(0, 0, 1, 1), new Vector4(0, 138.5f, -60-25, -55))
            .AddLayoutElement(-1, 15 * 2, -1, 15 * 2);

        Transform toggleContainer = toggleComponent.BuildRect("ToggleComponent", new Vector4(0, 0.8f, 0, 1), new Vector4(0, 0, -5, 5))
            .AddHLayout(10, new RectOffset(0, 5, 0, 0), false, false, TextAnchor.MiddleLeft);

        Transform toggleBackground = toggleContainer.BuildRect("ToggleBackground", new Vector4(0, 0, 1, 1), new Vector4(0, 15 * 2, -15 * 2, 0))
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 255f / 255f), SvgBorder, true, SVGImporter.SVGImage.Type.Simple)
            .AddLayoutElement(15 * 2, 20 * 2, 15 * 2, 20 * 2, 0, 0);

        Transform toggleCheck = toggleBackground.BuildRect("Toggle11Checkmark", UIStyleDefault.FillRect, new Vector4(5, -5, 5, -5))
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 255f / 255f), SvgCheckmark, true, SVGImporter.SVGImage.Type.Simple);

        Transform toggleText = toggleContainer.BuildRect("ToggleLabel", new Vector4(0, 0, 1, 1), new Vector4(20 * 2, 105.8f, -15 * 2, 0))
            .AddText(Singleton<LocalizationManager>.GetInstance().Localize(toggleName), new Color(250f / 255f, 220f / 255f, 20f / 255f, 255f / 255f), DefaultFont, 12, TextAnchor.MiddleLeft)
                .AddLayoutElement(-1, 20 * 2); 

        // The Toggle is placed on the container, so the whole row is its target. The checkmark is
        // hidden here to match isOn false, before it is assigned as the toggle graphic.
        toggle = toggleContainer.gameObject.AddComponent<Toggle>();
        toggle.isOn = false;
        toggle.interactable = false;
        toggleCheck.gameObject.SetActive(toggle.isOn);
        toggle.graphic = toggleCheck.gameObject.GetComponent<Graphic>();

        // Uses the same widened hit area as the top-bar plus buttons.
        plusButton = BuildPlusButton(toggleComponent, new Vector4(0.9f, 0.9f, 0.5f, 0.5f), new Vector4(-80, 0, -10, 10));

        return toggleComponent.gameObject;
    }

    /// <summary>
    /// Adds a 1-unit tall yellow line, sized by its layout element, that separates groups in a
    /// vertical layout.
    /// </summary>
    protected void BuildSpacer(Transform parent)
    {
        Transform spacer = parent.BuildRect("Spacer", new Vector4(0, 0, 1, 1), new Vector4(0, 17.7806221f * 0.5f, -18*2, -35))
            .AddImage(new Color(250f / 255f, 220f / 255f, 20f / 255f, 255f / 255f), SvgFill, false, SVGImporter.SVGImage.Type.Simple)
            .AddLayoutElement(-1, 1, -1, 1);
    }

    /// <summary>
    /// Shorthand for the LocalizationManager singleton lookup.
    /// </summary>
    protected string Localize(string text)
    {
        return Singleton<LocalizationManager>.GetInstance().Localize(text);
    }

    /// <summary>
    /// Called after an item click and after a grenade or medkit top-up. Subclasses redraw their
    /// panels from the current data here.
    /// </summary>
    abstract protected void FillData();

    /// <summary>
    /// Returns the filled active graphic for a selected tab and the plain border otherwise.
    /// </summary>
    protected SVGImporter.SVGAsset GetTabVector(bool isOn)
    {
        return isOn ? SvgTabActive : SvgBorder;
    }

    /// <summary>
    /// Returns true as soon as any argument is null, and false for an empty call. The Fill methods
    /// use it to skip slots whose widgets were never built.
    /// </summary>
    protected bool IsNull(params object[] testarray)
    {
        for (int i = 0; i < testarray.Length; i++)
        {
            if (testarray[i] == null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows each attachment and sight icon only when the slot's current weapon has a matching
    /// entry. CurrentItem and all six icon objects must be set.
    /// </summary>
    protected void FillAttachments(Slot CurrentWeaponSlot)
    {
        CurrentWeaponSlot.ASilencer.SetActive(CheckAttachment(Weapon.AttachmentType.Silencer, CurrentWeaponSlot));
        CurrentWeaponSlot.ALaser.SetActive(CheckAttachment(Weapon.AttachmentType.Laser, CurrentWeaponSlot));
        CurrentWeaponSlot.AGlauncher.SetActive(CheckAttachment(Weapon.AttachmentType.GrenadeLauncher, CurrentWeaponSlot));
        CurrentWeaponSlot.ACP70301.SetActive(CheckSight(Weapon.SightType.cp70301, CurrentWeaponSlot));
        CurrentWeaponSlot.APDP2ST.SetActive(CheckSight(Weapon.SightType.pdp2st, CurrentWeaponSlot));
        CurrentWeaponSlot.AACOG.SetActive(CheckSight(Weapon.SightType.acog, CurrentWeaponSlot));
    }

    /// <summary>
    /// True when Find locates an attachment of the given type on the current weapon.
    /// </summary>
    protected bool CheckAttachment(Weapon.AttachmentType type, Slot CurrentWeaponSlot)
    {
        return (CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find
            (a => a.Type == type) == null) ? false : true;
    }

    /// <summary>
    /// Same test as CheckAttachment, run on the weapon's Sights list.
    /// </summary>
    protected bool CheckSight(Weapon.SightType type, Slot CurrentWeaponSlot)
    {
        return (CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find
            (a => a.Type == type) == null) ? false : true;
    }

    /// <summary>
    /// Writes the localized model and class lines and does nothing when either Text is missing.
    /// CurrentItem must be set.
    /// </summary>
    protected void FillInfo(Slot CurrentWeaponSlot)
    {
        if (IsNull(CurrentWeaponSlot.WeaponName, CurrentWeaponSlot.WeaponClass))
        {
            return;
        }

        CurrentWeaponSlot.WeaponName.text = Localize("<Model>") +  " " + CurrentWeaponSlot.CurrentItem.ItemObject.WeaponName;
        // The class key is built from the enum name in angle brackets. For example,
        // WeaponClassType.Melee is looked up as "<Melee>".
        CurrentWeaponSlot.WeaponClass.text = Localize("<Class>") + " " + Localize("<" + CurrentWeaponSlot.CurrentItem.ItemObject.WeaponClass.ToString() + ">");
    }

    /// <summary>
    /// Fills the stat rows for the slot's current weapon and hides the rows that do not apply to
    /// its class. It returns early if the item or any stat Text is missing.
    /// </summary>
    protected void FillStats(Slot CurrentWeaponSlot)
    {
        if (IsNull(CurrentWeaponSlot.CurrentItem, CurrentWeaponSlot.Caliber, CurrentWeaponSlot.Accuracy, 
            CurrentWeaponSlot.Firerate, CurrentWeaponSlot.ReloadTime, CurrentWeaponSlot.Ammunition,
            CurrentWeaponSlot.Weight))
        {
            return;
        }

        // Every row is first made visible again, because the same slot is reused as the weapon
        // changes and a previous melee or projectile weapon may have hidden rows. Hiding acts on
        // each Text's parent row.
        CurrentWeaponSlot.Caliber.transform.parent.gameObject.SetActive(true);
        CurrentWeaponSlot.Accuracy.transform.parent.gameObject.SetActive(true);
        CurrentWeaponSlot.Firerate.transform.parent.gameObject.SetActive(true);
        CurrentWeaponSlot.ReloadTime.transform.parent.gameObject.SetActive(true);
        CurrentWeaponSlot.Ammunition.transform.parent.gameObject.SetActive(true);

        // Class None and Melee hide all five rows, but Weight stays visible.
        if (CurrentWeaponSlot.CurrentItem.ItemObject.WeaponClass == Weapon.WeaponClassType.None ||
            CurrentWeaponSlot.CurrentItem.ItemObject.WeaponClass == Weapon.WeaponClassType.Melee)
        {
            CurrentWeaponSlot.Caliber.transform.parent.gameObject.SetActive(false);
            CurrentWeaponSlot.Accuracy.transform.parent.gameObject.SetActive(false);
            CurrentWeaponSlot.Firerate.transform.parent.gameObject.SetActive(false);
            CurrentWeaponSlot.ReloadTime.transform.parent.gameObject.SetActive(false);
            CurrentWeaponSlot.Ammunition.transform.parent.gameObject.SetActive(false);
        }

        // Projectile weapons keep only reload time, ammunition and weight. Values are still
        // written to the hidden rows below.
        if (CurrentWeaponSlot.CurrentItem.ItemObject.WeaponClass == Weapon.WeaponClassType.Projectile)
        {
            CurrentWeaponSlot.Caliber.transform.parent.gameObject.SetActive(false);
            CurrentWeaponSlot.Accuracy.transform.parent.gameObject.SetActive(false);
            CurrentWeaponSlot.Firerate.transform.parent.gameObject.SetActive(false);
        }

        Weapon item = CurrentWeaponSlot.CurrentItem.ItemObject;

        // "N" formats with two decimals and the culture's group separator, so 5.56 shows as
        // "5.56". "N0" rounds to a whole number.
        CurrentWeaponSlot.Caliber.text = item.Caliber.ToString("N");
        // Maps spread to a 10% to 100% scale. Spread 0 gives 1/1 × 90 + 10 = 100, spread 5 gives
        // 1/2 × 90 + 10 = 55, and large spreads approach 10. The result is truncated, so 55.9
        // shows as "55%".
        float accuracy = 1.0f/(item.Spread * 0.2f + 1) * 90 + 10;
        CurrentWeaponSlot.Accuracy.text = ((int)accuracy).ToString() + "%";
        CurrentWeaponSlot.Firerate.text = item.FireRate.ToString("N0");
        CurrentWeaponSlot.ReloadTime.text = item.ReloadTime.ToString("N");
        // Shows clip size over total rounds. ClipSize 30 with MaxClips 4 gives "30/120". When the
        // integer product is zero or less, as with MaxClips 0, it gives "30/∞".
        string ammo = item.ClipSize + "/" + (item.ClipSize * item.MaxClips < Mathf.Epsilon ? "∞" : (item.ClipSize * item.MaxClips).ToString());
        CurrentWeaponSlot.Ammunition.text = ammo;
        CurrentWeaponSlot.Weight.text = item.Weight.ToString("N");
    }

    /// <summary>
    /// Refreshes the top bar from saved player data and the shop balance and re-wires the plus
    /// buttons. Each reference is used only if BuildTopRow created it.
    /// </summary>
    protected void FillTopRow()
    {
        if (PlusBalance != null)
        {
            // Listeners are cleared before being added, so repeated calls do not stack duplicate
            // handlers that would fire several times per tap.
            PlusBalance.onClick.RemoveAllListeners();
            PlusBalance.onClick.AddListener(() =>
            {
				Singleton<RuntimeUIManager>.GetInstance().BuyCoins();
            });
        }

        if (PlusGrenade != null)
        {
            // The grenade plus button's container is shown only while the player holds fewer than
            // 5 grenades.
            PlusGrenade.transform.parent.gameObject.SetActive(PlayerBinaryDataManager.WeaponsData.Grenades < 5);

            PlusGrenade.onClick.RemoveAllListeners();
            PlusGrenade.onClick.AddListener(() =>
            {
                // Grenades are added only when RuntimeUIManager.GetItems calls back. Each success
                // adds 3, so 4 grenades become 7 and the button then hides on the next refresh.
                Singleton<RuntimeUIManager>.GetInstance().GetItems(() =>
                {
                    PlayerBinaryDataManager.WeaponsData.Grenades += 3;
                    PlayerBinaryDataManager.SaveBinaryPrefs();
                    FillData();
                });
            });
        }

        if (PlusMedkit != null)
        {
            PlusMedkit.transform.parent.gameObject.SetActive(PlayerBinaryDataManager.WeaponsData.Medkits < 5);

            PlusMedkit.onClick.RemoveAllListeners();
            PlusMedkit.onClick.AddListener(() =>
            {
                Singleton<RuntimeUIManager>.GetInstance().GetItems(() =>
                {
                    // A medkit top-up adds 1, so the count stops at 5 once the button hides.
                    PlayerBinaryDataManager.WeaponsData.Medkits += 1;
                    PlayerBinaryDataManager.SaveBinaryPrefs();
                    FillData();
                });
            });
        }

        if (BalanceValue!=null)
        {
            // Shows the balance the Dispather shop reports.
            BalanceValue.text = Singleton<Dispather>.GetInstance().Shop.GetBalance().ToString();
        }

        if (GrenadesValue != null)
        {
            GrenadesValue.text = PlayerBinaryDataManager.WeaponsData.Grenades.ToString();
        }

        if (MedkitsValue != null)
        {
            MedkitsValue.text = PlayerBinaryDataManager.WeaponsData.Medkits.ToString();
        }
    }

    /// <summary>
    /// Holds the widget references of one weapon panel and the StoreItem it currently shows.
    /// Nothing in this class sets them. FillInfo, FillStats and FillAttachments read them and skip
    /// work when required ones are null, and list clicks replace CurrentItem.
    /// </summary>
    protected class Slot
    {
        public StoreItem CurrentItem;

        public Text WeaponName, WeaponClass; public Image WeaponImage;
        public Text Caliber, Accuracy, Firerate, ReloadTime, Ammunition, Weight;
        public GameObject ALaser, ASilencer, AGlauncher, APDP2ST, AACOG, ACP70301;
        public GameObject Price; public Text PriceText; public Button ActionButton; public Text ActionButtonText;
        public GameObject SightsDropdown; public Dropdown Sights; public Int32 DropDownOldValue; 
        public GameObject TLaser, TSilencer, TGLauncher;
        public Toggle Laser, Silencer, Glauncher;    
        public Button PlusSight, PlusSilencer, PlusLaser, PlusGLauncher;
    }
}
