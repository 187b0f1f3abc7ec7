/*
 * A plain data container marked Serializable so its public lists and currentScene can be written
 * and read by a serializer. It has no behaviour of its own, so the code that fills or reads it
 * decides how entries line up across the lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class Save
{
	//this variable would be serialized
	public List<string> GameObjName = new List<string>();
	public List<string> Name = new List<string>();
	public List<string> Desc = new List<string>();
	public List<int> ObjType = new List<int>();
	public List<int> ContainerType = new List<int>();
	public List<int> Status = new List<int>();
	public List<string> ParentObj = new List<string>();
	public List<bool> Highlight = new List<bool>();
	public List<string> InventarySlot = new List<string>();
	public List<string> m_Icon = new List<string>();
	public List<string> m_IconLarge = new List<string>();
	public string currentScene;
}
