/*
 * Describes a sphere display object by its radius and color. Each change is pushed to the shared
 * NetDisplayManager while the sphere belongs to a scene; while Scene is null the values are only
 * stored.
 */
using System.Drawing;

namespace DaltaVex.NetDisplay
{
	/// <summary>
	/// NetDisplayObject - Sphere
	/// </summary>
	public class NetDisplaySphere : NetDisplayObject
	{
        private float fRadius;
        private Color cColor;

		/// <summary>
		/// Empty Constructor.
		/// </summary>
		public NetDisplaySphere()
		{
            // Color starts as white, while the radius keeps the float default of 0.
            cColor = Color.White;
        }

		#region NetDisplayObject Methods
        /// <summary>
        /// Get the DisplayType for this object.
        /// </summary>
        /// <returns>The display type.</returns>
        public override NetDisplayType GetDisplayType()
        {
            return NetDisplayType.NETDISPLAY_TYPE_SPHERE;
        }
		#endregion

		#region NetDisplaySphere Members
        /// <summary>
        /// Radius of the sphere.
        /// </summary>
        public float Radius
        {
            get
            {
                return fRadius;
            }

            set
            {
                fRadius = value;

                // No equality check guards this call, so assigning the current value still sends
                // SphereParameters again; the color setter below works the same way.
                if (this.Scene != null) // If this object is attached to a scene
                {
                    NetDisplayManager.Instance.SphereParameters(this.Scene, this);
                }
            }
        }

        /// <summary>
        /// Color of the sphere.
        /// </summary>
        public Color color
        {
            get
            {
                return cColor;
            }

            set
            {
                cColor = value;

                if (this.Scene != null) // If this object is attached to a scene
                {
                    NetDisplayManager.Instance.SphereParameters(this.Scene, this);
                }
            }
        }
		#endregion
	}
}
