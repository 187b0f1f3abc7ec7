/*
 * Holds an item's display data and type, and a one-second inventory transition:
 * SetInventaryTransition records a start position and time, and IsTransition returns that position
 * until a second has passed.
 */
using UnityEngine;

[System.Serializable]
public class DiaryObj : MonoBehaviour
{
    public string Name;
    [TextArea(3, 10)]
    public string Desc;

    public Texture m_Icon;
    public Texture m_IconLarge;

    public ObjTypes_t ObjType;
    public DiaryObj ParentObj;
    public ContainerStatus_t ContainerType = ContainerStatus_t.none;
    public CharacterStatus_t Status = CharacterStatus_t.none;

    public Vector3 startTransPos;
    public float timeTrans;

    public bool Highlight;
    public GameObject InventarySlot;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetInventaryTransition(Vector3 pos)
    {
        startTransPos = pos;
        timeTrans = Time.time;
    }

    public Vector3 IsTransition()
    {
        // For example, if the transition was set at Time.time 10, calls before 11 return the
        // stored position, and calls from 11 on return Vector3.zero.
        if (timeTrans + 1f > Time.time)
        {            
            return startTransPos;
        }

        return Vector3.zero;
    }
}
