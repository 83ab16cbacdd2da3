/*
 * Event arguments pairing a move's old and new positions with a snap flag; the only constructor
 * sets all three public fields, so their initial values never survive construction.
 */
using System;

using Microsoft.DirectX;

namespace DaltaVex.TORMERENMath
{
        public class PositionChangedEventArgs : EventArgs
        {
                public Vector3 OldPosition = Vector3.Empty;
                public Vector3 NewPosition = Vector3.Empty;
                /// <summary>
                /// Should the manipulators be snapped to the walkmesh after this change?
                /// </summary>
                public bool SnapToWalkmesh = true;

                /// <summary>
                /// Handlers can still reassign these fields afterwards, since they are public and
                /// not readonly.
                /// </summary>
                public PositionChangedEventArgs(Vector3 cOld, Vector3 cNew, bool bSnapToWalkmesh)
                {
                        OldPosition = cOld;
                        NewPosition = cNew;
                        SnapToWalkmesh = bSnapToWalkmesh;
                }
        }
}
