using UnityEngine;
using System.Collections.Generic;

class RxLoopLijnTrailSection 
{
    public Vector3 point;   
    public Vector3 upDir;   
    public float time;          // When this section was created

    public RxLoopLijnTrailSection(float pTime, Vector3 pPoint, Vector3 pUpDir)
    {
        point = pPoint;
        upDir = pUpDir;
        time = pTime;
    }
}
/// <summary>
/// Builds a flat ribbon mesh on the ground behind one body part, chosen by BipId, while the viewer
/// page is active.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class RxLoopLijn : MonoBehaviour
{
    /// <summary>
    /// Shown when the page's mShowBipWalkLine equals BipId + 1, or for every existing part when it
    /// is negative.
    /// </summary>
    public int BipId = 0;
    public float size = 2.0f;
    public float lifeTime = 2.0f;
    public float minDistance = 0.1f;
    public bool alwaysUp = false;

    // How long should the fade at the trail end last?
    public float fadeDuration = 3.0f;

    // These are the colors the trail will have at the beginning and end.
    public Color startColor = Color.white;
    public Color endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    public RxLoopLijn()
    {
        mSections = new List<RxLoopLijnTrailSection>();
    }

    // We will need a mesh, and we'll reuse it.
    Mesh mMesh;

    // This is where we track when to lay down a new section.
    List<RxLoopLijnTrailSection> mSections;

    public void Start()
    {
        if (mMesh == null)
        {
            MeshFilter tMeshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
            if (tMeshFilter != null)
            {
                mMesh = tMeshFilter.mesh;
                mMesh.Clear();
            }
        }
    }

    public void Update()
    {
        if (mMesh == null)
        {
            MeshFilter tMeshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
            if (tMeshFilter != null)
            {
                mMesh = tMeshFilter.mesh;
            }
        }
        // Only the horizontal position is followed; this object keeps its own height so the trail
        // stays on one plane.
        if (RxHandlerViewerPage.mThis != null)
        {
            if (RxHandlerViewerPage.mThis.mManager.mActivePage != RxHandlerViewerPage.mThis)
            {
                mSections.Clear();
                mMesh.Clear();
            }
            else if (RxHandlerViewerPage.mThis.mShowBipWalkLine - 1 == BipId ||
                RxHandlerViewerPage.mThis.mShowBipWalkLine < 0 &&
                RxHandlerViewerPage.mThis.mPlayerObject.BipObjectCount > BipId)
            {
                Transform lTransform = RxHandlerViewerPage.mThis.mPlayerObject.GetBipObjectTransform(BipId);
                if (lTransform != null)
                    transform.position = new Vector3(lTransform.position.x, transform.position.y, lTransform.position.z);
                // Each section lives as long as one run of the animation, so the trail covers one
                // loop.
                lifeTime = RxHandlerViewerPage.mThis.GetAnimDuration();
            }
            else
            {
                if (mMesh != null)
                {
                    mSections.Clear();
                    mMesh.Clear();
                }
            }
        }
    }

    public void LateUpdate()
    {
        if (mMesh == null || RxHandlerViewerPage.mThis == null)
        {
            return;
        }
        // Same visibility rule as in Update, plus the viewer being active; otherwise the trail is
        // wiped each frame.
        if (RxHandlerViewerPage.mThis.mManager.mActivePage != RxHandlerViewerPage.mThis ||
            ((RxHandlerViewerPage.mThis.mShowBipWalkLine - 1 != BipId &&
              (RxHandlerViewerPage.mThis.mShowBipWalkLine >= 0 ||
               RxHandlerViewerPage.mThis.mPlayerObject.BipObjectCount <= BipId))) ||
            !RxHandlerViewerPage.mThis.ViewerActive())
        {
            mSections.Clear();
            mMesh.Clear();
            return;
        }
        Vector3 tForward;
        Vector3 tPos = transform.position;
        float tTime = Time.time;

        // Remove the sections that have reached their lifetime
        int tIndex;
        int tRemove = 0;
        // Sections are kept newest first, so expired ones are all at the end; scan from the tail
        // and stop at the first one still alive.
        for (tIndex = mSections.Count - 1; tIndex >= 0; tIndex--)
        {
            if (tTime < (mSections[tIndex].time + lifeTime))
                break;
            tRemove++;
        }
        if (tRemove > 0)
            mSections.RemoveRange(mSections.Count - tRemove, tRemove);

        // Add a section at the start when there is none yet or the position moved far enough
        if (mSections.Count == 0 || (mSections[0].point - tPos).sqrMagnitude > minDistance * minDistance)
        {
            // The first section has no previous point, so it falls back to this object's local up
            // in world space.
            tForward = (mSections.Count != 0) ? (tPos - mSections[0].point).normalized : transform.TransformDirection(Vector3.up);

            // The width direction lies sideways to the motion in the horizontal plane, so the
            // ribbon lies flat when heading horizontally.
            RxLoopLijnTrailSection tSection = new RxLoopLijnTrailSection(tTime, tPos, alwaysUp ? Vector3.up : (-Vector3.Cross(tForward, Vector3.up)));
            mSections.Insert(0, tSection);
        }

        // If only one section is available, they cannot create a mesh, so don't even bother
        mMesh.Clear();
        // Two vertices per section: one on the path and one offset by size along upDir.
        if (mSections.Count >= 2)
        {
            // Construct the mesh

            // Basically, a position and two texture coordinates, plus the triangle indexes
            Vector3[] tVertices = new Vector3[mSections.Count * 2];
            Color[] tColors = new Color[mSections.Count * 2];
            Vector2[] tUV = new Vector2[mSections.Count * 2];

            RxLoopLijnTrailSection tSection = mSections[0];
            Vector3 tDir;

            // Whenever we work from 'world' to 'local', we need the inverse matrix, as it is the one that transforms
            // in the right direction!
            Matrix4x4 tInverse = transform.worldToLocalMatrix;

            for (tIndex = 0; tIndex < mSections.Count; tIndex++)
            {
                tSection = mSections[tIndex];
                // This is used for texturing, to determine where the current section is! It goes from 0 (head) to 1 (tail)
                float tInterp = 0.0f;
                float tFade = 0.0f;
                if (tIndex != 0)
                {
                    // Determine the interpolant
                    float tAge = Time.time - tSection.time;
                    tInterp = Mathf.Clamp01(tAge / lifeTime);
                    // If lifeTime is shorter than the fade, the whole life fades. Otherwise color
                    // holds until the last fadeDuration seconds: lifeTime 2 and fade 0.5 start
                    // fading at age 1.5, half faded at 1.75.
                    tFade = (lifeTime < fadeDuration) ? Mathf.Clamp01(tAge / lifeTime) : ((tAge <= (lifeTime - fadeDuration)) ? 0.0f : Mathf.Clamp01(((tAge - (lifeTime - fadeDuration)) / fadeDuration)));
                }

                tDir = tSection.upDir;

                // Finally, the offsets from the stored location
                tVertices[tIndex * 2 + 0] = tInverse.MultiplyPoint(tSection.point);
                tVertices[tIndex * 2 + 1] = tInverse.MultiplyPoint(tSection.point + tDir * size);

                // And the texturing coordinates
                tUV[tIndex * 2 + 0] = new Vector2(tInterp, 0.0f);
                tUV[tIndex * 2 + 1] = new Vector2(tInterp, 1.0f);

                Color tColor = Color.Lerp(startColor, endColor, tFade);
                tColors[tIndex * 2 + 0] = tColor;
                tColors[tIndex * 2 + 1] = tColor;
            }

            // Now we must populate the triangle indexes    
            int[] tIndices = new int[(mSections.Count - 1) * 2 * 3];
            for (tIndex = 0; tIndex < tIndices.Length / 6; tIndex++)
            {
                tIndices[tIndex * 6 + 0] = tIndex * 2;
                tIndices[tIndex * 6 + 1] = tIndex * 2 + 1;
                tIndices[tIndex * 6 + 2] = tIndex * 2 + 2;

                tIndices[tIndex * 6 + 3] = tIndex * 2 + 2;
                tIndices[tIndex * 6 + 4] = tIndex * 2 + 1;
                tIndices[tIndex * 6 + 5] = tIndex * 2 + 3;
            }


            mMesh.vertices = tVertices;
            mMesh.colors = tColors;
            mMesh.uv = tUV;
            mMesh.triangles = tIndices;

            // Always recalculate the normals
            mMesh.RecalculateNormals();
        }
    }
}
