using UnityEngine;

/// <summary>
/// Holds no behaviour yet.
/// </summary>
public class RxStadionVeld : MonoBehaviour {

    public RxStadionVeld()
    {     

    }

    // Use this for initialization
    public void Start()
    {
    }
}
