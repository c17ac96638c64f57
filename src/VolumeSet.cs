using UnityEngine;

public class VolumeSet : MonoBehaviour
{
  public AudioSource audio;
  // Start is called before the first frame update
  void Start()
  {

  }

  void FixedUpdate()
  {
    if (audio == null)
    {
      audio = GetComponent<AudioSource>();
    }
    else
    {
      audio.volume = OpenAp.volumeSystem;
    }
  }

  public void MakeSound()
  {
    audio.Play();
  }
}
