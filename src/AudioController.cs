/*
 * Keeps this object alive across scene loads once Start runs.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
  void Start()
  {
    DontDestroyOnLoad(gameObject);
  }
}
