/*
 * Holds a fog color, a far-clip distance and fog start and end distances as an object that a
 * property grid can expand and edit, with a color-panel editor for the color. Defaults are gray,
 * fog from 100 to 150, and a far clip of 200. Every property setter raises ValueChanged, so a
 * listener sees each single edit; CopyFrom copies all four values by field and raises it once.
 * ColorVector3 converts the color to and from a Vector3 of 0–1 channel values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Microsoft.DirectX;
using OEILocalization;

namespace DaltaVex.Utils
{
	/// <summary>Encapsulates a fog far clip, range and color.</summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FogPair
	{
		/// <summary>	Initializes a new instance of the FogPair class. </summary>
		public FogPair()
		{
		}

		/// <summary>	Initializes a new instance of the FogPair class. </summary>
		/// <param name="cColor">   	The color. </param>
		/// <param name="fFarClip"> 	The far clip. </param>
		/// <param name="fFogStart">	The fog start. </param>
		/// <param name="fFogEnd">  	The fog end. </param>
		public FogPair(Color cColor, float fFarClip, float fFogStart, float fFogEnd)
		{
			// Each assignment goes through a setter, but nothing can be subscribed to ValueChanged
			// during construction, so no event fires.
			FogColor = cColor;
			this.FarClip = fFarClip;
			FogStart = fFogStart;
			FogEnd = fFogEnd;
		}

		/// <summary>	Copy from.	</summary>
		/// <param name="cRHS">	The right hand side. </param>
		public void CopyFrom(FogPair cRHS)
		{
			// Writing the fields directly skips the per-property notifications. ValueChanged fires
			// once at the end, even when nothing differed. cRHS must not be null.
			if (FogColor != cRHS.FogColor) m_cFogColor = cRHS.FogColor;
			if (FarClip != cRHS.FarClip) m_fFarClip = cRHS.FarClip;
			if (FogStart != cRHS.FogStart) m_fFogStart = cRHS.FogStart;
			if (FogEnd != cRHS.FogEnd) m_fFogEnd = cRHS.FogEnd;

			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		/// <summary>	Returns a string that represents the current object. </summary>
		/// <returns>	A string that represents the current object. </returns>
		public override string ToString()
		{
			// The format string is looked up in the localized resources by key and receives four
			// arguments: color, far clip, start and end.
			return string.Format(RMManager.GetString(GetType(), "FogPair_ToString_Format"), FogColor.ToString(), FarClip.ToString(), FogStart.ToString(), FogEnd.ToString());
		}

		/// <summary>	Event queue for all listeners interested in ValueChanged events. </summary>
		[NonSerialized]
		public EventHandler ValueChanged;

		/// <summary>	The fog's color </summary>
		Color m_cFogColor = Color.Gray;
		/// <summary>	The distance to the Fog's far clip </summary>
		float m_fFarClip = 200F;
		/// <summary>	Start of the fog. </summary>
		float m_fFogStart = 100f;
		/// <summary>	End of the fog. </summary>
		float m_fFogEnd = 150F;

		/// <summary>	The fog's color. </summary>
		/// <value>	The color of the fog. </value>
		[Editor(typeof(Sano.PersonalProjects.ColorPicker.Controls.ColorPanelUITypeEditor), typeof(UITypeEditor)),
		OEILocalization.OEIDescription(typeof(DaltaVexResourceDummy), "Description_Effects_Utils_FogPair_FogColor"),
		OEILocalization.OEICategory(typeof(DaltaVexResourceDummy), "Fog")]
		public Color FogColor
		{
			get { return m_cFogColor; }
			set
			{
				// The setters do not compare with the old value, so assigning the same value still
				// raises ValueChanged.
				m_cFogColor = value;
				if (ValueChanged != null)
					ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>	The distance to the fog's far clip. </summary>
		/// <value>	The far clip. </value>
		[OEILocalization.OEICategory(typeof(DaltaVexResourceDummy), "Fog"),
		OEILocalization.OEIDescription(typeof(DaltaVexResourceDummy), "Description_Effects_Utils_FogPair_FogClip")]
		public float FarClip
		{
			get { return m_fFarClip; }
			set { 
				m_fFarClip = value;
				if (ValueChanged != null)
					ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>	Beginning of the fog.  Particles emitted at this distance
		/// should have their alpha pulled 100% from their evaluation. </summary>
		/// <value>	The fog's starting position. </value>
		[OEILocalization.OEICategory(typeof(DaltaVexResourceDummy), "Fog"),
		OEILocalization.OEIDescription(typeof(DaltaVexResourceDummy), "Description_Effects_Utils_FogPair_FogStart")]
		public float FogStart
		{
			get { return m_fFogStart; }
			set
			{
				m_fFogStart = value;
				if (ValueChanged != null)
					ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>	End of the fog.  Particles emitted at this distance plus
		/// their lifetime should have 0% of their alpha. </summary>
		/// <value>	The fog end. </value>
		[OEILocalization.OEICategory(typeof(DaltaVexResourceDummy), "Fog"),
		OEILocalization.OEIDescription(typeof(DaltaVexResourceDummy), "Description_Effects_Utils_FogPair_FogEnd")]
		public float FogEnd
		{
			get { return m_fFogEnd; }
			set { 
				m_fFogEnd = value;
				if (ValueChanged != null)
					ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>	Gets or sets the color vector 3. </summary>
		/// <value>	The color vector 3. </value>
		[Browsable(false)]
		public Vector3 ColorVector3
		{
			get
			{
				// Each 0–255 channel is divided by 255 to give 0–1, and alpha is dropped. Example:
				// the default Gray (128,128,128) gives about (0.502, 0.502, 0.502).
				return new Vector3(m_cFogColor.R / 255f, m_cFogColor.G / 255f, m_cFogColor.B / 255f);
			}
			set
			{
				// Assigning through FogColor makes ValueChanged fire; CommonUtils converts the
				// vector back to a color.
				FogColor = CommonUtils.Vector3ToColor(value);
			}
		}
	}
}
