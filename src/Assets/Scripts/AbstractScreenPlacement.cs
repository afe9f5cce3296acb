/*
 * Lays out a GUI object once from screen-relative settings. It can resize a sibling UIScrollList's
 * viewable area and collider, and it drives an EZScreenPlacement (added if absent) from
 * AbstractPosition, given as fractions of the screen. Setup runs from Awake or Start depending on
 * onAwake. The first LateUpdate then applies one-time scale changes and, when FullScreen is set,
 * grows the object until its collider edges reach the screen edges. After that LateUpdate the
 * component removes itself unless DebugMode or InvokeDestroy is set: DebugMode keeps Update
 * reapplying the position each frame, and InvokeDestroy removes this component and the placement a
 * quarter second after setup.
 */
using UnityEngine;


[AddComponentMenu("EZ GUI/Melrolia/Abstract Screen Placement")]
public class AbstractScreenPlacement : MonoBehaviour {
	/// <summary>
	/// Filled only by StartME when AdjustPosition is set; Update's debug path reads it and depends
	/// on that having happened.
	/// </summary>
	private EZScreenPlacement screenPlacement;
	
	public enum HorizontalAlignment{
		NONE,
		LEFT,
		CENTER,
		RIGHT,
		OBJECT
	}
	
	public enum VerticalAlignment{
		NONE,
		TOP,
		CENTER,
		BOTTOM,
		OBJECT
	}
	
	public Camera GUICamera;
	
	public bool AutoScale; //Set to true this object to auto scale multiplier
	public bool FullScreen; //Set to true this object to auto scale fullscreenz
	public bool AdjustPosition;
	public bool ignoreZ; //By default, the position of GUI objects in 3D space is determined by the 2D screen position and the 3D z value.  You can choose to have the z value of the object ignored when positioning the object on screen.
	public AbstractScreenPlacement.HorizontalAlignment horizontalAlignment;
	public AbstractScreenPlacement.VerticalAlignment verticalAlignment;
	public Transform relativeObject;	// transform of object to be placed below if VerticalAlignment type OBJECT is choosen


	public bool alwaysRecursive =true;
	public bool AdjustScrollArea; //Set to true this object to auto adjust scrollview area
	
	//Usado no scroll list.
	public Vector2 scrollViewArea;
	/// <summary>
	/// Screen position as fractions of the screen size in x and y, with z passed through unchanged;
	/// for example (0.1, 0.2, 5) on a 960x640 screen gives screen position (96, -128, 5).
	/// </summary>
	public Vector3 AbstractPosition=Vector3.forward;
	
	public bool DebugMode;
	
	public bool InvokeDestroy;
	public bool reduceItemSpace;
	public int reduceValue;
	/// <summary>
	/// Scratch values shared by StartME and Update, holding either scroll area sizes or screen
	/// position pixels depending on the step.
	/// </summary>
	float tmpX;
	float tmpY;
	
	public bool onAwake;
	
	/// <summary>
	/// Exactly one of Awake or Start runs StartME, chosen by onAwake, so setup happens once.
	/// </summary>
	void Awake()
	{
		if(onAwake)
		{
			StartME();
		}
	}
	// Use this for initialization
	void Start() {
		if(!onAwake)
		{
			StartME();
		}
	}
	
	void StartME() {
		
		if( AdjustScrollArea==true ){
			if(GetComponent<UIScrollList>()!=null){
				UIScrollList sl=GetComponent<UIScrollList>();
				
				// Ans is the world distance between two screen points one pixel apart vertically
				// at the object's depth from the camera plane, that is, world units per screen
				// pixel there.
				Camera guiCamera = GameObject.Find("GUICamera") != null ? GameObject.Find("GUICamera").camera : Camera.main;
				Plane p = new Plane(guiCamera.transform.forward, guiCamera.transform.position);
				float dist = p.GetDistanceToPoint(transform.position); 
				float Ans = Vector3.Distance(guiCamera.ScreenToWorldPoint(new Vector3(0, 1, dist)), guiCamera.ScreenToWorldPoint(new Vector3(0, 0, dist)));
					
				
					// With AutoScale on a screen shorter than 640, both sizes are multiplied by
					// 640/height (480 tall gives 1.333); otherwise width uses 1.05*960/width (1920
					// wide gives 0.525) and height uses 640/height. Example: scrollViewArea.x 0.5,
					// width 960, Ans 0.01 gives 0.5*960*0.01*1.05 = 5.04.
					if(AutoScale==true && Screen.height<640){
					tmpX = scrollViewArea.x*Screen.width*Ans*(1/(Screen.height/640f));				
					tmpY = scrollViewArea.y*Screen.height*Ans*(1/(Screen.height/640f));
				}
				else{
					tmpX = scrollViewArea.x*Screen.width*Ans*(1.05f/(Screen.width/960f));				
					tmpY = scrollViewArea.y*Screen.height*Ans*(1/(Screen.height/640f));
				}
				
				if(GUICamera==null){
					if(GUICamera==null && GameObject.Find("GUICamera")!=null)
						GUICamera=GameObject.Find("GUICamera").camera;
					else
						GUICamera=Camera.main;
				}
				// A zero result, as when scrollViewArea has a zero component, keeps the list's
				// existing viewable size for that axis.
				if(tmpX==0)
				{
					tmpX=sl.viewableArea.x;
					print("test x0");
				}
				if(tmpY==0)
				{
					tmpY=sl.viewableArea.y;
					print("test y0");
				}
				
				// The size goes to the list, its viewableArea field and any BoxCollider on it,
				// then items are repositioned to fit the new area; the int casts truncate the
				// fractional part.
				sl.SetViewableAreaPixelDimensions(GUICamera,(int)tmpX,(int)tmpY);
				
				sl.viewableArea = new Vector2(tmpX,tmpY);
				
				BoxCollider collider = sl.GetComponent<BoxCollider>();
				if(collider!=null)
				collider.size = new Vector3(tmpX, tmpY, collider.size.z);
				
				sl.PositionItems();
				
			}
		}
		
		if(AdjustPosition==true){
			if(GetComponent<EZScreenPlacement>()!=null)
				screenPlacement = GetComponent<EZScreenPlacement>();
			else
				screenPlacement = gameObject.AddComponent<EZScreenPlacement>();
				
			screenPlacement.DontForceToInt = true;
			screenPlacement.ignoreZ=ignoreZ;
			
			if (relativeObject!=null) {// transform of object to be placed below if VerticalAlignment type OBJECT is choosen
				screenPlacement.relativeObject = relativeObject; 
			}			

			
			if(GUICamera!=null){
				screenPlacement.RenderCamera=GUICamera;
			}
			
			tmpX = Screen.width*AbstractPosition.x;
			tmpY = Screen.height*AbstractPosition.y;
			
			// Both switches map this component's alignment enums one to one onto
			// EZScreenPlacement's; OBJECT alignment relies on relativeObject, which is only copied
			// when not null.
			switch(verticalAlignment){
			case AbstractScreenPlacement.VerticalAlignment.NONE:
			
				screenPlacement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.NONE;
				break;
			
			case  AbstractScreenPlacement.VerticalAlignment.TOP:
				
				screenPlacement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.TOP;
				
				break;
				
			case  AbstractScreenPlacement.VerticalAlignment.CENTER:
				
				screenPlacement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.CENTER;
				
				break;
				
			case  AbstractScreenPlacement.VerticalAlignment.BOTTOM:
				
				screenPlacement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.BOTTOM;
				
				break;
				
			case AbstractScreenPlacement.VerticalAlignment.OBJECT:
				
				screenPlacement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.OBJECT;
				
				break;
			}
			
			switch(horizontalAlignment){
			case AbstractScreenPlacement.HorizontalAlignment.NONE:
				screenPlacement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.NONE;
				break;
				
			case AbstractScreenPlacement.HorizontalAlignment.LEFT:
				
				screenPlacement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.LEFT;
				
				break;
				
			case AbstractScreenPlacement.HorizontalAlignment.CENTER:
				
				screenPlacement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.CENTER;
				
				break;
				
			case AbstractScreenPlacement.HorizontalAlignment.RIGHT:
				
				screenPlacement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.RIGHT;
				
				break;
			
			case AbstractScreenPlacement.HorizontalAlignment.OBJECT:
				
				screenPlacement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.OBJECT;
				
				break;
			}

			
			// Y is negated from the fraction-derived value before being handed to the placement;
			// setup uses PositionOnScreenRecursively while Update's debug path calls
			// PositionOnScreen.
			screenPlacement.screenPos = new Vector3(tmpX, -tmpY, AbstractPosition.z);
			screenPlacement.PositionOnScreenRecursively();
		}
		
		// DestroyThis runs 0.25 seconds later, and LateUpdate leaves the component alive until
		// then.
		if(InvokeDestroy)
			Invoke("DestroyThis",.25f);
		
	}

	void DestroyThis(){
		if(GetComponent<EZScreenPlacement>()!=null)
			Destroy(GetComponent<EZScreenPlacement>());
		Destroy(this);
	}
	
	/// <summary>
	/// Guards the AutoScale multiplication so it happens at most once even when DebugMode keeps
	/// this component alive.
	/// </summary>
	bool scaled;
	// Update is called once per frame
	void LateUpdate() {
		if(AutoScale && !scaled){
			// Height below 640 shrinks x and y by height/640 (320 gives 0.5); above 640 grows them
			// by height/640*0.85 (1280 gives 1.7); exactly 640 leaves scale unchanged. z is never
			// touched.
			if(AutoScale==true && Screen.height<640){
				gameObject.transform.localScale= new Vector3(gameObject.transform.localScale.x*(Screen.height/640f),gameObject.transform.localScale.y*(Screen.height/640f),gameObject.transform.localScale.z);
			}
			if(AutoScale==true && Screen.height>640){
				gameObject.transform.localScale= new Vector3(gameObject.transform.localScale.x*((Screen.height/640f)*.85f),gameObject.transform.localScale.y*((Screen.height/640f)*.85f),gameObject.transform.localScale.z);
			}
			
			scaled = true;
		}
		
		// Here collider is the GameObject's collider property, not the local in StartME. Each pass
		// adds 0.05 to x scale while the collider's right edge projects left of the screen width,
		// and 0.05 to y while its top edge is below the screen height, re-projecting after each
		// step; the collider is then destroyed, so this runs in one frame only.
		if(FullScreen && GetComponent<SimpleSprite>()!=null && collider!=null){
			if(GUICamera==null)
				GUICamera = GameObject.Find("GUICamera")!=null ? GameObject.Find("GUICamera").camera : Camera.main;
			
			Vector3 screenTarget = GUICamera.WorldToScreenPoint(new Vector3 (collider.bounds.center.x + collider.bounds.extents.x, collider.bounds.center.y, collider.bounds.center.z));
			Vector3 vertScreenTarget = GUICamera.WorldToScreenPoint(new Vector3 (collider.bounds.center.x, collider.bounds.center.y + collider.bounds.extents.y, collider.bounds.center.z));
			
			Vector3 incrementer = new Vector3(.05f,0,0);
			Vector3 vertIncrementer = new Vector3(0,.05f,0);
			
			while(vertScreenTarget.y<Screen.height || screenTarget.x<Screen.width){
				
				if(screenTarget.x < Screen.width){
					transform.localScale += incrementer;
				}
				
				if(vertScreenTarget.y < Screen.height){
					transform.localScale += vertIncrementer;
				}
				
				screenTarget = GUICamera.WorldToScreenPoint(new Vector3 (collider.bounds.center.x + collider.bounds.extents.x, collider.bounds.center.y, collider.bounds.center.z));
				vertScreenTarget = GUICamera.WorldToScreenPoint(new Vector3 (collider.bounds.center.x, collider.bounds.center.y + collider.bounds.extents.y, collider.bounds.center.z));
				
			}
			
			Destroy(collider);
		}
		
		if(!DebugMode && !InvokeDestroy)
			Destroy(this);
	}


	/// <summary>
	/// In DebugMode the position is recomputed every frame so edits to AbstractPosition show live;
	/// screenPlacement must exist, which needs AdjustPosition to have been true at setup.
	/// </summary>
	void Update()
	{
	
		if(DebugMode){
			if(AdjustPosition==true){
				
				tmpX = Screen.width*AbstractPosition.x;
				tmpY = Screen.height*AbstractPosition.y;
				
				screenPlacement.screenPos = new Vector3(tmpX, -tmpY, AbstractPosition.z);
				screenPlacement.PositionOnScreen();
			}
			
			if( AdjustScrollArea==true ){
				if(GetComponent<UIScrollList>()!=null){
					UIScrollList sl=GetComponent<UIScrollList>();
					tmpX = scrollViewArea.x*Screen.width;				
					tmpY = scrollViewArea.y*Screen.height;
					
					if(GUICamera==null){
						GUICamera=Camera.main;
					}
					if(tmpX==0)
					{
						tmpX=sl.viewableArea.x;
					}
					if(tmpY==0)
					{
						tmpY=sl.viewableArea.y;
					}
				}
			}
		}
	}
	
	
}
