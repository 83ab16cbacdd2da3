/*
 * Water surface settings: colour, ripple, smoothness, refraction bias and power, and three texture
 * layers. GetSize computes the serialized byte count, which is 20 floats (80 bytes) plus the
 * length of each layer's normal-map name as a length-prefixed multibyte string.
 */
using Microsoft.DirectX;
using DaltaVex.Utils;

namespace DaltaVex.NetDisplay
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	// NetDisplayWaterProperties Class                                                                  //
	/////////////////////////////////////////////////////////////////////////////////////////////

	public class NetDisplayWaterProperties
	{
		public struct WaterTextureProperties
		{
			public string m_sNormalMapName;
			public float m_fScrollRate;
			public float m_fAngle;
			public Vector2 m_fScrollDirection;
		};

		public Vector3						m_Color;
		public Vector2						m_Ripple;
		public float						m_fSmoothness;
		public float						m_fRefractBias;
		public float						m_fRefractPower;
		/// <summary>
		/// Always three layers. GetSize reads indices 0 to 2.
		/// </summary>
		public WaterTextureProperties[]		m_TextureProperties = new WaterTextureProperties[3];

		public int GetSize()
		{
			int iSize = 0;

			iSize += 3 * sizeof(float); // Color
			iSize += 3 * sizeof(float); // Smoothness, refract bias, refract power
			iSize += 2 * sizeof(float); // Ripple
			// 12 floats = 3 layers × 4 values: scroll rate, angle and the two scroll direction
			// components.
			iSize += 12 * sizeof(float); // Three simulated water texture properties

			iSize += CommonUtils.GetPascalMBCSStringLength( m_TextureProperties[0].m_sNormalMapName );
			iSize += CommonUtils.GetPascalMBCSStringLength( m_TextureProperties[1].m_sNormalMapName );
			iSize += CommonUtils.GetPascalMBCSStringLength( m_TextureProperties[2].m_sNormalMapName );

			return iSize;
		}
	}
}
