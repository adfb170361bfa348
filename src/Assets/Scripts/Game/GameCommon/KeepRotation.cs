using UnityEngine;

public class KeepRotation : MonoBehaviour {

    Quaternion m_StartQuarternion;
	// Use this for initialization
	void Start () {
        // The world rotation is captured once in Start.
        m_StartQuarternion = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        // It is reapplied every frame, cancelling any rotation inherited from the parent.
        transform.rotation = m_StartQuarternion; 
    }
}
