// Stand-in for SVGImporter (vector graphics for Unity UI): a blank vector asset and the UI graphic that shows it.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject
    {
    }

    public class SVGImage : MaskableGraphic
    {
        public enum Type { Simple, Sliced }

        public SVGAsset vectorGraphics { get; set; }
        public bool preserveAspect { get; set; }
        public Type type { get; set; }
    }
}
