/*
 * Stores a 4x4 float matrix in sixteen fields named by row and column, and builds transforms from
 * it. Vectors are treated as rows multiplied on the left, so translation lives in the fourth row
 * (_30, _31, _32), and ToDXMatrix copies elements straight across to Microsoft.DirectX's Matrix.
 * Instance methods overwrite or change this matrix in place. Each static companion starts from
 * Identity or a zeroed matrix, calls the instance method on that copy and returns it. Multiply,
 * Concatenate and the look-at builder each touch only part of the matrix, as noted at each; the
 * rest of their result is that of the identity.
 */
using System;
using System.Text;
using Microsoft.DirectX;

namespace DaltaVex.TORMERENMath
{
    /// <summary>
    /// Right handed 4x4 matrix.
    /// </summary>
    [Serializable]
    public struct RHMatrix
    {
        #region Public Member Variables
        /// <summary>
        /// Field names give row then column: _21 is row 2, column 1, which ToDXMatrix copies into
        /// M32.
        /// </summary>
        public float _00;
        public float _01;
        public float _02;
        public float _03;
        public float _10;
        public float _11;
        public float _12;
        public float _13;
        public float _20;
        public float _21;
        public float _22;
        public float _23;
        public float _30;
        public float _31;
        public float _32;
        public float _33;
        #endregion

        #region Static Members
        /// <summary>
        /// The identity matrix.
        /// </summary>
        public static RHMatrix Identity = new RHMatrix(1f, 0f, 0f, 0f,
                                                       0f, 1f, 0f, 0f,
                                                       0f, 0f, 1f, 0f,
                                                       0f, 0f, 0f, 1f);

        /// <summary>
        /// The zero matrix.
        /// </summary>
        public static RHMatrix Zero = new RHMatrix(0f, 0f, 0f, 0f,
                                                   0f, 0f, 0f, 0f,
                                                   0f, 0f, 0f, 0f,
                                                   0f, 0f, 0f, 0f);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor taking every element.
        /// </summary>
        public RHMatrix(float f00, float f01, float f02, float f03,
                        float f10, float f11, float f12, float f13,
                        float f20, float f21, float f22, float f23,
                        float f30, float f31, float f32, float f33)
        {
            // Initialize
            _00 = f00;
            // Arguments are taken in row order, so the first four fill row 0 and the last four
            // fill the translation row and _33.
            _01 = f01;
            _02 = f02;
            _03 = f03;
            _10 = f10;
            _11 = f11;
            _12 = f12;
            _13 = f13;
            _20 = f20;
            _21 = f21;
            _22 = f22;
            _23 = f23;
            _30 = f30;
            _31 = f31;
            _32 = f32;
            _33 = f33;
        }
        #endregion

        #region Object Overrides
        /// <summary>
        /// Returns the elements of the matrix as a string.
        /// </summary>
        public override string ToString()
        {
            // Gather the elements in row order
            float[] aValues = new float[] { _00, _01, _02, _03,
                                            _10, _11, _12, _13,
                                            _20, _21, _22, _23,
                                            _30, _31, _32, _33 };

            // Build the string
            StringBuilder cBuilder = new StringBuilder("ᒑ");
            // Values are written in row order, _00 through _33, with a fixed prefix before the
            // first, a fixed separator between neighbours and a fixed suffix at the end. Each
            // float uses the current culture's ToString, so decimal marks vary by locale.
            for (int i = 0; i < aValues.Length; ++i)
            {
                if (i > 0)
                {
                    cBuilder.Append("ᒕᒉ");
                }
                cBuilder.Append(aValues[i].ToString());
            }
            cBuilder.Append("ᒒ");

            return cBuilder.ToString();
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares every element with another matrix.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The cast throws InvalidCastException for a non-matrix argument and
            // NullReferenceException for null. Comparison is exact float ==, so a NaN element
            // makes a matrix unequal to itself, and -0 equals +0.
            RHMatrix cOther = (RHMatrix)obj;

            return _00 == cOther._00 && _01 == cOther._01 && _02 == cOther._02 && _03 == cOther._03 &&
                   _10 == cOther._10 && _11 == cOther._11 && _12 == cOther._12 && _13 == cOther._13 &&
                   _20 == cOther._20 && _21 == cOther._21 && _22 == cOther._22 && _23 == cOther._23 &&
                   _30 == cOther._30 && _31 == cOther._31 && _32 == cOther._32 && _33 == cOther._33;
        }
        #endregion

        #region Operators
        public static RHMatrix Add(RHMatrix c1, RHMatrix c2)
        {
            // Element-wise sum; Subtract below mirrors it, and the + and - operators only forward
            // to these two.
            return new RHMatrix(c1._00 + c2._00, c1._01 + c2._01, c1._02 + c2._02, c1._03 + c2._03,
                                c1._10 + c2._10, c1._11 + c2._11, c1._12 + c2._12, c1._13 + c2._13,
                                c1._20 + c2._20, c1._21 + c2._21, c1._22 + c2._22, c1._23 + c2._23,
                                c1._30 + c2._30, c1._31 + c2._31, c1._32 + c2._32, c1._33 + c2._33);
        }

        public static RHMatrix Subtract(RHMatrix c1, RHMatrix c2)
        {
            return new RHMatrix(c1._00 - c2._00, c1._01 - c2._01, c1._02 - c2._02, c1._03 - c2._03,
                                c1._10 - c2._10, c1._11 - c2._11, c1._12 - c2._12, c1._13 - c2._13,
                                c1._20 - c2._20, c1._21 - c2._21, c1._22 - c2._22, c1._23 - c2._23,
                                c1._30 - c2._30, c1._31 - c2._31, c1._32 - c2._32, c1._33 - c2._33);
        }

        public static RHMatrix operator +(RHMatrix c1, RHMatrix c2)
        {
            return Add(c1, c2);
        }

        public static RHMatrix operator -(RHMatrix c1, RHMatrix c2)
        {
            return Subtract(c1, c2);
        }

        public static bool operator ==(RHMatrix c1, RHMatrix c2)
        {
            // == and != both go through Equals, so they share its exact float comparison.
            return c1.Equals(c2);
        }

        public static bool operator !=(RHMatrix c1, RHMatrix c2)
        {
            return !c1.Equals(c2);
        }
        #endregion

        #region Multiplication
        /// <summary>
        /// Multiplies the rotation part (3x3) of this matrix by the transform.
        /// The rest of the matrix is set to that of the identity.
        /// </summary>
        public void Multiply(RHMatrix cTransform)
        {
            // Initialize
            RHMatrix cResult = Identity;

            // Rotation part
            MultiplyRotation(ref cResult, cTransform);

            // cResult began as the identity and MultiplyRotation fills only the 3x3 block, so
            // after this assignment the translation row and the fourth column are 0 and _33 is 1.
            // Multiply(Identity) on Translation(1, 2, 3) yields the identity.
            this = cResult;
        }

        /// <summary>
        /// Multiplies the rotation part of this matrix by the transform and
        /// moves the translation through the transform.
        /// </summary>
        public void Concatenate(RHMatrix cTransform)
        {
            // Initialize
            RHMatrix cResult = Identity;

            // Rotation part
            MultiplyRotation(ref cResult, cTransform);

            // Translation part
            cResult._30 = cTransform._30 + (_30 * cTransform._00 + _31 * cTransform._10 + _32 * cTransform._20);
            // This translation row is run through the transform's 3x3 (row vector times rotation),
            // in the same order as the rotation product, and the transform's translation is added.
            // With identity rotation, translation (1, 0, 0) here and (0, 2, 0) in cTransform give
            // (1, 2, 0). The fourth column stays 0 and _33 1, as in Multiply.
            cResult._31 = cTransform._31 + (_30 * cTransform._01 + _31 * cTransform._11 + _32 * cTransform._21);
            cResult._32 = cTransform._32 + (_30 * cTransform._02 + _31 * cTransform._12 + _32 * cTransform._22);

            this = cResult;
        }

        private void MultiplyRotation(ref RHMatrix cResult, RHMatrix cTransform)
        {
            // Computes this 3x3 times cTransform's 3x3 (row i of this with column j of cTransform)
            // into cResult. It reads only the top-left nine elements of both and never writes
            // cResult's other fields. Example: Scaling(2, 1, 1) times a rotation doubles the first
            // row of the rotation block.
            cResult._00 = _00 * cTransform._00 + _01 * cTransform._10 + _02 * cTransform._20;
            cResult._01 = _00 * cTransform._01 + _01 * cTransform._11 + _02 * cTransform._21;
            cResult._02 = _00 * cTransform._02 + _01 * cTransform._12 + _02 * cTransform._22;
            cResult._10 = _10 * cTransform._00 + _11 * cTransform._10 + _12 * cTransform._20;
            cResult._11 = _10 * cTransform._01 + _11 * cTransform._11 + _12 * cTransform._21;
            cResult._12 = _10 * cTransform._02 + _11 * cTransform._12 + _12 * cTransform._22;
            cResult._20 = _20 * cTransform._00 + _21 * cTransform._10 + _22 * cTransform._20;
            cResult._21 = _20 * cTransform._01 + _21 * cTransform._11 + _22 * cTransform._21;
            cResult._22 = _20 * cTransform._02 + _21 * cTransform._12 + _22 * cTransform._22;
        }

        public static RHMatrix Multiply(RHMatrix cTarget, RHMatrix cTransform)
        {
            // cTarget is a copy, so the caller's matrix is left unchanged and the in-place product
            // is returned.
            cTarget.Multiply(cTransform);
            return cTarget;
        }

        /// <summary>
        /// Transforms a vector by the rotation part of this matrix.
        /// </summary>
        public Vector3 TransformCoordinate(Vector3 v)
        {
            Vector3 cResult = new Vector3();
            // Row vector times the 3x3 block; the translation row is ignored, so this moves
            // directions, not points. Scaling(2, 3, 4) maps (1, 1, 1) to (2, 3, 4).
            cResult.X = v.X * _00 + v.Y * _10 + v.Z * _20;
            cResult.Y = v.X * _01 + v.Y * _11 + v.Z * _21;
            cResult.Z = v.X * _02 + v.Y * _12 + v.Z * _22;
            return cResult;
        }
        #endregion

        #region Translation
        public void Translate(float fX, float fY, float fZ)
        {
            // Adds to the translation row rather than replacing it, so calling Translate(1, 0, 0)
            // twice raises _30 by 2.
            _30 += fX;
            _31 += fY;
            _32 += fZ;
        }

        public void Translate(Vector3 cTranslation)
        {
            _30 += cTranslation.X;
            _31 += cTranslation.Y;
            _32 += cTranslation.Z;
        }

        public static RHMatrix Translation(float fX, float fY, float fZ)
        {
            // Starts from Identity, so Translation(1, 2, 3) is the identity with _30, _31 and _32
            // set to 1, 2 and 3.
            RHMatrix cResult = Identity;
            cResult.Translate(fX, fY, fZ);
            return cResult;
        }

        public static RHMatrix Translation(Vector3 cTranslation)
        {
            RHMatrix cResult = Identity;
            cResult.Translate(cTranslation);
            return cResult;
        }
        #endregion

        #region Scaling
        public void Scale(float fX, float fY, float fZ)
        {
            // Multiplies only the diagonal, which equals scaling when the 3x3 block is diagonal;
            // on a rotated matrix the off-diagonal elements stay unscaled.
            _00 *= fX;
            _11 *= fY;
            _22 *= fZ;
        }

        public void Scale(Vector3 cScale)
        {
            _00 *= cScale.X;
            _11 *= cScale.Y;
            _22 *= cScale.Z;
        }

        public static RHMatrix Scaling(float fX, float fY, float fZ)
        {
            RHMatrix cResult = Identity;
            cResult.Scale(fX, fY, fZ);
            return cResult;
        }

        public static RHMatrix Scaling(Vector3 cScale)
        {
            RHMatrix cResult = Identity;
            cResult.Scale(cScale);
            return cResult;
        }
        #endregion

        #region Rotation
        /// <summary>
        /// Sets this matrix to a rotation around an axis.
        /// </summary>
        public void RotateAxis(Vector3 cAxis, float fRotation)
        {
            // Initialize
            float fSin = (float)Math.Sin(fRotation);
            float fCos = (float)Math.Cos(fRotation);
            float fOneMinusCos = 1f - fCos;

            // Axis-angle rotation that expects a unit-length axis; other lengths give a matrix
            // that is not a pure rotation. It overwrites all sixteen elements, dropping any
            // previous translation or scale. For RotateZ(π/2), sin is 1 and cos about 0, so _01 =
            // -1 and _10 = 1, and TransformCoordinate maps (1, 0, 0) to about (0, -1, 0).
            _00 = fCos + fOneMinusCos * cAxis.X * cAxis.X;
            _01 = fOneMinusCos * cAxis.X * cAxis.Y - fSin * cAxis.Z;
            _02 = fOneMinusCos * cAxis.X * cAxis.Z + fSin * cAxis.Y;
            _03 = 0f;
            _10 = fOneMinusCos * cAxis.X * cAxis.Y + fSin * cAxis.Z;
            _11 = fCos + fOneMinusCos * cAxis.Y * cAxis.Y;
            _12 = fOneMinusCos * cAxis.Y * cAxis.Z - fSin * cAxis.X;
            _13 = 0f;
            _20 = fOneMinusCos * cAxis.X * cAxis.Z - fSin * cAxis.Y;
            _21 = fOneMinusCos * cAxis.Y * cAxis.Z + fSin * cAxis.X;
            _22 = fCos + fOneMinusCos * cAxis.Z * cAxis.Z;
            _23 = 0f;
            _30 = 0f;
            _31 = 0f;
            _32 = 0f;
            _33 = 1f;
        }

        public static RHMatrix RotationAxis(Vector3 cAxis, float fRotation)
        {
            RHMatrix cResult = Identity;
            cResult.RotateAxis(cAxis, fRotation);
            return cResult;
        }

        public void RotateX(float fAngle)
        {
            RotateAxis(new Vector3(1f, 0f, 0f), fAngle);
        }

        public void RotateY(float fAngle)
        {
            RotateAxis(new Vector3(0f, 1f, 0f), fAngle);
        }

        public void RotateZ(float fAngle)
        {
            RotateAxis(new Vector3(0f, 0f, 1f), fAngle);
        }

        public static RHMatrix RotationX(float fAngle)
        {
            // A zeroed start is enough because RotateAxis writes every element.
            RHMatrix cResult = new RHMatrix();
            cResult.RotateX(fAngle);
            return cResult;
        }

        public static RHMatrix RotationY(float fAngle)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.RotateY(fAngle);
            return cResult;
        }

        public static RHMatrix RotationZ(float fAngle)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.RotateZ(fAngle);
            return cResult;
        }

        /// <summary>
        /// Sets this matrix to the rotation of a quaternion.
        /// </summary>
        public void RotateQuaternion(RHQuaternion cQuat)
        {
            // Initialize
            float fW = cQuat.W;
            float fX = cQuat.X;
            float fY = cQuat.Y;
            float fZ = cQuat.Z;

            // Unit-quaternion conversion built from doubled products, so cQuat should have length
            // 1. W = 1 with X, Y and Z at 0 gives the identity, and the translation row is reset
            // to 0.
            float fXX = 2f * fX * fX;
            float fXY = 2f * fX * fY;
            float fXZ = 2f * fX * fZ;
            float fYY = 2f * fY * fY;
            float fYZ = 2f * fY * fZ;
            float fZZ = 2f * fZ * fZ;
            float fWX = 2f * fW * fX;
            float fWY = 2f * fW * fY;
            float fWZ = 2f * fW * fZ;

            _00 = 1f - (fYY + fZZ);
            _01 = fXY - fWZ;
            _02 = fXZ + fWY;
            _03 = 0f;
            _10 = fXY + fWZ;
            _11 = 1f - (fXX + fZZ);
            _12 = fYZ - fWX;
            _13 = 0f;
            _20 = fXZ - fWY;
            _21 = fYZ + fWX;
            _22 = 1f - (fXX + fYY);
            _23 = 0f;
            _30 = 0f;
            _31 = 0f;
            _32 = 0f;
            _33 = 1f;
        }

        public static RHMatrix RotationQuaternion(RHQuaternion cQuat)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.RotateQuaternion(cQuat);
            return cResult;
        }

        public void RotateYawPitchRoll(float fYaw, float fPitch, float fRoll)
        {
            // Initialize
            RHMatrix cPitch = RotationX(fPitch);
            // Pitch is taken about X and roll about Y, while yaw is about Z.
            RHMatrix cRoll = RotationY(fRoll);

            // Combine
            RotateZ(fYaw);
            // RotateZ replaces this matrix with the yaw, then each Multiply folds one more
            // rotation in on the right, giving yaw × pitch × roll in row-vector order. Multiply
            // keeps the fourth row and column those of the identity, so _33 ends at 1.
            this.Multiply(cPitch);
            this.Multiply(cRoll);
        }

        public static RHMatrix RotationYawPitchRoll(float fYaw, float fPitch, float fRoll)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.RotateYawPitchRoll(fYaw, fPitch, fRoll);
            return cResult;
        }
        #endregion

        #region Inversion and Transposition
        /// <summary>
        /// Inverts this matrix by transposing it.
        /// </summary>
        public void Invert()
        {
            // Transpose takes its argument by value, so it keeps reading the original elements
            // while the same fields of this matrix are overwritten. The result is the transpose,
            // which matches the inverse when the matrix is a pure rotation.
            RHMatrix cSource = this;
            Transpose(cSource);
        }

        public static RHMatrix Invert(RHMatrix cSource)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.Transpose(cSource);
            return cResult;
        }

        public static RHMatrix Invert(ref float fDeterminant, RHMatrix cSource)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.Transpose(cSource);
            return cResult;
        }

        /// <summary>
        /// Sets this matrix to the transpose of the source.
        /// </summary>
        public void Transpose(RHMatrix cSource)
        {
            _00 = cSource._00;
            // Row r of the source becomes column r here, for all sixteen elements, so the
            // translation row moves into the fourth column.
            _01 = cSource._10;
            _02 = cSource._20;
            _03 = cSource._30;
            _10 = cSource._01;
            _11 = cSource._11;
            _12 = cSource._21;
            _13 = cSource._31;
            _20 = cSource._02;
            _21 = cSource._12;
            _22 = cSource._22;
            _23 = cSource._32;
            _30 = cSource._03;
            _31 = cSource._13;
            _32 = cSource._23;
            _33 = cSource._33;
        }

        public static RHMatrix TransposeMatrix(RHMatrix cSource)
        {
            RHMatrix cResult = new RHMatrix();
            cResult.Transpose(cSource);
            return cResult;
        }
        #endregion

        #region DirectX Conversion
        /// <summary>
        /// Converts this matrix to a DirectX matrix.
        /// </summary>
        public Matrix ToDXMatrix()
        {
            Matrix cResult = new Matrix();
            // Direct copy with no transpose: _rc goes to M(r+1)(c+1), so DirectX sees the same
            // row-vector layout, with translation in M41 to M43.
            cResult.M11 = _00;
            cResult.M12 = _01;
            cResult.M13 = _02;
            cResult.M14 = _03;
            cResult.M21 = _10;
            cResult.M22 = _11;
            cResult.M23 = _12;
            cResult.M24 = _13;
            cResult.M31 = _20;
            cResult.M32 = _21;
            cResult.M33 = _22;
            cResult.M34 = _23;
            cResult.M41 = _30;
            cResult.M42 = _31;
            cResult.M43 = _32;
            cResult.M44 = _33;
            return cResult;
        }

        public static Matrix ToDXMatrix(RHMatrix cMatrix)
        {
            return cMatrix.ToDXMatrix();
        }
        #endregion

        #region Camera
        /// <summary>
        /// Builds a right handed look-at matrix.
        /// </summary>
        public static RHMatrix LookAtRH(Vector3 cCameraPosition, Vector3 cCameraTarget, Vector3 cCameraUp)
        {
            // Build the basis
            Vector3 cForward = MathUtils.NormalizeVector3(cCameraTarget - cCameraPosition);

            // Avoid a degenerate up vector
            if (IsWithinTolerance(cForward, cCameraUp, 0.1f) || IsWithinTolerance(-cForward, cCameraUp, 0.1f))
            {
                // If every component of the view direction, or of its reverse, lies strictly within
                // 0.1 of the up vector's, up is swapped for the X axis; a camera at (0, 0, 10)
                // looking at the origin with up (0, 0, 1) takes this branch.
                cCameraUp = new Vector3(1f, 0f, 0f);
            }

            Vector3 cRight = MathUtils.NormalizeVector3(Vector3.Cross(cForward, cCameraUp));
            Vector3 cUp = MathUtils.NormalizeVector3(Vector3.Cross(cRight, cForward));
            // Forward, right and the recomputed up form the basis. cSecond is up × right, which
            // points along forward again, and becomes the second row.
            Vector3 cSecond = MathUtils.NormalizeVector3(Vector3.Cross(cUp, cRight));

            // Rows hold right, forward and up. Each negated dot product goes in the fourth column
            // (_03, _13, _23), not the translation row that Translate uses, and the bottom row is
            // 0, 0, 0, 1.
            return new RHMatrix(cRight.X, cRight.Y, cRight.Z, -Vector3.Dot(cRight, cCameraPosition),
                                cSecond.X, cSecond.Y, cSecond.Z, -Vector3.Dot(cSecond, cCameraPosition),
                                cUp.X, cUp.Y, cUp.Z, -Vector3.Dot(cUp, cCameraPosition),
                                0f, 0f, 0f, 1f);
        }

        private static bool IsWithinTolerance(Vector3 cFirst, Vector3 cSecond, float fTolerance)
        {
            // Comparisons are strict, so a component exactly 0.1 away counts as outside.
            return cFirst.X < cSecond.X + fTolerance && cFirst.X > cSecond.X - fTolerance &&
                   cFirst.Y < cSecond.Y + fTolerance && cFirst.Y > cSecond.Y - fTolerance &&
                   cFirst.Z < cSecond.Z + fTolerance && cFirst.Z > cSecond.Z - fTolerance;
        }
        #endregion
    }
}
