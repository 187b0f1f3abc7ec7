/*
 * Applies one scripted interaction to a target DiaryObj once the status requirements on the target
 * and the emitter pass. In order, it toggles an object, may switch the inventory filter with a
 * transition, reparents the target, handles keyword commands in printText, logs text, chains to
 * another Interact, and finally overwrites icons, name, description, type and status. The Director
 * found in Start is used by nearly every step, so UpdateTarget needs Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// In UpdateTarget, any is only a wildcard for the requirement fields, while none means newStatus
/// leaves Status unchanged.
/// </summary>
public enum CharacterStatus_t { none, any, Yadrel, Luis, Nobody, Unexplored };
/// <summary>
/// none in newContType leaves the target's ContainerType as it is.
/// </summary>
public enum ContainerStatus_t { none, Closed, Open, Broken };
/// <summary>
/// Director counts cards per type into an int[5]: Scene, Tool and Reference name the three filter tabs.
/// </summary>
public enum ObjTypes_t { Scene, none, Location, Tool, Reference };
public enum Interaction_t { none, go };


public class Interact : MonoBehaviour
{	
	public Interaction_t Interaction = Interaction_t.none;
	public DiaryObj TargetObj;
	public CharacterStatus_t TargetStatusReq = CharacterStatus_t.any; //target status requirement
	public DiaryObj EmitterObj;
	public CharacterStatus_t EmitterStatusReq = CharacterStatus_t.any; //emiter status requirement

	public Interact TriggerObj;
	public DiaryObj newParent;
	public Texture newIcon;
	public Texture newIconLarge;
	[TextArea(2, 10)]
	public string newName;
	[TextArea(2, 10)]
	public string newDesc;
	[TextArea(2, 10)]
	public string printText;
	public GameObject enableDisableObject;
	public ObjTypes_t newObjType = ObjTypes_t.none;
	public CharacterStatus_t newStatus = CharacterStatus_t.none;
	public ContainerStatus_t newContType = ContainerStatus_t.none;

	private Director hDirector;

	// Use this for initialization
	void Start () {
		hDirector = GameObject.FindGameObjectWithTag("Director").GetComponent<Director>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Returns false when there is no target, a requirement fails, or TriggerObj is the target or
	/// inactive; that last check comes after the toggle and reparenting have already been applied.
	/// </summary>
	public bool UpdateTarget(bool trigger = false){
		if(TargetObj) {


			//check requirements
			if (TargetStatusReq != CharacterStatus_t.any){
				if (TargetStatusReq != TargetObj.Status){
					
					Debug.Log(name+" Target status req: "+TargetStatusReq+"/ current: " +TargetObj.Status);
					return false;
				}
			}
			if (EmitterStatusReq != CharacterStatus_t.any){
				// EmitterObj must be assigned whenever EmitterStatusReq is not any.
				if (EmitterStatusReq != EmitterObj.Status){
					return false;
				}
			}


			// Each call flips the object's active state. On activation, the first child must carry
			// a Text, whose content is replaced by the Director's translation.
			if(enableDisableObject != null){
				if(enableDisableObject.activeSelf)
					enableDisableObject.SetActive(false);
				else{
					enableDisableObject.SetActive(true);
					if(enableDisableObject.transform.childCount>0){
						Transform child = enableDisableObject.transform.GetChild(0);
						string myNewText = hDirector.Translate(child.GetComponent<Text>().text);
						child.GetComponent<Text>().text = myNewText;
					}
				}
			}
				


			//Filter animation trigger
			if(newParent == hDirector.CH_Luis && TargetObj.ParentObj != newParent && newStatus!=CharacterStatus_t.none
				&& EmitterObj != null){
				// This runs only for a move to CH_Luis with a status change and an emitter. It is
				// checked before reparenting so ParentObj still holds the old owner. Locations
				// animate from the emitter's inventory slot pushed 30 back on z, other types from
				// the emitter, then the matching filter tab is clicked.
				TargetObj.SetInventaryTransition((TargetObj.ObjType==ObjTypes_t.Location) ? EmitterObj.InventarySlot.transform.position - new Vector3(0,0,30) : EmitterObj.transform.position);

				if(TargetObj.ObjType==ObjTypes_t.Location){
					hDirector.ButtonClicked(GameObject.Find("Filter_Locations"));
				}
				else if(TargetObj.ObjType==ObjTypes_t.Tool){
					hDirector.ButtonClicked(GameObject.Find("Filter_Inventary"));
				}
                else if (TargetObj.ObjType == ObjTypes_t.Reference)
                {
                    hDirector.ButtonClicked(GameObject.Find("Filter_Memories"));
                }
            }
			
			if(newParent!=null){
				TargetObj.ParentObj = newParent;
                Debug.Log(TargetObj.name +" has a new parent: "+newParent.name);
			}

			if(TriggerObj){
				if(TriggerObj == TargetObj || !TriggerObj.isActiveAndEnabled){
                    return false;
				}
			}
			// new_page may sit anywhere and is stripped, so "new_pageThe door opens" prints "The
			// door opens". The other keywords must be the whole text, leaving nothing to print.
			// Stripping changes the field itself, so later calls no longer see the keyword.
			if(printText.Contains("new_page")){
				printText = printText.Replace("new_page",string.Empty);
                Debug.Log("reloading scene");
                hDirector.currentScene = TargetObj;
				hDirector.currentScene.m_IconLarge = newIconLarge;
				hDirector.LoadScene(null, false, (newDesc.Length>0) ? newDesc : null);
			} else if(printText.Equals("lock_memories")) {
				printText = printText.Replace("lock_memories",string.Empty);
				Debug.Log("locking memories tab");
				hDirector.ButtonClicked(GameObject.Find("Filter_Memories"));
				hDirector.LockingTabs("memories_on");
			} else if(printText.Equals("unlock_memories")) {
				printText = printText.Replace("unlock_memories",string.Empty);
				Debug.Log("unlocking memories tab");
				hDirector.LockingTabs("memories_off");
			} else if(printText.Equals("lock_scene")) {
				printText = printText.Replace("lock_scene",string.Empty);
				Debug.Log("lock scene");
				hDirector.LockingTabs("lock_scene");
			} else if(printText.Equals("unlock_scene")) {
				printText = printText.Replace("unlock_scene",string.Empty);
				Debug.Log("lock scene");
				hDirector.LockingTabs("unlock_scene");
		  	} 
		    	
				
				

			

			if(printText.Length>0){
                Debug.Log("printing " + printText);
				hDirector.LogText(printText);
			}

			Debug.Log(name+" interaction target: "+TargetObj.name);
			// The chained step runs before this step's own icon, name and status changes below.
			if(TriggerObj!=null && TriggerObj!=TargetObj){
				TriggerObj.UpdateTarget(true);
				Debug.Log(TriggerObj.name+" interact triggered");
			}


			//if the log is empty, just show the description
			if (printText.Length == 0 && Interaction == Interaction_t.none){
                // This shows the description from before newDesc is applied further down.
                hDirector.LogText(TargetObj.Desc);
			}


			if(newIcon!=null){
				TargetObj.m_Icon = newIcon;
				TargetObj.Highlight = true;
			}
			if(newIconLarge!=null){
				TargetObj.m_IconLarge = newIconLarge;
				// The visible image only transitions when the target is the current scene and the
				// interaction is not go.
				if(Interaction!=Interaction_t.go && TargetObj == hDirector.currentScene){
					hDirector.StartImageTransition(newIconLarge,1.0f);
				}
			}
			// newName and newDesc must not be null; an empty string keeps the current value.
			if(newName.Length>0){
				TargetObj.Name = newName;
			}
			if(newDesc.Length>0){
				TargetObj.Desc = newDesc;
				TargetObj.Highlight = true;
			}
			if(newObjType != ObjTypes_t.none){
				TargetObj.ObjType = newObjType;
			}
			if(newContType!=ContainerStatus_t.none){
				TargetObj.ContainerType = newContType;
			}
			if(newStatus!=CharacterStatus_t.none){
				TargetObj.Status = newStatus;
				// Nobody frees the inventory slot: the slot's layer is set to emptyMask, then the
				// target drops its reference.
				if(newStatus==CharacterStatus_t.Nobody){
					if(TargetObj.InventarySlot!=null){
						TargetObj.InventarySlot.layer = hDirector.emptyMask;
					}
					TargetObj.InventarySlot = null;
				}
			}
			return true;
		}
		return false;
	}
}
