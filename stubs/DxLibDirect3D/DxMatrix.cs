// Stand-in for the product's Direct3D wrapper DxLibDirect3D: the 4x4 matrix the on-screen PTZ
// ball uses. The matrix lives in native memory (16 floats, row-major, Direct3D's row-vector
// convention) and is computed here as D3DX would.
using System;
using System.Runtime.InteropServices;

namespace DxLibDirect3D
{
    /// <summary>
    /// A Direct3D matrix held in native memory; PtrOutMatrix hands it to Multiply.
    /// </summary>
    public class DxMatrix : IDisposable
    {
        private IntPtr m_pMatrix;

        public DxMatrix()
        {
            m_pMatrix = Marshal.AllocHGlobal(16 * sizeof(float));
            Set(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
        }

        public IntPtr PtrOutMatrix
        {
            get { return m_pMatrix; }
        }

        public float M41
        {
            get { return Get(m_pMatrix)[12]; }
        }

        public float M43
        {
            get { return Get(m_pMatrix)[14]; }
        }

        /// <summary>
        /// Becomes a translation by (x, y, z): the offset sits in the fourth row.
        /// </summary>
        public void Translation(float x, float y, float z)
        {
            Set(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 });
        }

        /// <summary>
        /// Becomes a rotation of fAngle radians about the Y axis.
        /// </summary>
        public void RotationY(float fAngle)
        {
            float c = (float)Math.Cos(fAngle), s = (float)Math.Sin(fAngle);
            Set(new float[] { c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1 });
        }

        /// <summary>
        /// Becomes the product A x B of the two native matrices.
        /// </summary>
        public void Multiply(IntPtr pA, IntPtr pB)
        {
            float[] a = Get(pA), b = Get(pB), r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += a[i * 4 + k] * b[k * 4 + j];
            Set(r);
        }

        public void Dispose()
        {
            if (m_pMatrix != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_pMatrix);
                m_pMatrix = IntPtr.Zero;
            }
        }

        private static float[] Get(IntPtr p)
        {
            float[] m = new float[16];
            Marshal.Copy(p, m, 0, 16);
            return m;
        }

        private void Set(float[] m)
        {
            Marshal.Copy(m, 0, m_pMatrix, 16);
        }
    }
}
