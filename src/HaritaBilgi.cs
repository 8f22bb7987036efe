/*
 * Holds one skybox material per surf map, indexed by GameManager.SurfSkyboxAyarla.
 */
using UnityEngine;

public class HaritaBilgi : MonoBehaviour
{
    public Material[] SurfHaritaSkybox;
}
