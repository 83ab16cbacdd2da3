/*
 * Represents a rotation as a quaternion with vector part X, Y, Z and scalar part W, with component
 * arithmetic, the Hamilton product, conjugate, normalize and invert. Every Rotate or Rotation
 * method first asks RHMatrix for a rotation matrix and then extracts the quaternion from it in
 * RotateMatrix. The reverse paths rotate vectors with TransformCoordinate and read back an
 * axis-angle pair or yaw, pitch and roll. Instance methods change this value, while each static
 * twin changes a local copy of its argument and returns it, so the argument itself is left as it
 * was.
 */
using System;
using Microsoft.DirectX; 
using System.ComponentModel;

namespace DaltaVex.TORMERENMath
{
    [Serializable()]
    [TypeConverter(typeof(DaltaVex.Utils.QuaternionTypeConverter))]
    public struct RHQuaternion
	{
		public float W, X, Y, Z; 
		/// <summary>
		/// The fields are declared W first but the constructor takes W last, so new RHQuaternion(0,
		/// 0, 0, 1) sets W to 1.
		/// </summary>
		public RHQuaternion( float x,  float y,  float z,  float w ) 
		{
			W = w; X = x; Y = y; Z = z; 
		}
		/// <summary>
		/// Float formatting follows the current culture; the identity prints as "X: 0 Y: 0 Z: 0 W:
		/// 1".
		/// </summary>
		public override string ToString() 
		{ 
			return "X: " + X.ToString() 
				 + " Y: " + Y.ToString() 
				 + " Z: " + Z.ToString() 
				 + " W: " + W.ToString(); 
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region Public operators

		// Summary:
		//     Adds a specified quaternion to a second specified quaternion and returns the result.
		//
		// Parameters:
		//   c1:
		//     Quaternion to add.
		//
		//   c2:
		//     Quaternion to add.
		//
		// Returns:
		//     The quaternion that results from adding c1 and c2 together.
		public static RHQuaternion Add(RHQuaternion c1, RHQuaternion c2) 
		{ 
			// The sum is taken component by component, so it is not a composition of rotations and
			// is generally not a unit quaternion; Multiply composes rotations.
			return new RHQuaternion(c1.X + c2.X, c1.Y + c2.Y, c1.Z + c2.Z, c1.W + c2.W );
		}

		//
		// Summary:
		//     Adds two specified quaternions together and returns the result.
		//
		// Parameters:
		//   c1:
		//     First quaternion to add.
		//
		//   c2:
		//     Second quaternion to add.
		//
		// Returns:
		//     The quaternion that results from adding c1 and c2 together.
		public static RHQuaternion operator +(RHQuaternion c1, RHQuaternion c2) 
		{
			return Add(c1,c2);
		}

		//
		// Summary:
		//     Subtracts a quaternion from a specified quaternion and returns the result.
		//
		// Parameters:
		//   c1:
		//     Quaternion to subtract from.
		//
		//   c2:
		//     Quaternion to subtract.
		//
		// Returns:
		//     The quaternion that results from subtracting c2 from c1.
		public static RHQuaternion Subtract(RHQuaternion c1, RHQuaternion c2) 
		{ 
			return new RHQuaternion(c1.X - c2.X, c1.Y - c2.Y, c1.Z - c2.Z, c1.W - c2.W );
		}

		//
		// Summary:
		//     Subtracts a quaternion from another specified quaternion and returns the result.
		//
		// Parameters:
		//   c1:
		//     First quaternion to subtract.
		//
		//   c2:
		//     Second quaternion to subtract.
		//
		// Returns:
		//     The quaternion that results from subtracting c2 from c1.
		public static RHQuaternion operator -(RHQuaternion c1, RHQuaternion c2) 
		{ 
			return Subtract(c1,c2);
		}

		//
		// Summary:
		//     Multiplies a quaternion by another quaternion and returns the result.
		//
		// Parameters:
		//   c1:
		//     Quaternion to multiply.
		//
		//   c2:
		//     Quaternion to multiply.
		//
		// Returns:
		//     The quaternion that results from multiplying c1 and c2 together.
		public static RHQuaternion Multiply(RHQuaternion c1, RHQuaternion c2)
		{
			// rM is a value copy of c1, so the instance Multiply changes only the copy.
			RHQuaternion rM = c1;
			rM.Multiply(c2);
			return rM;
		}
		/// <summary>
		/// Computes the Hamilton product this * c2: the vector part is v1 × v2 + v1·w2 + v2·w1 and
		/// the scalar part is w1·w2 − v1·v2; the operand order matters because the cross product is
		/// not commutative.
		/// </summary>
		public void Multiply(RHQuaternion c2)
		{
			// v1 is copied before X, Y and Z are overwritten, so the scalar part still uses the
			// original vector part, and W is written last because the vector step reads it.
			// Example: this = (0, 0, 0, 1) gives vResult = v2 and W = c2.W, so the result is c2.
			Vector3 v1 = new Vector3(X,Y,Z);
			Vector3 v2 = new Vector3(c2.X,c2.Y,c2.Z);
			Vector3 vResult = Vector3.Cross(v1,v2) + (v1 * c2.W) + (v2 * W);
			X = vResult.X;
			Y = vResult.Y;
			Z = vResult.Z;
			W = (W*c2.W) - Vector3.Dot(v1,v2);
		}

		//
		// Summary:
		//     Returns a value that indicates whether a specified quaternion
		//     is equal to the current instance.
		//
		// Parameters:
		//   obj:
		//     Quaternion to compare with the current instance.
		//
		// Returns:
		//     true if the two quaternions are equal; otherwise, false.
		public override bool Equals(object obj)
		{
			// obj must be a boxed RHQuaternion for the cast to succeed. Components are compared
			// exactly, so q and −q are unequal although they describe the same rotation, 0 equals
			// −0, and a NaN component never matches.
			RHQuaternion cQuat = (RHQuaternion)obj;
			if( cQuat.X == X && cQuat.Y == Y && cQuat.Z == Z && cQuat.W == W )
				return true;

			return false;
		}

		//
		// Summary:
		//     Returns a value indicating whether two quaternions are equal.
		//
		// Parameters:
		//   c1:
		//     First quaternion to compare.
		//
		//   c2:
		//     Second quaternion to compare.
		//
		// Returns:
		//     true if the c1 and c2 parameters have the same value; otherwise, false.
		public static bool operator ==(RHQuaternion c1, RHQuaternion c2)
		{
			return c1.Equals(c2);
		}

		//
		// Summary:
		//     Returns a value indicating whether two quaternions are not equal.
		//
		// Parameters:
		//   c1:
		//     First quaternion to compare.
		//
		//   c2:
		//     Second quaternion to compare.
		//
		// Returns:
		//     true if the c1 and c2 parameters do not have the same value; otherwise, false.
		public static bool operator !=(RHQuaternion c1, RHQuaternion c2) 
		{
			return (c1.Equals(c2) == false);
		}
		#endregion
		
		//
		// Summary:
		//     Sets this quaternion from the rotation portion of the supplied matrix.
		//
		// Parameters:
		//   cMatrix:
		//     Matrix to take the rotation from. 
		public void RotateMatrix(RHMatrix cMatrix) 
		{
			// For a pure rotation the trace equals 4W² − 1, so a non-negative trace leaves W large
			// enough to divide by. Otherwise the largest diagonal entry decides whether X, Y or Z
			// is solved first. Each branch assigns all four components.
			float fTrace = cMatrix._00 + cMatrix._11 + cMatrix._22;
			if( fTrace < 0.0f )
			{
				// Example: a half turn about X has diagonal (1, −1, −1) and trace −1, so _00 is
				// largest, fS = sqrt(4) = 2, fIS = 0.25, X = 1 and, with zero off-diagonals, Y = Z
				// = W = 0.
				if( cMatrix._00 > cMatrix._11 && cMatrix._00 > cMatrix._22 )
				{
					float fS = (float)System.Math.Sqrt( cMatrix._00-cMatrix._11-cMatrix._22+1.0f );
					float fIS = 0.5f/fS;
					X = 0.5f*fS;
					Y = (cMatrix._01+cMatrix._10)*fIS;
					Z = (cMatrix._20+cMatrix._02)*fIS;
					W = (cMatrix._21-cMatrix._12)*fIS;
				}
				else if( cMatrix._11 > cMatrix._22 )
				{
					float fS = (float)System.Math.Sqrt( cMatrix._11-cMatrix._22-cMatrix._00+1.0f );
					float fIS = 0.5f/fS;
					Y = 0.5f*fS;
					Z = (cMatrix._12+cMatrix._21)*fIS;
					X = (cMatrix._01+cMatrix._10)*fIS;
					W = (cMatrix._02-cMatrix._20)*fIS;
				}
				else
				{
					float fS = (float)System.Math.Sqrt( cMatrix._22-cMatrix._00-cMatrix._11+1.0f );
					float fIS = 0.5f/fS;
					Z = 0.5f*fS;
					X = (cMatrix._20+cMatrix._02)*fIS;
					Y = (cMatrix._12+cMatrix._21)*fIS;
					W = (cMatrix._10-cMatrix._01)*fIS;
				}
			}
			else
			{
				// Example: the identity matrix has trace 3, so fS = 2, fIS = 0.25, the
				// off-diagonal differences are zero and the result is (0, 0, 0, 1).
				float fS = (float)System.Math.Sqrt(fTrace + 1.0f);
				float fIS = 0.5f / fS;
				X = (cMatrix._21 - cMatrix._12) * fIS;
				Y = (cMatrix._02 - cMatrix._20) * fIS;
				Z = (cMatrix._10 - cMatrix._01) * fIS;
				W = 0.5f * fS;
			}
		}

		//
		// Summary:
		//     Converts a matrix to a corresponding quaternion.
		//
		// Parameters:
		//   cMatrix:
		//     The input matrix.
		//
		// Returns:
		//     Quaternion containing the matrix rotation.
		public static RHQuaternion RotationMatrix(RHMatrix cMatrix)
		{
			// The default struct value is all zeros, not Identity, but RotateMatrix overwrites
			// every component.
			RHQuaternion rQ = new RHQuaternion();
			rQ.RotateMatrix(cMatrix);
			return rQ;
		}

		//
		// Summary:
		//     Sets this quaternion to a rotation around the supplied axis.
		//
		// Parameters:
		//   cAxis:
		//   fAngle:
		public void RotateAxis( Vector3 cAxis, float fAngle )
		{
			RHMatrix cMatrix = RHMatrix.RotationAxis(cAxis, fAngle);
			RotateMatrix(cMatrix);
		}

		//
		// Summary:
		//     Returns quaternion from an axis angle.
		//
		// Parameters:
		//   cAxis:
		//   fAngle:
		public static RHQuaternion RotationAxis( Vector3 cAxis, float fAngle )
		{
			RHQuaternion rQ = new RHQuaternion();
			rQ.RotateAxis(cAxis, fAngle);
			return rQ;
		}

		//
		// Summary:
		//     Sets this quaternion to the rotation given by yaw, pitch and roll.
		//
		// Parameters:
		//   fYaw:
		//   fPitch:
		//   fRoll:
		public void RotateYawPitchRoll( float fYaw, float fPitch, float fRoll  )
		{
			RHMatrix cMatrix = RHMatrix.RotationYawPitchRoll(fYaw,fPitch,fRoll);
			RotateMatrix(cMatrix);
		}

		//
		// Summary:
		//     Returns a rotation quaternion from yaw, pitch, roll values.
		//
		// Parameters:
		//   fYaw:
		//   fPitch:
		//   fRoll:
		public static RHQuaternion RotationYawPitchRoll( float fYaw, float fPitch, float fRoll  )
		{
			RHQuaternion rQ = new RHQuaternion();
			rQ.RotateYawPitchRoll(fYaw, fPitch, fRoll);
			return rQ;
		}

		//
		// Summary:
		//     Sets this quaternion to a rotation around the X-axis.
		//
		// Parameters:
		//   fAngle:
		public void RotateX( float fAngle )
		{
			RotateAxis(new Vector3(1.0f,0.0f,0.0f), fAngle);
		}
		public void RotateY( float fAngle )
		{
			RotateAxis(new Vector3(0.0f,1.0f,0.0f), fAngle);
		}
		public void RotateZ( float fAngle )
		{
			RotateAxis(new Vector3(0.0f,0.0f,1.0f), fAngle);
		}

		//
		// Summary:
		//     Returns quaternion from X rotation.
		//
		// Parameters:
		//   fAngle:
		public static RHQuaternion RotationX( float fAngle )
		{
			RHQuaternion rQ = new RHQuaternion();
			rQ.RotateX( fAngle );
			return rQ;
		}
		public static RHQuaternion RotationY( float fAngle )
		{
			RHQuaternion rQ = new RHQuaternion();
			rQ.RotateY( fAngle );
			return rQ;
		}
		public static RHQuaternion RotationZ( float fAngle )
		{
			RHQuaternion rQ = new RHQuaternion();
			rQ.RotateZ( fAngle );
			return rQ;
		}

		//
		// Summary:
		//     Returns conjugate of the quaternion.
		// Parameters:
		//   q:
		//		Quaternion to conjugate.		
		// Returns:
		//	Quaternion containing new value.		
		public static RHQuaternion Conjugate( RHQuaternion q )
		{
			// Negating the vector part reverses the rotation; for a unit quaternion the conjugate
			// is also the inverse.
			return new RHQuaternion(-q.X, -q.Y, -q.Z, q.W);
		}

		//
		// Summary:
		//     Normalizes a quaternion.
		//
		public void Normalize() 
		{
			// Divides by the four-component length. Example: (0, 0, 3, 4) has length 5 and becomes
			// (0, 0, 0.6, 0.8). A zero quaternion makes fInv infinite and the components NaN,
			// since float division does not throw.
			float fInv = 1.0f / (float)System.Math.Sqrt(this.W*this.W + this.X*this.X + this.Y*this.Y + this.Z*this.Z);

			this.X *= fInv;
			this.Y *= fInv;
			this.Z *= fInv;
			this.W *= fInv;
		}

		//
		// Summary:
		//     Normalizes a quaternion.
		//
		// Parameters:
		//   cQuat:
		//		Quaternion to normalize.		
		// Returns:
		//	Quaternion containing new normalized value.		
		public static RHQuaternion Normalize( RHQuaternion cQuat )
		{
			RHQuaternion rNormal = cQuat;
			rNormal.Normalize();
			return rNormal;
		}

		//
		// Summary:
		//     Inverts a quaternion.
		//
		public void Invert() 
		{
			// fLength holds the squared norm, so the conjugate divided by it is the inverse of any
			// non-zero quaternion. Example: (0, 0, 0, 2) has squared norm 4 and becomes (0, 0, 0,
			// 0.5).
			float fLength = X*X + Y*Y + Z*Z + W*W;
			float fInvLength = 1.0f/fLength;

			RHQuaternion rConj = Conjugate(this);
			X = fInvLength * rConj.X;
			Y = fInvLength * rConj.Y;
			Z = fInvLength * rConj.Z;
			W = fInvLength * rConj.W;
		}

		//
		// Summary:
		//     Inverts a quaternion.
		//
		// Parameters:
		//   cQuat:
		//		Quaternion to invert.		
		// Returns:
		//	Quaternion containing new inverted value.		
		public static RHQuaternion Invert( RHQuaternion cQuat )
		{
			RHQuaternion rInvert = cQuat;
			rInvert.Invert();
			return rInvert;
		}

		//
		// Summary:
		//     Transforms a coordinate by a quaternion rotation.
		//
		// Parameters:
		//   v:
		//		Vector3 Coordinate to transform.		
		// Returns:
		//	Vector3 containing the transformed coordinate.		
		public Vector3 TransformCoordinate(Vector3 v)
		{
            // The products form a 3x3 rotation matrix that is applied to v, and it is an exact
            // rotation only for a unit quaternion. The local names do not describe their contents:
            // wx holds X·Y, wz holds X·W and xy holds Y·Z. For the identity every product is zero,
            // so v comes back unchanged.
            float vx = v.X;
			float vy = v.Y;
			float vz = v.Z;
			
			float x2 = X * X;
			float y2 = Y * Y;
			float z2 = Z * Z;
			float wx = X * Y;
			float wy = X * Z;
			float wz = X * W;
			float xy = Y * Z;
			float yw = Y * W;
			float zw = Z * W;

			Vector3 vOut = new Vector3();
			vOut.X = ((1 - 2 * (y2 + z2)) * vx) + (2 * (wx + zw) * vy) + (2 * (wy - yw) * vz);
			vOut.Y = (2 * (wx - zw) * vx) + ((1 - 2 * (x2 + z2)) * vy) + ((2 * (xy + wz) * vz));
			vOut.Z = ((2 * (wy + yw)) * vx) + ((2 * (xy - wz)) * vy) + ((1 - 2 * (x2 + y2)) * vz);

			return vOut;
		}

	#region Axis-Angle Methods 

		//
		// Summary:
		//     Converts Quaternion to a rotation of Axis-Angle.
		//
		// Parameters:
		//   cAxis:
		//     Contains Axis of rotation.
		//   fAngle:
		//     Contains angle of rotation.
		//   cQuat:
		//     Quaternion to convert.
		public static void ToAxisAngle(RHQuaternion cQuat,  ref Vector3 cAxis, ref float fAngle)
		{
			// Assumes a unit quaternion, since W outside [−1, 1] makes Acos return NaN. Example:
			// (0, 0, 0.7071, 0.7071) gives fAngle = π/2 and cAxis = (0, 0, 0.7071) / sin(π/4) =
			// (0, 0, 1). For the identity the sine is 0 and any axis will do, so the X axis is
			// given with the angle 0.
			fAngle = (float)System.Math.Acos(cQuat.W) * 2;
			double dSin = System.Math.Sin(fAngle / 2);
			cAxis = dSin == 0 ? new Vector3(1f, 0f, 0f) : (new Vector3(cQuat.X,cQuat.Y,cQuat.Z) * (float)(1.0 / dSin) );

		}

	#endregion

	#region ToYawPitchRoll Methods 

		//
		// Summary:
		//     Converts Quaternion to Yaw Pitch and Roll values.
		//
		// Parameters:
		//   fYaw:
		//     Rotation around Z axis.
		//   fPitch:
		//     Rotation around X axis.
		//   fRoll:
		//     Rotation around Y axis.
		public void GetYawPitchRoll(out float fYaw, out float fPitch, out float fRoll)
		{
			// The angles are read from where the rotation sends the three unit axes, not from the
			// components directly.
			Vector3 cXAxis = new Vector3(1.0f,0.0f,0.0f);
			Vector3 cYAxis = new Vector3(0.0f,1.0f,0.0f);
			Vector3 cZAxis = new Vector3(0.0f,0.0f,1.0f);

			cXAxis = this.TransformCoordinate(cXAxis);
			cYAxis = this.TransformCoordinate(cYAxis);
			cZAxis = this.TransformCoordinate(cZAxis);

			// The Z component of the rotated Y axis is the sine of the pitch. At exactly ±1, yaw
			// and roll cannot be told apart, so roll is set to 0 and yaw is taken from the rotated
			// X and Z axes. Example: the identity gives cYAxis.Z = 0, and yaw, pitch and roll all
			// come out 0.
			if (cYAxis.Z < 1)
			{
				if (cYAxis.Z > -1)
				{
					fYaw   = (float)System.Math.Atan2(-cYAxis.X, cYAxis.Y);
					fPitch = (float)System.Math.Asin(cYAxis.Z);
					fRoll  = (float)System.Math.Atan2(-cXAxis.Z, cZAxis.Z);
				}
				else
				{
					fYaw   = (float)-System.Math.Atan2(cZAxis.X, cXAxis.X);
					fPitch = (-((float)System.Math.PI)/2.0f);
					fRoll  = 0.0f;
				}
			}
			else
			{
				fYaw   = (float)System.Math.Atan2(cZAxis.X, cXAxis.X);
				fPitch = (((float)System.Math.PI)/2.0f);
				fRoll  = 0.0f;
			}
		}
	#endregion

		/// <summary>
		/// Written in the constructor's x, y, z, w order, so the vector part is zero and W is 1.
		/// </summary>
		public static RHQuaternion Identity = new RHQuaternion( 0.0f, 0.0f, 0.0f, 1.0f );
	}
}
