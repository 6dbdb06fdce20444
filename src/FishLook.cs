/*
 * Builds and keeps the look of one fish: it finds attachment points in the body hierarchy, spawns
 * eye and accessory prefabs on them, scales the fish by age and sets its body textures. Start
 * reads the FishInfo held by the sibling FishStat and resolves each attachment point by trying
 * several hierarchy paths. It sizes the fish before creating eyes, gathers the body materials,
 * then attaches the head, mouth and glasses accessories. Eye objects are parented to their connect
 * points, but Update re-applies their rotation, offset position and scale every frame. Eye,
 * texture and accessory choices are written back into the shared FishInfo, and some of these
 * changes are saved through FishManager.shared.updateFish.
 */
using UnityEngine;

public class FishLook : MonoBehaviour
{
	/// <summary>
	/// Offset along the connect point's own right, up and forward axes, applied in Update. x is
	/// negated for both eyes; y is negated only for the right eye.
	/// </summary>
	public Vector3 vEyeOffset_ = new Vector3(0.1f,0.1f, 0.05f);
	public Vector3 vEyeScale_ = new Vector3(1f,1f,1f);
	/// <summary>
	/// Overwritten by setScaleByAge as vEyeScale_ times the age scale; multiplied into each eye's
	/// cached base scale.
	/// </summary>
	public Vector3 vEyeFinalScale_ = new Vector3(1f,1f,1f);
	/// <summary>
	/// Extra Euler angles in degrees, applied after the base eye rotation. The left eye negates x
	/// and the right eye negates z, so the two eyes mirror each other.
	/// </summary>
	public Vector3 qEyeRotation_ = Vector3.zero;
	
	/// <summary>
	/// Set in Start and used by nearly every method, so those methods expect Start to have run
	/// first.
	/// </summary>
	private FishStat pFishStat_;

	// Eye;
	public Transform pEyeConnectL_;
	public Transform pEyeConnectR_;
	/// <summary>
	/// Live eye instances; each eye change destroys them and creates new ones.
	/// </summary>
	private GameObject pEyeL_;
	private GameObject pEyeR_;
	
	// Mouth;
	public Transform pMouthConnect_;
	
	// Connect;
	public Transform pGlassesConnect_;
	public Transform pHeadConnect_;
	
	// Accessory;
	private GameObject pMouthAcc_;
	private GameObject pGlassesAcc_;
	private GameObject pHeadAcc_;
	
	/// <summary>
	/// Base eye scales taken right after instantiation, with the left y negated to mirror it.
	/// Update scales from these, not from the current localScale, so the scale never compounds from
	/// frame to frame.
	/// </summary>
	private Vector3 vTEyeLScale_;
	private Vector3 vTEyeRScale_;
	/// <summary>
	/// Base eye rotations cached by the eye builders and reused by Update.
	/// </summary>
	private Quaternion qTEyeLRot_;
	private Quaternion qTEyeRRot_;
	
	public Material pBodyMaterial_;
	/// <summary>
	/// Every material on a child renderer whose name contains the body name, filled in Start.
	/// </summary>
	public Material[] pBodyMaterials_;
	public Texture2D[] pBodyTextures_;
	public int iCurrTexture_;
	
	// ugly but ok;
	private bool bChangeShaderForRenderTex_;
	
	private Transform pTransform_;
	
	private void Awake()
	{
		// Turns off the OnGUI layout pass for this behaviour.
		useGUILayout = false;
	}

	// Use this for initialization;
	void Start ()
	{	
		pTransform_ = transform;
		pFishStat_ = (FishStat)GetComponent("FishStat");
		
		// Rigs differ: the path through head2 is tried first, then the shorter one. The right eye
		// and the mouth follow the same pattern.
		pEyeConnectL_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/head2/eyeLconnect/eyeL");
		if( pEyeConnectL_ == null ) { pEyeConnectL_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/eyeLconnect/eyeL"); }
		pEyeConnectR_ = transform.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/head2/eyeRconnect/eyeR");
		if( pEyeConnectR_ == null ) {  pEyeConnectR_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/eyeRconnect/eyeR"); }
		
		pMouthConnect_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/head2/mouth2/mouth2end");
		// If there is no mouth2end, the accessory attaches to mouth2 itself.
		if( pMouthConnect_ == null ) { pMouthConnect_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/head2/mouth2"); }
		
		pGlassesConnect_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/head2/acc_eyeconnect/acc_eye");
		// Three candidate head paths are tried in this order; the first one found wins.
		pHeadConnect_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/acc_headconnect/acc_head");
		if( pHeadConnect_ == null ) { pHeadConnect_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/head1/head2/acc_headconnect/acc_head"); }
		if( pHeadConnect_ == null ) { pHeadConnect_ = pTransform_.Find(pFishStat_.pFishInfo_.pData_.sBody_+"/main1/acc_headconnect/acc_head"); }
		
		// This must run before the eyes are built, because setEye scales them by vEyeFinalScale_.
		setScaleByAge();
		AccData pAccData = FishManager.GetEyeData(pFishStat_.pFishInfo_.sEye_);
		
		// hungry;
		if( pFishStat_.pFishInfo_.bAngry_ == true )
		{
			setAngryEye();
		}
		else
		{
			setEye(pAccData, false);
		}
		
		// Two passes over the same renderers: the first counts matching materials so the array is
		// the exact size, and the second fills it. Renderer.materials gives per-renderer material
		// instances, so later shader, colour and texture edits do not touch the shared assets.
		Component[] pRenderers = GetComponentsInChildren<Renderer>();
		int iCount = 0;
		
		for( int i = 0 ; i < pRenderers.Length ; ++i )
		{
			foreach( Material pMaterial in ((Renderer)pRenderers[i]).materials )
			{
				if( pMaterial.name.Contains(pFishStat_.pFishInfo_.pData_.sBody_) == true )
				{
					++iCount;
				}
			}
		}
		
		pBodyMaterials_ = new Material[iCount];
		int iIndex = 0;
		for( int i = 0 ; i < pRenderers.Length ; ++i )
		{
			foreach( Material pMaterial in ((Renderer)pRenderers[i]).materials )
			{
				if( pMaterial.name.Contains(pFishStat_.pFishInfo_.pData_.sBody_) == true )
				{
					pBodyMaterials_[iIndex] = pMaterial;
					++iIndex;
					
					// If several materials contain "body", the last one found becomes
					// pBodyMaterial_.
					if( pMaterial.name.Contains("body") == true )
					{
						pBodyMaterial_ = pMaterial;
					}
				}
			}
		}
		
		// Kinds with "Baby" in the name keep whatever texture their materials already have.
		if( pFishStat_.pFishInfo_.pData_.sKind_.Contains("Baby") == false )
			setTextureFromFishStat();
		
		updateHeadAccessory();
		updateMouthAccessory();
		updateGlassesAccessory();
	}
	
	/// <summary>
	/// Gives the body materials and eye renderers the render-texture shaders chosen by material
	/// name. Body materials take the body shader, gill materials take the gill shader, and any
	/// other material keeps its shader. Every material here is tinted to grey 0.8 with full alpha.
	/// </summary>
	public void changeMaterialForRenderTexture()
	{
		foreach( Material pMaterial in pBodyMaterials_ )
		{
			if( pMaterial.name.Contains("body") == true )
			{
				pMaterial.shader = FishManager.shared.pBodyShaderForRenderTex_;
			}
			else if( pMaterial.name.Contains("gill") == true )
			{
				pMaterial.shader = FishManager.shared.pGillShaderForRenderTex_;
			}
			
			pMaterial.color = new Color(0.8f, 0.8f, 0.8f, 1f);
		}
		
		if( pEyeL_ != null )
		{
			Renderer[] pRenderers = pEyeL_.GetComponentsInChildren<Renderer>();
			foreach( Renderer pRenderer in pRenderers )
			{
				pRenderer.material.shader = FishManager.shared.pEyeShaderForRenderTex_;
				pRenderer.material.color = new Color(0.8f, 0.8f, 0.8f, 1f);
			}
		}
		
		if( pEyeR_ != null )
		{
			Renderer[] pRenderers = pEyeR_.GetComponentsInChildren<Renderer>();
			foreach( Renderer pRenderer in pRenderers )
			{
				pRenderer.material.shader = FishManager.shared.pEyeShaderForRenderTex_;
				pRenderer.material.color = new Color(0.8f, 0.8f, 0.8f, 1f);
			}
		}
	}
	
	/// <summary>
	/// Only sets a flag; the swap happens in the next Update.
	/// </summary>
	public void setChangeMaterialForRenderTexture()
	{
		bChangeShaderForRenderTex_ = true;
	}
	
	/// <summary>
	/// Advances to the accessory name FishManager picks after the current one, stores it in
	/// FishInfo and rebuilds. The mouth and glasses versions work the same way.
	/// </summary>
	public void nextHeadAccessory()
	{
		pFishStat_.pFishInfo_.sAccHead_ = FishManager.GetNextAccNameOfType(AccType.eHead, pFishStat_.pFishInfo_.sAccHead_);
		
		updateHeadAccessory();
	}
	
	/// <summary>
	/// Replaces the head accessory using the name saved in FishInfo; an empty name leaves no
	/// accessory. The prefab loads from "Acc/&lt;name&gt;", sits at the connect point's origin, and
	/// faces the fish's rotation turned 90 degrees about the up axis.
	/// </summary>
	public void updateHeadAccessory()
	{
		Destroy(pHeadAcc_);
		
		if( GUIManager.IsNullString(pFishStat_.pFishInfo_.sAccHead_) == false )
		{
			GameObject pAcc = (GameObject)DataManager.GetResource("Acc/"+pFishStat_.pFishInfo_.sAccHead_, typeof(GameObject));
			pHeadAcc_ = (GameObject)Instantiate(pAcc);
			pHeadAcc_.transform.parent = pHeadConnect_;
			pHeadAcc_.transform.localPosition = Vector3.zero;
			pHeadAcc_.transform.rotation = pTransform_.rotation * Quaternion.AngleAxis(90, Vector3.up);
		}
	}
	
	/// <summary>
	/// Same placement as updateHeadAccessory, but the name comes from the AccData and nothing is
	/// written to FishInfo. The mouth and glasses apply methods match.
	/// </summary>
	public void applyHeadAccessory(AccData pAccData)
	{
		Destroy(pHeadAcc_);
		
		if( GUIManager.IsNullString(pAccData.sKind_) == false )
		{
			GameObject pAcc = (GameObject)DataManager.GetResource("Acc/"+pAccData.sKind_, typeof(GameObject));
			pHeadAcc_ = (GameObject)Instantiate(pAcc);
			pHeadAcc_.transform.parent = pHeadConnect_;
			pHeadAcc_.transform.localPosition = Vector3.zero;
			pHeadAcc_.transform.rotation = pTransform_.rotation * Quaternion.AngleAxis(90, Vector3.up);
		}
	}
	
	public void nextMouthAccessory()
	{
		pFishStat_.pFishInfo_.sAccMouth_ = FishManager.GetNextAccNameOfType(AccType.eMouth, pFishStat_.pFishInfo_.sAccMouth_);
		print(pFishStat_.pFishInfo_.sAccMouth_);
		updateMouthAccessory();
	}
	
	public void updateMouthAccessory()
	{
		Destroy(pMouthAcc_);
		
		if( GUIManager.IsNullString(pFishStat_.pFishInfo_.sAccMouth_) == false )
		{
			GameObject pAcc = (GameObject)DataManager.GetResource("Acc/"+pFishStat_.pFishInfo_.sAccMouth_, typeof(GameObject));
			pMouthAcc_ = (GameObject)Instantiate(pAcc);
			pMouthAcc_.transform.parent = pMouthConnect_;
			pMouthAcc_.transform.localPosition = Vector3.zero;
			pMouthAcc_.transform.rotation = pTransform_.rotation * Quaternion.AngleAxis(90, Vector3.up);
		}
	}
	
	public void applyMouthAccessory(AccData pAccData)
	{
		Destroy(pMouthAcc_);
		
		if( GUIManager.IsNullString(pAccData.sKind_) == false )
		{
			GameObject pAcc = (GameObject)DataManager.GetResource("Acc/"+pAccData.sKind_, typeof(GameObject));
			pMouthAcc_ = (GameObject)Instantiate(pAcc);
			pMouthAcc_.transform.parent = pMouthConnect_;
			pMouthAcc_.transform.localPosition = Vector3.zero;
			pMouthAcc_.transform.rotation = pTransform_.rotation * Quaternion.AngleAxis(90, Vector3.up);
		}
	}
	
	public void nextGlassesAccessory()
	{
		pFishStat_.pFishInfo_.sAccGlasses_ = FishManager.GetNextAccNameOfType(AccType.eGlasses, pFishStat_.pFishInfo_.sAccGlasses_);
		
		updateGlassesAccessory();
	}
	
	public void updateGlassesAccessory()
	{
		Destroy(pGlassesAcc_);
		
		if( GUIManager.IsNullString(pFishStat_.pFishInfo_.sAccGlasses_) == false )
		{
			GameObject pAcc = (GameObject)DataManager.GetResource("Acc/"+pFishStat_.pFishInfo_.sAccGlasses_, typeof(GameObject));
			pGlassesAcc_ = (GameObject)Instantiate(pAcc);
			pGlassesAcc_.transform.parent = pGlassesConnect_;
			pGlassesAcc_.transform.localPosition = Vector3.zero;
			pGlassesAcc_.transform.rotation = pTransform_.rotation * Quaternion.AngleAxis(90, Vector3.up);
		}
	}
	
	public void applyGalssesAccessory(AccData pAccData)
	{
		Destroy(pGlassesAcc_);
		
		if( GUIManager.IsNullString(pAccData.sKind_) == false )
		{
			GameObject pAcc = (GameObject)DataManager.GetResource("Acc/"+pAccData.sKind_, typeof(GameObject));
			pGlassesAcc_ = (GameObject)Instantiate(pAcc);
			pGlassesAcc_.transform.parent = pGlassesConnect_;
			pGlassesAcc_.transform.localPosition = Vector3.zero;
			pGlassesAcc_.transform.rotation = pTransform_.rotation * Quaternion.AngleAxis(90, Vector3.up);
		}
	}
	
	/// <summary>
	/// Every collected body material gets one texture from
	/// "Fish/Textures/&lt;body&gt;/&lt;sTex_&gt;".
	/// </summary>
	public void setTextureFromFishStat()
	{
		FishInfo pFishInfo = pFishStat_.pFishInfo_;
		
		if( pBodyMaterials_ != null )
		{
			foreach( Material pMaterial in pBodyMaterials_ )
			{
				pMaterial.mainTexture = (Texture2D)DataManager.GetResource("Fish/Textures/"+pFishInfo.pData_.sBody_+"/"+pFishInfo.sTex_, typeof(Texture2D));
			}
		}
	}
	
	/// <summary>
	/// Steps the texture index, wrapping after 4, and saves the result. sTex_ must split on '_'
	/// into at least four parts, with indices at positions 2 and 3. For example, "Body_t_04_02"
	/// gives index 4, which becomes 5, wraps to 0 and yields "Body_t_00_02". A body name that
	/// contains '_' shifts these positions.
	/// </summary>
	public void changeTexture()
	{
		if( pFishStat_.pFishInfo_.pData_.sKind_.Contains("Baby") == true ) { return; }
		
		FishInfo pFishInfo = pFishStat_.pFishInfo_;
		string[] sStrings = pFishInfo.sTex_.Split('_');
		int iTexIndex = SSUtil.Str2Int(sStrings[2]);
		int iColorIndex = SSUtil.Str2Int(sStrings[3]);
		
		++iTexIndex;
		if (iTexIndex > 4) iTexIndex = 0;
		
		pFishInfo.sTex_ = pFishInfo.pData_.sBody_+"_t_"+iTexIndex.ToString("00")+"_"+iColorIndex.ToString("00");
		setTextureFromFishStat();
		FishManager.shared.updateFish(pFishInfo);
	}
	
	/// <summary>
	/// Same parse as changeTexture without stepping: both indices are written back zero-padded to
	/// two digits under the current body name, then applied and saved.
	/// </summary>
	public void updateTexture()
	{
		if( pFishStat_.pFishInfo_.pData_.sKind_.Contains("Baby") == true ) { return; }
		
		FishInfo pFishInfo = pFishStat_.pFishInfo_;
		string[] sStrings = pFishInfo.sTex_.Split('_');
		int iTexIndex = SSUtil.Str2Int(sStrings[2]);
		int iColorIndex = SSUtil.Str2Int(sStrings[3]);
		pFishInfo.sTex_ = pFishInfo.pData_.sBody_+"_t_"+iTexIndex.ToString("00")+"_"+iColorIndex.ToString("00");
		setTextureFromFishStat();
		FishManager.shared.updateFish(pFishInfo);
	}
	
	/// <summary>
	/// prevEye, nextEye and setEyeOfIndex all pass bUpdate false, so sEye_ changes in memory but
	/// updateFish is not called.
	/// </summary>
	public void prevEye()
	{
		AccData pEyeData = FishManager.GetPrevEye(pFishStat_.pFishInfo_.sEye_);
		setEye(pEyeData, false);
	}
	
	public void nextEye()
	{
		AccData pEyeData = FishManager.GetNextEye(pFishStat_.pFishInfo_.sEye_);
		setEye(pEyeData, false);
	}
	
	public void setEyeOfIndex(int i)
	{
		AccData pEyeData = FishManager.GetEyeOfIndex(i);
		setEye(pEyeData, false);
	}
	
	/// <summary>
	/// Rigs without both eye connect points get no eyes at all. One prefab from Resources
	/// "Fish/Eye/&lt;kind&gt;" is instantiated twice. The base rotation is -90 degrees about X
	/// applied after -90 degrees about Z, and the left copy's y scale is flipped to mirror it.
	/// </summary>
	public void setEye(AccData pEyeData, bool bUpdate)
	{
		if (pEyeConnectL_ == null || pEyeConnectR_ == null) return; // four eye;
		
		if( pEyeL_ )
		{
			Destroy(pEyeL_);
		}
		if( pEyeR_ )
		{
			Destroy(pEyeR_);
		}
		
		GameObject pEyePrefab = (GameObject)Resources.Load("Fish/Eye/"+pEyeData.sKind_);
		
		pEyeL_ = (GameObject)Instantiate(pEyePrefab);
		pEyeL_.transform.parent = pEyeConnectL_.transform;
		pEyeL_.name = "EyeL";
		
		pEyeR_ = (GameObject)Instantiate(pEyePrefab);
		pEyeR_.transform.parent = pEyeConnectR_.transform;
		pEyeR_.name = "EyeR";
	
		// left
		qTEyeLRot_ = Quaternion.AngleAxis(-90, new Vector3(1,0,0)) * Quaternion.AngleAxis(-90, new Vector3(0,0,1));
		pEyeL_.transform.rotation = pTransform_.rotation * qTEyeLRot_ * Quaternion.Euler(-qEyeRotation_.x, qEyeRotation_.y, qEyeRotation_.z);
		vTEyeLScale_ = new Vector3(pEyeL_.transform.localScale.x, -pEyeL_.transform.localScale.y, pEyeL_.transform.localScale.z);
		pEyeL_.transform.localScale = Vector3.Scale(vTEyeLScale_, vEyeFinalScale_);
		
		// right
		qTEyeRRot_ = Quaternion.AngleAxis(-90, new Vector3(1,0,0)) * Quaternion.AngleAxis(-90, new Vector3(0,0,1));
		pEyeR_.transform.rotation = pTransform_.rotation * qTEyeRRot_  * Quaternion.Euler(qEyeRotation_.x, qEyeRotation_.y, -qEyeRotation_.z);
		vTEyeRScale_ = new Vector3(pEyeR_.transform.localScale.x, pEyeR_.transform.localScale.y, pEyeR_.transform.localScale.z);
		pEyeR_.transform.localScale = Vector3.Scale(vTEyeRScale_, vEyeFinalScale_);
		
		FishInfo pFishInfo = pFishStat_.pFishInfo_;
		
		// The change is saved through updateFish only when the kind actually changed and bUpdate
		// is true; otherwise sEye_ is just assigned.
		if( pFishInfo.sEye_ != pEyeData.sKind_ && bUpdate == true )
		{
			pFishInfo.sEye_ = pEyeData.sKind_;
			FishManager.shared.updateFish(pFishInfo);
		}
		else
		{
			pFishInfo.sEye_ = pEyeData.sKind_;
		}
	}
	
	/// <summary>
	/// Same build as setEye with the fixed HungryEye prefab. It leaves sEye_ alone so setNormalEye
	/// can restore the saved eye.
	/// </summary>
	public void setAngryEye()
	{
		if (pEyeConnectL_ == null || pEyeConnectR_ == null) return; // four eye;
		
		if( pEyeL_ )
		{
			Destroy(pEyeL_);
		}
		if( pEyeR_ )
		{
			Destroy(pEyeR_);
		}
		
		GameObject pEyePrefab = (GameObject)Resources.Load("Fish/Eye/HungryEye");
		
		pEyeL_ = (GameObject)Instantiate(pEyePrefab);
		pEyeL_.transform.parent = pEyeConnectL_.transform;
		pEyeL_.name = "EyeL";
		
		pEyeR_ = (GameObject)Instantiate(pEyePrefab);
		pEyeR_.transform.parent = pEyeConnectR_.transform;
		pEyeR_.name = "EyeR";
	
		// left
		qTEyeLRot_ = Quaternion.AngleAxis(-90, new Vector3(1,0,0)) * Quaternion.AngleAxis(-90, new Vector3(0,0,1));
		pEyeL_.transform.rotation = pTransform_.rotation * qTEyeLRot_ * Quaternion.Euler(-qEyeRotation_.x, qEyeRotation_.y, qEyeRotation_.z);
		vTEyeLScale_ = new Vector3(pEyeL_.transform.localScale.x, -pEyeL_.transform.localScale.y, pEyeL_.transform.localScale.z);
		pEyeL_.transform.localScale = Vector3.Scale(vTEyeLScale_, vEyeFinalScale_);
		
		// right
		qTEyeRRot_ = Quaternion.AngleAxis(-90, new Vector3(1,0,0)) * Quaternion.AngleAxis(-90, new Vector3(0,0,1));
		pEyeR_.transform.rotation = pTransform_.rotation * qTEyeRRot_  * Quaternion.Euler(qEyeRotation_.x, qEyeRotation_.y, -qEyeRotation_.z);
		vTEyeRScale_ = new Vector3(pEyeR_.transform.localScale.x, pEyeR_.transform.localScale.y, pEyeR_.transform.localScale.z);
		pEyeR_.transform.localScale = Vector3.Scale(vTEyeRScale_, vEyeFinalScale_);
	}
	
	public void setNormalEye()
	{
		updateEye();
	}
	
	public void updateEye()
	{
		AccData pEyeData = FishManager.GetEyeData(pFishStat_.pFishInfo_.sEye_);
		setEye(pEyeData, false);
	}
	
	/// <summary>
	/// Same build as setEye but never writes sEye_, so the choice is not kept.
	/// </summary>
	public void applyEye(AccData pEyeData)
	{
		if (pEyeConnectL_ == null || pEyeConnectR_ == null) return; // four eye;
		
		if( pEyeL_ )
		{
			Destroy(pEyeL_);
		}
		if( pEyeR_ )
		{
			Destroy(pEyeR_);
		}
		
		GameObject pEyePrefab = (GameObject)Resources.Load("Fish/Eye/"+pEyeData.sKind_);
		
		pEyeL_ = (GameObject)Instantiate(pEyePrefab);
		pEyeL_.transform.parent = pEyeConnectL_.transform;
		pEyeL_.name = "EyeL";
		
		pEyeR_ = (GameObject)Instantiate(pEyePrefab);
		pEyeR_.transform.parent = pEyeConnectR_.transform;
		pEyeR_.name = "EyeR";
	
		// left
		qTEyeLRot_ = Quaternion.AngleAxis(-90, new Vector3(1,0,0)) * Quaternion.AngleAxis(-90, new Vector3(0,0,1));
		pEyeL_.transform.rotation = pTransform_.rotation * qTEyeLRot_ * Quaternion.Euler(-qEyeRotation_.x, qEyeRotation_.y, qEyeRotation_.z);
		vTEyeLScale_ = new Vector3(pEyeL_.transform.localScale.x, -pEyeL_.transform.localScale.y, pEyeL_.transform.localScale.z);
		pEyeL_.transform.localScale = Vector3.Scale(vTEyeLScale_, vEyeFinalScale_);
		
		// right
		qTEyeRRot_ = Quaternion.AngleAxis(-90, new Vector3(1,0,0)) * Quaternion.AngleAxis(-90, new Vector3(0,0,1));
		pEyeR_.transform.rotation = pTransform_.rotation * qTEyeRRot_  * Quaternion.Euler(qEyeRotation_.x, qEyeRotation_.y, -qEyeRotation_.z);
		vTEyeRScale_ = new Vector3(pEyeR_.transform.localScale.x, pEyeR_.transform.localScale.y, pEyeR_.transform.localScale.z);
		pEyeR_.transform.localScale = Vector3.Scale(vTEyeRScale_, vEyeFinalScale_);
	}
	
	/// <summary>
	/// fScale is 0.4 when iMaxAge_ is 1 and 0.5 for the GoldFish body. The GoldFish check runs
	/// second, so it overrides the first.
	/// </summary>
	public void setScaleByAge()
	{
		float fScale = 1f;
		// for baby fish;
		if( pFishStat_.pFishInfo_.pData_.iMaxAge_ == 1 )
		{
			fScale = 0.4f;
		}
		// for gold fish
		if( pFishStat_.pFishInfo_.sBody_ == "GoldFish" )
		{
			fScale = 0.5f;
		}
		
		float currAge = pFishStat_.pFishInfo_.iCurrAge_;
		float maxAge = pFishStat_.pFishInfo_.pData_.iMaxAge_;
		// Example: currAge 5, maxAge 10, fScale 1 gives 0.4 + 0.5*0.6 = 0.7, so the transform
		// scale is 1.4. A baby at age 1 of 1 gives 0.4 + 0.6*0.4 = 0.64.
		float scale = 0.4f + ((currAge/maxAge) * 0.6f * fScale);
		float finalScale = scale * 2f;
		pTransform_.localScale = new Vector3(finalScale, finalScale, finalScale);
		// Eyes use the unscaled factor; as descendants of this transform they already inherit its
		// doubled scale.
		vEyeFinalScale_ = vEyeScale_ * scale;
	}
	
	/// <summary>
	/// Also rebuilds the eyes from the saved sEye_, which replaces a hungry eye with the normal
	/// one.
	/// </summary>
	public void resetScaleByAge()
	{
		setScaleByAge();
		setEye(FishManager.GetEyeData(pFishStat_.pFishInfo_.sEye_), false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// ugly hack;
		if( bChangeShaderForRenderTex_ == true )
		{
			// The flag is cleared after one swap, so the swap runs once per request.
			changeMaterialForRenderTexture();
			bChangeShaderForRenderTex_ = false;
		}
		
		// Eye rotation follows the fish's root rotation, not the bone's, and position is
		// recomputed from the connect point plus vEyeOffset_, so any transform the bone passes
		// down is overridden every frame.
		if( pEyeConnectL_ != null && pEyeL_ != null )
		{
			pEyeL_.transform.rotation = pTransform_.rotation * qTEyeLRot_ * Quaternion.Euler(-qEyeRotation_.x, qEyeRotation_.y, qEyeRotation_.z);
			pEyeL_.transform.position = pEyeConnectL_.position +
				pEyeConnectL_.right * -vEyeOffset_.x +
				pEyeConnectL_.up * vEyeOffset_.y +
				pEyeConnectL_.forward * vEyeOffset_.z;
			pEyeL_.transform.localScale = Vector3.Scale(vTEyeLScale_, vEyeFinalScale_);
		}
		if( pEyeConnectR_ != null && pEyeR_ != null )
		{
			pEyeR_.transform.rotation = pTransform_.rotation * qTEyeRRot_ * Quaternion.Euler(qEyeRotation_.x, qEyeRotation_.y, -qEyeRotation_.z);
			pEyeR_.transform.position = pEyeConnectR_.position +
				pEyeConnectR_.right * -vEyeOffset_.x +
				pEyeConnectR_.up * -vEyeOffset_.y +
				pEyeConnectR_.forward * vEyeOffset_.z;
			pEyeR_.transform.localScale = Vector3.Scale(vTEyeRScale_, vEyeFinalScale_);
		}
	}
}
