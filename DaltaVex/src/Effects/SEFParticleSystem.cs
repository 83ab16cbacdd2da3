/*
 * Shows a particle-system special effect in a display scene and keeps it placed relative to its
 * parent. Activate clears any earlier instance and reads the particle definition from the effect's
 * resource stream into a new display object. It registers that object with the scene, the display
 * manager and the event's own display list, then attaches it to the first given object, all inside
 * one display-manager transaction. Position-change events of the event and, once activated, of its
 * parent recompute the world position and move the object. Deactivate undoes the registrations,
 * and only the base event data goes to or from XML.
 */
using System;
using System.Xml;

using Microsoft.DirectX;

using DaltaVex.TORMERENMath;
using DaltaVex.NetDisplay;
using DaltaVex.IO;
using DaltaVex.Utils;

using ManagedElectron;

namespace DaltaVex.Effects
{
  /// <summary>
  /// Special effect event that displays a particle system.
  /// </summary>
  [Serializable]
  public class SEFParticleSystem : SEFEvent
  {
    /// <summary>
    /// Runtime display object for the active effect; it is not serialized, so it exists only after
    /// Activate and is null otherwise.
    /// </summary>
    [NonSerialized] private NetDisplayParticleSystem m_cNetDisplayParticleSystem = null;
	
	  #region Constructors
    public SEFParticleSystem()
      : base()
    {
      PositionChanged += new PositionChangedHandler( cPositionChangedHandler );
    }

    public SEFParticleSystem( System.Runtime.Serialization.SerializationInfo cInfo, System.Runtime.Serialization.StreamingContext cContext )
      : base( cInfo, cContext )
    {
    }
    #endregion

    #region Private Event Handlers
    private void cPositionChangedHandler( object cSender, PositionChangedEventArgs cEventArgs )
    {
      if ( m_cNetDisplayParticleSystem != null && Parent != null )
      {
        // The effect's Position is an offset from the parent: offset (1,0,2) with the parent at
        // (10,0,5) gives (11,0,7).
        Vector3 position = this.Position + Parent.Position;

        m_cNetDisplayParticleSystem.Position = position; 
                
        // Moves the object to that point as an absolute position, passed as a one-object
        // collection.
        NetDisplayManager.Instance.MoveObjects( new NetDisplayObjectCollection( new object[] { m_cNetDisplayParticleSystem } ),
                                                ChangeType.Absolute, false, m_cNetDisplayParticleSystem.Position );      
      }
    }
    #endregion
    
    #region Public Methods
    public override void Activate( NetDisplayScene cScene, NetDisplayObject cFirstObject, NetDisplayObject cSecondObject, NWN2_Attach cFirstAttach, NWN2_Attach cSecondAttach )
    {
      // Clears any system created earlier, so activating again does not leave an extra copy in the
      // scene.
      Deactivate();
      
      // A missing or unresolved definition leaves the effect inactive after that clearing.
      if ( DefinitionFile == null || DefinitionFile is MissingResourceEntry ) return;    

      try
      {
        NetDisplayManager.Instance.BeginTransaction();

        System.IO.Stream cStream = DefinitionFile.GetStream( false );

        m_cNetDisplayParticleSystem = new NetDisplayParticleSystem();
        m_cNetDisplayParticleSystem.ID = NetDisplayManager.Instance.NextObjectID;

        try
        {
          m_cNetDisplayParticleSystem.XmlUnserialize( cStream );
        }
        finally
        {
          // The resource is released once its stream has been read into the display object, or
          // failed to be.
          DefinitionFile.Release();
        }

        lock ( cScene.Objects.SyncRoot )      cScene.Objects.Add( m_cNetDisplayParticleSystem );
        lock ( NetDisplayManager.Instance.Objects.SyncRoot )      NetDisplayManager.Instance.Objects.Add( m_cNetDisplayParticleSystem );

        NetDisplayObject cAttachObject = cFirstObject;
        NWN2_Attach cAttach = cFirstAttach;

        lock ( NetDisplayObjects.SyncRoot ) NetDisplayObjects.Add( m_cNetDisplayParticleSystem );

        // Only the first object and attach point are used; the event's Position becomes the local
        // translation from that point.
        NetDisplayManager.Instance.AttachObject( m_cNetDisplayParticleSystem, cAttachObject, cAttach, RHMatrix.Translation( this.Position ) );

        m_cNetDisplayParticleSystem.RefreshStateToRenderer();

        Parent.PositionChanged += new PositionChangedHandler( cPositionChangedHandler );
	    }
      finally
      {
        // Runs in the finally block so the transaction ends even when loading or attaching throws.
        NetDisplayManager.Instance.EndTransaction();
      }
    }

    public override void Deactivate()
    {
      if ( m_cNetDisplayParticleSystem != null ) 
      {
        // Removal from the scene and manager is skipped when the object has no scene, but the
        // position handler is unhooked and the reference is still dropped.
        if ( m_cNetDisplayParticleSystem.Scene != null )
        {
          lock ( m_cNetDisplayParticleSystem.Scene.Objects.SyncRoot ) m_cNetDisplayParticleSystem.Scene.Objects.Remove( m_cNetDisplayParticleSystem );
          lock ( NetDisplayManager.Instance.Objects.SyncRoot ) NetDisplayManager.Instance.Objects.Remove( m_cNetDisplayParticleSystem );
        }

        if ( Parent != null ) Parent.PositionChanged -= new PositionChangedHandler( cPositionChangedHandler );
        m_cNetDisplayParticleSystem = null;
      }

      // The event's display list is emptied even when no system was active.
      NetDisplayObjects.Clear();
    }

    public override void XmlSerialize( XmlDocument cDocument, XmlNode cParent )
    {
      base.XmlSerialize( cDocument, cParent );
    }

    public override void XmlUnserialize( XmlDocument cDocument, XmlNode cParent )
    {
      base.XmlUnserialize( cDocument, cParent );
    }
    #endregion

    #region Public Properties
    public override NWN2_GameModelEnums.NWN2_SpecialEffectType EffectType
    {
      get { return NWN2_GameModelEnums.NWN2_SpecialEffectType.Nwn2ParticleSpecialEffect; }
    }

    [ResourceEntry("PFX")]
    public override IResourceEntry DefinitionFile
    {
      get { return m_cDefinitionFile; }
      set { m_cDefinitionFile = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public override ushort ResourceType
    {
      // The resource type is looked up from the pfx extension each time the property is read.
      get { return BWResourceTypes.GetResourceType("pfx");  }
    }
    #endregion
  }
}
