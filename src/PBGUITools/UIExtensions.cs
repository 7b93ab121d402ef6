/*
 * Builds uGUI hierarchies in code through chained Transform extension methods. BuildCanvas creates
 * a top-level overlay canvas and makes sure an EventSystem exists. BuildRect creates an anchored
 * child and returns it, while the Add* methods attach components to an existing transform and
 * return that same transform so calls can chain. The composite widgets (labelled button, slider,
 * checkbox, scroll view) call BuildRect and AddImage internally and take colours and font from a
 * UIStyle, creating a default one when none is passed. AddScroll is the exception and returns the
 * content transform rather than the one it was called on.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

using System;
using System.Runtime.InteropServices;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace PBGUITools
{
	public static class UIExtensions
	{
		/// <summary>
		/// Creates a root overlay canvas whose sortingOrder is one above the highest existing
		/// canvas. When no canvas exists, or all are at or below 0, it gets 1; existing orders 2
		/// and 5 give 6.
		/// </summary>
		public static Transform BuildCanvas(string canvasname = "Canvas")
		{
			GameObject go = new GameObject(canvasname);
			Canvas[] oldcanvases = GameObject.FindObjectsOfType<Canvas>();
			int order = 0;
			foreach(var c in oldcanvases) { 
				order = Mathf.Max(order, c.sortingOrder);
			}

			Canvas canvas = go.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			canvas.sortingOrder = order + 1; // render above all other panels

			CanvasScaler canvasscaler = go.AddComponent<CanvasScaler>();
			// With ScaleWithScreenSize against 800x480 and a match of 0.5, the scale blends the
			// width and height ratios evenly, so sizes and offsets passed to the other builders
			// are in these reference units.
			canvasscaler.referenceResolution = new Vector2 (800, 480);
			canvasscaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			canvasscaler.matchWidthOrHeight = 0.5f;

			GraphicRaycaster raycaster = go.AddComponent<GraphicRaycaster>();

			// The check goes by object name, so only an active object called exactly EventSystem
			// counts as present; without an EventSystem no button, slider or scroll built here
			// receives input.
			if (GameObject.Find ("EventSystem") == null) 
			{
				GameObject eventsys = new GameObject ("EventSystem");
				EventSystem eventcomp = eventsys.AddComponent<EventSystem> ();
				StandaloneInputModule stanin = eventsys.AddComponent<StandaloneInputModule> ();
			}
			return go.transform;
		}

		/// <summary>
		/// Creates a named child under parent and returns the child. Anchors and Offsets are packed
		/// as (minX, maxX, minY, maxY): Anchors (0,1,0,1) stretches over the parent, and
		/// (0.1,0.9,0.1,0.9) insets 10% on each side. Adding RectTransform replaces the plain
		/// Transform, so callers can cast the returned transform to RectTransform.
		/// </summary>
		public static Transform BuildRect(this Transform parent, string name, Vector4 Anchors, Vector4 Offsets = default(Vector4))
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);

			RectTransform rect = go.AddComponent<RectTransform>();
			rect.anchorMax = new Vector2(Anchors.y, Anchors.w);
			rect.anchorMin = new Vector2(Anchors.x, Anchors.z);
			rect.offsetMax = new Vector2(Offsets.y, Offsets.w);
			rect.offsetMin = new Vector2(Offsets.x, Offsets.z);

			return go.transform;
		}

		/// <summary>
		/// Same packing as the other overload. The pivot is set first so that the offsets assigned
		/// afterwards fix the final edges.
		/// </summary>
		public static Transform BuildRect(this Transform parent, string name, Vector2 pivot, Vector4 Anchors, Vector4 Offsets)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);

			RectTransform rect = go.AddComponent<RectTransform>();
			rect.pivot = pivot;
			rect.anchorMax = new Vector2(Anchors.y, Anchors.w);
			rect.anchorMin = new Vector2(Anchors.x, Anchors.z);
			rect.offsetMax = new Vector2(Offsets.y, Offsets.w);
			rect.offsetMin = new Vector2(Offsets.x, Offsets.z);

			return go.transform;
		}

		/// <summary>
		/// Adds a uGUI Image tinted by color, with aspect preservation always on; a null sprite
		/// draws a plain rectangle of color.
		/// </summary>
		public static Transform AddImage(this Transform t, Color color, Sprite sprite, Image.Type type = Image.Type.Simple)
		{
			Image image = t.gameObject.AddComponent<Image>();
			image.color = color;
			image.sprite = sprite;
			image.preserveAspect = true;
			image.type = type;

			return t;
		}

		/// <summary>
		/// SVG counterpart of the sprite overload using SVGImage, where preserveAspect is a
		/// parameter that defaults to true.
		/// </summary>
		public static Transform AddImage(this Transform t, Color color, SVGAsset sprite, bool preserveAspect = true, SVGImage.Type type = SVGImage.Type.Simple)
		{
			SVGImage image = t.gameObject.AddComponent<SVGImage>();
			image.color = color;
			image.vectorGraphics = sprite;
			image.preserveAspect = preserveAspect;
			image.type = type;

			return t;
		}

		/// <summary>
		/// Adds a Text component to the game object, used to display Labels
		/// </summary>
		public static Transform AddText(this Transform t, string text, UIStyle style = null)
		{
			//Check For style parameter
			if (style == null) {
				// The default style gives white text at size 14, centred, with the font left
				// unchanged.
				style = new UIStyle ();
			}

			//create text element
			Text ctext = t.gameObject.AddComponent<Text>();
			// Labels take HighlightColor, not ForegroundColor, so a style's highlight colour sets
			// the text colour.
			ctext.color = style.HighlightColor;

			if (style.MainFont != null)
				ctext.font = style.MainFont;

			ctext.alignByGeometry = true;
			// Best fit shrinks text as low as 1 to fit the rect but never grows it past
			// style.fontsize.
			ctext.resizeTextForBestFit = true;
			ctext.resizeTextMinSize = 1;
			ctext.resizeTextMaxSize = style.fontsize;
			ctext.fontSize = style.fontsize;
			ctext.alignment = style.tAnchor;

			//toggle the gameobject will make sure the text fit
			(t.gameObject).SetActive(false);
			(t.gameObject).SetActive(true);

			//apply text
            ctext.text = text;

			return t;
		}

		/// <summary>
		/// Explicit-parameter version of the style overload with the same best-fit range of 1 to
		/// fontSize; font is assigned as given.
		/// </summary>
		public static Transform AddText(this Transform t, string text, Color color, Font font, int fontSize, TextAnchor alignment = TextAnchor.UpperLeft)
		{
			//create text element
			Text ctext = t.gameObject.AddComponent<Text>();
			ctext.color = color;
			ctext.font = font;
			ctext.alignByGeometry = true;
			ctext.resizeTextForBestFit = true;
			ctext.resizeTextMinSize = 1;
			ctext.resizeTextMaxSize = fontSize;
			ctext.fontSize = fontSize;
			ctext.alignment = alignment;

			//toggle the gameobject will make sure the text fit
			(t.gameObject).SetActive(false);
			(t.gameObject).SetActive(true);

			//apply text
            ctext.text = text;

			return t;
		}

		/// <summary>
		/// Builds a text button on t from three parts: a flat BackgroundColor image as the
		/// clickable surface, a Button, and a child named Text, inset 10% per side, holding the
		/// label in HighlightColor. onClick is registered only when it is non-null.
		/// </summary>
		public static Transform AddButton(this Transform t, string text, UIStyle style = null, UnityAction onClick = null)
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			//add image and button component
			t.AddImage(style.BackgroundColor, (Sprite)null);
			Button b = t.gameObject.AddComponent<Button>();
			if (onClick != null)
				b.onClick.AddListener(onClick);

			//add text component
			t.BuildRect("Text", UIStyleDefault.Inner_10, UIStyleDefault.ZeroOffset).AddText(text, style);

			return t;
		}


		/// <summary>
		/// Sprite button tinted with HighlightColor, which is white by default so the sprite keeps
		/// its own colours; type selects the Image draw mode.
		/// </summary>
		public static Transform AddButton(this Transform t, Sprite image, UIStyle style = null, UnityAction onClick = null,Image.Type type = Image.Type.Simple)
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			//add image and button component
			t.AddImage(style.HighlightColor, image, type);
			Button b = t.gameObject.AddComponent<Button>();
			if (onClick != null)
				b.onClick.AddListener(onClick);

			return t;
		}

		/// <summary>
		/// Plain rectangle button filled with HighlightColor.
		/// </summary>
		public static Transform AddButton(this Transform t, UIStyle style = null, UnityAction onClick = null)
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			//add image and button component
			t.AddImage(style.HighlightColor, (Sprite)null);
			Button b = t.gameObject.AddComponent<Button>();
			if (onClick != null)
				b.onClick.AddListener(onClick);

			return t;
		}

		public static Transform AddButton(this Transform t, SVGAsset image, UIStyle style = null, UnityAction onClick = null)
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			//add image and button component
			t.AddImage(style.HighlightColor, image);
			Button b = t.gameObject.AddComponent<Button>();
			if (onClick != null)
				b.onClick.AddListener(onClick);

			return t;
		}

		/// <summary>
		/// Adds only a Button and its listener; no graphic is created here.
		/// </summary>
		public static Transform AddButton(this Transform t, UnityAction onClick = null)
		{
			//add button component
			Button b = t.gameObject.AddComponent<Button>();
			if (onClick != null)
				b.onClick.AddListener(onClick);

			return t;
		}

		/// <summary>
		/// Passing false for isInteractable makes the button ignore clicks.
		/// </summary>
		public static Transform AddButton(this Transform t, bool isInteractable, UnityAction onClick = null)
		{
			//add button component
			Button b = t.gameObject.AddComponent<Button>();
			b.interactable = isInteractable;
			if (onClick != null)
				b.onClick.AddListener(onClick);

			return t;
		}

		/// <summary>
		/// colors replaces the Button's tint set for its normal, highlighted, pressed and disabled
		/// states.
		/// </summary>
		public static Transform AddButton(this Transform t, bool isInteractable, ColorBlock colors, UnityAction onClick = null)
        {
			//add button component
			Button b = t.gameObject.AddComponent<Button>();
			b.interactable = isInteractable;
            b.colors = colors;
			if (onClick != null)
				b.onClick.AddListener(onClick);

			return t;
		}

		/// <summary>
		/// Adds a Slider component
		/// </summary>
		public static Transform AddSlider(this Transform t, float minValue = 0.0f, float maxValue = 1.0f, float value = 0.0f, bool hasHandle = true, UIStyle style = null, UnityAction<float> onValueChanged = null) 
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			//Background
			t.BuildRect("Background", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset).AddImage(style.BackgroundColor, (Sprite)null);

			//Create Slider
			Slider slider = t.gameObject.AddComponent<Slider>();

			//Fill
			RectTransform fillRect = t.BuildRect("Fill", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset) as RectTransform;
			// Fill starts full-size, but once assigned as fillRect the Slider rewrites its anchors
			// from value. For example, 0.25 on a 0..1 range leaves the fill covering the left
			// quarter.
			fillRect.AddImage(style.ForegroundColor, (Sprite)null);
			slider.fillRect = fillRect;

			// The handle is anchored at the left edge and stretched vertically. Offsets (-17.5,
			// 17.5, -5, 5) make it 35 units wide, centred on that anchor, and 5 units beyond the
			// track at top and bottom; the Slider then moves its x anchor with value.
			if (hasHandle) 
			{
				//Handle
				RectTransform handleRect = t.BuildRect("Handle", new Vector4(0.0f, 0.0f, 0.0f, 1.0f), new Vector4(-17.5f, 17.5f, -5.0f, 5.0f)) as RectTransform;
				handleRect.AddImage(style.HighlightColor, (Sprite)null);
				slider.handleRect = handleRect;
			}

			// With no transition, colours stay as styled while the slider is dragged.
			slider.transition = Selectable.Transition.None;
			// The range is set before value so value is clamped against the final range: value 5
			// with maxValue 10 stays 5, whereas setting it first would clamp it to the default 1.
			// The listener is added afterwards, so this initial value fires no callback.
			slider.minValue = minValue;
			slider.maxValue = maxValue;
			slider.value = value;

			//Deliagate
			if (onValueChanged != null)
				slider.onValueChanged.AddListener(onValueChanged);

			return t;
		}

		/// <summary>
		/// Adds a Checkbox
		/// </summary>
		public static Transform AddCheckbox(this Transform t, bool isOn = false, UIStyle style = null, UnityAction<bool> onValueChanged = null)
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			//background
			var bgt = t.BuildRect("Background", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset);
			bgt.AddImage(style.BackgroundColor, (Sprite)null);

			//handle
			Transform hdt = bgt.BuildRect("Handle", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset);
			// Handle is a full-size child of Background, drawn in HighlightColor over the
			// BackgroundColor fill.
			hdt.AddImage(style.HighlightColor, (Sprite)null);

			Toggle toggle = t.gameObject.AddComponent<Toggle>();
			// Making the handle image the toggle graphic shows it when the toggle is on and hides
			// it when off. isOn is set before the listener is added, so the initial state triggers
			// no callback.
			toggle.graphic = hdt.gameObject.GetComponent<UnityEngine.UI.Image>();
			toggle.isOn = isOn;
			toggle.transition = Selectable.Transition.None;

			//Deliagate
			if (onValueChanged != null)
				toggle.onValueChanged.AddListener(onValueChanged);

			return t;
		}

		/// <summary>
		/// Builds a ScrollRect on t and returns the Content transform, not t, so callers add their
		/// items there.
		/// </summary>
		public static Transform AddScroll(this Transform t, float contentsize, bool vscroll = true, bool hscroll = true, UIStyle style = null) 
		{
			//Check For style parameter
			if (style == null) {
				style = new UIStyle ();
			}

			ScrollRect srect = t.gameObject.AddComponent<ScrollRect>();

			//Viewport	
			Transform viewport = t.BuildRect("Viewport", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset);
			viewport.AddImage(style.BackgroundColor, (Sprite)null);

			//add mask
			Mask mask = viewport.gameObject.AddComponent<Mask>();
			// The viewport image only defines the Mask's clip area; with showMaskGraphic false it
			// is never drawn, so BackgroundColor does not show here.
			mask.showMaskGraphic = false;

			//Content
			Transform content = viewport.BuildRect("Content", new Vector4(0,1,1,1), new Vector4(10, -10, 0, contentsize));

			//vertical content
			Transform vcontainer = t.BuildRect("VScroll", new Vector4(1,1,0,1), new Vector4(-17.5f,17.5f,0,0));
			// VScroll is anchored to t's right edge and stretched vertically, 35 units wide and
			// centred on that edge.
			vcontainer.AddImage(style.ForegroundColor, (Sprite)null);
			Scrollbar vscrollbar = vcontainer.gameObject.AddComponent<Scrollbar>();
			vscrollbar.direction = Scrollbar.Direction.BottomToTop;
			vscrollbar.transition = Selectable.Transition.None;

			//handle for vscroll
			var vscrollhandle = vcontainer.BuildRect("Handle", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset);
			vscrollhandle.AddImage(style.ForegroundColor, (Sprite)null);
			vscrollbar.handleRect = vscrollhandle as RectTransform;

			//horizontal container
			Transform hcontainer = t.BuildRect("HScroll", new Vector4(0,1,0,0), new Vector4(0,0,-17.5f,17.5f));
			hcontainer.AddImage(style.ForegroundColor, (Sprite)null);
			Scrollbar hscrollbar = hcontainer.gameObject.AddComponent<Scrollbar>();
			hscrollbar.direction = Scrollbar.Direction.LeftToRight;
			hscrollbar.transition = Selectable.Transition.None;

			//handle for hscroll
			var hscrollhandle = hcontainer.BuildRect("Handle", UIStyleDefault.FillRect, UIStyleDefault.ZeroOffset);
			hscrollhandle.AddImage(style.ForegroundColor, (Sprite)null);
			hscrollbar.handleRect = hscrollhandle as RectTransform;

			//Setup ScrollRect
			srect.content = content as RectTransform;
			srect.verticalScrollbar = vscrollbar;
			srect.horizontalScrollbar = hscrollbar;
			srect.viewport = viewport as RectTransform;
			// AutoHideAndExpandViewport hides a bar while the content fits and lets the viewport
			// take its space.
			srect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
			srect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
			srect.vertical = vscroll;
			srect.horizontal = hscroll;

			//Scrollbar values must be set after
			vscrollbar.value = 1.0f;
			hscrollbar.value = 1.0f;

			return content;
		}

		/// <summary>
		/// Adds a LayoutElement for the layout component
		/// </summary>	
		public static Transform AddLayoutElement(this Transform t, float minw = -1, float minh = -1, float prew = -1, float preh = -1, float flexw = -1, float flexh = -1)
		{
			//create layout element
			LayoutElement le = t.gameObject.AddComponent<LayoutElement>();

			// -1 means leave the field unset, because x+1>Epsilon holds only when x is above about
			// -1. So minw -1 gives 0 > Epsilon, which is false and skips the field, while 0 sets a
			// real zero.
			if (minw+1>Mathf.Epsilon)
				le.minWidth = minw;
			if (minh+1>Mathf.Epsilon)
				le.minHeight = minh;

			if (prew+1>Mathf.Epsilon)
				le.preferredWidth = prew;
			if (preh+1>Mathf.Epsilon)
				le.preferredHeight = preh;

			if (flexw+1>Mathf.Epsilon)
				le.flexibleWidth = flexw;
			if (flexh+1>Mathf.Epsilon)
				le.flexibleHeight = flexh;

			return t;
		}

		/// <summary>
		/// Adds a HorizontalLayoutGroup with equal padding on every side; offset 8 gives 8 on left,
		/// right, top and bottom. The Optional and DefaultParameterValue attributes give callers
		/// the defaults of expanding both ways and centring children.
		/// </summary>
		public static Transform AddHLayout(this Transform t, int space, int offset, [Optional,DefaultParameterValue(true)] bool expandw, [Optional,DefaultParameterValue(true)] bool expandh, [Optional,DefaultParameterValue(TextAnchor.MiddleCenter)] TextAnchor alignement)
		{
			HorizontalLayoutGroup hLayout = t.gameObject.AddComponent<HorizontalLayoutGroup>();
			hLayout.spacing = space;
			hLayout.childForceExpandWidth = expandw;
			hLayout.childForceExpandHeight = expandh;
			hLayout.childAlignment = alignement;
			hLayout.padding = new RectOffset(offset, offset, offset, offset);

			return t;
		}

		/// <summary>
		/// Same as the int overload but takes per-side padding from the given RectOffset.
		/// </summary>
		public static Transform AddHLayout(this Transform t, int space, RectOffset offset, [Optional,DefaultParameterValue(true)] bool expandw, [Optional,DefaultParameterValue(true)] bool expandh, [Optional,DefaultParameterValue(TextAnchor.MiddleCenter)] TextAnchor alignement)
		{
			HorizontalLayoutGroup hLayout = t.gameObject.AddComponent<HorizontalLayoutGroup>();
			hLayout.spacing = space;
			hLayout.childForceExpandWidth = expandw;
			hLayout.childForceExpandHeight = expandh;
			hLayout.childAlignment = alignement;
			hLayout.padding = offset;

			return t;
		}

		/// <summary>
		/// Vertical counterpart of the int-padding horizontal builder, with the same defaults.
		/// </summary>
		public static Transform AddVLayout(this Transform t, int space, int offset, [Optional,DefaultParameterValue(true)] bool expandw, [Optional,DefaultParameterValue(true)] bool expandh,[Optional,DefaultParameterValue(TextAnchor.MiddleCenter)] TextAnchor alignement)
		{
			VerticalLayoutGroup hLayout = t.gameObject.AddComponent<VerticalLayoutGroup>();
			hLayout.spacing = space;
			hLayout.childForceExpandWidth = expandw;
			hLayout.childForceExpandHeight = expandh;
			hLayout.childAlignment = alignement;
			hLayout.padding = new RectOffset(offset, offset, offset, offset);

			return t;
		}
			
		public static Transform AddVLayout(this Transform t, int space, RectOffset offset, [Optional,DefaultParameterValue(true)] bool expandw, [Optional,DefaultParameterValue(true)] bool expandh, [Optional,DefaultParameterValue(TextAnchor.MiddleCenter)] TextAnchor alignement)
		{
			VerticalLayoutGroup hLayout = t.gameObject.AddComponent<VerticalLayoutGroup>();
			hLayout.spacing = space;
			hLayout.childForceExpandWidth = expandw;
			hLayout.childForceExpandHeight = expandh;
			hLayout.childAlignment = alignement;
			hLayout.padding = offset;

			return t;
		}
	}
}
