/*
 * Exposes a serialized AudioListener through a static Instance that each Awake overwrites with
 * itself.
 */
using UnityEngine;

public class MainAudioListener : MonoBehaviour
{
    public static MainAudioListener Instance;

    void Awake() { Instance = this; }

    [SerializeField]
    private AudioListener _audioListener;
    public AudioListener m_audioListener
    {
        get
        {
            return _audioListener;
        }
    }
}
