using UnityEngine;

/// <summary>
/// Keeps the object at its distance behind and above target, turning smoothly after it, and
/// looking at it.
/// </summary>
public class RxSmoothFollow : MonoBehaviour
{
    public Transform target;
    private float mDistance = 4.0f;
    private float mHeight = 1.5f;
    private float mDamping = 3.0f;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 lWanted = target.position - target.forward * mDistance + Vector3.up * mHeight;
        transform.position = Vector3.Lerp(transform.position, lWanted, mDamping * Time.deltaTime);
        transform.LookAt(target.position, Vector3.up);
    }
}
