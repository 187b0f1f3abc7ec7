using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Rect = UnityEngine.Rect;

public enum logTypes_t { LOG_NONE, LOG_NEWPAGE };

//A board slot and its original position
public struct drag { public Vector3 pos; public GameObject obj; }

public class Director : MonoBehaviour {

	
	public DiaryObj firstScene;
	public Text titleArea;
	public GameObject textArea;
	public RawImage sceneImage;
	public GameObject[] sceneSlots;
	public GameObject[] invSlots;
	public GameObject[] tempSlots;
	public DiaryObj emptySlot;
	private Queue<drag> draggableSlotsQ;
	public DiaryObj CH_Luis;
	public Canvas myCanvas;
	public Canvas UICanvas;
	public Canvas MenuCanvas;
	public Canvas OptionsCanvas;
	public Transform hojaAnimacion;
	public Transform hojaAnimacion2;
	public Camera diarioCamera;
	public RenderTexture renderText1;
	public RenderTexture renderText2;
	public Material emptyPage;
	public Transform Tarjeta;
	public ParticleSystem particleInteraction;
	public ParticleSystem particleDeny;
	public bool dragOnSurfaces = true;
	public DiaryObj currentScene;
	public Slider AudioVolumeSlider;
	public Slider ResolutionSlider;
	public Text ResolutionWindow;
	public Toggle fullScreenToggle;
	public Toggle shadowToggle;
	private Transform OldPage;
	public Image loadTransition;
	private GameObject[] textAreas;
	private Vector2 vDragButtonOldPos;
	private float flWaitTime;
	private GameObject dragButton;
	private Queue<string> TranslationStrings;
	private Queue<string> TranslationHeads;
	private List<string> sFullLog = new List<string>();
	private List<string> sFullLogNotTrans = new List<string>();
	static int def_TextSpeed = 100;
	static float def_camUpdateTime = 0.25f;
	private string[] UIStrings = {"Filter_Inventary", "Filter_Memories", "Filter_Locations"};
	private ObjTypes_t nFilter;
	private string gameState = string.Empty;
	private int[] nInventoryTotal;
	private int textSize;
	private int newResolution = -1;
	private float flCamUpdate;
	private float flLineSpacing = 1.0f;
	private float flWaitLoadScene = 0f;
	private bool bLockingTabs = false;
	private bool bShowExploration = true;
	string filepath;
	string IntPath;
	int currentPage = 0;
	int totalPages = 0;
	bool pageSwitchActive;
	public LayerMask emptyMask;
	public LayerMask takenMask;
	public AudioClip[] audioClips;
	public AudioSource gameMusic;
	private bool bGameEnded = false;
	Resolution[] resolutions;
	bool fullScreen;
	bool goBackwardPage;
	bool goForwardPage;
	public Font[] availableFonts;
	int nFontIndex;
	string[] InteractionArray;
	bool bLoadedgame;
	bool bLoadingGame;
	public Text BackPageTip;
	public Text FrontPageTip;




	private void Start () {

		if (gameObject.name != "Director") {
			
			enabled=false;
			return;
		}

		InteractionArray = new string[1000];
		for (int i = 0; i < InteractionArray.Length; i++) {
			InteractionArray [i] = ".";
		}

		//Translate:Generamos un cola con todas las traducciones del juego:
		LoadTranslation();

		//UI: Traducimos botones y textos  /  Translate UI strings:
		int nTotal = UIStrings.Length;
		for (int i = 0; i < nTotal; i++) {
			if (GameObject.Find(UIStrings [i]) != null) {
				string text = Translate( GameObject.Find (UIStrings [i]).transform.GetChild (0).GetComponent<Text>().text);
				Debug.Log( "translating "+text);
				GameObject.Find (UIStrings [i]).transform.GetChild (0).GetComponent<Text> ().text = text;
			}
		}

		//Generamos una cola con las posiciones originales de todos los botones
		draggableSlotsQ = new Queue<drag>(100);

		foreach (GameObject obj in sceneSlots) 
		{
			obj.SetActive(false);
			drag dg;
			dg.pos = obj.transform.position;
			dg.obj = obj;
			draggableSlotsQ.Enqueue(dg);
		}

		foreach (GameObject obj in invSlots) 
		{
			obj.SetActive(false);
			drag dg;
			dg.pos = obj.transform.position;
			dg.obj = obj;
			draggableSlotsQ.Enqueue(dg);
		}

		//Main menu:
		//Audio
		gameMusic.volume = PlayerPrefs.GetInt("Volume",10) * 0.1f;
		textSize = textArea.GetComponent<Text> ().fontSize = PlayerPrefs.GetInt("TextSize",11);
		nFontIndex = PlayerPrefs.GetInt("Font",0);
		flLineSpacing = PlayerPrefs.GetFloat("Spacing",1.2f);

		resolutions = Screen.resolutions;
		fullScreen = Screen.fullScreen;
		fullScreenToggle.isOn = fullScreen;
		ResolutionSlider.maxValue = resolutions.Length-1;

		//Buscamos la resolucion del juego y la guardamos en el slider
		for (int i = 0; i < resolutions.Length; i++) 
		{	
			if (resolutions [i].width == Screen.width && resolutions [i].height == Screen.height) 
			{
				ResolutionSlider.value = i;
				ResolutionWindow.text = resolutions [i].width + " x " + resolutions [i].height;
				break;
			}
		}

		ResolutionWindow.transform.position = ResolutionSlider.handleRect.transform.position;
		AudioVolumeSlider.value = PlayerPrefs.GetInt("Volume",10);
		AudioVolumeSlider.onValueChanged.AddListener (delegate {
			AudioVolumeSliderCallBack (AudioVolumeSlider.value);
		});

			
		ResolutionSlider.onValueChanged.AddListener (delegate {
			ResolutionSliderCallBack ((int)ResolutionSlider.value);
		});	

		//Shadow
		if (PlayerPrefs.GetInt("Shadows",0)>=0) 
		{
			QualitySettings.shadows = ShadowQuality.All;
			shadowToggle.isOn = true;
		}
		else
		{
			QualitySettings.shadows = ShadowQuality.Disable;
			shadowToggle.isOn = false;
		}

		////////
		textAreas = new GameObject[25];
		nInventoryTotal = new int[5];
		//Instanciamos los objetos que van a mostrar el contenido del diario
		for (int i=0;i<textAreas.Length;i++) {
			textAreas[i] = Instantiate(textArea);
			textAreas[i].name = "text area "+i;
			textAreas[i].transform.SetParent(myCanvas.transform, false);
		}

		emptyMask = LayerMask.NameToLayer("empty_inv");
		takenMask = LayerMask.NameToLayer("taken_inv");

		//Mostramos la primera página:
		hojaAnimacion2.gameObject.SetActive(false);

		//Le decimos al botón que empiece seleccionado
		ColorBlock cb = GameObject.Find("Filter_Memories").GetComponent<Button>().colors;
		cb.normalColor = Color.white;
		cb.highlightedColor = Color.magenta;
		GameObject.Find("Filter_Memories").GetComponent<Button>().colors = cb;
		nFilter = ObjTypes_t.Reference;

		//Traducción de botones de filtro
		GameObject[] buttons = GameObject.FindGameObjectsWithTag ("Button");
		foreach (GameObject obj in buttons) {
			if (obj.transform.childCount > 0) {
				Transform child = obj.transform.GetChild (0);
				string text = Translate (child.GetComponent<Text> ().text);
				child.GetComponent<Text> ().text = text;
			} else if (obj.GetComponent<Text>()) {
				string text = Translate (obj.GetComponent<Text> ().text);
				obj.GetComponent<Text> ().text = text;
			}
		}


		//Load Records
		filepath=Application.persistentDataPath + "/records.xml";
		IntPath=Application.persistentDataPath + "/interaction_log.txt";

		//Menu
		if (PlayerPrefs.GetInt("NewGame",1)==1) {
			LoadScene (firstScene);
			StartCoroutine (DissolveLoadScreen ());
		} else {
			LoadGame ();
		}


	}

	IEnumerator DissolveLoadScreen()
	{
		loadTransition.enabled = true;
		yield return new WaitForSeconds (2);
		loadTransition.CrossFadeAlpha(0, 2.0f, false);
		yield return new WaitForSeconds (2);
		loadTransition.canvas.enabled = false;
		loadTransition.enabled = false;

	}
		
	//Load a Diark object. If fullPage is set it will be printed with the whole page 
	//rather than in a new one
	public void LoadScene(DiaryObj newScene, bool fullPage = false, string logText = null) {

		//Reduce input speed, but a scene page's own text that overflows still turns to a new page:
		if (flWaitLoadScene > Time.time && !(fullPage && sceneImage.enabled && sFullLog.Count == 1)) 
		{
			return;
		}

		//If there's a newscene it means that this is not a continuation.
		////Turn the page, load new scene, check inventary and uptade all temporal slots
		////Store it in records and load inmediatly next scene
		if (newScene != null) 
		{
			currentScene = newScene;
			if (!fullPage && totalPages>1 && !bLoadingGame) {
				SaveGame ();
			}
		}


		//Anti spam: avoid user to switch too many scenes too fast
		flWaitLoadScene = Time.time + 2.5f;

		//New screen separator line:
		sFullLogNotTrans.Add ("/");
		sFullLogNotTrans.Add (fullPage ? "*" : currentScene.m_IconLarge.name);

		//Line to split the different pages
		for (int i=0;i<sFullLog.Count;i++) {
			//We have to stop any printing coroutine from previous scene
			StopCoroutine (TextHighlight (textAreas[i].GetComponent<Text>()));
			//We are going to update the text so we want to destroy and instantiate
			//the text areas
			textAreas[i].SetActive(false);
		}
		

		//End of game workaround
		if (newScene != firstScene) {
			StopAllCoroutines();
		}

		//If this is the first page we load it inmediatly, otherwise we build up the animations.
		if (totalPages > 0) {


			//We have to switch camera always to update UI
			//UIdrag not interactable during the animations
			//We shuffle between two diferent render textures. Two camers 
			//wouldnt work as light can be shared in the same scene
			diarioCamera.targetTexture = (diarioCamera.targetTexture == renderText1) ? renderText2 : renderText1;


			if (hojaAnimacion.gameObject.activeSelf) {
				StartCoroutine (PageSwitch (hojaAnimacion));
				hojaAnimacion2.gameObject.SetActive (true);
			} else {
				StartCoroutine (PageSwitch (hojaAnimacion2));
				hojaAnimacion.gameObject.SetActive (true);
			}

		}

		//Turn the page
		if (fullPage) {
			sceneImage.enabled = false;	
		} else {
			sceneImage.enabled = true;	
			sceneImage.material.SetTexture ("_MainTex", currentScene.m_IconLarge);
			sceneImage.texture = currentScene.m_IconLarge;
			//Blend the image over the existing one.
			sceneImage.material.SetFloat("_Blend",0);
			titleArea.text = currentScene.Name;
		}

	
		//Check inventary. Update temporal slots with the log.
		//Load data of the scene we are in
		sFullLog.Clear();
		if (!fullPage) {
			LogText (logText != null ? logText : currentScene.Desc);
			ArrangeInventory (true);
		} else {
			LogText (logText,logTypes_t.LOG_NEWPAGE);
		}

		totalPages++;

	
		//Mini tutorial
		if (!bLoadedgame && totalPages == 3 && currentPage == 0) {
			BackPageTip.enabled=true;
			BackPageTip.text=Translate(BackPageTip.text);
		}


	}

	private IEnumerator PageSwitchReverse (Transform page, Transform currentPage)
	{
		flWaitTime = Time.time +0.5f;
		pageSwitchActive = true;

		page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().enabled = false;
		page.gameObject.SetActive(true);
		page.transform.GetComponent<Animation>()["Abrir"].speed = 8;
		page.transform.GetComponent<Animation>().Play("Abrir");


		yield return new WaitForSeconds (0.1f);


		page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().enabled = true;
		page.transform.GetComponent<Animation>()["Abrir"].speed = -1.5f;
		page.transform.GetComponent<Animation>().Play("Abrir");


		yield return new WaitForSeconds (0.4f);


		currentPage.gameObject.SetActive(false);

		pageSwitchActive = false;
		
	}


	//Workaroudn to never see the page opening but it's always closed
	//and we switch the mesh to an empty one
	IEnumerator PageSwitch(Transform page)
	{
		bool topPage = currentPage == 0;
		flWaitTime = Time.time + (topPage ? 1.0f : 0.35f);

		pageSwitchActive = true;
		page.transform.GetComponent<Animation>()["Abrir"].speed = topPage ? 0.5f : 1.5f;
		page.transform.GetComponent<Animation>().Play("Abrir");


		yield return new WaitForSeconds (topPage ? 0.9f : 0.33f);

		Material backup = page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().material;
		page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().material = emptyPage;

		yield return new WaitForSeconds (topPage ? 1.0f : 0.35f);


		if (OldPage) 
		{
			Destroy (OldPage.gameObject);
		}
		OldPage = Instantiate(page);


		page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().enabled = false;
		page.transform.GetComponent<Animation>()["Abrir"].speed = -2;
		page.transform.GetComponent<Animation>().Play("Abrir");


		yield return new WaitForSeconds (topPage ? 0.5f : 0.167f);


		page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().enabled = true;
		page.Find("polymsh").GetComponent<SkinnedMeshRenderer>().material = backup;

		page.gameObject.SetActive(false);
		pageSwitchActive = false;

	}

	//Inventario update
	//Cuando accedemos a nuevo inventario las listas de items se limpia y se carga el siguiente
	private void UpdateFilterLabels(int type)
	{
		nInventoryTotal [type]++;
		string s = Translate ("UI.inventary");
		s = s.Replace (System.Environment.NewLine, string.Empty);
		string l = Translate ("UI.locations");
		l = l.Replace (System.Environment.NewLine, string.Empty);
		string m = Translate ("UI.thoughts");
		m = m.Replace (System.Environment.NewLine, string.Empty);

		Transform temp = GameObject.Find ("Filter_Inventary").transform.GetChild (0);
		temp.GetComponent<Text> ().text = " (" + nInventoryTotal [(int)ObjTypes_t.Tool].ToString () + ") " + s;

		temp = GameObject.Find ("Filter_Memories").transform.GetChild (0);
		temp.GetComponent<Text> ().text = " (" + nInventoryTotal [(int)ObjTypes_t.Reference].ToString () + ") " + m;

		temp = GameObject.Find ("Filter_Locations").transform.GetChild (0);
		temp.GetComponent<Text> ().text = " (" + nInventoryTotal [(int)ObjTypes_t.Scene].ToString () + ") " + l;
	}
		
	private Text GetTextButton(GameObject obj)
	{
		Transform temp = obj.transform.GetChild (0);
		return temp.GetComponent<Text> ();
	}

	//Update all elements from the current menu: scene slots and inventory slots
	public void ArrangeInventory(bool newScene = false)
	{

		if (bGameEnded) {
			return;
		}
		
		//List of items we are loading
		List<string> loadedScene = new List<string>();

		//Destroy cards in inventory	
		GameObject[] objectsToDestroy = GameObject.FindGameObjectsWithTag ("Draggable");
		foreach (GameObject obj in objectsToDestroy) 
		{
			Destroy(obj);
		}

		//Turn all buttons off
		foreach (GameObject obj in sceneSlots) {
			loadedScene.Add (obj.name);
			obj.SetActive(false);
		}

		//Turn all buttons on
		foreach (GameObject obj in invSlots) 
		{
			obj.SetActive(true);
			Text textButton =  GetTextButton(obj);
			GetTextButton(obj).name = string.Empty;
			textButton.text = string.Empty;
			obj.layer = emptyMask;

		}

		//Busing aux layer... We reserve the layer for slots with actual object in
		//And we only generate them when we are going to store the Luis inventory items
		GameObject slot = null;

		//Iventory of Luis
		slot = CH_Luis.InventarySlot;
		slot.layer = takenMask;
		GetTextButton(slot).name = CH_Luis.name;
		slot.GetComponent<Image>().color = new Color(0, 0, 0,0);
		Transform card = Instantiate (Tarjeta);	
		card.Find("grid").GetComponent<MeshRenderer>().material.mainTexture = CH_Luis.m_Icon;
		card.SetParent(slot.transform);
		card.position = slot.transform.position + new Vector3 (0f, 0f, 2f);
		GetTextButton(slot).text = CH_Luis.Name;
		GetTextButton(slot).fontSize = textSize;
		
		for (int i = 0; i < nInventoryTotal.Length; i++) {
			nInventoryTotal [i] = 0;
		}

		GameObject[] listado = GameObject.FindGameObjectsWithTag("DiaryObj");
		foreach(GameObject obj in listado) {
			DiaryObj item = obj.GetComponent<DiaryObj>();
			

			//Load Luis inventory according to Type
			if (item && item.ParentObj == CH_Luis &&  item.Status != CharacterStatus_t.none) {


				//Select object inventory slot
				if (item.InventarySlot != null)
				{
					slot = item.InventarySlot;
				}
				else{
					slot =  GetFirstInventoryEmptySlot();
				}
				if (!slot) {
					Debug.Log ("no empty inventory slot found!");
					return;
				}
				
				//SPECIAL CASE: accede a un inventario anterior, estan diferentes objetos en el mismo slot
				//no se puede hacer comprobacion en el bucle
				//If the inventory slot we are about to use belongs to a previous layer
				UpdateFilterLabels((int)item.ObjType);
				if (item.ObjType != nFilter && IsTempSlot(slot.name)==-1) {					
					continue;
				}

				item.InventarySlot = slot;
	
				GetTextButton(slot).name = item.name ;
				slot.layer = takenMask;
				slot.GetComponent<Image>().color = new Color(0, 0, 0,0);
				card = Instantiate (Tarjeta);
				if (card) {
					if (item.m_Icon != null) {
						card.Find ("grid").GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", item.m_Icon);
					}


					card.SetParent (slot.transform);
					card.position = slot.transform.position + new Vector3 (0f, 0f, 2f);
				} 
				
				if (item.Highlight) {
					StartCoroutine(ButtonHighlight(card.Find("grid"),item));
				}

				GetTextButton(slot).text = Translate(item.Name);
				GetTextButton(slot).fontSize = textSize;

				//Animacion de ajuste al texto
				if (item.IsTransition() != Vector3.zero) 
				{
					Debug.Log("Inventary transition "+item.name);
					StartCoroutine (ButtonRestorePos(slot,item.IsTransition(),GetDraggablePos(slot),0.85f));
				}
			}
		}

		//Locking Tabs = Got to tutorial memory so we switch it back to Luis inventory
		if (bLockingTabs) {
			return;
		}
		
		//Load current scene objects
		foreach (GameObject obj in listado) 
		{
			DiaryObj item = obj.GetComponent<DiaryObj>();
			if (item.ParentObj == currentScene && item.Status != CharacterStatus_t.none ) {

				slot = GetFirstSceneEmptySlot ();
				if (!slot) {
					Debug.Log ("no empty scene slot found!");
					return;
				}

				slot.SetActive(true);					
				slot.name = item.name;
				GetTextButton(slot).name = item.name ;
				slot.GetComponent<Image>().color = new Color(0, 0, 0,0);
				card = Instantiate (Tarjeta);
				if (card) {
					if (item.m_Icon != null) {
						card.Find ("grid").GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", item.m_Icon);
					} 
					card.Find ("grid").GetComponent<MeshRenderer> ().material.SetColor ("_Color", new Color (1f, 0.85f, 0.99f, 1));
					card.SetParent (slot.transform);
					card.position = slot.transform.position + new Vector3 (0f, 0f, 2f);
				}
				
				//Check for animations
				if (!newScene && !loadedScene.Contains(item.name)) {
					StartCoroutine (ButtonRestorePos(slot,GetDraggablePos(slot) + new Vector3 (0, 150f, 0),GetDraggablePos(slot),0.85f));
					StartCoroutine (ButtonRotate(slot));
				}
				else if (newScene) {					
					StartCoroutine (ButtonRestorePos(slot,GetDraggablePos(slot) + new Vector3 (0, 150f, 0),GetDraggablePos(slot),0.85f));
				}

				GetTextButton(slot).text = Translate(item.Name);
				GetTextButton(slot).fontSize = textSize;


			}
		}
		

		//Update fonts
		Text[] texts = GameObject.FindObjectsOfType<Text>();
		foreach(Text t in texts)
		{
			t.font=availableFonts[nFontIndex];
		}
	
		
	}
		
	//Returns first slot not occupied in the inventory
	private GameObject GetFirstInventoryEmptySlot()
	{
		foreach (GameObject obj in invSlots) 
		{
			//Reserved for tempral memory notes
			if (IsTempSlot (obj.name) >= 0) {
		
				continue;
			}
			//Reserved for card Luis
			if (obj.name.Equals (CH_Luis.InventarySlot.name)) {

				continue;
			}

			//This slot is already in use
			if (obj.layer == takenMask) {
			
				continue;
			}

			//Find any object in the slot (in case there is an object but our layer has changed)
			GameObject[] listado = GameObject.FindGameObjectsWithTag("DiaryObj");
			bool already = false;
			foreach(GameObject item in listado) {
				DiaryObj diaryObj = item.GetComponent<DiaryObj>(); 
				if (diaryObj.InventarySlot == obj && diaryObj.ObjType == nFilter) {
					already = true;
				}
			}

			//Something is already there
			//This happens because scene items has different layer than the inventory slots
			//So we couldnt use an IDs manager efficiently for this
			if (already) {
				continue;
			}
				
			if (obj.layer == emptyMask) {
				return obj;
			}
		}
			
		//We should always find an empty slot
		return null;
	}

	//Returns first slot not occupied in the scene layer
	private GameObject GetFirstSceneEmptySlot()
	{
		foreach (GameObject obj in sceneSlots) 
		{
			if (!obj.activeSelf) {
				return obj;
			}
		}

		//No more empty slots
		return null;
	}
		
	//Returns base position in the board
	private Vector3 GetDraggablePos(GameObject dragObject)
	{
		if (draggableSlotsQ.Count == 0) {
			return Vector3.zero;
		}

		foreach (drag dg in draggableSlotsQ) {
			if (dg.obj == dragObject) {
				return dg.pos;
			}
		}

		return Vector3.zero;
	}
		

		
	private void ResetTempSlot(int position)
	{
		
		GameObject[] listado = GameObject.FindGameObjectsWithTag("DiaryObj");
		foreach(GameObject obj in listado) {						
			DiaryObj item = obj.GetComponent<DiaryObj>();
			if (item.InventarySlot != null && IsTempSlot(item.InventarySlot.name) == position) {					
				item.InventarySlot = null;
				break;
			}
		}
	}


	public void ButtonClicked(GameObject button)
	{
		
		ColorBlock cb = button.GetComponent<Button>().colors;
		ColorBlock cbInv = button.GetComponent<Button>().colors;
		cb.normalColor = Color.magenta;
		cb.highlightedColor = Color.magenta;
		cbInv.normalColor = Color.gray;
		cbInv.highlightedColor = Color.white;

		Debug.Log("button name pressed: "+button.name);

		if (bLockingTabs || currentPage>0) {
			return;
		}

		if (button.name.Equals("Filter_Inventary")) 
		{
			nFilter = ObjTypes_t.Tool;
			button.GetComponent<Button> ().colors = cb;
		} else {
			GameObject.Find ("Filter_Inventary").GetComponent<Button> ().colors = cbInv;
		}

		if (button.name.Equals("Filter_Locations")) 
		{
			nFilter = ObjTypes_t.Scene;
			button.GetComponent<Button> ().colors = cb;
		} else {
			GameObject.Find ("Filter_Locations").GetComponent<Button> ().colors = cbInv;
		}

		if (button.name.Equals("Filter_Memories")) 
		{
			nFilter = ObjTypes_t.Reference;
			button.GetComponent<Button> ().colors = cb;
		} else {
			GameObject.Find("Filter_Memories").GetComponent<Button>().colors = cbInv;
		}

		ArrangeInventory(false);

	}

	public void Quit()
	{
		SceneManager.LoadScene("intro");
	}


	public void LockingTabs(string tab)
	{
		gameState = tab;

		if (tab.Equals ("lock_scene")) 
		{
			bLockingTabs = true;
			ArrangeInventory (false);
		}

		if (tab.Equals ("unlock_scene")) 
		{
			bLockingTabs = false;
			ArrangeInventory (false);
		}

		if (tab.Equals ("memories_on")) 
		{
			GameObject.Find("Filter_Memories").GetComponent<Button>().enabled=false;
			GameObject.Find("Filter_Locations").GetComponent<Button>().enabled=false;
			GameObject.Find("Filter_Inventary").GetComponent<Button>().enabled=false;

			GameObject.Find ("Filter_Locations").transform.GetChild (0).GetComponent<Text> ().enabled = false;
			GameObject.Find ("Filter_Inventary").transform.GetChild (0).GetComponent<Text> ().enabled = false;
			GameObject.Find ("Filter_Memories").transform.GetChild (0).GetComponent<Text> ().enabled = false;

			//Reset temporal inventory
			for (int i=0;i< tempSlots.Length;i++) {
				ResetTempSlot (i);
			} 
			nFilter = ObjTypes_t.Reference;
			ArrangeInventory (false);
		}

		if (tab.Equals ("memories_off")) 
		{
			GameObject.Find("Filter_Memories").GetComponent<Button>().enabled=true;
			GameObject.Find("Filter_Locations").GetComponent<Button>().enabled=true;
			GameObject.Find("Filter_Inventary").GetComponent<Button>().enabled=true;

			GameObject.Find ("Filter_Memories").transform.GetChild (0).GetComponent<Text> ().enabled = true;
			GameObject.Find ("Filter_Locations").transform.GetChild (0).GetComponent<Text> ().enabled = true;
			GameObject.Find ("Filter_Inventary").transform.GetChild (0).GetComponent<Text> ().enabled = true;
			bLockingTabs = false;
			ArrangeInventory (false);
		}

		//Lock everything for game ending - Termino del juego
		if (tab.Equals ("lock_everything")) 
		{
			foreach (GameObject obj in sceneSlots) 
			{
				obj.GetComponent<Button>().interactable = false;

				MeshRenderer renderer = obj.GetComponentInChildren<MeshRenderer> ();
				if (renderer) {
					renderer.material.SetColor ("_Color", new Color(0.25f, 0.25f, 0.25f, 0.6f));
				}

			}

			foreach (GameObject obj in invSlots) 
			{
				obj.GetComponent<Button>().interactable = false;

				MeshRenderer renderer = obj.GetComponentInChildren<MeshRenderer> ();
				if (renderer) {
					renderer.material.SetColor ("_Color", new Color(0.25f, 0.25f, 0.25f, 0.6f));
				}
			}
		}

		if (tab.Equals ("unlock_everything")) 
		{
			foreach (GameObject obj in sceneSlots) 
			{
				obj.GetComponent<Button>().interactable = true;

				MeshRenderer renderer = obj.GetComponentInChildren<MeshRenderer> ();
				if (renderer) {
					renderer.material.SetColor ("_Color", new Color(1, 0.85f, 0.99f, 1));
				}

			}

			foreach (GameObject obj in invSlots) 
			{
				obj.GetComponent<Button>().interactable = true;

				MeshRenderer renderer = obj.GetComponentInChildren<MeshRenderer> ();
				if (renderer) {
					renderer.material.SetColor ("_Color", new Color(1, 1, 1, 1));
				}
			}
		}
	}

	//Returns -1 if slot name isn't one of the temp memories
	//The position if it is one
	private int IsTempSlot(string slotName)
	{
		for (int i = 0; i < tempSlots.Length; i++) {
			if (tempSlots [i].name.Equals (slotName)) {return i;}	
		}
		return -1;
	}

	//In case we want to assign card to slot
	private bool IsEmptySlot(GameObject slot)
	{
		foreach (GameObject obj in invSlots) 
		{
			if (obj == slot && obj.layer == emptyMask) {
				return true;
			}
		}
		return false;
	}

	void RegisterInt(string name) {
		for (int i = 0; i < InteractionArray.Length; i++) {
			
			if (InteractionArray[i].Equals(name)) {
				break;
			} else if (InteractionArray[i].Contains(".")) {
				InteractionArray[i] = name;
				break;
			}
		}
	}
		
	private bool Interaction(GameObject buttonPair1, GameObject buttonPair2 )
	{

		if (currentPage > 0 || bGameEnded) {
			return false;
		}

		bool newScene = false;
		Transform child1 = buttonPair1.transform.GetChild (0);
		Transform child2 = buttonPair2.transform.GetChild (0);
		
		string sourceButtonName = child1.GetComponent<Text> ().name;
		string targetButtonName = child2.GetComponent<Text> ().name;

		//Check if we only want to interact with one object by draging into player inventory
		//In that case we only update
		if (buttonPair1.tag != "SceneSlot" && IsEmptySlot(buttonPair2) && sourceButtonName != CH_Luis.name) {

			GameObject[] list1 = GameObject.FindGameObjectsWithTag("DiaryObj");
			foreach(GameObject item in list1) {
				DiaryObj sourceObj = item.GetComponent<DiaryObj>(); 
				if (item.name.Equals(sourceButtonName)) {
					sourceObj.InventarySlot = buttonPair2;
					ArrangeInventory(false);
					return false;
				}
			}
		}

		//Check transitions
		GameObject[] list = GameObject.FindGameObjectsWithTag("Interaction");
		int totals = 0;
		foreach(GameObject obj in list) {
			
			Interact item = obj.GetComponent<Interact>();
			if (item != null) {
				if (item.TargetObj != null) {
					if (item.EmitterObj != null) {

						if((item.TargetObj.name.Equals(sourceButtonName) && item.EmitterObj.name.Equals(targetButtonName)) ||
							(item.TargetObj.name.Equals(targetButtonName) && item.EmitterObj.name.Equals(sourceButtonName))){

							//Paso esto porque a veces se duplicaban los pasillos salian 
							//2 pasillos encadenados y se intercambiaban de pronto
							if((item.TargetObj.ObjType == ObjTypes_t.Scene &&
								item.EmitterObj == CH_Luis &&
								currentScene == item.TargetObj)
								||
								(item.EmitterObj.ObjType == ObjTypes_t.Scene &&
								 item.TargetObj == CH_Luis &&
								 item.EmitterObj == currentScene))
							{
								return false;
							}
						
							Debug.Log(" Interaction "+item.TargetObj.name+" * "+sourceButtonName+" // "+item.EmitterObj.name+" * "+targetButtonName);
							
							//Reset highlight elements
							item.TargetObj.Highlight=false;
							item.EmitterObj.Highlight=false;
						
							//Open new location only if we are traveling not when Luis is giving objects
							if ((item.TargetObj.ObjType == ObjTypes_t.Scene && item.EmitterObj == CH_Luis) ||
						    	(item.EmitterObj.ObjType == ObjTypes_t.Scene && item.TargetObj == CH_Luis)) 
							{
								if (item.UpdateTarget(false)) {
									totals++;
								}
								RegisterInt(item.name);
								LoadScene(item.TargetObj);
								newScene = true;
							}
							else 
							{
								if (item.UpdateTarget(false)) {
									totals++;
								}
								RegisterInt(item.name);
								ArrangeInventory(false);
							}

							if (totals >= 1) {
								particleInteraction.Play();

								//We locate the particle above the last element
								if (buttonPair1.transform.position.y>buttonPair2.transform.position.y) { 
									GameObject.Find("R_empty").transform.position = buttonPair1.transform.position - new Vector3(0f,0f,20f);
								} else {
									GameObject.Find("R_empty").transform.position = buttonPair2.transform.position - new Vector3(0f,0f,20f);
								}

								int index = sFullLog.Count-1;
								float fheight = textAreas[index].GetComponent<Text>().preferredHeight;

								StartCoroutine (ButtonRestorePos(particleInteraction.gameObject,
									GetDraggablePos(buttonPair2) - new Vector3(0f,0f,20f),
									textAreas[index].GetComponent<Text>().transform.position - new Vector3(0f,fheight,10f),1f));
								break;
							}					
						}
					}
				}
			}
		}

		//// Quick description to object for feedback purposes
		if (totals == 0) {
			if (targetButtonName==CH_Luis.name || sourceButtonName == CH_Luis.name) {
				string sName = (sourceButtonName == CH_Luis.name) ? targetButtonName : sourceButtonName;
				GameObject[] listado = GameObject.FindGameObjectsWithTag("DiaryObj");
				foreach (GameObject obj in listado) {
					if (sName == obj.name) {
						DiaryObj source = obj.GetComponent<DiaryObj>(); 
						LogText (source.Desc);
						source.Highlight =false;

						int index = sFullLog.Count-1;
						float fheight = textAreas[index].GetComponent<Text>().preferredHeight;
						particleInteraction.Play ();
						StartCoroutine (ButtonRestorePos(particleInteraction.gameObject,
							GetDraggablePos(buttonPair2) - new Vector3(0f,0f,20f),
							textAreas[index].GetComponent<Text>().transform.position - new Vector3(0f,fheight,10f),1f));
						break;
					}
				}

			}
			else {
				Debug.Log ("no interaction");
				particleDeny.transform.position = buttonPair2.transform.position - new Vector3(0f,0f,4f);
				particleDeny.Play();
			}
		}

		return newScene;

	}
		

	private IEnumerator PlayMusic(AudioClip clip) {
		
		//Fade out current playing track
		float stockVolume = gameMusic.volume;
		if (gameMusic.isPlaying) {
			float decrement = stockVolume / 100.0f;
			for (float t=0.0f;t<=1;t+=Time.deltaTime*0.5f) {
				if (gameMusic.volume>0) {
					gameMusic.volume -= decrement;
				}
				yield return null;
			}
			gameMusic.Stop ();
		}

		//Once the current music has faded out we play the new track
		gameMusic.volume = stockVolume;
		gameMusic.PlayOneShot (clip);
	}

	private void PlayMusic(AudioClip clip, bool end)
	{
		if (bGameEnded) {
			return;
		}

		StartCoroutine (PlayMusic (clip));

		if (end) 
		{
			bGameEnded = true;
			LockingTabs ("lock_everything");
		}

	}

	//Annoying process in order to know how many clues can we print in one page
	//We need first a simulation step and then a real printing step
	//Labels are text fields of tipper size to remain selectable with each character size
	private float CreateTextLabels(float height, bool simulation=false, bool tight=false, bool archivedPage = false)
	{
		//Text mesh generation:
		//Text are already in the full line mode rather than seaparated by returns
		//So it's our duty to split sentences if they length more than the horizontal panel size
		for (int i = 0; i < sFullLog.Count; i++) {
			bool hi = false;
			bool cen = false;
			bool end = false;
			string final = sFullLog[i];
			string replace = sFullLog[i];

			if (!simulation) {
				textAreas[i].SetActive(true);

				//Text with format
				if (sFullLog[i].Contains("<cen>")) {
					cen = true;
					final = replace.Replace ("<cen>", string.Empty);
					replace = final;
				}

				if (sFullLog[i].Contains("<hi>")) {
					hi = true;
					final = replace.Replace ("<hi>", string.Empty);
					replace = final;
				}

				if (sFullLog[i].Contains("<end>")) {
					end = true;
					final = replace.Replace ("<end>", string.Empty);
					replace = final;
				}

				//Tracks
				if (sFullLog[i].Contains("<play=")) {
					int start = replace.IndexOf("=");
					int end2= replace.IndexOf(">");
					string clipName = replace.Substring(start+1, replace.Length-start-Mathf.Abs(end2-replace.Length)-1);
					Debug.Log("clip name: "+clipName);

					final = replace.Replace ("<play="+clipName+">", string.Empty);
					replace = final;


					//We rewrite to erase the command without need to duplicate data
					sFullLog[i] = final;

					if (!archivedPage) {
						foreach (AudioClip clip in audioClips) {
							if (clip.name.Equals(clipName)) {
								PlayMusic(clip,end);
							}
						}

					}
				}
			}
				
			textAreas[i].GetComponent<Text> ().text = final;
			textAreas[i].GetComponent<Text>().fontSize = textSize;
			textAreas[i].GetComponent<Text> ().fontStyle = hi ? FontStyle.BoldAndItalic : FontStyle.Normal;
			textAreas[i].GetComponent<Text> ().color = hi ? new Color (0.35f, 0.37f, 0.13f) : Color.black;
			textAreas [i].GetComponent<Text> ().lineSpacing = tight ? 1.0f : flLineSpacing;
			textAreas [i].GetComponent<Text> ().alignment = cen? TextAnchor.MiddleCenter :	TextAnchor.UpperLeft;
			textAreas[i].GetComponent<Text>().rectTransform.anchoredPosition = new Vector3 (-300, height,-30);

			height-= (textAreas[i].GetComponent<Text>().preferredHeight-27*(2-flLineSpacing));


		}

		return height;
	}
		
	public void LogText(string text, logTypes_t type = logTypes_t.LOG_NONE, bool oldPage = false)
	{
		string translated = Translate (text);
		
		if (translated == null) {
			translated = text;
		}
		
		sFullLog.Add (translated);
		
		bool tighter =false;
		
		float height = (sceneImage.enabled ? -15 : +215);
		height = CreateTextLabels (height, true, tighter, oldPage);
		
		//If there's only one string and we simulate it's too big we can make is slightly more tighter so the player
		//doesnt have to flip the page twice. This creates consistency in printing. Turning the page just because
		//there's a big image inevitably breaks the reading flow 
		if (height < -370 && sFullLog.Count == 1) {
			tighter = true;
		}
		
		height = (sceneImage.enabled ? -15 : +215);
		//Create real labels
		height = CreateTextLabels (height,false, tighter, oldPage);
		//Ends of this page and we have no room anymore -> Remove the last label and turn page
		if (height < -370)
		{
			LoadScene(null,true,text);
			return;
		}

		//Extra features
		//Save records to differentiate log notes and titles
		if (!oldPage) {
			sFullLogNotTrans.Add (text);
		}

		if (!oldPage) {
			//Coroutines for fake typing
			StartCoroutine(TextHighlight(textAreas[sFullLog.Count-1].GetComponent<Text>()));
		}
		
	}
		

	//With this method we can print on the UI the text we'll be used to read
	IEnumerator TextHighlight(Text text)
	{
		
		string fullText = text.text;
		int characters = text.text.Length;
		int cropped = 1;

		Color original = text.color;

		while (cropped < characters) {

			//the user may has close the page in the meantime
			if (!text.gameObject.activeSelf) {
				yield break;
			}

			string crop = fullText.Substring(0,cropped);
			//Don't eliminate non finished tags - It may break text processing

			if (crop.Contains("<")) {
				break;
			}

			text.text = crop;

			//Speed in terms of chars per frame
			cropped+=Mathf.Clamp(fullText.Length / def_TextSpeed, 3, 10);

			//Not frame dependant time
			yield return new WaitForSeconds(0.01f);
		}
		text.color = original;

		//Make sure we print full scenes
		text.text=fullText;

	}
		
	//Line cast after a button a clicked:
	//This includes inventory buttons but not external user interface as settings buttons
	public GameObject RaycastMouse(GameObject ignoreObject = null)
	{
		
		if (InMenu ()) {
			return null;
		}
		
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = Input.mousePosition;
		pointerEventData.pointerId = -1;
		
		var RaycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, RaycastResults);
			
		for(int i=0;i<RaycastResults.Count;i++) 
		{

			if (RaycastResults[i].gameObject.tag == "InventarySlot" || RaycastResults[i].gameObject.tag == "SceneSlot") 
			{
				//We only want the button itself
				if (ignoreObject == null) {
					{
						if (RaycastResults[i].gameObject.GetComponent<Button>())
						{
							return RaycastResults[i].gameObject;
						}
					}
				}

				//Says when an item has been dropped into a different button
				if (ignoreObject != null) {
					if (ignoreObject != RaycastResults[i].gameObject) {
						if (RaycastResults[i].gameObject.GetComponent<Button>()) {

							Transform child = RaycastResults[i].gameObject.transform.GetChild(0);
							string val = child.GetComponent<Text> ().name;
							Debug.Log("dropped on "+val);

							return RaycastResults[i].gameObject;
						}
					}
				}
			}

		}
		return null;
		
	}



	void Update () {

		//Drag buttons
		bool holdingObject = dragButton!=null;

		if (flWaitTime<Time.time && Input.GetMouseButton (0)) {
			if (holdingObject || (dragButton = RaycastMouse()) != null ) 
			{
				//If we are not in the inventory options menu
				if (!MenuCanvas.GetComponent<Canvas> ().isActiveAndEnabled && !OptionsCanvas.GetComponent<Canvas> ().enabled) 
				{
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					if (!holdingObject) {
						vDragButtonOldPos = GetDraggablePos(dragButton);
					}
					if (Physics.Raycast (ray, out hit)) {
						Vector3 pos = hit.point;
						pos.z -= 25.0f;
						dragButton.transform.SetAsLastSibling();
						dragButton.transform.position = pos;
					}

				}
			}
		} 
			
		//Leave the object in the original position when released
		if (holdingObject && !Input.GetMouseButton (0) && flWaitTime<Time.time) {
			GameObject buttonPair2 = RaycastMouse (dragButton);
			flWaitTime = Time.time + 0.5f;

			Vector3 vecOld = vDragButtonOldPos;
			vecOld.z += 20.0f;
			Vector3 vecCur = dragButton.transform.position;
			if (buttonPair2) {

				//In a second version we'll have to reinterpret this target button
				//because we've selected the inscription and not the tooltip
				Debug.Log ("source: " + dragButton + " target " + buttonPair2 + Time.time);
				Interaction (dragButton, buttonPair2);
			}
			StartCoroutine (ButtonRestorePos (dragButton, vecCur, vecOld, 5.0f));
			dragButton = null;
		}


		//Escape:
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Debug.Log ("menu ");
			Menu();
		}

		//F5
		//Manual Save but we are also saving when changing location
		if (Input.GetKeyUp(KeyCode.F5))
		{
			SaveGame ();
		}

		//F8
		//Manual Load - Cargar Juego
		if (Input.GetKeyUp(KeyCode.F8))
		{
			LoadGame();
		}

		//FlipPage
		if (!goBackwardPage) {
			goBackwardPage = Input.GetKeyUp (KeyCode.LeftArrow);
		}

		if (!goForwardPage) {
			goForwardPage = Input.GetKeyUp (KeyCode.RightArrow);
		}

		if (!pageSwitchActive && (goBackwardPage || (goForwardPage && currentPage>0)))
		{

			//Actualizamos una variable de seguimiento para poder paginar
			bool goForward=false;
			if (goBackwardPage) {
				goForward = true;
				currentPage++;	
			} else {
				currentPage--;
			}

			if (goForward && BackPageTip.enabled) {
			BackPageTip.enabled=false;
				FrontPageTip.enabled=true;
				FrontPageTip.text=Translate(FrontPageTip.text);
			}
			if (!goForward && FrontPageTip.enabled) {
				FrontPageTip.enabled=false;
			}

			if (currentPage > 0) {
				LockingTabs ("lock_everything");
			} else if (!bGameEnded) {
				LockingTabs ("unlock_everything");
			}
				

			int startIndex = 0;
			int endIndex = 0;
			int pages = 0;

			goBackwardPage = false;
			goForwardPage = false;

			//Same mechanic as js loader
			for (int i=sFullLogNotTrans.Count-1;i>-1;i--) {
				if (sFullLogNotTrans[i] == "/") {
					pages++;
				}
				if (endIndex == 0 &&  pages ==  currentPage) {
					endIndex = i;
					if (pages == 0) {
						endIndex++;
					}
				}
				if (startIndex == 0 &&  pages ==  currentPage+1) {
					startIndex = i+1;
					break;
				}
			}
			
			//We couldn't find the any more pages
			if (endIndex == 0) {
				if (goForward)
				{
					currentPage--;	
				}
				return;
			}
			
			Debug.Log("start index: "+startIndex +" / end index "+endIndex);

			//We first clean the inventory lists
			StopAllCoroutines();

			for(int i=0;i<sFullLog.Count;i++){
				textAreas[i].GetComponent<Text>().color = new Color(0, 0,0, 255);
				textAreas[i].SetActive(false);
			}
			sFullLog.Clear();
		
			//Create next page
			diarioCamera.targetTexture = (diarioCamera.targetTexture == renderText1) ? renderText2 : renderText1;

			if (goForward) {
				if (hojaAnimacion.gameObject.activeSelf) {
					StartCoroutine (PageSwitchReverse (hojaAnimacion2, hojaAnimacion));
				} else {
					StartCoroutine (PageSwitchReverse (hojaAnimacion, hojaAnimacion2));
				}
			} else {
				if (hojaAnimacion.gameObject.activeSelf) {
					StartCoroutine (PageSwitch (hojaAnimacion));
					hojaAnimacion2.gameObject.SetActive (true);
				} else {
					StartCoroutine (PageSwitch (hojaAnimacion2));
					hojaAnimacion.gameObject.SetActive (true);
				}
			}

			for (int i = startIndex; i < endIndex; i++) {
				
				if (i == startIndex) {
					if (sFullLogNotTrans [i] == "*") {
						sceneImage.enabled = false;	
					} else {
						sceneImage.enabled = true;

						Texture sceneTexture = Resources.Load<Texture> ("backgrounds/" + sFullLogNotTrans [i]);
						sceneImage.material.SetTexture ("_MainTex", sceneTexture);
						sceneImage.texture = sceneTexture;
						sceneImage.material.SetFloat ("_Blend", 0.0f);
					}
				} else {
					LogText (sFullLogNotTrans [i],logTypes_t.LOG_NONE,true);
				}
					
			}
		}

	}


	public void StartImageTransition(Texture newImage, float time)
	{

		sceneImage.material.SetTexture ("_MainTex2", newImage);
		StartCoroutine (ImageTransition(time,newImage));
	}


	//Our own transition as iTween is ok but can't make it as art driven as this is
	IEnumerator ImageTransition(float duration, Texture newImage)
	{
		float lerp = 0.0f;

		while (lerp <= duration) {
				
			lerp += Time.deltaTime;
			sceneImage.material.SetFloat ("_Blend", lerp);
			yield return null;
		}
	}
		
	//We keep 2 positions: buttons are fix drop zone for the drag objects
	//They return to its original place when they are left
	//Buttons has 2 components each to be able to show a tooltip when the user mouses over it
	//it overlaps but it's invisible and acts as entry for the input
	//Notes as dragButton are unique for each scene and loaded in each new scene
	//We recall it when we dont want to register that item because it came through a new page
	private IEnumerator ButtonRestorePos(GameObject button, Vector3 curPos, Vector3 oldPos, float speed = 5.0f) 
	{
		Debug.Log("button transition for "+button.name);
		speed*=Random.Range (0.8f, 1.1f);

		float i = 0.0f;
		while (i<1.0f) 
		{
			i+=speed* Time.deltaTime;
			button.transform.position = Vector3.Slerp(curPos, oldPos, i);

			//Leave transition flag if user has interacted again with a draggable
			if (dragButton == button && flWaitTime < Time.time) 
			{
				break;
			}
			yield return null;
		}
	}

	//Brighs up an elements as new stuff is comming
	//Important to show user what's worth to doible-check
	//DiaryObj are iteractiv. Coroutine will be stopped when Highlight flag is set to false
	private IEnumerator ButtonHighlight(Transform button, DiaryObj item) 
	{

		Color defaultC = button.GetComponent<MeshRenderer>().material.GetColor("_Color");
		while(button != null && item.Highlight) {

			if (button) {
				float val = Mathf.PingPong(Time.time*0.45f, 0.3f);
				val+=0.7f;
				button.GetComponent<MeshRenderer>().material.SetColor("_Color",new Color(val,val,val,1.0f));
			} 
			yield return new WaitForSeconds(0.01f);


		}
			
		if (button) {
			button.GetComponent<MeshRenderer>().material.SetColor("_Color",defaultC);
		}
	}

	//Coroutine called when an item is desplay and it's new
	private IEnumerator ButtonRotate(GameObject button)
	{

		button.transform.GetComponent<Button>().transform.Rotate (new Vector3 (0f, 0f, 3f));
		yield return new WaitForSeconds(0.2f);
		button.transform.GetComponent<Button>().transform.Rotate (new Vector3 (0f, 0f, -3f));
		yield return new WaitForSeconds(0.2f);
		button.transform.GetComponent<Button>().transform.Rotate (new Vector3 (0f, 0f, 3f));
		yield return new WaitForSeconds(0.2f);
		button.transform.GetComponent<Button>().transform.Rotate (new Vector3 (0f, 0f, -3f));

	}


	//Translate a string with the loaded language file
	public string Translate(string text)
	{
		//Translation queue is created so all strings are in a couple sequence
		//We look for a match to the english string. It will use that position in the 
		//translated queue to return the text
		int index = 0;
		
		foreach (string head in TranslationHeads) {


			if (head.Equals (text)) {
				return TranslationStrings.ElementAt (index);
			}
			index++;
		}
		
		//Sometimes we pass tips or tags that wont be translated in any way
		Debug.Log("no translation exists for "+text);
		return text;
	}
		
	//Read the language .txt file
	public void LoadTranslation()
	{
		TranslationStrings = new Queue<string>(100000);
		TranslationHeads = new Queue<string>(100000);

		LoadTextStrings ();
	}
		
	//Takes the language file and split it in strings by %, removing *
	//First ocurrence always means head language in order to work
	//Strings array length always has to match Translation array length
	public void LoadTextStrings()
	{
		
		TextAsset bindData= (TextAsset)Resources.Load(GetLanguageFileName(), typeof(TextAsset));

		if (bindData == null) {
			Debug.Log ("Warning: language file not found "+GetLanguageFileName());
		}

		string allTexts = bindData.text;
		string allTextsNew = allTexts.Replace ("*", string.Empty);
		char[] splitter = {'%'};

		string[] alltranslations= allTextsNew.Split(splitter);


		foreach (string entry in alltranslations) {
			
			if (TranslationHeads.Count == TranslationStrings.Count) {
				TranslationHeads.Enqueue (entry);
			} else {
				TranslationStrings.Enqueue (entry);
			}
	
		}
		
		Debug.Log ("Loaded " + TranslationStrings.Count.ToString () + " string for " + GetLanguageFileName ());
	}
		
	private string GetLanguageFileName()
	{
		string language ="spa";
		
		if (PlayerPrefs.GetInt("Language",0)==0) {
			language="eng";
		}
		return "language_"+language;
	}
	


	//Load game current inventory, diary pages and vairables like the name of ther location of the player
	//Load records is done after this and it also erase any tooltips - It's meant to create the current previous layer
	public void LoadGame() 
	{
		if (File.Exists (Application.persistentDataPath + "/gamesave.save")) {

			BinaryFormatter bf = new BinaryFormatter ();
			using FileStream file = File.Open (Application.persistentDataPath + "/gamesave.save", FileMode.Open);
			Save save = (Save)bf.Deserialize (file);
			file.Close ();
			
			//We only load objects that already exists
			for (int i = 0; i < save.GameObjName.Count; i++) {
				
				GameObject obj = GameObject.Find (save.GameObjName [i]);
				if (obj == null) {
					continue;
				}
				DiaryObj diaryObj = obj.GetComponent<DiaryObj> ();
				diaryObj.Name = save.Name [i];
				diaryObj.Desc = save.Desc [i];
				
				if (save.m_Icon [i] != "null") {
					diaryObj.m_Icon = Resources.Load<Texture>("iconos/" + save.m_Icon [i]);
				}
				
				if (save.m_IconLarge [i] != "null") {
					diaryObj.m_IconLarge = Resources.Load<Texture>("backgrounds/" + save.m_IconLarge [i]);
				}
				diaryObj.ObjType = (ObjTypes_t)save.ObjType [i];

				diaryObj.ContainerType = (ContainerStatus_t)save.ContainerType [i];
				diaryObj.Status = (CharacterStatus_t)save.Status [i];

				if (GameObject.Find (save.ParentObj [i])) {
					diaryObj.ParentObj = GameObject.Find (save.ParentObj [i]).GetComponent<DiaryObj> ();
				} 
				
				GameObject slot = GameObject.Find (save.InventarySlot [i]);
				if (slot) {
					diaryObj.InventarySlot = slot;
				}
				diaryObj.Highlight = save.Highlight [i];
			}
				
			//Load current scene we are traveling on
			if (GameObject.Find (save.currentScene)) {
				DiaryObj scene = GameObject.Find (save.currentScene).GetComponent<DiaryObj> ();
				bLoadingGame = true;
				LoadScene(scene);
				bLoadingGame = false;
			}

			//Load top panel inventory config
			GameObject[] elements = FindObjectsOfType (typeof(GameObject)) as GameObject[];
			foreach (GameObject obj in elements) {
				if (obj.layer == LayerMask.NameToLayer ("hint")) {
					obj.SetActive (false);
				}
			}
				
				
			//Load scene inventary style
			elements = GameObject.FindGameObjectsWithTag("Highlight");
			foreach (GameObject obj in elements) 
			{
				obj.SetActive(false);
			}
				
			//Turn off menu
			if (MenuCanvas.GetComponent<Canvas> ().isActiveAndEnabled) {
				MenuCanvas.GetComponent<Canvas> ().enabled = false;
			}
				
			titleArea.text = null;
			bLoadedgame = true;
			LoadRecordData ();

			Debug.Log ("Game Loaded");
		} else {
			Debug.Log ("No game saved!");
		}
		
	}

	///Similar to load game
	public void SaveGame() 
	{

		Save save = CreateSaveGameObject ();
		
		BinaryFormatter bf = new BinaryFormatter ();
		
		FileStream file = File.Create (Application.persistentDataPath + "/gamesave.save");
		bf.Serialize (file, save);
		file.Close ();
		
		SaveRecords ();

		//Turn Menu off
		if (MenuCanvas.GetComponent<Canvas> ().isActiveAndEnabled) {
			MenuCanvas.GetComponent<Canvas> ().enabled = false;
		}
		
		Debug.Log ("Game Saved");
		
	}

	//Additional data we want to save in the current game
	private Save CreateSaveGameObject()
	{
		Save save = new Save();

		GameObject[] listado = GameObject.FindGameObjectsWithTag("DiaryObj");
		foreach(GameObject obj in listado) {						
			DiaryObj item = obj.GetComponent<DiaryObj>();
			save.GameObjName.Add(item.name);
			save.Name.Add(item.Name);
			save.Desc.Add(item.Desc);
			if (item.m_Icon != null) {
				save.m_Icon.Add(item.m_Icon.name);
			} else {
				save.m_Icon.Add("null");
			}
			if (item.m_IconLarge != null) {
				save.m_IconLarge.Add(item.m_IconLarge.name);
			} else {
				save.m_IconLarge.Add("null");
			}
			save.ObjType.Add((int)item.ObjType);
			save.ContainerType.Add((int)item.ContainerType);
			save.Status.Add((int)item.Status);
			if (item.ParentObj != null ) {
				save.ParentObj.Add(item.ParentObj.name);
			} else {
				save.ParentObj.Add("null");
			}
			if (item.InventarySlot != null ) {
				save.InventarySlot.Add(item.InventarySlot.name);
			} else {
				save.InventarySlot.Add(string.Empty);
			}
			save.Highlight.Add(item.Highlight);
		}
		
		//Save current scene
		save.currentScene = currentScene.name;
			
		return save;
		
	}

	//Save to disk progress
	private void SaveRecords()
	{
		//Create the XML Dcoument
		XmlDocument xmlDoc = new XmlDocument( );
 		XmlElement data = xmlDoc.CreateElement ("Data");
		xmlDoc.AppendChild (data);
			
		XmlElement state = xmlDoc.CreateElement ("State");
		state.InnerText = gameState;
		data.AppendChild (state);
			
		bool page = false;
		XmlElement pageNew = null;
		//Split Scene / pages
		for (int i=0;i<sFullLogNotTrans.Count;i++) {
			if (sFullLogNotTrans[i] == "/") {
				page = true;
			}
			else if (page)
			{
				pageNew = xmlDoc.CreateElement ("page");
				XmlElement scene = xmlDoc.CreateElement("graph_name");
				scene.InnerText = sFullLogNotTrans[i];
				pageNew.AppendChild(scene);
				page=false;
			}
			else {
				XmlElement desc = xmlDoc.CreateElement("par");
				desc.InnerText = sFullLogNotTrans[i];
				pageNew.AppendChild(desc);
				data.AppendChild (pageNew);
			}
		}

		//save into file
		StreamWriter sw = File.CreateText(filepath);
		xmlDoc.Save(sw);
		sw.Close();


		//Guardamos archivo con los elementos de exploracion para que despues
		//podamos seber cuanto por ciento de exploracion tiene los juegadores
		string text = string.Empty;
		for (int i = 0; i < InteractionArray.Length; i++) {
			text += InteractionArray [i] + ",";
		}
		File.WriteAllText(IntPath,text);


	}
		
	//Load onto RAM comming from disk
	private void LoadRecordData()
	{
		sFullLogNotTrans.Clear ();
		using XmlReader reader = XmlReader.Create (filepath);
		XmlDocument xmlDoc = new XmlDocument ();  
		xmlDoc.Load(reader);
		//First element is the main data node - This builds the entire scene
		//Inside will be all the log data with image scene transitions
		XmlNodeList parentNode = xmlDoc.GetElementsByTagName ("Data"); 
		XmlNode dataNode = parentNode.Item (0);
		XmlNodeList dataChildNode = dataNode.ChildNodes;
		gameState = dataChildNode.Item (0).InnerText;
				
		for(int i = 0; i < parentNode.Count; i++)  
		{ 
					
			XmlNode headNode = parentNode.Item(i);   
			XmlNodeList childNodeList = headNode.ChildNodes;    
					
			int pageTimes = 0;
			//The pages follow the State element read above
			for (int l = 1; l < childNodeList.Count; l++)  
			{
				XmlNode aPageNode = childNodeList.Item(l);
				XmlNodeList crossTag = aPageNode.ChildNodes; 
				int count = 0;
				foreach (XmlNode childNode in crossTag) 
				{

					if (count == 0) {
						sFullLogNotTrans.Add ("/");
						sFullLogNotTrans.Add (childNode.InnerText);

					} else {
						sFullLogNotTrans.Add (childNode.InnerText);
					}
					count++;
				}
				pageTimes++;
			}


		}
				
		if (gameState.Length > 0) {
			LockingTabs (gameState);
		}
				
		reader.Close (); 

		//Loads interaction strings
		if (File.Exists (IntPath)) 
		{
			using StreamReader file = new StreamReader(IntPath);
			string text = file.ReadLine();
			InteractionArray = text.Split(',');
			file.Close();
		} else {
			bShowExploration = false;
		}


	}
		
	//UI METHODS
	public void CloseOptions()
	{

		if (OptionsCanvas.GetComponent<Canvas>().enabled) {
			OptionsCanvas.GetComponent<Canvas>().enabled =false;
		}

		//Apply resolution if changed
		if (newResolution != -1) {
			Screen.SetResolution(resolutions [newResolution].width, resolutions [newResolution].height, fullScreen);
			newResolution = -1;

		}
		else {
			Screen.fullScreen = fullScreen;
		}

		PlayerPrefs.SetInt("ScreenMode",fullScreen ? 1 : 0);
		PlayerPrefs.Save ();
		CameraBlur Blur = Camera.main.GetComponent<CameraBlur> ();
		Blur.SetOff ();
	}


	public void Options()
	{
		Debug.Log ("options");

		if (OptionsCanvas.GetComponent<Canvas>().enabled) {
			OptionsCanvas.GetComponent<Canvas>().enabled=false;
			MenuCanvas.GetComponent<Canvas>().enabled=false;
		} else {
			MenuCanvas.GetComponent<Canvas>().enabled=false;
			OptionsCanvas.GetComponent<Canvas>().enabled=true;
		}

	}
		
	public void Menu()
	{ 
		//Exploration
		GameObject[] items = GameObject.FindGameObjectsWithTag ("Interaction");
		int totals = 0;
		for (int i = 0; i < items.Length; i++) {
			if (items [i].name.Contains ("II_")) {
				continue;
			} 
			totals++;
		}

		int real = 0;
		for (int i = 0; i < InteractionArray.Length; i++) {

			if (!InteractionArray [i].Contains (".")) {
				real++;
			} else {
				break;
			}
		} 

		Debug.Log ("Exploration: " + real + " " + totals);
		GameObject exp = GameObject.Find ("Exploration");
		if (exp) {
			Text percent = exp.GetComponent<Text> ();
			if (bShowExploration) {

				percent.text = Translate ("UI.Exploration") + " " + (int)((float)real / totals * 100.0f) + "%"; 

			} else {
				percent.text = string.Empty;
			}
		}



		if (MenuCanvas.GetComponent<Canvas>().enabled || OptionsCanvas.GetComponent<Canvas>().enabled) {
			MenuCanvas.GetComponent<Canvas>().enabled=false;
			OptionsCanvas.GetComponent<Canvas>().enabled=false;
			CameraBlur Blur = Camera.main.GetComponent<CameraBlur> ();
			Blur.SetOff ();
		} else {
			MenuCanvas.GetComponent<Canvas>().enabled=true;
			OptionsCanvas.GetComponent<Canvas>().enabled=false;
			CameraBlur Blur = Camera.main.GetComponent<CameraBlur> ();
			Blur.SetON ();
		}
	}
		
	private bool InMenu()
	{
		if (OptionsCanvas.GetComponent<Canvas>().enabled || MenuCanvas.GetComponent<Canvas>().enabled) {
			return true;
		}
		return false;
	}
		
	private void AudioVolumeSliderCallBack(float value)
	{
		Debug.Log ("Audio volume changed");
		gameMusic.volume = value * 0.1f;
		PlayerPrefs.SetInt("Volume",(int)value);
		PlayerPrefs.Save();
	}

	//Just as a simulation
	private void ResolutionSliderCallBack(int value)
	{

		if (value >= resolutions.Length || value<0) {
			return;
		}

		newResolution = value;
		ResolutionWindow.text = resolutions [value].width + " x " + resolutions [value].height;
	}

	public void ToggleShadows()
	{
		if (QualitySettings.shadows == ShadowQuality.Disable) 
		{
			QualitySettings.shadows = ShadowQuality.All;
			PlayerPrefs.SetInt("Shadows",1);
			PlayerPrefs.Save();
		} else {
			QualitySettings.shadows = ShadowQuality.Disable;
			PlayerPrefs.SetInt("Shadows",-1);
			PlayerPrefs.Save();
		}
	}


	public void WindowedSwitch()
	{



		if (fullScreen) 
		{
			fullScreenToggle.isOn = fullScreen = false;
		} else {
			fullScreenToggle.isOn = fullScreen = true;
		}
	
	}



} //End of Class
