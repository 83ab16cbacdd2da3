/*
 * Axis-aligned box stored as a Min and a Max corner, with inclusive point and box containment
 * tests, a translation, and face properties named Left/Right (X), Bottom/Top (Y) and Front/Back
 * (Z). ExpandToInclude grows the box through those face setters.
 */
using System;
using Microsoft.DirectX;

namespace DaltaVex.TORMERENMath
{
	public struct BoundingBox3
	{
		Vector3 m_cMin;
		Vector3 m_cMax;

		/// <summary>
		/// The corners are stored as given; neither the constructor nor the Min and Max setters
		/// reorder them.
		/// </summary>
		public BoundingBox3( Vector3 cMin, Vector3 cMax )
		{
			m_cMin = cMin;
			m_cMax = cMax;
		}

		/// <summary>
		/// Both corners move by the same offset, so the size is unchanged.
		/// </summary>
		public void Slide( Vector3 cPoint )
		{
			m_cMin += cPoint;
			m_cMax += cPoint;
		}

		public bool ContainsPoint( Vector3 cPoint )
		{
			// The bounds are inclusive, so a point lying on a face counts as inside.
			if( cPoint.X >= m_cMin.X && cPoint.X <= m_cMax.X &&
				cPoint.Y >= m_cMin.Y && cPoint.Y <= m_cMax.Y &&
				cPoint.Z >= m_cMin.Z && cPoint.Z <= m_cMax.Z )
				return true;
			return false;
		}

		/// <summary>
		/// On each axis where the point lies outside, it moves whichever face lies nearer the point
		/// to the point's coordinate. Example: box (0,0,0)–(10,10,10) and point (12, −1, 15) set
		/// Right to 12, Bottom to −1 and Back to 15; point (12, 5, 5) sets Right alone.
		/// </summary>
		public void ExpandToInclude( Vector3 cPoint )
		{
			if( ContainsPoint(cPoint) )
				return;

			float fDistanceToLeft   = Math.Abs( cPoint.X - Min.X );
			float fDistanceToRight  = Math.Abs( cPoint.X - Max.X );
			float fDistanceToBottom = Math.Abs( cPoint.Y - Min.Y );
			float fDistanceToTop    = Math.Abs( cPoint.Y - Max.Y );
			float fDistanceToFront  = Math.Abs( cPoint.Z - Min.Z );
			float fDistanceToBack   = Math.Abs( cPoint.Z - Max.Z );

			if( cPoint.X < Min.X || cPoint.X > Max.X )
				if( fDistanceToLeft < fDistanceToRight )
					Left = cPoint.X;
				else
					Right = cPoint.X;

			if( cPoint.Y < Min.Y || cPoint.Y > Max.Y )
				if( fDistanceToBottom < fDistanceToTop )
					Bottom = cPoint.Y;
				else
					Top = cPoint.Y;

			if( cPoint.Z < Min.Z || cPoint.Z > Max.Z )
				if( fDistanceToFront < fDistanceToBack )
					Front = cPoint.Z;
				else
					Back = cPoint.Z;
		}

		public bool Contains( BoundingBox3 cBox )
		{
			// Every face test is inclusive, so a box contains itself.
			if( cBox.Min.X >= Min.X && 
				cBox.Min.Y >= Min.Y && 
				cBox.Min.Z >= Min.Z && 
				cBox.Max.X <= Max.X && 
				cBox.Max.Y <= Max.Y && 
				cBox.Max.Z <= Max.Z )
				return true;
			return false;
		}

		public Vector3 Min
		{
			get
			{
				return m_cMin;
			}
			set
			{
				m_cMin = value;
			}
		}
		public Vector3 Max
		{
			get
			{
				return m_cMax;
			}
			set
			{
				m_cMax = value;
			}
		}
		public float Left
		{
			get
			{
				return m_cMin.X;
			}
			set
			{
				if( value <= m_cMax.X)
					m_cMin.X = value;
				else
				{
					m_cMin.X = m_cMax.X;
					m_cMax.X = value;
				}
			}
		}
		public float Right
		{
			get
			{
				return m_cMax.X;
			}
			set
			{
				if( value >= m_cMin.X )
					m_cMax.X = value;
				else
				{
					m_cMax.X = m_cMin.X;
					m_cMin.X = value;
				}
			}
		}
		public float Front
		{
			get
			{
				return m_cMin.Z;
			}
			set
			{
				if( value <= m_cMax.Z)
					m_cMin.Z = value;
				else
				{
					m_cMin.Z = m_cMax.Z;
					m_cMax.Z = value;
				}
			}
		}
		public float Back
		{
			get
			{
				return m_cMax.Z;
			}
			set
			{
				if( value >= m_cMin.Z )
					m_cMax.Z = value;
				else
				{
					m_cMax.Z = m_cMin.Z;
					m_cMin.Z = value;
				}
			}
		}
		public float Top
		{
			get
			{
				return m_cMax.Y;
			}
			set
			{
				if( value >= m_cMin.Y )
					m_cMax.Y = value;
				else
				{
					m_cMax.Y = m_cMin.Y;
					m_cMin.Y = value;
				}
			}
		}
		public float Bottom
		{
			get
			{
				return m_cMin.Y;
			}
			set
			{
				if( value <= m_cMax.Y)
					m_cMin.Y = value;
				else
				{
					m_cMin.Y = m_cMax.Y;
					m_cMax.Y = value;
				}
			}
		}
		/// <summary>
		/// Length is measured along X, Width along Z and Height along Y.
		/// </summary>
		public float Length
		{
			get
			{
				return m_cMax.X - m_cMin.X;
			}
		}
		public float Width
		{
			get
			{
				return m_cMax.Z - m_cMin.Z;
			}
		}
		public float Height
		{
			get
			{
				return m_cMax.Y - m_cMin.Y;
			}
		}
	}
}
