/*
 * Prepares the stadium model at start. It optimizes each child mesh, swaps child material shaders
 * for cheaper ones unless the quality level is 5, and then calls StripBkg. StripBkg sets each
 * child material's _Color alpha so most of the stadium is hidden, the grass stays faint and a logo
 * stays opaque. It also attaches an RxTexturedMeshObject to each big-screen object it finds by
 * name.
 */
using UnityEngine;

public class RxStadium : MonoBehaviour
{

    public RxStadium()
    {
    }
    
    /// <summary>
    /// Alpha depends on the material name, checked in order: names containing imggras get 0.1,
    /// names containing logo_wos get 1.0, and all others get 0.0. A name holding both keywords gets
    /// 0.1.
    /// </summary>
    public void StripBkg()
    {
        foreach(MeshRenderer lMeshRenderer in this.gameObject.GetComponentsInChildren<MeshRenderer>())
        {
            Material[] lMaterials = lMeshRenderer.materials;
            
            if (lMaterials != null)
            {
                foreach(Material lMaterial in lMaterials)
                {
                    if (lMaterial != null)
                    {			
                        // fade the stadium out, keep the logo visible.
                        if (lMaterial.name.Contains("imggras"))
                        {
                            lMaterial.SetColor("_Color", new Color(1, 1, 1, 0.1f));
                        }
                        else if (lMaterial.name.Contains("logo_wos"))
                        {
                            lMaterial.SetColor("_Color", new Color(1, 1, 1, 1.0f));
                        }
                        else
                        {
                            lMaterial.SetColor("_Color", new Color(1, 1, 1, 0.0f));
                        }	
                    }
                }
            }
        }      
        
        try
        {
		
            string[] lScreenNamesArr = { "Bigscreen01", "Bigscreen02", "Bigscreen03", "Bigscreen04" };
            foreach (string lScreenName in lScreenNamesArr)
            {
                // GameObject.Find searches the whole scene, not only this stadium's children, and
                // screens it cannot find are skipped. Each call adds a new RxTexturedMeshObject,
                // so running StripBkg twice gives a screen two of them.
                GameObject lBigScreen1 = GameObject.Find(lScreenName);

                if (lBigScreen1 != null)
                {
                    RxTexturedMeshObject lTexturedObject = lBigScreen1.AddComponent<RxTexturedMeshObject>();
                    
                    if (lTexturedObject != null)
                    {
                        lTexturedObject.mTextureStr = "360";
                        lTexturedObject.mExtensionStr = ".jpg";
                    }
                }
            }
        }
        catch (System.Exception ex_thrown)
        {
            Debug.LogError("exception:" + ex_thrown.ToString());
        }
          
    }
    
    // Use this for initialization
    void Start()
    {
        // optimize all meshes
        foreach (MeshFilter lMesh in this.gameObject.GetComponentsInChildren<MeshFilter>())
        {
            if (lMesh == null)
            {
                continue;
            }

			if (lMesh.sharedMesh != null)
            {		
            	lMesh.sharedMesh.Optimize();
            }
			
            if (lMesh.mesh != null)
            {	
                lMesh.mesh.Optimize();
            }
        }

        foreach (MeshRenderer lMeshRenderer in this.gameObject.GetComponentsInChildren<MeshRenderer>())
        {
            if (lMeshRenderer == null)
            {
                continue;
            }

            // keep the original shaders for the highest quality level
            if (QualitySettings.GetQualityLevel() == 5)
            {
                // At level 5 the renderer is skipped entirely, so neither the shader replacement
                // nor the Bumped handling below runs.
                continue;
            }

            foreach (Material lMaterial in lMeshRenderer.materials)
            {
                if (lMaterial == null)
                {
                    continue;
                }

                // try to replace material with DiffuseFast
                if (lMaterial.shader.name.Contains("Transparent"))
                {
                    Shader lFastTransparentShader = Shader.Find("Transparent/Diffuse");
                    if (lFastTransparentShader != null)
                    {
                        lMaterial.shader = lFastTransparentShader;
                    }
                }
                else
                {
                    Shader lDiffuseShader = Shader.Find("Diffuse Fast");
                    
                    if (lDiffuseShader != null)
                    {
                        lMaterial.shader = lDiffuseShader;
                    }
                }
				
                // Shaders still named Bumped after the swap are stepped down: Bumped Diffuse looks
                // up Diffuse, and then Diffuse Fast if that exists. If the stripped lookup leaves
                // the shader null, lBackup is put back. The log records the old and new names.
                if (lMaterial.shader.name.Contains("Bumped"))
                {
                    Shader lBackup = lMaterial.shader;

                    lMaterial.shader = Shader.Find(lMaterial.shader.name.Replace("Bumped ", string.Empty));
                    
                    if (lMaterial.shader != null)
                    {                      
                        // ok. found shader
                        Shader lFastShader = Shader.Find(lMaterial.shader.name + " Fast");
                        
                        if (lFastShader != null)
                        {
                            lMaterial.shader = lFastShader;
                        }
                    }
                    else
                    {
                        // restore the original
                        lMaterial.shader = lBackup;
                    }

                    Debug.Log("material found in " + this.gameObject.name + " ! Converted shader:" + lBackup.name + " ->" + lMaterial.shader.name);
                }
            }
        }                
        // Runs last, so the alpha colors are set on materials whose shaders have already been
        // replaced.
        StripBkg();        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
