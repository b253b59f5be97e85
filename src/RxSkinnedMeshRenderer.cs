/*
 * Wraps one Unity SkinnedMeshRenderer (RxSkinnedMeshRenderer), or one MeshRenderer with its
 * MeshFilter (RxMeshRenderer), so callers can swap and restore the mesh and edit materials by slot
 * index or by name. Each constructor that gets a non-null renderer first runs CollectMaterials,
 * which fills a name-keyed table. It then runs CollectMesh, which remembers the current shared
 * mesh and reads its vertex, normal, UV and triangle arrays. SetMesh replaces the mesh, ResetMesh
 * puts back the one CollectMesh remembered, and CalcMeshDiff compares the two. The material
 * setters resolve a material through one of the two GetMaterial overloads and return false when it
 * is null.
 */
using System.Collections;
using UnityEngine;

public class RxSkinnedMeshRenderer
{
    public SkinnedMeshRenderer mRenderer; 
    
    /// <summary>
    /// Shared mesh seen by the last CollectMesh call; ResetMesh restores it and CalcMeshDiff uses
    /// it as the reference. RxSkinnedMeshObject.OnApplicationQuit calls ResetMesh on its primary
    /// renderer, which puts this mesh back.
    /// </summary>
    protected Mesh          mOldMesh = null;
    protected Mesh          mMesh = new Mesh();    
    /// <summary>
    /// Arrays read from the mesh by CollectMesh. They stay null until CollectMesh runs with a
    /// non-null renderer, and MeshMirror and DrawDebugInfo depend on them. CalcMeshDiff overwrites
    /// mVertices with the remembered mesh's vertices.
    /// </summary>
    protected Vector3[]     mVertices = null;
    protected Vector3[]     mNormals = null;
    protected Vector2[]     mUV = null;
    protected Vector2[]     mUV2 = null;
    protected int[]         mTriangles = null;
    
    // store materials here
    private Hashtable   mMaterials = new Hashtable();
    
    /// <summary>
    /// Logs the found renderer's name, then collects materials before the mesh. With a null
    /// renderer nothing is collected and the cached arrays stay null.
    /// </summary>
    public RxSkinnedMeshRenderer(SkinnedMeshRenderer pRenderer)
    {
        mRenderer = pRenderer;
        
        if (mRenderer != null)
        {
            Debug.Log("*** Found:" + mRenderer.name);
            CollectMaterials();
            CollectMesh();
        }    
    }
    
    /// <summary>
    /// Used by RxSkinnedMeshObject.Start with the platform shader and Color.white. It collects
    /// materials and mesh like the other constructor, then edits the main material. The shader is
    /// replaced only when Shader.Find finds the name, so an unknown name keeps the current shader,
    /// while the color is set either way.
    /// </summary>
    public RxSkinnedMeshRenderer(SkinnedMeshRenderer pRenderer, 
                                 string        pShaderStr, 
                                 Color         pMaterialColor)
    {
        mRenderer = pRenderer;
        
        if (mRenderer != null)
        {
            CollectMaterials();
            CollectMesh();

            // assign the requested shader to the main material of the entity
            if (Shader.Find(pShaderStr) != null)
            {
                mRenderer.material.shader = Shader.Find(pShaderStr);
            }
            
            // assign the requested color
            mRenderer.material.color = pMaterialColor;
        }        
    }
        
    /// <summary>
    /// Sets the lowest-cost options: no shadow casting or receiving, skinning with one bone per
    /// vertex, and no skinning updates while off screen. The last setting undoes the
    /// updateWhenOffscreen = true that RxSkinnedMeshObject.Start sets. Returns false only for a
    /// null renderer.
    /// </summary>
    public bool SetBasicQuality()
    {
        if (mRenderer == null)
        {
            return false;
        }
        
        mRenderer.castShadows = false;
        mRenderer.receiveShadows = false;
        mRenderer.quality = SkinQuality.Bone1;
        mRenderer.updateWhenOffscreen = false;
        
        return true;
    }
    
    public bool CollectMesh()
    {
        if (mRenderer == null)
        {
            return false;
        }        
        
        // Both mesh fields refer to the renderer's current shared mesh, and the cached arrays
        // below are read from it.
        mOldMesh = mRenderer.sharedMesh;
        mMesh = mRenderer.sharedMesh;
        mVertices = mMesh.vertices;
        mNormals = mMesh.normals;
        mUV = mMesh.uv;
        mUV2 = mMesh.uv2;
        mTriangles = mMesh.triangles;
        
        return true;
    }
    
    /// <summary>
    /// Negates the U coordinate of each cached UV and UV2 entry, so u = 0.25 becomes -0.25 and a
    /// second call brings it back to 0.25. Needs CollectMesh to have filled mUV and mUV2 first.
    /// RxSkinnedMeshObject.Mirror calls it after the player object mirrors its texture.
    /// </summary>
    public void MeshMirror()
    {
        for(int main = 0;main < mUV.Length;main++)
        {
            mUV[main].x = -mUV[main].x;
        }
        
        for(int i = 0;i < mUV2.Length;i++)
        {
            mUV2[i].x = -mUV2[i].x;
        }
    }   
    
    /// <summary>
    /// Compares the remembered mesh with the renderer's current shared mesh. When the vertex counts
    /// differ, the result is minus the gap in either direction: 100 remembered against 90 current
    /// gives 90 - 100 = -10, and 90 against 100 also gives -10. With equal counts it returns how
    /// many positions differ, so 0 means identical vertices and a negative value means a count
    /// mismatch.
    /// </summary>
    public int CalcMeshDiff()
    {
        Vector3[]   blaVertices = mRenderer.sharedMesh.vertices;
        mVertices = mOldMesh.vertices;
        int dummy = 0;
        
        if (mVertices.Length > blaVertices.Length)
        {            
            return blaVertices.Length - mVertices.Length;
        }
        
        if (mVertices.Length < blaVertices.Length)
        {                    
            return mVertices.Length - blaVertices.Length;
        }
        
        for(int main = 0;main < mVertices.Length;main++)
        {
            if (mVertices[main] != blaVertices[main])
            {
                dummy++;
            }
        }
        
        return dummy;
    }           
    
    /// <summary>
    /// Replaces the shared mesh without touching mOldMesh or the cached arrays, so ResetMesh still
    /// returns to the mesh seen by CollectMesh.
    /// </summary>
    public void SetMesh(Mesh pMesh)
    {
        mRenderer.sharedMesh = pMesh;
    }
    
    public void ResetMesh()
    {
        mRenderer.sharedMesh = mOldMesh;        
    }
    
    /// <summary>
    /// Rebuilds the name table used by GetMaterial(string); null slots are skipped and logged.
    /// Index lookups do not use this table.
    /// </summary>
    public void CollectMaterials()
    {
        mMaterials.Clear();
        
        // select entity materials
        foreach(Material lMaterial in mRenderer.materials)
        {
            if (lMaterial == null)
            {
                Debug.Log("empty material found in game object.");
                continue;
            }
                  
            // When two materials share a name, the first one in slot order is kept and the later
            // one is logged; the later one can still be reached by index.
            if (mMaterials.ContainsKey(lMaterial.name) == true)
            {
                Debug.Log("same name material found in game object:" + lMaterial.name);
                continue;
            }
            
            mMaterials[lMaterial.name] = lMaterial;
        }        
    }

    /// <summary>
    /// Index-based setters resolve the slot through GetMaterial(int), so an out-of-range index or a
    /// missing renderer gives false and changes nothing. The overloads without a property name act
    /// on _MainTex.
    /// </summary>
    public bool SetMaterialTextureOffset(int pIndex, string pTextureNameStr, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.SetTextureOffset(pTextureNameStr, pOffset);        

        return true;
    }
    
    public bool SetMaterialTextureOffset(int pIndex, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.SetTextureOffset("_MainTex", pOffset);        
                
        return true;
    }

    public bool SetMaterialTextureScale(int pIndex, string pTextureNameStr, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.SetTextureScale(pTextureNameStr, pOffset);        
        
        return true;
    }

    public bool SetMaterialTextureScale(int pIndex, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.SetTextureScale("_MainTex", pOffset);        
        
        return true;
    }
    
    public bool SetMaterialTexture(int pIndex, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.mainTexture = pTexture;
        
        return true;
    }

    public bool SetMaterialTexture(int pIndex, string pTextureNameStr, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.SetTexture(pTextureNameStr, pTexture);
        return true;
    }
    
    /// <summary>
    /// Uses the same index lookup as the other setters and writes the normal-map property _BumpMap.
    /// </summary>
    public bool SetMaterialBumpTexture(int pIndex, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.SetTexture("_BumpMap", pTexture);        
        
        return true;
    }
    
    
    /// <summary>
    /// The name lookup goes through the table built by CollectMaterials, so a material added to the
    /// renderer afterwards is not found until CollectMaterials runs again.
    /// </summary>
    public bool SetMaterialTexture(string pMaterialNameStr, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pMaterialNameStr);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.mainTexture = pTexture;
        
        return true;
    }
    
    public bool SetMaterialColor(int pIndex, Color pColor)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.color = pColor;
        
        return true;        
    }
    
    public bool SetMaterialColor(string pMaterialNameStr, Color pColor)
    {
        Material lMaterial = GetMaterial(pMaterialNameStr);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.color = pColor;
        return true;
    }
    
    /// <summary>
    /// Reads the renderer's materials array on each call rather than the name table. Valid indices
    /// run from 0 to Length - 1, so with two slots only 0 and 1 return a material and any other
    /// index returns null.
    /// </summary>
    public Material GetMaterial(int pIndex)
    {                
        // if data is changed (in editor) then material is not initialized !      
        
        if (mRenderer == null)
        {                    
            return null;                    
        }

        if (pIndex >= 0 && pIndex < mRenderer.materials.Length)
        {
            return mRenderer.materials[pIndex];
        }
        
        return null;
    }
    
    /// <summary>
    /// A name missing from the table gives null from the Hashtable indexer without reaching the
    /// catch. The catch logs only when the lookup throws, as it does for a null name, and null is
    /// returned in that case too.
    /// </summary>
    public Material GetMaterial(string pMaterialNameStr)
    {
        try
        {
            return (Material)mMaterials[pMaterialNameStr];
        }
        catch
        {            
            Debug.Log("Material " + pMaterialNameStr + " not found.");
        }
        
        return null;        
    }
    
    public bool SetMaterialShader(string pMaterialNameStr, Shader pShader)
    {
        Material lMaterial = GetMaterial(pMaterialNameStr);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.shader = pShader;
        return true;
    }       
    
    public bool SetMaterialShader(int pIndex, Shader pShader)
    {
        Material lMaterial = GetMaterial(pIndex);
        
        if (lMaterial == null)
        {
            return false;
        }
        
        lMaterial.shader = pShader;
        return true;        
    }   
    
    public bool IsVisible()
    {
        if (mRenderer == null)
        {
            return false;
        }

        return mRenderer.isVisible;
    }
    
    /// <summary>
    /// Draws the index of each cached vertex in a 40 by 20 label, placed at the point
    /// RxApplication.Camera.WorldToScreenPoint returns for it. GUI.Label works only during OnGUI,
    /// so this must be called from there. Nothing is drawn while mVertices is null.
    /// </summary>
    public void DrawDebugInfo()
    {
        // debug info
        if (mVertices != null)
        {
            for(int main = 0;main < mVertices.Length;main++)
            {
                Vector3 lPosition = RxApplication.Camera.WorldToScreenPoint(mVertices[main]);
                
                Rect lRectangle = new Rect(lPosition.x, lPosition.y, 40, 20);
                GUI.Label(lRectangle, "[" + main.ToString() + "]");
            }
        }
    }            
}

/// <summary>
/// Same wrapper for a MeshRenderer whose mesh lives on a separate MeshFilter: mesh swapping goes
/// through the filter and materials through the renderer. It adds _Illumin texture access and
/// Hide/Show, and has no constructor that sets a shader and color.
/// </summary>
public class RxMeshRenderer
{
    private MeshRenderer    mRenderer;
    private MeshFilter      mFilter;
    private Mesh            mOldMesh = null;
    private Mesh            mMesh = new Mesh();    
    
    private Vector3[]       mVertices = null;
    public Vector3[]       mNormals = null;
    public Vector2[]       mUV = null;
    public Vector2[]       mUV2 = null;
    public int[]           mTriangles = null;
    
    // store materials here
    private Hashtable   mMaterials = new Hashtable();

    public RxMeshRenderer(MeshRenderer pRenderer, MeshFilter pMeshFilter)
    {
        mRenderer = pRenderer;
        mFilter = pMeshFilter;
        
        if (mRenderer != null)
        {
            CollectMaterials();
            CollectMesh();
        }
    }

    public bool SetBasicQuality()
    {
        if (mRenderer == null)
        {
            return false;
        }
       
        mRenderer.castShadows = false;
        mRenderer.receiveShadows = false;
        
        return true;
    }

    public bool CollectMesh()
    {
        if (mRenderer == null)
        {
            return false;
        }

        // mOldMesh keeps the filter's shared mesh for ResetMesh and CalcMeshDiff, while the cached
        // arrays come from the filter's mesh property. Only the renderer is null-checked, so the
        // filter given to the constructor must be non-null whenever the renderer is.
        mOldMesh = mFilter.sharedMesh;
        mMesh = mFilter.mesh;
        mVertices = mMesh.vertices;
        mNormals = mMesh.normals;
        mUV = mMesh.uv;
        mUV2 = mMesh.uv2;
        mTriangles = mMesh.triangles;

        return true;
    }

    /// <summary>
    /// Follows the same result rules as the skinned version, measured against the filter's current
    /// shared mesh.
    /// </summary>
    public int CalcMeshDiff()
    {
        Vector3[] blaVertices = mFilter.sharedMesh.vertices;
        mVertices = mOldMesh.vertices;
        int dummy = 0;

        if (mVertices.Length > blaVertices.Length)
        {
            return blaVertices.Length - mVertices.Length;
        }

        if (mVertices.Length < blaVertices.Length)
        {
            return mVertices.Length - blaVertices.Length;
        }

        for (int main = 0; main < mVertices.Length; main++)
        {
            if (mVertices[main] != blaVertices[main])
            {
                dummy++;
            }
        }

        return dummy;
    }

    public void SetMesh(Mesh pMesh)
    {
        mFilter.sharedMesh = pMesh;
    }

    public void ResetMesh()
    {
        mFilter.sharedMesh = mOldMesh;
    }

    public void CollectMaterials()
    {
        mMaterials.Clear();

        // select entity materials
        foreach (Material lMaterial in mRenderer.materials)
        {
            if (lMaterial == null)
            {
                Debug.Log("empty material found in game object.");
                continue;
            }

            if (mMaterials.ContainsKey(lMaterial.name) == true)
            {
                Debug.Log("same name material found in game object:" + lMaterial.name);
                continue;
            }

            mMaterials[lMaterial.name] = lMaterial;
        }
    }

    public bool SetMaterialTexture(int pIndex, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.mainTexture = pTexture;

        return true;
    }

    public bool SetMaterialTexture(string pMaterialNameStr, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pMaterialNameStr);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.mainTexture = pTexture;

        return true;
    }

    public bool SetMaterialTextureOffset(int pIndex, string pTextureNameStr, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTextureOffset(pTextureNameStr, pOffset);

        return true;
    }

    public bool SetMaterialTextureOffset(int pIndex, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTextureOffset("_MainTex", pOffset);

        return true;
    }

    public bool SetMaterialTextureScale(int pIndex, string pTextureNameStr, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTextureScale(pTextureNameStr, pOffset);

        return true;
    }

    public bool SetMaterialTextureScale(int pIndex, Vector2 pOffset)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTextureScale("_MainTex", pOffset);

        return true;
    }

    public bool SetMaterialTexture(int pIndex, string pTextureNameStr, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTexture(pTextureNameStr, pTexture);
        return true;
    }

    public bool SetMaterialBumpTexture(int pIndex, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTexture("_BumpMap", pTexture);
        return true;
    }

    /// <summary>
    /// Writes the texture into the material's _Illumin property and returns false when the slot
    /// does not exist.
    /// </summary>
    public bool SetMaterialIlluminTexture(int pIndex, Texture pTexture)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.SetTexture("_Illumin", pTexture);
        return true;
    }
    

    public bool SetMaterialColor(int pIndex, Color pColor)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.color = pColor;

        return true;
    }

    public bool SetMaterialColor(string pMaterialNameStr, Color pColor)
    {
        Material lMaterial = GetMaterial(pMaterialNameStr);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.color = pColor;
        return true;
    }

    public Material GetMaterial(int pIndex)
    {
        // if data is changed (in editor) then material is not initialized !      
        if (mRenderer == null)
        {
            return null;
        }

        if (pIndex >= 0 && pIndex < mRenderer.materials.Length)
        {
            return mRenderer.materials[pIndex];
        }

        return null;
    }

    public Material GetMaterial(string pMaterialNameStr)
    {
        try
        {
            return (Material)mMaterials[pMaterialNameStr];
        }
        catch
        {
            Debug.Log("Material " + pMaterialNameStr + " not found.");
        }

        return null;
    }

    public bool SetMaterialShader(string pMaterialNameStr, Shader pShader)
    {
        Material lMaterial = GetMaterial(pMaterialNameStr);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.shader = pShader;
        return true;
    }

    public bool SetMaterialShader(int pIndex, Shader pShader)
    {
        Material lMaterial = GetMaterial(pIndex);

        if (lMaterial == null)
        {
            return false;
        }

        lMaterial.shader = pShader;
        return true;
    }

    public bool IsVisible()
    {
        if (mRenderer == null)
        {
            return false;
        }

        return mRenderer.isVisible;
    }

    /// <summary>
    /// Hide and Show toggle the renderer's enabled flag and return false only when there is no
    /// renderer.
    /// </summary>
    public bool Hide()
    {
        if (mRenderer != null)
        {
            mRenderer.enabled = false;
            return true;
        }

        return false;
    }

    public bool Show()
    {
        if (mRenderer != null)
        {
            mRenderer.enabled = true;
            return true;
        }

        return false;
    }    
    
}
