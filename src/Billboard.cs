/*
 * Each frame aligns this object's facing and up direction with the main camera's, so it faces the
 * screen.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

    Camera m_Camera;

    void Start()
    {
        m_Camera = Camera.main;
    }

    void Update()
    {
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
        m_Camera.transform.rotation * Vector3.up);
    }

}
