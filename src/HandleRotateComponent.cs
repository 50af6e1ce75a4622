/*
 * Turns a mouse drag into rotation of RotateObject around Center, on the screen plane. Start
 * projects Center to screen space. Mouse-down handles first-input game start, double clicks and
 * drag start. Update feeds the mouse position while a drag is active, and mouse-up ends the drag
 * and raises DockHandler. Subclasses supply the rotated transform and fill in the virtual hooks.
 */
using UnityEngine;
namespace GalriVo.Inverse
{
	public abstract class HandleRotateComponent : BaseSoRObject
	{
		public Vector3 Center = Vector3.zero;
		/// <summary>
		/// This is static, so one value scales drag rotation for every instance.
		/// </summary>
		public static float Speed = 1.0f;

		private static readonly int m_NumberOfSlots = 10;
		/// <summary>
		/// Ten slots give 36 degrees per slot, and the threshold is half a slot, 18 degrees.
		/// </summary>
		protected static readonly float m_AnchorBasedDegree = 360.0f / m_NumberOfSlots;
		protected static readonly float m_RotateAngleThreshold = m_AnchorBasedDegree * 0.5f;

		public int NumberOfSlots
		{
			get { return m_NumberOfSlots; }
		}

		public delegate void OnFirstInputDelegate();
		public static event OnFirstInputDelegate OnFirstInputHandler;
		public event System.Action< HandleRotateComponent > DockHandler;

		protected Vector3 m_ScreenCenterPosition;
		protected Vector3 m_LastMousePosition;
		protected bool m_IsDrag;
		protected float m_AutoDockTransitionTime = 0.1f;
		protected bool m_IsEnableRotate = true;
		protected int m_LastHapticSlotIndex = -1;
		private float m_LastClickedTime;
		/// <summary>
		/// Sums the absolute degrees turned in the current drag. TouchDown resets it, and so does
		/// TouchUp after DockHandler has run.
		/// </summary>
		protected float m_RotateAngleAmount;

		public abstract Transform RotateObject();

		protected void Start()
		{
			OnStart();
			// Center is projected once, and z is zeroed so it matches Input.mousePosition in
			// RotateDegree. This needs a main camera.
			m_ScreenCenterPosition = Camera.main.WorldToScreenPoint( Center );
			m_ScreenCenterPosition.z = 0.0f;
		}

		void Update()
		{
			// Pausing or disabling rotation drops the drag, so it does not resume afterwards.
			if( GamePlaySettings.Instance.IsGamePaused || !IsRotateEnabled() )
			{
				m_IsDrag = false;
				return;
			}
			TouchMove( Input.mousePosition );
			OnUpdate();
		}

		protected virtual bool IsRotateEnabled()
		{
			return true;
		}

		protected void OnMouseDown()
		{
			if( GamePlaySettings.Instance.IsGamePaused || !IsRotateEnabled() )
			{
				return;
			}

			// The first press of a wave that is waiting for input starts it, resuming gem
			// cooldowns and hero ATB.
			if( GamePlaySettings.Instance.IsSetupWave && GamePlaySettings.Instance.IsWaitPlayerFirstInput )
			{
				GamePlaySettings.Instance.IsWaitPlayerFirstInput = false;
				GamePlaySettings.Instance.IsSetupWave = false;
				GamePlaySettings.Instance.ResumeGemCD();
				GamePlaySettings.Instance.ResumeHeroATB();
			}

			if( !GamePlaySettings.Instance.IsGameStarted )
			{
				GamePlaySettings.Instance.IsGameStarted = true;

				if( OnFirstInputHandler != null )
				{
					OnFirstInputHandler();
				}
			}

			if( OnCheckMouseDownCondition( Input.mousePosition ) )
			{
				// A press within DoubleClickedTime of the previous one becomes a double click and
				// starts no drag. The time is stored in both cases.
				if( Time.time - m_LastClickedTime < GamePlaySettings.DoubleClickedTime )
				{
					DoubleClick( Input.mousePosition );
				}
				else
				{
					TouchDown( Input.mousePosition );
				}
				m_LastClickedTime = Time.time;
			}
		}

		protected void OnMouseUp()
		{
			if( GamePlaySettings.Instance.IsGamePaused || !IsRotateEnabled() )
			{
				m_IsDrag = false;
				return;
			}

			TouchUp();
		}

		protected virtual void OnStart()
		{

		}

		protected virtual bool OnCheckMouseDownCondition( Vector3 pos )
		{
			return true;
		}

		protected virtual void OnTouchMove( Vector3 touchPosition )
		{
			float angle = RotateDegree( touchPosition );
			m_RotateAngleAmount += Mathf.Abs( angle ); 
			RotateAround( angle );
		}

		protected virtual void OnDoubleClick( Vector3 touchPosition )
		{

		}

		public void TouchDown( Vector3 touchPosition )
		{
			m_LastMousePosition = touchPosition;
			m_RotateAngleAmount = 0.0f;
			m_IsDrag = true;
			OnBeganTouch();
		}

		public void TouchMove( Vector3 touchPosition )
		{
			if( m_IsDrag )
			{
				OnTouchMove( touchPosition );
				// This is stored after OnTouchMove, so overrides measure from the previous
				// position.
				m_LastMousePosition = touchPosition;	
			}
		}

		public void TouchUp()
		{
			m_IsDrag = false;
			OnEndTouch();
			// Handlers run before the total is cleared, so they can read this drag's rotation.
			if( DockHandler != null )
			{
				DockHandler( this );
			}
			m_RotateAngleAmount = 0.0f;
		}

		public void DoubleClick( Vector3 touchPosition )
		{
			OnDoubleClick( touchPosition );
		}

		protected virtual void OnBeganTouch()
		{

		}

		protected virtual void OnEndTouch()
		{

		}

		protected virtual void OnUpdate()
		{

		}

		protected virtual void DoRotateAround( float angle )
		{
			RotateObject().RotateAround( Center, Vector3.forward, angle );
		}

		protected float RotateDegree( Vector3 touchPosition )
		{
			Vector3 vFrom = ( m_LastMousePosition - m_ScreenCenterPosition ).normalized;
			Vector3 vTo = ( touchPosition - m_ScreenCenterPosition ).normalized;
			// Math.Acos gives the unsigned angle. Rounding can push the dot product past ±1, and
			// then Acos returns NaN.
			float angle = (float)System.Math.Acos( Vector3.Dot( vFrom, vTo ) ) * 180.0f / Mathf.PI;
			// NaN results and moves of 0.1 degrees or less count as no rotation.
			if( float.IsNaN( angle ) || angle <= 0.1f )
			{
				angle = 0.0f;
			}
			else
			{
				// The z of the 2D cross product gives the sign. From (1,0) to (0,1), a dot of 0
				// gives 90 and a cross of 1 keeps it positive; the reverse turn becomes -90.
				float value = vFrom.x * vTo.y - vFrom.y * vTo.x;
				if( value < 0.0f )
				{
					angle = -angle;
				}
			}

			return angle * Speed;
		}

		public void RotateAround( float angle )
		{
			if( m_IsEnableRotate )
			{
				DoRotateAround( angle );
			}
		}
	}
}
