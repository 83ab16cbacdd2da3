/*
 * Holds one editor scene's displayed objects and its selection, and mirrors both into the
 * NetDisplayManager singleton through collection events wired in the constructor. The ground
 * plane, sky and backdrop setters store the value, raise SceneOptionsChanged and push all four
 * display options. Any day-night stage's ValueChanged resends the whole cycle. OnSceneCreated
 * pushes the display options and starts the effects manager's updating, OnSceneFirstWindowOpened
 * pushes the day-night cycle, and OnSceneDestroyed ends the updating. Ambient sound and music
 * values are only stored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;

using DaltaVex.Utils;
using DaltaVex.Effects;
using ManagedElectron.GraphicsOptions;

namespace DaltaVex.NetDisplay
{
	public class NetDisplayScene : INetDisplayScene
	{
		/// <summary>
		/// Raised by the four display-option setters before the renderer is updated. Because it is
		/// a public delegate field rather than an event, any holder can also invoke or replace it.
		/// </summary>
		public EventHandler SceneOptionsChanged;

		private int m_nSceneGUID;
		private object m_cTag;
		private NetDisplayObjectCollection m_cObjects = new NetDisplayObjectCollection();
		private NetDisplayObjectCollection m_cSelection = new NetDisplayObjectCollection();
		private bool m_bUpdatingSelection;
		private bool m_bShowGroundPlane;
		private bool m_bShowSky = true;
		private Color m_cGroundPlaneColor = Color.FromArgb(25,50,100);
		private Color m_cBackdropColor = Color.Black;
		private SEFManager m_FXManager = new SEFManager();
		/// <summary>
		/// Holds one stage per DayNightStageType value. The constructor fills index i with the i-th
		/// value from Enum.GetValues, which lists the values in ascending numeric order.
		/// </summary>
		private DayNightStage[] m_DayNight = new DayNightStage[System.Enum.GetValues(typeof(DayNightStageType)).Length];

		//Environmental Audio
		private string m_strDaytimeSound;
		private int m_nDaytimeSoundVolume;
		private string m_strNightSound;
		private int m_nNightSoundVolume;
		private int m_nEnvironmentalAudio;

		//Music
		private string m_strMusicBattle;
		private string m_strMusicDay;
		private string m_strMusicNight;
		private int m_nMusicDelay = 500;

		public NetDisplayScene()
		{
			// The effects manager gets its back-reference to this scene before anything else is
			// set up.
			m_FXManager.Scene = this;

			m_cObjects.Inserted += new TORMERENCollectionWithEvents.ChangeHandler(ProcessObjectInserted);
			m_cObjects.Removed += new TORMERENCollectionWithEvents.ChangeHandler(ProcessObjectRemoved);
			m_cObjects.Clearing += new TORMERENCollectionWithEvents.ClearHandler(ProcessObjectsClearing);
			m_cSelection.Inserted += new TORMERENCollectionWithEvents.ChangeHandler(ProcessSelectionInserted);
			m_cSelection.Removed += new TORMERENCollectionWithEvents.ChangeHandler(ProcessSelectionRemoved);
			m_cSelection.Cleared += new TORMERENCollectionWithEvents.ClearHandler(ProcessSelectionCleared);

			//Create day night cycle structures
			Array daynightArray = System.Enum.GetValues(typeof(DayNightStageType));
			for (int i=0; i<m_DayNight.Length; i++)
			{
				m_DayNight[i] = new DayNightStage();
				m_DayNight[i].Init((DayNightStageType)daynightArray.GetValue(i));
			}
			// From here on, any change to a stage resends the whole cycle through
			// OnDayNightStageValueChanged.
			AddDayNightStageEventHandlers();
		}

		public void AddDayNightStageEventHandlers()
		{
			if (m_DayNight == null)
				return;

			for (int i = 0; i < m_DayNight.Length; i++)
			{
				m_DayNight[i].ValueChanged += new EventHandler(OnDayNightStageValueChanged);
			}
		}
		public void RemoveDayNightStageEventHandlers()
		{
			for (int i = 0; i < m_DayNight.Length; i++)
			{
				// Removing a newly created delegate works because delegates compare equal when
				// they share the same target and method.
				m_DayNight[i].ValueChanged -= new EventHandler(OnDayNightStageValueChanged);
			}
		}

		public void SetDayNightStagesToInterior()
		{
			for (int i = 0; i < m_DayNight.Length; i++)
			{
				// This method does not subscribe the replacement stages. Their later changes reach
				// the renderer only after AddDayNightStageEventHandlers or an explicit
				// RefreshDayNightCycleToRenderer call.
				m_DayNight[i] = new DayNightStage();
				m_DayNight[i].SetToDefaultInteriorValues();
			}
		}

		private void ProcessObjectInserted(TORMERENCollectionWithEvents sender, int index, object value)
		{
			// The Scene back-reference is set before the manager is given the object.
			NetDisplayObject ndObject = value as NetDisplayObject;
			ndObject.Scene = this;
			NetDisplayManager.Instance.AddObject(this, ndObject);
		}
		private void ProcessObjectRemoved(TORMERENCollectionWithEvents sender, int index, object value)
		{
			NetDisplayObject ndObject = value as NetDisplayObject;
			// Deselecting first fires ProcessSelectionRemoved, so the manager's selection no
			// longer holds the object when it is removed from the display.
			if (m_cSelection.Contains(ndObject))
				m_cSelection.Remove(ndObject);
			NetDisplayManager.Instance.RemoveObject(ndObject);
			ndObject.Scene = null;
		}
		private void ProcessObjectsClearing(TORMERENCollectionWithEvents sender)
		{
			// This runs before the collection empties, while the objects are still listed. The
			// selection is cleared first, the list is copied under the collection's lock, and the
			// manager calls run outside the lock.
			m_cSelection.Clear();
			ArrayList rObjectCopy = new ArrayList();
			lock (Objects.SyncRoot)
			{
				foreach (NetDisplayObject ndObject in Objects)
				{
					rObjectCopy.Add(ndObject);
				}
			}
			foreach (NetDisplayObject ndObject in rObjectCopy)
			{
				NetDisplayManager.Instance.RemoveObject(ndObject);
			}
		}

		private void ProcessSelectionInserted(TORMERENCollectionWithEvents sender, int index, object value)
		{
			// Skipped while SetSelection is rebuilding the selection, because SetSelection sends
			// its own single Select.
			if (!m_bUpdatingSelection)
				NetDisplayManager.Instance.Select(this, m_cSelection);
		}
		private void ProcessSelectionRemoved(TORMERENCollectionWithEvents sender, int index, object value)
		{
			if (!m_bUpdatingSelection)
				NetDisplayManager.Instance.Select(this, m_cSelection);
		}
		private void ProcessSelectionCleared(TORMERENCollectionWithEvents sender)
		{
			if (!m_bUpdatingSelection)
				NetDisplayManager.Instance.Select(this, m_cSelection);
		}

		private void OnDayNightStageValueChanged(object sender, EventArgs args)
		{
			RefreshDayNightCycleToRenderer();
		}

		public void SetSelection(object[] oSelection)
		{
			// The flag makes the per-item selection events do nothing. Example: selecting three
			// matching tags would otherwise send four Select calls (one clear, three inserts), but
			// with the flag the manager gets one. Tags with no matching object are skipped.
			m_bUpdatingSelection = true;

			m_cSelection.Clear();
			foreach (object objToSelectTag in oSelection)
			{
				NetDisplayObject ndObject = m_cObjects.GetObjectByTag(objToSelectTag);
				if (ndObject != null)
					m_cSelection.Add(ndObject);
			}
			NetDisplayManager.Instance.Select(this, m_cSelection);

			m_bUpdatingSelection = false;
		}

		private void UpdateGraphicsSceneOptions()
		{
			// Each call resends all four options, whichever one changed.
			NetDisplayManager.Instance.SceneOptions(this, NWN2_SceneOptionsSelector.NSOS_GroundPlaneEnable, new object[]{ShowGroundPlane});
			NetDisplayManager.Instance.SceneOptions(this, NWN2_SceneOptionsSelector.NSOS_GroundPlaneColor, new object[]{GroundPlaneColor});
			NetDisplayManager.Instance.SceneOptions(this, NWN2_SceneOptionsSelector.NSOS_SkyEnable, new object[]{ShowSky});
			NetDisplayManager.Instance.SceneOptions(this, NWN2_SceneOptionsSelector.NSOS_BackdropColor, new object[]{BackdropColor});
		}

		public void RefreshDayNightCycleToRenderer()
		{
			for (int i = 0; i < m_DayNight.Length; i++)
			{
				//no special stage exists for default day time so we replace it with 
				//current, get retrieve the current values for day night cycle selection
				//and then restore it back out
				if (i == (int)NetDisplayManager.DefaultDayNightStage) 
				{
					// The stage type is swapped only for the duration of the call, so the stored
					// stage keeps its own type.
					DayNightStageType type = m_DayNight[i].Stage;
					m_DayNight[i].Stage = DayNightStageType.Default;
					NetDisplayManager.Instance.DayNightStageParameters(this, m_DayNight[i]);
					m_DayNight[i].Stage = type;
				}
				else if (i != (int)DayNightStageType.Invalid)
				{
					NetDisplayManager.Instance.DayNightStageParameters(this, m_DayNight[i]);
				}
			}
		}

		#region INetDisplayScene Members
		[Browsable(false)]
		public DaltaVex.Effects.SEFManager SpecialEffectsManager
		{
			get
			{
				return m_FXManager;
			}
		}

		public NetDisplayObjectCollection Objects
		{
			get
			{
				return m_cObjects;
			}
			set
			{
				m_cObjects = value;
			}
		}
		public NetDisplayObjectCollection Selection
		{
			get
			{
				return m_cSelection;
			}
			set
			{
				m_cSelection = value;
			}
		}
		public int ID
		{
			get
			{
				return m_nSceneGUID;
			}
			set
			{
				m_nSceneGUID = value;
			}
		}
		public object Tag
		{
			get
			{
				return m_cTag;
			}
			set
			{
				m_cTag = value;
			}
		}
		public void OnSceneCreated()
		{
			UpdateGraphicsSceneOptions();
			SpecialEffectsManager.BeginUpdating();
		}
		public void OnSceneFirstWindowOpened()
		{
			RefreshDayNightCycleToRenderer();
		}
		public void OnSceneDestroyed()
		{
			SpecialEffectsManager.EndUpdating();
		}

		[Browsable(false)]
		public bool ShowGroundPlane
		{
			get
			{
				return m_bShowGroundPlane;
			}
			set
			{
				// The field is set before the event is raised, so handlers that read
				// ShowGroundPlane see the new value; the other three setters follow the same
				// order.
				m_bShowGroundPlane = value;
				if (this.SceneOptionsChanged != null)
					SceneOptionsChanged(this,EventArgs.Empty);
				UpdateGraphicsSceneOptions();
			}
		}
		[Browsable(false)]
		public Color GroundPlaneColor
		{
			get
			{
				return m_cGroundPlaneColor;
			}
			set
			{
				m_cGroundPlaneColor = value;
				if (this.SceneOptionsChanged != null)
					SceneOptionsChanged(this,EventArgs.Empty);
				UpdateGraphicsSceneOptions();
			}
		}
		[Browsable(false)]
		public Color BackdropColor
		{
			get
			{
				return m_cBackdropColor;
			}
			set
			{
				m_cBackdropColor = value;
				if (this.SceneOptionsChanged != null)
					SceneOptionsChanged(this,EventArgs.Empty);
				UpdateGraphicsSceneOptions();
			}
		}
		[Browsable(false)]
		public bool ShowSky
		{
			get
			{
				return m_bShowSky;
			}
			set
			{
				m_bShowSky = value;
				if (this.SceneOptionsChanged != null)
					SceneOptionsChanged(this,EventArgs.Empty);
				UpdateGraphicsSceneOptions();
			}
		}
		public DayNightStage[] DayNightCycleStages
		{
			get
			{
				return m_DayNight;
			}
			set
			{
				// Unsubscribing before the swap stops the old stages from triggering refreshes.
				// The new array is then subscribed element by element and pushed to the renderer
				// once.
				RemoveDayNightStageEventHandlers();
				m_DayNight = value;
				AddDayNightStageEventHandlers();
				RefreshDayNightCycleToRenderer();
			}
		}


		/// <summary>
		/// Browsable(false) hides these sound and music values, like the display options above,
		/// from property grids.
		/// </summary>
		[Browsable(false)]
		public string AmbientSoundDaytime
		{
			get
			{
				return m_strDaytimeSound;
			}
			set
			{
				m_strDaytimeSound = value;
			}
		}
		[Browsable(false)]
		public int AmbientSoundDaytimeVolume
		{
			get
			{
				return m_nDaytimeSoundVolume;
			}
			set
			{
				m_nDaytimeSoundVolume = value;
			}
		}
		[Browsable(false)]
		public string AmbientSoundNight
		{
			get
			{
				return m_strNightSound;
			}
			set
			{
				m_strNightSound = value;
			}
		}
		[Browsable(false)]
		public int AmbientSoundNightVolume
		{
			get
			{
				return m_nNightSoundVolume;
			}
			set
			{
				m_nNightSoundVolume = value;
			}
		}
		[Browsable(false)]
		public int EnvironmentalAudio
		{
			get
			{
				return m_nEnvironmentalAudio;
			}
			set
			{
				m_nEnvironmentalAudio = value;
			}
		}

		[Browsable(false)]
		public string MusicBattle
		{
			get
			{
				return m_strMusicBattle;
			}
			set
			{
				m_strMusicBattle = value;
			}
		}
		[Browsable(false)]
		public string MusicDay
		{
			get
			{
				return m_strMusicDay;
			}
			set
			{
				m_strMusicDay = value;
			}
		}
		[Browsable(false)]
		public string MusicNight
		{
			get
			{
				return m_strMusicNight;
			}
			set
			{
				m_strMusicNight = value;
			}
		}
		[Browsable(false)]
		public int MusicDelay
		{
			get
			{
				return m_nMusicDelay;
			}
			set
			{
				m_nMusicDelay = value;
			}
		}
		#endregion
	}
}
