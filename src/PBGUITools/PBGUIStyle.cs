/*
 * Shared look for the UI builders. UIStyleDefault holds static colours and anchor vectors; UIStyle
 * bundles the font, three colours, size and alignment that the Add* methods read. UIStyleTools
 * adds Clone and fluent setters that change the style in place and return it.
 */
using UnityEngine;

namespace PBGUITools
{
	public static class UIStyleDefault
	{
		//color
		public static Color Black = new Color(0.0f, 0.0f, 0.0f, 1.0f); 
		public static Color BlackBack = new Color(0.0f, 0.0f, 0.0f, 0.5f); 
		public static Color WhiteBack = new Color(1.0f, 1.0f, 1.0f, 0.5f); 
		public static Color White = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		/// <summary>
		/// Main is RGB 250, 220, 20 on a 0-255 scale. MainBack is the same colour at alpha 150/255,
		/// about 0.59, and matches UIStyle's default ForegroundColor.
		/// </summary>
		public static Color Main = new Color(250f/255f, 220f/255f, 20f/255f, 1.0f);	
		public static Color MainBack = new Color(250f/255f, 220f/255f, 20f/255f, 150f/255f);


		//rect
		public static Vector4 ZeroOffset = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
		/// <summary>
		/// These use BuildRect's (minX, maxX, minY, maxY) packing: FillRect stretches over the
		/// parent, and Inner_N insets N% from each edge, so Inner_20 spans 0.2 to 0.8.
		/// </summary>
		public static Vector4 FillRect = new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
		public static Vector4 Inner_10 = new Vector4(0.1f, 0.9f, 0.1f, 0.9f);
		public static Vector4 Inner_20 = new Vector4(0.2f, 0.8f, 0.2f, 0.8f);
		public static Vector4 Inner_30 = new Vector4(0.3f, 0.7f, 0.3f, 0.7f);
	}

	/// <summary>
	/// Describe a UI Style to be applied to UI Elements
	/// </summary>
	public class UIStyle
	{
		/// <summary>
		/// When null, AddText leaves the Text component's font unchanged.
		/// </summary>
		public Font MainFont;
		public Color BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		public Color ForegroundColor = new Color(250f/255f, 220f/255f, 20f/255f, 150f/255f);
		public Color HighlightColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		/// <summary>
		/// Used both as the text size and as the best-fit maximum.
		/// </summary>
		public int fontsize = 14;
		public TextAnchor tAnchor = TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// Helper methods for setting UIStyle base on itself
	/// </summary>
	public static class UIStyleTools
	{
		/// <summary>
		/// Returns a new instance with all six fields copied. The setters below change the style
		/// they are called on, so clone a shared style before altering it.
		/// </summary>
		public static UIStyle Clone(this UIStyle style) {
			return new UIStyle () {
				BackgroundColor = style.BackgroundColor,
				ForegroundColor = style.ForegroundColor,
				HighlightColor = style.HighlightColor,
				MainFont = style.MainFont,
				fontsize = style.fontsize,
				tAnchor = style.tAnchor
			};
		}

		public static UIStyle SetBackColor (this UIStyle style, Color back) {
			style.BackgroundColor = back;	
			return style;
		}

		public static UIStyle SetFrontColor (this UIStyle style, Color front) {
			style.ForegroundColor = front;	
			return style;
		}

		public static UIStyle SetHighlightColor (this UIStyle style, Color high) {
			style.HighlightColor = high;	
			return style;
		}

		public static UIStyle SetFont (this UIStyle style, Font font) {
			style.MainFont = font;	
			return style;
		}

		public static UIStyle SetFontSize (this UIStyle style, int size) {
			style.fontsize = size;	
			return style;
		}

		public static UIStyle SetAlignement(this UIStyle style, TextAnchor alignement) {
			style.tAnchor = alignement;	
			return style;
		}
	}
}
