using UnityEngine;

namespace HiAR
{
    /// <summary>
    /// Conversions between the SDK's GL float arrays and Unity's matrices and poses.
    /// </summary>
    public static class MathFunctions
    {
        /// <summary>
        /// GL arrays are column-major, so element i is row i % 4 of column i / 4.
        /// </summary>
        public static Matrix4x4 MatrixFromFloatArray(float[] array)
        {
            Matrix4x4 matrix = new Matrix4x4();
            for (int i = 0; i < 16; i++)
            {
                matrix[i % 4, i / 4] = array[i];
            }
            return matrix;
        }

        public static Vector3 PositionFromMatrix(Matrix4x4 matrix)
        {
            return matrix.GetColumn(3);
        }

        public static Quaternion QuaternionFromMatrix(Matrix4x4 matrix)
        {
            return Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
        }
    }
}
