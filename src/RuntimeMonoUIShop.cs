/*
 * Builds and drives the in-game weapon shop screen on top of the shared shop base class. Construct
 * builds every widget once and stores the ones that change in the shared SelectedWeapon slot;
 * FillData then redraws all of them from the current state. That state is CurrentSlot,
 * CurrentCategory and SelectedWeapon.CurrentItem. Every tab, button, toggle and dropdown handler
 * changes that state or the saved profile and then calls FillData again. Listeners are cleared and
 * re-added on each fill, so handlers always act on the item selected at click time.
 */
using System;
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class RuntimeMonoUIShop : RuntimeUIMonoShopCommon
{
	/// <summary>
	/// Slot whose tab is highlighted; it decides which four weapon classes the category tabs map to
	/// in FillData.
	/// </summary>
	private Weapon._Slot CurrentSlot = Weapon._Slot.HeavyWeapon;

	/// <summary>
	/// Weapon class whose items fill the scrolling list; the list is rebuilt only when this differs
	/// from LastCategory.
	/// </summary>
	private Weapon.WeaponClassType CurrentCategory = Weapon.WeaponClassType.AssaultRifle;

	/// <summary>
	/// Category the list was last built for. It starts at the enum's default value, so the first
	/// FillData builds the list only if the selected weapon's class differs from that default.
	/// </summary>
	private Weapon.WeaponClassType LastCategory;

	/// <summary>
	/// Single shared holder for the shown item and every widget reference that FillData writes
	/// into; the handler closures capture this same object.
	/// </summary>
	private RuntimeUIMonoShopCommon.Slot SelectedWeapon = new RuntimeUIMonoShopCommon.Slot();

	/// <summary>
	/// Scroll view returned by BuildScroollView, passed back on the next rebuild so the helper
	/// receives the previous list.
	/// </summary>
	private Transform ItemList;

	private RuntimeUIMonoShopCommon.Tab LightSlot;

	private RuntimeUIMonoShopCommon.Tab HeavySlot;

	private RuntimeUIMonoShopCommon.Tab Category1;

	private RuntimeUIMonoShopCommon.Tab Category2;

	private RuntimeUIMonoShopCommon.Tab Category3;

	private RuntimeUIMonoShopCommon.Tab Category4;

	/// <summary>
	/// Items currently equipped in each slot; switching slot tabs restores these as the selection,
	/// and equipping updates them.
	/// </summary>
	private StoreItem LightItem;

	private StoreItem HeavyItem;

	private Transform AllItemsList;

	private Transform Canvas;

	public override void Destruct()
	{
		// Unity defers Object.Destroy to the end of the frame, so the later lines still reach live
		// objects before teardown.
		Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.S_Exit);
		UnityEngine.Object.Destroy(Canvas.gameObject);
		UnityEngine.Object.Destroy(base.gameObject);
		SelectedWeapon.CurrentItem.ItemObject.transform.parent.gameObject.SetActive(false);
		Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_CloseShop);
	}

	public override void Construct()
	{
		// Initial selection is the equipped heavy weapon. Its SKU from the profile must match a
		// loaded shop item, because CurrentItem is dereferenced on the next lines.
		AllItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
		LightItem = AllItems.Find((StoreItem item) => item.SKU == PlayerBinaryDataManager.WeaponsData.LightWeapon);
		HeavyItem = AllItems.Find((StoreItem item) => item.SKU == PlayerBinaryDataManager.WeaponsData.HeavyWeapon);
		CurrentSlot = Weapon._Slot.HeavyWeapon;
		SelectedWeapon.CurrentItem = HeavyItem;
		CurrentCategory = SelectedWeapon.CurrentItem.ItemObject.WeaponClass;
		Canvas = PBGUITools.UIExtensions.BuildCanvas("Canvas");
		// The back action in the top row closes the whole screen through Destruct.
		BuildTopRow(Canvas, Localize("<Shop>"), delegate
		{
			Destruct();
		});
		Transform itemPanel = PBGUITools.UIExtensions.BuildRect(Canvas, "Item", new Vector4(0f, 1f, 0.25f, 0.875f), PBGUITools.UIStyleDefault.ZeroOffset);
		// Both slot tabs get a starting graphic here, but FillSlot replaces it through
		// GetTabVector on every fill.
		BuildTab(itemPanel, new Vector4(0.5f, 0.7f, 0.875f, 1f), new Vector4(5f, 0f, -1f, 0f), Localize("<Secondary>"), SvgBorder, out LightSlot);
		BuildTab(itemPanel, new Vector4(0.3f, 0.5f, 0.875f, 1f), new Vector4(0f, -5f, -1f, 0f), Localize("<Primary>"), SvgTabActive, out HeavySlot);
		// ItemInfo holds the stats panel, attachment toggles, price and action button; the border
		// rects below only decorate it.
		Transform itemInfo = PBGUITools.UIExtensions.BuildRect(itemPanel, "ItemInfo", new Vector4(0f, 1f, 0f, 0.875f), PBGUITools.UIStyleDefault.ZeroOffset);
		PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BorderTop1", new Vector2(0.5f, 1f), new Vector4(0f, 0.3f, 1f, 1f), new Vector4(0f, 0f, -1f, 0f)), new Color(0.98039216f, 0.8627451f, 0.07843138f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple);
		PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BorderTop2", new Vector2(0.5f, 1f), new Vector4(0.5f, 0.5f, 1f, 1f), new Vector4(-5f, 5f, -1f, 0f)), new Color(0.98039216f, 0.8627451f, 0.07843138f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple);
		PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BorderTop3", new Vector2(0.5f, 1f), new Vector4(0.7f, 1f, 1f, 1f), new Vector4(0f, 0f, -1f, 0f)), new Color(0.98039216f, 0.8627451f, 0.07843138f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple);
		PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BorderBottom", new Vector2(0.5f, 0f), new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, 0f, 1f)), new Color(0.98039216f, 0.8627451f, 0.07843138f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple);
		PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BorderLeft", new Vector2(0f, 0.5f), new Vector4(0f, 0f, 0f, 1f), new Vector4(0f, 1f, 0f, 0f)), new Color(0.98039216f, 0.8627451f, 0.07843138f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple);
		PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BorderRight", new Vector2(1f, 0.5f), new Vector4(1f, 1f, 0f, 1f), new Vector4(-1f, 0f, 0f, 0f)), new Color(0.98039216f, 0.8627451f, 0.07843138f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple);
		Transform propertiesList = PBGUITools.UIExtensions.AddVLayout(PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "ItemPropertiesList", new Vector4(0f, 0.3f, 0f, 1f), new Vector4(10f, -10f, 10f, -10f)), new Color(0f, 0f, 0f, 0.5019608f), null, Image.Type.Sliced), 0, new RectOffset(10, 10, 10, 5), true, false, TextAnchor.UpperLeft);
		// This name label and the class label below are kept in SelectedWeapon so later fills can
		// overwrite their starting text.
		Transform itemName = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddText(PBGUITools.UIExtensions.BuildRect(propertiesList, "ItemName", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 210f, -45f, -10f)), "model: Gavno", new Color(1f, 1f, 1f, 1f), DefaultFont, 18, TextAnchor.UpperLeft), -1f, 35f, -1f, -1f, -1f, -1f);
		SelectedWeapon.WeaponName = itemName.GetComponent<Text>();
		Transform itemClass = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddText(PBGUITools.UIExtensions.BuildRect(propertiesList, "ItemClass", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 210f, -80f, -45f)), "class: rifle", new Color(0.51470584f, 0.51470584f, 0.51470584f), DefaultFont, 14, TextAnchor.UpperLeft), -1f, 35f, -1f, -1f, -1f, -1f);
		SelectedWeapon.WeaponClass = itemClass.GetComponent<Text>();
		// Stat rows are built with empty values; the out parameters keep their Text references in
		// SelectedWeapon so later fills can write the numbers.
		BuildItemProperty(propertiesList, "<Caliber>", string.Empty, out SelectedWeapon.Caliber, 20, 11);
		BuildItemProperty(propertiesList, "<Accuracy>", string.Empty, out SelectedWeapon.Accuracy, 20, 11);
		BuildItemProperty(propertiesList, "<FireRate>", string.Empty, out SelectedWeapon.Firerate, 20, 11);
		BuildItemProperty(propertiesList, "<ReloadTime>", string.Empty, out SelectedWeapon.ReloadTime, 20, 11);
		BuildItemProperty(propertiesList, "<Ammunition>", string.Empty, out SelectedWeapon.Ammunition, 20, 11);
		BuildItemProperty(propertiesList, "<Weight>", string.Empty, out SelectedWeapon.Weight, 20, 11);
		Transform spacer = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.BuildRect(propertiesList, "Spacer1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 111.5f, -36f, -26f)), -1f, 10f, -1f, 10f, 0f, 0f);
		Transform spacerLine = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(spacer, "Image", new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, -0.5f, 0.5f)), new Color(0.5019608f, 0.5019608f, 0.5019608f), SvgFill, preserveAspect: false, SVGImporter.SVGImage.Type.Simple), -1f, -1f, -1f, -1f, -1f, -1f);
		// Row2 is added to the vertical layout before Row1, so laser, silencer and launcher icons
		// sit above the sight icons.
		Transform attachmentsRow = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddHLayout(PBGUITools.UIExtensions.BuildRect(propertiesList, "SlotWeaponAttachmentsRow2", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -61f, -36f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1f, 20f, -1f, -1f, -1f, -1f);
		SelectedWeapon.ALaser = BuildAttachment(attachmentsRow, ShopLaser, 40f, 30f);
		SelectedWeapon.ASilencer = BuildAttachment(attachmentsRow, ShopSilencer, 40f, 30f);
		SelectedWeapon.AGlauncher = BuildAttachment(attachmentsRow, ShopGLauncher, 40f, 30f);
		Transform sightsRow = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddHLayout(PBGUITools.UIExtensions.BuildRect(propertiesList, "SlotWeaponAttachmentsRow1", new Vector4(0f, 0f, 1f, 1f), new Vector4(10f, 115f, -86f, -61f)), 3, new RectOffset(0, 0, 0, 0), false, false, TextAnchor.LowerLeft), -1f, 20f, -1f, -1f, -1f, -1f);
		SelectedWeapon.ACP70301 = BuildAttachment(sightsRow, ShopCP70301, 40f, 30f);
		SelectedWeapon.APDP2ST = BuildAttachment(sightsRow, ShopCP2ST, 40f, 30f);
		SelectedWeapon.AACOG = BuildAttachment(sightsRow, ShopACOG, 40f, 30f);
		// Right-hand panel with the sight dropdown and the three attachment toggles; each toggle
		// comes with a plus button that leads to buying that attachment.
		Transform attachmentsList = PBGUITools.UIExtensions.AddVLayout(PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "ItemAttachmentsList", new Vector4(0.7f, 1f, 0f, 1f), new Vector4(10f, -10f, 10f, -10f)), new Color(0f, 0f, 0f, 0.5019608f), null, Image.Type.Sliced), 20, new RectOffset(30, 30, 10, 5), true, false, TextAnchor.UpperLeft);
		SelectedWeapon.SightsDropdown = BuildSightDropDown(attachmentsList, out SelectedWeapon.Sights, out SelectedWeapon.PlusSight);
		SelectedWeapon.TGLauncher = BuildToggle(attachmentsList, "<GrenadeLauncher>", out SelectedWeapon.Glauncher, out SelectedWeapon.PlusGLauncher);
		SelectedWeapon.TSilencer = BuildToggle(attachmentsList, "<Silencer>", out SelectedWeapon.Silencer, out SelectedWeapon.PlusSilencer);
		SelectedWeapon.TLaser = BuildToggle(attachmentsList, "<LaserSight>", out SelectedWeapon.Laser, out SelectedWeapon.PlusLaser);
		// One button serves for Buy, Equip and the disabled Armed state; FillActionButton rewires
		// its listener and recolours it on each fill.
		Transform buyButton = PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemInfo, "BuyButton", new Vector4(0.5f, 0.7f, 0f, 0.25f), new Vector4(30f, -30f, 10f, -9.999996f)), new Color(0f, 0.8627451f, 0.07843138f), SvgButton, preserveAspect: false, SVGImporter.SVGImage.Type.Sliced);
		SelectedWeapon.ActionButton = buyButton.gameObject.AddComponent<Button>();
		Transform buyButtonText = PBGUITools.UIExtensions.AddText(PBGUITools.UIExtensions.BuildRect(buyButton, "BuyButtonText", PBGUITools.UIStyleDefault.FillRect, new Vector4(5f, -5f, 5f, -5f)), Localize("<Buy>"), new Color(0f, 0f, 0f), DefaultFont, 25, TextAnchor.MiddleCenter);
		SelectedWeapon.ActionButtonText = buyButtonText.GetComponent<Text>();
		Transform itemPrice = PBGUITools.UIExtensions.AddHLayout(PBGUITools.UIExtensions.BuildRect(itemInfo, "ItemPrice", new Vector4(0.3f, 0.5f, 0f, 0.25f), new Vector4(10f, -10f, 10f, -10f)), 10, new RectOffset(5, 5, 5, 5), false, false, TextAnchor.MiddleCenter);
		// Starting price text is unformatted; FillActionButton rewrites it with "N0" grouping,
		// e.g. 12500 becomes "12,500" in an English culture.
		Transform itemPriceText = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddText(PBGUITools.UIExtensions.BuildRect(itemPrice, "ItemPriceText", new Vector4(0f, 0f, 1f, 1f), new Vector4(8.999992f, 90.99999f, -37.8125f, -7.8125f)), SelectedWeapon.CurrentItem.ItemPrice.ToString(), MainYellow, DefaultFont, 20, TextAnchor.MiddleCenter), -1f, 30f, -1f, -1f, -1f, -1f);
		Transform itemPriceCoinImage = PBGUITools.UIExtensions.AddLayoutElement(PBGUITools.UIExtensions.AddImage(PBGUITools.UIExtensions.BuildRect(itemPrice, "ItemPriceCoinImage", new Vector4(0f, 0f, 1f, 1f), new Vector4(101f, 131f, -37.8125f, -7.8125f)), MainYellow, Coins, preserveAspect: true, SVGImporter.SVGImage.Type.Simple), 30f, 30f, 30f, 30f, 0f, 0f);
		// The whole price row is stored so it can be hidden once the item is owned.
		SelectedWeapon.Price = itemPrice.gameObject;
		SelectedWeapon.PriceText = itemPriceText.GetComponent<Text>();
		// Bottom strip holding the category tabs and the scrolling item list built by
		// FillItemsList.
		AllItemsList = PBGUITools.UIExtensions.BuildRect(Canvas, "AllItems", new Vector4(0f, 1f, 0f, 0.25f), PBGUITools.UIStyleDefault.ZeroOffset);
		Transform categories = PBGUITools.UIExtensions.AddHLayout(PBGUITools.UIExtensions.BuildRect(AllItemsList, "Categories", new Vector4(0f, 1f, 0.7f, 1f), PBGUITools.UIStyleDefault.ZeroOffset), 0, new RectOffset(0, 0, 0, 0), true, false, TextAnchor.LowerLeft);
		BuildSpacer(categories);
		// These fixed tab captions hold only until the first FillCategory, which replaces them
		// with localized class names for the current slot.
		BuildTab(categories, PBGUITools.UIStyleDefault.FillRect, PBGUITools.UIStyleDefault.ZeroOffset, "Pistols", SvgTabActive, out Category1);
		BuildSpacer(categories);
		BuildTab(categories, PBGUITools.UIStyleDefault.FillRect, PBGUITools.UIStyleDefault.ZeroOffset, "SMG", SvgBorder, out Category2);
		BuildSpacer(categories);
		BuildTab(categories, PBGUITools.UIStyleDefault.FillRect, PBGUITools.UIStyleDefault.ZeroOffset, "Extra", SvgBorder, out Category3);
		BuildSpacer(categories);
		BuildTab(categories, PBGUITools.UIStyleDefault.FillRect, PBGUITools.UIStyleDefault.ZeroOffset, "Attachments", SvgBorder, out Category4);
		BuildSpacer(categories);
		// The first fill draws all dynamic content, including the initial item list.
		FillData();
	}

	/// <summary>
	/// Refresh order matters: Fill3D prepares the selected item's weapon data before the info,
	/// stats, attachment and customize sections read it.
	/// </summary>
	protected override void FillData()
	{
		Fill3D();
		FillTopRow();
		FillSlot(LightSlot, Weapon._Slot.LightWeapon);
		FillSlot(HeavySlot, Weapon._Slot.HeavyWeapon);
		// Light slot maps the tabs to Pistol, SMG, Melee and Attachment; heavy slot maps them to
		// AssaultRifle, Shotgun, Projectile and Attachment. The fourth tab is always Attachment.
		if (CurrentSlot == Weapon._Slot.LightWeapon)
		{
			FillCategory(Category1, Weapon.WeaponClassType.Pistol);
			FillCategory(Category2, Weapon.WeaponClassType.SMG);
			FillCategory(Category3, Weapon.WeaponClassType.Melee);
			FillCategory(Category4, Weapon.WeaponClassType.Attachment);
		}
		if (CurrentSlot == Weapon._Slot.HeavyWeapon)
		{
			FillCategory(Category1, Weapon.WeaponClassType.AssaultRifle);
			FillCategory(Category2, Weapon.WeaponClassType.Shotgun);
			FillCategory(Category3, Weapon.WeaponClassType.Projectile);
			FillCategory(Category4, Weapon.WeaponClassType.Attachment);
		}
		FillInfo(SelectedWeapon);
		FillStats(SelectedWeapon);
		FillAttachments(SelectedWeapon);
		FillActionButton();
		FillCustomize(SelectedWeapon);
		// The list is rebuilt only on a category change, so plain refreshes keep the list.
		// Purchase and equip handlers call FillItemsList themselves to show updated ownership.
		if (LastCategory != CurrentCategory)
		{
			FillItemsList(SelectedWeapon);
			LastCategory = CurrentCategory;
		}
	}

	/// <summary>
	/// Enables every item's object but hides its parent, so that after the loop only the selected
	/// item's parent stays visible.
	/// </summary>
	private void Fill3D()
	{
		foreach (StoreItem allItem in AllItems)
		{
			allItem.ItemObject.gameObject.SetActive(value: true);
			allItem.ItemObject.transform.parent.gameObject.SetActive(value: false);
		}
		SelectedWeapon.CurrentItem.ItemObject.transform.parent.gameObject.SetActive(value: true);
		// Loads and computes the selected weapon's data in this sequence each time it becomes the
		// selection.
		SelectedWeapon.CurrentItem.ItemObject.LoadCSVData();
		SelectedWeapon.CurrentItem.ItemObject.LoadExtra();
		SelectedWeapon.CurrentItem.ItemObject.CalculateWeaponParameters();
		SelectedWeapon.CurrentItem.ItemObject.SetSlot();
	}

	/// <summary>
	/// Chooses one of three button states from the current item's flags: not bought shows Buy with
	/// the price, bought but not equipped shows Equip, and bought and equipped shows a grey,
	/// disabled Armed.
	/// </summary>
	private void FillActionButton()
	{
		SelectedWeapon.Price.SetActive(!SelectedWeapon.CurrentItem.isBuyed);
		SelectedWeapon.ActionButton.gameObject.SetActive(value: true);
		// Price text is refreshed on every fill even when the price row is hidden.
		SelectedWeapon.PriceText.text = SelectedWeapon.CurrentItem.ItemPrice.ToString("N0");
		Color c = MainYellow;
		string text = Localize("<Buy>");
		SelectedWeapon.ActionButton.interactable = true;
		// FillData runs many times; without clearing, each fill would stack another handler and
		// one click would fire several purchases or equips.
		SelectedWeapon.ActionButton.onClick.RemoveAllListeners();
		if (!SelectedWeapon.CurrentItem.isBuyed)
		{
			SelectedWeapon.ActionButton.onClick.AddListener(delegate
			{
				// On a successful purchase the shop list is reloaded and the screen redrawn;
				// FillItemsList is called directly because the category has not changed.
				Singleton<Dispather>.GetInstance().Shop.Purchase(SelectedWeapon.CurrentItem.SKU, delegate
				{
					AllItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
					FillData();
					FillItemsList(SelectedWeapon);
				}, null);
			});
		}
		else if (SelectedWeapon.CurrentItem.isBuyed && !SelectedWeapon.CurrentItem.isEquiped)
		{
			// Attachments can be bought but not equipped from here, so the button is hidden for
			// them while the price row stays off.
			if (SelectedWeapon.CurrentItem.ItemObject.WeaponClass == Weapon.WeaponClassType.Attachment)
			{
				SelectedWeapon.ActionButton.gameObject.SetActive(value: false);
			}
			c = Green;
			text = Localize("<Equip>");
			SelectedWeapon.ActionButton.onClick.AddListener(delegate
			{
				// The target profile field follows the item's own Slot, not the selected tab. An
				// item whose Slot is neither is only saved, with no field changed.
				if (SelectedWeapon.CurrentItem.ItemObject.Slot == Weapon._Slot.LightWeapon)
				{
					Singleton<Dispather>.GetInstance().Logger.WriteLog("Set ", SelectedWeapon.CurrentItem.SKU, " as light weapon");
					PlayerBinaryDataManager.WeaponsData.LightWeapon = SelectedWeapon.CurrentItem.SKU;
					LightItem = SelectedWeapon.CurrentItem;
				}
				if (SelectedWeapon.CurrentItem.ItemObject.Slot == Weapon._Slot.HeavyWeapon)
				{
					Singleton<Dispather>.GetInstance().Logger.WriteLog("Set ", SelectedWeapon.CurrentItem.SKU, " as heavy weapon");
					PlayerBinaryDataManager.WeaponsData.HeavyWeapon = SelectedWeapon.CurrentItem.SKU;
					HeavyItem = SelectedWeapon.CurrentItem;
				}
				// The profile is written before the reload and redraw, so the next FillSlot and
				// FillCustomize read the new equip choice.
				PlayerBinaryDataManager.SaveBinaryPrefs();
				AllItems = Singleton<Dispather>.GetInstance().Shop.LoadShopItems();
				FillData();
				FillItemsList(SelectedWeapon);
			});
		}
		else if (SelectedWeapon.CurrentItem.isBuyed && SelectedWeapon.CurrentItem.isEquiped)
		{
			c = Color.gray;
			text = Localize("<Armed>");
			SelectedWeapon.ActionButton.interactable = false;
		}
		SelectedWeapon.ActionButton.GetComponent<SVGImage>().color = c;
		SelectedWeapon.ActionButtonText.text = text;
	}

	/// <summary>
	/// Sets up the sight dropdown and the grenade launcher, silencer and laser toggles for the
	/// current item. Each control is shown only if the weapon supports it, enabled only if owned,
	/// and paired with a plus button that jumps to buying it.
	/// </summary>
	private void FillCustomize(RuntimeUIMonoShopCommon.Slot CurrentWeaponSlot)
	{
		CurrentWeaponSlot.Sights.onValueChanged.RemoveAllListeners();
		// Ownership and support flags are read once per fill and captured by the plus-sight
		// handler, so a click acts on the values from the last fill.
		bool isCPPurchased = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.scope_cp70301.ToString());
		bool isPDPPurchased = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.scope_pdp2st.ToString());
		bool IsACOGOurchased = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.scope_acog.ToString());
		bool isCPCanUsed = CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find((Weapon.Sight s) => s.Type == Weapon.SightType.cp70301) != null;
		bool isPDPCanUsed = CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find((Weapon.Sight s) => s.Type == Weapon.SightType.pdp2st) != null;
		bool IsACOGCanUsed = CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Find((Weapon.Sight s) => s.Type == Weapon.SightType.acog) != null;
		// True when the weapon supports at least one sight the player has not bought; it controls
		// whether the plus-sight button is shown.
		bool flag = (isCPCanUsed && !isCPPurchased) || (isPDPCanUsed && !isPDPPurchased) || (IsACOGCanUsed && !IsACOGOurchased);
		// The dropdown shows only when the weapon has more than one sight.
		CurrentWeaponSlot.SightsDropdown.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Count > 1);
		List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
		for (int i = 0; i < CurrentWeaponSlot.CurrentItem.ItemObject.Sights.Count; i++)
		{
			Weapon.SightType type = CurrentWeaponSlot.CurrentItem.ItemObject.Sights[i].Type;
			// The none sight is always listed. Other sights appear only if owned, checked under
			// "scope_" plus the enum name, e.g. acog gives "scope_acog".
			if (type == Weapon.SightType.none || Singleton<Dispather>.GetInstance().Shop.CheckIAP("scope_" + type))
			{
				list.Add(new Dropdown.OptionData(type.ToString()));
			}
		}
		CurrentWeaponSlot.Sights.options = list;
		// Options hold enum names, so the selection is found by parsing each name back and
		// comparing it with the saved sight number. FindIndex yields -1 when the saved sight is
		// not among the listed options.
		CurrentWeaponSlot.Sights.value = CurrentWeaponSlot.Sights.options.FindIndex((Dropdown.OptionData s) => (int)(Weapon.SightType)Enum.Parse(typeof(Weapon.SightType), s.text) == PlayerBinaryDataManager.WeaponsData.GetSight(CurrentWeaponSlot.CurrentItem.SKU));
		CurrentWeaponSlot.DropDownOldValue = CurrentWeaponSlot.Sights.value;
		// Changing the sight saves it under the current item's SKU and redraws. The option text is
		// parsed back to the enum, so option texts must stay exact enum names.
		CurrentWeaponSlot.Sights.onValueChanged.AddListener(delegate(int newValue)
		{
			Weapon.SightType sight = (Weapon.SightType)Enum.Parse(typeof(Weapon.SightType), CurrentWeaponSlot.Sights.options[newValue].text);
			PlayerBinaryDataManager.WeaponsData.SetSight(CurrentWeaponSlot.CurrentItem.SKU, (int)sight);
			PlayerBinaryDataManager.SaveBinaryPrefs();
			FillData();
		});
		CurrentWeaponSlot.PlusSight.transform.parent.gameObject.SetActive(flag);
		CurrentWeaponSlot.PlusSight.onClick.RemoveAllListeners();
		// Jumps the list to the Attachment category and selects a missing sight's store item. When
		// several are missing, the later checks overwrite earlier ones, so ACOG wins over pdp2st,
		// which wins over cp70301.
		CurrentWeaponSlot.PlusSight.onClick.AddListener(delegate
		{
			CurrentCategory = Weapon.WeaponClassType.Attachment;
			if (isCPCanUsed && !isCPPurchased)
			{
				CurrentWeaponSlot.CurrentItem = AllItems.Find((StoreItem i) => i.SKUid == IAPid.scope_cp70301);
			}
			if (isPDPCanUsed && !isPDPPurchased)
			{
				CurrentWeaponSlot.CurrentItem = AllItems.Find((StoreItem i) => i.SKUid == IAPid.scope_pdp2st);
			}
			if (IsACOGCanUsed && !IsACOGOurchased)
			{
				CurrentWeaponSlot.CurrentItem = AllItems.Find((StoreItem i) => i.SKUid == IAPid.scope_acog);
			}
			FillData();
		});
		// Each toggle row appears only if the weapon lists that attachment type.
		CurrentWeaponSlot.TGLauncher.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find((Weapon.Attachment a) => a.Type == Weapon.AttachmentType.GrenadeLauncher) != null);
		CurrentWeaponSlot.TSilencer.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find((Weapon.Attachment a) => a.Type == Weapon.AttachmentType.Silencer) != null);
		CurrentWeaponSlot.TLaser.SetActive(CurrentWeaponSlot.CurrentItem.ItemObject.Attachments.Find((Weapon.Attachment a) => a.Type == Weapon.AttachmentType.Laser) != null);
		bool flag2 = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_grenade_launcher.ToString());
		bool flag3 = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_silencer.ToString());
		bool flag4 = Singleton<Dispather>.GetInstance().Shop.CheckIAP(IAPid.attachment_laser_pointer.ToString());
		// A toggle can be changed only if its attachment is owned; its shown state is the saved
		// choice ANDed with ownership, so an unowned attachment always shows as off.
		CurrentWeaponSlot.Glauncher.interactable = flag2;
		CurrentWeaponSlot.Silencer.interactable = flag3;
		CurrentWeaponSlot.Laser.interactable = flag4;
		// The old handlers go first, so the isOn assignments below save and redraw nothing.
		CurrentWeaponSlot.Glauncher.onValueChanged.RemoveAllListeners();
		CurrentWeaponSlot.Silencer.onValueChanged.RemoveAllListeners();
		CurrentWeaponSlot.Laser.onValueChanged.RemoveAllListeners();
		CurrentWeaponSlot.Glauncher.isOn = PlayerBinaryDataManager.WeaponsData.GetGrenadeLaucher(CurrentWeaponSlot.CurrentItem.SKU) && flag2;
		CurrentWeaponSlot.Silencer.isOn = PlayerBinaryDataManager.WeaponsData.GetSilencer(CurrentWeaponSlot.CurrentItem.SKU) && flag3;
		CurrentWeaponSlot.Laser.isOn = PlayerBinaryDataManager.WeaponsData.GetLaser(CurrentWeaponSlot.CurrentItem.SKU) && flag4;
		// The checkmark graphic is switched directly to match isOn.
		CurrentWeaponSlot.Glauncher.graphic.gameObject.SetActive(CurrentWeaponSlot.Glauncher.isOn);
		CurrentWeaponSlot.Silencer.graphic.gameObject.SetActive(CurrentWeaponSlot.Silencer.isOn);
		CurrentWeaponSlot.Laser.graphic.gameObject.SetActive(CurrentWeaponSlot.Laser.isOn);
		// Each toggle change saves the flag under the current SKU, writes the profile and redraws
		// the screen.
		CurrentWeaponSlot.Glauncher.onValueChanged.AddListener(delegate(bool v)
		{
			CurrentWeaponSlot.Glauncher.graphic.gameObject.SetActive(v);
			PlayerBinaryDataManager.WeaponsData.SetGrenadeLaucher(CurrentWeaponSlot.CurrentItem.SKU, v);
			PlayerBinaryDataManager.SaveBinaryPrefs();
			FillData();
		});
		CurrentWeaponSlot.Silencer.onValueChanged.AddListener(delegate(bool v)
		{
			CurrentWeaponSlot.Silencer.graphic.gameObject.SetActive(v);
			PlayerBinaryDataManager.WeaponsData.SetSilencer(CurrentWeaponSlot.CurrentItem.SKU, v);
			PlayerBinaryDataManager.SaveBinaryPrefs();
			FillData();
		});
		CurrentWeaponSlot.Laser.onValueChanged.AddListener(delegate(bool v)
		{
			CurrentWeaponSlot.Laser.graphic.gameObject.SetActive(v);
			PlayerBinaryDataManager.WeaponsData.SetLaser(CurrentWeaponSlot.CurrentItem.SKU, v);
			PlayerBinaryDataManager.SaveBinaryPrefs();
			FillData();
		});
		// Plus buttons show only for attachments the player does not own.
		CurrentWeaponSlot.PlusGLauncher.transform.parent.gameObject.SetActive(!flag2);
		CurrentWeaponSlot.PlusSilencer.transform.parent.gameObject.SetActive(!flag3);
		CurrentWeaponSlot.PlusLaser.transform.parent.gameObject.SetActive(!flag4);
		CurrentWeaponSlot.PlusGLauncher.onClick.RemoveAllListeners();
		// Selects the store item for that attachment and switches to the Attachment category, so
		// the next FillData rebuilds the list and shows its Buy button.
		CurrentWeaponSlot.PlusGLauncher.onClick.AddListener(delegate
		{
			CurrentCategory = Weapon.WeaponClassType.Attachment;
			CurrentWeaponSlot.CurrentItem = AllItems.Find((StoreItem i) => i.SKUid == IAPid.attachment_grenade_launcher);
			FillData();
		});
		CurrentWeaponSlot.PlusSilencer.onClick.RemoveAllListeners();
		CurrentWeaponSlot.PlusSilencer.onClick.AddListener(delegate
		{
			CurrentCategory = Weapon.WeaponClassType.Attachment;
			CurrentWeaponSlot.CurrentItem = AllItems.Find((StoreItem i) => i.SKUid == IAPid.attachment_silencer);
			FillData();
		});
		CurrentWeaponSlot.PlusLaser.onClick.RemoveAllListeners();
		CurrentWeaponSlot.PlusLaser.onClick.AddListener(delegate
		{
			CurrentCategory = Weapon.WeaponClassType.Attachment;
			CurrentWeaponSlot.CurrentItem = AllItems.Find((StoreItem i) => i.SKUid == IAPid.attachment_laser_pointer);
			FillData();
		});
	}

	/// <summary>
	/// Rebuilds the scrolling list for CurrentCategory. Two categories also pull in a related
	/// class: AssaultRifle also includes SniperRifle, and Shotgun also includes Mashinegun. For
	/// example, selecting the Shotgun tab lists both classes under the label Support.
	/// </summary>
	private void FillItemsList(RuntimeUIMonoShopCommon.Slot CurrentWeaponSlot)
	{
		// Returns early when the bottom container is missing, e.g. if called before Construct has
		// built it.
		if (IsNull(AllItemsList))
		{
			return;
		}
		List<StoreItem> list = new List<StoreItem>();
		list = ((CurrentCategory != Weapon.WeaponClassType.AssaultRifle) ? ((CurrentCategory != Weapon.WeaponClassType.Shotgun) ? AllItems.FindAll((StoreItem item) => item.ItemObject.WeaponClass == CurrentCategory) : AllItems.FindAll((StoreItem item) => item.ItemObject.WeaponClass == Weapon.WeaponClassType.Shotgun || item.ItemObject.WeaponClass == Weapon.WeaponClassType.Mashinegun)) : AllItems.FindAll((StoreItem item) => item.ItemObject.WeaponClass == Weapon.WeaponClassType.AssaultRifle || item.ItemObject.WeaponClass == Weapon.WeaponClassType.SniperRifle));
		ItemList = BuildScroollView(AllItemsList, new Vector4(0f, 1f, 0f, 0.7f), RuntimeUIMonoShopCommon.ScrollBarType.Down, list, CurrentWeaponSlot, ItemList);
	}

	/// <summary>
	/// Highlights the tab if its slot is current. Clicking it switches to that slot's equipped item
	/// and moves the category to that item's class, so the list jumps to it.
	/// </summary>
	private void FillSlot(RuntimeUIMonoShopCommon.Tab tab, Weapon._Slot slot)
	{
		if (!IsNull(tab, tab.title, tab.back, tab.button))
		{
			tab.back.vectorGraphics = GetTabVector(CurrentSlot == slot);
			tab.button.onClick.RemoveAllListeners();
			tab.button.onClick.AddListener(delegate
			{
				CurrentSlot = slot;
				SelectedWeapon.CurrentItem = ((slot == Weapon._Slot.LightWeapon) ? LightItem : HeavyItem);
				CurrentCategory = SelectedWeapon.CurrentItem.ItemObject.WeaponClass;
				FillData();
			});
		}
	}

	/// <summary>
	/// Sets the tab caption from a localization key made from the class name, e.g. Pistol gives
	/// "&lt;Pistol&gt;". Shotgun is relabelled "&lt;Support&gt;" to match the merged Shotgun and
	/// Mashinegun list.
	/// </summary>
	private void FillCategory(RuntimeUIMonoShopCommon.Tab tab, Weapon.WeaponClassType classType)
	{
		if (!IsNull(tab, tab.title, tab.back, tab.button))
		{
			tab.title.text = Localize("<" + classType.ToString() + ">");
			if (classType == Weapon.WeaponClassType.Shotgun)
			{
				tab.title.text = Localize("<Support>");
			}
			tab.back.vectorGraphics = GetTabVector(CurrentCategory == classType);
			tab.button.onClick.RemoveAllListeners();
			// Only changes the category; the selected item stays the same, and FillData rebuilds
			// the list because the category now differs from LastCategory.
			tab.button.onClick.AddListener(delegate
			{
				CurrentCategory = classType;
				FillData();
			});
		}
	}
}
