using System.Collections.Generic;
using UnityEngine;

public class BackgroundMapContainer : MonoBehaviour
{
    /// <summary>
    /// MapRenderer pieces that make up the background map.
    /// </summary>
    public List<MapRenderer> m_backgroundMapRendererList;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
