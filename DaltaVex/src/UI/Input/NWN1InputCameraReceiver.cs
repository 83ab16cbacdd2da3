/*
 * Turns mouse drags and wheel turns on a 3D panel into an orbit camera described by a focus point,
 * a yaw angle (FocusTheta), a pitch angle (FocusPhi) and a distance, all held in one state object.
 * The drag and wheel handlers change these values and then call UpdateCamera. UpdateCamera derives
 * a world position and an orientation quaternion from the state and writes both onto the attached
 * ElectronPanel. Attach must come before any input or property setter that refreshes the camera,
 * because UpdateCamera reads the stored panel. The whole state can be swapped out and back in
 * through CameraState.
 */
using System;
using System.Windows.Forms;

using Microsoft.DirectX;

using DaltaVex.TORMERENMath;

namespace DaltaVex.UI.Input
{
    /// <summary>
    /// This is a camera input receiver that should closely mimic the input system in Neverwinter Nights 1.
    /// Requires the ElectronPanel to be set stencil buffering.
    /// </summary>
    public class NWN1InputCameraReceiver : IElectronPanelCameraInputReceiver
    {
        #region IElectronPanelInputReceiver <--> IElectronPanelCameraInputReceiver State

        private object m_Tag;
        private ElectronPanel m_ElectronPanel;
        /// <summary>
        /// Set only when a drag actually moved or turned the camera. OnMouseUp uses it to mark that
        /// release as handled. Every drag and every mouse-up clears it first.
        /// </summary>
        private bool m_bWasUsed = false;
        /// <summary>
        /// Holds the focus point, both angles, distance and limits. The CameraState setter replaces
        /// it as a whole.
        /// </summary>
        private NWN1InputCameraReceiverState m_CameraState = new NWN1InputCameraReceiverState();

        #endregion

        public NWN1InputCameraReceiver()
        {
        }

        public void Attach(ElectronPanel cPanel)
        {
            this.m_ElectronPanel = cPanel;
            // Pushes the stored state onto the new panel at once, so the view matches the stored
            // angles before any input arrives.
            UpdateCamera();
        }

        public void Detach()
        {
            // UpdateCamera needs a panel, so setters and input handlers must not run again until
            // Attach is called.
            m_ElectronPanel = null;
        }

        #region IElectronPanelCameraInputReceiver Members

        public void OnMouseUp(object oSender, EPMouseEventArgs eArgs)
        {
            // Only a release that ends a camera-changing drag is consumed. The flag is cleared
            // either way, so the next click starts fresh.
            if (m_bWasUsed)
            {
                eArgs.Handled = true;
            }
            m_bWasUsed = false;
        }

        public void OnMouseDown(object oSender, EPMouseEventArgs eArgs)
        {
        }

        /// <summary>
        /// Middle button, or Ctrl+right, orbits the camera. Ctrl+left pans the focus, and
        /// Ctrl+Shift+left moves it along Z. bCancel is set whenever either change happened.
        /// </summary>
        public void OnMouseDrag(MousePanel cPanel, ref bool bCancel)
        {
            ElectronPanel cParent = cPanel.Parent as ElectronPanel;
            if (cParent == null)
            {
                return;
            }

            if (m_ElectronPanel.NDWindow == null)
            {
                return;
            }

            m_bWasUsed = false;

            // +++++ rotate camera
            bool bCameraChanged = false;
            if (cPanel.MiddleButton || (cPanel.RightButton && cPanel.ControlKey))
            {
                // Each pixel of drag is 0.01 radians. For example, XDelta 50 turns the yaw by 0.5
                // rad.
                float fTurnAmt = (float)cPanel.XDelta * 0.01f;
                float fPitchAmt = (float)cPanel.YDelta * 0.01f;
                                                               
                m_CameraState.FocusTheta += (float)fTurnAmt;
                m_CameraState.FocusPhi += (float)fPitchAmt;

                // Wraps the yaw back into [-π, π], so 3.3 becomes 3.3 − 6.283 ≈ −2.98. The loops
                // cope with changes of more than one turn.
                while (m_CameraState.FocusTheta < -Math.PI)
                {
                    m_CameraState.FocusTheta += 2.0f * (float)Math.PI;
                }
                while (m_CameraState.FocusTheta > Math.PI)
                {
                    m_CameraState.FocusTheta -= 2.0f * (float)Math.PI;
                }

                // Pitch is clamped rather than wrapped. Max is applied last, so PitchMin wins if
                // the limits cross.
                m_CameraState.FocusPhi = (float)Math.Min(m_CameraState.PitchMax, m_CameraState.FocusPhi);
                m_CameraState.FocusPhi = (float)Math.Max(m_CameraState.PitchMin, m_CameraState.FocusPhi);

                bCameraChanged = true;
            }

            // +++++ move camera focus
            bool bFocusMoved = false;
            
            Vector3 vMove = new Vector3();
            if (cPanel.LeftButton && cPanel.ControlKey)
            {
                if (!cPanel.ShiftKey)
                {
                    // Pans 0.05 world units per pixel. The Y delta is negated, so dragging down
                    // moves along negative local Y.
                    vMove.X = (float)cPanel.XDelta * 0.05f;
                    vMove.Y = -(float)cPanel.YDelta * 0.05f;
                }
                else
                {
                    // With Shift, only vertical drag is used, and it goes into Z. The yaw rotation
                    // below leaves Z unchanged because it turns about Z.
                    vMove.Z = (float)cPanel.YDelta * 0.05f;
                }
                bFocusMoved = true;
            }

            if (bFocusMoved)
            {
                // Rotates the pan vector about Z by yaw plus 90°, so a screen-relative drag
                // follows the current view heading rather than the fixed world axes.
                vMove = RHMatrix.RotationZ(m_CameraState.FocusTheta + (float)(Math.PI / 2.0)).TransformCoordinate(vMove);

                m_CameraState.FocusPoint = Vector3.Add(m_CameraState.FocusPoint, vMove);

                UpdateCamera();

                bCancel = true;
                m_bWasUsed = true;
            }

            // Both flags can be true in one drag, for example middle button plus Ctrl+left. Each
            // branch refreshes the camera.
            if (bCameraChanged)
            {
                UpdateCamera();
                bCancel = true;
                m_bWasUsed = true;
            }

		}

		public void OnMouseWheel(object oSender, EPMouseEventArgs eArgs)
		{
            MousePanel cPanel = oSender as MousePanel;
            if (cPanel == null)
            {
                return;
            }

            ElectronPanel cParent = cPanel.Parent as ElectronPanel;
            if (cParent == null)
            {
                return;
            }

            // A zero delta does nothing and leaves eArgs unhandled.
            if (cPanel.WheelDelta != 0)
            {
                float fDolly;

				/*We arrived at this solution by accident, not through math.  Basically, we've got a log curve that passes
				 * through the current framerate.  Combining this with y=x (to adjust for change in distance) yields our
				 * exponential equation y=x*(log_e(x/C) + e + 0.1)
				 * The constant C determines the curvature of the line. */

				fDolly = (cPanel.WheelDelta * 3.0f) / 333.0f;
				// The step grows with distance. One 120-unit notch gives 120·3/333 ≈ 1.081. At
				// Distance 25 this is multiplied by ln(1)+e+0.1 ≈ 2.818, giving about 3.05. At
				// Distance 250 the factor is ≈ 5.12, giving about 5.54.
				fDolly *= (float)(Math.Log(Distance / 25.0f) + Math.E + 0.1f);

                // Keeps a step of at least 0.05 in the wheel's direction even when the log factor
                // drops to zero or below. For example, at Distance 1 a positive notch computes ≈
                // −0.43, which becomes 0.05.
                if (cPanel.WheelDelta > 0)
                {
                    fDolly = Math.Max(fDolly, 0.05f);
                }
                else
                {
                    fDolly = Math.Min(fDolly, -0.05f);
                }

                // A positive wheel shrinks Distance, which zooms in. The Distance setter already
                // calls UpdateCamera.
                Distance -= (m_CameraState.MouseWheelSpeed * fDolly);

                UpdateCamera();

                eArgs.Handled = true;
            }
        }

        public void OnMouseMove(object oSender, EPMouseEventArgs eArgs)
        {
        }

        public void OnKeyUp(object oSender, EPKeyEventArgs eArgs)
        {
        }

        public void OnKeyDown(object oSender, EPKeyEventArgs eArgs)
        {
        }

        public void OnKeyPress(object oSender, EPKeyPressEventArgs eArgs)
        {
        }

        public void OnMouseButtonHeld(object oSender, ref bool bCancel)
        {
        }

        public void OnLostFocus(object oSender, EventArgs eArgs)
        {
        }

        /// <summary>
        /// Always returns true. The FocusPoint setter moves the camera immediately.
        /// </summary>
        public bool FocusOn(Vector3 cPosition)
        {
            this.FocusPoint = cPosition;

            return true;
        }

        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Returns true for every key without inspecting it.
        /// </summary>
        public bool ProcessDialogKey(Keys keyData)
        {
            return true;
        }

        public object CameraState
        {
            get
            {
                return m_CameraState;
            }
            set
            {
                // Any value that is not an NWN1InputCameraReceiverState becomes null through the
                // as cast.
                m_CameraState = value as NWN1InputCameraReceiverState;
                UpdateCamera();
            }
        }

        #endregion

		/// <summary>
		/// Places the camera on a sphere around the focus. It starts at +X, yaws about Z by theta,
		/// pitches by phi about the yawed Y axis, scales by Distance and offsets by the focus
		/// point. With theta 0, phi 0, Distance 10 and focus at the origin, the camera sits at
		/// (10,0,0) looking along −X.
		/// </summary>
		private void GetCameraOrientationInfo( ref Vector3 vPosition, ref RHQuaternion qRotation )
		{
            Vector3 fOrbitAxis = new Vector3( 0.0f, 1.0f, 0.0f );

            fOrbitAxis = RHMatrix.RotationZ( m_CameraState.FocusTheta ).TransformCoordinate( fOrbitAxis );

			// The up vector starts as +Z and gets the same yaw and pitch as the position, so it
			// stays perpendicular to the view direction.
			Vector3 vUpVector = new Vector3( 0.0f, 0.0f, 1.0f );
			RHMatrix matRotationXY = RHMatrix.RotationZ( m_CameraState.FocusTheta );
			vUpVector = matRotationXY.TransformCoordinate( vUpVector );
					
			RHMatrix matRotationXZ = RHMatrix.RotationAxis( fOrbitAxis, m_CameraState.FocusPhi );
			vUpVector = matRotationXZ.TransformCoordinate( vUpVector );
			
			vPosition = new Vector3( 1.0f, 0.0f, 0.0f );
			vPosition = RHMatrix.RotationZ( m_CameraState.FocusTheta ).TransformCoordinate( vPosition );
			vPosition = RHMatrix.RotationAxis( fOrbitAxis, m_CameraState.FocusPhi ).TransformCoordinate( vPosition );
			vPosition.Scale( Distance );
			vPosition = vPosition + m_CameraState.FocusPoint;

			// Vector3 is a struct, so this copy is changed in place into the direction from the
			// camera to the focus.
			Vector3 vLookAt = m_CameraState.FocusPoint;
			vLookAt.Subtract(vPosition);
			vLookAt = MathUtils.NormalizeVector3( vLookAt );

			// Looks from the origin, so the matrix is a pure rotation. Position travels separately
			// through vPosition.
			RHMatrix cCamTransform = RHMatrix.LookAtRH(Vector3.Empty, vLookAt, vUpVector);

			qRotation = RHQuaternion.RotationMatrix(cCamTransform);
        }

		#region Exported Properties

        /// <summary>
        /// Recomputes position and orientation from the state and writes both onto the attached
        /// panel.
        /// </summary>
        public void UpdateCamera()
		{
			Vector3 vCamPos = Vector3.Empty;
			RHQuaternion qOrientation = RHQuaternion.Identity;

			GetCameraOrientationInfo( ref vCamPos, ref qOrientation );

			m_ElectronPanel.CameraPosition = vCamPos;
			m_ElectronPanel.CameraOrientation = qOrientation;
		}

		public Vector3 FocusPoint
		{
			get { return m_CameraState.FocusPoint; }
			set
			{
				m_CameraState.FocusPoint = value;
				UpdateCamera();
			}
		}

		/// <summary>
		/// Unlike the drag path, this setter neither wraps nor clamps the angle.
		/// </summary>
		public float CameraAngleXY
		{
			get { return m_CameraState.FocusTheta; }
			set
			{
				m_CameraState.FocusTheta = value;
                UpdateCamera();
			}
		}

		public float CameraAngleYZ
		{
			get { return m_CameraState.FocusPhi; }
			set
			{
				m_CameraState.FocusPhi = value;
				UpdateCamera();
			}
		}

		public float Distance
		{
			get { return m_CameraState.Distance; }
			set
			{
				m_CameraState.Distance = value;
				UpdateCamera();
			}
		}

        /// <summary>
        /// The limit setters do not refresh the camera or reclamp the current pitch. The new limits
        /// apply at the next orbit drag.
        /// </summary>
        public float PitchMin
        {
            get { return m_CameraState.PitchMin; }
            set { m_CameraState.PitchMin = value; }
        }

        public float PitchMax
        {
            get { return m_CameraState.PitchMax; }
            set { m_CameraState.PitchMax = value; }
        }

        public float DistanceMin
        {
            get { return m_CameraState.DistanceMin; }
            set { m_CameraState.DistanceMin = value; }
        }

        public float MouseWheelSpeed
        {
            get { return m_CameraState.MouseWheelSpeed; }
            set { m_CameraState.MouseWheelSpeed = value; }
        }

		#endregion
	}
}
