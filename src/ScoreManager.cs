/*
 * The current level score; GameManager resets it on start and adds one per score box.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public int Score;
}
