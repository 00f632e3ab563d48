/*
 * Sets up how a loaded scene is drawn for one of three ShowType modes, showing one camera of
 * camers at a time. Overlay modes give each camera a PictureOverlay, fed with its reflection and
 * shadow textures and the intensities rFlect and sFlect, and show the matching background texture
 * through MasterControl's image. Panorama mode caches the materials of children named "1" to "6"
 * under the shadow and reflection parents, sets their alpha, and points the scene experience's
 * TBDragTarget at the active camera. Awake tags the object "surface" so TBDragTarget can find it
 * and cycle cameras; MasterControl's cover is switched on at enable in overlay modes and off at
 * destroy.
 */
using UnityEngine;
using UnityEngine.UI;


public class SurfaceBackground : MonoBehaviour {

	public ShowType sceneShowType;
	/// <summary>
	/// In overlay modes reflex, shadow and background are indexed by camera position, so each needs
	/// at least camers.Length entries. reflexM is only cleared in OnDestroy.
	/// </summary>
	public Texture[] reflex;
	public Texture[] background;
	public Texture[] shadow;
	public Texture[] reflexM;
	public GameObject objReflexParent;
	public GameObject objBackgroundParent;
	public GameObject objShadowParent;
	public GameObject[] camers;
	/// <summary>
	/// Reflection and shadow intensities. They go to PictureOverlay in overlay modes and become
	/// material alpha in panorama.
	/// </summary>
	public float rFlect = 0.8f;
	public float sFlect = 1f;
	/// <summary>
	/// Index of the active camera, advanced by ChangeCamers.
	/// </summary>
	private int intNow;
	private Rect drawRect;
	private MasterControl masterControl;
	private PictureOverlay picOverlay;
    /// <summary>
    /// Filled by SetModel in panorama mode and read by PanoramaSetReflect, which needs them set
    /// first. The six entries match children "1" to "6".
    /// </summary>
    private Material[] shadow_Material_Array = new Material[6];
    private Material[] reflect_Material_Array = new Material[6];



	
	// Use this for initialization
	void Awake ()
    {

		transform.gameObject.tag = "surface" ;
		masterControl = GameObject.FindWithTag("MasterControl").GetComponent<MasterControl>();
		
		intNow=0;

		// All cameras start inactive; SetModel then activates only the chosen one.
		for(int i=0;i<camers.Length;i++)
		{

			camers[i].SetActive(false);
			// Deferred lighting is set only in the Windows editor and player; other platforms keep
			// each camera's own path.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) 
			{
				camers[i].GetComponent<Camera>().renderingPath = RenderingPath.DeferredLighting;
			}
		}
		SetModel(0);
	}
	/// <summary>
	/// Advances to the next camera with wrap-around, so with three cameras index 2 goes to 0. With
	/// a single camera nothing is re-applied, because SetModel runs only when there is more than
	/// one.
	/// </summary>
	public void ChangeCamers()
	{
		intNow++;
		if(intNow>=camers.Length)
		{
			intNow=0;
		}
		if(camers.Length>1)
		{
			for(int i=0;i<camers.Length;i++)
			{
				camers[i].SetActive(false);
			}
			SetModel(intNow);
		}
	}
	/// <summary>
	/// Activates camera value and configures the surface for sceneShowType. value must be a valid
	/// index into camers and, in overlay modes, into background.
	/// </summary>
	private void SetModel(int value)
    {

        switch (sceneShowType)
        {
            case ShowType.OneOverlay:
                masterControl.imageBackground.gameObject.SetActive(true);
                // The CanvasGroup is made non-interactive and non-blocking so pointer input passes
                // through the background image.
                masterControl.imageBackground.GetComponent<CanvasGroup>().interactable = false;
                masterControl.imageBackground.GetComponent<CanvasGroup>().blocksRaycasts = false;
                for (int i = 0; i < camers.Length; i++)
                {
                    if (camers[i].GetComponent<PictureOverlay>() == null)
                    {
                        camers[i].AddComponent<PictureOverlay>();
                    }
                    picOverlay = camers[i].GetComponent<PictureOverlay>();
                    if (picOverlay != null)
                    {
                        picOverlay.rTexture = reflex[i];
                        picOverlay.sTexture = shadow[i];
                        picOverlay.intensityR = rFlect;
                        picOverlay.intensityS = sFlect;
                        // OverlayNum 1 here versus 3 in ThreeOverlay is the only setup difference
                        // between the two overlay modes.
                        picOverlay.OverlayNum = 1;
                        picOverlay.EffectEnable(true);
                    }
                }
                masterControl.imageBackground.texture = background[value];
                camers[value].SetActive(true);
                break;
            case ShowType.panorama:
                for (int i = 0; i < shadow_Material_Array.Length; i++)
                {
                    Debug.Log((i+1).ToString());
                    // Children must be named "1" to "6". Renderer.material returns a per-renderer
                    // instance, so alpha changes affect only these renderers.
                    shadow_Material_Array[i] = objShadowParent.transform.FindChild((i + 1).ToString()).GetComponent<Renderer>().material;
                }
                for (int i = 0; i < reflect_Material_Array.Length ; i++)
                {
                    reflect_Material_Array[i] =objReflexParent.transform.FindChild((i + 1).ToString()).GetComponent<Renderer>().material;
                }
                PanoramaSetReflect(sFlect, rFlect);

                if (camers != null)
                {
                    GameObject objSceneExperience = GameObject.FindWithTag("MasterControl").GetComponent<MasterControl>().objSceneExperience;
                    TBDragTarget tbTarget = objSceneExperience.GetComponent<SceneExperience>().objCameraResponse.GetComponent<TBDragTarget>();
                    // Routes drag and pinch/scroll input to the camera being shown; each SetModel
                    // call repoints them.
                    tbTarget.dragViewTarget = camers[value].GetComponent<TBDragView>();
                    tbTarget.pinchZoomTarget = camers[value].GetComponent<TBPinchZoom>();
                }
                camers[value].SetActive(true);
                break;
            case ShowType.ThreeOverlay:
                masterControl.imageBackground.gameObject.SetActive(true);
                masterControl.imageBackground.GetComponent<CanvasGroup>().interactable = false;
                masterControl.imageBackground.GetComponent<CanvasGroup>().blocksRaycasts = false;
                for (int i = 0; i < camers.Length; i++)
                {
                    if (camers[i].GetComponent<PictureOverlay>() == null)
                    {
                        camers[i].AddComponent<PictureOverlay>();
                    }
                    picOverlay = camers[i].GetComponent<PictureOverlay>();
                    if (picOverlay != null)
                    {
                        picOverlay.rTexture = reflex[i];
                        picOverlay.sTexture = shadow[i];
                        picOverlay.intensityR = rFlect;
                        picOverlay.intensityS = sFlect;
                        picOverlay.OverlayNum = 3;
                        picOverlay.EffectEnable(true);
                    }
                }
                Debug.LogError(background[value].height + "beijingtupian");
                masterControl.imageBackground.texture = background[value];
                camers[value].SetActive(true);
                break;
        }
	}
	void OnEnable()
	{
		// The cover is turned on only in overlay modes, while OnDestroy turns it off in all three.
		switch(sceneShowType)
        {
		    case ShowType.OneOverlay:
			    masterControl.SetCover(true);
			    break;

		    case ShowType.panorama:
				break;
		case ShowType.ThreeOverlay:
			masterControl.SetCover(true);
			break;
		}
		
	}
	void OnDestroy()
	{
		switch(sceneShowType)
        {
		case ShowType.OneOverlay:
			masterControl.SetCover(false);
			break;
			
		case ShowType.panorama:
			masterControl.SetCover(false);
			break;
		case ShowType.ThreeOverlay:
			masterControl.SetCover(false);
			break;
		}
        // Dropping the texture references before UnloadUnusedAssets lets those textures be freed.
        reflex = null;
        background = null;
        shadow = null;
        reflexM = null;
        Resources.UnloadUnusedAssets();
	}
	void OnDisable()
	{

        Resources.UnloadUnusedAssets();
    }
	/// <summary>
	/// Stores rFlect and updates the live effect. Overlay modes require every camera to have a
	/// PictureOverlay, which SetModel adds. Panorama keeps the current sFlect.
	/// </summary>
	public void SetReflect(float value)
	{
		rFlect=value;
		switch(sceneShowType)
        {
		    case ShowType.OneOverlay:
				    for(int i=0;i<camers.Length;i++)
			        {
						camers[i].GetComponent<PictureOverlay>().intensityR=value;
				    }
				    break;
            case ShowType.panorama:
                    PanoramaSetReflect(sFlect, value);
				    break;
		    case ShowType.ThreeOverlay:
				    for(int i=0;i<camers.Length;i++)
			        {
						camers[i].GetComponent<PictureOverlay>().intensityR=value;
				    }
				    break;
		}
	}
    //水面全景逆反射
    public void PanoramaSetReflect(float valueS,float ValueR)
    {
        // Only alpha varies, on a white colour: valueS for shadows and ValueR for reflections. The
        // loop length comes from the shadow array, and both arrays hold six entries.
        for (int i = 0; i < shadow_Material_Array.Length; i++)
        {
            shadow_Material_Array[i].SetColor("_Color", new Color(1, 1,  1, valueS));
            reflect_Material_Array[i].SetColor("_Color", new Color(1, 1, 1, ValueR));
        }
    }
	public enum ShowType
    {
	OneOverlay,
	ThreeOverlay,
	panorama
	}

}
