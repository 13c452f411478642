/*
 * Tracks touches in a fixed pool of InputWrapper slots and routes each touch to a registered
 * InputCamera. Initialize must run before any camera registers or Update runs, because it creates
 * the slot array, the camera list and the persistent object that carries this component. Each
 * frame, Update binds Unity touches to slots by fingerId and then updates every slot against the
 * depth-sorted camera list. A slot picks its camera when its touch begins, raycasts through that
 * camera for a collider, and sends that collider OnPress and OnClick messages. Swipes are measured
 * from the touch's start position, in inches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Makes every later Initialize call do nothing, even one with a different count.
	/// </summary>
	static protected bool				_initialized = false;
	/// <summary>
	/// Read once when the class initializes; swipe travel is divided by it so that the tolerances
	/// are in inches.
	/// </summary>
	public readonly static float		screenDPI = Screen.dpi;
	
	public static bool					allowInput = false;
	public static bool 					horizontalSwiping = false;
	public static bool 					verticalSwiping = false;
	
	public static InputWrapper[]		inputs;
	
	static protected List<InputCamera>	_cameras;

	public static int inputCount
	{
		get
		{
			return inputs.Length;
		}
		set
		{
			// Slots that still fit are kept, touch state included, and renumbered; extra slots
			// start free, and shrinking drops the trailing slots even if they hold a touch.
			InputWrapper[] newInputs = new InputWrapper[value];
			for(int i = 0; i < newInputs.Length; ++i)
			{
				if(i >= inputs.Length)
					newInputs[i] = new InputWrapper(i);
				else
				{
					newInputs[i] = inputs[i];
					newInputs[i].index = i;
				}
			}
			inputs = newInputs;
		}
	}

	public static void Initialize(int inputCount)
	{
		if(_initialized) return;
		_initialized = true;

		inputs = new InputWrapper[inputCount];
		for(int i = 0; i < inputs.Length; ++i)
		{
			inputs[i] = new InputWrapper(i);
		}

		_cameras = new List<InputCamera>(5); // start with a few blank slots ready to work with

		GameObject go = new GameObject("_inputManager");
		go.AddComponent<InputManager>();
		// Keeps the Update driver alive across scene loads, and the guard above stops a second one
		// from being created.
		DontDestroyOnLoad(go);
	}


	public static void AddCamera(InputCamera cam)
	{
		// Sorting after each add keeps the list in CompareTo order, highest depth first, which is
		// the order in which BeginInput tries cameras.
		_cameras.Add(cam);
        _cameras.Sort();
	}


	public static void RemoveCamera(InputCamera cam)
	{
		_cameras.Remove(cam);
	}
	
	
	protected virtual void Update()
	{
		//check for any touches
		for(int i = 0; i < Input.touchCount; ++i)
		{
			Touch t = Input.touches[i];
			InputWrapper input=null;
			// is there an existing input for this?
			for(int j = 0; j < inputs.Length; ++j)
			{
				// A touch already bound to a slot only refreshes its touchIndex, since fingerId
				// stays stable while a touch's position in Input.touches can change between
				// frames.
				if(t.fingerId == inputs[j].fingerId)
				{
					input = inputs[j];

					input.touchIndex = i;
					break;
				}
			}
			if(input != null) continue;
			// is there an input slot free for this?
			for(int j = 0; j < inputs.Length; ++j)
			{
				// Free slots have fingerId -1; a touch that finds no free slot stays untracked
				// this frame and is tried again next frame.
				if(inputs[j].fingerId < 0)
				{
					input = inputs[j];

					input.fingerId = t.fingerId;
					input.touchIndex = i;
					break;
				}
			}
		}

		// Every slot updates, free ones included, so a slot whose touch has gone resets its
		// phases.
		for(int i = 0; i < inputs.Length; ++i)
		{
			inputs[i].Update(_cameras);
		}
	}
}

// ######################################
// STRUCTS
// ######################################

public struct PressInfo
{
    public bool pressed;
    public InputWrapper input;

    public PressInfo(bool p, InputWrapper w)
    {
        pressed = p;
        input = w;
    }
}

public class InputWrapper
{
	/// <summary>
	/// Minimum travel, in inches, before a swipe direction is reported.
	/// </summary>
	private const float _xSwipeTolerance = 0.1f;
	private const float _ySwipeTolerance = 0.1f;

	public int					index;

	public int					touchIndex;
	/// <summary>
	/// -1 in both marks a free slot; touchIndex is the touch's position in Input.touches this
	/// frame.
	/// </summary>
	public int					fingerId;

	public Vector2				position			{ get; protected set; }
	public Vector2				deltaPosition		{ get; protected set; }
	public float				deltaTime			{ get; protected set; }


	public InputPhase			inputPhase			{ get; protected set; }
	public SwipePhase			swipePhase			{ get; protected set; }


	public bool             	uncaught        	{ get; protected set; }
	public Ray					cameraRay			{ get; protected set; }
	public RaycastHit			selectionInfo		{ get; protected set; }

	/// <summary>
	/// Set when the touch begins and cleared when it ends; while it is null, UpdateInputPhase keeps
	/// the phase at NONE.
	/// </summary>
	private InputCamera 		_touchCamera;

	private Vector2 			_inputStartPosition;
	private Vector2				_lastPosition;
	private float				_lastTime;


	
	// ############################
	// ### CONSTRUCTORS ###########
	// ############################
	public InputWrapper(int ind)
	{
		index = ind;
		fingerId = -1;
		touchIndex = -1;
	}	
	
	// ############################
	// ### INPUT UPDATE ###########
	// ############################
	public void Update(List<InputCamera> cameras)
	{
		// if no touch, end input
		if(touchIndex < 0 || touchIndex >= Input.touchCount)
		{
			// Covers free slots (touchIndex -1) and indexes left out of range when the touch count
			// drops.
			inputPhase = InputPhase.NONE;
			swipePhase = SwipePhase.NONE;

			return;
		}
		
		
		TouchPhase touchPhase = Input.touches[touchIndex].phase;

		// else, begin or update input
		position = Input.touches[touchIndex].position;
		fingerId = Input.touches[touchIndex].fingerId;

		// Order matters: BeginInput picks the camera before the phase is computed, the collider
		// update reads that phase, and EndInput runs last so that the ENDED phase can still
		// deliver OnClick.
		if(touchPhase == TouchPhase.Began)
			BeginInput(cameras);



		// update input phases
		inputPhase = UpdateInputPhase(touchPhase);
        UpdateClickedCollider();
				
		if(touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
			EndInput();

		// The ENDED frame passes this check, because EndInput clears the camera but not the phase;
		// UpdateSwipePhase then returns NONE.
		if(inputPhase == InputPhase.NONE) return;

		
		
		
		// handle swiping
		deltaPosition		= position - _lastPosition;
		// Deltas are measured from the last frame this slot processed, not from the touch's start.
		deltaTime			= Time.time - _lastTime;

		_lastPosition		= position;
		_lastTime			= Time.time;
		
		swipePhase			= UpdateSwipePhase();
	}
	
	
	
	
	 
	// ############################
	// ### INPUT BEGIN & END ######
	// ############################
	private void BeginInput(List<InputCamera> cameras)
	{
		// These reset even when no camera catches the touch.
		_inputStartPosition = position;
		_lastPosition		= position;
		_lastTime			= Time.time;

		// if we're over a UI element, don't catch the input
		if(EventSystem.current != null && (EventSystem.current.currentSelectedGameObject != null
			|| EventSystem.current.IsPointerOverGameObject(touchIndex))) return;

		// look for a camera
		for(int i = 0; i < cameras.Count; ++i)
		{
			// The first camera in depth order that accepts the touch wins; if none does, the touch
			// stays in phase NONE until it ends.
			if(CheckInput(cameras[i]))
			{
				_touchCamera = cameras[i];
				break;
			}
		}
	}
	
	private void EndInput()
	{
		fingerId = -1;
		touchIndex = -1;
		_touchCamera = null;

		// An empty hit makes the slot's next touch raycast for a fresh collider.
		selectionInfo = new RaycastHit();
	}
	
	
	private bool CheckInput(InputCamera cam)
	{
		if(cam.inputEnabled == false) return false;

		// early out if catchAllInputs is toggled
		if(cam.catchAllInputs == true) return true;
		
		// check for a raycast hit
		var ray = cam.attachedCamera.ScreenPointToRay(position);
        // Any collider within 1000 units on the default raycast layers counts here;
        // collisionLayers applies only when the selected collider is picked.
        return Physics.Raycast(ray, 1000);
	}
	// ############################
	// ### COLLIDER UPDATE ########
	// ############################
	private void UpdateClickedCollider()
	{
		if(inputPhase == InputPhase.NONE) return;

		// setup the camera ray
		cameraRay = _touchCamera.attachedCamera.ScreenPointToRay(position);

		// if we don't have a selectionInfo object, raycast for one
		if(selectionInfo.collider == null)
		{

			// With no current selection, a collider is picked only on the touch's first frame, so
			// sliding onto a collider later selects nothing.
			if(inputPhase != InputPhase.BEGAN) return;
			
			RaycastHit rch;
			// uncaught is true when nothing in the camera's collisionLayers lies within 1000
			// units.
			uncaught = !Physics.Raycast(cameraRay,out rch,1000,_touchCamera.collisionLayers.value);
			if(uncaught) return;

            selectionInfo = rch;

            selectionInfo.collider.SendMessage("OnPress", new PressInfo(true, this), SendMessageOptions.DontRequireReceiver);


			return;
		}
		
		// if we already have a collider, raycast said collider to make sure the user is still touching it
		RaycastHit newRch;
		
		// An existing selection is tested against that collider alone. Once the touch slides off,
		// OnPress(false) is sent and the selection clears, and no OnClick follows even if the
		// touch slides back.
		if(selectionInfo.collider.Raycast(cameraRay, out newRch, 1000)== false)
		{
			Collider c 		= selectionInfo.collider;
			selectionInfo 	= new RaycastHit();
			c.SendMessage("OnPress", new PressInfo(false, this), SendMessageOptions.DontRequireReceiver);
			return;
		}
		// set the selectionInfo object
		else
		{
			selectionInfo = newRch;
		}
		
		// A Canceled touch also maps to ENDED, so it clicks too if it is still over the pressed
		// collider.
		if(inputPhase == InputPhase.ENDED)
		{
			selectionInfo.collider.SendMessage("OnClick",this,SendMessageOptions.DontRequireReceiver);
		}
	}

	// ############################
	// ### INPUT PHASE ############
	// ############################
	private InputPhase UpdateInputPhase(TouchPhase phase) 
	{
		// Slots at or above the camera's allowedInputs are ignored; for example, allowedInputs 1
		// lets only slot 0 through.
		if(_touchCamera == null || _touchCamera.allowedInputs <= index) return InputPhase.NONE;

		switch(phase)
		{
		case (TouchPhase.Began): 						return InputPhase.BEGAN;
		case (TouchPhase.Ended): case TouchPhase.Canceled: 	return InputPhase.ENDED;
		default: 										return InputPhase.HELD;
		}
	}
	private SwipePhase UpdateSwipePhase() 
	{
		bool horizontal, vertical;
		if(_touchCamera != null)
		{
			horizontal = _touchCamera.horizontalSwiping;
			vertical   = _touchCamera.verticalSwiping;
		}
		else
		{
			horizontal = InputManager.horizontalSwiping;
			vertical   = InputManager.verticalSwiping;
		}

		if(!horizontal && !vertical) return SwipePhase.NONE;
		
		if(inputPhase == InputPhase.ENDED || inputPhase == InputPhase.NONE)
			return SwipePhase.NONE;
		
		// After the first detected direction the phase stays SWIPEHELD for the rest of the touch,
		// so the direction itself is reported for one frame.
		if(swipePhase != SwipePhase.NONE)
			return SwipePhase.SWIPEHELD;

		// diff is start minus current. At 160 DPI, a start at x=100 and a current x of 132 give
		// diff.x = -0.2, which is past -0.1, so the result is SWIPERIGHT.
		Vector2 diff = (_inputStartPosition - position)/InputManager.screenDPI;
		if(!horizontal)
			diff.x = 0f;
		if(!vertical)
			diff.y = 0f;
		// The axis with the larger travel decides; on a tie the vertical branch is taken.
		if(Mathf.Abs(diff.x) > Mathf.Abs(diff.y))
		{

			if(diff.x < -_xSwipeTolerance)
				return SwipePhase.SWIPERIGHT;
			else if(diff.x > _xSwipeTolerance)
				return SwipePhase.SWIPELEFT;
		}
		else
		{
			if(diff.y < -_ySwipeTolerance)
				return SwipePhase.SWIPEUP;
			else if(diff.y > _ySwipeTolerance)
				return SwipePhase.SWIPEDOWN;
		}

		return SwipePhase.NONE;
	}
}
