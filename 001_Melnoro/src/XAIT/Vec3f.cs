using System.Runtime.InteropServices;


namespace XAIT
{
    namespace Common
    {
        namespace MathX
        {
            /// <summary>
            /// Low weight high performance FP 3D vector implementation
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 1)]
            public struct Vec3f
            {
                /// <summary>
                /// Only three float components; no operations are defined on this type.
                /// </summary>
                public float X { get; set; }

                public float Y { get; set; }

                public float Z { get; set; }
            }
        }
    }
}
