/*
 * Unity component holding an inspector-assigned array of player meshes.
 */
using UnityEngine;

public class RxMeshAssets : MonoBehaviour 
{
	public Mesh[] mPlayerMeshes;
}
