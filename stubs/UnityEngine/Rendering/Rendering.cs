// Stand-in for UnityEngine.Rendering (Unity engine): light probe coefficients and render enums.
using System.Runtime.CompilerServices;

namespace UnityEngine.Rendering
{
    public struct SphericalHarmonicsL2
    {
        [InlineArray(27)]
        private struct Coefficients
        {
            private float m_First;
        }

        private Coefficients m_Values;

        public float this[int rgb, int coefficient]
        {
            // Only the flat index is checked, so [0, 9] reads [1, 0]; Unity throws for an rgb
            // outside 0 to 2 or a coefficient outside 0 to 8.
            get => m_Values[rgb * 9 + coefficient];
            set => m_Values[rgb * 9 + coefficient] = value;
        }
    }

    public enum OpaqueSortMode
    {
        Default = 0,
        FrontToBack = 1,
        NoDistanceSort = 2
    }
}
