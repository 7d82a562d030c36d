/*
 * Holds a sprite renderer together with a file path and its bounds inside the map content, with no
 * behaviour of its own.
 */
using UnityEngine;

public class MapRenderer : MonoBehaviour {

    public string                       m_filePath;
    public Bounds                       m_boundsInContent;
    public SpriteRenderer                       m_spriteRenderer;
}
