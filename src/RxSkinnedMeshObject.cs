using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character component. It gathers every child skinned renderer, orders the primary one first,
/// tracks the bone rigs and drives the playback window and speed of the animation.
/// </summary>
public class RxSkinnedMeshObject : MonoBehaviour 
{       
    /// <summary>
    /// Modes for SetAnimationMode, which takes a WrapMode value: play the begin-end window and
    /// hold its end frame.
    /// </summary>
    public enum TAnimationMode { PLAY_BEGIN_END = (int)WrapMode.ClampForever }
    public static class AnimationMode { public const int Freeze = (int)WrapMode.ClampForever; }

    /// <summary>
    /// GetObjectState values: RxPlayerObject counts 0 (texture), 1 (bump map), 2 (done loading).
    /// </summary>
    public enum TStates { STATE_DONE_LOADING = 2 }

    public RxSkinnedMeshRenderer mRenderer;    
    
    // default player object
    public RxPlayerObject       mObject;    
    
    // subrenderer
    public List<RxSkinnedMeshRenderer>     mRendererList;
    public Hashtable                       mRendererHash = new Hashtable();
    
    // bip objects
    private List<RxBipObject>               mBipList;

    // animation variables
    private float    mAnimationDuration = 0.0f;
    protected DateTime mAnimationTime = DateTime.Now;
    protected String  mAnimationNameStr = String.Empty;
    
    /// <summary>
    /// Static, so this one value is shared by every instance.
    /// </summary>
    public static int mIndex = 0;       
    
    // normalized start frame and end frame
    public float mNormalizedStartFrame = 0.0f;
    public float mNormalizedEndFrame = 1.0f;
    
    public String mBipNameStr = "Bip05/Bip05 Pelvis";
    
    // flip left/right character
    private bool mIsMirror = false;    

    // animation speed        
    public float mAnimationSpeed = 0.0f;
            
    // used for avoiding animation glitches
    public String mPrimairyMeshName = String.Empty;
    public String mOriginalMoveNameStr = String.Empty;
    
    // initialize        
    public RxSkinnedMeshObject()
    {
        mObject = new RxPlayerObject(this);
        mRendererList = new List<RxSkinnedMeshRenderer>();
        mBipList = new List<RxBipObject>();
    }
    
    // specify the primary object
    public void SetPrimaryMesh(String pMeshNameStr)
    {
        mPrimairyMeshName = pMeshNameStr;
                                
        // Uses the last two characters of the mesh name as the rig index. For example "Player07"
        // gives "Bip07/Bip07 Pelvis". Names shorter than two characters throw.
        String lBipIndexStr = mPrimairyMeshName.Substring(mPrimairyMeshName.Length - 2, 2);
        mBipNameStr = "Bip" + lBipIndexStr + "/Bip" + lBipIndexStr + " Pelvis";
    }
    
    // calculate dot product for test if object is in front of the player.
    public float GetDot(Vector3 pPosition)
    {
        // calculate dot product.
        Vector3 lForwardVector = transform.TransformDirection(Vector3.forward);
        Vector3 lToMeshVector = pPosition - transform.position;
        
        return Vector3.Dot(lForwardVector, lToMeshVector);
    }

    // flip left and right
    public void Mirror()
    {       
        if (mObject != null)
        {
            mObject.MirrorTexture();
        }
        
        mRenderer.MeshMirror();        
    }
    
	// switch rotation euler left/right
	public void InvertTransform()
	{
		// Maps right (x, y, z) to (z, y, -x), a quarter turn about Y. For example (1,0,0) becomes
		// (0,0,-1).
		transform.right = new Vector3(transform.right.z, transform.right.y,-transform.right.x);
	}
	
    // get scene object
    public Transform GetTransform(String pObjectStr)
    {
        return transform.Find(pObjectStr);
    }
    
    /// <summary>
    /// Falls back to the root transform when the pelvis bone cannot be found, so it never returns
    /// null.
    /// </summary>
    public Transform GetBipTransform()
    {
        Transform lTransform = GetTransform(mBipNameStr);

        if (lTransform != null)
        {
            return lTransform;
        }
        
        return transform;
    }
    
    // find a game object which has already been initialized !
    public GameObject FindObject(String pObjectNameStr)
    {
        return GameObject.Find(pObjectNameStr);
    }
    
    // get the current game object state (idle,attacking,device in place,throwing etc)
    public int GetObjectState()
    {
        return mObject.GetState();
    }
    
    // collect the current animation
    public bool CollectAnimations()
    {
        // The Animation component on this object is used on its own, not the components found in
        // the children.
        Animation[] lAnimations = GetComponentsInChildren<Animation>();
        
        if (animation != null)
        {
            mAnimationNameStr = animation.clip.name;  
        }
        else
        {
            return false;
        }
        
        return true;
    }
    
    // get current animation duration in seconds
    public float GetAnimationDuration()
    {
        mAnimationDuration = animation.clip.length;
        return mAnimationDuration;
    }
    
    // get the duration of the normalized part of the current animation in seconds
    public float GetNormalizedAnimationDuration()
    {
        mAnimationDuration = animation.clip.length;
        
        float lNormalizedAnimationTimeLength = mNormalizedEndFrame - mNormalizedStartFrame;
        return mAnimationDuration * (lNormalizedAnimationTimeLength);
    }
        
    // specify animation start/end
    public void SetAnimationBeginEnd(float pBeginTime, float pEndTime)
    {
        mNormalizedStartFrame = pBeginTime;
        mNormalizedEndFrame = pEndTime;
    }
    
    // change the animation to be played
    public bool SetAnimation(String pAnimationStr)
    {
        // StopAll halts every other clip, so only one animation plays at a time.
        if (animation.Play(pAnimationStr, PlayMode.StopAll) == true)
        {
            mAnimationDuration = animation[pAnimationStr].length;
            mAnimationNameStr = pAnimationStr;
            mAnimationTime = DateTime.Now;
            
            return true;
        }
        else
        {
            Debug.Log("Not found animation:" + pAnimationStr);
        }
        
        return false;
    }
    
    public bool SetAnimationMode(int pMode)
    {
        // The int is cast straight to WrapMode, so it must be one of that enum's values.
        animation.wrapMode = (WrapMode)pMode;       
        
        return true;
    }
    
    public bool SetAnimationSpeed(float pSpeed)
    {
        mAnimationSpeed = pSpeed;
        
        foreach(AnimationState lAnimationState in animation)
        {
            lAnimationState.speed = pSpeed;
        }
        
        return true;
    }
    
    // normalized animation time
    public bool SetNormalizedAnimationTime(float pTime)
    {        
        float lNormalizedAnimationTimeLength = mNormalizedEndFrame - mNormalizedStartFrame;
        float lNewAnimationPos = mNormalizedStartFrame + pTime * (lNormalizedAnimationTimeLength);    
        
        // set normalized time
        SetAnimationTime(lNewAnimationPos);

		return true;
    }
    
    public float GetNormalizedAnimationTime()
    {
        float lNormalizedAnimationTimeLength = mNormalizedEndFrame - mNormalizedStartFrame;
        // Reads the first animation state only and assumes all states share a time. A window of
        // zero length divides by zero.
        float lTime = GetAnimationTime() - mNormalizedStartFrame;
        
        if (lTime < 0.0f)
        {
            return 0.0f;
        }
        
        return (lTime / (lNormalizedAnimationTimeLength));
    }
    
    // set animation time    
    public bool SetAnimationTime(float pTime)
    {				
        // The value goes straight to normalizedTime, which is a fraction of the clip and not
        // seconds.
        foreach(AnimationState lAnimationState in animation)
        {
            lAnimationState.normalizedTime = pTime;
        }
		
		return true;
    }
    
    // get animation time
    public float GetAnimationTime()
    {
        foreach(AnimationState lAnimationState in animation)
        {
            return lAnimationState.normalizedTime;
        }
        
        return 0.0f;
    }    
    
    // set the mesh quality
    public int SetQualityMesh(String pQualityStr)
    {        
        ICollection lCollection = mRendererHash.Keys;        
                
        int lVisibleMeshCount = 0;
        
        foreach(String lKey in lCollection)
        {
            RxSkinnedMeshRenderer lRenderer = (RxSkinnedMeshRenderer)mRendererHash[lKey];
            
            // select skin quality            
            if (lRenderer != null)
            {
                // hide or show renderer.
                lRenderer.mRenderer.enabled = lKey.Contains(pQualityStr);
                
                if (lRenderer.mRenderer.enabled == true)
                {
                    lVisibleMeshCount++;
                }
            }
        }        

        return lVisibleMeshCount;
    }
    
    public Transform GetBipObjectTransformHead(int aId)
    {
        if (mBipList != null)
        {          
            if (aId >= 0 && aId < mBipList.Count)
            {
                return mBipList[aId].GetTransformHead();
            }            
        }

        return null;
    }    
    
    public Transform GetBipObjectTransform(int aId)
    {
        if (mBipList != null)
        {          
            if (aId >= 0 && aId < mBipList.Count)
            {
                return mBipList[aId].GetTransform();
            }            
        }

        return null;
    }  
    
    // test if the first bone already exists in the bipobject list
    private bool BipObjectExists(RxSkinnedMeshRenderer pRenderer)
    {
        foreach(RxBipObject lBipObject in mBipList)
        {
            if (String.Compare(lBipObject.FirstBoneName, pRenderer.mRenderer.bones[0].name, true) == 0)
            {
                return true;
            }
        }
        
        return false;
    }
    
    public int BipObjectCount
    {
        get
        {
            return mBipList.Count;   
        }
    }
    
    // initialize object.
    public void Start()
    {         
        // Clearing first lets Start run again without duplicates; renderers that share a name
        // keep one hash entry, the last one found.
        mBipList.Clear();
        mRendererList.Clear();
        mRendererHash.Clear();
                
        // select the shader for the platform.
        String lShaderStr = "Diffuse";
        
        if (RxApplication.IsIPhone)
        {
            lShaderStr = "Mobile/VertexLit";
        }
        else if (RxApplication.IsIPad)
        {
            lShaderStr = "Diffuse";        
        }                

        SkinnedMeshRenderer[] lRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        
        foreach(SkinnedMeshRenderer lMeshRenderer in lRenderers)
        {                        
            if (lMeshRenderer != null)
            {
                // since it often occurs that our model disappears default set update when offscreen.
                lMeshRenderer.updateWhenOffscreen = true;
                
                RxSkinnedMeshRenderer lRenderer = new RxSkinnedMeshRenderer(lMeshRenderer, lShaderStr, Color.white);

                mRendererHash[lMeshRenderer.gameObject.name] = lRenderer;
                
                // assign footballer correct material
                SetDefaultMaterials(lMeshRenderer);

                // WARNING: the first entry in the mesh list must be the primary object (player or npc model) !
                if (mPrimairyMeshName.Length > 0 && String.Compare(lMeshRenderer.gameObject.name, mPrimairyMeshName, true) == 0)
                {
                    // Inserting at index 0 keeps the primary mesh at the head of both lists, and
                    // mRenderer is taken from there below.
                    mRendererList.Insert(0, lRenderer);
                    
                    if (!BipObjectExists(lRenderer))
                    {                      
                        mBipList.Insert(0, new RxBipObject(lRenderer));
                    }
                }
                else
                {
                    mRendererList.Add(lRenderer);
                                      
                    if (!BipObjectExists(lRenderer))
                    {                           
                        mBipList.Add(new RxBipObject(lRenderer));
                    }                    
                }
            }
        }

        // Without a primary name the first renderer found becomes the primary one, and its name
        // also sets the pelvis path.
        if (mRendererList.Count > 0 && mRendererList[0] != null)
        {            
            mRenderer = mRendererList[0];            
            
            // no primary mesh specified: use the first renderer
            if (mPrimairyMeshName.Length == 0)
            {
                Debug.LogError("Meshname is empty..");
                SetPrimaryMesh(mRenderer.mRenderer.gameObject.name);
            }            
            
            // create animations
            CollectAnimations(); 

            // initialize default physics            
            mObject.Start();            
        }
        else
        {
            // A character without skinned meshes is treated as a fatal setup error.
            throw new ArgumentNullException(name + ".mRendererList", "No Skin Renderers found in scene!");
        }        
    }
    
    // use to emulate.
    public void Update()
    {
        // application is not initialized
        if (RxApplication.InitOk() == false)
        {
            // Until the application is ready, this loops the window by hand: anything past 1 wraps
            // back by one.
            float lCurrentNormalizedPosition = GetNormalizedAnimationTime();
            
            if (lCurrentNormalizedPosition > 1.0f)
            {
                lCurrentNormalizedPosition = lCurrentNormalizedPosition - 1;
            }
            
            SetNormalizedAnimationTime(lCurrentNormalizedPosition);    
        }
        
        // process all playerobject physics.
        mObject.Update();        
    }
    
    public void LateUpdate()
    {
        mObject.LateUpdate();       
    }    
    
    // used for debugging
    void OnGUI()
    {
        mObject.HandleGUI();
    }
    
    /// <summary>
    /// Puts the original shared mesh back on exit.
    /// </summary>
    void OnApplicationQuit() 
    {
        if (mRenderer != null)
        {
            mRenderer.ResetMesh();
        }
    }
    
    /// <summary>
    /// Chosen by renderer name: any renderer whose name contains "footballer" gets the simple
    /// materials on IPHONE3 layouts and the full ones elsewhere.
    /// </summary>
    public static void SetDefaultMaterials(SkinnedMeshRenderer lRenderer)
    {
        // set default material for footballer
        if (lRenderer != null)
        {
            String lNameStr = lRenderer.name.ToLower();
            
            if (lNameStr.Contains("footballer") == true)
            {
                TRxAppLayout lAppLayout = RxApplication.DeterminePlatformLayOut();
                
                if (lAppLayout == TRxAppLayout.IPHONE3)
                {
                    lRenderer.material = RxAssetManager.mThis.mFootballerMaterialsSimple;
                }
                else
                {
                    lRenderer.material = RxAssetManager.mThis.mFootballerMaterials;
                }
            }
        }
    }      
}
